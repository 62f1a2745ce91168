/*
 * A single-line text input whose text field is replaced on each GUI pass with the user's edited
 * value.
 */
using UnityEngine;

public class MenuTextField : MenuItems
{
    public MenuTextField(string newText, Rect newRect)
    {
        text = newText;
        rectangle = newRect;
    }


    public override void RenderSelf()
    {
        text = GUI.TextField(rectangle, text);
    }
}
