/*
 * Draws the in-game overlay with Unity's immediate-mode GUI in a virtual space 1920 units wide,
 * whose height follows the screen's aspect ratio. Start loads the textures and the skin once.
 * While the local ship has both a status controller and a weapons controller, each OnGUI call
 * rescales, then draws the scoreboard, the cockpit layers, the crosshair and the player
 * indicators. Once the ship is dead it also draws the respawn button or the countdown bar. Other
 * code calls CrosshairFlash through the static instance, and Update decays that flash by a fixed
 * step each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameHUD : MonoBehaviour {
	public static InGameHUD instance;
	NetworkPlayersManager playerManager;
	protected float nativeWidth  = 1920f;
	protected float nativeHeight = 1920*Screen.height/Screen.width;
	Texture2D crosshair;
	/// <summary>
	/// CrosshairFlash sets this flash level to 1; while it is above zero, OnGUI tints the crosshair
	/// yellow.
	/// </summary>
	float crosshairFlashTime = 0.0f;
	
	/// <summary>
	/// Start fills these lists in reverse file order, so index 0 holds texture 27 and index 26
	/// holds texture 1.
	/// </summary>
	List<Texture2D> healthbar = new List<Texture2D>();
	List<Texture2D> shieldbar = new List<Texture2D>();
	
	GUISkin skin;
	GUIStyle labelStyle;
	GUIStyle panelStyle;

	// Use this for initialization
	void Start () {
		// Exposes this component through the static field; a later Start on another InGameHUD
		// would replace it.
		instance = this;
		for (int i = 26; i >  -1; i--) {
			Texture2D text = Resources.Load("GUI/HUD/Health_Bar/Health_"+(i+1)) as Texture2D;
			healthbar.Add(text);
		}
		for (int i = 26; i >  -1; i--) {
			Texture2D text = Resources.Load("GUI/HUD/Energy_Bar/Energy_"+(i+1)) as Texture2D;
			shieldbar.Add(text);
		}
		crosshair = Resources.Load("GUI/HUD/Crosshairs/Crosshairs/1") as Texture2D;
		// The players manager must sit on the same GameObject, because OnGUI reads its player list
		// every frame.
		playerManager = gameObject.GetComponent<NetworkPlayersManager>();
		skin = Resources.Load<GUISkin>("GUI/GUI");
		labelStyle = skin.FindStyle("ChatLabel");
		panelStyle = skin.FindStyle("Panel");
	}

	// Update is called once per frame
	void Update () {
		if (crosshairFlashTime>0) {
			// Decreases by a fixed 0.1 per frame rather than by Time.deltaTime, so a flash from
			// 1.0 lasts about ten frames at any frame rate; the clamp below keeps it from going
			// negative.
			crosshairFlashTime-=0.100f;
			if (crosshairFlashTime<0) {
				crosshairFlashTime = 0.0f;
			}
		}
	}

	void OnGUI () {
		nativeWidth  = 1920f;
		// This is integer arithmetic on the screen size: 1280x720 gives 1080, while 1366x768 gives
		// 1920*768/1366 = 1079 after truncation.
		nativeHeight = 1920*Screen.height/Screen.width;
		float ratioWidth  = Screen.width/nativeWidth;
		float ratioHeight = Screen.height/nativeHeight;
		// Scales every later GUI rectangle from the virtual space to pixels; at 1280x720 both
		// ratios are 1280/1920 ≈ 0.667, so a 1920x1080 rect fills the screen.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(ratioWidth, ratioHeight, 1));


		GUI.skin = skin;
		if (ShipWeaponsController.instance != null && ShipStatusController.instance != null) {
			// Player Scoreboard
			if (playerManager.playerGUIDs.Count==0) {
				Debug.Log("no players");
				return;
			}
			GUILayout.BeginArea(new Rect(0,0,nativeWidth/2,nativeHeight));
			GUILayout.Label("<color=#ffffffa0>Players: (Kills: " + NetworkGameManager.instance.winKills + ")</color>",labelStyle);
			for (int i = 0; i < playerManager.playerGUIDs.Count; i++) {
				string start, end;
				if (NetworkPlayersManager.instance.networkPlayers[playerManager.playerGUIDs[i] ].connected) {
					Color rgb = NetworkPlayersManager.instance.networkPlayers[playerManager.playerGUIDs[i]].color;
					// Maps each colour channel from 0..1 into 127..255 to lighten it; r = 0.5
					// gives 191, written "BF", and the trailing A0 alpha makes the label
					// semi-transparent.
					int r_int = (int) (rgb.r*128) + 127;
					int g_int = (int) (rgb.g*128) + 127;
					int b_int = (int) (rgb.b*128) + 127;
					start = "<color=#"+r_int.ToString("X2")+g_int.ToString("X2")+b_int.ToString("X2")+"A0>";
					end = "</color>";
				} else {
					// Disconnected players are listed in grey.
					start = "<color=#808080A0>";
					end = "</color>";
				}
				GUILayout.Label(start + playerManager.networkPlayers[playerManager.playerGUIDs[i] ].name + end + " - K" + playerManager.networkPlayers[playerManager.playerGUIDs[i]].kills + "/D" + playerManager.networkPlayers[playerManager.playerGUIDs[i]].deaths, labelStyle, GUILayout.ExpandWidth(true));
			}
			GUILayout.EndArea();

			// Draw HUD
			if (ShipMovementController.instance != null && ShipStatusController.instance.hitPoints > 0) {
				DrawBase();
				DrawCenter();
				DrawBars();
				DrawSpeed();
				DrawWeapons();
			}

			Color old = GUI.color;
			// Tints only this texture, then restores the previous colour so later GUI calls are
			// unaffected.
			if (crosshairFlashTime > 0.0f) {
				GUI.color = Color.yellow;
			}
			GUI.DrawTexture(new Rect(nativeWidth/2-crosshair.width/2, nativeHeight/2-crosshair.height/2, crosshair.width, crosshair.height),crosshair);
			GUI.color = old;

			DrawIndicators();
		}

		if (ShipStatusController.instance != null) {
			Debug.Log ("!null");
			if (ShipStatusController.instance.dead) {
				Debug.Log("is dead");
				// Once Time.time passes respawnTime, the button replaces the countdown bar.
				if (ShipStatusController.instance.respawnTime < Time.time) {
					Debug.Log ("button ");
					float bWidth = 512;
					float bHeight = 96;
					if (GUI.Button(new Rect((nativeWidth-bWidth)/2,(nativeHeight-bHeight)/2,bWidth,bHeight),"Respawn"))
					{
						// Clearing dead first ends this branch on later frames; the stats are then
						// refilled to the full values of the hull, shield and reactor, and chat
						// input is turned off.
						ShipStatusController.instance.dead = false;
						NetworkGameManager.instance.RespawnShip();
						ShipStatusController.instance.hitPoints = ShipStatusController.instance.hull.hitPoints;
						ShipStatusController.instance.shieldValue = ShipStatusController.instance.shield.capacity;
						ShipStatusController.instance.capacitorCapacity = ShipStatusController.instance.reactor.capacity;
						NetworkChatManager.instance.chatActive = false;
					}
				} else {
					Debug.Log ("bar ");
					Vector2 txtSize = skin.label.CalcSize(new GUIContent("You died, but dont worry soon you will be able to get sweet vengence!"));
					// Seconds left divided by ten; the fill is centred with width mod*nativeWidth.
					// With 5 s left, mod = 0.5, x = 960 - 480 = 480 and the fill spans 960 units,
					// shrinking to nothing as the time runs out.
					float mod = (ShipStatusController.instance.respawnTime - Time.time) / 10.0f;
					Rect backgroundRect = new Rect(0, (nativeHeight / 2)-(txtSize.y/2), nativeWidth, txtSize.y);
					float x = (nativeWidth / 2)-mod*(nativeWidth / 2);
					Rect fillRect = new Rect(x, (nativeHeight / 2)-(txtSize.y/2), nativeWidth-x*2, txtSize.y);
					GUI.Label(backgroundRect,string.Empty,"Panel");
					GUI.Label(fillRect,string.Empty,"RespawnBarFill");
					GUI.Label(new Rect((nativeWidth-txtSize.x)/2,nativeHeight/2-(txtSize.y/2)-5, txtSize.x, txtSize.y),"You died, but dont worry soon you will be able to get sweet vengence!",skin.label);
				}
			}
		} else {
			Debug.Log ("is null");
		}
	}

	/// <summary>
	/// Sizes the outer frame as a 16:9 box that covers the whole virtual screen, centred so the
	/// excess is cut off equally on both sides. At 4:3, nativeHeight is 1440, width becomes 2560
	/// and height rises from 1080 to 1440, so the box starts at x = -320.
	/// </summary>
	public void DrawBase() {
		float width = 1920*nativeHeight/1080;
		float height = 1080*nativeWidth/1920;
		// Screen has greater ratio - center height
		if (width < nativeWidth) {
			width = nativeWidth;
		}
		// Screen has lesser ratio - center width
		if (height < nativeHeight) {
			height = nativeHeight;
		}
		GUI.Label(new Rect((nativeWidth-width)/2,(nativeHeight-height)/2,width,height),string.Empty,"OuterCircle");
	}

	public void DrawCenter() {
		// Rotates the following layers by the ship's roll about the screen centre; the matching
		// negative rotation below undoes it before the inner circle is drawn.
		GUIUtility.RotateAroundPivot(ShipMovementController.instance.gameObject.transform.rotation.eulerAngles.z, new Vector2(Screen.width / 2, Screen.height / 2));
		
		Texture2D text1 = skin.FindStyle("InnerLines").normal.background;
		// Repeat wrapping lets the shifted texture coordinates wrap around; this setting changes
		// the texture shared through the skin.
		text1.wrapMode = TextureWrapMode.Repeat;
		// Pitch, in 0..360 degrees, becomes a vertical texture offset of 0 to -2; the 5.485714286
		// repeat count over 3840 units makes each repetition about 700 units tall.
		float perc = -ShipMovementController.instance.gameObject.transform.rotation.eulerAngles.x/180;
		GUI.DrawTextureWithTexCoords(new Rect((nativeWidth-1500)/2,(nativeHeight-3840)/2,1500,3840),text1,new Rect(0, perc, 1, 5.485714286f),true);

		GUI.Label(new Rect((nativeWidth-695)/2,(nativeHeight-695)/2,695,695),string.Empty,"InnerCircleMarkers");
		GUIUtility.RotateAroundPivot(-ShipMovementController.instance.gameObject.transform.rotation.eulerAngles.z, new Vector2(Screen.width / 2, Screen.height / 2));

		GUI.Label(new Rect((nativeWidth-915)/2,(nativeHeight-950)/2,915,844),string.Empty,"InnerCircle");
	}

	public void DrawBars() {
		Rect bar = new Rect((nativeWidth-581)/2,nativeHeight-75,581,75);
		GUI.Label(bar,string.Empty,"BarBand");

		// Shields and Health
		float ssper = (int)((ShipStatusController.instance.shieldValue / ShipStatusController.instance.shield.capacity) *100.0f);
		string sper = ssper+"%";
		if (ssper <= 10) {
			sper = "<color=#ff0000ff>"+sper+"</color>";
		} else if (ssper <= 25) {
			sper = "<color=#ffff00ff>"+sper+"</color>";
		}
		Vector2 healthsize = skin.FindStyle("HealthLabels").CalcSize(new GUIContent(sper));
		float healthx = 129 - healthsize.x/2 + bar.x;
		float healthy = 45 - healthsize.y/2 + bar.y;
		GUI.Label(new Rect(healthx,healthy,healthsize.x,healthsize.y),sper,"HealthLabels");

		float hsper = (int)((ShipStatusController.instance.hitPoints / ShipStatusController.instance.hull.hitPoints) *100.0f);
		string hper = hsper+"%";
		if (hsper <= 10) {
			hper = "<color=#ff0000ff>"+hper+"</color>";
		} else if (hsper <= 25) {
			hper = "<color=#ffff00ff>"+hper+"</color>";
		}
		Vector2 shieldsize = skin.FindStyle("HealthLabels").CalcSize(new GUIContent(hper));
		float shieldx = 479 - shieldsize.x/2 + bar.x;
		float shieldy = 45 - shieldsize.y/2 + bar.y;
		GUI.Label(new Rect(shieldx,shieldy,shieldsize.x,shieldsize.y),hper,"HealthLabels");

		//Power
		float cper = (int)((ShipStatusController.instance.capacitorCapacity / ShipStatusController.instance.reactor.capacity) * 100.0f);
		string per = cper+"%";
		if (cper <= 10) {
			per = "<color=#ff0000ff>"+per+"</color>";
		} else if (cper <= 25) {
			per = "<color=#ffff00ff>"+per+"</color>";
		}
		Vector2 powersize = skin.FindStyle("PowerLabel").CalcSize(new GUIContent(per));
		float powerx = 304 - powersize.x/2 + bar.x;
		float powery = 40 - powersize.y/2 + bar.y;
		GUI.Label(new Rect(powerx,powery,powersize.x,powersize.y),per,"PowerLabel");
	}

	public void DrawSpeed() {
		// Speed Bar
		float y = (nativeHeight-162)/2;
		float x = 50;
		// Maps throttle -1..1 to 1..0 down the 162-unit scale, so full throttle sits at the top;
		// the 9.5 offset centres the 19-unit pointer, so throttle 0 gives py = 71.5.
		float mod = 1-(ShipMovementController.instance.throttle+1)/2;
		float py = 162*mod - 9.5f;
		GUI.Label(new Rect(x-20,y + py,16,19),string.Empty,"SpeedPointer");
		GUI.Label(new Rect(x,y,51,162),string.Empty,"SpeedLines");
		// The speed shown is the Rigidbody's velocity magnitude, formatted with one decimal.
		float speed = ShipMovementController.instance.GetComponent<Rigidbody>().velocity.magnitude;

		GUILayout.BeginArea(new Rect(x,y-45,100,45));
		GUILayout.BeginHorizontal();
		GUILayout.Label(speed.ToString("F1"), "SpeedValue");
		GUILayout.Label("m/s", "SpeedMeasure");
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public void DrawWeapons() {
		// Weapon Bars
		float x = nativeWidth - 24;
		float x1 = nativeWidth - 24 - 168;

		float height = 115;
		float y = nativeHeight/2-173;;
		GUILayout.BeginArea(new Rect(x1,y,x-x1,height));
		GUILayout.BeginVertical(GUILayout.ExpandWidth(true));
		ShipWeaponsController.instance.leftWeaponController.DrawWeaponHUD();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		y+=height;
		GUILayout.BeginArea(new Rect(x1,y,x-x1,height));
		GUILayout.BeginVertical(GUILayout.ExpandWidth(true));
		ShipWeaponsController.instance.rightWeaponController.DrawWeaponHUD();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		y+=height;
		GUILayout.BeginArea(new Rect(x1,y,x-x1,height));
		GUILayout.BeginVertical(GUILayout.ExpandWidth(true));
		SpecialController scon = ShipStatusController.instance.ship.GetComponent<SpecialController>();
		GUIStyle tstyle = GUI.skin.FindStyle("WeaponName");
		GUIStyle mstyle = GUI.skin.FindStyle("WeaponStatus");
		GUILayout.Label("Missile", tstyle, GUILayout.ExpandWidth(true));
		// An empty resource takes priority over the cooldown; otherwise the missile is Ready once
		// cooldownTime has elapsed since lastUsed.
		if (ShipStatusController.instance.resource == 0) {
			GUILayout.Label("<color=#ff0000ff>Depleted</color>", mstyle, GUILayout.ExpandWidth(true));
		} else if (Time.time > scon.lastUsed + scon.cooldownTime) {
			GUILayout.Label("<color=#00ff00ff>Ready</color>", mstyle, GUILayout.ExpandWidth(true));
		} else {
			GUILayout.Label("<color=#ffff00ff>Charging</color>",mstyle,GUILayout.ExpandWidth(true));
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUIStyle mastyle = GUI.skin.FindStyle("WeaponMissileAmo");
		GUIStyle mistyle = GUI.skin.FindStyle("WeaponMissile");
		Rect mrect = new Rect(x - mistyle.normal.background.width - 16, y + 48, mistyle.normal.background.width, mistyle.normal.background.height);
		// The ammo count label runs along the bottom 25 units of the icon rectangle and spans the
		// column width.
		Rect amorect = new Rect(x1, mrect.yMax - 25, x - x1, 25);

		// Fraction of the cooldown still remaining, clamped to 0..1 and forced to 1 when out of
		// resource. The active texture fills the icon from the bottom by 1 - cmod, sampling the
		// matching lower portion of the texture: with a 4 s cooldown used 1 s ago, cmod = 0.75 and
		// the lower quarter is drawn.
		float cmod = (scon.lastUsed + scon.cooldownTime - Time.time) / scon.cooldownTime;
		if ((cmod > 1) || (ShipStatusController.instance.resource == 0)) { cmod = 1; }
		if (cmod < 0) { cmod = 0; }
		Rect crect = new Rect(x - mistyle.normal.background.width - 16, y + 48 + (cmod * mistyle.normal.background.height), mistyle.normal.background.width, (1 - cmod) * mistyle.normal.background.height);

		GUI.DrawTexture(mrect, mistyle.normal.background);
		GUI.DrawTextureWithTexCoords(crect, mistyle.active.background, new Rect(0.0f, 0.0f, 1.0f, (1 - cmod)), true);
		GUI.Label(amorect, string.Empty+ShipStatusController.instance.resource,mastyle);
	}

	public void DrawIndicators() {
		// Indicators
		for (int i = 0; i < NetworkPlayersManager.instance.playerGUIDs.Count; i++) {
			// Skips the local player, whose key equals playerHandle, and any player without a
			// ship.
			if (NetworkPlayersManager.instance.playerGUIDs[i] != NetworkPlayersManager.playerHandle && NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[i]].ship != null) {
				Vector3 iShip = (NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[i] ].ship.transform.position - ShipStatusController.instance.gameObject.transform.position).normalized;
				// Places the marker along the normalized world x/y direction to the other ship,
				// offset from the centre by up to 1/5.5 of the virtual width and height; the z
				// component is ignored.
				Vector2 ind = new Vector2(iShip.x * nativeWidth/5.5f, iShip.y * nativeHeight/5.5f);
				float distance = Vector3.Distance(ShipStatusController.instance.gameObject.transform.position, NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[i]].ship.transform.position);
				
				Color old = GUI.color;
				Color col = NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[i] ].color;
				// Fades linearly with distance: a ship 25 units away gives alpha 0.75, and beyond
				// 100 units the marker is invisible.
				if (distance > 100) {
					col.a = 0;
				} else {
					col.a = 1 - (distance/100.0f);
				}
				GUI.color = col;
				GUI.Label(new Rect(nativeWidth/2 + ind.x,nativeHeight/2 + ind.y,16,19),string.Empty, "Indicator");
				GUI.color = old;
			}
		}
	}

	public void CrosshairFlash() {
		// Restarts the yellow crosshair tint, which Update then counts back down.
		crosshairFlashTime = 1.0f;
	}
}
