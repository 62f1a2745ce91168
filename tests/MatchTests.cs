/*
 * Hosts a public match through the menus with one of the two bays a new account gets. It then
 * drives the ship with held keys, timed runs of frames and RPCs sent as if by another player. The
 * tests check flight, each weapon kind, damage and respawn, kills and scores, pickups and
 * specials, chat, the in-game menu and the spectator cameras.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using WelteVia;

public class MatchTests : PlayerTest
{
	GameObject ship;
	ShipStatusController Status { get { return ShipStatusController.instance; } }

	// Hosts a match with the given bay; the level's objects appear as the engine loads the level.
	void HostMatch(int bay)
	{
		TestScene.AddPrefabs();
		RegisterAndLogIn();
		NetworkPlayersManager.instance.SetActiveBay(NetworkPlayersManager.playerModel.bays[bay]);
		Do("click Public Match", "click Host Server", "type 0 Arena");
		// Create Game is clicked and one frame is run before the level's objects are added; the
		// second of frames after that lets the match start and the ship spawn.
		Host.Click("Create Game");
		Host.Frame();
		TestScene.AddLevel();
		Host.Run(1f);
		ship = Status.ship;
	}

	// Another player's ship, spawned here as that player's SpawnPlayer call spawns it.
	GameObject SpawnOther(string name)
	{
		ShipWeaponsController weapons = ShipWeaponsController.instance;
		// Network player 1 is the other player; its ship gets this ship's hull and weapon models
		// and a fresh view ID, and is found again in the player list under its name.
		uLink.NetworkView.Get(NetworkGameManager.instance).RPC("SpawnPlayer", uLink.RPCMode.All, new uLink.NetworkPlayer(1), name,
			uLink.Network.AllocateViewID(), Status.hull, weapons.leftWeaponModel, weapons.rightWeaponModel);
		return NetworkPlayersManager.instance.networkPlayers[name].ship;
	}

	[Test]
	public void TheShipSpawnsWithItsLoadout()
	{
		// Bay 0 is Duzzy, with Pulse, a projectile weapon, on the left and Laser, a beam, on the
		// right; Duzzy's special is MissileSpecial.
		HostMatch(0);
		Assert.AreEqual(MenuStateController.MenuState.None, State);
		Assert.AreEqual("Ann", ship.name);
		Vector3 at = ship.transform.position;
		Assert.IsTrue(NetworkGameManager.instance.spawnPoints.Any(p => p.transform.position == at));
		Assert.AreEqual("Duzzy", Status.hull.name);
		Assert.IsInstanceOf<ProjectileWeaponController>(ShipWeaponsController.instance.leftWeaponController);
		Assert.IsInstanceOf<BeamWeaponController>(ShipWeaponsController.instance.rightWeaponController);
		Assert.IsNotNull(ship.GetComponent<MissileSpecial>());
		Assert.AreSame(Camera.main.gameObject, Status.cam);
		Assert.AreSame(ship.transform, Camera.main.transform.parent);
		Assert.IsNotNull(GameObject.Find("StartGame").GetComponent<InGameHUD>());
		// The HUD line names the match's kill target, 12.
		Assert.IsTrue(Shows("label", "<color=#ffffffa0>Players: (Kills: 12)</color>"));
	}

	[Test]
	public void FlightFollowsTheControlsUnlessAMenuOrTheChatIsOpen()
	{
		HostMatch(0);
		float idlePitch = ship.audio.pitch;
		Host.Hold(KeyCode.W, true);
		Host.Run(1f);
		Assert.Greater(ShipMovementController.instance.throttle, 0.5f);
		Assert.Greater(ship.audio.pitch, idlePitch);
		Host.Hold(KeyCode.LeftShift, true);
		Host.Run(1f);
		Assert.Less(Status.capacitorCapacity, Status.reactor.capacity - 3f);
		// Measures the speed gained over ten frames, emptying the capacitor before each frame,
		// with boost held or not.
		System.Func<bool, float> gain = boost =>
		{
			Host.Hold(KeyCode.LeftShift, boost);
			Vector3 before = ship.rigidbody.velocity;
			for (int i = 0; i < 10; i++) { Status.capacitorCapacity = 0f; Host.Frame(); }
			return (ship.rigidbody.velocity - before).magnitude;
		};
		float boosted = gain(true);
		// With no power to pay for it, a held boost may add less than a fifth over plain thrust.
		Assert.Less(boosted, gain(false) * 1.2f, "an empty capacitor gives no boost");
		Host.Hold(KeyCode.LeftShift, false);
		Host.Hold(KeyCode.W, false);
		Do("key Escape");
		float throttle = ShipMovementController.instance.throttle;
		Host.Hold(KeyCode.S, true);
		Host.Run(0.5f);
		Assert.AreEqual(throttle, ShipMovementController.instance.throttle, "in-game menu open");
		Do("click Continue");
		NetworkChatManager.instance.chatActive = true;
		throttle = ShipMovementController.instance.throttle;
		Host.Run(0.5f);
		Assert.AreEqual(throttle, ShipMovementController.instance.throttle, "chat open");
	}

	[Test]
	public void AProjectileWeaponFiresEmptiesItsClipAndReloads()
	{
		HostMatch(0);
		WeaponController gun = ShipWeaponsController.instance.leftWeaponController;
		Host.Hold(KeyCode.Mouse0, true);
		Host.Run(1f);
		ProjectileController[] shots = Spawned.all.Select(s => s.GetComponent<ProjectileController>()).ToArray();
		// Pulse's clip holds 20, so the number of shots spawned so far equals what the clip has
		// lost.
		Assert.AreEqual(20 - gun.clip, shots.Length);
		Assert.AreEqual(5f, shots[0].damage);
		Host.Run(1.5f);
		Assert.AreEqual(20, gun.clip, "reloaded");
		Assert.Less(Status.capacitorCapacity, 75f, "the reload took power");
		// With a clip size of 0 the weapon draws on power only, so an empty clip must not show
		// Reloading.
		gun.model = new ItemWeaponModel { name = "Ion", clipSize = 0, powerConsumption = 2, fireRate = 10 };
		gun.clip = 0;
		Host.Frame();
		Assert.IsFalse(Shows("label", "<color=#ffff00ff>Reloading</color>"), "a power weapon has no clip to reload");
	}

	[Test]
	public void ABeamDrainsTheCapacitorAndStopsWhenItCannotPay()
	{
		HostMatch(0);
		WeaponController beam = ShipWeaponsController.instance.rightWeaponController;
		Host.Hold(KeyCode.Mouse1, true);
		Host.Run(1f);
		Assert.IsTrue(beam.active);
		Assert.AreEqual(1, ShipWeaponsController.instance.activeChannels.Count);
		GameObject ray = ShipWeaponsController.instance.activeChannels[0];
		Assert.AreEqual(ray.transform.position, ray.GetComponent<LineRenderer>().positions[0], "the line starts at the weapon");
		Assert.Less(Status.capacitorCapacity, Status.reactor.capacity - 3f);
		// Left with 0.1 in the capacitor, the beam cannot keep paying, so within 0.1 s it must
		// stop and take its ray away.
		Status.capacitorCapacity = 0.1f;
		Host.Run(0.1f);
		Assert.IsFalse(beam.active);
		Assert.IsEmpty(ShipWeaponsController.instance.activeChannels);
	}

	[Test]
	public void AChargedShotScalesWithTheSecondsHeld()
	{
		HostMatch(1);
		Assert.IsInstanceOf<ChargeWeaponController>(ShipWeaponsController.instance.leftWeaponController);
		Host.Hold(KeyCode.Mouse0, true);
		// Charger does 20 damage at speed 100; held for 1.5 s, below its maxCharge of 3, both
		// scale by 1.5, to about 30 and 150.
		Host.Run(1.5f);
		Host.Hold(KeyCode.Mouse0, false);
		Host.Run(0.1f);
		ProjectileController shot = Spawned.all.First().GetComponent<ProjectileController>();
		Assert.AreEqual(30f, shot.damage, 1f);
		Assert.AreEqual(150f, shot.velocity, 5f);
	}

	[Test]
	public void DamageTakesTheShieldFirstAndDeathWaitsForRespawn()
	{
		HostMatch(0);
		// The source and kind of the hit are set before DamageValue applies it.
		Status.DamageFrom("Ann");
		Status.DamageType(ShipStatusController.TypeOfDamage.Projectile);
		Status.DamageValue(30f);
		// Aegis holds 50: a hit of 30 leaves 20 on the shield and the hull whole, and the next hit
		// of 40 spends those 20 and takes the other 20 from the 100 hit points.
		Assert.AreEqual(20f, Status.shieldValue);
		Assert.AreEqual(100f, Status.hitPoints);
		Status.DamageValue(40f);
		Assert.AreEqual(0f, Status.shieldValue);
		Assert.AreEqual(80f, Status.hitPoints);
		Status.shieldValue = 10f;
		Status.DamageValue(10f);
		Assert.AreEqual(80f, Status.hitPoints, "the shield takes a hit of its own size whole");
		Status.DamageValue(100f);
		Assert.IsTrue(Status.dead);
		Assert.AreEqual(Time.time + 10f, Status.respawnTime, 0.01f);
		Assert.AreEqual(1, NetworkPlayersManager.instance.playerDeaths);
		Do("wait 10");
		Do("click Respawn");
		Assert.IsFalse(Status.dead);
		Assert.AreEqual(100f, Status.hitPoints);
		Assert.AreEqual(50f, Status.shieldValue);
		// Respawn refills the hit points, the shield to Aegis's 50 and the capacitor to about
		// Core's 100, and puts the ship on a spawn point.
		Assert.AreEqual(100f, Status.capacitorCapacity, 1f);
		Vector3 at = ship.transform.position;
		Assert.IsTrue(NetworkGameManager.instance.spawnPoints.Any(p => p.transform.position == at));
		GameObject bob = SpawnOther("Bob");
		Vector3 target = ShipMovementController.instance.positionTo;
		// Sent as if from player 1, the respawn must move only Bob's ship, not the host's target
		// position or the manager's own object.
		uLink.Wire.Call(NetworkGameManager.instance, "RespwnShipRemote", new object[] { new Vector3(7, 8, 9), Vector3.zero },
			new uLink.NetworkMessageInfo { sender = new uLink.NetworkPlayer(1) });
		Assert.AreEqual(new Vector3(7, 8, 9), bob.transform.position, "another player's respawn moves that player's ship");
		Assert.AreEqual(target, ShipMovementController.instance.positionTo);
		Assert.AreEqual(Vector3.zero, NetworkGameManager.instance.transform.position);
	}

	[Test]
	public void AKillCountsOnTheKillersSideAndEachScreenShowsOneExplosion()
	{
		HostMatch(0);
		GameObject bob = SpawnOther("Bob");
		// Die is sent on Bob's ship to every player; it spawns one explosion on this screen.
		uLink.NetworkView.Get(bob.GetComponent<ShipStatusController>()).RPC("Die", uLink.RPCMode.All, "Ann melted Bob's face");
		Assert.AreEqual(1, Spawned.all.Count, "Bob's death, here");
		Status.DamageFrom("Bob");
		Status.DamageType(ShipStatusController.TypeOfDamage.Beam);
		Status.DamageValue(200f);
		Assert.IsTrue(Status.dead);
		Assert.AreEqual(2, Spawned.all.Count, "Ann's own death");
		// The kill is Bob's, so the host counts none and reports none to the lobby.
		Assert.AreEqual(0, NetworkPlayersManager.instance.playerKills, "Bob's kill is not the host's");
		CollectionAssert.IsEmpty(Lobby.calls.Where(c => c.StartsWith("IKilledSomeone")));
	}

	[Test]
	public void PickupsGiveResourcesThatSpecialsSpend()
	{
		HostMatch(0);
		PickupSpawner pickup = NetworkGameManager.instance.itemSpawners.Single().GetComponent<PickupSpawner>();
		// The trigger is sent by hand with the ship's collider, as if the ship flew through the
		// pickup.
		pickup.SendMessage("OnTriggerEnter", ship.collider);
		Assert.AreEqual(1, Status.resource);
		Assert.IsFalse(pickup.availableForCollection);
		Assert.IsFalse(pickup.renderer.enabled);
		// Five seconds bring the pickup back.
		Do("wait 5");
		Assert.IsTrue(pickup.availableForCollection);
		Status.resource = 3;
		pickup.SendMessage("OnTriggerEnter", ship.collider);
		// At the cap of three the pickup is not taken and stays available.
		Assert.AreEqual(3, Status.resource, "up to three");
		Assert.IsTrue(pickup.availableForCollection);
		Status.resource = 1;
		// Space fires Duzzy's missile special for one resource; a second press right away is
		// refused by the cooldown, while one 3 s later fires.
		Do("wait 3", "key Space");
		Assert.AreEqual(0, Status.resource);
		Assert.IsNotNull(Spawned.all.Single().GetComponent<MissileController>());
		Status.AddResource(1);
		Do("key Space");
		Assert.AreEqual(1, Status.resource, "cooldown");
		Do("wait 3", "key Space");
		Assert.AreEqual(0, Status.resource);
	}

	[Test]
	public void TheCloakEndsAfterItsDuration()
	{
		// Bay 1 is Wasp, whose special is CloakSpecial; one resource turns it on, and it is off
		// again 7 s later.
		HostMatch(1);
		CloakSpecial cloak = ship.GetComponent<CloakSpecial>();
		Status.AddResource(1);
		Do("wait 7", "key Space");
		Assert.IsTrue(cloak.active);
		Do("wait 7");
		Assert.IsFalse(cloak.active);
	}

	[Test]
	public void ReachingTheKillTargetOpensTheDebrief()
	{
		HostMatch(0);
		uLink.NetworkView scores = uLink.NetworkView.Get(NetworkPlayersManager.instance);
		scores.RPC("AddNewPlayer", uLink.RPCMode.All, new uLink.NetworkPlayer(1), "Bob", "Bob", 2);
		// Wire.Later has each score update arrive on a later frame, during the frames run below
		// it.
		uLink.Wire.Later(() => scores.RPC("UpdateScores", uLink.RPCMode.All, "Bob", 11, 1));
		Host.Frame();
		Assert.AreEqual(MenuStateController.MenuState.None, State, "11 of the host's 12 kills");
		uLink.Wire.Later(() => scores.RPC("UpdateScores", uLink.RPCMode.All, "Bob", 12, 1));
		Host.Run(0.1f);
		// Bob's 12 kills reach the target, so the debrief opens; its labels give each player's
		// kills, deaths and rating, and 10 s later the game returns to the main menu.
		Assert.AreEqual(MenuStateController.MenuState.Debrief, State);
		Assert.IsTrue(Shows("label", "Bad to the Bone Bob is the winner!"));
		Assert.IsTrue(Shows("label", "Bob - K12/D1 Badomiter: Bad to the Bone"));
		Assert.IsTrue(Shows("label", "Ann - K0/D0 Badomiter: Boring"));
		Do("wait 10");
		Assert.AreEqual(MenuStateController.MenuState.MainMenu, State);
	}

	[Test]
	public void ScoresThatArriveBeforeTheirPlayerAreListedWithIt()
	{
		HostMatch(0);
		uLink.NetworkView scores = uLink.NetworkView.Get(NetworkPlayersManager.instance);
		// Cy's score comes before Cy's AddNewPlayer, and Dan's comes before SendPlayer; the list
		// must take both players with those scores and with Dan's network player id 3.
		scores.RPC("UpdateScores", uLink.RPCMode.All, "Cy", 3, 1);
		scores.RPC("AddNewPlayer", uLink.RPCMode.All, new uLink.NetworkPlayer(2), "Cy", "Cy", 2);
		scores.RPC("UpdateScores", uLink.RPCMode.All, "Dan", 2, 0);
		scores.RPC("SendPlayer", uLink.RPCMode.All, new PlayerListEntry(new uLink.NetworkPlayer(3), "Dan", 3, 2, 0), "Dan");
		CollectionAssert.IsSubsetOf(new[] { "Cy", "Dan" }, NetworkPlayersManager.instance.playerGUIDs);
		Assert.AreEqual(3, NetworkPlayersManager.instance.networkPlayers["Cy"].kills);
		Assert.AreEqual(3, NetworkPlayersManager.instance.networkPlayers["Dan"].player.id);
	}

	[Test]
	public void ChatLinesReachTheChatAndTheOldestGo()
	{
		HostMatch(0);
		NetworkChatManager chat = NetworkChatManager.instance;
		int before = chat.chats.Count;
		// Return opens the chat, whose text box is field 0, and Return again sends the line under
		// the player's handle.
		Do("key Return", "type 0 hello", "key Return");
		Assert.AreEqual("Ann: hello", chat.chats.Last().text);
		chat.AddChat("Ann", "");
		Assert.AreEqual(before + 1, chat.chats.Count, "empty text sends nothing");
		for (int i = 0; i < 12; i++) chat.AddChat("Ann", "line " + i);
		Host.Run(0.2f);
		Assert.AreEqual(10, chat.chats.Count);
		Assert.AreEqual("Ann: line 11", chat.chats.Last().text);
		Assert.AreEqual("Ann: line 2", chat.chats.First().text);
	}

	[Test]
	public void TheInGameMenuContinuesOrLeaves()
	{
		HostMatch(0);
		Do("key Escape");
		Assert.AreEqual(MenuStateController.MenuState.InGameMenu, State);
		Do("click Continue");
		Assert.AreEqual(MenuStateController.MenuState.None, State);
		Do("key Escape", "click Quit");
		Assert.AreEqual(MenuStateController.MenuState.MainMenu, State);
		// Quit ends the hosting too.
		Assert.IsFalse(uLink.Network.isServer);
	}

	[Test]
	public void SpectatorCamerasWrapAround()
	{
		HostMatch(0);
		LevelCameras cameras = LevelCameras.instance;
		Assert.AreEqual(3, cameras.cams.Count);
		// From camera 0, minus wraps to the last of the three, and plus from there wraps back to
		// 0, the ship's own camera.
		Do("key KeypadMinus");
		Assert.AreEqual(2, cameras.camIndex);
		Do("key KeypadPlus");
		Assert.AreEqual(0, cameras.camIndex);
		Assert.IsTrue(Status.cam.activeSelf);
	}

	[Test]
	public void SpectatorCamerasRecoverFromLostCamerasAndDrones()
	{
		HostMatch(0);
		LevelCameras cameras = LevelCameras.instance;
		Do("key KeypadPlus");
		GameObject overview = cameras.cams[1];
		// Divide makes the level cameras anew; afterwards only the ship camera is on.
		Do("key KeypadDivide");
		Assert.IsFalse(overview.activeSelf, "the level cameras made anew leave no other camera on");
		Assert.IsTrue(Status.cam.activeSelf);
		Do("key KeypadPlus");
		// Destroying the watched camera has to hand the view back to index 0.
		Object.Destroy(cameras.cams[1]);
		Host.Run(0.1f);
		Assert.AreEqual(0, cameras.camIndex, "a destroyed camera gives the view back");
		Assert.IsTrue(Status.cam.activeSelf);
		// Index 5 lies past the player list; Keypad1 and Keypad0 must both wrap it to 0, leaving
		// two cameras, the ship's and the drone's.
		cameras.droneIndex = 5;
		Do("key Keypad1");
		Assert.AreEqual(0, cameras.droneIndex, "a shorter player list wraps the drone");
		Assert.AreEqual(2, cameras.cams.Count, "the ship camera and the drone's");
		cameras.droneIndex = 5;
		Do("key Keypad0");
		Assert.AreEqual(0, cameras.droneIndex);
		// With Ann's ship gone there is no drone to watch, and the index stays 0.
		NetworkPlayersManager.instance.networkPlayers["Ann"].ship = null;
		Do("key Keypad1", "key Keypad0");
		Assert.AreEqual(0, cameras.droneIndex, "no drone to watch");
	}
}
