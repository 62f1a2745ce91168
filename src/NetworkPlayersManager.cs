/*
 * Keeps a table of each player's network peer, ship, scores and colour, keyed by a string handle,
 * with an ordered key list for display. A joining peer calls AddSelfToPlayerList on the server,
 * which sends it the existing entries through SendPlayer and then broadcasts AddNewPlayer; the
 * server also pushes every known score to the newcomer through UpdateScores. PlayerListEntry hands
 * out colours on the server from a shared pool of nine that refills when empty. Static holders
 * keep the local player's model and fitted items, set from the first bay of the model.
 */
using System.Collections.Generic;
using UnityEngine;
using uLink;
using Network = uLink.Network;
using NetworkPlayer = uLink.NetworkPlayer;
using RPCMode = uLink.RPCMode;
using MonoBehaviour = UnityEngine.MonoBehaviour;

public class PlayerListEntry
{
	public NetworkPlayer player;
	public GameObject ship; 
	public string name;
	public Color color;
	public int team;
	public int kills;
	public int deaths;
	/// <summary>
	/// Set false on disconnect instead of removing the entry, so kills and deaths survive a rejoin.
	/// </summary>
	public bool connected = true;
	
	public PlayerListEntry()
	{
	}
	
	public PlayerListEntry(NetworkPlayer newPlayer, string newName, int newKills, int newDeaths)
	{
		player = newPlayer;
		name = newName;
		kills = newKills;
		deaths = newDeaths;
		connected = true;
		//Only create a color if you are a server
		if(Network.isServer)
			color = GetAvailableColor();
	}
	
	/// <summary>
	/// connected stays true from its field initialiser.
	/// </summary>
	public PlayerListEntry(NetworkPlayer newPlayer, string newName, int newTeam, int newKills, int newDeaths)
	{
		player = newPlayer;
		name = newName;
		team = newTeam;
		kills = newKills;
		deaths = newDeaths;
		//Only create a color if you are a server
		if(Network.isServer)
		{
			color = GetAvailableColor();
			Debug.Log(name+" "+color);
		}
	}

	/// <summary>
	/// Fixed palette of nine colours, built once on first use.
	/// </summary>
	private static List<Color> ALL_COLORS = null;
	/// <summary>
	/// Colours not yet handed out; shared by every entry and refilled from the full palette when
	/// empty.
	/// </summary>
	private static List<Color> AVAILABLE_COLORS = new List<Color>();

	private void Init()
	{
		if (ALL_COLORS != null)
		{
			return;
		}
		
		ALL_COLORS = new List<Color>();
		ALL_COLORS.Add(new Color(1.0f, 0.0f, 0.0f, 1.0f));
		ALL_COLORS.Add(new Color(0.0f, 1.0f, 0.0f, 1.0f));
		ALL_COLORS.Add(new Color(0.0f, 0.0f, 1.0f, 1.0f));
		ALL_COLORS.Add(new Color(1.0f, 1.0f, 0.0f, 1.0f));
		ALL_COLORS.Add(new Color(0.0f, 1.0f, 1.0f, 1.0f));
		ALL_COLORS.Add(new Color(1.0f, 0.0f, 1.0f, 1.0f));
		ALL_COLORS.Add(new Color(1.0f, 0.5f, 0.0f, 1.0f));
		ALL_COLORS.Add(new Color(0.5f, 0.0f, 1.0f, 1.0f));
		ALL_COLORS.Add(new Color(0.75f, 1.0f, 0.25f, 1.0f));
	}
	
	/// <summary>
	/// Removes and returns a random colour from the pool; the first nine entries get distinct
	/// colours, and the tenth starts a new round.
	/// </summary>
	private Color GetAvailableColor()
	{
		lock (AVAILABLE_COLORS)
		{
			Init();
			
			if (AVAILABLE_COLORS.Count == 0)
			{
				AVAILABLE_COLORS.AddRange(ALL_COLORS);
			}
			
			int index = Random.Range(0, AVAILABLE_COLORS.Count);
			Color outColor = AVAILABLE_COLORS[index];
			AVAILABLE_COLORS.RemoveAt(index);
			
			return outColor;
		}
	}
}

public class NetworkPlayersManager : MonoBehaviour
{	
	public static NetworkPlayersManager instance;
	
	//In here we will store all the gameobjects for the network players, [hasnkey]/[GameObject/Capsule in our case]
	public Dictionary<string, PlayerListEntry> networkPlayers = new Dictionary<string, PlayerListEntry>();
	//This one keeps track of the order in while networkPlayers got entried. We will use
	//this list to spawn the panels for each player the right way
	public List<string> playerGUIDs = new List<string>();
	
	/// <summary>
	/// Key of the local player's entry; it is sent as both guid and name when joining.
	/// </summary>
	public static string playerHandle = string.Empty;
	
	/// <summary>
	/// The getter throws KeyNotFoundException if the local handle has no entry; the setter ignores
	/// that case.
	/// </summary>
	public int playerKills
	{
		get { return networkPlayers[playerHandle].kills; }
		set { if (networkPlayers.ContainsKey(playerHandle)){ networkPlayers[playerHandle].kills = value;} }
	} 	
	
	public int playerDeaths
	{
		get { return networkPlayers[playerHandle].deaths; }
		set { if (networkPlayers.ContainsKey(playerHandle)) {networkPlayers[playerHandle].deaths = value;} }
	}
	
	
	#region PlayerData
	public static WelteVia.PlayerModel playerModel;
	
	public static WelteVia.DataItemHolder hullHolder;
	public static WelteVia.DataItemHolder engineHolder;
	public static WelteVia.DataItemHolder shieldHolder;
	public static WelteVia.DataItemHolder reactorHolder;
	public static WelteVia.DataItemHolder weapon1Holder;
	public static WelteVia.DataItemHolder weapon2Holder;
	#endregion
	
	void Start()
	{
		instance = this;
	}

	/// <summary>
	/// True only when all six holders exist and each has its data loaded.
	/// </summary>
	public bool CheckHolders()
	{
		if (hullHolder != null &&
			engineHolder != null &&
			shieldHolder != null &&
			reactorHolder != null &&
			weapon1Holder != null &&
			weapon2Holder != null)
		{
			if (hullHolder.data == null || engineHolder.data == null || shieldHolder.data == null ||
				reactorHolder.data == null || weapon1Holder.data == null || weapon2Holder.data == null)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Server side: sends each entry, in playerGUIDs order, to the one player only.
	/// </summary>
	void RequestPlayerList(NetworkPlayer player)
	{
		for (int i = 0; i < playerGUIDs.Count; i++)
		{
			uLink.NetworkView.Get(gameObject).RPC("SendPlayer", player, networkPlayers[playerGUIDs[i]], playerGUIDs[i]);
		}		
	}

	/// <summary>
	/// Updates an existing entry's peer and scores, or appends a new entry; the new entry's colour
	/// comes from the local pool only on the server.
	/// </summary>
	[RPC]
	void SendPlayer(PlayerListEntry entry, string guid)
	{
		if (playerGUIDs.Contains(guid))
		{
			networkPlayers[guid].connected = true;
			networkPlayers[guid].player = entry.player;
			networkPlayers[guid].kills = entry.kills;
			networkPlayers[guid].deaths = entry.deaths;
		}
		else
		{
			playerGUIDs.Add(guid);
			networkPlayers.Add(guid, new PlayerListEntry(entry.player, entry.name, entry.team, entry.kills, entry.deaths));
		}
	}
	
	/// <summary>
	/// Runs on the server with the joiner's handle as both guid and name; the team is the server's
	/// connection count plus one.
	/// </summary>
	[RPC]
	void AddSelfToPlayerList(NetworkPlayer player, string guid, string name)
	{
		RequestPlayerList(player);
		uLink.NetworkView.Get(this).RPC("AddNewPlayer", RPCMode.All, player, guid, name, Network.connections.Length+1);
	}
	
	#region AddRemovePlayers
	//This is called from the GameManager as soon as the server has loaded the required level
	[RPC]
	public void AddNewPlayer(NetworkPlayer player, string guid, string name, int team)
	{
		// A known handle is reused: it is marked connected with its new peer and team, and its
		// kills and deaths are kept.
		if (networkPlayers.ContainsKey(guid))
		{
			networkPlayers[guid].connected = true;
			networkPlayers[guid].player = player;
			networkPlayers[guid].team = team;
		}
		else
		{
			networkPlayers.Add(guid, new PlayerListEntry(player, name, team, 0, 0));
			//Insert the name in order
			for (int i = 0; i < playerGUIDs.Count; i++)
			{
				// Inserts before the first key that sorts lower, giving descending order; for
				// example, adding B to [C, A] gives [C, B, A].
				if (playerGUIDs[i].CompareTo(guid) < 0) //Less than
				{
					playerGUIDs.Insert(i, guid);
					break;
				}
			}
			
			// When no lower key was found, the new key goes at the end.
			if (!playerGUIDs.Contains(guid))
				playerGUIDs.Add(guid);
		}

		//Update all scores for this player
		if (Network.isServer)
		{
			// Every peer runs AddNewPlayer, but only the server sends all scores, and only to the
			// added player.
			for (int i = 0; i < instance.playerGUIDs.Count; i++)
			{
				string name2 = instance.playerGUIDs[i];
				uLink.NetworkView.Get(this).RPC("UpdateScores", player, name2, instance.networkPlayers[name2].kills, instance.networkPlayers[name2].deaths);
			}
		}
	}

	/// <summary>
	/// Removes the entry and key stored under the peer's string form, if present.
	/// </summary>
	[RPC]
	void RemoveSelfToPlayerList(NetworkPlayer player)
	{
		if(networkPlayers.ContainsKey(player.ToString()))
		{
			networkPlayers.Remove(player.ToString());
			if(playerGUIDs.Contains(player.ToString()))
			{
				playerGUIDs.Remove(player.ToString());
			}
		}
	}
	
	public PlayerListEntry GetPlayerDetails(string guid)
	{
		return networkPlayers[guid];
	}
	#endregion
	
	#region UpdatePlayersStats
	/// <summary>
	/// Creates a blank entry when scores arrive before the player entry. With winKills at 10, a
	/// kills value of 10 or more ends the match on this peer by opening the debrief menu; winKills
	/// at 0 turns the check off.
	/// </summary>
	[RPC]
	void UpdateScores(string name, int kills, int deaths)
	{
		//Enusure the player exists on local machine. I have this line to
		//cover that we retrieve events like a kill before we get the player
		//creation event, this way it isn't a problem
		if (!networkPlayers.ContainsKey(name))
		{
			networkPlayers.Add(name, new PlayerListEntry());
			playerGUIDs.Add(name);
		}

		networkPlayers[name].name = name;
		networkPlayers[name].kills = kills;
		networkPlayers[name].deaths = deaths;
		
		//Check for win
		if (kills >= NetworkGameManager.instance.winKills && NetworkGameManager.instance.winKills != 0)
		{
			Debug.Log(name+" wins");
			
			NetworkChatManager.instance.AddChat( "system", name + " has won with " + NetworkGameManager.instance.winKills + " kills.");
			MenuStateController.instance.ChangeStateToBaseMenu();
			MenuStateController.instance.ChangeState(MenuStateController.MenuState.Debrief);
		}	
	}
	#endregion
	
	#region other
	/// <summary>
	/// Resolves each fitted part of the bay to its data holder; the bay must list at least two
	/// weapons.
	/// </summary>
	public void SetActiveBay(WelteVia.BayModel bay)
	{
		hullHolder = WelteVia.DataItemManager.Get(bay.hull);

		engineHolder = WelteVia.DataItemManager.Get(bay.engine);
		shieldHolder = WelteVia.DataItemManager.Get(bay.shield);
		reactorHolder = WelteVia.DataItemManager.Get(bay.reactor);

		weapon1Holder = WelteVia.DataItemManager.Get(bay.weapons[0]);
		weapon2Holder = WelteVia.DataItemManager.Get(bay.weapons[1]);    	
	}
	
	public void SetPlayerModel(WelteVia.PlayerModel playerModel)
	{
		NetworkPlayersManager.playerModel = playerModel;
		// The first bay becomes the active loadout.
		SetActiveBay(playerModel.bays[0]);
	}
	
	/// <summary>
	/// Linear search by network id over the keys; returns "*unknown*" when nothing matches.
	/// </summary>
	public string FindPlayerName(NetworkPlayer player)
	{
		for(int i=0; i<playerGUIDs.Count; i++)
		{
			string nameLocal = playerGUIDs[i];
			if(networkPlayers[nameLocal].player.id == player.id)
			{
				return nameLocal;	
			}
		}
		return "*unknown*";
	}
	#endregion
}
