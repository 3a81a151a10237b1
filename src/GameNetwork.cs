/*
 * Relays the two players' PvP messages over Unity's legacy networking, as one instance kept across
 * scene loads. Each Send* names its Receive* method as a string, and the partner's Receive* hands
 * the values on to one screen's method. Battle messages are dropped unless a BattlePlayPvP
 * instance exists. An accepted challenge pauses incoming messages for two frames. A lost
 * connection is routed by whether a battle is running.
 */
using UnityEngine;
using System.Collections;

// The PvP messages between the two players: each Send* reaches the partner as an RPC,
// which hands it to the partner's PVPBattleScreen, BattleScreen or BattlePlayPvP.
public class GameNetwork : MonoBehaviour {

	/// <summary>
	/// Carries every RPC; Send uses it with no null check, so it must be assigned in the scene.
	/// </summary>
	public NetworkView netView;

	/// <summary>
	/// The first GameNetwork to wake; every later copy destroys itself in Awake.
	/// </summary>
	private static GameNetwork instance = null;
	public static GameNetwork Instance{
		get { return instance; }
	}

	private void Awake()
	{
		// The duplicate check comes before DontDestroyOnLoad, so loading a scene that holds
		// another GameNetwork still leaves only the first one.
		if( instance != null && instance != this )
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// The method string must match a [RPC] method's name exactly, and args must match its
	/// parameters in order and type. RPCMode.Others sends to every other connected peer, which in a
	/// two-player match is the partner.
	/// </summary>
	protected void Send(string method, params object[] args){
		netView.RPC(method, RPCMode.Others, args);
	}

	/// <summary>
	/// Receivers check this before calling BattleScreen or BattlePlayPvP, so a message that arrives
	/// before or after the battle drops instead of reaching a null instance.
	/// </summary>
	protected bool InBattle(){
		return BattlePlayPvP.mPvPInstance != null;
	}

	// the host's answer to a challenge: both players go to the PvP battle, or the challenger waits as a host again
	public void SendAccept(int who, int accept){
		// Both sides set isPvP from the same value, so they agree: 1 means the battle goes ahead,
		// any other value means it does not.
		StageData.isPvP = accept == 1;
		Send("ReceiveAccept", who, accept);
	}
	[RPC] void ReceiveAccept(int who, int accept){
		StageData.isPvP = accept == 1;
		if (accept == 1){
			// the battle's messages wait until the battle scene is up
			Network.isMessageQueueRunning = false;
			// The coroutine runs on this object, which survives scene loads, so it still restarts
			// the queue after the scene changes.
			StartCoroutine(RunQueueAfterLoading());
		}
		// Called for both answers, after the queue is paused when the answer is 1.
		PVPBattleScreen.Instance.IsAcceptedToBattle(accept);
	}
	/// <summary>
	/// Each yield return null waits one frame, so the queue restarts two frames after the answer
	/// arrives.
	/// </summary>
	IEnumerator RunQueueAfterLoading(){
		yield return null;
		yield return null;
		Network.isMessageQueueRunning = true;
	}

	// start of the battle: the host is ready, the players swap their stats, the host starts
	public void SendReady(int who){ Send("ReceiveReady", who); }
	[RPC] void ReceiveReady(int who){ if (InBattle()) BattleScreen.Instance.GetReady(who); }

	public void SendStatusList(int who, int life, int damage, int momon1, int momon2, int momon3, int momon4, int lvl1, int lvl2, int lvl3, int lvl4,
	                           int meteor, int blizzard, int thunder, int vine, int blackhole, int heal){
		Send("ReceiveStatusList", who, life, damage, momon1, momon2, momon3, momon4, lvl1, lvl2, lvl3, lvl4, meteor, blizzard, thunder, vine, blackhole, heal);
	}
	public void SendClientStatusList(int who, int life, int damage, int momon1, int momon2, int momon3, int momon4, int lvl1, int lvl2, int lvl3, int lvl4,
	                                 int meteor, int blizzard, int thunder, int vine, int blackhole, int heal){
		// Same RPC as SendStatusList, so the receiver cannot tell a client's stats from a host's.
		// Who is sent but never passed to GetClientData.
		SendStatusList(who, life, damage, momon1, momon2, momon3, momon4, lvl1, lvl2, lvl3, lvl4, meteor, blizzard, thunder, vine, blackhole, heal);
	}
	[RPC] void ReceiveStatusList(int who, int life, int damage, int momon1, int momon2, int momon3, int momon4, int lvl1, int lvl2, int lvl3, int lvl4,
	                             int meteor, int blizzard, int thunder, int vine, int blackhole, int heal){
		if (InBattle()) BattleScreen.Instance.GetClientData(life, damage, momon1, momon2, momon3, momon4, lvl1, lvl2, lvl3, lvl4, meteor, blizzard, thunder, vine, blackhole, heal);
	}

	public void SendStartCount(int count){ Send("ReceiveStartCount", count); }
	/// <summary>
	/// The count is sent, but GetStartSignal is called without it; who is likewise unused by pause
	/// and resume.
	/// </summary>
	[RPC] void ReceiveStartCount(int count){ if (InBattle()) BattleScreen.Instance.GetStartSignal(); }

	public void SendPauseGame(int who){ Send("ReceivePauseGame", who); }
	[RPC] void ReceivePauseGame(int who){ if (InBattle()) BattleScreen.Instance.PauseGame(); }

	public void SendResumeGame(int who){ Send("ReceiveResumeGame", who); }
	[RPC] void ReceiveResumeGame(int who){ if (InBattle()) BattleScreen.Instance.ResumeGame(); }

	// summons and spells: the client asks the host, the host plays them and tells the client
	public void SendInputSummonMomon(int who, int which){ Send("ReceiveInputSummonMomon", who, which); }
	/// <summary>
	/// Each Receive* here maps to exactly one BattlePlayPvP Get* method. Renaming a Receive* method
	/// breaks the string its Send* passes.
	/// </summary>
	[RPC] void ReceiveInputSummonMomon(int who, int which){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetInputSummonMomon(who, which); }

	public void SendSummonMomon(int who, int which, int momonID){ Send("ReceiveSummonMomon", who, which, momonID); }
	[RPC] void ReceiveSummonMomon(int who, int which, int momonID){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetSummonMomon(who, which, momonID); }

	public void SendSummonMomonServer(int who, int which, int momonID){ Send("ReceiveSummonMomonServer", who, which, momonID); }
	[RPC] void ReceiveSummonMomonServer(int who, int which, int momonID){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetSummonMomonServer(who, which, momonID); }

	public void SendInputSummonSpell(int who, int which){ Send("ReceiveInputSummonSpell", who, which); }
	[RPC] void ReceiveInputSummonSpell(int who, int which){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetInputSummonSpell(who, which); }

	public void SendSummonSpell(int who, int which){ Send("ReceiveSummonSpell", who, which); }
	[RPC] void ReceiveSummonSpell(int who, int which){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetSummonSpell(who, which); }

	public void SendSummonSpellServer(int who, int which){ Send("ReceiveSummonSpellServer", who, which); }
	[RPC] void ReceiveSummonSpellServer(int who, int which){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetSummonSpellServer(who, which); }

	// the host's damage, heals, kills, totems' lives and result
	public void SendDamageNumber(int who, int momonID, int dmg){ Send("ReceiveDamageNumber", who, momonID, dmg); }
	[RPC] void ReceiveDamageNumber(int who, int momonID, int dmg){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetDamageNumber(who, momonID, dmg); }

	public void SendDamageSpellNumber(int who, int momonID, int dmg){ Send("ReceiveDamageSpellNumber", who, momonID, dmg); }
	[RPC] void ReceiveDamageSpellNumber(int who, int momonID, int dmg){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetDamageSpellNumber(who, momonID, dmg); }

	public void SendHealSpellNumber(int who, int momonID, int heal){ Send("ReceiveHealSpellNumber", who, momonID, heal); }
	[RPC] void ReceiveHealSpellNumber(int who, int momonID, int heal){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetHealSpellNumber(who, momonID, heal); }

	public void SendKillMomon(int who, int momonID){ Send("ReceiveKillMomon", who, momonID); }
	[RPC] void ReceiveKillMomon(int who, int momonID){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetKillMonster(who, momonID); }

	public void SendTowerDamage(int who, int dmg){ Send("ReceiveTowerDamage", who, dmg); }
	[RPC] void ReceiveTowerDamage(int who, int dmg){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetTowerDamage(who, dmg); }

	public void SendTowerSpellDamage(int who, int dmg){ Send("ReceiveTowerSpellDamage", who, dmg); }
	[RPC] void ReceiveTowerSpellDamage(int who, int dmg){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetTowerSpellDamage(who, dmg); }

	public void SendTowerLife(int who, int life){ Send("ReceiveTowerLife", who, life); }
	[RPC] void ReceiveTowerLife(int who, int life){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetTowerUpdateLife(who, life); }

	public void SendResult(int who, int result){ Send("ReceiveResult", who, result); }
	[RPC] void ReceiveResult(int who, int result){ if (InBattle()) BattlePlayPvP.mPvPInstance.GetGameResult(who, result); }

	// the partner is gone: the host hears of its client, the client of its host
	void OnPlayerDisconnected(){
		// Outside a battle, the side that hears of a lost player closes MainScreen's challenge
		// popup if that screen exists.
		if (InBattle()) PartnerLost();
		else if (MainScreen.Instance != null) MainScreen.Instance.CloseChallengePopup();
	}

	void OnDisconnectedFromServer(){
		// Outside a battle, a lost server connection is reported as a failed connection to
		// PVPBattleScreen if it exists.
		if (InBattle()) PartnerLost();
		else if (PVPBattleScreen.Instance != null) PVPBattleScreen.Instance.FailedToConnect();
	}

	protected void PartnerLost(){
		// Callers check InBattle first, so mPvPInstance is set here. A disconnect while the state
		// machine is "ending" is ignored, so the end of a finished match does not start the
		// partner-lost handling.
		if (MainBoardData.stateMacine != "ending") BattlePlayPvP.mPvPInstance.OnDisconnectedToPartner();
	}
}
