/*
 * Connects to the lobby server at startup and receives the player model and item data through
 * lobby RPCs. Failed item fetches are retried after a growing delay, with status showing GOOD,
 * SLOW or BROKEN; any item received resets both the delay and the status.
 */
using System.Collections;
using WelteVia;
using UnityEngine;
using uLobby;

public class ServerLobbyConnect : MonoBehaviour {

	public static ServerLobbyConnect instance;
	
	public enum ConnectionStatus{
		GOOD,
		SLOW,
		BROKEN
	}
	
	public ConnectionStatus status;
	
	public bool connectedToServerLobby = false;
	private bool allDataChached = false;
	
	private float waitTimeBeforeRetry = 2;
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		Lobby.AddListener(this);
		
		SerializerNET.InitSerializer();
		Lobby.ConnectAsClient("lobby.example", 5000);
		Debug.Log( "ServerLobby Requested");
	}
	
	void uLobby_OnConnected()
	{
		Debug.Log("Connected to lobby");
		connectedToServerLobby = true;
	}
	
	void uLobby_OnDisconnected()
	{
		connectedToServerLobby = false;
	}
	
	public void Disconnect()
	{
		Lobby.DisconnectImmediate();
	}
	
	[RPC]
	public void UpdatePlayerModel(PlayerModel playerModel)
	{
		Debug.Log(playerModel.ToString());
		NetworkPlayersManager.instance.SetPlayerModel(playerModel);
	}
	
	[RPC]
	public void RecieveItemModel(string key, byte[] data)
	{
		DataItemManager.Recieve(key, SerializerNET.DeserializerItemModel(data));
		waitTimeBeforeRetry = 2;
		status = ConnectionStatus.GOOD;
	}
	
	[RPC]
	public void RecieveItemModelFailed(string key)
	{
		StartCoroutine(TryFetchAgain(key));
	}
	
	public IEnumerator TryFetchAgain(string key)
	{
		// Delays run 2, 4, 8, 16 and 32 seconds with status SLOW; the doubled 64 is clamped to 60
		// and marks BROKEN, and every later retry waits 60 seconds.
		if(waitTimeBeforeRetry >= 60)
		{
			waitTimeBeforeRetry = 60;
			status = ConnectionStatus.BROKEN;
		} else {
			status = ConnectionStatus.SLOW;
		}
		
		yield return new WaitForSeconds(waitTimeBeforeRetry);
		waitTimeBeforeRetry *= 2;
		
		DataItemManager.GetAgain(key);
	}
}
