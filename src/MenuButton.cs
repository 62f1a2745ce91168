/*
 * A clickable menu entry that runs its task when pressed. While enabled is false it is drawn with
 * the "DisabledButton" style and clicks are ignored.
 */
using UnityEngine;

public class MenuButton : MenuItems
{
    public bool enabled = true;
    public string style = "Button";

    public MenuButton(GUIContent content, taskDelegate task, Rect rectangle, bool enabled = true, string style = "Button")
    {
        this.content = content;
        this.task = task;
        this.rectangle = rectangle;
        this.enabled = enabled;
        this.style = style;
    }

    public override void RenderSelf()
    {
        if (GUI.Button(rectangle, content, enabled ? style : "DisabledButton") && enabled)
            task();
    }
}
