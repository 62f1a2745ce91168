/*
 * Starts and registers hosted games with the master server and reacts to uLink connection
 * callbacks for both the host and a joining client. A host goes through StartServer or
 * StartTournamentServer, which reset the connection count, open the server and apply an optional
 * password; only the standard path loads the map at once. When the server comes up or a client
 * connects, the local handle is announced in chat and sent to the server through the
 * AddSelfToPlayerList RPC. Disconnecting or leaving clears the shared player tables in
 * NetworkPlayersManager and returns to the Menu scene unless a debrief is showing.
 */
using UnityEngine;
using uLink;
using Network = uLink.Network;
using NetworkPlayer = uLink.NetworkPlayer;
using RPCMode = uLink.RPCMode;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using MasterServer = uLink.MasterServer;
using MasterServerEvent = uLink.MasterServerEvent;

public class NetworkConnectionManager : MonoBehaviour
{
	/// <summary>
	/// Set in Start; callers that run before Start see null.
	/// </summary>
	public static NetworkConnectionManager instance;
	
	/// <summary>
	/// When true, a failed connection leaves the menu state alone and joining a server starts no
	/// map load.
	/// </summary>
	public bool tournemantGame = false;
	/// <summary>
	/// Reset on each server start, raised on every connect callback and lowered on every disconnect
	/// callback.
	/// </summary>
	public int playersRegistered = 0;

	// Use this for initialization
	void Start ()
	{
		instance = this;
	}

	public void StartServer(ServerDataClass data)
	{
		tournemantGame = false;

		playersRegistered = 0;		
		// Up to 6 connections on port 25002; both server start paths use the same values.
		Network.InitializeServer(6, 25002);
		
		MasterServer.RegisterHost(data.gameType, data.gameName, data.hostName, data.gameMode, data.mapName);
		
		// Only a non-empty password is applied; null or empty leaves incomingPassword as it was.
		if (data.password != null && data.password != string.Empty)
			Network.incomingPassword = data.password;
		
		LoadLevelAndPlay(data);
	}
	
	/// <summary>
	/// Same setup as StartServer, but it flags the game as a tournament and loads no map here.
	/// </summary>
	public void StartTournamentServer(ServerDataClass data)
	{
		tournemantGame = true;

		playersRegistered = 0;		
		Network.InitializeServer(6, 25002);
		
		MasterServer.RegisterHost(data.gameType, data.gameName, data.hostName, data.gameMode, data.mapName);

		if (data.password != null && data.password != string.Empty)
			Network.incomingPassword = data.password;
	}
	
	public void StopTournamentServer()
	{
		MasterServer.UnregisterHost();
	}

	public void LoadLevelAndPlay(ServerDataClass data)
	{
		StartCoroutine(NetworkGameManager.instance.LoadLevel(data.mapName));
	}
	
	/// <summary>
	/// The host gets no connected-to-server callback, so it announces itself here the same way a
	/// client does in uLink_OnConnectedToServer, sending its handle as both key and name.
	/// </summary>
	void uLink_OnServerInitialized()
	{
		Debug.Log("Server Initializied");

		NetworkChatManager.instance.AddChat("system", NetworkPlayersManager.playerHandle + " has joined");
		uLink.NetworkView.Get(this).RPC("AddSelfToPlayerList", RPCMode.Server, Network.player, NetworkPlayersManager.playerHandle, NetworkPlayersManager.playerHandle);
	}
	
	void uLink_OnServerUninitialized()
	{		
		uLink_OnDisconnectedFromServer();
	}
	
	void uLink_OnMasterServerEvent(MasterServerEvent msEvent)
	{
		if (msEvent == MasterServerEvent.RegistrationSucceeded)
			Debug.Log("Registration succeeded");
		else
			Debug.Log("MasterServerEvent " + msEvent);
	}
	
	void OnLevelWasLoaded()
	{
		//If we are in the actual game and not the menu
		if (Application.loadedLevelName != "Menu")
		{
		}
	}
	
	void uLink_OnPlayerConnected(NetworkPlayer player)
	{
		Debug.Log("Player  connected from " + player.ipAddress + ":" + player.port + ":" + player.ToString());
		playersRegistered++;
	}
	
	/// <summary>
	/// A player not found by network id gets the name "*unknown*", which misses the dictionary
	/// check, so only the chat line and the RPC and object cleanup run.
	/// </summary>
	void uLink_OnPlayerDisconnected(NetworkPlayer player)
	{
		playersRegistered--;
		//Find the player disconnected from the master list
		string name = NetworkPlayersManager.instance.FindPlayerName(player);
		Debug.Log("Clean up after player "+name);
		NetworkChatManager.instance.AddChat("system", name + " has left.");
		
		//Remove him from the playerList by setting the ship to null and connected to false
		if(NetworkPlayersManager.instance.networkPlayers.ContainsKey(name))
		{
			// The entry is kept but marked disconnected, so AddNewPlayer can reuse it and keep
			// kills and deaths if the same handle rejoins.
			NetworkPlayersManager.instance.networkPlayers[name].connected = false;
			NetworkPlayersManager.instance.networkPlayers[name].ship = null;
		};
		
		// Drops this player's buffered RPCs and networked objects, so they are not replayed to
		// later joiners.
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
	}
	
	void uLink_OnFailedToConnect()
	{
		Debug.Log("Failed to connect");
		if(!tournemantGame)
			gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}
	
	void uLink_OnConnectedToServer()
	{
		Debug.Log("Server Joined");
		NetworkChatManager.instance.AddChat("system", NetworkPlayersManager.playerHandle + " has joined");
		uLink.NetworkView.Get(this).RPC("AddSelfToPlayerList", RPCMode.Server, Network.player, NetworkPlayersManager.playerHandle, NetworkPlayersManager.playerHandle);
		//Start downloading the level
		if(!tournemantGame)
			StartCoroutine(NetworkGameManager.instance.LoadLevel(NetworkGameManager.instance.wantedMapName));
	}
	
	/// <summary>
	/// Both player tables are cleared first; when a DebriefMenuState component is present, the
	/// scene and menu are left as they are so the debrief stays on screen.
	/// </summary>
	void uLink_OnDisconnectedFromServer()
	{
		Debug.Log("Disconnected from server");
		NetworkPlayersManager.instance.networkPlayers.Clear();
		NetworkPlayersManager.instance.playerGUIDs.Clear();
		
		if (this.gameObject.GetComponent<DebriefMenuState>())
		{
			return;
		}
		
		Application.LoadLevel("Menu");
		gameObject.GetComponent<MenuStateController>().ChangeStateToBaseMenu();
	}
	
	public void LeaveGame()
	{
		NetworkPlayersManager.instance.networkPlayers.Clear();
		NetworkPlayersManager.instance.playerGUIDs.Clear();
		Network.Disconnect();
		MenuStateController.instance.ChangeStateToBaseMenu();
		Application.LoadLevel("Menu");
	}
}
