using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Monster;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// PvP over 127.0.0.1: this test plays the guest (sinta, on its main screen); the host is an example process
// playing example/pvp/player1.prefs (rama), driven by the host's commands as the README's players are.
public class PvPTests : IDisposable
{
	/// <summary>
	/// The master path reaches both this process and the host through SHAMAN_MASTER, so both sides
	/// use the same file.
	/// </summary>
	string master = Path.GetTempFileName(), hostPrefs = Path.GetTempFileName();
	Process host;
	/// <summary>
	/// Filled on the host's output thread and drained by Expect on this one.
	/// </summary>
	BlockingCollection<string> hostOutput = new BlockingCollection<string>();

	public PvPTests()
	{
		Environment.SetEnvironmentVariable("SHAMAN_MASTER", master);
		Engine.Reset();
		Scenes.Register();
	}

	public void Dispose()
	{
		// The network state and the activation hook are static, so each test's leftovers are
		// cleared here.
		Engine.activated = null;
		Network.Disconnect();
		Network.isMessageQueueRunning = true;
		// The host may have quit already, as it does in the partner-quits test.
		if (host != null && !host.HasExited) host.Kill();
		File.Delete(master);
		File.Delete(hostPrefs);
	}

	static void RunUntil(Func<bool> done, float seconds = 20)
	{
		bool ok = false;
		// done is checked before each frame. Each frame also sleeps 20 ms so that real time passes
		// for the host process and the network.
		for (float t = 0; t < seconds && !(ok = done()); t += 0.02f) { Engine.Frame(0.02f); Thread.Sleep(20); }
		Assert.True(ok);
	}

	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.02f) { Engine.Frame(0.02f); Thread.Sleep(20); }
	}

	// the host: an example process on its PvP window, waiting as a host
	void StartHost()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "example", "pvp"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		// A copy is used so that whatever the host saves goes to the temp file and the example
		// file stays unchanged.
		File.Copy(Path.Combine(dir, "example", "pvp", "player1.prefs"), hostPrefs, true);
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "ShamanShowdown.Example.dll") {
			WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["SHAMAN_PREFS"] = hostPrefs;
		start.Environment["SHAMAN_MASTER"] = master;
		host = Process.Start(start);
		// Lines arrive on another thread, and null marks the end of the stream.
		host.OutputDataReceived += (s, e) => { if (e.Data != null) hostOutput.Add(e.Data); };
		host.BeginOutputReadLine();
		Expect("[scene] TitleScreen");
		Host("click TitleScreen.ButtonOnlineOfflineListener", "click TitleScreen.TapButtonListener");
		Expect("[scene] MainScreen");
		Host("wait 1", "click MainScreen.ButtonPvPListener", "click PvPMenuScreen.GlobalButtonListener");
	}

	void Host(params string[] commands)
	{
		foreach (string c in commands) host.StandardInput.WriteLine(c);
	}

	// runs this side's frames until the host prints that line
	void Expect(string line)
	{
		string got = null;
		// Lines before the match are dropped, and the wait lasts up to 40 seconds.
		RunUntil(() => { while (hostOutput.TryTake(out got)) if (got.Contains(line)) return true; return false; }, 40);
	}

	// the guest: a player at that stage on its main screen, opening PvP
	void OpenPvP(int stage)
	{
		PlayerData.Reset();
		PlayerData.username = "sinta";
		PlayerData.stat_lv_fire = 5;
		PlayerData.RefreshStat();
		StageData.totalUnlockedLevel = stage;
		App.GetInstance().isOffline = true;
		App.GetInstance().curFriend = null;
		new GameObject("SFXObject").AddComponent<SFXObject>();
		new GameObject("BGMMusic").AddComponent<BGMMusic>();
		new GameObject("CacheObject").AddComponent<CacheObject>();
		SceneManager.LoadScene("MainScreen");
		RunUntil(() => MainScreen.Instance != null);
		MainScreen.Instance.ButtonPvPListener();
		// Only an unlocked menu is clicked through, and this click starts the wait as a host.
		if (stage >= 30) MainScreen.Instance.pvpMenuPopup.GetComponent<PvPMenuScreen>().GlobalButtonListener();
	}

	// the guest refreshes its list until the host is there and challenges the host's panel; the host gets the challenge
	void Challenge()
	{
		ChalangePanel panel = null;
		int frames = 0;
		RunUntil(() => {
			// A refresh every 25 frames, about half a second of frames.
			if (frames++ % 25 == 0) PVPBattleScreen.Instance.RefreshButtonListener();
			return (panel = UnityEngine.Object.FindObjectsOfType<ChalangePanel>().FirstOrDefault(p => p.nameText.text == "rama")) != null;
		}, 40);
		panel.ChallengeButtonListener();
		Expect("[open] popupMessageChallenge");
	}

	void EnterBattle()
	{
		OpenPvP(31);
		StartHost();
		Challenge();
		Host("click ChallengePopup.acceptButtonListener");
		Expect("[scene] GameArea2");
		// The wait covers both the scene and the board's "playing" state, since the scene loads
		// before the battle starts.
		RunUntil(() => SceneManager.GetActiveScene().name == "GameArea2" && MainBoardData.stateMacine == "playing");
	}

	[Fact]
	public void PvPMenu_LockedBelowStage30_ElseThePlayerWaitsAsAHost()
	{
		OpenPvP(29);
		Assert.Equal("You need to clear stage 30 to unlock PvP mode.", MainScreen.Instance.popupMessage.GetComponent<MessagePopup>().commentText.text);
		Assert.False(Network.isServer);

		Engine.Reset();
		OpenPvP(30);
		// The guest registers as a host named "sinta_1".
		RunUntil(() => ConnectMaster.Instance.GetHostDatas().Any(h => h.gameName == "sinta_1"));
		Assert.True(Network.isServer);
		Assert.True(PVPBattleScreen.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void Challenge_RefusedOnce_ThenAccepted_TheBattleIsShared()
	{
		OpenPvP(31);
		StartHost();
		Challenge();
		Host("click ChallengePopup.refuseButtonListener");
		// After a refusal, this side goes back to waiting as a host.
		RunUntil(() => Network.isServer && !MainScreen.Instance.popupConnecting.gameObject.activeSelf);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);

		Challenge();
		Host("click ChallengePopup.acceptButtonListener");
		RunUntil(() => SceneManager.GetActiveScene().name == "GameArea2" && MainBoardData.stateMacine == "playing");
		BattlePlayPvP battle = BattlePlayPvP.mPvPInstance;
		// Accepting makes the challenger the client.
		Assert.True(StageData.asClient);
		Assert.Equal(2800, PvPStageData.pTotemLife);

		// the host's summon comes to this side as an enemy; this side's summon is played by the host and comes back
		Host("click BattlePlayPvP.createPlayer 0");
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<Monsters>().Any(m => m.name.StartsWith("Monster_") && m.enemyMonster));
		battle.createPlayer(0);
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<Monsters>().Any(m => m.name.StartsWith("Monster_") && !m.enemyMonster));

		// this side's spell hits the host's totem there and its life comes back
		Monsters enemyTotem = battle.shamanEnemy.GetComponent<Monsters>();
		int life = enemyTotem.HP;
		battle.spellMagic(14);
		RunUntil(() => enemyTotem.HP < life);

		// the host's blizzard hits this side's totem, as its other spells do
		Monsters playerTotem = battle.shamanPlayer.GetComponent<Monsters>();
		life = playerTotem.HP;
		Host("click BattlePlayPvP.spellMagic 11");
		RunUntil(() => playerTotem.HP < life);

		// the host's spells hit this side's totem until it falls: the host wins, and this side is shown only the defeat
		List<string> opened = new List<string>();
		// Records every object this side activates, to tell which fanfare was shown here.
		Engine.activated = go => opened.Add(go.name);
		// At most 40 spells a second apart, stopping once the battle leaves "playing".
		for (int i = 0; i < 40 && MainBoardData.stateMacine == "playing"; i++) {
			Host("click BattlePlayPvP.spellMagic 14");
			Run(1);
		}
		// The victory fanfare opens on the host's side.
		Expect("[open] popupVictoryFanfare");
		Assert.Equal("ending", MainBoardData.stateMacine);
		RunUntil(() => ResultScreen.Instance != null && ResultScreen.Instance.gameObject.activeSelf && ResultScreen.Instance.fail.activeSelf, 10);
		Assert.Contains("popupDefeatFanfare", opened);
		Assert.DoesNotContain("popupVictoryFanfare", opened);
	}

	[Fact]
	public void PartnerQuits_TheOtherGetsTheDisconnectMessage()
	{
		EnterBattle();
		Host("quit");
		RunUntil(() => MessageConnectionPvP.Instance.gameObject.activeSelf);
		Assert.Equal("Your opponent has left the battle.", MessageConnectionPvP.Instance.commentText.text);
		Assert.Equal("paused", MainBoardData.stateMacine);

		MessageConnectionPvP.Instance.OkButtonListener();
		RunUntil(() => SceneManager.GetActiveScene().name == "MainScreen");
	}
}
