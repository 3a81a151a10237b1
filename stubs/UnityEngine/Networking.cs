// Stand-in for Unity's legacy networking (Network, MasterServer, NetworkView, HostData): two players over TCP on 127.0.0.1;
// the master server's host list is a file (SHAMAN_MASTER, default in the temp folder) that every player's process reads and writes.
// Events and RPCs are queued and delivered on the frame loop (a coroutine), to every active behaviour with that method (RPCs: methods marked [RPC]).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// InitializeServer ignores its connections and useNat arguments and keeps one partner at a
	/// time; any further client is closed at once and sees TooManyConnectedPlayers, where Unity
	/// would accept up to the given number of connections.
	/// </summary>
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18 }
	public enum MasterServerEvent { RegistrationSucceeded, HostListReceived }
	public enum RPCMode { Server, Others }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public class HostData
	{
		public string gameName, guid;
		public string[] ip;
		public int port;
	}

	public class NetworkView : Behaviour
	{
		// the partner is the only other player: Server and Others both reach it
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			// Arguments travel as invariant-culture text, split on tabs, and are turned back with
			// Convert.ChangeType into the receiver's parameter types. So a string holding a tab or
			// newline, or a type ChangeType cannot build from a string, does not arrive as Unity
			// would send it.
			Network.Send(name + string.Concat(args.Select(a => "\t" + Convert.ToString(a, CultureInfo.InvariantCulture))));
		}
	}

	public sealed class Network
	{
		public static bool isMessageQueueRunning = true;
		public static bool isServer { get { return listener != null; } }

		internal static string guid;
		internal static IPEndPoint endPoint;
		static TcpListener listener;
		static TcpClient peer;
		static bool connecting;
		static readonly object gate = new object();
		static readonly ConcurrentQueue<KeyValuePair<string, object[]>> inbox = new ConcurrentQueue<KeyValuePair<string, object[]>>();
		static NetworkPump pump;
		static readonly Dictionary<string, MethodInfo> handlers = new Dictionary<string, MethodInfo>();

		// one session at a time: a new server or connection ends the last one; one partner at a time
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			Disconnect();
			StartPump();
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			l.Start();
			lock (gate) { listener = l; }
			endPoint = (IPEndPoint)l.LocalEndpoint;
			guid = Guid.NewGuid().ToString("N");
			new Thread(() => Accept(l)) { IsBackground = true }.Start();
			Post("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string GUID)
		{
			Disconnect();
			StartPump();
			// Unity reaches the host through the master server by its GUID; here the GUID is
			// looked up only in the list the last RequestHostList filled, so a host missing there
			// fails at once with ConnectionFailed.
			HostData host = MasterServer.PollHostList().FirstOrDefault(h => h.guid == GUID);
			if (host == null) {
				Post("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				return NetworkConnectionError.ConnectionFailed;
			}
			connecting = true;
			new Thread(() => Join(host)) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			lock (gate) {
				if (listener != null) listener.Stop();
				if (peer != null) peer.Close();
				listener = null;
				peer = null;
				connecting = false;
			}
		}

		static void Accept(TcpListener l)
		{
			while (true) {
				TcpClient c;
				try { c = l.AcceptTcpClient(); } catch (Exception) { return; }
				lock (gate) {
					if (listener != l || peer != null) { c.Close(); continue; }
					peer = c;
				}
				Send("OK");
				Post("OnPlayerConnected");
				new Thread(() => Read(c, new StreamReader(c.GetStream()), true)) { IsBackground = true }.Start();
			}
		}

		static void Join(HostData host)
		{
			TcpClient c = new TcpClient();
			StreamReader reader = null;
			string answer = null;
			try {
				c.Connect(host.ip[0], host.port);
				reader = new StreamReader(c.GetStream());
				answer = reader.ReadLine();
			} catch (Exception) { }
			lock (gate) {
				if (!connecting) { c.Close(); return; }
				connecting = false;
				if (answer == "OK") peer = c;
			}
			if (answer != "OK") {
				c.Close();
				Post("OnFailedToConnect", reader == null ? NetworkConnectionError.ConnectionFailed : NetworkConnectionError.TooManyConnectedPlayers);
				return;
			}
			Post("OnConnectedToServer");
			Read(c, reader, false);
		}

		static void Read(TcpClient c, StreamReader reader, bool asServer)
		{
			try {
				string line;
				while ((line = reader.ReadLine()) != null) {
					string[] parts = line.Split('\t');
					inbox.Enqueue(new KeyValuePair<string, object[]>("RPC:" + parts[0], parts.Skip(1).ToArray()));
				}
			} catch (Exception) { }
			lock (gate) {
				if (peer != c) return;
				peer = null;
			}
			c.Close();
			Post(asServer ? "OnPlayerDisconnected" : "OnDisconnectedFromServer");
		}

		internal static void Send(string line)
		{
			lock (gate) {
				if (peer == null) return;
				try {
					byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
					peer.GetStream().Write(bytes, 0, bytes.Length);
				} catch (Exception) { }
			}
		}

		internal static void Post(string name, params object[] args)
		{
			inbox.Enqueue(new KeyValuePair<string, object[]>(name, args));
		}

		internal static void StartPump()
		{
			if (pump != null) return;
			GameObject go = new GameObject("Network");
			pump = go.AddComponent<NetworkPump>();
			Object.DontDestroyOnLoad(go);
			pump.StartCoroutine(Pumping());
		}

		static IEnumerator Pumping()
		{
			while (true) {
				Deliver();
				yield return null;
			}
		}

		static void Deliver()
		{
			KeyValuePair<string, object[]> m;
			while (isMessageQueueRunning && inbox.TryDequeue(out m)) {
				bool rpc = m.Key.StartsWith("RPC:");
				string name = rpc ? m.Key.Substring(4) : m.Key;
				foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
					MethodInfo method = Find(b.GetType(), name, rpc);
					if (method == null) continue;
					ParameterInfo[] ps = method.GetParameters();
					object[] args = ps.Select((p, i) => rpc ? Convert.ChangeType(m.Value[i], p.ParameterType, CultureInfo.InvariantCulture) : m.Value[i]).ToArray();
					try { method.Invoke(b, args); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
			}
		}

		static MethodInfo Find(Type type, string name, bool rpc)
		{
			string key = type.FullName + ":" + name + ":" + rpc;
			MethodInfo m;
			if (!handlers.TryGetValue(key, out m)) handlers[key] = m = Lookup(type, name, rpc);
			return m;
		}

		static MethodInfo Lookup(Type t, string name, bool rpc)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.IsDefined(typeof(RPC)) == rpc) return mi;
			return null;
		}
	}

	// carries the coroutine that delivers the queue each frame
	sealed class NetworkPump : MonoBehaviour { }

	public sealed class MasterServer
	{
		static HostData[] hostList = new HostData[0];
		static string registered;

		// this process's server (Network.InitializeServer) joins the list
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			registered = Network.guid;
			string entry = string.Join("\t", registered, gameTypeName, gameName, Network.endPoint.Address, Network.endPoint.Port, Environment.ProcessId);
			Edit(lines => { lines.RemoveAll(l => l.StartsWith(registered + "\t")); lines.Add(entry); });
			// RegistrationSucceeded is queued at once, without any server answering, and the
			// comment argument is ignored.
			Network.Post("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
		}

		public static void UnregisterHost()
		{
			if (registered == null) return;
			string guid = registered;
			registered = null;
			Edit(lines => lines.RemoveAll(l => l.StartsWith(guid + "\t")));
		}

		// the hosts of that game type whose process still runs
		public static void RequestHostList(string gameTypeName)
		{
			// Unity fills the list later, from the master server's reply. Here it is read from the
			// file at once, so PollHostList already holds it before HostListReceived is delivered.
			Network.StartPump();
			List<HostData> hosts = new List<HostData>();
			Edit(lines => {
				lines.RemoveAll(l => !Alive(int.Parse(l.Split('\t')[5])));
				foreach (string[] f in lines.Select(l => l.Split('\t')).Where(f => f[1] == gameTypeName))
					hosts.Add(new HostData { guid = f[0], gameName = f[2], ip = new string[] { f[3] }, port = int.Parse(f[4]) });
			});
			hostList = hosts.ToArray();
			Network.Post("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList() { return hostList; }
		public static void ClearHostList() { hostList = new HostData[0]; }

		static bool Alive(int pid)
		{
			try { return !Process.GetProcessById(pid).HasExited; } catch (ArgumentException) { return false; }
		}

		// the file is locked while a process edits it
		static void Edit(Action<List<string>> change)
		{
			string path = Environment.GetEnvironmentVariable("SHAMAN_MASTER") ?? Path.Combine(Path.GetTempPath(), "shaman-master-server.txt");
			for (int tries = 0; ; tries++) {
				try {
					using (FileStream f = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None)) {
						List<string> lines = new StreamReader(f).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
						change(lines);
						f.SetLength(0);
						byte[] bytes = Encoding.UTF8.GetBytes(string.Concat(lines.Select(l => l + "\n")));
						f.Write(bytes, 0, bytes.Length);
					}
					return;
				} catch (IOException) when (tries < 100) {
					Thread.Sleep(10);
				}
			}
		}
	}
}
