/*
 * Base component for every menu screen. Subclasses fill menuItems, and OnGUI draws them on each
 * GUI pass in list order, so items added later appear on top. Drawing uses a virtual canvas 1920
 * units wide whose height follows the screen's aspect ratio, scaled to the real screen through
 * GUI.matrix.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuBase : uLink.MonoBehaviour
{
    public delegate void DefaultActionFunction();
    private DefaultActionFunction defaultAction;

    public List<MenuItems> menuItems = new List<MenuItems>();
    GUISkin skin;

    protected float nativeWidth = 1920;
    /// <summary>
    /// Computed in whole numbers: a 1920 by 1080 screen gives 1080.
    /// </summary>
    protected float nativeHeight = 1920 * Screen.height / Screen.width;
    protected float buttonWidth = 512;
    protected float buttonHeight = 96;

    public MenuBase()
    {
    }

    public void Init()
    {
        skin = Resources.Load("GUI/GUI") as GUISkin;
    }

    protected void SetDefaultAction(DefaultActionFunction defaultAction)
    {
        this.defaultAction = defaultAction;
    }

    public void OnGUI()
    {
        // Checked on KeyUp, so one press of Return fires the default action once.
        if (defaultAction != null && Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return)
        {
            defaultAction();
        }

        if (skin == null)
        {
            Init();
        }

        GUI.skin = skin;

        //set scaling perameters 
        nativeWidth = 1920;
        // Recomputed on every pass, so a change in screen size is picked up.
        nativeHeight = 1920 * Screen.height / Screen.width;

        // Drawn before the matrix is set, so it is in screen pixels: it spans the full screen
        // height, with its width scaled to keep the texture's aspect ratio.
        GUI.DrawTexture(new Rect(0, 0, MenuStateController.instance.leftSideFade.width * Screen.height/ MenuStateController.instance.leftSideFade.height, Screen.height), MenuStateController.instance.leftSideFade);

        float scaleW = Screen.width / nativeWidth;
        float scaleH = Screen.height / nativeHeight;

        //set the matric accordingly
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scaleW, scaleH, 1f));

        for (int i = 0; i < menuItems.Count; i++)
            menuItems[i].RenderSelf();

        // Drawn after the items, so the version text sits above them.
        GUI.Label(new Rect(0, 0, nativeWidth, nativeHeight), MenuStateController.version + " " + GoogleUniversalAnalytics.Instance.appVersion, "VersionLabel");
    }
}
