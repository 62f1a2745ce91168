/*
 * Logs in to a uLobby account on start and shows a spinning wheel until the game's data is ready.
 * Start subscribes to the login events and sends the email and password, which must be set before
 * Start runs. On success the handle is stored, and Update polls CheckHolders each frame until it
 * reports done, then moves to the base menu; on failure a message goes to the login screen. Every
 * exit path removes the event handlers and the lobby listener.
 */
using UnityEngine;

public class LoadingMenuState : MenuBase {
	private Texture2D loadingWheel;
	private Texture2D loadingButton;
	private float rotation = 0.0f;
	private bool loadDone = false;

	public string email;
	public string password;
	
	private bool didConnectToAccount;
	private string statusMessage = string.Empty;

	// Use this for initialization
	void Start () {
		uLobby.Lobby.AddListener(this);
		uLobby.AccountManager.OnAccountLoggedIn += OnAccountLoggedIn;
		uLobby.AccountManager.OnLogInFailed += OnLogInFailed;
		
		uLobby.AccountManager.LogIn(email, password);
		menuItems.Add(new MenuButton(new GUIContent(string.Empty), QuitButton, new Rect(nativeWidth - buttonHeight - 20, 20, 84, 78), true, "QuitButton"));

		loadingWheel = Resources.Load("GUI/loading_wheel") as Texture2D;
		loadingButton = Resources.Load("GUI/loading") as Texture2D;
	}
	
	// Update is called once per frame
	void Update () {
		if (didConnectToAccount) {
			// Polled every frame after login; only a true result ends the loading screen.
			loadDone = NetworkPlayersManager.instance.CheckHolders();
			if (loadDone) {
				// These removals repeat the ones in OnAccountLoggedIn; removing a handler that is
				// no longer attached has no effect.
				uLobby.AccountManager.OnAccountLoggedIn -= OnAccountLoggedIn;
				uLobby.AccountManager.OnLogInFailed -= OnLogInFailed;
				uLobby.Lobby.RemoveListener(this);
				MenuStateController.instance.ChangeStateToBaseMenu();
			}
		}
		rotation += 40.0f*Time.deltaTime;
	}
	
	void OnGUI() {
		base.OnGUI();
		
		GUIUtility.RotateAroundPivot(rotation, new Vector2 (Screen.width / 2, Screen.height / 2));
		GUI.DrawTexture(new Rect(nativeWidth/2-loadingWheel.width/2, nativeHeight/2-loadingWheel.height/2, loadingWheel.width, loadingWheel.height),loadingWheel);
		
		GUIUtility.RotateAroundPivot(-rotation, new Vector2 (Screen.width / 2, Screen.height / 2));
		GUI.DrawTexture(new Rect(nativeWidth/2-loadingButton.width/2, nativeHeight/2-loadingButton.height/2, loadingButton.width, loadingButton.height),loadingButton);
	}

	void QuitButton() {
		uLobby.AccountManager.OnAccountLoggedIn -= OnAccountLoggedIn;
		uLobby.AccountManager.OnLogInFailed -= OnLogInFailed;
		uLobby.Lobby.RemoveListener(this);

		Application.Quit();
	}

	void OnAccountLoggedIn(uLobby.Account account) {
		PlayerPrefs.SetString("Email", email);
		// Reads the account's custom data as a string and makes it the local player's handle,
		// which the HUD uses to skip its own ship.
		NetworkPlayersManager.playerHandle = account.data.ReadString();
		
		uLobby.AccountManager.OnAccountLoggedIn -= OnAccountLoggedIn;
		uLobby.AccountManager.OnLogInFailed -= OnLogInFailed;
		uLobby.Lobby.RemoveListener(this);
		didConnectToAccount = true;
	}
	
	void OnLogInFailed(string accountName, uLobby.AccountError error) {
		statusMessage = "Failed to log in to account - ";
		// Turns the lobby error into a readable reason; codes without a case get a generic text.
		switch(error) {
		case uLobby.AccountError.INVALID_PASSWORD: statusMessage += "invalid password"; break;
		case uLobby.AccountError.NOT_FOUND: statusMessage += "email not registered"; break;
		case uLobby.AccountError.IN_USE: statusMessage += "account already logged in to"; break;
		default: statusMessage += "unknown error occurred"; break;
		}
		
		uLobby.AccountManager.OnAccountLoggedIn -= OnAccountLoggedIn;
		uLobby.AccountManager.OnLogInFailed -= OnLogInFailed;
		uLobby.Lobby.RemoveListener(this);
		
		// Returns to the previous state, then passes the message to the LoginMenuState component
		// on this GameObject.
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
		gameObject.GetComponent<LoginMenuState>().SetStatus(statusMessage);
	}
}
