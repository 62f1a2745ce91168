/*
 * Draws its text as a plain label. Changing text later, as LoginMenuState's SetStatus does,
 * changes what is shown.
 */
using UnityEngine;

public class MenuLable : MenuItems
{
    public MenuLable(string newText, Rect newRect)
    {
        text = newText;
        rectangle = newRect;
    }

    public override void RenderSelf()
    {
        GUI.Label(rectangle, text);
    }
}
