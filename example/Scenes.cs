using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

// The host's scene table: what each scene of the game holds, since the Unity scenes themselves are not here.
public static class Scenes
{
	public static void Register()
	{
		Engine.scenes = new Dictionary<string, SceneSpec> {
			// singletons reached by Instance live where the game first needs them and survive scene loads (DontDestroyOnLoad)
			{ "SplashScreen", new SceneSpec { roots = new Type[] { typeof(SplashScreen) } } },
			{ "TitleScreen", new SceneSpec { roots = new Type[] { typeof(TitleScreen) } } },
			{ "OpeningScene", new SceneSpec { roots = new Type[] { typeof(OpeningMovieScene) } } },
			{ "SaveCacheObjects", new SceneSpec { roots = new Type[] { typeof(LoadCacheResourcesScreen) } } },
			{ "MainScreen", new SceneSpec { roots = new Type[] { typeof(MainScreen) } } },
			{ "MainScreenTutorial", new SceneSpec { roots = new Type[] { typeof(MainScreenForTutorial) } } },
			{ "SummonMonsterScreen", new SceneSpec { roots = new Type[] { typeof(SummonMonsterScreen) } } },
			{ "LoadingBattleScreen", new SceneSpec { roots = new Type[] { typeof(LoadingBattleScreen) } } },
			{ "GameArea", new SceneSpec { roots = new Type[] { typeof(BattleScreen), typeof(BattlePlay) } } },
			{ "GameArea2", new SceneSpec { roots = new Type[] { typeof(BattleScreen), typeof(BattlePlayPvP) } } },
			{ "GameAreaTutorial", new SceneSpec { roots = new Type[] { typeof(BattleScreen), typeof(BattlePlay) } } },
		};

		// "OwnerType.field" -> the component that field's placeholder carries (where the code reaches it under a base type)
		Engine.fieldCarries = new Dictionary<string, Type> {
			{ "TitleScreen.messagePopup", typeof(MessagePopup) },
			{ "TitleScreen.tutorialConfirmPopup", typeof(TutorialConfirmationPopup) },
			{ "TitleScreen.loginPopup", typeof(LoginPopup) },
			{ "TitleScreen.messageQuitPopup", typeof(MessageQuitPopup) },
			{ "TitleScreen.popupImportSaveData", typeof(ImportTransferCodePopup) },
		};

		// "OwnerType.field" -> length of that array of placeholders (where a job indexes it)
		Engine.arrayLengths = new Dictionary<string, int> {
		};
	}
}
