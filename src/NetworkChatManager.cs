/*
 * Keeps recent chat messages and draws a chat input line. Text the local player submits is sent by
 * RPC to every peer, and each peer then appends a timed Chat entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each entry stays visible for 25 seconds and counts as new for its first 3 seconds.
/// </summary>
public class Chat {
  public DateTime when;
  public DateTime expires;
  public DateTime fresh;
  public string who;
  public string text;

  public Chat (string who, string text) {
    this.who = who;
    this.text = text;
    this.when = DateTime.Now;
    this.expires = DateTime.Now.AddSeconds(25);
    this.fresh = DateTime.Now.AddSeconds(3);
  }

  public string When() {
    // Gives minutes and seconds only, so a message sent at 14:05:07 shows as "05:07".
    return String.Format("{0:00}:{1:00}",when.Minute,when.Second);
  }

  public bool IsExpired() {
    return DateTime.Now > (expires);
  }

  public bool IsNew() {
    return DateTime.Now < (fresh);
  }

  public float SecondsToExpire() {
    // DateTime ticks are 100 ns, so dividing by 1E+7 gives seconds. For example, 125,000,000 ticks
    // left gives 12.5, and the result turns negative after expiry.
    return (float)((expires.Ticks - DateTime.Now.Ticks)/(1E+7));
  }
}

public class NetworkChatManager : MonoBehaviour {
	public static NetworkChatManager instance;
	
	public List<Chat> chats = new List<Chat>();

	public string chatText = string.Empty;
	public bool chatActive = false;
	
	GUISkin skin;
	
	GUIStyle labelStyle;
	GUIStyle panelStyle;
	
	protected float nativeWidth = 1920f;
	protected float nativeHeight = 1920*Screen.height/Screen.width;
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		skin = Resources.Load<GUISkin>("GUI/GUI");
		labelStyle = skin.FindStyle("ChatLabel");
		panelStyle = skin.FindStyle("Panel");
	}

	void FixedUpdate() {
		// Removes only the oldest entry per physics step. A burst of messages is trimmed back to
		// 10 over several steps.
		if (chats.Count > 10) {
			chats.Remove(chats[0]);
		}
	}

	// Handle Statistics data display
	void OnGUI () {
		if (MenuStateController.instance != null) {
			if (MenuStateController.instance.currentMenuState == MenuStateController.MenuState.None) {
				// Check if you arnt current alive
				if (ShipStatusController.instance != null && ShipStatusController.instance.dead) {
					// Open Chat
					if (!chatActive) {
						chatText = string.Empty;
						chatActive = true;
					}
				} else if (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return) {
					if (!chatActive) {
						chatText = string.Empty;
						chatActive = true;
						MarkChatsNew();
						// Returning here keeps the same Return release from also counting as a
						// submit further down.
						return;
					}
				}
			} else {
				// Opening any menu closes the chat input.
				if (chatActive) {
					chatActive = false;
				}
			}
			// The input is drawn only while the ship's own camera is selected.
			if (chatActive && (LevelCameras.instance.camIndex == 0)) {
				GUI.skin = skin;
				
				nativeWidth = 1920f;
				// This is integer division. At 1280x720 it gives 1080, and the matrix then scales
				// the 1920-wide layout to the real screen.
				nativeHeight = 1920*Screen.height/Screen.width;

				Vector2 matrix = new Vector2(Screen.width/nativeWidth,Screen.height/nativeHeight);
				GUI.matrix = Matrix4x4.TRS(new Vector3(matrix.x, matrix.y, 0)
					, Quaternion.identity
					, new Vector3(matrix.x, matrix.y, 1));
				
				float menuHeight = 72f;
				float menuWidth = nativeWidth;
				
				GUI.SetNextControlName("chat");
				{      
					GUI.Label(new Rect(0,nativeHeight-menuHeight-70,503,70),"Chat", "PanelTitle");
					GUI.Label(new Rect(0,nativeHeight-menuHeight,menuWidth,menuHeight), "","Panel");
					chatText = GUI.TextField(new Rect(0,nativeHeight-menuHeight,menuWidth,menuHeight),chatText);
					GUI.FocusControl("chat");
					if (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return && GUI.GetNameOfFocusedControl() == "chat") {
						AddChat (NetworkPlayersManager.playerHandle, chatText);
						chatActive = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Restarts the timers on all stored chats, so opening the input shows old messages again.
	/// </summary>
	public void MarkChatsNew () {
		for (int i = 0; i < chats.Count; i ++) {
			chats[i].expires = DateTime.Now.AddSeconds(25);
			chats[i].fresh = DateTime.Now.AddSeconds(3);
		}
	}

	public void AddChat (string who,string what) {
		// Empty or null text is dropped and nothing is sent.
		if (what == null || what.Length == 0) {
			return;
		}

		string total = who+": "+what;
		// The sender's handle is prefixed into the text, and RPCMode.All also delivers the message
		// to the sender.
		uLink.NetworkView.Get(this).RPC("AddChatNetwork",uLink.RPCMode.All,who,total);
	}

	[RPC]
	public void AddChatNetwork (string who, string what) {
		chats.Add(new Chat(who, what));
	}
}
