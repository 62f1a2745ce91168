/*
 * Server browser. Start adds the buttons and asks the master server for hosts of type
 * "BattleArenaDrones". The list arrives later through uLink_OnMasterServerEvent into hostList.
 * DrawHostEntries covers three cases: a null list, an empty list that re-requests after a 15
 * second countdown, and a scrollable button per host. Clicking a host connects to it, records its
 * map as the wanted map and switches to LoadingMap.
 */
using UnityEngine;

public class PublicMatchMenu : MenuBase {
	uLink.HostData host;
	uLink.HostData[] hostList;
	/// <summary>
	/// Time at which an empty host list triggers another request, set by RefreshHostList.
	/// </summary>
	private float nextSearch;
	private Vector2 serverSelectionPos = Vector2.zero;
	
	void Start () {
		menuItems.Add(new MenuLable("Public Match", new Rect(0, 0, buttonWidth , buttonHeight)));
		menuItems.Add(new MenuButton(new GUIContent("Cancel"), CancelButton, new Rect( 20, nativeHeight -buttonHeight-20 , buttonWidth , buttonHeight), true, "Button"));
		menuItems.Add(new MenuButton(new GUIContent("Refresh"), RefreshHostList, new Rect( 20 + buttonWidth , nativeHeight -buttonHeight-20 , buttonWidth , buttonHeight), true, "Button"));
		menuItems.Add(new MenuButton(new GUIContent("Host Server"), HostServerButton, new Rect( 20+ buttonWidth*2, nativeHeight -buttonHeight-20 , buttonWidth , buttonHeight), true, "Button"));
		RefreshHostList();
	}
	void OnGUI(){	
		base.OnGUI();
		DrawServerList();
	}
	void DrawServerList() {
			GUILayout.BeginArea(new Rect(100, 200, 1620, 680 ), GUI.skin.window);
				GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
					GUILayout.Label("Server Name:");
					GUILayout.Label("Game Type:");
					GUILayout.Label("Map:");
					GUILayout.Label("Players:");
					GUILayout.Label("Ping:");
				GUILayout.EndHorizontal();
				DrawHostEntries();
			GUILayout.EndArea();
	}
	void DrawHostEntries() {
			if(hostList != null)
			{
				if(hostList.Length == 0){
				    // CeilToInt rounds the remaining time up, so 4.2 seconds shows as 5. The
				    // automatic retry only runs while an empty list is held.
				    GUILayout.Label("Waiting " + Mathf.CeilToInt(nextSearch - Time.time));
				    if(Time.time > nextSearch)
				      RefreshHostList();
				    } else { 
				     	serverSelectionPos = GUILayout.BeginScrollView(serverSelectionPos, GUILayout.ExpandHeight(true));
				         for(int i=0;i<hostList.Length;i++){
				            // One button per host, showing name, type, map, players/limit and
				            // ping.
				            if(GUILayout.Button(hostList[i].gameName+" "+hostList[i].gameType+" "+hostList[i].gameLevel+" "+hostList[i].connectedPlayers+"/"+hostList[i].playerLimit+" "+hostList[i].ping)){
				              	host = hostList[i];
				                uLink.Network.Connect(host);
								NetworkGameManager.instance.wantedMapName = host.gameLevel;
								MenuStateController.instance.ChangeState(MenuStateController.MenuState.LoadingMap);
				            }
				          }
				          GUILayout.EndScrollView();
				 }
			
			}else {
				GUILayout.Label("No servers are currently available");
			}
	}
	
	/// <summary>
	/// Connects again to the host chosen in the list whenever a level finishes loading.
	/// </summary>
	void OnLevelWasLoaded(){
		uLink.Network.Connect(host);
	}

	void uLink_OnMasterServerEvent(uLink.MasterServerEvent msEvent) {
		// Replaces hostList only when the master server reports that the host list has arrived.
		if(msEvent == uLink.MasterServerEvent.HostListReceived)
			hostList = uLink.MasterServer.PollHostList();
		}
	void HostServerButton()
	{
		MenuStateController.instance.ChangeState(MenuStateController.MenuState.HostPublicMatch);
	}
	void RefreshHostList()
	{
		// An empty list is reset to null so the "No servers" label shows until the reply arrives;
		// a non-empty list stays on screen meanwhile.
		if(hostList != null){
			if(hostList.Length == 0){
				hostList = null;
			}
		}
		uLink.MasterServer.RequestHostList("BattleArenaDrones");
		// Gives the next request, made from the empty-list countdown, a 15 second delay.
		nextSearch = Time.time + 15; 
		Debug.Log("refresh");
	}
	void CancelButton()
	{
		gameObject.GetComponent<MenuStateController>().ChangeStateBack();
	}
	void QuitButton()
	{
		Application.Quit();
	}
}
