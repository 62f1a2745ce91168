// Stand-in for uLobby, the client of the game's account and data service: Lobby (connect, listeners, RPC to the
// lobby) and AccountManager (log in, log out, register). The service itself is the LobbyServer that the host
// program registers (stubs/Player holds the game's stand-in). Arguments travel through the uLink codecs, and
// the server's replies reach the listeners' [RPC] methods on a later frame, in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using uLink;
using UnityEngine;

namespace uLobby
{
	public sealed class LobbyPeer { }

	public enum AccountError { NOT_FOUND, INVALID_PASSWORD, IN_USE, AlreadyRegistered, Other }

	public class Account
	{
		public string name;
		readonly byte[] bytes;
		public Account(string name, byte[] data) { this.name = name; bytes = data; }
		// A new reader over the account's data each time it is asked for.
		public uLink.BitStream data { get { return new uLink.BitStream(bytes, true); } }
	}

	// What a lobby server answers; the host program registers one with Lobby.server.
	public abstract class LobbyServer
	{
		public abstract Account LogIn(string name, string password, out AccountError error);
		public abstract void LogOut(string name);
		public abstract Account RegisterAccount(string name, string password, string handle, out AccountError error);

		// Sends an RPC to the client's listeners.
		public void Reply(string rpcName, params object[] args)
		{
			Wire.Later(() => Lobby.Deliver(rpcName, args));
		}
	}

	public static class Lobby
	{
		public static readonly LobbyPeer lobby = new LobbyPeer();
		public static LobbyServer server;
		static readonly List<object> listeners = new List<object>();
		static bool connected;

		public static void AddListener(object listener) { if (!listeners.Contains(listener)) listeners.Add(listener); }
		public static void RemoveListener(object listener) { listeners.Remove(listener); }

		public static void ConnectAsClient(string host, int port)
		{
			Wire.Later(() =>
			{
				connected = server != null;
				Notify(connected ? "uLobby_OnConnected" : "uLobby_OnFailedToConnect");
			});
		}

		public static void DisconnectImmediate()
		{
			connected = false;
			Notify("uLobby_OnDisconnected");
		}

		public static void RPC(string rpcName, LobbyPeer target, params object[] args)
		{
			if (!connected) { Debug.LogError("Lobby.RPC " + rpcName + ": not connected"); return; }
			if (!Wire.Call(server, rpcName, args, null, false)) Debug.LogError("Lobby.RPC " + rpcName + " fits no method of the lobby");
		}

		// Destroyed components hear nothing.
		static List<object> Live() { return listeners.Where(l => !(l is UnityEngine.Object) || (UnityEngine.Object)l).ToList(); }

		static void Notify(string message)
		{
			foreach (object listener in Live())
			{
				MethodInfo m = listener.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
				if (m != null) m.Invoke(listener, null);
			}
		}

		internal static void Deliver(string rpcName, object[] args)
		{
			foreach (object listener in Live()) Wire.Call(listener, rpcName, args, null);
		}
	}

	public static class AccountManager
	{
		static Account account;
		public static bool isLoggedIn { get { return account != null; } }
		public static event Action<Account> OnAccountLoggedIn;
		public static event Action<string, AccountError> OnLogInFailed;
		public static event Action<Account> OnAccountRegistered;
		public static event Action<string, AccountError> OnRegisterFailed;

		public static void LogIn(string name, string password)
		{
			AccountError error;
			Account result = Lobby.server.LogIn(name, password, out error);
			Wire.Later(() =>
			{
				if (result == null) { if (OnLogInFailed != null) OnLogInFailed(name, error); return; }
				account = result;
				if (OnAccountLoggedIn != null) OnAccountLoggedIn(result);
			});
		}

		public static void LogOut()
		{
			if (account == null) return;
			Lobby.server.LogOut(account.name);
			account = null;
		}

		public static void RegisterAccount(string name, string password, string handle)
		{
			AccountError error;
			Account result = Lobby.server.RegisterAccount(name, password, handle, out error);
			Wire.Later(() =>
			{
				if (result == null) { if (OnRegisterFailed != null) OnRegisterFailed(name, error); }
				else if (OnAccountRegistered != null) OnAccountRegistered(result);
			});
		}
	}
}
