// Stand-in for the game's lobby server (the account and data service that uLobby talks to), in memory:
// accounts keyed by email, each with a handle and a PlayerModel of two bays; a small item catalog; two
// tournaments, one running now (its logo is a blank placeholder under www/); and the tournament queue, which pairs
// the players of this machine through the shared folder of the master list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using uLobby;
using WelteVia;

public class LobbyService : LobbyServer
{
	class Entry { public string password; public PlayerModel model; public bool loggedIn; }
	readonly Dictionary<string, Entry> accounts = new Dictionary<string, Entry>();
	readonly Dictionary<string, ItemModel> catalog = new Dictionary<string, ItemModel>();
	readonly Dictionary<string, TournamentModel> tournaments = new Dictionary<string, TournamentModel>();
	// The data requests, queue joins and tournament reports received, in order.
	public readonly List<string> calls = new List<string>();

	public LobbyService()
	{
		Add("Duzzy", new ItemHullModel { prefabName = "Duzzy", mass = 10, hitPoints = 100, rollSpeed = 90, pitchSpeed = 60, yawSpeed = 60, specialScript = "MissileSpecial" });
		Add("Wasp", new ItemHullModel { prefabName = "Wasp", mass = 8, hitPoints = 80, rollSpeed = 120, pitchSpeed = 80, yawSpeed = 80, specialScript = "CloakSpecial" });
		Add("Thruster", new ItemEngineModel { mass = 2, impulsePower = new[] { 0f, 0.5f, 1f }, thrust = new[] { 0f, 600f, 1000f }, boostType = "Afterburner", boost = 2, boostPowerConsumption = 20, boostTime = 3 });
		Add("Aegis", new ItemShieldModel { mass = 2, capacity = 50, charge = 10, fullChargePowerCost = 30, delay = 2 });
		Add("Core", new ItemReactorModel { mass = 3, capacity = 100, powerGeneration = new[] { 5f, 10f, 15f } });
		Add("Pulse", new ItemWeaponModel { prefabName = "Pulse", weaponType = "Projectile", projectilePrefabName = "Bullet", powerConsumption = 2, damage = 5, accuracy = 1, fireRate = 10, velocity = 200, clipSize = 20, clipReloadTime = 2 });
		Add("Laser", new ItemWeaponModel { prefabName = "Laser", weaponType = "Beam", projectilePrefabName = "Beam", powerConsumption = 20, damage = 10, accuracy = 1, fireRate = 10 });
		Add("Charger", new ItemWeaponModel { prefabName = "Charger", weaponType = "Charge", projectilePrefabName = "Charge", powerConsumption = 10, damage = 20, velocity = 100, maxCharge = 3, fireRate = 1 });
		DateTime now = DateTime.Now;
		tournaments["Spring Cup"] = new TournamentModel { name = "Spring Cup", description = "Most kills in a week.", logoPath = "http://game.example/tournaments/spring.png", starts = now.AddDays(-1), ends = now.AddDays(6), availableHulls = new[] { "Duzzy", "Wasp" } };
		tournaments["Winter Cup"] = new TournamentModel { name = "Winter Cup", description = "Over.", logoPath = "http://game.example/tournaments/winter.png", starts = now.AddDays(-30), ends = now.AddDays(-23), availableHulls = new[] { "Duzzy" } };
	}

	void Add(string key, ItemModel item)
	{
		item.name = key;
		item.type = item.GetType().Name;
		catalog[key] = item;
	}

	public override Account LogIn(string name, string password, out AccountError error)
	{
		Entry entry;
		error = !accounts.TryGetValue(name, out entry) ? AccountError.NOT_FOUND
			: entry.password != password ? AccountError.INVALID_PASSWORD
			: entry.loggedIn ? AccountError.IN_USE : AccountError.Other;
		if (error != AccountError.Other) return null;
		entry.loggedIn = true;
		Reply("UpdatePlayerModel", entry.model);
		return Account(name, entry);
	}

	public override void LogOut(string name) { accounts[name].loggedIn = false; }

	public override Account RegisterAccount(string name, string password, string handle, out AccountError error)
	{
		error = AccountError.AlreadyRegistered;
		if (accounts.ContainsKey(name)) return null;
		PlayerModel model = new PlayerModel { handle = handle, email = name };
		model.bays = new[] { Bay("Duzzy", "Pulse", "Laser"), Bay("Wasp", "Charger", "Pulse") };
		Entry entry = accounts[name] = new Entry { password = password, model = model };
		return Account(name, entry);
	}

	static BayModel Bay(string hull, string left, string right)
	{
		return new BayModel { hull = hull, engine = "Thruster", shield = "Aegis", reactor = "Core", weapons = new[] { left, right } };
	}

	static Account Account(string name, Entry entry)
	{
		uLink.BitStream data = new uLink.BitStream(true);
		data.WriteString(entry.model.handle);
		return new Account(name, data._data);
	}

	void CheckHandle(string handle)
	{
		int available = handle.Length == 0 || !handle.All(char.IsLetter) ? 2 : accounts.Values.Any(a => a.model.handle == handle) ? 1 : 0;
		Reply("HandleAvailable", handle, available);
	}

	void GetDataItem(string key)
	{
		calls.Add("GetDataItem " + key);
		ItemModel item;
		if (catalog.TryGetValue(key, out item)) Reply("RecieveItemModel", key, SerializerNET.SerializerItemModel(item));
		else Reply("RecieveItemModelFailed", key);
	}

	void GetActiveTournaments() { Reply("SetActiveTournaments", (object)tournaments.Keys.ToArray()); }

	void GetTournament(string name) { Reply("SetTournament", name, tournaments[name]); }

	// A tournament's queue is a folder with a file for each waiting process. A newcomer takes the first one waiting
	// whose process still runs: that one hosts the game (StartTournamentGame), the newcomer joins it
	// (JoinTournamentGame) under the same name. With none waiting, the newcomer waits.
	void JoinTournamentQueue(string name)
	{
		calls.Add("JoinTournamentQueue " + name);
		Reply("InTournamentQueue", name);
		string queue = Directory.CreateDirectory(Path.Combine(uLink.MasterServer.folder, "queue", name)).FullName;
		string me = Environment.ProcessId.ToString();
		foreach (string waiting in Directory.GetFiles(queue).Where(f => Path.GetFileName(f).All(char.IsDigit) && Path.GetFileName(f) != me))
		{
			if (!uLink.MasterServer.Running(int.Parse(Path.GetFileName(waiting)))) { File.Delete(waiting); continue; }
			try
			{
				File.Move(waiting, waiting + ".paired");
			}
			catch (FileNotFoundException)
			{
				continue; // another newcomer took it
			}
			Reply("JoinTournamentGame", name + " " + Path.GetFileName(waiting));
			return;
		}
		File.WriteAllText(Path.Combine(queue, me), "");
		AwaitPairing(Path.Combine(queue, me), name + " " + me);
	}

	// Looks each frame whether a newcomer took this process out of the queue.
	void AwaitPairing(string waiting, string gameName)
	{
		uLink.Wire.Later(() =>
		{
			if (File.Exists(waiting + ".paired")) { File.Delete(waiting + ".paired"); Reply("StartTournamentGame", gameName); }
			else if (File.Exists(waiting)) AwaitPairing(waiting, gameName);
		});
	}

	void IKilledSomeone(string tournament) { calls.Add("IKilledSomeone " + tournament); }
	void IWasKilled(string tournament) { calls.Add("IWasKilled " + tournament); }
	void IStartedATournamentGame(string tournament) { calls.Add("IStartedATournamentGame " + tournament); }
	void IJoinedTournamentGame(string tournament) { calls.Add("IJoinedTournamentGame " + tournament); }
}
