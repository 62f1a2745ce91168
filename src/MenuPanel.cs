/*
 * A titled background box that also lays out rows of rectangles inside itself for other widgets,
 * and grows its rectangle as each row is taken.
 */
using UnityEngine;

public class MenuPanel : MenuItems
{
    private Rect titleRect;
    private string title;
    private float yPos;

    public MenuPanel (string title, Rect rectangle, float height, int units)
    {
        this.title = title; 
        // Centres the panel vertically on the given rectangle and sizes it for a set number of
        // rows, each the given height plus 20. Height 96 and 3 rows give 348 units, starting 144
        // above the centre.
        this.rectangle = new Rect(rectangle.xMin, (rectangle.yMin + rectangle.yMax) / 2.0f - height * units / 2.0f,
                                  rectangle.width, (height + 20) * units);
        if (title != null && title.Length > 0)
        {
            // The title strip sits 70 units above the panel's top edge.
            titleRect = new Rect(this.rectangle.xMin, this.rectangle.yMin - 70, 503, 70);
        }
    }

    /// <summary>
    /// Calculate the next portion of the panel from the previous areas.
    /// </summary>
    /// <param name="widths">Widths.</param>
    /// <param name="height">Height.</param>
    public Rect[] GetNextLayoutRects (float[] widths, float height)
    {
        Rect[] rects = new Rect[widths.Length];

        float xPos = rectangle.xMin;
        // yPos persists between calls, so each call returns the next row down: 10 units of
        // padding, the row, then 10 more.
        yPos += 10;
        for (int i = 0; i < rects.Length; i++)
        {
            rects[i] = new Rect(rectangle.xMin+ xPos, rectangle.yMin + yPos, widths[i], height);
            xPos += widths[i];
        }
        yPos += 10;
        yPos += height;
        // The width becomes the running xPos plus 20. With xMin 20 and row widths summing to 1024,
        // that is 1064.
        rectangle = new Rect(rectangle.xMin, rectangle.yMin, xPos + 20, yPos);
        return rects;
    }

    public override void RenderSelf()
    {
        if (title != null && title.Length > 0)
        {
            GUI.Label(titleRect, title, "PanelTitle");
        }
        GUI.Label(rectangle, string.Empty, "Panel");
    }
}
