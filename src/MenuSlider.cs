/*
 * A horizontal slider whose value is updated on each GUI pass. The one-argument constructor gives
 * a range of 0 to 1 starting at 1. The other takes integer bounds and starts at max.
 */
using UnityEngine;

public class MenuSlider : MenuItems
{
    public float value;
    public int min, max;

    public MenuSlider(Rect newRect)
    {
        value = 1.0f;
        rectangle = newRect;
        min = 0;
        max = 1;
    }

    public MenuSlider(Rect newRect, int min, int max)
    {
        rectangle = newRect;
        this.min = min;
        this.max = max;
        this.value = max;
    }

    public override void RenderSelf()
    {
        value = GUI.HorizontalSlider(rectangle, value, min, max);
    }
}
