/*
 * Builds the arena scene and spawns ship objects for every player over uLink RPCs. Once the level
 * is loaded, the spawn markers are collected and each peer broadcasts GetIDForNewPlayer; the
 * server answers by allocating a view ID and broadcasting SpawnPlayer, which builds the ship with
 * its controllers, camera and networked transform. A freshly spawned local ship asks the other
 * peers to send their ships back through RequestPlayer and, on a client, asks the server for item
 * spawner states. levelBuiltAndReady gates spawning, and SpawnPlayer calls that arrive early are
 * retried by a coroutine until it is set. RespawnShip resets the local ship and sends its new pose
 * to the others.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using uLink;
using Network = uLink.Network;
using NetworkPlayer = uLink.NetworkPlayer;
using NetworkViewID = uLink.NetworkViewID;
using RPCMode = uLink.RPCMode;
using MonoBehaviour = UnityEngine.MonoBehaviour;

public class NetworkGameManager : MonoBehaviour {

	public static NetworkGameManager instance;
	
    /// <summary>
    /// Stored when SpawnPlayer runs for the local player and sent again to newcomers by
    /// RequestPlayer.
    /// </summary>
    public static uLink.NetworkViewID myShipNetworkViewId;
	/// <summary>
	/// PlayerSpawn markers from the loaded level, each given a SpawnPoint component;
	/// FindSpawnPoints fills it only while it is empty.
	/// </summary>
	public List<GameObject> spawnPoints = new List<GameObject>();
	/// <summary>
	/// Filled only on the server; clients build their spawner copies in SendItemSpawn.
	/// </summary>
	public List<GameObject> itemSpawners = new List<GameObject>();
	public string wantedMapName;
	public string tournamentID;
	/// <summary>
	/// Kill count that ends the match; 0 turns off the win check in UpdateScores.
	/// </summary>
	public int winKills = 0;
	/// <summary>
	/// False while a level loads; SpawnPlayer defers until it is true.
	/// </summary>
	private bool levelBuiltAndReady = false;

	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	[RPC]
	public void SetWinKills(int kills)
	{
		winKills = kills;
	}
	
	public IEnumerator LoadLevel(string mapName)
	{
		// Cleared because FindSpawnPoints only fills the lists when spawnPoints is empty; without
		// this, the markers of the previous scene would be kept.
		spawnPoints.Clear();
		itemSpawners.Clear();
		
		Debug.Log("Loading Map");
		levelBuiltAndReady = false;
		
		Debug.Log("got from www");
        Application.LoadLevel("SpaceStationLevel");
		
		// Level is the root object of the map; if it is missing, no spawn request is sent here,
		// but the ready flag is still set.
		GameObject map = GameObject.Find( "Level" );
		
		Debug.Log( "Looking for map " + map );
		
		if( map != null)
		{
			FindSpawnPoints(map);
			
			Debug.Log("Load done");
			
			//Spawn my character
			string myName = NetworkPlayersManager.playerHandle;
			 // request ID from server
            uLink.NetworkView.Get(NetworkGameManager.instance).RPC("GetIDForNewPlayer", RPCMode.All,
                myName, Network.player, NetworkPlayersManager.hullHolder.data,  NetworkPlayersManager.weapon1Holder.data, NetworkPlayersManager.weapon2Holder.data);
			
		}
		// Set even when no map was found, so deferred SpawnPlayer coroutines can go on.
		levelBuiltAndReady = true;
		
		yield return null;
		Debug.Log("Loading Map done");
	}
	
	/// <summary>
	/// Unity callback after a scene finishes loading; it runs the same map discovery and spawn
	/// request, and FindSpawnPoints does nothing if the points are already collected.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		Debug.Log("Level loaded " + level);
		
		GameObject map = GameObject.Find( "Level");
		
		if( map != null)
		{
			FindSpawnPoints(map);
			
			Debug.Log("Load done");
			
			//Spawn my character
			string myName = NetworkPlayersManager.playerHandle;
			 // request ID from server
            uLink.NetworkView.Get(NetworkGameManager.instance).RPC("GetIDForNewPlayer", RPCMode.All,
                myName, Network.player, NetworkPlayersManager.hullHolder.data, NetworkPlayersManager.weapon1Holder.data, NetworkPlayersManager.weapon2Holder.data);
			
		}
		levelBuiltAndReady = true;
	}
	
	 /// <summary>
	 /// Broadcast to all peers, but only the server acts: it allocates one view ID and broadcasts
	 /// SpawnPlayer with it, so every peer builds this player's ship under the same ID.
	 /// </summary>
	 [RPC]
    public void GetIDForNewPlayer(string name, NetworkPlayer from, WelteVia.ItemHullModel hull, WelteVia.ItemWeaponModel weaponLeft, WelteVia.ItemWeaponModel weaponRight)
    {
        if (Network.isServer) {
            NetworkViewID newID = Network.AllocateViewID();
			
			Debug.Log("||"+from+">>>>>>>>>>>"+newID.owner);
			uLink.NetworkView.Get(instance).RPC("SpawnPlayer", RPCMode.All, from, name, newID, hull, weaponLeft, weaponRight);
        }
    }
	
	/// <summary>
	/// Scans the children of the object named Spawn, which must exist. PlayerSpawn children become
	/// spawn points on every peer, while ItemSpawn children get a networked pickup spawner created
	/// only on the server.
	/// </summary>
	void FindSpawnPoints(GameObject map)
	{
		if(spawnPoints.Count == 0)
		{
			GameObject spawnPointHolder = GameObject.Find("Spawn");
			
			//Cant use find to find child object, have to iterate the list to get the only object that is called PlayerSpawn
			for(int i = 0; i<spawnPointHolder.transform.childCount; i++)
			{
				if(spawnPointHolder.transform.GetChild(i).name == "PlayerSpawn"){
					
					// The SpawnPoint component lets spawn selection ask IsOccupied.
					spawnPointHolder.transform.GetChild(i).gameObject.AddComponent<SpawnPoint>();
					
					spawnPoints.Add(spawnPointHolder.transform.GetChild(i).gameObject);
				}
				
				if(spawnPointHolder.transform.GetChild(i).name == "ItemSpawn")
				{	
					if(Network.isServer)
					{	
						// The server creates the Spawn prefab at the marker and gives it a fresh
						// view ID owned by the server, so clients that rebuild it in SendItemSpawn
						// share that ID.
						GameObject itemSpawn = Instantiate(Resources.Load("Spawn"), spawnPointHolder.transform.GetChild(i).position, Quaternion.identity) as GameObject;
						
						uLinkNetworkView newSpawner = itemSpawn.AddComponent<uLinkNetworkView>();
						 
						uLink.NetworkViewID id = Network.AllocateViewID();
						
						itemSpawn.GetComponent<uLinkNetworkView>().SetViewID(id, NetworkPlayer.server);
						
						itemSpawners.Add(itemSpawn);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Server only: sends the position, view ID and availability of each spawner to the requester
	/// alone.
	/// </summary>
	[RPC]
	public void RequestItemSpawns(NetworkPlayer from)
	{
		if(Network.isServer)
		{
			for(int i=0; i<itemSpawners.Count; i++)
			{
				bool status = itemSpawners[i].GetComponent<PickupSpawner>().availableForCollection;
				
				uLink.NetworkView.Get(instance).RPC("SendItemSpawn", from, itemSpawners[i].transform.position, 
				itemSpawners[i].GetComponent<uLinkNetworkView>().viewID, status);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds a server spawner locally under the same view ID, so RPCs sent to that spawner reach
	/// this copy, and copies its availability.
	/// </summary>
	[RPC]
	public void SendItemSpawn(Vector3 pos, NetworkViewID id, bool active)
	{
		GameObject itemSpawn = Instantiate(Resources.Load("Spawn"), pos, Quaternion.identity) as GameObject;
						
		uLinkNetworkView newSpawner = itemSpawn.AddComponent<uLinkNetworkView>();

		itemSpawn.GetComponent<uLinkNetworkView>().SetViewID(id, NetworkPlayer.server);
		
		itemSpawn.GetComponent<PickupSpawner>().SetAvailability(active);
	}
	
	/// <summary>
	/// Sends this peer's own ship back to the newcomer alone, with the stored view ID, so the
	/// newcomer can build a matching copy.
	/// </summary>
	[RPC]
	public void RequestPlayer(NetworkPlayer from)
	{
		uLink.NetworkView.Get(instance).RPC("SpawnPlayer", from, Network.player, NetworkPlayersManager.playerHandle, myShipNetworkViewId, NetworkPlayersManager.hullHolder.data, NetworkPlayersManager.weapon1Holder.data, NetworkPlayersManager.weapon2Holder.data);
	}
		
    [RPC]
    public void SpawnPlayer(NetworkPlayer from, string name, NetworkViewID shipNetworkViewId, WelteVia.ItemHullModel hull, WelteVia.ItemWeaponModel weaponLeft, WelteVia.ItemWeaponModel weaponRight) {
        //Check to see if level is built before creating character; if not, spawn once it is
		if(!levelBuiltAndReady) {
			// The coroutine polls every 0.1 s and calls SpawnPlayer again once the level is ready.
			StartCoroutine(SpawnPlayerWhenReady(from, name, shipNetworkViewId, hull, weaponLeft, weaponRight));
			return;
		}
		
		Debug.Log("Hull "+hull.prefabName);
		Debug.Log( "Building ship now" );
		// The hull's prefabName selects a prefab under Resources/Parts/Hulls; if none is found,
		// nothing is spawned.
		GameObject representationPrefab = Resources.Load("Parts/Hulls/" + hull.prefabName) as GameObject;
		if(representationPrefab != null)
		{
			// Remote ships start at (-1000,-1000,-1000), and only the local ship picks a spawn
			// point.
			Vector3 spawnPos = new Vector3(-1000,-1000,-1000);
			if (from==Network.player)
			{
				myShipNetworkViewId = shipNetworkViewId;
				
				List<GameObject> availableSpawnPoints = new List<GameObject>();
				for(int i = 0; i<spawnPoints.Count; i++) 
				{
					if(!spawnPoints[i].GetComponent<SpawnPoint>().IsOccupied())
					{
						availableSpawnPoints.Add( spawnPoints[i] );	
					}
				}
				
				// Random.Range with int arguments excludes the upper bound, so with 3 free points
				// the index is 0, 1 or 2; at least one free point is needed.
				spawnPos = availableSpawnPoints[UnityEngine.Random.Range(0, availableSpawnPoints.Count)].transform.position;
				
				// OthersBuffered keeps this request in the buffer, so players who join later also
				// send their ships back to this one.
				uLink.NetworkView.Get(NetworkGameManager.instance).RPC("RequestPlayer", RPCMode.OthersBuffered, Network.player);
				
				// The host already holds the spawners, so only clients request them.
				if(!Network.isServer)
				uLink.NetworkView.Get(NetworkGameManager.instance).RPC("RequestItemSpawns", RPCMode.Server, Network.player);
			}
			
			 // instantiate the local character
            GameObject nmyPlayer = Instantiate( representationPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			//Add the player to the players list
			NetworkPlayersManager.instance.AddNewPlayer(
				from, name, name, (Network.connections.Length+1));
			
			// The handle serves as both key and name, and the team is the current connection count
			// plus one; AddNewPlayer ensures the entry exists before the ship is stored on it.
			NetworkPlayersManager.instance.networkPlayers[name].ship = nmyPlayer;
			
			nmyPlayer.transform.position = spawnPos;
            // Random yaw between 0 and 360 degrees.
            nmyPlayer.transform.rotation = Quaternion.Euler(0f,Random.value*360f,0f);
			
			if (from==Network.player)
			{
				//Make a new camera and att it to the ship
				GameObject newCamera = Instantiate( Resources.Load("Camera"), Vector3.zero, Quaternion.identity) as GameObject;
				// Hides the MyShip and Cloak layers from this camera; the Body children are moved
				// to MyShip below, so the pilot does not see their own hull.
				newCamera.camera.cullingMask = ~((1 << LayerMask.NameToLayer("MyShip")) | (1 << LayerMask.NameToLayer("Cloak")));
				newCamera.SetActive( from==Network.player );
				newCamera.transform.parent = nmyPlayer.transform;
				newCamera.transform.localPosition = new Vector3(0f,0f,0f);
				newCamera.transform.localRotation = Quaternion.Euler(0f,0f,0f);
				newCamera.transform.localScale = new Vector3(1f,1f,1f);
				nmyPlayer.transform.Find("Body").gameObject.layer = LayerMask.NameToLayer("MyShip");
				Transform[] trans = nmyPlayer.transform.Find("Body").gameObject.GetComponentsInChildren<Transform>();
				
				for(int i = 0; i<trans.Length; i++) {
					trans[i].gameObject.layer = LayerMask.NameToLayer("MyShip");
				}
			}
			//Add movement control and test input stuff, ikea furniture assembly programming :D
			
			if (from==Network.player){
				// Only the local ship gets a Rigidbody; remote copies get no physics body.
				Rigidbody myRigidbody = nmyPlayer.AddComponent<Rigidbody>();
				myRigidbody.useGravity = false;
				myRigidbody.mass = .25f;
				myRigidbody.angularDrag = 10f;
				myRigidbody.drag = 3f;
			}
			//Movement
			ShipMovementController sMC = nmyPlayer.AddComponent<ShipMovementController>();
			//Ship status
			ShipStatusController sSC = nmyPlayer.AddComponent<ShipStatusController>();
			//Weapons
			ShipWeaponsController sWC = nmyPlayer.AddComponent<ShipWeaponsController>();
			//Custom interpolated network stuff
			Heartbeat heartbeat = nmyPlayer.AddComponent<Heartbeat>();
			NetworkInterpolatedTransform netInterpolate = nmyPlayer.AddComponent<NetworkInterpolatedTransform>();
			// Remote copies are rendered 0.2 s behind the received state.
			netInterpolate.interpolationBackTime = .2;
			
			SpecialController specialController = null;
			
			// specialScript picks the special ability; any other value leaves specialController
			// null.
			if(hull.specialScript == "MissileSpecial")
				specialController = nmyPlayer.AddComponent<MissileSpecial>();
						
			if(hull.specialScript == "CloakSpecial")
				specialController = nmyPlayer.AddComponent<CloakSpecial>();
			
			//The Controller and the status are special, these two are the controllers of the character. 
			//All the other scripts just act as support tools
			//myself, listen to controls
			if (from==Network.player){
				// Only the local copy initialises input-driven controllers, while weapons are
				// created on every copy.
				sMC.Init();
				sSC.Init();
			}
			
			sWC.CreateWeapons(weaponLeft, weaponRight);
			
			if (from==Network.player)
			{
				sWC.Init();
			}
			nmyPlayer.name = name;
			
			// The view takes the shared ID with from as its owner, and the interpolating transform
			// is the observed component, so its state is what gets synchronised.
			uLinkNetworkView nView = nmyPlayer.AddComponent<uLinkNetworkView>();
			nView.SetViewID(shipNetworkViewId, from);
            nView.observed = netInterpolate;
			
			//Set the trail color here
			if (nmyPlayer.GetComponent<TrailControl>())
				nmyPlayer.GetComponent<TrailControl>().SetColor();
		}
    }
	
	IEnumerator SpawnPlayerWhenReady(NetworkPlayer from, string name, NetworkViewID shipNetworkViewId, WelteVia.ItemHullModel hull, WelteVia.ItemWeaponModel weaponLeft, WelteVia.ItemWeaponModel weaponRight) {
		while(!levelBuiltAndReady)
			yield return new WaitForSeconds(0.1f);
		SpawnPlayer(from, name, shipNetworkViewId, hull, weaponLeft, weaponRight);
	}
	
	/// <summary>
	/// Runs for the local ship: it refills hit points, shield and capacitor from the fitted parts,
	/// zeroes resource, moves the ship to a random free spawn point (at least one must be free) and
	/// sends the new pose to the others. The main camera is put back on the ship with the own-ship
	/// layers hidden, and the force field and trails are restarted on all peers.
	/// </summary>
	public void RespawnShip()
	{
		ShipStatusController.instance.resource = 0;
		ShipStatusController.instance.hitPoints = ShipStatusController.instance.hull.hitPoints;
        ShipStatusController.instance.shieldValue = ShipStatusController.instance.shield.capacity;
        ShipStatusController.instance.capacitorCapacity = ShipStatusController.instance.reactor.capacity;
		
		List<GameObject> availableSpawnPoints = new List<GameObject>();
		for(int i = 0; i<spawnPoints.Count; i++) 
		{
			if(!spawnPoints[i].GetComponent<SpawnPoint>().IsOccupied())
			{
				availableSpawnPoints.Add( spawnPoints[i] );	
			}
		}
		
		ShipStatusController.instance.ship.transform.position = availableSpawnPoints[UnityEngine.Random.Range(0, availableSpawnPoints.Count)].transform.position;
		
		ShipStatusController.instance.ship.transform.rotation = Quaternion.Euler(0f,Random.value*360f,0f);
		// Others, because the local ship was already moved; the rotation is sent as Euler angles.
		uLink.NetworkView.Get(this).RPC("RespwnShipRemote", RPCMode.Others, ShipStatusController.instance.ship.transform.position, ShipStatusController.instance.ship.transform.rotation.eulerAngles);
		ShipStatusController.instance.deathCamActive = false;
		Camera.main.cullingMask = ~((1 << LayerMask.NameToLayer("MyShip")) | (1 << LayerMask.NameToLayer("Cloak")));
		Camera.main.transform.parent = ShipStatusController.instance.ship.transform;
		Camera.main.transform.localPosition = ShipStatusController.instance.camPos;
		Camera.main.transform.rotation = ShipStatusController.instance.ship.transform.rotation;
		
		//Turn on the force field to make it safe to respawn
		uLink.NetworkView.Get(ShipStatusController.instance.forceField).RPC( "ActivateShield", RPCMode.All);
		
		//Retrigger the trails to it looks better
		uLink.NetworkView.Get(NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.playerHandle].ship).RPC("StartTrails", RPCMode.All);
	}
	
	/// <summary>
	/// Finds the sender's ship by network id and sets positionTo and rotationTo as well as the
	/// transform, so the movement controller's targets match the new pose and not the old one.
	/// </summary>
	[RPC]
	public void RespwnShipRemote(Vector3 pos, Vector3 rot, uLink.NetworkMessageInfo info)
	{
		ShipMovementController ship = NetworkPlayersManager.instance.networkPlayers[NetworkPlayersManager.instance.FindPlayerName(info.sender)].ship.GetComponent<ShipMovementController>();
		ship.transform.position = pos;
		ship.positionTo = ship.transform.position;
		ship.transform.rotation = Quaternion.Euler(rot);
		ship.rotationTo = ship.transform.rotation;
	}
}
