/*
 * Runs the game's menus as a stack of states on one persistent object. Each state maps to a
 * component that is added when the state becomes current and destroyed when it is left.
 * ChangeState pushes, ChangeStateBack pops and ChangeStateToBaseMenu rebuilds the stack, each
 * through the paired StateCleanup and StateInit switches. The class also holds volume and control
 * settings in static fields, locks the cursor during live play, maps Escape to opening or backing
 * out of menus, and saves screenshots on Tab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using uLobby;

public class MenuStateController : MonoBehaviour {

	/// <summary>
	/// Set in Start and null until then.
	/// </summary>
	public static MenuStateController instance;

	public Texture2D leftSideFade;
	/// <summary>
	/// StateCleanup reads this to know which component to destroy, and StateInit sets it as its
	/// last step.
	/// </summary>
	public MenuState currentMenuState;

	public static float masterVolume;
	public static float musicVolume;
	public static float effectVolume;
	public static string version = "Version: alpha";

	public static float strafeSensitivity;
	public static float throttleSensitivity;
	public static float yawSensitivity;
	public static float rollSensitivity;
	public static float pitchSensitivity;
	public static bool invertPitch;

	public enum MenuState {
		None,
		LoadingMenu,
		LoadingMap,
		LoginScreen,
		RegisterScreen,
		MainMenu,
		HostPublicMatch,
		AvailableTournements,
		TournementPage,
		Lobby,
		PublicMatchMenu,
		Profile,
		CustomizeDrone,
		Settings,
		GraphicsMenu,
		AudioMenu,
		ControlsMenu,
		InGameMenu,
		Debrief,
		Queue,
	}
	
	/// <summary>
	/// After ChangeState the last entry mirrors currentMenuState, and the entry below it is where
	/// ChangeStateBack returns.
	/// </summary>
	public List<MenuState> stateStack = new List<MenuState>();
	
	// Use this for initialization
	void Start () {
		leftSideFade = Resources.Load("GUI/BG_Overlay_left") as Texture2D;
		instance = this;
		// Keeps this object, and the menu components attached to it, across scene loads.
		DontDestroyOnLoad(this);
		// currentMenuState still holds its default None here, so the first cleanup runs the None
		// case before the login component is added.
		ChangeState(MenuState.LoginScreen);
		
		masterVolume = PlayerPrefs.GetFloat("SoundVolume", 1.0f);
		musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
		effectVolume = PlayerPrefs.GetFloat("EffectVolume", 1.0f);

		// Strafe and throttle fall back to 2 here, while the input setup and the controls menu use
		// 3 for a missing key.
		strafeSensitivity = PlayerPrefs.GetFloat("StrafeSensitivity", 2.0f);
		throttleSensitivity = PlayerPrefs.GetFloat("ThrottleSensitivity", 2.0f);
		yawSensitivity = PlayerPrefs.GetFloat("YawSensitivity", 3.0f);
		rollSensitivity = PlayerPrefs.GetFloat("RollSensitivity", 3.0f);
		pitchSensitivity = PlayerPrefs.GetFloat("PitchSensitivity", 3.0f);
		// A missing InvertPitch key reads as 1, so pitch starts inverted.
		invertPitch = PlayerPrefs.GetInt("InvertPitch", 1) == 1;
	}

	void Update () {
		// The cursor is locked only during live play (state None) while the ship is not dead;
		// every menu state unlocks it.
		if(currentMenuState == MenuState.None){
			if(ShipStatusController.instance != null && ShipStatusController.instance.dead){
				Screen.lockCursor = false;
			} else {
				Screen.lockCursor = true;
			}
		}else{
			Screen.lockCursor = false;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (currentMenuState == MenuState.None) {
				ChangeState(MenuState.InGameMenu);
			} else if (currentMenuState != stateStack[0]) {
				if (currentMenuState == MenuState.MainMenu) {
					// Leaving the main menu with Escape logs the account out before returning to
					// the state below it.
					AccountManager.LogOut();
					ChangeStateBack();
				} else {
					ChangeStateBack();
				}
			}
		}
	}
	
	void LateUpdate(){
		if (Input.GetKeyDown(KeyCode.Tab)) {
			string path = Application.dataPath + "/Screenshot/";
			if(!System.IO.Directory.Exists(path)){
				System.IO.Directory.CreateDirectory(path);
			}
			if (System.IO.Directory.Exists(path)) {
		
				 // The file name joins the UTC day, month, year, hour, minute and second with
				 // underscores, so two shots in the same second share a name.
				 string name = "" + DateTime.UtcNow.Day
					+ "_" + DateTime.UtcNow.Month
					+ "_" + DateTime.UtcNow.Year
					+ "_" + DateTime.UtcNow.TimeOfDay.Hours
					+ "_" + DateTime.UtcNow.TimeOfDay.Minutes
					+ "_" + DateTime.UtcNow.TimeOfDay.Seconds;
		
				// The second argument is the supersize factor; 1 saves at screen resolution.
				Application.CaptureScreenshot((path+name + ".png"), 1);
				Debug.Log("Taking Screenshot");
			}
		}
    }
	
	/*
	 * Resets the state stack and changes to the main menu
	 */
	public void ChangeStateToBaseMenu() {
		StateCleanup();
		stateStack.Clear ();
		
		// Login is placed below MainMenu so that backing out of the main menu lands on the login
		// screen.
		stateStack.Add(MenuState.LoginScreen);
		stateStack.Add(MenuState.MainMenu);
		
		StateInit(MenuState.MainMenu);
	}
	
	public void ChangeState(MenuState wantedState) {
		StateCleanup(); // this removes the current state script
		StateInit(wantedState);// this adds the wanted state script to this gameObject;
		
		// The state is pushed after StateInit, so the stack and currentMenuState agree once this
		// returns.
		stateStack.Add(wantedState); 		
	}
	
	public void ChangeStateBack() {
		StateCleanup(); // this removes the current state script
		
		// Pops the current state, then reads the new top without removing it, since that state
		// becomes current again.
		stateStack.RemoveAt(stateStack.Count - 1);
		var previousState = stateStack[stateStack.Count - 1];
		
		StateInit(previousState);
	}
	
	public void JoinTournamentQueue(string tournamentName)
	{
		// Adds the queue component without changing the menu state or the stack.
		var queue = this.gameObject.AddComponent<QueueObject>();
		queue.queueFor = tournamentName;
	}

	public void JoinQueue(string queueFor){
		// ChangeState must come first, because StateInit adds the QueueObject that the next line
		// looks up.
		ChangeState(MenuState.Queue);
		this.gameObject.GetComponent<QueueObject>().queueFor = queueFor;
	}
	
	/*
	 * Removes a script for a given menu state.
	 * Needs to be in this class because it needs acess to 
	 * the gameObject to remove the scripts.
	 */
	void StateCleanup() {
		// Each case destroys the component that StateInit adds for the same state; a state with no
		// case, such as CustomizeDrone, removes nothing.
		switch(currentMenuState)
		{
			case MenuState.None:
			// Live play uses two components, the HUD and the chat, and both are removed together.
			Destroy(this.gameObject.GetComponent(typeof(InGameHUD)));
			Destroy(this.gameObject.GetComponent(typeof(InGameChat)));
			break;
			case MenuState.LoadingMenu:
			Destroy(this.gameObject.GetComponent(typeof(LoadingMenuState)));
			break;
			case MenuState.LoadingMap:
			Destroy(this.gameObject.GetComponent(typeof(LoadMapState)));
			break;
			case MenuState.InGameMenu:
			Destroy(this.gameObject.GetComponent(typeof(InGameMenu)));
			break;
			case MenuState.LoginScreen:
			Destroy(this.gameObject.GetComponent(typeof(LoginMenuState)));
			break;
			case MenuState.RegisterScreen:
			Destroy(this.gameObject.GetComponent(typeof(RegisterMenu)));
			break;
			case MenuState.Profile:
			Destroy(this.gameObject.GetComponent(typeof(ProfileMenuState)));
			break;
			case MenuState.MainMenu:
			Destroy(this.gameObject.GetComponent(typeof(MainMenuState)));
			break;
			case MenuState.HostPublicMatch:
			Destroy(this.gameObject.GetComponent(typeof(HostPublicMatchMenu)));
			break;
			case MenuState.PublicMatchMenu:
			Destroy(this.gameObject.GetComponent(typeof(PublicMatchMenu)));
			break;
			case MenuState.Settings:
			Destroy(this.gameObject.GetComponent(typeof(SettingsMenu)));
			break;
			case MenuState.ControlsMenu:
			Destroy(this.gameObject.GetComponent(typeof(ControlsMenu)));
			break;
			case MenuState.GraphicsMenu:
			Destroy(this.gameObject.GetComponent(typeof(GraphicsMenu)));
			break;
			case MenuState.AudioMenu:
			Destroy(this.gameObject.GetComponent(typeof(AudioMenu)));
			break;
			case MenuState.Debrief:
			Destroy(this.gameObject.GetComponent(typeof(DebriefMenuState)));
			break;
			case MenuState.AvailableTournements:
			Destroy(this.gameObject.GetComponent(typeof(TournamentListMenu)));
			break;
			case MenuState.TournementPage:
			Destroy(this.gameObject.GetComponent(typeof(TournementPage)));
			break;
			case MenuState.Queue:
			Destroy (this.gameObject.GetComponent(typeof(QueueObject)));
			break;
			case MenuState.Lobby:
			Destroy (this.gameObject.GetComponent(typeof(GameLobbyState)));
			break;
		}
	}
	
	/*
	 * Adds and sets variables for a given menu script.
	 * Needs to be in this class because it needs acess to 
	 * the gameObject to add the scripts.
	 */
	void StateInit(MenuState wantedState) {
		switch(wantedState)
		{
			case MenuState.None:
				this.gameObject.AddComponent(typeof(InGameHUD));
				this.gameObject.AddComponent(typeof(InGameChat));
				break;
			case MenuState.LoadingMenu:
				this.gameObject.AddComponent(typeof(LoadingMenuState));
				break;
			case MenuState.LoadingMap:
				this.gameObject.AddComponent(typeof(LoadMapState));
				break;
			case MenuState.InGameMenu:
				this.gameObject.AddComponent(typeof(InGameMenu));
				break;
			case MenuState.LoginScreen:
				this.gameObject.AddComponent(typeof(LoginMenuState));
				break;
			case MenuState.RegisterScreen:
				this.gameObject.AddComponent(typeof(RegisterMenu));
				break;
			case MenuState.Profile:
				this.gameObject.AddComponent(typeof(ProfileMenuState));
				break;
			case MenuState.MainMenu:
				this.gameObject.AddComponent(typeof(MainMenuState));
				break;
			case MenuState.HostPublicMatch:
				this.gameObject.AddComponent(typeof(HostPublicMatchMenu));
				break;
			case MenuState.PublicMatchMenu:
				this.gameObject.AddComponent(typeof(PublicMatchMenu));
				break;
			case MenuState.Settings:
				this.gameObject.AddComponent(typeof(SettingsMenu));
				break;
			case MenuState.GraphicsMenu:
				this.gameObject.AddComponent(typeof(GraphicsMenu));
				break;
				case MenuState.ControlsMenu:
				this.gameObject.AddComponent(typeof(ControlsMenu));
				break;
			case MenuState.AudioMenu:
				this.gameObject.AddComponent(typeof(AudioMenu));
				break;
			case MenuState.Debrief:
				this.gameObject.AddComponent(typeof(DebriefMenuState));
				break;
			case MenuState.AvailableTournements:
				this.gameObject.AddComponent(typeof(TournamentListMenu));
				break;
			case MenuState.TournementPage:
				this.gameObject.AddComponent(typeof(TournementPage));
				break;
			case MenuState.Queue:
				this.gameObject.AddComponent (typeof(QueueObject));
				break;
			case MenuState.Lobby:
				this.gameObject.AddComponent (typeof(GameLobbyState));
				break;
		}
		// Set last, so a state without a case still becomes current even though no component was
		// added.
		currentMenuState = wantedState;
	}
}
