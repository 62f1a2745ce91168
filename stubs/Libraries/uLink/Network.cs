// Stand-in for uLink's peer: Network, NetworkView, NetworkPlayer, NetworkViewID, NetworkMessageInfo, RPCMode,
// MasterServer and HostData. Each process is one peer; peers on this machine talk over TCP on the loopback:
// InitializeServer listens, Connect reaches a host of the master list, and RPCs go where their mode sends them, their
// arguments through the codecs as on the wire, a view named by its view ID or, while that is unassigned, by its
// GameObject's name. A server keeps the buffered RPCs for later clients. Connect gives no password, so a server with
// an incomingPassword refuses every client, which then fails to connect. What comes over the wire arrives on a later
// frame. A peer alone runs what its mode gives it and fails to connect while it is itself the server.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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
		internal int port;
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

		public void RPC(string rpcName, RPCMode mode, params object[] args) { Network.Send(this, rpcName, (int)mode, NetworkPlayer.unassigned, args); }

		public void RPC(string rpcName, NetworkPlayer target, params object[] args) { Network.Send(this, rpcName, Message.ToPlayer, target, args); }

		internal void Deliver(string rpcName, byte[] args, NetworkPlayer sender)
		{
			NetworkMessageInfo info = new NetworkMessageInfo { sender = sender };
			foreach (UnityEngine.MonoBehaviour target in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
				if (Wire.Call(target, rpcName, args, info)) return;
			Debug.LogError("RPC " + rpcName + " fits no method on " + gameObject.name);
		}
	}

	// Sends arguments through the codecs, as a call over the wire does, and reads them as the method's parameters.
	public static class Wire
	{
		// The arguments as they travel: their count, then each one through its codec behind a flag that says it is not null.
		public static byte[] Encode(object[] args)
		{
			BitStream stream = new BitStream(true);
			stream.WriteInt32(args.Length);
			foreach (object arg in args)
			{
				stream.WriteBoolean(arg != null);
				if (arg != null) stream.WriteObject(arg);
			}
			return stream._data;
		}

		public static bool Call(object target, string name, object[] args, object info, bool rpcOnly = true)
		{
			return Call(target, name, Encode(args), info, rpcOnly);
		}

		// Calls the first method of that name (marked [RPC] unless any method will do) that the encoded arguments fit;
		// false when none fits. An exception in it is logged.
		public static bool Call(object target, string name, byte[] args, object info, bool rpcOnly = true)
		{
			foreach (MethodInfo m in Host.Methods(target.GetType(), name).Where(m => !rpcOnly || m.IsDefined(typeof(RPC), true)))
			{
				object[] received = Decode(m, args, info);
				if (received == null) continue;
				Host.Invoke(target, m, received);
				return true;
			}
			return false;
		}

		// The arguments as the method receives them, or null when they do not fit its parameters.
		static object[] Decode(MethodInfo method, byte[] args, object info)
		{
			ParameterInfo[] parameters = method.GetParameters();
			bool withInfo = parameters.Length > 0 && info != null && parameters[parameters.Length - 1].ParameterType == info.GetType();
			BitStream wire = new BitStream(args, true);
			int count = wire.ReadInt32();
			if (parameters.Length - (withInfo ? 1 : 0) != count) return null;
			object[] received = new object[parameters.Length];
			try
			{
				for (int i = 0; i < count; i++)
					if (wire.ReadBoolean()) received[i] = wire.ReadObject(parameters[i].ParameterType.TypeHandle);
					else if (parameters[i].ParameterType.IsValueType) return null;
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

	// What travels between peers: an RPC, or (with no name) the server's welcome, which tells a new client its player.
	sealed class Message
	{
		public const int ToPlayer = -1;
		public int sender, mode, target, view;
		public string viewName, name;
		public byte[] args;

		public byte[] Bytes()
		{
			BitStream stream = new BitStream(true);
			foreach (int i in new[] { sender, mode, target, view }) stream.WriteInt32(i);
			stream.WriteString(viewName);
			stream.WriteString(name);
			stream.Write(args);
			return stream._data;
		}

		public static Message Read(byte[] bytes)
		{
			BitStream stream = new BitStream(bytes, true);
			return new Message { sender = stream.ReadInt32(), mode = stream.ReadInt32(), target = stream.ReadInt32(), view = stream.ReadInt32(),
				viewName = stream.ReadString(), name = stream.ReadString(), args = stream.Read<byte[]>() };
		}

		public bool Buffered { get { return mode == (int)RPCMode.OthersBuffered || mode == (int)RPCMode.AllBuffered; } }

		// Whether the RPC is meant for that player, as its mode says.
		public bool Reaches(NetworkPlayer player)
		{
			switch (mode)
			{
				case (int)RPCMode.Server: return player == NetworkPlayer.server;
				case (int)RPCMode.Others: case (int)RPCMode.OthersBuffered: return player.id != sender;
				case ToPlayer: return player.id == target;
				default: return true;
			}
		}
	}

	// One TCP link to another peer: each frame is a message's length and bytes. What its thread reads, and the link's
	// end, reach the main thread through Network's inbox; it sends from the main thread.
	sealed class Link
	{
		readonly TcpClient tcp;
		public readonly NetworkPlayer player;

		public Link(TcpClient tcp, NetworkPlayer player)
		{
			this.tcp = tcp;
			this.player = player;
			new Thread(Read) { IsBackground = true }.Start();
		}

		public void Send(Message message)
		{
			byte[] bytes = message.Bytes();
			try
			{
				tcp.GetStream().Write(BitConverter.GetBytes(bytes.Length).Concat(bytes).ToArray());
			}
			catch (Exception e) when (e is IOException || e is InvalidOperationException)
			{
				// The link has ended: its reader reports that.
			}
		}

		public void Close() { tcp.Close(); }

		void Read()
		{
			try
			{
				NetworkStream stream = tcp.GetStream();
				byte[] length = new byte[4];
				while (true)
				{
					stream.ReadExactly(length);
					byte[] bytes = new byte[BitConverter.ToInt32(length, 0)];
					stream.ReadExactly(bytes);
					Network.inbox.Enqueue(() => Network.Receive(this, Message.Read(bytes)));
				}
			}
			catch (Exception e) when (e is IOException || e is InvalidOperationException)
			{
				Network.inbox.Enqueue(() => Network.Lost(this));
			}
		}
	}

	public static class Network
	{
		static int nextViewID, nextPlayerID;
		// The player limit that InitializeServer was given; the game's 6 before that.
		internal static int playerLimit = 6;
		internal static int port;
		public static bool isServer;
		public static NetworkPlayer player = NetworkPlayer.unassigned;
		public static string incomingPassword = "";
		static TcpListener listener;
		// The links to the other peers: a server's clients, or a client's server.
		static readonly List<Link> links = new List<Link>();
		// The buffered RPCs, in order, that the server sends to each client that connects later.
		static readonly List<Message> buffered = new List<Message>();
		// What the links' threads hand to the main thread, run once a frame.
		internal static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static bool pumping;

		public static NetworkPlayer[] connections { get { return links.Select(l => l.player).ToArray(); } }
		public static double time { get { return UnityEngine.Time.time; } }

		// Listens on the loopback, on that port or on a free one when it is taken.
		public static NetworkConnectionError InitializeServer(int maximumConnections, int listenPort)
		{
			if (listener == null)
			{
				listener = Listen(listenPort) ?? Listen(0);
				port = ((IPEndPoint)listener.LocalEndpoint).Port;
				TcpListener accepting = listener;
				new Thread(() => Accept(accepting)) { IsBackground = true }.Start();
				Pump();
			}
			isServer = true;
			playerLimit = maximumConnections;
			player = NetworkPlayer.server;
			Wire.Later(() => Host.SendToAll("uLink_OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		static TcpListener Listen(int listenPort)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			try
			{
				l.Start();
				return l;
			}
			catch (SocketException)
			{
				return null;
			}
		}

		static void Accept(TcpListener accepting)
		{
			try
			{
				while (true)
				{
					TcpClient tcp = accepting.AcceptTcpClient();
					inbox.Enqueue(() => Accepted(accepting, tcp));
				}
			}
			catch (Exception e) when (e is SocketException || e is InvalidOperationException)
			{
				// Stopped.
			}
		}

		// A new client gets its player, then the buffered RPCs; a server with a password refuses it.
		static void Accepted(TcpListener accepting, TcpClient tcp)
		{
			if (accepting != listener || !string.IsNullOrEmpty(incomingPassword)) { tcp.Close(); return; }
			Link link = new Link(tcp, new NetworkPlayer(++nextPlayerID));
			links.Add(link);
			link.Send(new Message { target = link.player.id });
			foreach (Message m in buffered) link.Send(m);
			MasterServer.Write();
			Host.SendToAll("uLink_OnPlayerConnected", link.player);
		}

		static void Pump()
		{
			if (pumping) return;
			pumping = true;
			Host.beforeGUI += () =>
			{
				Action received;
				while (inbox.TryDequeue(out received)) received();
			};
		}

		// Reaches the host's port on this machine; a peer that is a server or connected already cannot.
		public static NetworkConnectionError Connect(HostData host)
		{
			if (!isServer && links.Count == 0)
				try
				{
					TcpClient tcp = new TcpClient();
					tcp.Connect(IPAddress.Loopback, host.port);
					links.Add(new Link(tcp, NetworkPlayer.server));
					Pump();
					return NetworkConnectionError.NoError;
				}
				catch (SocketException)
				{
				}
			Wire.Later(() => Host.SendToAll("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
			return NetworkConnectionError.NoError;
		}

		internal static void Receive(Link link, Message message)
		{
			if (!links.Contains(link)) return;
			if (message.name != null) { Route(message, link, null); return; }
			player = new NetworkPlayer(message.target);
			Host.SendToAll("uLink_OnConnectedToServer");
		}

		internal static void Lost(Link link)
		{
			if (!links.Remove(link)) return;
			if (isServer) { MasterServer.Write(); Host.SendToAll("uLink_OnPlayerDisconnected", link.player); return; }
			bool welcomed = player != NetworkPlayer.unassigned;
			player = NetworkPlayer.unassigned;
			if (welcomed) Host.SendToAll("uLink_OnDisconnectedFromServer");
			else Host.SendToAll("uLink_OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
		}

		public static void Disconnect()
		{
			bool wasServer = isServer, wasClient = !isServer && links.Count > 0;
			if (listener != null) listener.Stop();
			listener = null;
			foreach (Link link in links) link.Close();
			links.Clear();
			buffered.Clear();
			isServer = false;
			player = NetworkPlayer.unassigned;
			if (wasServer) Wire.Later(() => Host.SendToAll("uLink_OnServerUninitialized"));
			if (wasClient) Wire.Later(() => Host.SendToAll("uLink_OnDisconnectedFromServer"));
		}

		internal static void Send(NetworkView view, string rpcName, int mode, NetworkPlayer target, object[] args)
		{
			Route(new Message { sender = player.id, mode = mode, target = target.id, view = view.viewID.id, viewName = view.gameObject.name, name = rpcName, args = Wire.Encode(args) }, null, view);
		}

		// Runs an RPC here when it is meant for this peer, and passes it on: a client sends its own to the server, and
		// the server sends each to the clients it is meant for, but the one it came from, and keeps the buffered ones.
		static void Route(Message m, Link from, NetworkView view)
		{
			if (m.Reaches(player)) Deliver(m, view);
			if (!isServer)
			{
				if (from == null && links.Count > 0 && !(m.mode == Message.ToPlayer && m.target == player.id)) links[0].Send(m);
				return;
			}
			if (m.Buffered) buffered.Add(m);
			foreach (Link link in links.Where(l => l != from && m.Reaches(l.player))) link.Send(m);
		}

		static void Deliver(Message m, NetworkView view)
		{
			if (view == null) view = Host.SceneObjects().SelectMany(g => g.GetComponents<NetworkView>())
				.FirstOrDefault(v => m.view != 0 ? v.viewID.id == m.view : v.viewID.id == 0 && v.gameObject.name == m.viewName);
			if (view == null) Debug.LogError("RPC " + m.name + " for a view that is not here: " + (m.view != 0 ? "ViewID " + m.view : m.viewName));
			else view.Deliver(m.name, m.args, new NetworkPlayer(m.sender));
		}

		public static NetworkViewID AllocateViewID() { return new NetworkViewID(++nextViewID, player); }

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			foreach (Link link in links.Where(l => l.player == target)) link.Close();
		}

		public static void RemoveRPCs(NetworkPlayer target) { buffered.RemoveAll(m => m.sender == target.id); }
		public static void DestroyPlayerObjects(NetworkPlayer target) { }
	}

	// The master server's list, shared by this machine's players: a file for each hosting process in a folder, the
	// host program's setting, with the players in its match of the moment. A process that has ended is no longer
	// listed.
	public static class MasterServer
	{
		public static string folder;
		static HostData[] received = new HostData[0];
		static string[] registered;

		static string Hosts { get { return Path.Combine(folder, "hosts"); } }
		static string Entry { get { return Path.Combine(Hosts, Environment.ProcessId + ".txt"); } }

		public static void RegisterHost(string gameType, string gameName, string comment, string gameMode, string level)
		{
			registered = new[] { gameType, gameName, level };
			Write();
			Wire.Later(() => Host.SendToAll("uLink_OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		// Writes the registered host's entry: its game, port, players (the host and its clients) and player limit.
		internal static void Write()
		{
			if (registered == null) return;
			Directory.CreateDirectory(Hosts);
			File.WriteAllLines(Entry + ".new", registered.Concat(new[] { Network.port, 1 + Network.connections.Length, Network.playerLimit }.Select(i => i.ToString())));
			File.Move(Entry + ".new", Entry, true);
		}

		public static void UnregisterHost()
		{
			registered = null;
			if (File.Exists(Entry)) File.Delete(Entry);
		}

		public static void RequestHostList(string gameType)
		{
			List<HostData> found = new List<HostData>();
			foreach (string file in Directory.Exists(Hosts) ? Directory.GetFiles(Hosts, "*.txt") : new string[0])
			{
				if (!Running(int.Parse(Path.GetFileNameWithoutExtension(file)))) { File.Delete(file); continue; }
				string[] entry = File.ReadAllLines(file);
				if (entry[0] == gameType)
					found.Add(new HostData { gameType = entry[0], gameName = entry[1], gameLevel = entry[2], port = int.Parse(entry[3]), connectedPlayers = int.Parse(entry[4]), playerLimit = int.Parse(entry[5]) });
			}
			Wire.Later(() =>
			{
				received = found.ToArray();
				Host.SendToAll("uLink_OnMasterServerEvent", MasterServerEvent.HostListReceived);
			});
		}

		public static HostData[] PollHostList() { return received; }

		// Whether the process of that id still runs.
		public static bool Running(int processId)
		{
			try
			{
				return !System.Diagnostics.Process.GetProcessById(processId).HasExited;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}
	}
}

public class uLinkNetworkView : uLink.NetworkView { }
