/*
 * An image button that calls its task when clicked. Unlike MenuButton, it has no enabled flag or
 * style.
 */
using UnityEngine;

public class MenuTextureButton : MenuItems
{
    public MenuTextureButton(Texture2D newTexture, taskDelegate newTask, Rect newRect)
    {
        texture = newTexture;
        task = newTask;
        rectangle = newRect;
    }


    public override void RenderSelf()
    {
        if (GUI.Button(rectangle, texture))
            task();
    }
}
