/*
 * Runs the end-of-stage result panel. initResult writes the win or loss reward into PlayerData at
 * once, and Update then animates the XP bar and gold counter toward those totals, one second per
 * level segment of the bar. When both counters finish, FinishCounting either enables the
 * navigation buttons or, after a win with collected treasure, arms a half-second timer that opens
 * the next unopened treasure box. Each opened box reports back through addTreasureOpened, and the
 * buttons are enabled once every box has reported. The button listeners hand off to BattleScreen,
 * going through its level-up popup when a level was gained.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Dictionary;
using UnityEngine.SceneManagement;

public class ResultScreen : MonoBehaviour
{
	/// <summary>
	/// clear is the win panel and fail the loss panel; initResult hides whichever one does not
	/// match the outcome.
	/// </summary>
	public GameObject clear, fail;
	public GameObject lighting;
	public GameObject treasureBox;

	public Button buttonSuccessMain, buttonSuccessRetry, buttonSuccessNext;
	public Image barXpSuccess;
	public Text levelSuccess, xpSuccess, moneySuccess;

	public Button buttonCancelMain, buttonCancelRetry;
	public Image barXpCancel;
	public Text levelCancel, xpCancel, moneyCancel;
	
	private bool isWin;
	/// <summary>
	/// Animation progress from 0 to 1, used as the Lerp factor; the XP bar and gold counter each
	/// count as finished once theirs reaches 1.
	/// </summary>
	private float timerXP, timerGold;
	/// <summary>
	/// Start and end of the bar segment being animated within the displayed level; bonusXPLeft
	/// holds XP that overflowed that level and is fed into later segments.
	/// </summary>
	private float bonusXpStart, bonusXpEnd, bonusXPLeft;
	/// <summary>
	/// Level shown on the panel; it advances each time the animated bar fills, separately from
	/// PlayerData.stat_level, which is already final.
	/// </summary>
	private int bonusLevelStart;

	private float bonusMoneyStart, bonusMoneyEnd;

	/// <summary>
	/// Grid origin of the treasure displays; a display's anchored position is (37 + column * 80,
	/// -40 + row * -90), so column 2 of row 1 sits at (197, -130).
	/// </summary>
	private const float LEFTMOST_DISPLAY = 37f;
	private const float UPMOST_DISPLAY = -40f;

	private const float DISTANCEX_DISPLAY = 80f;
	private const float DISTANCEY_DISPLAY = -90f;

	public Transform parentDisplay;
	
	/// <summary>
	/// Treasure displays indexed by treasure number, sized to StageData.treasureCollect by
	/// ClearMonsterDisplay.
	/// </summary>
	GameObject[] listDisplayMonster = new GameObject[0];
	ArrayList unusedDisplays = new ArrayList(); // game objects that are currently not in use. They are cached.

	private int curInventoryCreatedNumber;
	/// <summary>
	/// Monster types reported by opened boxes, in opening order; curTotalTreasureOpened is both the
	/// next write slot and the index of the next box to auto-open.
	/// </summary>
	private int[] allMonsterGet;
	private int curTotalTreasureOpened;

	public AudioClip levelupSFX;
	public AudioClip finallevelupSFX;
	public AudioClip barfillSFX;

	/// <summary>
	/// Level before the reward, passed to BattleScreen.ShowLevelUpPopup when isLevelUp is set.
	/// </summary>
	protected int startLevel;
	protected bool isLevelUp;

	/// <summary>
	/// Bottom offset of parentDisplay is 156.4 + (rows) * -85, capped at 0: one row gives 71.4,
	/// capped to 0; two rows give -13.6; three give -98.6.
	/// </summary>
	private const float TOP_VALUE = 156.4f;
	private const float HEIGHT_VALUE = -85f;

	private static ResultScreen instance = null;
	
	public static ResultScreen Instance
	{
		get
		{
			return (instance);
		}
	}

	/// <summary>
	/// Keeps one instance: a later copy destroys its own GameObject and the first stays reachable
	/// through Instance.
	/// </summary>
	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}

	/// <summary>
	/// Both animations run every frame; UpdateUserData returns early once both timers reach 1, and
	/// AutoOpenTreasure does nothing until OpenNextTreasure arms it.
	/// </summary>
	private void Update()
	{
		if(isWin)
		{
			lighting.transform.Rotate(new Vector3(0, 0, 10) * Time.deltaTime);
		}
		
		UpdateUserData();
		AutoOpenTreasure();
	}

	/// <summary>
	/// Called once, on the frame both counters finish, because UpdateUserData returns early on
	/// every later frame.
	/// </summary>
	protected void FinishCounting()
	{
		if( StageData.treasureCollect == 0)
		{
			EnableAll();
		}
		else if( isWin == false) {
			EnableAll();
		}
		else
		{
			OpenNextTreasure();
		}
	}

	public void DisableAll()
	{
		buttonSuccessMain.interactable = false;
		buttonSuccessRetry.interactable = false;
		buttonSuccessNext.interactable = false;

		buttonCancelMain.interactable = false;
		buttonCancelRetry.interactable = false;
	}

	/// <summary>
	/// Enables every button first, then the scene checks switch off the ones that scene does not
	/// offer.
	/// </summary>
	public void EnableAll()
	{
		buttonSuccessNext.interactable = true;

		buttonCancelRetry.interactable = true;


		buttonSuccessRetry.interactable = true;
		buttonSuccessMain.interactable = true;

		buttonCancelMain.interactable = true;

		Scene scene = SceneManager.GetActiveScene();
		if (scene.name == "GameAreaTutorial") {

			buttonSuccessRetry.interactable = false;
			buttonSuccessMain.interactable = false;

			buttonCancelMain.interactable = false;
		} else if (scene.name == "GameArea2") {
			buttonSuccessRetry.interactable = false;
			buttonSuccessMain.interactable = false;
			buttonCancelRetry.interactable = false;
		}

	}

	/// <summary>
	/// Rewards go into PlayerData before any animation starts, and the buttons are disabled last so
	/// they stay locked until counting and treasure opening end.
	/// </summary>
	public void initResult(bool winGame)
	{
		this.gameObject.SetActive(true);
		
		isLevelUp = false;
		lighting.SetActive(false);
		
		isWin = winGame;
		
		// One slot per collected treasure; with zero treasures the array is empty and
		// FinishCounting enables the buttons directly.
		allMonsterGet = new int[ StageData.treasureCollect ];
		curTotalTreasureOpened = 0;
		
		if(isWin)
		{
			fail.SetActive(false);
			
			Scene scene = SceneManager.GetActiveScene();
			
			if(scene.name == "GameAreaTutorial"){
				global::Common.App.GetInstance().tutorialEnd = true;
			}else if(!StageData.isPvP){
				StageData.NewStageUnlocked (StageData.currentChosenLevel, StageData.currentChosenMode);
			}
			
			CountReward();
			RefreshDisplay();
		}
		else
		{
			CountRewardForLosing();
			clear.SetActive(false);
		}
		
		// Player data is saved only once the tutorial is marked finished, which a win in the
		// tutorial scene sets just above.
		if( global::Common.App.GetInstance().tutorialEnd == true)
		{
			Common.Utils.SaveData();
		}
		
		lighting.SetActive(isWin);
		timerXP = 0;
		SFXObject.Instance.PlaySoundFX(barfillSFX);
		DisableAll();
	}
	
	/// <summary>
	/// A loss grants the collected gold plus 10 and a flat 1 XP, using the same level-up steps as
	/// CountReward.
	/// </summary>
	private void CountRewardForLosing()
	{
		bonusMoneyStart = 0;
		bonusMoneyEnd = StageData.goldCollect + 10;
		PlayerData.stat_money = PlayerData.stat_money + StageData.goldCollect + 10;

		float totalXP = 1f;
		
		bonusLevelStart = PlayerData.stat_level;
		startLevel = bonusLevelStart;
		
		bonusXpStart = PlayerData.stat_xp;
		bonusXPLeft = totalXP;
		
		// Clips the first animated segment at the current level's maximum: starting at 40 of 50
		// and gaining 15 gives a segment ending at 50 with 5 XP left over.
		bonusXpEnd = bonusXpStart + bonusXPLeft;
		bonusXPLeft = 0;
		
		float maxXpBonusLevelStart = Common.Utils.GetMaximumXPForLevel (bonusLevelStart);
		
		if (bonusXpEnd > maxXpBonusLevelStart) {
			bonusXPLeft = bonusXpEnd - maxXpBonusLevelStart;
			bonusXpEnd = maxXpBonusLevelStart;
		}
		
		PlayerData.stat_maxxp = Common.Utils.GetMaximumXPForLevel (PlayerData.stat_level);

		// Adds the XP to PlayerData, levelling up each time the maximum is reached; at 40 of 50
		// plus 15, the player reaches the next level with 5 XP. Already at MAXIMUM_LEVEL, no XP is
		// added, and reaching it drops any remainder.
		if (PlayerData.stat_level < Common.Utils.MAXIMUM_LEVEL) {

			while (totalXP > 0) {
				PlayerData.stat_xp += totalXP;

				if (PlayerData.stat_xp >= PlayerData.stat_maxxp) {
					totalXP = PlayerData.stat_xp - PlayerData.stat_maxxp;

					PlayerData.stat_level++;
					PlayerData.RefillLife ();
					// XP resets to 0 before the next loop pass adds the remainder carried in
					// totalXP.
					PlayerData.stat_xp = 0;

					PlayerData.stat_maxxp = Common.Utils.GetMaximumXPForLevel (PlayerData.stat_level);

					isLevelUp = true;

					if (PlayerData.stat_level >= Common.Utils.MAXIMUM_LEVEL) {
						totalXP = 0;
					}
				} else {
					totalXP = 0;
				}
			}
		}
		
		PlayerData.RefreshStat ();
		
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name == "GameArea2") {
			// In GameArea2 a loss gives 1 local point, against 5 for a win in CountReward.
			PlayerData.GetLocalPoint (1);
		}
	}
	
	/// <summary>
	/// Picks the stage entry by scene first, then by stage type; currentChosenLevel is 1-based,
	/// hence the - 1 index.
	/// </summary>
	private void CountReward()
	{
		StageEntry stageEntry;
		Scene scene = SceneManager.GetActiveScene();
		
		if(scene.name == "GameAreaTutorial"){
			stageEntry = StageDict.tutorStageEntry;
		}
		else if (scene.name == "GameArea2") {
			stageEntry = StageDict.pvpStageEntry;
			PlayerData.GetLocalPoint (5);
		}else if(StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {

			stageEntry = StageDict.HalloweenStages[StageData.currentChosenLevel - 1];

		} else {
			stageEntry = StageDict.stages [StageData.currentChosenLevel - 1];
		}
		
		bonusMoneyStart = 0;
		bonusMoneyEnd = stageEntry.bonusMoney + StageData.goldCollect;
		
		PlayerData.stat_money += stageEntry.bonusMoney + StageData.goldCollect;
		
		float totalXP = stageEntry.bonusEXP;
		
		bonusLevelStart = PlayerData.stat_level;
		startLevel = bonusLevelStart;
		
		bonusXpStart = PlayerData.stat_xp;
		bonusXPLeft = totalXP;
		
		bonusXpEnd = bonusXpStart + bonusXPLeft;
		bonusXPLeft = 0;
		
		float maxXpBonusLevelStart = Common.Utils.GetMaximumXPForLevel (bonusLevelStart);
		
		if (bonusXpEnd > maxXpBonusLevelStart) {
			bonusXPLeft = bonusXpEnd - maxXpBonusLevelStart;
			bonusXpEnd = maxXpBonusLevelStart;
		}
		
		PlayerData.stat_maxxp = Common.Utils.GetMaximumXPForLevel (PlayerData.stat_level);
		
		if (PlayerData.stat_level < Common.Utils.MAXIMUM_LEVEL) {
			while (totalXP > 0) {
				PlayerData.stat_xp += totalXP;

				if (PlayerData.stat_xp >= PlayerData.stat_maxxp) {
					totalXP = PlayerData.stat_xp - PlayerData.stat_maxxp;

					PlayerData.stat_level++;
					PlayerData.RefillLife ();
					PlayerData.stat_xp = 0;
					
					PlayerData.stat_maxxp = Common.Utils.GetMaximumXPForLevel (PlayerData.stat_level);

					isLevelUp = true;

					if (PlayerData.stat_level >= Common.Utils.MAXIMUM_LEVEL) {
						totalXP = 0;
					}
				} else {
					totalXP = 0;
				}

			}
		}

		// Pumpkins collected in a Halloween event stage are added to the player's total only on a
		// win.
		if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
			PlayerData.totalPumpkin += StageData.collectedPumpkin;
		}

			PlayerData.RefreshStat ();
		
	}
	
	/// <summary>
	/// Adds the monster to the team only when it is not already there and fewer than 4 slots are
	/// filled; otherwise it does nothing.
	/// </summary>
	private void UpdatePlayerInventory(int monsterType)
	{
		if(PlayerData.CheckPlayerHasMonsterInTeam(monsterType))
		{
			return;
		}
		
		if( PlayerData.totalPlayerMonster < 4)
		{
			int rowIndex = PlayerData.totalPlayerMonster;
			PlayerData.totalPlayerMonster ++;	
			
			PlayerData.playerTeam[rowIndex] = monsterType;				
		}
	}
	
	private void UpdateUserData()
	{
		if (timerXP >= 1 && timerGold >= 1)
			return;

		// Recomputed every frame from the displayed level, so the bar's maximum follows each
		// animated level-up.
		float maxXpBonusLevelStart = Common.Utils.GetMaximumXPForLevel (bonusLevelStart);
		bool finishedXp = false, finishedGold = false;

		if(timerXP < 1)
			timerXP += Time.deltaTime;

		float curXpStart = Mathf.Lerp (bonusXpStart, bonusXpEnd, timerXP);

		if(timerXP >= 1)
		{
			// When the finished segment reached the level's maximum, the displayed level goes up,
			// the level-up sound plays and the bar restarts from 0.
			if(bonusXpEnd >= maxXpBonusLevelStart)
			{
				SFXObject.Instance.PlaySoundFX(levelupSFX);
				SFXObject.Instance.PlaySoundFX(barfillSFX);
				
				bonusLevelStart ++;
				bonusXpStart = 0;

				curXpStart = 0;

				maxXpBonusLevelStart = Common.Utils.GetMaximumXPForLevel (bonusLevelStart);
			}
			
			// Feeds the overflow into a new segment and restarts the timer: 5 XP left over against
			// a new maximum of 60 gives a segment from 0 to 5 and one more second of animation.
			if(bonusXPLeft > 0)
			{
				bonusXpEnd = bonusXpStart + bonusXPLeft;
				if (bonusXpEnd > maxXpBonusLevelStart) {
					bonusXPLeft = bonusXpEnd - maxXpBonusLevelStart;
					bonusXpEnd = maxXpBonusLevelStart;
				} else {
					bonusXPLeft = 0;
				}
				
				timerXP = 0;
			}
			else
			{
				bonusXPLeft = 0;
				finishedXp = true;
			}
		}

		if(timerGold < 1)
			timerGold += Time.deltaTime;

		// Gold is floored so the counter shows only whole amounts while it climbs.
		float curMoney = Mathf.Floor( Mathf.Lerp (bonusMoneyStart, bonusMoneyEnd, timerGold));

		if(timerGold >= 1)
		{
			finishedGold = true;
		}

		if( finishedGold && finishedXp)
		{
			FinishCounting();
		}

		// Clamped so the fill never passes a full bar.
		float percentXP = curXpStart / maxXpBonusLevelStart;

		if (percentXP > 1)
			percentXP = 1;

		if(isWin == true)
		{
			barXpSuccess.fillAmount = percentXP;
			xpSuccess.text = Mathf.RoundToInt(curXpStart) + " / " + maxXpBonusLevelStart;
			moneySuccess.text = "+" + Mathf.RoundToInt(curMoney) + string.Empty;

			levelSuccess.text = "" + bonusLevelStart;
		}
		else
		{
			barXpCancel.fillAmount = percentXP;
			xpCancel.text = Mathf.RoundToInt(curXpStart) + " / " + maxXpBonusLevelStart;
			moneyCancel.text = "+" + Mathf.RoundToInt(curMoney) + string.Empty;
			
			levelCancel.text = "" + bonusLevelStart;
		}
	}
	
	/// <summary>
	/// ShowLevelUpPopup gets 1 for next, 2 for home and 3 for retry.
	/// </summary>
	public void nextButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		
		if(isLevelUp)
		{
			BattleScreen.Instance.ShowLevelUpPopup(startLevel, 1);
		}	
		else
		{
			BattleScreen.Instance.GoToNextStage();
		}
		
		this.gameObject.SetActive(false);
	}
	
	public void homeButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		this.gameObject.SetActive(false);
		
		if(isLevelUp)
		{
			BattleScreen.Instance.ShowLevelUpPopup(startLevel, 2);
		}
		else
		{
			BattleScreen.Instance.GoToMainScreen();
		}
	}
	
	public void retryButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		
		if(isLevelUp)
		{
			BattleScreen.Instance.ShowLevelUpPopup(startLevel, 3);
		}	
		else
		{
			BattleScreen.Instance.RetryGame();
		}
		
		this.gameObject.SetActive(false);
	}
	
	private void RefreshDisplay()
	{
		CreateAMonsterDisplay();
	}
	
	/// <summary>
	/// Hides the current displays and moves them into unusedDisplays for reuse, then sizes the list
	/// to the new treasure count.
	/// </summary>
	private void ClearMonsterDisplay()
	{
		for (int i = 0; i < listDisplayMonster.Length; i++) {
			if (listDisplayMonster [i] != null) {
				listDisplayMonster [i].SetActive (false);
				unusedDisplays.Add (listDisplayMonster [i]);
			}
		}
		
		listDisplayMonster = new GameObject[ StageData.treasureCollect ];
	}
	
	/// <summary>
	/// Lays the displays out left to right, four per row. In a Halloween event stage a pumpkin
	/// display with TreasureNumber -1 comes first; on levels 5, 10 and 15 a clear-bonus display
	/// with number -2 follows and fills index 0, so the loop starts at 1.
	/// </summary>
	private void CreateAMonsterDisplay()
	{
		ClearMonsterDisplay ();
		int row = 0;
		int column = 0;
		int startIndex = 0;
		
		if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
			GameObject newDisplay;
			
			// Reuses a cached display when one exists and instantiates treasureBox only when the
			// cache is empty.
			if (unusedDisplays.Count > 0) {
				newDisplay = (GameObject)unusedDisplays [0];
				unusedDisplays.RemoveAt (0);
			} else {
				newDisplay = GameObject.Instantiate (treasureBox);
			}
			
			newDisplay.name = "Display_E";
			newDisplay.transform.SetParent (parentDisplay);
			
			newDisplay.GetComponent<ButtonTreasureBox> ().TreasureNumber = -1;
			newDisplay.GetComponent<ButtonTreasureBox> ().ChangeToPumpkin();

			//resize scale to one
			newDisplay.transform.localScale = new Vector3 (1, 1, 1);

			Vector2 anchoredPos = new Vector2 (LEFTMOST_DISPLAY + column * DISTANCEX_DISPLAY, UPMOST_DISPLAY + row * DISTANCEY_DISPLAY);
			newDisplay.gameObject.GetComponent<RectTransform> ().anchoredPosition = anchoredPos;
			
			newDisplay.SetActive (true);
			
			column++;

			if (StageData.currentChosenLevel == 5 || StageData.currentChosenLevel == 10 || StageData.currentChosenLevel == 15) {

				if (unusedDisplays.Count > 0) {
					newDisplay = (GameObject)unusedDisplays [0];
					unusedDisplays.RemoveAt (0);
				} else {
					newDisplay = GameObject.Instantiate (treasureBox);
				}

				newDisplay.name = "Display_ClearBonus";
				newDisplay.transform.SetParent (parentDisplay);

				newDisplay.GetComponent<ButtonTreasureBox> ().TreasureNumber = -2;
				//resize scale to one
				newDisplay.transform.localScale = new Vector3 (1, 1, 1);

				anchoredPos = new Vector2 (LEFTMOST_DISPLAY + column * DISTANCEX_DISPLAY, UPMOST_DISPLAY + row * DISTANCEY_DISPLAY);
				newDisplay.gameObject.GetComponent<RectTransform> ().anchoredPosition = anchoredPos;

				newDisplay.SetActive (true);

				listDisplayMonster [0] = newDisplay;

				column++;

				startIndex = 1;
			}
		}
		
		for (int i = startIndex; i < StageData.treasureCollect; i++) {
			GameObject newDisplay;
			
			if (unusedDisplays.Count > 0) {
				newDisplay = (GameObject)unusedDisplays [0];
				unusedDisplays.RemoveAt (0);
			} else {
				newDisplay = GameObject.Instantiate (treasureBox);
			}
			
			newDisplay.name = "Display_" + i;
			newDisplay.transform.SetParent (parentDisplay);
			
			newDisplay.GetComponent<ButtonTreasureBox> ().TreasureNumber = i;
			
			//resize scale to one
			newDisplay.transform.localScale = new Vector3 (1, 1, 1);
			
			Vector2 anchoredPos = new Vector2 (LEFTMOST_DISPLAY + column * DISTANCEX_DISPLAY, UPMOST_DISPLAY + row * DISTANCEY_DISPLAY);
			newDisplay.gameObject.GetComponent<RectTransform> ().anchoredPosition = anchoredPos;
			
			newDisplay.SetActive (true);
			
			listDisplayMonster [i] = newDisplay;
			
			column++;
			
			// Wraps to a new row after column 3 unless this is the last display. With 6 treasures,
			// indices 0 to 3 fill row 0 and 4 to 5 go on row 1; with exactly 4, row stays 0.
			if (column > 3) {
				if (i < StageData.treasureCollect - 1)
				{
					column = 0;
					row++;
				}
			}
		}
		
		// offsetMax is set to zero and offsetMin to the computed bottom, so the container's height
		// grows with the number of rows.
		parentDisplay.GetComponent<RectTransform>().offsetMax = new Vector2 (0f, 0f);
		float bottomValue = TOP_VALUE + (row + 1) * HEIGHT_VALUE;
		
		if(bottomValue > 0)
		{
			bottomValue = 0f;
		}
		
		parentDisplay.GetComponent<RectTransform>().offsetMin = new Vector2 (0f, bottomValue);
	}
	
	/// <summary>
	/// Throws IndexOutOfRangeException if called more than treasureCollect times; the last call
	/// hands all types to BattleScreen and unlocks the buttons.
	/// </summary>
	public void addTreasureOpened(int momonType)
	{
		allMonsterGet [curTotalTreasureOpened] = momonType;

		curTotalTreasureOpened ++;

		if( curTotalTreasureOpened >=  StageData.treasureCollect)
		{
			BattleScreen.Instance.SetMonsterAddition(allMonsterGet);
			EnableAll();
		}
	}

	protected float timerAutoOpenTreasure;
	protected bool isOpeningTreasure = false;

	/// <summary>
	/// Arms the auto-open timer only while unopened boxes remain.
	/// </summary>
	public void OpenNextTreasure()
	{
		if (curTotalTreasureOpened < listDisplayMonster.Length) {
			timerAutoOpenTreasure = 0;
			isOpeningTreasure = true;
		}
	}

	protected void AutoOpenTreasure()
	{
		if (isOpeningTreasure == false)
			return;
			
		timerAutoOpenTreasure += Time.deltaTime;

		// After half a second the flag clears, so each arming opens exactly one box.
		if (timerAutoOpenTreasure > 0.5f) {
			isOpeningTreasure = false;
			if (curTotalTreasureOpened < listDisplayMonster.Length) {
				listDisplayMonster [curTotalTreasureOpened].GetComponent<ButtonTreasureBox> ().OpenBox ();
			}
		}
	}
}
