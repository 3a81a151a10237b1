/*
 * Drives the main screen the way its buttons would. Each test resets the engine and player data in
 * the constructor, loads the MainScreen scene through Start, and calls a window's listener. It
 * then advances frames with Run and checks PlayerData, the active scene, or the texts of popups
 * found with Find. Run also fails the test when any logged line contains "Exception", so every
 * step also checks that the screens ran without throwing. PlayerData, StageData and the App
 * instance are shared static state, so the constructor sets each flag the tests depend on.
 */
using System.Collections.Generic;
using Common;
using Dictionary;
using RenleLia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The main screen's windows, each used through the screens' own listeners, as the scene's buttons call them.
public class MenuTests
{
	/// <summary>
	/// Every line the engine logs during a test, collected through Engine.log so Run can scan it.
	/// </summary>
	List<string> logs = new List<string>();

	/// <summary>
	/// xUnit runs this before each test on a new instance. It registers the scenes, clears the
	/// engine and player data, and fixes the App switches (offline, tutorials done, no Halloween,
	/// sound and music on) and the stage type, so each test starts from the same settings.
	/// </summary>
	public MenuTests()
	{
		Scenes.Register();
		Engine.Reset();
		Engine.log = line => logs.Add(line);
		PlayerData.Reset();
		PlayerData.hasShownMessageBuyGem = true;
		App app = App.GetInstance();
		app.isOffline = true;
		app.tutorialEnd = app.tutorialUpgradeEnd = true;
		app.isHalloween = false;
		app.useSound = app.useMusic = true;
		StageData.statusStageType = StageData.NORMAL_STAGE;
	}

	// the main screen as the loading scene leaves it: the kept singletons, then the scene
	MainScreen Start()
	{
		// The three objects are created before the scene loads, as a loading scene would leave
		// them, so they exist when MainScreen starts. The second of frames that follows lets the
		// scene start before MainScreen.Instance is read.
		new GameObject("SFXObject").AddComponent<SFXObject>();
		new GameObject("BGMMusic").AddComponent<BGMMusic>();
		new GameObject("CacheObject").AddComponent<CacheObject>();
		SceneManager.LoadScene("MainScreen");
		Run(1f);
		return MainScreen.Instance;
	}

	void Run(float seconds)
	{
		// Steps in fixed 0.05 s frames, so Run(1f) is about twenty frames; the float sum can land
		// one frame either side of an exact count.
		for (float t = 0; t < seconds; t += 0.05f)
			Engine.Frame(0.05f);
		// Any logged line mentioning an exception fails the test, even when the screens kept
		// going.
		Assert.DoesNotContain(logs, l => l.Contains("Exception"));
	}

	static T Find<T>() where T : Object
	{
		// FindObjectOfType returns only active objects, so a popup that has been closed is not
		// found; StatusFollowsTheTeamSlotRules keeps its own reference for that reason.
		return Object.FindObjectOfType<T>();
	}

	[Fact]
	public void SummonFreeThenWithGemsThenTooFewGems()
	{
		// Shop item 1 is the free summon: the scene moves to SummonMonsterScreen, and after OK the
		// summoned monster joins the starter, giving two.
		Start().ButtonShopListener();
		Run(0.5f);
		Find<ShopMonsterScreen>().buttonShopListener(1);
		Run(3f);
		Assert.Equal("SummonMonsterScreen", SceneManager.GetActiveScene().name);
		Assert.NotEqual("", Find<NewSummonPopup>().nameMonster.text);
		Find<NewSummonPopup>().OkButtonListener();
		Run(1f);
		Assert.Equal(2, PlayerData.TotalMonsterInInventory());
		Assert.False(Utils.CanFreeSummon());

		// Item 2 goes through ConfirmPayPopup and spends gems; the gem balance is expected to end
		// at zero with a third monster owned.
		Find<ShopMonsterScreen>().buttonShopListener(2);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Run(3f);
		Find<NewSummonPopup>().OkButtonListener();
		Run(1f);
		Assert.Equal(0, PlayerData.stat_gem);
		Assert.Equal(3, PlayerData.TotalMonsterInInventory());

		// With no gems left, item 3 is refused at confirmation: MoreThingPopup offers the shop and
		// the scene stays MainScreen.
		Find<ShopMonsterScreen>().buttonShopListener(3);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Assert.Equal("You need more Gem.\nGo to shop now?", Find<MoreThingPopup>().commentText.text);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);

		// the basic summon's top roll gives a five-star monster
		System.Reflection.MethodInfo basic = typeof(SummonMonsterScreen).GetMethod("RandomizeForBasic",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		// RandomizeForBasic is private, so it is called through reflection on a fresh component.
		// Up to 3000 draws are taken, stopping at the first five-star result, and the test fails
		// if none appears.
		SummonMonsterScreen summon = new GameObject("summon").AddComponent<SummonMonsterScreen>();
		bool fiveStar = false;
		for (int i = 0; i < 3000 && !fiveStar; i++)
			fiveStar = Utils.GetStarNumberOfMonster((int)basic.Invoke(summon, null)) == 5;
		Assert.True(fiveStar);
	}

	[Fact]
	public void SummonIntoAFullInventoryBuysMoreSpace()
	{
		// GetNewMonster returns false once no slot is free, so this loop fills the whole inventory
		// with monster 28.
		while (PlayerData.GetNewMonster(28)) { }
		PlayerData.stat_gem = 10;
		Start().ButtonShopListener();
		Run(0.5f);
		Find<ShopMonsterScreen>().buttonShopListener(2);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Run(3f);
		Find<NewSummonPopup>().OkButtonListener();
		Run(1f);
		// A summon into a full inventory brings up MoreInventoryPopup. Confirming buys five slots,
		// and the gems fall from 10 to 4 over the summon and the space together.
		Find<MoreInventoryPopup>().confirmButtonListener();
		Assert.Equal(4, PlayerData.stat_gem);
		Assert.Equal(PlayerData.START_INVENTORY + 5, PlayerData.inventory.Length);

		Find<RewardPopup>().confirmButtonListener();
		Run(1f);
		Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
		// The filled inventory plus the summoned monster gives START_INVENTORY + 1, the new one
		// sitting in the bought space.
		Assert.Equal(PlayerData.START_INVENTORY + 1, PlayerData.TotalMonsterInInventory());
	}

	[Fact]
	public void EditTeamPutsInAndTakesOut()
	{
		PlayerData.GetNewMonster(5);
		MainScreen main = Start();
		main.ButtonTeamListener();
		Run(0.5f);
		EditTeamScreen team = Find<EditTeamScreen>();
		// The starter plus monster 5, shown against a total of 20.
		Assert.Equal("2/20", team.totalText.text);

		// Button 1 is inventory slot 1, where GetNewMonster put monster 5; selecting it fills team
		// slot 1, as slot 0 already holds the starter.
		team.MonsterButtonListener(1);
		Find<MonsterStatusPopup>().selectButtonListener();
		Run(0.5f);
		Assert.Equal(new int[] { 2, 5, 0, 0 }, PlayerData.playerTeam);
		Assert.True(GameObject.Find("Display_1").GetComponent<ButtonPickupMonster>().teamMark.activeSelf);

		// Unselecting the starter sets team slot 0 to 0 and leaves monster 5 in slot 1; the edit
		// screen then hides panel 0.
		team.MonsterButtonListener(0);
		Find<MonsterStatusPopup>().unselectButtonListener();
		Run(0.5f);
		Assert.Equal(new int[] { 0, 5, 0, 0 }, PlayerData.playerTeam);
		Assert.False(team.PanelAllMonster[0].activeSelf);

		// The mission screen lists the team by slot, so panel 1 carries monster 5's name.
		main.ButtonStartListener();
		Run(1f);
		Assert.Equal("Pocong", Find<MissionScreen>().PanelAllMonster[1].GetComponent<PanelMonster>().nameMonster.text);
	}

	[Fact]
	public void StatusFollowsTheTeamSlotRules()
	{
		// Monsters 3 to 6 land in inventory slots 1 to 4; slots 1 to 3 then join the starter,
		// filling all four team slots.
		for (int i = 0; i < 4; i++)
			PlayerData.GetNewMonster(3 + i);
		for (int i = 1; i < 4; i++)
			PlayerData.ChangeTeamMonster(i);
		Start().ButtonTeamListener();
		Run(0.5f);
		// Taken from MainScreen's reference rather than Find, since after closeButtonListener the
		// popup is inactive and Find would no longer return it.
		MonsterStatusPopup status = MainScreen.Instance.monsterStatusPopup.GetComponent<MonsterStatusPopup>();

		// Slot 4 holds the one monster left out of the team.
		Find<EditTeamScreen>().MonsterButtonListener(4);
		Assert.False(status.SelectButton.interactable); // the team is full
		Assert.True(status.SellButton.interactable);
		status.closeButtonListener();

		Find<EditTeamScreen>().MonsterButtonListener(0);
		Assert.True(status.UnSelectButton.activeSelf);
		Assert.False(status.SellButton.interactable); // a team member is not for sale
	}

	[Fact]
	public void FusionSpendsGoldAndGivesXP()
	{
		// Three more monsters of kind 2, the starter's kind, go into slots 1 to 3, while the
		// starter in slot 0 is the base.
		for (int i = 0; i < 3; i++)
			PlayerData.GetNewMonster(2);
		Start().ButtonTeamListener();
		Run(0.5f);
		Find<EditTeamScreen>().MonsterButtonListener(0);
		Find<MonsterStatusPopup>().fuseButtonListener();
		Run(0.5f);

		// one-star monster: 50, 80, 110 gold for one to three materials
		MonsterUpgradeScreen upgrade = Find<MonsterUpgradeScreen>();
		string[] prices = { "50", "80", "110" };
		// Each extra material adds 30 gold to the shown price.
		for (int i = 1; i <= 3; i++) {
			upgrade.ClickMaterial(i);
			Assert.Equal(prices[i - 1], upgrade.priceText.text);
		}
		upgrade.NotifFuse();
		Find<ConfirmFusePopup>().confirmButtonListener();
		// Seven seconds of frames let the fusion finish before the result popup is read.
		Run(7f);

		// three of its own kind: a great success, (100 + level x star) x 3 each = 909 XP, from level 1 to 4 with 306 left
		Assert.Equal("GREAT SUCCESS!!!", Find<MonsterUpdatePopup>().successText.text);
		// The 1000 starting gold less the 110 price.
		Assert.Equal(890, PlayerData.stat_money);
		Assert.Equal(4, PlayerData.lv_inventory[0]);
		Assert.Equal(306, PlayerData.xp_inventory[0]);
		Assert.Equal(1, PlayerData.TotalMonsterInInventory());
		Assert.Equal(0, PlayerData.TotalMonsterInFusionMaterial());
	}

	[Fact]
	public void SellingAMonsterGivesGold()
	{
		PlayerData.GetNewMonster(5);
		PlayerData.lv_inventory[1] = 5;
		// Sale price is star × 50 + level × 2, with the level set directly to 5; a three-star
		// monster at level 5 would give 150 + 10 = 160.
		int price = Utils.GetStarNumberOfMonster(5) * 50 + 5 * 2;
		Start().ButtonTeamListener();
		Run(0.5f);
		Find<EditTeamScreen>().MonsterButtonListener(1);
		Find<MonsterStatusPopup>().sellButtonListener();
		Find<ConfirmSellPopup>().sellButtonListener();

		// A new player starts with 1000 gold, so the balance is that plus the price.
		Assert.Equal(1000 + price, PlayerData.stat_money);
		Assert.Equal(1, PlayerData.TotalMonsterInInventory());
		Assert.Equal("You got " + price + " golds", Find<RewardPopup>().commentText.text);
	}

	[Fact]
	public void MonsterBookShowsSeenAndUnseenByStar()
	{
		Start().GoToMonsterBook();
		Run(0.5f);
		MonsterBookScreen book = Find<MonsterBookScreen>();
		// Unseen monsters read "???" and show a black face, while display 3 of the one-star row
		// reads Goblin.
		Assert.Equal("???", book.displaysStarOne[0].GetComponent<DisplayPickupMonster>().nameText.text);
		Assert.Equal("Goblin", book.displaysStarOne[3].GetComponent<DisplayPickupMonster>().nameText.text);
		Assert.Equal(Color.black, book.displaysStarSix[0].GetComponent<DisplayPickupMonster>().faceImage.color);

		// The listener's argument runs one above the array index: ShowDisplayMonsterStar1(4) opens
		// display 3's Goblin.
		book.ShowDisplayMonsterStar1(4);
		Assert.Equal("Goblin", Find<PopupMonsterStatusOnly>().nameMonster.text);
	}

	[Fact]
	public void SpellUpgradeSpendsGoldUpToTheTopLevel()
	{
		Start().ButtonUpgradeListener();
		Run(0.5f);
		CharacterUpgradeScreen spells = Find<CharacterUpgradeScreen>();
		spells.upgradeButtonListener(Utils.UPGRADE_FIRE);
		Find<ConfirmPayPopup>().confirmButtonListener();
		// One fire upgrade costs 100 of the starting 1000 gold and raises the level from 1 to 2.
		Assert.Equal(900, PlayerData.stat_money);
		Assert.Equal(2, PlayerData.stat_lv_fire);
		Assert.Equal(100, PlayerData.stat_damage_fire);
		Assert.Equal("'Meteor' upgraded to level 2", Find<RewardPopup>().commentText.text);

		// Set directly to the top level. Once the reward popup closes and frames run, the screen
		// shows blizzardMax, and a further upgrade changes neither the level nor the gold.
		PlayerData.stat_lv_blizzard = 5;
		Find<RewardPopup>().confirmButtonListener();
		Run(0.5f);
		Assert.True(spells.blizzardMax.activeSelf);
		spells.upgradeButtonListener(Utils.UPGRADE_BLIZZARD);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Assert.Equal(5, PlayerData.stat_lv_blizzard);
		Assert.Equal(900, PlayerData.stat_money);
	}

	[Fact]
	public void GoldAndLifeShopsSpendGems()
	{
		// With 15 gems, gold pack 1 costs 10 and adds 6000 to the starting 1000. Pack 6 costs more
		// than the 5 left, and life pack 1 takes the last 5 for five lives above MAX_LIFE.
		PlayerData.stat_gem = 15;
		MainScreen main = Start();
		main.ButtonShopGoldListener();
		Find<ShopGoldScreen>().buttonShopListener(1);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Assert.Equal(5, PlayerData.stat_gem);
		Assert.Equal(7000, PlayerData.stat_money);

		Find<RewardPopup>().confirmButtonListener();
		Find<ShopGoldScreen>().buttonShopListener(6);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Assert.Equal("You need more Gem.\nGo to shop now?", Find<MoreThingPopup>().commentText.text);
		Assert.Equal(7000, PlayerData.stat_money);

		main.ButtonShopLifeListener();
		Find<ShopLifeScreen>().buttonShopListener(1);
		Find<ConfirmPayPopup>().confirmButtonListener();
		Assert.Equal(0, PlayerData.stat_gem);
		Assert.Equal(PlayerData.MAX_LIFE + 5, PlayerData.GetTotalLife());
	}

	[Fact]
	public void SoundAndMusicSwitchesAreKeptAfterRestart()
	{
		MainScreen main = Start();
		main.ButtonSettingListener();
		main.ButtonSettingListener(); // tapped again while open: closing still goes back to the map
		main.CloseSettingWindow();
		Assert.True(main.map.activeSelf);
		main.ButtonSettingListener();
		SettingScreen setting = Find<SettingScreen>();
		// Both switches turned off: the music stops and the screen swaps in its sound-on button.
		setting.SoundButtonListener();
		setting.MusicButtonListener();
		Assert.False(BGMMusic.Instance.isPlaying);
		Assert.True(setting.soundOnButton.activeSelf);

		App app = App.GetInstance();
		app.useSound = app.useMusic = true; // a restart: the title screen reads the switches back
		// LoadPref reads back the switches stored by the listeners, overriding the true values
		// just set.
		SaveSetting.LoadPref();
		Assert.False(app.useSound);
		Assert.False(app.useMusic);
		// Toggled again so both switches end on.
		setting.SoundButtonListener();
		setting.MusicButtonListener();
	}

	[Fact]
	public void MissionWindowShowsItsModesAndAPickedHelperGoesAlong()
	{
		// Stage 1 is marked cleared before the scene loads so the mission window enables hard
		// mode; it is put back right after, since StageData is static and later tests read it.
		StageData.starStage[0] = 1;
		MainScreen main = Start();
		main.ButtonLevelListener(1);
		Run(1f);
		MissionScreen mission = Find<MissionScreen>();
		StageData.starStage[0] = 0;
		Assert.Equal("Stage 1", mission.stageTitle.text);
		Assert.Equal(StageDict.stages[0].Desc, mission.stageDesc.text);
		Assert.Equal("Destroy Enemy Totem.", mission.objectiveText.text);
		Assert.True(mission.hardButton.interactable);
		Assert.False(mission.challengeButton.interactable);
		// Display 0 shows the stage's first bonus monster by name.
		int bonus = StageDict.stages[0].bonusMonster1;
		Assert.Equal(MonsterDict.MonsterName[bonus], mission.displays[0].GetComponent<DisplayPickupMonster>().nameText.text);

		// online, the service's helpers are offered; the one picked goes along and a life is spent
		App.GetInstance().isOffline = false;
		mission.BattleButtonListener();
		UserRelationResult helper = new UserRelationResult { UserDataId = 7, username = "rama", level = 12,
			monsterUsed = "[0,-1,-1,-1]", inventoryMonster = "[3]", inventoryLevel = "[4]" };
		FriendScreen.Instance.SetFriendDisplays(new UserRelationResult[] { helper });
		FriendCheckPanel panel = Find<FriendCheckPanel>();
		Assert.Equal("rama", panel.nameText.text);
		panel.PanelButtonListener();
		Assert.Same(helper, App.GetInstance().curFriend);
		Assert.True(panel.toogleObject.activeSelf);
		// Picking the helper spent one life from a full MAX_LIFE.
		Assert.Equal(PlayerData.MAX_LIFE - 1, PlayerData.stat_life);

		// a helper with fewer than four monsters in use: the rest of the slots stay empty
		helper.monsterUsed = "[0]";
		// GetUserMonsters maps each index in monsterUsed into inventoryMonster: index 0 gives 3,
		// and slots without an index read -1.
		helper.GetUserMonsters();
		Assert.Equal(new[] { 3, -1, -1, -1 }, helper.monsterUseType);
	}

	[Fact]
	public void HalloweenEventListsItsStagesInItsSeason()
	{
		App.GetInstance().isHalloween = true; // as the title screen sets it on a date of the event
		MainScreen main = Start();
		// With isHalloween set, the main screen shows its event button, and the list's first panel
		// names the first Halloween stage.
		Assert.True(main.ButtonEvent.activeSelf);
		main.ButtonEventClick();
		StageListPanel first = Find<StageListPanel>();
		Assert.Equal(StageDict.HalloweenStages[0].Desc, first.nameText.text);

		first.EnterBattleEventListener();
		Run(1f);
		// Entering from the list switches the stage type, so the mission window reads stage 1 from
		// HalloweenStages rather than the normal stages.
		Assert.Equal(StageData.HALLOWEEN_EVENT_STAGE, StageData.statusStageType);
		Assert.Equal("Stage 1", Find<MissionScreen>().stageTitle.text);
		Assert.Equal(StageDict.HalloweenStages[0].Desc, Find<MissionScreen>().stageDesc.text);
	}

	[Fact]
	public void CommunityMenuOpensItsLinksAndFriends()
	{
		MainScreen main = Start();
		main.ButtonCommunityListener();
		CommunityScreen community = Find<CommunityScreen>();
		community.announceButtonListener();
		// The announcement opens in the web view popup, and a log line names the page it loads.
		Assert.True(main.popupWebView.gameObject.activeSelf);
		Assert.Contains(logs, l => l.Contains("Announcement.html"));
		main.CloseWebView();
		Assert.False(main.popupWebView.gameObject.activeSelf);

		community.guildButtonListener();
		// The guild button only shows a message popup.
		Assert.Equal("We are sorry. this feature is not ready yet.", Find<MessagePopup>().commentText.text);

		community.friendButtonListener();
		RelationDataInput friend = new RelationDataInput { friendUserName = "sinta", friendUserLevel = 9,
			monsterUsed = "[0,-1,-1,-1]", inventoryMonster = "[5]", totalDayPassedFromLastRequest = 0 };
		FriendListScreen.Instance.SetFriendDisplays(new RelationDataInput[] { friend });
		FriendListPanel panel = Find<FriendListPanel>();
		Assert.Equal("sinta", panel.nameText.text);
		Assert.False(panel.askButton.interactable); // asked today already
		friend.monsterUsed = "[0]";
		// As with helpers, a one-entry monsterUsed leaves slots 1 to 3 at -1.
		friend.GetUserMonsters();
		Assert.Equal(new[] { 5, -1, -1, -1 }, friend.monsterUseType);
	}
}
