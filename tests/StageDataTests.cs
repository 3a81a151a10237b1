/*
 * Tests stage progress and the static tables behind it: StageData's star arrays and unlock
 * counters, the stage entries in StageDict, MonsterDict's lists checked against the monster
 * prefabs, and the music and sound switches. StageData is static, so the constructor and Dispose
 * both call Fresh. Each test therefore starts from, and leaves behind, a state where only stage
 * one is open in normal mode. Prefab loads a monster's prefab by its entry in
 * MonsterDict.MonsterName.
 */
using System;
using System.Collections.Generic;
using Dictionary;
using Monster;
using UnityEngine;
using Xunit;

public class StageDataTests : IDisposable
{
	public StageDataTests()
	{
		Fresh();
	}

	public void Dispose()
	{
		Fresh(); // other tests read the stars too
	}

	/// <summary>
	/// starHalloween keeps three slots per Halloween stage, which the Halloween test checks against
	/// StageDict. A totalUnlockedLevel of 1 means only the first stage is open.
	/// </summary>
	static void Fresh()
	{
		StageData.starStage = new int[300];
		StageData.starHalloween = new int[45];
		StageData.totalUnlockedLevel = 1;
		StageData.currentChosenLevel = 1;
		StageData.unlockNewStage = false;
		StageData.statusStageType = StageData.NORMAL_STAGE;
		StageData.totalHalloweenEventClear = 0;
	}

	[Fact]
	public void ClearingTheLatestStageUnlocksTheNextAndGivesItsStar()
	{
		// The two must match so that the last step below clears the real last stage.
		Assert.Equal(StageData.currentMaxLevel, StageDict.stages.Length);

		// Clearing the latest open stage in mode 1 raises totalUnlockedLevel from 1 to 2. It
		// records only the mode 1 star, so the hard check fails.
		StageData.NewStageUnlocked(1, 1);
		Assert.Equal(2, StageData.totalUnlockedLevel);
		Assert.True(StageData.unlockNewStage);
		Assert.True(StageData.HasFinishCasualLevelFor(1));
		Assert.False(StageData.HasFinishHardLevelFor(1));

		StageData.unlockNewStage = false;
		StageData.NewStageUnlocked(1, 1); // won again: nothing new
		Assert.False(StageData.unlockNewStage);
		Assert.Equal(2, StageData.totalUnlockedLevel);

		// Mode 2 on a stage already passed sets unlockNewStage again and records newStarMode 2.
		// The unlocked count stays at 2.
		StageData.NewStageUnlocked(1, 2); // a new star on an old stage
		Assert.True(StageData.unlockNewStage);
		Assert.Equal(2, StageData.newStarMode);
		Assert.True(StageData.HasFinishHardLevelFor(1));

		// On the last stage there is no next stage, so the chosen level stays at currentMaxLevel
		// and does not move past the table.
		StageData.totalUnlockedLevel = StageData.currentMaxLevel;
		StageData.NewStageUnlocked(StageData.currentMaxLevel, 1);
		Assert.Equal(StageData.currentMaxLevel, StageData.currentChosenLevel);
	}

	[Fact]
	public void HalloweenStarsCountClearedEventStagesOnly()
	{
		Assert.Equal(StageData.starHalloween.Length, StageDict.HalloweenStages.Length * 3);
		// In event mode, clears go to starHalloween and totalHalloweenEventClear, and starStage
		// and totalUnlockedLevel stay as Fresh left them.
		StageData.statusStageType = StageData.HALLOWEEN_EVENT_STAGE;

		for (int stage = 1; stage <= 5; stage++)
			StageData.NewStageUnlocked(stage, 1);
		// A second mode on stage 5 adds its hard star, but the clear count stays at five.
		StageData.NewStageUnlocked(5, 2);

		Assert.Equal(5, StageData.totalHalloweenEventClear);
		Assert.True(StageData.HasFinishHardLevelFor(5));
		Assert.Equal(1, StageData.totalUnlockedLevel);
		Assert.Equal(0, StageData.starStage[0]);
		Assert.Contains(79, MonsterDict.GetHalloweenMonster()); // five cleared: the Pumpkin Knight can be summoned
	}

	// every pattern is one BattlePlay.MonsterCall / CountWave read without fault: no empty call, "m<n>" within the stage's
	// monsters, "w<whole seconds>", "f"; stages won when the summons end finish with "f"; a boss the battle summons comes first
	[Fact]
	public void EveryStagePatternIsOneTheBattleCanPlay()
	{
		// The tutorial stage is checked under the same rules as the normal and event stages.
		List<StageEntry> all = new List<StageEntry>(StageDict.stages);
		all.AddRange(StageDict.HalloweenStages);
		all.Add(StageDict.tutorStageEntry);
		foreach (StageEntry stage in all) {
			// Each used entry of Monsters must index MonsterName, and index 0 is never accepted.
			Assert.InRange(stage.TotalMonsterType, 1, 10);
			for (int i = 0; i < stage.TotalMonsterType; i++)
				Assert.InRange(stage.Monsters[i], 1, MonsterDict.MonsterName.Length - 1);

			string[] calls = stage.EnemyPattern.Split(',');
			foreach (string call in calls) {
				Assert.NotEqual(string.Empty, call);
				// For a stage with three monster types, "m2" passes and "m4" fails. "w0" fails,
				// and any other call that is not "f" fails.
				if (call[0] == 'm')
					Assert.InRange(int.Parse(call.Substring(1)), 1, stage.TotalMonsterType);
				else if (call[0] == 'w')
					Assert.True(int.Parse(call.Substring(1)) > 0, stage.Desc);
				else
					Assert.Equal("f", call);
			}
			// Only the type codes named here are checked; every other type passes this part.
			int type = stage.typeStage;
			if (type == 2 || type == 4 || type == 25 || type == 26)
				Assert.Equal("f", calls[calls.Length - 1]);
			if (type == 2 || type == 5 || type == 9 || type == 11 || type == 12 || type == 16 || type == 22 || type == 23)
				Assert.True(Prefab(stage.Monsters[0]).isBoss, stage.Desc);
		}
	}

	[Fact]
	public void MonsterPrefabsCarryTheStarsOfMonsterDictsLists()
	{
		// Starts from an empty scene that holds only a CacheObject before the star lookups.
		Engine.Reset();
		new GameObject("CacheObject").AddComponent<CacheObject>();
		// byStar[star - 1] holds the list for that star, so star 1 reads GetStarOneMonster.
		int[][] byStar = { MonsterDict.GetStarOneMonster(true), MonsterDict.GetStarTwoMonster(true), MonsterDict.GetStarThreeMonster(true),
			MonsterDict.GetStarFourMonster(true), MonsterDict.GetStarFiveMonster(true), MonsterDict.GetStarSixMonster(true) };
		for (int star = 1; star <= 6; star++)
			foreach (int monster in byStar[star - 1])
				Assert.Equal(star, Common.Utils.GetStarNumberOfMonster(monster));
	}

	[Fact]
	public void MusicAndSoundFollowTheSettingSwitches()
	{
		Engine.Reset();
		BGMMusic music = new GameObject("BGMMusic").AddComponent<BGMMusic>();
		SFXObject sfx = new GameObject("SFXObject").AddComponent<SFXObject>();
		Common.App app = Common.App.GetInstance();
		app.useMusic = true;
		app.useSound = false;

		// With useMusic on, LoopMain plays at once. Turning the switch off stops it.
		music.LoopMain();
		Assert.True(music.isPlaying);
		app.ToogleMusic();
		Assert.False(music.isPlaying);
		music.LoopBGM1(); // chosen, silent while the switch is off
		Assert.False(music.isPlaying);
		// Turning music back on resumes the clip chosen while silent, bgm1Clip, not the main loop.
		app.ToogleMusic();
		Assert.True(music.isPlaying);
		Assert.Same(music.bgm1Clip, music.clip);

		// With useSound off, PlaySoundButton sets no clip at all.
		sfx.PlaySoundButton();
		Assert.Null(sfx.clip);
		app.useSound = true;
		sfx.PlaySoundButton();
		Assert.Same(sfx.buttonClip, sfx.clip);
	}

	/// <summary>
	/// The cast and GetComponent fail the test if a name in MonsterName has no prefab under
	/// Resources/Monsters.
	/// </summary>
	static Monsters Prefab(int monster)
	{
		return ((GameObject)Resources.Load("Monsters/" + MonsterDict.MonsterName[monster])).GetComponent<Monsters>();
	}
}
