/*
 * Draws a fixed image stretched over its rectangle, with no interaction.
 */
using UnityEngine;

public class MenuTexture : MenuItems
{
    public MenuTexture(Texture2D newTexture, Rect newRect)
    {
        texture = newTexture;
        rectangle = newRect;
    }

    public override void RenderSelf()
    {
        GUI.DrawTexture(rectangle, texture);
    }
}
