/*
 * Runs the client side of joining a tournament queue through the lobby and then either hosting or
 * joining the matched game. Start shows the drone choice, asks the lobby to join the queue and
 * arms a three-second timeout that the InTournamentQueue reply clears. The lobby then calls
 * StartTournamentGame, which hosts through CreateGame, or JoinTournamentGame, which searches the
 * master server host list filled by uLink_OnMasterServerEvent through FindGame. Both share
 * tryuntil, a five-second deadline where zero means no attempt is running, and Update re-sends the
 * queue join once an attempt has overrun it by a second. LoadAndStartGame ends the flow by loading
 * the level and hiding the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLobby;

public class QueueObject : MenuBase {
	
    public string queueFor;
    string gameName = string.Empty;

    /// <summary>
    /// Deadline for the current host or join attempt; 0 means none is running.
    /// </summary>
    float tryuntil;
    /// <summary>
    /// Deadline for the lobby to confirm the queue join; 0 means confirmed or not waiting.
    /// </summary>
    float timeout;
    /// <summary>
    /// Chooses which coroutine Update stops when an attempt overruns.
    /// </summary>
    bool weWereServer;
    uLink.HostData host = null;
    uLink.HostData[] hostList;

    void Start() {
        Lobby.AddListener(this);

        menuItems.Add(new MenuLable("queueing..", new Rect(nativeWidth / 2 - buttonWidth / 2, 0, buttonWidth, buttonHeight)));
        menuItems.Add(new MenuButton(new GUIContent("Leave Queue"), LeaveQueue, new Rect(nativeWidth / 2 - buttonWidth / 2, buttonHeight, buttonWidth, buttonHeight), true, "Button"));

        MenuPanel panel = new MenuPanel("Choose Drone", new Rect(20, nativeHeight / 2, nativeWidth - 40, 0), buttonHeight,6);
        menuItems.Add(panel);

        Texture2D drone = Resources.Load("Duzzy") as Texture2D;
        menuItems.Add(new MenuTexture(drone, new Rect(nativeWidth * 0.25f - drone.width / 2, nativeHeight * 0.2f, drone.width, drone.height)));
        menuItems.Add(new MenuButton(new GUIContent("Duzzy"), SelectBay0, new Rect(nativeWidth * 0.25f - drone.width / 2, nativeHeight * 0.2f + drone.height, drone.width, buttonHeight), true, "Button"));

        Texture2D drone2 = Resources.Load("Wasp") as Texture2D;
        menuItems.Add(new MenuTexture(drone2, new Rect(nativeWidth * 0.75f - drone2.width / 2, nativeHeight * 0.2f, drone2.width, drone2.height)));
        menuItems.Add(new MenuButton(new GUIContent("Wasp"), SelectBay1, new Rect(nativeWidth * 0.75f - drone2.width / 2, nativeHeight * 0.2f + drone2.height, drone2.width, buttonHeight), false, "Button"));

        timeout = Time.time + 3;
        Lobby.RPC("JoinTournamentQueue", Lobby.lobby, queueFor);
        SelectBay0();
    }

    void SelectBay0() {
        NetworkPlayersManager.instance.SetActiveBay(NetworkPlayersManager.playerModel.bays[0]);
    }
    void SelectBay1() {
        NetworkPlayersManager.instance.SetActiveBay(NetworkPlayersManager.playerModel.bays[1]);
    }

    void Update() {
        // An unconfirmed queue join leaves the queue, and the else keeps a rejoin from firing in
        // the same frame. For example, an attempt started at t=10 sets tryuntil to 15, so from
        // t>16 the coroutine is stopped and the join is re-sent with a two-second confirmation
        // window.
        if (timeout != 0.0f && timeout < Time.time) {
            LeaveQueue();
        } else

        if (tryuntil < Time.time - 1.0f && tryuntil!= 0) {
            if (weWereServer) {
                // Stopping by name works here because both coroutines are started by name.
                StopCoroutine("CreateGame");
            } else {
                StopCoroutine("FindGame");
            }
            Debug.Log("Attempt to rejoin queue");
            timeout = Time.time + 2;
            tryuntil = 0;
            Lobby.RPC("JoinTournamentQueue", Lobby.lobby, queueFor);
        }
    }

    [RPC]
    public void InTournamentQueue(string tournementName) {
        timeout = 0;
        tryuntil = 0;
    }

    void LeaveQueue() {
        // Lobby RPCs stop reaching this menu before it returns to the previous menu state.
        Lobby.RemoveListener(this);
        gameObject.GetComponent<MenuStateController>().ChangeStateBack();
    }


    [RPC]
    public void StartTournamentGame(string gameName) {
        Debug.Log("Starting Server : '" + gameName + "'");
        tryuntil = Time.time + 5;
        weWereServer = true;
        this.gameName = gameName;
        StartCoroutine("CreateGame");
    }

	public IEnumerator CreateGame()
	{
        ServerDataClass data = new ServerDataClass(gameName, queueFor, "FakeName", "SpaceStationLevel", null);
        data.SetType(ServerDataClass.ServerType.Tournament);

        this.gameObject.GetComponent<NetworkConnectionManager>().StartTournamentServer(data);

        // The loop polls once a second until two players are listed or the deadline passes; a
        // tryuntil of 0 also ends the wait.
        int playerCount = 2;

        //wait until two people have joined
        while (NetworkPlayersManager.instance.networkPlayers.Count < playerCount && (tryuntil > Time.time && tryuntil != 0.0f)) {
            yield return new WaitForSeconds(1.0f);
            Debug.Log("NetworkPlayersManager.instance.networkPlayers.Count " + NetworkPlayersManager.instance.networkPlayers.Count);
        }

        // On success the game is reported to the lobby, and every peer gets a win target of 10
        // kills before the start. Otherwise the server is shut down, and because tryuntil stays
        // set, Update re-queues a second later.
        if (NetworkPlayersManager.instance.networkPlayers.Count >= playerCount) {
            Lobby.RPC("IStartedATournamentGame", Lobby.lobby, queueFor);
            uLink.NetworkView.Get(NetworkGameManager.instance).RPC("SetWinKills", uLink.RPCMode.All, 10);
            uLink.NetworkView.Get(NetworkGameManager.instance).RPC("LoadAndStartGame", uLink.RPCMode.All);
            yield return null;
        }
        else {
            this.gameObject.GetComponent<NetworkConnectionManager>().StopTournamentServer();
        }

        yield return null;
    }


    [RPC]
    public void JoinTournamentGame(string gameName) {
        Debug.Log("Joining Server : '" + gameName + "'");
        weWereServer = false;
        tryuntil = Time.time + 5;
        this.gameName = gameName;
        StartCoroutine("FindGame");
    }

    public IEnumerator FindGame() {
        hostList = null;

        // The tournament flag is set on the connection manager before any connect is attempted.
        NetworkConnectionManager.instance.tournemantGame = true;
        while (tryuntil > Time.time && tryuntil != 0.0f) {
            Debug.Log("Searching for game");
            // The reply arrives through uLink_OnMasterServerEvent, so each pass waits half a
            // second before reading hostList, which stays null until the first reply.
            uLink.MasterServer.RequestHostList("BattleArenaDronesTournament");
            yield return new WaitForSeconds(0.5f);
            if (hostList != null) {
                Debug.Log("Got hosts [" + hostList.Length + "]");
                foreach (uLink.HostData i in hostList) {

                    Debug.Log("Game found:" + i.gameName + " looking for " + gameName);
                    // Hosts are matched by exact game name, the one the lobby passed to
                    // JoinTournamentGame. After connecting, the coroutine idles until the
                    // deadline, and LoadAndStartGame stops it if it arrives first.
                    if(i.gameName == gameName) {
                        Debug.Log("Found game starting");
                        host = i;
                        uLink.Network.Connect(host);
                        while (tryuntil > Time.time && tryuntil != 0.0f) {
                            yield return new WaitForSeconds(0.5f);
                        }
                        yield return null;
                    }
                }
            }

        }
        Debug.Log("No longer searching for game " + tryuntil);
        yield return null;
    }


    [RPC]
    public void LoadAndStartGame() {
        Debug.Log("Starting game");

        NetworkGameManager.instance.tournamentID = queueFor;
        
        // The join is confirmed to the lobby and listening stops. Then any search still running is
        // stopped so it cannot connect again.
        Lobby.RPC("IJoinedTournamentGame", Lobby.lobby, queueFor);
        Lobby.RemoveListener(this);

        StopCoroutine("FindGame");
        ServerDataClass data = new ServerDataClass(gameName, queueFor, "FakeName", "SpaceStationLevel", null);
        this.gameObject.GetComponent<NetworkConnectionManager>().LoadLevelAndPlay(data);
        gameObject.GetComponent<MenuStateController>().ChangeState(MenuStateController.MenuState.None);
    }

    private void uLink_OnMasterServerEvent(uLink.MasterServerEvent msEvent) {
        if (msEvent == uLink.MasterServerEvent.HostListReceived) {
            // Only host list replies are stored, and FindGame reads hostList on its next
            // half-second pass.
            Debug.Log("Got me some hosts [" + uLink.MasterServer.PollHostList().Length + "]");
            hostList = uLink.MasterServer.PollHostList();

        }
    }

}
