/*
 * A single shared instance is created on the first GetInstance call, without locking. It holds the
 * battle and puzzle references, the current user, save and friend data, online and tutorial state,
 * and the sound and music switches.
 */
using System;
using RenleLia;

namespace Common
{
	// what the running game keeps between scenes
	public class App
	{
		private static App instance = null;
		public static App GetInstance()
		{
			if (instance == null)
				instance = new App();
			return instance;
		}

		public BattlePlay battle;
		public MainBoard puzzle;

		public UserDataInput curUser;
		public SaveDataInput curSave;
		public UserRelationResult curFriend;

		public bool hasSaved;
		public bool isHalloween;
		public bool isOffline;
		public bool useLocal;
		public bool useCloud;
		public DateTime saveDataLastSaved = DateTime.MinValue;

		public string nextSceneAfterLoading = "MainScreen";
		public bool tutorialEnd = true;
		public bool tutorialUpgradeEnd = true;
		public int stepTutorialUpgrade;

		public bool useSound = true;
		public bool useMusic = true;
		public string pVersion = Utils.VERSION;

		public DateTime cServerTime
		{
			// This is simply the local clock in UTC; it is not fetched from a server.
			get { return DateTime.UtcNow; }
		}

		public void ToogleSound()
		{
			useSound = !useSound;
		}

		public void ToogleMusic()
		{
			useMusic = !useMusic;
			// Toggling the setting also stops or resumes the music that is already chosen.
			if (useMusic)
				BGMMusic.Instance.ResumeMusic();
			else
				BGMMusic.Instance.StopMusic();
		}
	}
}
