/*
 * End-of-match results screen. Start reads every networked player's name, kills and deaths from
 * NetworkPlayersManager, disconnects and loads the "Menu" level, then sorts the entries by kills
 * and gives each one a title. OnGUI draws a countdown, the winner and the full table from the
 * players and ranks lists, which stay the same length and share indexes. Update calls CancelButton
 * once the 10 second timeout passes; CancelButton wipes the shared player statistics and returns
 * to the base menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebriefMenuState : MenuBase {
	float startTime;
	public List<PlayerListEntry> players = new List<PlayerListEntry>();
	public List<string> ranks = new List<string>();
	float timeoutTime = 10; //seconds
	void Start () {
		startTime = Time.time;
		menuItems.Add(new MenuButton(new GUIContent("Main Menu"), CancelButton, new Rect( 20, nativeHeight -buttonHeight -20 , buttonWidth , buttonHeight), true, "Button"));
		// The stats are read here, before the disconnect on the following lines.
		for( int i=0; i < NetworkPlayersManager.instance.playerGUIDs.Count; i++ )
		{
			string g = NetworkPlayersManager.instance.playerGUIDs[i];
			players.Add(new PlayerListEntry(NetworkPlayersManager.instance.networkPlayers[g].player, NetworkPlayersManager.instance.networkPlayers[g].name, NetworkPlayersManager.instance.networkPlayers[g].kills, NetworkPlayersManager.instance.networkPlayers[g].deaths));
		}
		uLink.Network.Disconnect();
		Application.LoadLevel("Menu");
		// Swap sort that orders entries by kills, highest first. Example with kills [2,5,3]: i=0
		// swaps with j=1 to give [5,2,3]; i=1 swaps with j=2 to give [5,3,2]. Ties are left
		// unswapped.
		for(int i=0; i < players.Count-1; i++)
		{
			for(int j=i+1; j < players.Count; j++)
			{
				if(players[i].kills < players[j].kills)
				{
					PlayerListEntry temp = players[i];
					players[i] = players[j];
					players[j] = temp;
				}
			}
		}
		// Fills ranks with one placeholder per player so the loop below can assign by index; every
		// branch of that loop overwrites its entry.
		for(int i=0; i < players.Count; i++){
			ranks.Add(i.ToString());
		}
		//nice rankings!
		for(int i=0; i < players.Count; i++)
		{
			// Title comes from kills minus deaths. Example: 9 kills and 2 deaths gives 7, which is
			// "Badass"; 1 kill and 3 deaths gives -2, which is "Cannon Fodder"; -3 falls through
			// to "Mostly harmless", and -6 or lower gives "Scrap piles".
			int diff = players[i].kills -  players[i].deaths;
			if(diff > 10){
				ranks[i] = "Bad to the Bone";
			}else
			if(diff > 6){
				ranks[i] = "Badass";
			}else
			if(diff > 3){
				ranks[i] = "Ba-Ba-Ba-Bad";
			}else
			if(diff > 0){
				ranks[i] = "Badling";
			}else
			if(diff == 0){
				ranks[i] = "Boring";
			}else
			if(diff > -3){
				ranks[i] = "Cannon Fodder";
			}else
			if(diff > -6){
				ranks[i] = "Mostly harmless";
			}else{
				ranks[i] = "Scrap piles";
			}
		}
	}
	void OnGUI(){
		base.OnGUI();
		// The cast truncates the remaining seconds, so 3.7 seconds left shows as 3.
		GUI.Label(new Rect(100 , 50 , 1000 , 50), "Results - Time out in: "+(int)((startTime + timeoutTime)-Time.time));
		// Index 0 is the entry with the most kills after the sort in Start.
		GUI.Label(new Rect(100 , 100 , 1000 , 50), ranks[0] +" "+ players[0].name + " is the winner!");
		GUILayout.BeginArea(new Rect(100, 160, 1000 , 1000));
		for(int i=0; i < players.Count; i++)
		{
			GUILayout.Label(players[i].name+" - K"+players[i].kills+ "/D"+players[i].deaths+" Badomiter: "+ranks[i]);
		}
		GUILayout.EndArea();
	}
	
	void Update()
	{
		if(Time.time > startTime + timeoutTime)
		{
			CancelButton();
		}
	}
	void CancelButton()
	{
		// Clears the shared roster and kill/death totals on NetworkPlayersManager before returning
		// to the base menu.
		NetworkPlayersManager.instance.networkPlayers.Clear();
		NetworkPlayersManager.instance.playerGUIDs.Clear();
		NetworkPlayersManager.instance.playerKills = 0;
		NetworkPlayersManager.instance.playerDeaths = 0;
		Application.LoadLevel("Menu");
		MenuStateController.instance.ChangeStateToBaseMenu();
	}
}
