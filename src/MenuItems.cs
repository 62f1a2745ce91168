/*
 * Common base for menu widgets. It holds shared text, texture, task, rectangle and content fields,
 * each subclass using only some of them, and a RenderSelf that draws nothing until overridden.
 */
using UnityEngine;

public class MenuItems
{
    public delegate void taskDelegate();
    public string text;
    public Texture2D texture;
    public taskDelegate task;
    public Rect rectangle;
    public GUIContent content;

    public MenuItems()
    {
    }

    public virtual void RenderSelf()
    {
    }
}
