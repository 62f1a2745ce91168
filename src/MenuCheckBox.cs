/*
 * A labelled toggle whose state field is overwritten on each GUI pass with the user's choice, for
 * the owning menu to read.
 */
using UnityEngine;

public class MenuCheckBox : MenuItems
{
    public bool state;

    public MenuCheckBox(string newText, Rect newRect, bool state)
    {
        text = newText;
        rectangle = newRect;
        this.state = state;
    }


    public override void RenderSelf()
    {
        state = GUI.Toggle(rectangle, state, text);
    }
}
