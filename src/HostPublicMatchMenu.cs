/*
 * Host-game form. Start restores the last game name, falling back to the machine name, and the
 * kill target from PlayerPrefs, then lays out labelled rows in a panel and adds a 0–25 kills
 * slider. Update mirrors the slider into kills and its label each frame. CreateGameButton saves
 * the settings, builds the server description, starts the server through NetworkConnectionManager,
 * switches to LoadingMap and broadcasts the win-kill target.
 */
using UnityEngine;

public class HostPublicMatchMenu : MenuBase {
	string[] gameMode = {"Free For All"};
	string[] levelNames;
	string gamename = string.Empty;
	string password = string.Empty;
	int kills = 12;
	MenuSelectionGrid gameModeMenuSelectionGrid;
	public MenuSlider killsSlider;
	MenuTextField gamenameTextField;
	MenuPasswordField passwordTextField;
	MenuLable killsLabel;
	
	void Start () {
		gamename = PlayerPrefs.GetString("GameName", System.Environment.MachineName);
		kills = PlayerPrefs.GetInt("GameKills", kills);
		MenuPanel menuPanel = new MenuPanel("Host Game",new Rect(20f, nativeHeight/2, buttonWidth * 2 + 40 , 0), buttonHeight, 3);
		menuItems.Add( menuPanel );
		float[] cols = {buttonWidth,buttonWidth};
		// Each GetNextLayoutRects call hands back the rects for the next row of the panel, one per
		// column width in cols.
		Rect[] rects = menuPanel.GetNextLayoutRects(cols,buttonHeight);
		menuItems.Add(new MenuLable("Game Name", rects[0]));
		
		gamenameTextField = new MenuTextField(gamename, rects[1]);
		menuItems.Add(gamenameTextField);
		
		rects = menuPanel.GetNextLayoutRects(cols,buttonHeight);
		menuItems.Add(new MenuLable("Password", rects[0]));
		
		passwordTextField = new MenuPasswordField(string.Empty, rects[1]);
		menuItems.Add(passwordTextField);
		
		rects = menuPanel.GetNextLayoutRects(cols,buttonHeight);
		killsLabel = new MenuLable("Kills <b>("+kills+")</b>", rects[0]);
		menuItems.Add( killsLabel );
		
		// The slider rect is computed by hand from nativeHeight and buttonWidth rather than taken
		// from rects[1].
		killsSlider = new MenuSlider(new Rect(20 + buttonWidth , nativeHeight/2 + buttonHeight , buttonWidth, buttonHeight ), 0, 25);
		killsSlider.value = kills;
		menuItems.Add( killsSlider );
		
		menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect( 20, menuPanel.rectangle.yMax +20 , buttonWidth , buttonHeight), true, "Button"));
		menuItems.Add(new MenuButton(new GUIContent("Create Game"), CreateGameButton, new Rect( 20 + buttonWidth, menuPanel.rectangle.yMax + 20 , buttonWidth , buttonHeight), true, "Button"));
	}
	public void Update () {
		// The cast truncates the slider value, so 12.7 becomes 12. The label uses rich-text tags
		// to show the number in red.
		kills = (int)killsSlider.value;
		killsLabel.text = "Kills <b><color=#ff0000ff>"+kills+"</color></b>";
	}
	void CancelButton()
	{
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}
	void CreateGameButton()
	{
		// A slider at 0 stores int.MaxValue as the kill target.
		if((int)killsSlider.value == 0){
			kills = int.MaxValue;
		}else{
			kills = (int)killsSlider.value;
		}
		gamename = gamenameTextField.text;
		password = passwordTextField.text;
		PlayerPrefs.SetString("GameName", gamename);
		// Saving here means the next Start restores this value, including int.MaxValue when the
		// slider was at 0.
		PlayerPrefs.SetInt("GameKills", kills);
		// Game mode is the first entry of gameMode, and the map name is fixed as
		// "SpaceStationLevel".
		ServerDataClass serverData = new ServerDataClass(gamename , gameMode[0] , "FakeName" , "SpaceStationLevel" , password);
		NetworkGameManager.instance.wantedMapName = serverData.mapName;
		gameObject.GetComponent<NetworkConnectionManager>().StartServer(serverData);
		gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.LoadingMap);
		// AllBuffered keeps the call buffered on the server, so players who connect later also
		// receive the kill target.
		uLink.NetworkView.Get(NetworkGameManager.instance).RPC("SetWinKills", uLink.RPCMode.AllBuffered, kills);
		Debug.Log("Kills needed: "+kills);
	}
	void QuitButton()
	{
		Application.Quit();
	}
}
