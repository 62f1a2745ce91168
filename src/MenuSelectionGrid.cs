/*
 * A grid of option buttons laid out in the given number of columns. Selected starts at 0, and each
 * GUI pass stores the index of the option the user picked, for the owner to read.
 */
using UnityEngine;

public class MenuSelectionGrid : MenuItems
{
    public int selected;
    public string[] options;
    public int columns;

    public MenuSelectionGrid(string[] newOptions, int newColumns, Rect newRect)
    {
        selected = 0;
        options = newOptions;
        columns = newColumns;
        rectangle = newRect;
    }


    public override void RenderSelf()
    {
        selected = GUI.SelectionGrid(rectangle, selected, options, columns);
    }
}
