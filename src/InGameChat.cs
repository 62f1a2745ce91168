/*
 * Draws the most recent chat messages from the NetworkChatManager on the same object as a
 * translucent panel in the top-right corner of a virtual canvas 1920 units wide. Each OnGUI pass
 * first measures the unexpired messages among the last six to size the panel. It then draws them
 * with rich-text colour tags chosen by sender, fading each one out over its final second.
 */
using UnityEngine;
public class InGameChat : MonoBehaviour
{
    NetworkChatManager chatManager;

    GUISkin skin;

    GUIStyle labelStyle;
    GUIStyle panelStyle;

    protected float nativeWidth = 1920;
    protected float nativeHeight = 1920 * Screen.height / Screen.width;

    // Use this for initialization
    void Start()
    {
        // The component and skin lookups happen once here, and OnGUI uses all four fields without
        // null checks.
        chatManager = gameObject.GetComponent<NetworkChatManager>();
        skin = Resources.Load<GUISkin>("GUI/GUI");
        labelStyle = skin.FindStyle("ChatLabel");
        panelStyle = skin.FindStyle("Panel");
    }

    void OnGUI()
    {
        GUI.skin = skin;

        // Recomputed every frame so a resolution change keeps the canvas 1920 wide at the screen's
        // aspect ratio; at 1280x720 the integer maths gives a height of 1080, and both ratios come
        // to 0.667.
        nativeWidth = 1920;
        nativeHeight = 1920 * Screen.height / Screen.width;

        float ratx = Screen.width / nativeWidth;
        float raty = Screen.height / nativeHeight;

        GUI.matrix = Matrix4x4.TRS(new Vector3(ratx, raty, 0), Quaternion.identity, new Vector3(ratx, raty, 1));

        if (chatManager.chats.Count == 0)
        {
            return;
        }
        // Only the last six messages are considered; with four messages start becomes -2 and is
        // clamped to 0.
        int start = chatManager.chats.Count - 6;

        if (start < 0)
        {
            start = 0;
        }
        // The panel is at least 350 wide and grows to the widest label, capped at half the canvas;
        // height counts unexpired messages only, so nothing is drawn once every shown message has
        // expired.
        float width = 350;
        float height = 0;
        for (int i = start; i < chatManager.chats.Count; i++)
        {
            if (!chatManager.chats[i].IsExpired())
            {

                Vector2 size = labelStyle.CalcSize(new GUIContent(chatManager.chats[i].text));
                height += size.y;
                if (width < size.x)
                {
                    width = Mathf.Min(size.x,nativeWidth/2);
                }
            }
        }

        if (height > 0.0f)
        {

            // The panel is right-aligned against the canvas edge, and the extra 3 units of height
            // pad the bottom.
            GUILayout.BeginArea(new Rect(nativeWidth - width, 0, width, height+3), panelStyle);

            for (int i = start; i < chatManager.chats.Count; i++)
            {
                string startCol = string.Empty;
                string endCol = string.Empty;

                // Alpha defaults to A0 (160 of 255) and scales down linearly in the last second,
                // so 0.5 seconds left gives 80, written as 50.
                string transparency = "A0";
                float secondsFromExpire = chatManager.chats[i].SecondsToExpire();

                if (secondsFromExpire < 1.0f)
                {
                    transparency = ((int)(secondsFromExpire * 160)).ToString("X2");
                }

                if (chatManager.chats[i].who == "system")
                {
                    startCol = "<color=#ffffff" + transparency + ">";
                    endCol = "</color>";
                }
                else if (chatManager.chats[i].who == "combat")
                {
                    startCol = "<i><color=#ff0000" + transparency + ">";
                    endCol = "</color></i>";
                }
                else if (NetworkPlayersManager.instance.networkPlayers.ContainsKey(chatManager.chats[i].who))
                {
                    Color col = NetworkPlayersManager.instance.networkPlayers[chatManager.chats[i].who].color;

                    // Player colours are lifted into the 127 to 255 range, so a component of 0
                    // becomes 7F and 1 becomes FF.
                    int r = (int)(col.r * 128) + 127;
                    int g = (int)(col.g * 128) + 127;
                    int b = (int)(col.b * 128) + 127;
                    
                    startCol = "<color=#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2") + transparency  + ">";
                    endCol = "</color>";
                }
                else
                {
                    startCol = "<color=#a0a0a0" + transparency + ">";
                    endCol = "</color>";
                }

                
                // Expired entries still go through the colour logic but are skipped here, matching
                // the measuring loop so the panel height fits the drawn labels.
                if(!chatManager.chats[i].IsExpired())
                GUILayout.Label(startCol + chatManager.chats[i].text + endCol, labelStyle, GUILayout.ExpandWidth(true));
            }
            GUILayout.EndArea();
        }
    }

}
