// Stand-in for uLink's peer: Network, NetworkView, NetworkPlayer, NetworkViewID, NetworkMessageInfo, RPCMode,
// MasterServer and HostData. This process is one peer: InitializeServer makes it the server, an RPC whose mode
// includes this peer runs here with its arguments sent through the codecs as on the wire, and no other peer
// exists, so Others reach no one and a Connect fails. Messages that come over the wire arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace uLink
{
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

	public struct NetworkPlayer
	{
		public readonly int id;
		public NetworkPlayer(int id) { this.id = id; }
		public static readonly NetworkPlayer server = new NetworkPlayer(0);
		public static readonly NetworkPlayer unassigned = new NetworkPlayer(-1);
		public string ipAddress { get { return "127.0.0.1"; } }
		public int port { get { return Network.port; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return id.ToString(); }
	}

	public struct NetworkViewID
	{
		public readonly int id;
		public readonly NetworkPlayer owner;
		public NetworkViewID(int id, NetworkPlayer owner) { this.id = id; this.owner = owner; }
		public static readonly NetworkViewID unassigned = new NetworkViewID(0, NetworkPlayer.unassigned);
		public override string ToString() { return "ViewID " + id + " (owner " + owner + ")"; }
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
	}

	public class HostData
	{
		public string gameType, gameName, gameLevel;
		public int connectedPlayers, playerLimit, ping;
		internal NetworkPlayer server;
	}

	public class MonoBehaviour : UnityEngine.MonoBehaviour { }

	public static class NetworkViewExtensions
	{
		public static uLinkNetworkView uLinkNetworkView(this GameObject gameObject) { return gameObject.GetComponent<uLinkNetworkView>(); }
	}

	public class NetworkView : MonoBehaviour
	{
		public NetworkViewID viewID = NetworkViewID.unassigned;
		public Component observed;
		public NetworkPlayer owner { get { return viewID.owner; } }
		public bool isMine { get { return viewID.owner == Network.player || viewID.owner == NetworkPlayer.unassigned; } }

		public static NetworkView Get(Component component) { return component.GetComponent<NetworkView>(); }
		public static NetworkView Get(GameObject gameObject) { return gameObject.GetComponent<NetworkView>(); }

		public void SetViewID(NetworkViewID viewID, NetworkPlayer owner) { this.viewID = new NetworkViewID(viewID.id, owner); }

		public void RPC(string rpcName, RPCMode mode, params object[] args)
		{
			bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
			if (here) Deliver(rpcName, args);
		}

		public void RPC(string rpcName, NetworkPlayer target, params object[] args)
		{
			if (target == Network.player) Deliver(rpcName, args);
		}

		void Deliver(string rpcName, object[] args)
		{
			NetworkMessageInfo info = new NetworkMessageInfo { sender = Network.player };
			foreach (UnityEngine.MonoBehaviour target in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
				if (Wire.Call(target, rpcName, args, info)) return;
			Debug.LogError("RPC " + rpcName + " with " + args.Length + " arguments fits no method on " + gameObject.name);
		}
	}

	// Sends arguments through the codecs, as a call over the wire does, and reads them as the method's parameters.
	public static class Wire
	{
		// Calls the first method of that name (marked [RPC] unless any method will do) that the arguments fit,
		// as they arrive over the wire; false when none fits. An exception in it is logged.
		public static bool Call(object target, string name, object[] args, object info, bool rpcOnly = true)
		{
			foreach (MethodInfo m in Host.Methods(target.GetType(), name).Where(m => !rpcOnly || m.IsDefined(typeof(RPC), true)))
			{
				object[] received = Carry(m, args, info);
				if (received == null) continue;
				Host.Invoke(target, m, received);
				return true;
			}
			return false;
		}

		// The arguments as the method receives them, or null when they do not fit its parameters.
		static object[] Carry(MethodInfo method, object[] args, object info)
		{
			ParameterInfo[] parameters = method.GetParameters();
			bool withInfo = parameters.Length > 0 && info != null && parameters[parameters.Length - 1].ParameterType == info.GetType();
			if (parameters.Length - (withInfo ? 1 : 0) != args.Length) return null;
			BitStream stream = new BitStream(true);
			for (int i = 0; i < args.Length; i++)
				stream.WriteObject((args[i] != null ? args[i].GetType() : parameters[i].ParameterType).TypeHandle, args[i]);
			BitStream wire = new BitStream(stream._data, true);
			object[] received = new object[parameters.Length];
			try
			{
				for (int i = 0; i < args.Length; i++) received[i] = wire.ReadObject(parameters[i].ParameterType.TypeHandle);
			}
			catch (InvalidCastException)
			{
				return null;
			}
			if (withInfo) received[parameters.Length - 1] = info;
			return received;
		}

		static readonly List<Action> later = new List<Action>();

		// Runs an action on the next frame, as a message from the wire.
		public static void Later(Action action)
		{
			if (later.Count == 0 && !pumping) { Host.beforeGUI += Pump; pumping = true; }
			later.Add(action);
		}

		static bool pumping;

		static void Pump()
		{
			List<Action> now = later.ToList();
			later.Clear();
			foreach (Action a in now) a();
		}
	}

	public static class Network
	{
		static int nextViewID;
		internal static int port;
		public static bool isServer;
		public static NetworkPlayer player = NetworkPlayer.unassigned;
		public static string incomingPassword = "";
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		public static double time { get { return UnityEngine.Time.time; } }

		public static NetworkConnectionError InitializeServer(int maximumConnections, int listenPort)
		{
			isServer = true;
			port = listenPort;
			player = NetworkPlayer.server;
			Wire.Later(() => Host.SendToAll("uLink_OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		// No other peer runs in this process, so every host is out of reach.
		public static NetworkConnectionError Connect(HostData host)
		{
			Wire.Later(() => Host.SendToAll("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			// Only a server runs here: no Connect ever succeeds.
			if (!isServer) return;
			isServer = false;
			player = NetworkPlayer.unassigned;
			Wire.Later(() => Host.SendToAll("uLink_OnServerUninitialized"));
		}

		public static NetworkViewID AllocateViewID() { return new NetworkViewID(++nextViewID, player); }
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
		public static void RemoveRPCs(NetworkPlayer target) { }
		public static void DestroyPlayerObjects(NetworkPlayer target) { }
	}

	// The master server's list, kept in this process.
	public static class MasterServer
	{
		static readonly List<HostData> hosts = new List<HostData>();
		static HostData[] received = new HostData[0];

		public static void RegisterHost(string gameType, string gameName, string comment, string gameMode, string level)
		{
			UnregisterHost();
			hosts.Add(new HostData { gameType = gameType, gameName = gameName, gameLevel = level, connectedPlayers = 1, playerLimit = 6, server = Network.player });
			Wire.Later(() => Host.SendToAll("uLink_OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		public static void UnregisterHost() { hosts.Clear(); }

		public static void RequestHostList(string gameType)
		{
			HostData[] found = hosts.Where(h => h.gameType == gameType).ToArray();
			Wire.Later(() =>
			{
				received = found;
				Host.SendToAll("uLink_OnMasterServerEvent", MasterServerEvent.HostListReceived);
			});
		}

		public static HostData[] PollHostList() { return received; }
	}
}

public class uLinkNetworkView : uLink.NetworkView { }
