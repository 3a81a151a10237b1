/*
 * Drives whole battles and their menus through the engine's frame loop, as an xUnit suite. Prepare
 * resets the engine and player data and sets an offline, post-tutorial state. A scene is then
 * loaded and Run advances time in 0.05-second frames, so that the scene loads and the battle moves
 * forward. Input reaches the game only through Input.InjectTouch and Input.PressKey, which take
 * effect on the following frames, so every Tap and key press is followed by Run. Results are read
 * from static game state, from objects found in the scene, and from the log and text lines
 * collected into errors and texts.
 */
using System;
using System.Collections.Generic;
using Common;
using Monster;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit builds a new instance for each test method and calls Dispose after it, so errors and texts
/// start empty in every test.
/// </summary>
public class BattleTests : IDisposable
{
	/// <summary>
	/// Holds engine log lines containing "Exception". A test may clear it after steps whose errors
	/// it accepts, then assert it empty at the end.
	/// </summary>
	List<string> errors = new List<string>();
	/// <summary>
	/// Holds every text change as "objectName: text", e.g. "messageText: GOBLIN SUMMONED!", the
	/// form the Assert.Contains checks look for.
	/// </summary>
	List<string> texts = new List<string>();

	// the stage progress a battle leaves behind is not for the other tests
	public void Dispose()
	{
		// The static hooks would otherwise still point at this finished instance's lists.
		Engine.log = null;
		Engine.textChanged = null;
		// Static stage state outlives the test instance. These values restore a normal map at
		// stage 1 with no stars, and RefreshStageData is called only after all of them are set.
		StageData.statusStageType = StageData.NORMAL_STAGE;
		StageData.totalUnlockedLevel = 1;
		StageData.starStage = new int[300];
		StageData.starHalloween = new int[45];
		StageData.RefreshStageData();
	}

	// the game as the title screen leaves it (offline), with the singletons kept across scenes
	void Prepare(int level)
	{
		// The host's scene table is filled before the engine reset, because the scene loads that
		// follow look their names up in it.
		Scenes.Register();
		Engine.Reset();
		// Only lines containing "Exception" count as errors; all other log output is ignored.
		Engine.log = line => { if (line.Contains("Exception")) errors.Add(line); };
		Engine.textChanged = text => texts.Add(text.gameObject.name + ": " + text.text);
		// Player data is reset before the name is set, so the name survives; stage 1's story
		// greets the player from it as "Hi Hero !".
		PlayerData.Reset();
		PlayerData.username = "Hero";
		App app = App.GetInstance();
		// Sets offline play with the tutorial done, no friend picked, and a normal non-PvP stage
		// at the given level, both unlocked and chosen, in mode 1 with automatic summoning off.
		app.isOffline = true;
		app.tutorialEnd = true;
		app.curFriend = null;
		StageData.isPvP = false;
		StageData.statusStageType = StageData.NORMAL_STAGE;
		StageData.totalUnlockedLevel = level;
		StageData.starStage = new int[300];
		StageData.currentChosenLevel = level;
		StageData.currentChosenMode = 1;
		StageData.unlockNewStage = false;
		MainBoardData.autoSummon = false;
		new GameObject("SFXObject").AddComponent<SFXObject>();
		new GameObject("BGMMusic").AddComponent<BGMMusic>();
		new GameObject("CacheObject").AddComponent<CacheObject>();
	}

	// a stage without story: the briefing shows, then the battle starts
	void StartBattle(string scene, int level)
	{
		// 3.5 seconds is about 70 frames. That is time for the scene to load, the briefing to show
		// and the state to reach "playing", which the battle tests assert right away.
		Prepare(level);
		SceneManager.LoadScene(scene);
		Run(3.5f);
	}

	static void Run(float seconds)
	{
		// Steps fixed 0.05-second frames while the elapsed sum stays below seconds. For example,
		// Run(0.1f) gives exactly two frames and Run(1f) about twenty; float rounding can add one
		// frame on longer spans.
		for (float t = 0; t < seconds; t += 0.05f)
			Engine.Frame(0.05f);
	}

	/// <summary>
	/// Both are looked up on every use, so after a scene reload they return the new board and
	/// totem.
	/// </summary>
	static MainBoard Board { get { return App.GetInstance().puzzle; } }
	static Monsters EnemyTotem { get { return BattlePlay.Instance.shamanEnemy.GetComponent<Monsters>(); } }

	static void Tap(int col, int row)
	{
		// The cell's world position is turned into a screen point by the main camera. The two
		// frames of Run(0.1f) give the queued touch its Began frame and then its Ended frame.
		Input.InjectTouch(Camera.main.WorldToScreenPoint(Board.CellPosition(col, row)));
		Run(0.1f);
	}

	static int Status(int col, int row)
	{
		// Reads the status of the cell object named block_col_row, e.g. block_3_3 for the cell set
		// by CreateBlockStatus(3, 3, ...).
		return GameObject.Find("block_" + col + "_" + row).GetComponent<PuzzleBtn>().statusBlock;
	}

	// swaps the first pair the board would hint
	static bool MakeMatch()
	{
		// Scans columns, then rows. d = 0 tries the neighbour at (c+1, r) and d = 1 the one at (c,
		// r+1), so the first line-making swap in that order is played: both cells are tapped, then
		// 1.5 s passes for the line to clear.
		for (int c = 0; c < MainBoard.COLS; c++)
			for (int r = 0; r < MainBoard.ROWS; r++)
				for (int d = 0; d < 2; d++)
					if (Board.SwapMakesLine(c, r, c + 1 - d, r + d)) {
						Tap(c, r);
						Tap(c + 1 - d, r + d);
						Run(1.5f);
						return true;
					}
		// Time still passes when no swap matches, so callers that loop on MakeMatch let the board
		// change before the next try.
		Run(1.5f); // none yet
		return false;
	}

	static int TotalSouls()
	{
		// Summing all six colours lets a test check that any souls were paid, without knowing
		// which colour the line was.
		return MainBoardData.redSoul + MainBoardData.greenSoul + MainBoardData.blueSoul
			+ MainBoardData.yellowSoul + MainBoardData.purpleSoul + MainBoardData.whiteSoul;
	}

	static void CastFire()
	{
		// Creates a spell block and taps the board's middle cell. The summon test compares the
		// resulting hit with PlayerData.stat_damage_fire.
		Board.CreateSpellBlock(14);
		Tap(MainBoard.COLS / 2, MainBoard.ROWS / 2);
	}

	// --- battles ---

	[Fact]
	public void Stage1FromTheMainScreenSpendsALifeTellsItsStoryAndHintThenStarts()
	{
		// Starts from the main screen rather than GameArea, so it is the mission screen's battle
		// button that spends the life.
		Prepare(1);
		SceneManager.LoadScene("MainScreen");
		Run(0.5f);
		MainScreen.Instance.ButtonStartListener();
		Run(0.5f);
		Object.FindObjectOfType<MissionScreen>().BattleButtonListener();
		// Six seconds cover the scene change. The life count must then be one below MAX_LIFE.
		Run(6f);
		Assert.Equal("GameArea", SceneManager.GetActiveScene().name);
		Assert.Equal(PlayerData.MAX_LIFE - 1, PlayerData.stat_life);
		// Errors logged up to here are dropped; only those from the story onward must be absent.
		errors.Clear();

		Assert.Equal("story", MainBoardData.stateMacine);
		StorylineController story = Object.FindObjectOfType<StorylineController>();
		Assert.Equal("Hi Hero !", story.leftText.text);
		// Each progress press moves the dialogue one line. Skipping ends the story and brings up
		// the stage-1 hint popup.
		story.ButtonProgressListener();
		Assert.Equal("I guess I should welcome you to this world.", story.leftText.text);
		story.SkipEventButtonListener();
		MessageHintPopup hint = Object.FindObjectOfType<MessageHintPopup>();
		Assert.Equal(Dictionary.StoryDict.GetHint(1), hint.commentText.text);
		hint.CloseHintButtonListener();
		// Once the hint closes, the objective text appears within a second, and the state is
		// "playing" 2.5 s later.
		Run(1f);
		Assert.Contains("objectiveText: Destroy Enemy Totem.", texts);
		Run(2.5f);
		Assert.Equal("playing", MainBoardData.stateMacine);
		Assert.Empty(errors);
	}

	[Fact]
	public void NoLifeLeftRefusesTheBattle()
	{
		Prepare(1);
		// With no life left, the battle button keeps the main screen and opens the shop offer
		// popup instead.
		PlayerData.stat_life = 0;
		SceneManager.LoadScene("MainScreen");
		Run(0.5f);
		MainScreen.Instance.ButtonStartListener();
		Run(0.5f);
		Object.FindObjectOfType<MissionScreen>().BattleButtonListener();
		Run(1f);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
		Assert.Equal("You run out of Mana.\nGo to shop now?", MoreThingPopup.Instance.commentText.text);
	}

	[Fact]
	public void SoulsSummonAMonsterAndASpellHitsTheEnemies()
	{
		StartBattle("GameArea", 8);
		Assert.Equal("playing", MainBoardData.stateMacine);
		ButtonSummon goblin = StageCreator.Instance.summonButtons[0];
		// The goblin cannot be summoned at the start. Up to 40 matches are played until at least 3
		// red souls, the cost asserted below, are held.
		Assert.False(goblin.CanSummon());
		for (int i = 0; i < 40 && MainBoardData.redSoul < 3; i++)
			MakeMatch();
		Assert.True(goblin.CanSummon());
		// For example, 4 red souls before the summon leave 1 after it, and two Player-tagged
		// objects must then exist.
		int red = MainBoardData.redSoul;
		goblin.SummonButtonListener();
		Run(0.5f);
		Assert.Equal(red - 3, MainBoardData.redSoul);
		Assert.Contains("messageText: GOBLIN SUMMONED!", texts);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player").Length);
		Assert.False(goblin.CanSummon()); // cooling down

		int hp = EnemyTotem.HP;
		CastFire();
		Run(1.5f);
		// The hit must land within 10% either side of the fire damage, e.g. between 90 and 110 for
		// a stat of 100.
		Assert.InRange(hp - EnemyTotem.HP, PlayerData.stat_damage_fire * 0.9f, PlayerData.stat_damage_fire * 1.1f); // spells vary by 10%
		Assert.Empty(errors);
	}

	[Fact]
	public void EnemiesComeAsTheStagePatternSays()
	{
		StartBattle("GameArea", 8);
		// The call string is checked first, so the enemy count below is tied to it. Each round
		// skips the current wait and runs one second, for at most 20 rounds, until the wave
		// message has appeared.
		Assert.Equal("m1,w8,m2,w8,m3,w8,m1,m2,m3,w12", BattlePlay.Instance.enemyCall);
		// one by one, then all three as a wave
		for (int i = 0; i < 20 && !texts.Contains("messageText: Incoming Wave"); i++) {
			BattlePlay.Instance.SkipWaiting();
			Run(1f);
		}
		// the totem, three one by one, three together, and the first of the incoming wave
		Assert.Equal(8, GameObject.FindGameObjectsWithTag("Enemy").Length);
	}

	[Fact]
	public void WinningGivesGoldXpALevelTheStarAndTheNextStage()
	{
		StartBattle("GameArea", 8);
		// With 95 XP before the win, the victory XP must take the player to level 2. Index 7 is
		// stage 8, since stages is zero-based.
		PlayerData.stat_xp = 95;
		Dictionary.StageEntry stage = Dictionary.StageDict.stages[7];
		// 10 HP lets a single fire spell end the battle.
		EnemyTotem.HP = 10;
		CastFire();
		Run(2f);
		Assert.Equal("ending", MainBoardData.stateMacine);
		Assert.True(BattleScreen.Instance.popupVictoryFanfare.gameObject.activeSelf);
		Run(5f);
		ResultScreen result = ResultScreen.Instance;
		Assert.True(result.gameObject.activeSelf);
		// Money must be 1000, taken as what PlayerData.Reset leaves, plus the stage bonus plus the
		// gold collected in battle.
		Assert.Equal(1000 + stage.bonusMoney + StageData.goldCollect, PlayerData.stat_money);
		Assert.Equal(2, PlayerData.stat_level);
		Assert.Equal(9, StageData.totalUnlockedLevel);
		// Stars are indexed three per stage, so 7 * 3 = 21 is stage 8's first star.
		Assert.Equal(1, StageData.starStage[7 * 3]);
		Run(3f);
		Assert.True(result.buttonSuccessNext.interactable);

		// Next shows the level-up popup first; its OK leads to the main screen.
		result.nextButtonListener();
		LevelUpPopup levelUp = Object.FindObjectOfType<LevelUpPopup>();
		Assert.Equal("2", levelUp.levelUpText.text);
		levelUp.OkButtonListener();
		Run(0.5f);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
		Run(2f); // the star flies to stage 8 on the map
		// fires[7] is stage 8's map button. With one star won, its first star shows starOn and its
		// second starOff.
		CoinButton fire = MainScreen.Instance.fires[7].GetComponent<CoinButton>();
		Assert.Same(fire.starOn, fire.cStars[0].sprite);
		Assert.Same(fire.starOff, fire.cStars[1].sprite);
	}

	[Fact]
	public void TreasureBoxesOpenAndANewMonsterIsShown()
	{
		StartBattle("GameArea", 8);
		// With two boxes collected, ten seconds cover the victory and the new-monster screen. The
		// screen may need one or two closes, so the loop stops as soon as it is hidden.
		StageData.treasureCollect = 2;
		EnemyTotem.HP = 10;
		CastFire();
		Run(10f);
		UnlockNewMonster newMonster = BattleScreen.Instance.newMonsterScreen.GetComponent<UnlockNewMonster>();
		Assert.True(newMonster.gameObject.activeSelf);
		Assert.StartsWith("New monster: ", newMonster.monsterName.text);
		for (int i = 0; i < 2 && newMonster.gameObject.activeSelf; i++) {
			newMonster.CloseButtonListener();
			Run(1f);
		}
		Assert.True(ResultScreen.Instance.buttonSuccessMain.interactable);
		// Two more monsters, one per box, must be in the inventory once home is pressed and the
		// level-up popup is dismissed.
		int before = PlayerData.TotalMonsterInInventory();
		StageData.getTicket = false; // no video offer on the way home
		ResultScreen.Instance.homeButtonListener();
		Object.FindObjectOfType<LevelUpPopup>().OkButtonListener(); // stage 8's XP levels a new player up
		Assert.Equal(before + 2, PlayerData.TotalMonsterInInventory());
		Run(0.2f);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AFullInventoryAfterABattleGetsMoreSpaceBoughtWithGemsFromTheShop()
	{
		StartBattle("GameArea", 8);
		// Monsters are added until GetNewMonster returns false, which leaves no room for the two
		// won monsters.
		while (PlayerData.GetNewMonster(28)) { }
		int monsters = PlayerData.TotalMonsterInInventory();
		// With no gems, confirming the extra space leads to the gem shop.
		PlayerData.stat_gem = 0;
		StageData.treasureCollect = 2;
		EnemyTotem.HP = 10;
		CastFire();
		Run(10f);
		UnlockNewMonster newMonster = BattleScreen.Instance.newMonsterScreen.GetComponent<UnlockNewMonster>();
		for (int i = 0; i < 2 && newMonster.gameObject.activeSelf; i++) {
			newMonster.CloseButtonListener();
			Run(1f);
		}
		StageData.getTicket = false;
		ResultScreen.Instance.homeButtonListener();
		Object.FindObjectOfType<LevelUpPopup>().OkButtonListener();

		// no gem for the space: to the gem shop, a pack of 10, then the space is bought and shown
		Object.FindObjectOfType<MoreInventoryPopupInResult>().confirmButtonListener();
		Object.FindObjectOfType<MoreThingPopup>().confirmButtonListener();
		Run(0.5f);
		Object.FindObjectOfType<ShopGemScreen>().buttonShopListener(7);
		Object.FindObjectOfType<MoreInventoryPopupInResult>().confirmButtonListener();
		Object.FindObjectOfType<RewardPopup>().confirmButtonListener();
		Run(0.1f);
		RewardPopup reward = Object.FindObjectOfType<RewardPopup>();
		Assert.True(reward.gameObject.activeInHierarchy);
		Assert.Equal("Inventory Increased!", reward.titleText.text);
		// Starting from 0, 9 gems must remain after the pack is bought and the space is paid for.
		Assert.Equal(9, PlayerData.stat_gem);
		reward.confirmButtonListener();
		Run(0.2f);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
		Assert.Equal(monsters + 2, PlayerData.TotalMonsterInInventory());
	}

	[Fact]
	public void LosingWhenTheShamanFallsAndNoLifeLeftToRetry()
	{
		StartBattle("GameArea", 8);
		// Damage equal to the shaman's remaining life defeats the player.
		BattlePlay.Instance.DamageShamanPlayer(BattlePlay.Instance.GetShamanPlayerLifes());
		Run(2f);
		Assert.Equal("ending", MainBoardData.stateMacine);
		Assert.True(BattleScreen.Instance.popupDefeatFanfare.gameObject.activeSelf);
		Run(8f);
		Assert.False(ResultScreen.Instance.clear.activeSelf);
		// A loss still changes money, to 1000 plus the collected gold plus 10.
		Assert.Equal(1000 + StageData.goldCollect + 10, PlayerData.stat_money);

		// With life 0, retry stays on the result screen and shows the mana message.
		PlayerData.stat_life = 0;
		ResultScreen.Instance.retryButtonListener();
		Assert.Equal("You have run out of mana. You can buy them from the main menu.",
			BattleScreen.Instance.popupMessage.GetComponent<MessagePopup>().commentText.text);
		Assert.Empty(errors);

		// online before the tutorial's end there is no cloud save, and the retry goes on
		PlayerData.stat_life = 1;
		App.GetInstance().isOffline = false;
		App.GetInstance().tutorialUpgradeEnd = false;
		// The connector is created only when no instance exists yet.
		if (ShamanServiceConnector.Instance == null)
			new GameObject("ShamanServiceConnector").AddComponent<ShamanServiceConnector>();
		BattleScreen lost = BattleScreen.Instance;
		ResultScreen.Instance.retryButtonListener();
		Run(0.5f);
		// A different BattleScreen instance shows that the battle scene was loaded again, and the
		// life set to 1 above was spent.
		Assert.NotSame(lost, BattleScreen.Instance);
		Assert.Equal(0, PlayerData.stat_life);
	}

	[Fact]
	public void LosingWhenTimeRunsOut()
	{
		Prepare(8);
		// In mode 3 the timer text starts from stagesTimeMaximum[7], stage 8's entry.
		StageData.currentChosenMode = 3;
		SceneManager.LoadScene("GameArea");
		Run(3.5f);
		Assert.Contains("timerText: " + Dictionary.StageDict.stagesTimeMaximum[7], texts);
		// The limit is cut to one second, so the 1.5 s run passes it and ends in defeat.
		BattleScreen.Instance.SetTimerLimit(1f);
		Run(1.5f);
		Assert.Equal("ending", MainBoardData.stateMacine);
		Assert.True(BattleScreen.Instance.popupDefeatFanfare.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsTheBoardResumeGoesOnAndHomeQuits()
	{
		StartBattle("GameArea", 8);
		// Escape is read on the next frame; Run(0.1f) gives two frames.
		Input.PressKey(KeyCode.Escape);
		Run(0.1f);
		Assert.Equal("Paused", MainBoardData.stateMacine);
		PausePopUp pause = Object.FindObjectOfType<PausePopUp>();
		int souls = TotalSouls();
		// A swap tried while paused must pay no souls.
		MakeMatch();
		Assert.Equal(souls, TotalSouls());

		pause.ResumeButtonListener();
		Assert.Equal("playing", MainBoardData.stateMacine);
		Assert.False(pause.gameObject.activeSelf);

		// Pause is opened again through the battle screen's button before Home quits.
		BattleScreen.Instance.PauseButtonListener();
		pause.HomeButtonListener();
		Run(0.2f);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheTutorialBattleGoesThroughValasSteps()
	{
		Prepare(1);
		// tutorialEnd false makes the battle go through Vala's steps.
		App.GetInstance().tutorialEnd = false;
		SceneManager.LoadScene("GameAreaTutorial");
		Run(3.5f);
		TutorialPlay tutorial = TutorialPlay.Instance;
		Assert.Equal("tutorial 1", MainBoardData.stateMacine);
		Assert.Equal("Hi! I am Vala. I will guide you through your first battle.", tutorial.valaText.text);
		int hp = EnemyTotem.HP;
		// Each round answers what the tutorial waits for: Next for a tap, the middle cell for a
		// spell, and otherwise a match, followed by the first summon button when a summon is
		// awaited. The loop runs at most 80 rounds and stops once the state no longer starts with
		// "tutorial".
		for (int i = 0; i < 80 && MainBoardData.stateMacine.StartsWith("tutorial"); i++) {
			if (tutorial.IsWaitingFor(TutorialPlay.TAP))
				tutorial.NextButtonListener();
			else if (tutorial.IsWaitingFor(TutorialPlay.SPELL))
				Tap(MainBoard.COLS / 2, MainBoard.ROWS / 2);
			else if (MakeMatch() && tutorial.IsWaitingFor(TutorialPlay.SUMMON))
				StageCreator.Instance.summonButtons[0].SummonButtonListener();
			Run(0.1f);
		}
		Assert.Equal("playing", MainBoardData.stateMacine);
		Assert.Contains("messageText: GOBLIN SUMMONED!", texts);
		Run(1.5f);
		Assert.True(EnemyTotem.HP < hp);

		EnemyTotem.HP = 10;
		CastFire();
		Run(1.5f);
		Assert.Equal("ending", MainBoardData.stateMacine);
		Run(8f);
		// Winning the tutorial battle sets tutorialEnd, and Next leads to the main screen's
		// tutorial.
		Assert.True(App.GetInstance().tutorialEnd);
		ResultScreen.Instance.nextButtonListener();
		Run(0.2f);
		Assert.Equal("MainScreenTutorial", SceneManager.GetActiveScene().name);

		// the main screen's tutorial, each step as Vala's buttons lead: the store and the Tutorial Pack, the team, the fusion
		MainScreenForTutorial main = (MainScreenForTutorial)MainScreen.Instance;
		// stepPlus and the TutorialStepN calls are made in the order Vala's buttons would call
		// them, interleaved with the screens' own listeners.
		main.stepPlus();
		main.stepPlus();
		main.TutorialStep1();
		Run(0.5f);
		Assert.Equal("Ok, this is the store menu. You can summon monsters here using gold or gem.", main.valaText.text);
		main.stepPlus();
		Object.FindObjectOfType<ShopMonsterScreen>().buttonShopListener(6);
		Object.FindObjectOfType<ConfirmPayPopup>().confirmButtonListener();
		Run(3f);
		// Summon popups are closed one per second while the scene is still SummonMonsterScreen, at
		// most 8 times.
		for (int i = 0; i < 8 && SceneManager.GetActiveScene().name == "SummonMonsterScreen"; i++) {
			Object.FindObjectOfType<NewSummonPopup>().OkButtonListener();
			Run(1f);
		}
		Assert.Equal(6, PlayerData.TotalMonsterInInventory());
		// MainScreen.Instance is read again because returning from the summon screen loaded a new
		// main screen.
		main = (MainScreenForTutorial)MainScreen.Instance;
		main.stepPlus();
		main.TutorialStep5();
		main.TutorialStep2();
		Run(0.5f);
		main.stepPlus();
		Object.FindObjectOfType<EditTeamScreen>().MonsterButtonListener(1);
		main.TutorialStep6();
		Object.FindObjectOfType<MonsterStatusPopup>().selectButtonListener();
		main.TutorialStep7();
		Assert.True(PlayerData.CheckPlayerHasMonsterInTeam(1));
		main.stepPlus();
		main.stepPlus();
		Object.FindObjectOfType<EditTeamScreen>().MonsterButtonListener(1);
		main.TutorialStep10();
		Object.FindObjectOfType<MonsterStatusPopup>().fuseButtonListener();
		main.TutorialStep11();
		Run(0.5f);
		Assert.Equal("This is the fusion menu. Now choose three monsters to be used as fusion materials", main.valaText.text);
		main.stepPlus();
		Assert.False(main.vala.activeInHierarchy);
		MonsterUpgradeScreen upgrade = Object.FindObjectOfType<MonsterUpgradeScreen>();
		// Materials 2, 3 and 4 are fused, so the 6 monsters become the 3 counted at the end.
		upgrade.ClickMaterial(2);
		main.TutorialStep12();
		upgrade.ClickMaterial(3);
		main.TutorialStep13();
		upgrade.ClickMaterial(4);
		main.TutorialStep14();
		upgrade.NotifFuse();
		main.TutorialStep15();
		Object.FindObjectOfType<ConfirmFusePopup>().confirmButtonListener();
		main.TutorialStep16();
		Run(7f);
		Object.FindObjectOfType<MonsterUpdatePopup>().OkButtonListener();
		main.TutorialStep17();
		Run(1f);
		Assert.Equal(3, PlayerData.TotalMonsterInInventory());

		// its end: Vala's last words, the 20 gems, then the opening movie and the main screen
		Assert.Equal("Great, with this you have finished all the tutorial.\nGood luck for you.", main.valaText.text);
		int gems = PlayerData.stat_gem;
		main.stepPlus();
		// The last step sets tutorialUpgradeEnd at once; the 20 gems are checked after the reward
		// popup is confirmed.
		Assert.True(App.GetInstance().tutorialUpgradeEnd);
		Object.FindObjectOfType<RewardPopup>().confirmButtonListener();
		Run(0.5f);
		Assert.Equal(gems + 20, PlayerData.stat_gem);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
		Assert.Empty(errors);

		// the tutorial battle is the tutorial's stage whatever stage was last chosen
		Prepare(5);
		App.GetInstance().tutorialEnd = false;
		SceneManager.LoadScene("GameAreaTutorial");
		Run(3.5f);
		Assert.Equal(Dictionary.StageDict.tutorStageEntry.typeStage, BattlePlay.Instance.typeStage);
		Assert.Empty(errors);
	}

	[Fact]
	public void AHalloweenStageCollectsPumpkinsAndEndsWithItsWaves()
	{
		Prepare(1);
		// Set after Prepare, which sets the normal stage type.
		StageData.statusStageType = StageData.HALLOWEEN_EVENT_STAGE;
		SceneManager.LoadScene("GameArea");
		Run(3.5f);
		Assert.Contains("objectiveText: It is Halloween! Survive the spiritual waves and collect the pumpkins!", texts);
		Assert.True(EnemyTotem.isInvincible);

		// A pumpkin is placed at (2, 1) and the cell below it destroyed; one second later, one
		// collected pumpkin must be counted.
		Board.arrayGame[2, 1] = MainBoard.PUMPKIN;
		Board.DestroyedBlock(2, 0);
		Run(1f);
		Assert.Equal(1, StageData.collectedPumpkin);

		// The totem stays invincible, so the stage ends through its waves. Each round skips the
		// wait and kills every non-totem enemy, for up to 40 rounds.
		for (int i = 0; i < 40 && MainBoardData.stateMacine == "playing"; i++) {
			BattlePlay.Instance.SkipWaiting();
			Run(1f);
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
				if (!enemy.GetComponent<Monsters>().thisIsTotem)
					enemy.GetComponent<Monsters>().KillMonster();
		}
		Assert.Equal("ending", MainBoardData.stateMacine);
		Run(8f);
		Assert.Equal(1, PlayerData.totalPumpkin);
		// The first Halloween star must be won, and the result screen must show the one pumpkin as
		// "x1".
		Assert.Equal(1, StageData.starHalloween[0]);
		Assert.Contains("nameText: x1", texts);
	}

	[Fact]
	public void TheFairyStageIsLostWhenTheFairyDiesAndWonWhenSheIsSavedAndTheBossBeaten()
	{
		// Play 0 is left alone and must lose; play 1 is played and must win. texts is cleared so
		// each play checks only its own messages, and Prepare rebuilds the rest.
		for (int play = 0; play < 2; play++) {
			texts.Clear();
			// Stage 5 has a story, so it is skipped and its hint closed before the battle starts.
			Prepare(5); // "Protect The Fairy. Defeat The Boss."
			SceneManager.LoadScene("GameArea");
			Run(1f);
			Object.FindObjectOfType<StorylineController>().SkipEventButtonListener();
			Object.FindObjectOfType<MessageHintPopup>().CloseHintButtonListener();
			Run(3.5f);
			NPCFairy fairy = Object.FindObjectOfType<NPCFairy>();
			Assert.NotNull(fairy);
			Assert.Contains("messageText: Boss incoming!", texts);
			// left alone, the boss catches the fairy on her way to the shaman; played, fire hits every enemy (the boss
			// again each time it comes back) till the summons end, the fairy reaches the shaman and no enemy is left
			for (int i = 0; i < 90 && MainBoardData.stateMacine == "playing"; i++) {
				// Fire is cast once a second, but only while any enemy exists, for up to 90
				// seconds.
				if (play == 1 && GameObject.FindGameObjectsWithTag("Enemy").Length > 0)
					CastFire();
				Run(1f);
			}
			Run(1f);
			bool won = play == 1;
			Assert.Equal(!won, fairy.isDead);
			// Saved means the fairy ended at or left of the player shaman's x position.
			Assert.Equal(won, fairy.transform.position.x <= BattlePlay.Instance.shamanPlayer.transform.position.x); // saved
			Assert.True((won ? BattleScreen.Instance.popupVictoryFanfare : BattleScreen.Instance.popupDefeatFanfare).gameObject.activeSelf);
			Assert.Empty(errors);
		}
	}

	// --- the board's rules ---

	[Fact]
	public void SwappingIntoALineGivesItsSoulsAndAFailedSwapGoesBack()
	{
		StartBattle("GameArea", 8);
		// Finds the first column where swapping rows 0 and 1 makes no line; the loop relies on
		// such a column existing.
		int c = 0;
		while (Board.SwapMakesLine(c, 0, c, 1))
			c++;
		// Clone copies the int grid, so the comparison checks that every cell returned after the
		// failed swap.
		int[,] before = (int[,])Board.arrayGame.Clone();
		Tap(c, 0);
		Tap(c, 1);
		Run(1f);
		Assert.Equal(before, Board.arrayGame);

		// No souls exist before the first match, and a match must then give at least 3.
		Assert.Equal(0, TotalSouls());
		Assert.True(MakeMatch());
		Assert.True(TotalSouls() >= 3);
		// After the match the board is back to "idle", and the last cell's object exists again.
		Assert.Equal("idle", Board.triggerAnim);
		Assert.NotNull(GameObject.Find("block_" + (MainBoard.COLS - 1) + "_" + (MainBoard.ROWS - 1)));
		Assert.Empty(errors);
	}

	[Fact]
	public void SkillsSetBlockStatusesThatHealingClearsAndPoisonSpreads()
	{
		StartBattle("GameArea", 8);
		// EXHAUSTED with a count of 3 must freeze exactly 3 cells across the grid; HEALING then
		// sets every cell's status back to 0.
		Board.PrepareStatusBlock((int)MonsterBasicAttack.EXHAUSTED, Vector3.zero, 3);
		Run(0.5f);
		int frozen = 0;
		for (int c = 0; c < MainBoard.COLS; c++)
			for (int r = 0; r < MainBoard.ROWS; r++)
				if (Status(c, r) == MainBoard.FROZEN)
					frozen++;
		Assert.Equal(3, frozen);

		Board.PrepareStatusBlock((int)MonsterBasicAttack.HEALING, Vector3.zero, 3);
		Run(0.5f);
		for (int c = 0; c < MainBoard.COLS; c++)
			for (int r = 0; r < MainBoard.ROWS; r++)
				Assert.Equal(0, Status(c, r));

		// One cell at (3, 3) is poisoned; after 5.5 s at least one poisoned cell must remain.
		Board.CreateBlockStatus(3, 3, MainBoard.POISONED);
		Run(5.5f);
		int poisoned = 0;
		for (int c = 0; c < MainBoard.COLS; c++)
			for (int r = 0; r < MainBoard.ROWS; r++)
				if (Status(c, r) == MainBoard.POISONED)
					poisoned++;
		Assert.True(poisoned >= 1);
	}

	[Fact]
	public void ItemBlocksDroppedToTheBottomLiftTheEnemysInvincibility()
	{
		StartBattle("GameArea", 19); // "Drop All Item Blocks. Destroy Enemy Totem."
		// Stage 19 starts with 3 item blocks and an invincible totem.
		Assert.Equal(3, Board.CountBlocks(MainBoard.ITEM));
		Assert.True(EnemyTotem.isInvincible);
		for (int i = 0; i < 30 && Board.CountBlocks(MainBoard.ITEM) > 0; i++) {
			// In each round, an item at row 1 above a non-item row-0 cell has that row-0 cell
			// destroyed. Then each column with an item higher up has its row-0 cell destroyed
			// once, since break stops at the first such row. This runs for at most 30 rounds of
			// 0.5 s.
			for (int c = 0; c < MainBoard.COLS; c++)
				if (Board.arrayGame[c, 0] != MainBoard.ITEM && Board.arrayGame[c, 1] == MainBoard.ITEM)
					Board.DestroyedBlock(c, 0);
			for (int c = 0; c < MainBoard.COLS; c++)
				for (int r = 1; r < MainBoard.ROWS; r++)
					if (Board.arrayGame[c, r] == MainBoard.ITEM && Board.arrayGame[c, 0] != MainBoard.ITEM) {
						Board.DestroyedBlock(c, 0);
						break;
					}
			Run(0.5f);
		}
		Assert.Equal(0, Board.CountBlocks(MainBoard.ITEM));
		Assert.False(EnemyTotem.isInvincible);
		Assert.Contains("messageText: ENEMY INVINCIBILITY WEARS DOWN!", texts);
	}

	[Fact]
	public void RefreshReloadsTheBlocksOnceForHalfTheShamansLife()
	{
		StartBattle("GameArea", 8);
		// Refresh must change the grid and leave half of stat_hp as life, e.g. 500 of 1000, then
		// disable its button.
		int[,] before = (int[,])Board.arrayGame.Clone();
		Assert.True(BattleScreen.Instance.ButtonRefresh.interactable);
		BattleScreen.Instance.RefreshButtonListener();
		Run(1f);
		Assert.NotEqual(before, Board.arrayGame);
		Assert.Equal(PlayerData.stat_hp / 2, BattlePlay.Instance.GetShamanPlayerLifes());
		Assert.False(BattleScreen.Instance.ButtonRefresh.interactable);

		// a heal cast while a hit waits on the shaman: each is counted as itself
		int life = BattlePlay.Instance.GetShamanPlayerLifes();
		// Spell block 15 is cast and 50 damage applied before the heal lands. Life must then be 90
		// to 110 above life - 50, so both the heal and the hit count.
		Board.CreateSpellBlock(15);
		Tap(MainBoard.COLS / 2, MainBoard.ROWS / 2);
		BattlePlay.Instance.DamageShamanPlayer(50);
		Run(1.5f);
		Assert.InRange(BattlePlay.Instance.GetShamanPlayerLifes() - (life - 50), 90, 110); // heals vary by 10%
	}
}
