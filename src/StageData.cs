/*
 * Static state shared across scenes: the chosen level and mode, the unlock count, and per-stage
 * clear flags for normal and Halloween stages. The star arrays hold three flags per stage at
 * (stage-1)*3 + (mode-1). Mode 1 is casual, 2 is hard and 3 is challenge. statusStageType decides
 * which array the unlock and finish checks use.
 */
using UnityEngine;

public class StageData {

	public static bool isPvP = false;
	public static bool asClient = true;
	public static int  pvpID = -1;
	public static int  momonID = 0;
	public static int 	totalUnlockedLevel = 1;
	public static int 	currentMaxLevel = 67;
	public static int 	currentChosenLevel = 1;
	public static int 	currentChosenMode = 1;
	public static int	goldCollect = 0;
	public static int 	gemCollect = 0;
	public static int 	treasureCollect = 0;
	public static bool 	getTicket = false;
	public static bool 	unlockNewStage = false;
	/// <summary>
	/// At three flags per stage, 300 entries cover 100 stages and 45 cover 15 Halloween stages.
	/// </summary>
	public static int[] 	starStage = new int[300];
	public static int[] 	starHalloween = new int[45];
	public static int 	totalHalloweenEventClear = 0;

	public static int statusStageType = 0;
	public static int NORMAL_STAGE = 0;
	public static int HALLOWEEN_EVENT_STAGE = 1;

	public static int collectedPumpkin = 0; 

	public static int newStarStage = 0;
	public static int newStarMode = 0;

	/// <summary>
	/// Marks the casual flag of every stage below totalUnlockedLevel; a value of 4 sets indices 0,
	/// 3 and 6. It then counts the Halloween stages whose casual flag is 1, stepping through the
	/// array by 3.
	/// </summary>
	public static void RefreshStageData(){
		
		for(int i=1;i<totalUnlockedLevel;i++){
			int starIndex = (i-1)*3;
			starStage[starIndex] = 1;
		}


		totalHalloweenEventClear = 0;
		for(int i=0; i < starHalloween.Length; i+=3){
		
				if(starHalloween[i] == 1){
					totalHalloweenEventClear++;
				}
		}
	}

	public static void NewStageUnlocked(int curStage,int curMode){
		// For example, stage 2 in mode 3 gives index 3 + 2 = 5.
		int starIndex = (curStage-1)*3;

		// The flag is read before it is set, so a value of 0 shows this clear is new.
		int starStatus = starStage[starIndex+(curMode-1)];


		if (statusStageType == HALLOWEEN_EVENT_STAGE) {
			starHalloween[starIndex+(curMode-1)] = 1;

			RefreshStageData ();
		} else {

			starStage [starIndex + (curMode - 1)] = 1;

			// Clearing the highest unlocked stage unlocks the next one.
			if (curStage == totalUnlockedLevel) {
				totalUnlockedLevel = curStage + 1;
				currentChosenLevel++;
				newStarStage = curStage;
				newStarMode = curMode;
				unlockNewStage = true; // unlock stage
			} else if (starStatus == 0) {
				newStarStage = curStage;
				newStarMode = curMode;
				unlockNewStage = true;
			}

			// Whichever branch ran, the chosen level ends as curStage, capped at currentMaxLevel.
			currentChosenLevel = curStage;

			if (currentChosenLevel > currentMaxLevel) {
				currentChosenLevel = currentMaxLevel;
			}
		}
	}

	public static void GoToNextLevel(){
		// The increment is clamped so it never goes past the highest unlocked level.
		currentChosenLevel++;

		if(currentChosenLevel > totalUnlockedLevel){
			currentChosenLevel = totalUnlockedLevel;
		}
	}

	/// <summary>
	/// The three HasFinish checks differ only in offset: 0 for casual, 1 for hard and 2 for
	/// challenge.
	/// </summary>
	public static bool HasFinishCasualLevelFor(int curStage){
		int starIndex = (curStage-1)*3;
		if (statusStageType == HALLOWEEN_EVENT_STAGE) {
			return starHalloween [starIndex] == 1;
		} else {
		return starStage[starIndex] == 1;
		}
	}
	public static bool HasFinishHardLevelFor(int curStage){
		int starIndex = (curStage-1)*3+1;
		if (statusStageType == HALLOWEEN_EVENT_STAGE) {
			return starHalloween [starIndex] == 1;
		} else {
		return starStage[starIndex] == 1;
		}
	}
	public static bool HasFinishChallengeLevelFor(int curStage){
		int starIndex = (curStage-1)*3+2;
		if (statusStageType == HALLOWEEN_EVENT_STAGE) {
			return starHalloween [starIndex] == 1;
		} else {
			return starStage[starIndex] == 1;
		}
	}
}
