/*
 * A singleton kept across scenes that handles Unity's legacy MasterServer and Network messages. A
 * host calls InitServer and then LaunchServer; the server start registers it under GAME_TYPE as
 * username_level, and serverRegistered fires once the registration succeeds. A challenger calls
 * GetAllServers, waits for serverReceived, reads GetHostDatas, then calls JoinServer. The connect
 * callbacks set StageData.asClient and pvpID for either side.
 */
using UnityEngine;

// Finds a PvP partner through the master server (PVPBattleScreen): this player waits as a host, lists the other hosts and joins one.
public class ConnectMaster : MonoBehaviour {

	public delegate void OnServerEvent();
	public event OnServerEvent serverRegistered;
	public event OnServerEvent serverReceived;

	private const string GAME_TYPE = "ShamanShowdownPvP";

	private static ConnectMaster instance = null;
	public static ConnectMaster Instance{
		get { return instance; }
	}

	private void Awake()
	{
		if( instance != null && instance != this )
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void InitServer(){
		StageData.asClient = true;
		StageData.pvpID = -1;
		MasterServer.ClearHostList();
	}

	public void LaunchServer(){
		MasterServer.UnregisterHost();
		// The server accepts one connection, on port 0, with NAT off.
		Network.InitializeServer(1, 0, false);
	}

	void OnServerInitialized(){
		MasterServer.RegisterHost(GAME_TYPE, PlayerData.username + "_" + PlayerData.stat_level, string.Empty);
	}

	void OnMasterServerEvent(MasterServerEvent msEvent){
		if (msEvent == MasterServerEvent.RegistrationSucceeded && serverRegistered != null){
			serverRegistered();
		}else if (msEvent == MasterServerEvent.HostListReceived && serverReceived != null){
			serverReceived();
		}
	}

	public void GetAllServers(){
		MasterServer.RequestHostList(GAME_TYPE);
	}

	public HostData[] GetHostDatas(){
		return MasterServer.PollHostList();
	}

	public void JoinServer(string guid){
		// The player stops hosting and leaves the host list before connecting elsewhere.
		CloseServer();
		Network.Connect(guid);
	}

	public void CloseServer(){
		MasterServer.UnregisterHost();
		if (Network.isServer) Network.Disconnect();
	}

	public void StopConnection(){
		Network.Disconnect();
	}

	// a challenger joined this host
	void OnPlayerConnected(){
		// A challenger arriving after the player has left MainScreen is disconnected.
		if (MainScreen.Instance == null){
			StopConnection();
			return;
		}
		StageData.asClient = false;
		StageData.pvpID = Common.Utils.GetPvPId(true);
		MainScreen.Instance.ShowChallengePopup();
	}

	void OnConnectedToServer(){
		StageData.asClient = true;
		StageData.pvpID = Common.Utils.GetPvPId(false);
	}

	void OnFailedToConnect(NetworkConnectionError error){
		PVPBattleScreen.Instance.FailedToConnect();
	}
}
