// Stand-in for the game's lobby server (the account and data service that uLobby talks to), in memory.
using System.Collections.Generic;
using uLobby;

public class LobbyService : LobbyServer
{
	class Entry { public string password, handle; public bool loggedIn; }
	readonly Dictionary<string, Entry> accounts = new Dictionary<string, Entry>();

	public override Account LogIn(string name, string password, out AccountError error)
	{
		Entry entry;
		error = !accounts.TryGetValue(name, out entry) ? AccountError.NOT_FOUND
			: entry.password != password ? AccountError.INVALID_PASSWORD
			: entry.loggedIn ? AccountError.IN_USE : AccountError.Other;
		if (error != AccountError.Other) return null;
		entry.loggedIn = true;
		return Account(name, entry);
	}

	public override void LogOut(string name) { accounts[name].loggedIn = false; }

	public override Account RegisterAccount(string name, string password, string handle, out AccountError error)
	{
		error = AccountError.AlreadyRegistered;
		if (accounts.ContainsKey(name)) return null;
		Entry entry = accounts[name] = new Entry { password = password, handle = handle };
		return Account(name, entry);
	}

	static Account Account(string name, Entry entry)
	{
		uLink.BitStream data = new uLink.BitStream(true);
		data.WriteString(entry.handle);
		return new Account(name, data._data);
	}
}
