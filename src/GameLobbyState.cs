/*
 * Pre-match lobby. It lists connected players' names and lets the local player pick one of two
 * bays from the player model. Ready starts the map load: a server loads its own wanted map
 * directly, while a client sends RequestMap to the server. The server answers only that sender
 * with LoadThisMap, carrying the server's wantedMapName, and the client then switches to the
 * LoadingMap state and runs NetworkGameManager's level-load coroutine.
 */
using UnityEngine;

public class GameLobbyState : MenuBase {
	MenuPanel menuPanel;
	void Start () {
		menuPanel = new MenuPanel("Lobby",new Rect(20f, nativeHeight/2f, nativeWidth - 40f, 0), buttonHeight, 6);
		menuItems.Add( menuPanel );
		menuItems.Add(new MenuButton(new GUIContent("Ready"), LaunchGame, new Rect( 20f + buttonWidth , menuPanel.rectangle.yMax + 20 , buttonWidth , buttonHeight), true, "Button"));
		// The drone name is read once while Start builds the label, so the text is fixed at
		// creation.
		menuItems.Add(new MenuLable("Selected drone: "+NetworkPlayersManager.hullHolder.data.name, new Rect( menuPanel.rectangle.xMax - buttonWidth*2 , menuPanel.rectangle.y + 20 + buttonWidth , buttonWidth , buttonWidth)));
		Texture2D texture = Resources.Load("Duzzy") as Texture2D;
		// The two texture buttons sit side by side against the panel's right edge. Each one
		// selects a bay by fixed index into playerModel.bays.
		menuItems.Add(new MenuButton(new GUIContent(texture), SelectBay0, new Rect( menuPanel.rectangle.xMax - buttonWidth*2 , menuPanel.rectangle.y + 20, buttonWidth , buttonWidth), true, "Button"));
		Texture2D texture2 = Resources.Load("Wasp") as Texture2D;
		menuItems.Add(new MenuButton(new GUIContent(texture2), SelectBay1, new Rect( menuPanel.rectangle.xMax - buttonWidth , menuPanel.rectangle.y + 20 , buttonWidth , buttonWidth), true, "Button"));
	}
	void OnGUI(){
		base.OnGUI();
		GUILayout.BeginArea(new Rect(menuPanel.rectangle.x + 20f , menuPanel.rectangle.y + 20f , 300,1000));
			// Draws one row per GUID in playerGUIDs, looking the name up in the networkPlayers
			// dictionary, and places the rows inside the panel with a 20 unit inset.
			for( int i=0; i < NetworkPlayersManager.instance.playerGUIDs.Count; i++ )
			{
				GUILayout.BeginHorizontal();
					GUILayout.Label(NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.playerGUIDs[i]].name, GUILayout.ExpandWidth(true));
				GUILayout.EndHorizontal();
			}
		GUILayout.EndArea();
	}
	
	void MarkAsReady()
	{
	}
	[RPC] void PlayerIsReady(uLink.NetworkPlayer player)
	{}
	[RPC] void LoadThisMap( string mapName)
	{
		MenuStateController.instance.ChangeState(MenuStateController.MenuState.LoadingMap);
		StartCoroutine(NetworkGameManager.instance.LoadLevel(mapName));
	}
	[RPC] void RequestMap( uLink.NetworkMessageInfo info)
	{
		// Replies only to the player who sent the request, so each client gets the server's map
		// name on its own.
		uLink.NetworkView.Get(this).RPC("LoadThisMap", info.sender , NetworkGameManager.instance.wantedMapName);
	}
	void SelectBay0()
	{
		NetworkPlayersManager.instance.SetActiveBay(NetworkPlayersManager.playerModel.bays[0]);
	}
	void SelectBay1()
	{
		NetworkPlayersManager.instance.SetActiveBay(NetworkPlayersManager.playerModel.bays[1]);
	}
	void LaunchGame()
	{
		// Only the server knows wantedMapName directly, so a client has to ask the server through
		// RequestMap.
		if(uLink.Network.isServer)
		{
			MenuStateController.instance.ChangeState(MenuStateController.MenuState.LoadingMap);
			Debug.Log("WantedMapName: " + NetworkGameManager.instance.wantedMapName);
			StartCoroutine(NetworkGameManager.instance.LoadLevel(NetworkGameManager.instance.wantedMapName));
		}
		else
		{
			uLink.NetworkView.Get(this).RPC("RequestMap" , uLink.RPCMode.Server);
		}
	}
	void LeaveLobby()
	{			
		uLink.Network.Disconnect();
		MenuStateController.instance.ChangeStateToBaseMenu();
	}
}
