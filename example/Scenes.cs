using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

// The host's scene table: what each scene of the game holds, since the Unity scenes themselves are not here.
public static class Scenes
{
	/// <summary>
	/// Each table is a new Dictionary, so calling Register again replaces what Engine held instead
	/// of merging with it. The initializers add through Add, so a key written twice throws
	/// ArgumentException when Register runs. Keys are plain text, so a renamed type or field needs
	/// its key renamed here too.
	/// </summary>
	public static void Register()
	{
		// The roots are the component types each scene starts with. "GameArea2" is also the name
		// BattleSceneData.Awake tests, and all three battle scenes list BattleSceneData so that
		// Awake runs in each. In arrayLengths a length must reach past the highest index the code
		// uses on that array, or indexing it throws IndexOutOfRangeException.
		Engine.scenes = new Dictionary<string, SceneSpec> {
			// singletons reached by Instance live where the game first needs them and survive scene loads (DontDestroyOnLoad)
			{ "SplashScreen", new SceneSpec { roots = new Type[] { typeof(SFXObject), typeof(BGMMusic), typeof(SplashScreen) } } },
			{ "TitleScreen", new SceneSpec { roots = new Type[] { typeof(ShamanServiceConnector), typeof(TitleScreen) } } },
			{ "OpeningScene", new SceneSpec { roots = new Type[] { typeof(OpeningMovieScene) } } },
			{ "SaveCacheObjects", new SceneSpec { roots = new Type[] { typeof(CacheObject), typeof(LoadCacheResourcesScreen) } } },
			{ "MainScreen", new SceneSpec { roots = new Type[] { typeof(MainScreen), typeof(RealPurchaseManager), typeof(ConnectMaster), typeof(GameNetwork) } } },
			{ "MainScreenTutorial", new SceneSpec { roots = new Type[] { typeof(MainScreenForTutorial) } } },
			{ "SummonMonsterScreen", new SceneSpec { roots = new Type[] { typeof(SummonMonsterScreen), typeof(SummonSceneAnimation) } } },
			{ "LoadingBattleScreen", new SceneSpec { roots = new Type[] { typeof(LoadingBattleScreen) } } },
			{ "GameArea", new SceneSpec { roots = new Type[] { typeof(BattleScreen), typeof(BattlePlay), typeof(StageCreator), typeof(MainBoard), typeof(BattleSceneData) } } },
			{ "GameArea2", new SceneSpec { roots = new Type[] { typeof(BattleScreen), typeof(BattlePlayPvP), typeof(StageCreator), typeof(MainBoard), typeof(BattleSceneData), typeof(MessageConnectionPvP) } } },
			{ "GameAreaTutorial", new SceneSpec { roots = new Type[] { typeof(BattleScreen), typeof(BattlePlay), typeof(StageCreator), typeof(MainBoard), typeof(TutorialPlay), typeof(BattleSceneData) } } },
		};

		// "OwnerType.field" -> the component that field's placeholder carries (where the code reaches it under a base type)
		Engine.fieldCarries = new Dictionary<string, Type> {
			{ "TitleScreen.messagePopup", typeof(MessagePopup) },
			{ "TitleScreen.tutorialConfirmPopup", typeof(TutorialConfirmationPopup) },
			{ "TitleScreen.loginPopup", typeof(LoginPopup) },
			{ "TitleScreen.messageQuitPopup", typeof(MessageQuitPopup) },
			{ "TitleScreen.popupImportSaveData", typeof(ImportTransferCodePopup) },
			// menus (MainScreen's popups, reached as PopupScreen by TurnOffAllWindow; the summon scene's)
			{ "MainScreen.monsterStatusPopup", typeof(MonsterStatusPopup) },
			{ "MainScreen.monsterUpdatePopup", typeof(MonsterUpdatePopup) },
			{ "MainScreen.pvpMenuPopup", typeof(PvPMenuScreen) },
			{ "MainScreen.chatPopup", typeof(ChatPopup) },
			{ "MainScreen.popupConfirmSell", typeof(ConfirmSellPopup) },
			{ "MainScreen.popupConfirmFuse", typeof(ConfirmFusePopup) },
			{ "MainScreen.popupConfirmPay", typeof(ConfirmPayPopup) },
			{ "MainScreen.popupMessageMore", typeof(MoreThingPopup) },
			{ "MainScreen.popupMessageReward", typeof(RewardPopup) },
			{ "MainScreen.popupMessage", typeof(MessagePopup) },
			{ "MainScreen.popupConnecting", typeof(ConnectingPopup) },
			{ "MainScreen.popupMessageChallenge", typeof(ChallengePopup) },
			{ "MainScreen.popupWebView", typeof(PopUpWebView) },
			{ "MainScreen.PopupMonsterStatusScreen", typeof(PopupMonsterStatusOnly) },
			{ "MainScreen.popupTransferCode", typeof(ExportTransferCodePopup) },
			{ "SummonMonsterScreen.MonsterStatusScreen", typeof(NewSummonPopup) },
			// the cameras that show the team and the fusion (their own, not the scene's main camera)
			{ "MissionScreen.teamCamera", typeof(TeamShow) },
			{ "BriefingScreen.teamCamera", typeof(TeamShow) },
			{ "MonsterUpgradeScreen.fusionCamera", typeof(FusionShow) },
			// battle (windows the battle switches on as GameObjects)
			{ "BattleScreen.pauseScreen", typeof(PausePopUp) },
		};

		// "OwnerType.field" -> length of that array of placeholders (where the code indexes it)
		Engine.arrayLengths = new Dictionary<string, int> {
			// menus
			{ "MainScreen.lifes", 5 },
			{ "TeamShow.monsters", 4 },
			{ "EditTeamScreen.PanelAllMonster", 4 },
			{ "EditTeamScreen.ButtonAllMonster", 4 },
			{ "MonsterUpgradeScreen.PanelAllMonster", 4 },
			{ "MonsterUpgradeScreen.ButtonAllMonster", 4 },
			{ "MissionScreen.PanelAllMonster", 4 },
			{ "MissionScreen.displays", 5 },
			{ "MonsterBookScreen.displaysStarOne", 16 },
			{ "MonsterBookScreen.displaysStarTwo", 14 },
			{ "MonsterBookScreen.displaysStarThree", 14 },
			{ "MonsterBookScreen.displaysStarFour", 12 },
			{ "MonsterBookScreen.displaysStarFive", 7 },
			{ "MonsterBookScreen.displaysStarSix", 5 },
			{ "MonsterStatusPopup.stars", 6 },
			{ "MonsterStatusPopup.bars", 12 },
			{ "MonsterStatusPopup.barsImage", 6 },
			{ "PanelMonster.starsMonster", 6 },
			{ "ButtonPickupMonster.stars", 6 },
			{ "DisplayPickupMonster.stars", 6 },
			{ "CharacterUpgradeScreen.fireUpgradeBar", 5 },
			{ "CharacterUpgradeScreen.blizzardUpgradeBar", 5 },
			{ "CharacterUpgradeScreen.thunderUpgradeBar", 5 },
			{ "CharacterUpgradeScreen.vineUpgradeBar", 5 },
			{ "CharacterUpgradeScreen.healUpgradeBar", 5 },
			{ "CharacterUpgradeScreen.blackholeUpgradeBar", 5 },
			{ "RewardPopup.RewardSprites", 10 },
			{ "StageListPanel.bgImages", 3 },
			// battle
			{ "StageCreator.summonButtons", 4 },
			{ "ButtonSummon.stars", 6 },
			{ "MonsterDisplay.stars", 5 },
			{ "MonsterDisplay.souls", 6 },
			{ "BattlePlay.gameEffect", 9 },
			{ "BattlePlay.sounds", 10 },
			{ "StorylineController.faces", 18 },
			{ "MainScreenForTutorial.valaSprites", 7 },
			{ "CoinButton.cStars", 3 },
			{ "MainScreen.fires", 67 },
			{ "Monsters.rewardGame", 3 },
			{ "NumberCreator.white", 10 },
			// online
			{ "PanelMail.bonusSprites", 4 },
		};

		// "OwnerType.name" -> the path under its owner where the scene places that field's object (or, where the owner has no such field, a blank one)
		Engine.places = new Dictionary<string, string> {
			// the shop window's second child holds its back button (ShopMonsterScreen.setBackBtnoff)
			{ "ShopMonsterScreen.background", "" },
			{ "ShopMonsterScreen.backButton", "header" },
			// Vala's panel, which the main-screen tutorial hides and shows as vala's parent
			{ "MainScreenForTutorial.vala", "valaPanel" },
			{ "MainScreenForTutorial.valaBuble", "valaPanel" },
			{ "MainScreenForTutorial.valaText", "valaPanel/valaBuble" },
		};
	}
}

// What the battle scenes' objects hold in Unity's scene file: the briefing window (PvP's is PvPMissionPopup), the battle camera's
// name (Monsters finds it) and the two totems, named as the game's code reads them, which strike what comes near.
public class BattleSceneData : MonoBehaviour
{
	void Awake()
	{
		// Only the non-PvP battle scenes give the briefing window a ScreenMission; this name must
		// match the scene key in Scenes.Register.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GameArea2")
			BattleScreen.Instance.missionScreen.AddComponent<ScreenMission>();
		// The renames and the totem setup below need a BattlePlay in the scene, since nothing here
		// checks for null.
		BattlePlay battle = FindObjectOfType<BattlePlay>();
		// These names are set in Awake, before any Start in the scene runs, so code that looks the
		// objects up by name in Start finds them.
		battle.cameraBattle.name = "BattleCamera";
		battle.shamanPlayer.name = "PlayerT";
		battle.shamanEnemy.name = "EnemyT";
		foreach (GameObject shaman in new GameObject[] { battle.shamanPlayer, battle.shamanEnemy }) {
			// Each shaman must carry a Monster.Monsters component; otherwise GetComponent gives
			// null and the next line throws.
			Monster.Monsters totem = shaman.GetComponent<Monster.Monsters>();
			totem.thisIsTotem = true;
			totem.range = 1;
			totem.attackSpeed = 3;
			// This is true only for the enemy's totem, so the player's totem fights on the
			// player's side.
			totem.enemyMonster = shaman == battle.shamanEnemy;
		}
	}
}

// The summon scene's animation: when the summoning circle has turned, its animation event shows the new monster.
public class SummonSceneAnimation : MonoBehaviour
{
	void Start()
	{
		// Invoke finds SummonEnd by its name string, so renaming the method is not caught by the
		// compiler. It fires 2 seconds after Start, on scaled game time.
		Invoke("SummonEnd", 2f);
	}

	void SummonEnd()
	{
		// SummonMonsterScreen is a root of the same scene, so its Instance is expected to be set
		// by now.
		SummonMonsterScreen.Instance.ShowMonsterStatusScreen();
	}
}
