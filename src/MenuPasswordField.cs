/*
 * A masked text input. Its text holds what the user has typed, shown as '*' characters, and is
 * replaced by the edited value on each GUI pass.
 */
using UnityEngine;

public class MenuPasswordField : MenuItems
{
    public MenuPasswordField(string newText, Rect newRect)
    {
        text = newText;
        rectangle = newRect;
    }


    public override void RenderSelf()
    {
        text = GUI.PasswordField(rectangle, text, '*');
    }
}
