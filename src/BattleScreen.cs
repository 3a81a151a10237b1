/*
 * Runs the battle scene's interface. On Start it zeroes the collected gold and treasure, hides its
 * screens and popups, and opens either a story or mission intro or a PvP handshake; the stage type
 * decides what the time bar shows. Each frame Update polls the back key, eases the shown money and
 * treasure toward StageData, ticks an optional time limit, and steps GAMESTATE, which turns
 * service results into a disconnect message or a call to dSuccessServiceContinue. Leaving a stage
 * stores a destination in lastCondition and checks inventory room for won monsters. It then saves,
 * and the handler subscribed to dSuccessServiceContinue removes itself and loads the next scene.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BattleScreen : MonoBehaviour
{
	/// <summary>
	/// Signature of the follow-up handlers chained onto dSuccessServiceContinue, run once a save or
	/// service call has succeeded.
	/// </summary>
	public delegate void OnSuccessServiceContinue ();

	/// <summary>
	/// Destinations stored in lastCondition by GoToNextStage, GoToMainScreen and RetryGame.
	/// ExecuteLastCondition acts on them, possibly later, after the inventory popup is resolved.
	/// </summary>
	private const int GOTONEXTSCREEN = 1;
	private const int GOTOMAINSCREEN = 2;
	private const int GOTORETRY = 3;

	/// <summary>
	/// Values of GAMESTATE, checked every frame in Update. STATE_RUNNING does nothing, and
	/// DISCONNECT and SUCCESS_SERVICE are each handled for one frame before going back to RUNNING.
	/// </summary>
	protected const int STATE_RUNNING = 1;
	protected const int STATE_LOADING = 2;
	protected const int STATE_DISCONNECT = 3;
	protected const int STATE_SUCCESS_SERVICE = 4;

	public GameObject buttonSummonOn;
	public GameObject buttonSummonOff;
	public GameObject pauseScreen;
	public GameObject missionScreen;
	public GameObject resultScreen;
	public GameObject newMonsterScreen;
	public GameObject LoadingPopup;
	public GameObject redBorderScreen;
	public GameObject storyLineController;
	public GameObject popupMessageInvite;

	public Transform screenShopGem;
	public Transform popupMessageMore;
	public Transform popupMessageMoreGem;
	public Transform popupMessageReward;
	public Transform popupMessage;
	public Transform popupMessageQuit;
	public Transform popupMessageHint;
	public Transform popupVictoryFanfare;
	public Transform popupDefeatFanfare;
	public Transform popupVideoFreeGem;

	public Text totalMoneyText;
	public Text totalTreasureText;
	public Text totalTimeText;

	public Button ButtonRefresh;

	public GameObject CoinBar;
	public GameObject TreasureBar;
	public GameObject timeBar;

	/// <summary>
	/// Shown counters that UpdateNumbers raises toward StageData.goldCollect and treasureCollect,
	/// so the on-screen numbers count up instead of jumping.
	/// </summary>
	private float curMoney = 0;
	private float curTreasure = 0;
	/// <summary>
	/// Set in Awake; a second BattleScreen destroys its own GameObject and leaves the first one in
	/// place.
	/// </summary>
	private static BattleScreen instance = null;
	public static BattleScreen Instance
	{
		get{return instance;}
	}

	/// <summary>
	/// Monster type ids won in the stage, set through SetMonsterAddition. While null,
	/// CheckLeaveStage lets the player leave at once.
	/// </summary>
	private int[] monsterAddition;

	/// <summary>
	/// One of the GOTO constants, kept so that leaving can resume after the buy-inventory flow.
	/// </summary>
	private int lastCondition;

	/// <summary>
	/// Slot count and gem price chosen by ShowMessageMore; InventorySpaceBought later spends and
	/// grants them.
	/// </summary>
	private int totalNeededSpace;
	private int totalNeededGem;

	//Sound
	public AudioClip coinSound;
	public AudioClip treasureSound;
	public AudioClip rewardSFX;
	//End sound

	//For loading server
	protected int GAMESTATE;
	/// <summary>
	/// Seconds since ShowLoading; -1 means no wait is being timed, and CheckLongLoading then does
	/// nothing.
	/// </summary>
	protected float timerLoading = -1;

	/// <summary>
	/// Invoked once by SuccessServiceContinue without a null check, so a handler must be subscribed
	/// before GAMESTATE becomes STATE_SUCCESS_SERVICE. Each handler removes itself when it runs.
	/// </summary>
	public event OnSuccessServiceContinue dSuccessServiceContinue;
	//End loading server

	public Image friendFace;
	public Button ButtonFriend;

	/// <summary>
	/// Set to 1 only for wave stages in Init; while it is 0, SetWaveNumber leaves the time text
	/// alone.
	/// </summary>
	protected int showTime = 0;
	protected int totalWave = 0;

	public GameObject HazardOffObject;
	public Text totalTimeHazardOff;
	public GameObject popupLevel;
	public GameObject messageNotif;
	public GameObject timerObjPlacement;
	public Text timerText;
	/// <summary>
	/// Countdown state read by UpdateTime; isUsingTimeLimit stays false until SetTimerLimit is
	/// called.
	/// </summary>
	protected float timeMaximum;
	protected float timePassed;
	protected bool isUsingTimeLimit;

	/// <summary>
	/// Win flag stored by ShowResultScreenResult. It is passed to the result window and decides
	/// which popup FinishToMainScreen shows after saving.
	/// </summary>
	protected bool resultBattle = false;

	/// <summary>
	/// False while a PvP stage waits for the opponent's stats; GetClientData sets it true after
	/// building the stage.
	/// </summary>
	protected bool isStageInited;

	/// <summary>
	/// Keeps the first instance as the singleton.
	/// </summary>
	private void Awake ()
	{
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		} 
		instance = this;
	}

	/// <summary>
	/// Unity reports the Android back key as KeyCode.Escape. Pausing happens only in the "playing"
	/// state, so the intro and result screens ignore it.
	/// </summary>
	protected void CheckDeviceButton ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (MainBoardData.stateMacine == "playing") {
				PauseButtonListener ();
			}
		}
	}

	protected void ShowQuitMessage ()
	{
		popupMessageQuit.GetComponent<MessageQuitBattlePopup> ().Show (true);
	}

	//Basic starting
	void Start ()
	{
		// Init resets state and hides the UI; RefreshDisplay then matches the auto-summon button
		// to MainBoardData.autoSummon.
		Init ();
		RefreshDisplay ();
	}

	protected void Init ()
	{
		// "mission" keeps the back key and the timer idle until StartTheBattle sets "playing".
		GAMESTATE = STATE_RUNNING;
		MainBoardData.stateMacine = "mission";
		StageData.goldCollect = 0;
		StageData.treasureCollect = 0;
		StageData.gemCollect = 0;
		curMoney = 0;
		curTreasure = 0;

		// Everything is hidden first so that only the intro chosen below becomes visible.
		pauseScreen.SetActive (false);
		resultScreen.SetActive (false);
		newMonsterScreen.SetActive (false);
		LoadingPopup.SetActive (false);
		missionScreen.SetActive (false);

		popupMessage.gameObject.SetActive (false);
		screenShopGem.gameObject.SetActive (false);
		popupMessageMore.gameObject.SetActive (false);
		popupMessageMoreGem.gameObject.SetActive (false);
		popupMessageReward.gameObject.SetActive (false);
		popupMessageQuit.gameObject.SetActive (false);
		popupMessageHint.gameObject.SetActive (false);
		popupVictoryFanfare.gameObject.SetActive (false);
		popupDefeatFanfare.gameObject.SetActive (false);

		popupLevel.gameObject.SetActive (false);

		// These references are null-checked, so a scene may leave them unassigned.
		if (popupVideoFreeGem != null) {
			popupVideoFreeGem.gameObject.SetActive (false);
		}

		if (popupMessageInvite != null) {
			popupMessageInvite.gameObject.SetActive (false);
		}

		messageNotif.SetActive (false);

		timerObjPlacement.SetActive (false);

		if (storyLineController != null) {
			storyLineController.SetActive (false);
		}

		// PvP skips the story and mission intro and starts the ready handshake instead.
		if (!StageData.isPvP) {
			FinishInitScreen ();
		} else {
			FinishInitScreenForPvP ();
		}

		// Stages are indexed by currentChosenLevel - 1, so level 1 reads entry 0. Halloween event
		// stages use their own list.
		if (SceneManager.GetActiveScene ().name == "GameArea") {
			Dictionary.StageEntry curStage;
			if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
				curStage = Dictionary.StageDict.HalloweenStages [StageData.currentChosenLevel - 1];
			} else {
				curStage = Dictionary.StageDict.stages [StageData.currentChosenLevel - 1];
			}
			HazardOffObject.SetActive (false);
			// Types 4, 8, 25 and 26 show a wave counter starting at "Wave: 0/N". Types 10, 11 and
			// 17 through 22 show a hazard countdown from 60 seconds. Other types hide the bar.
			if (curStage.typeStage == 4 || curStage.typeStage == 8 || curStage.typeStage == 25 || curStage.typeStage == 26) {
				showTime = 1;
				totalWave = CountWave (curStage.EnemyPattern);
				SetWaveNumber (0);
				timeBar.SetActive (true);
			} else if (curStage.typeStage == 10 || curStage.typeStage == 11 || (curStage.typeStage >= 17 && curStage.typeStage <= 22)) {
				SetHazardTimeNumber (60);
				timeBar.SetActive (true);
			} else {
				timeBar.SetActive (false);
			}
		} else {
			timeBar.SetActive (false);
		}

		RefreshFriendPlayer ();
	}

	/// <summary>
	/// With no friend chosen, the face and friend button are hidden. Otherwise the face sprite
	/// comes from the friend's first monster type, loaded as "Faces/Face-" plus its name.
	/// </summary>
	protected void RefreshFriendPlayer ()
	{
		RenleLia.UserRelationResult curFriend = Common.App.GetInstance ().curFriend;
		if (curFriend == null) {
			friendFace.enabled = false;
			ButtonFriend.gameObject.SetActive (false);
		} else {
			curFriend.GetUserMonsters ();
			int curMonstId = curFriend.monsterUseType [0];
			string monsterName = Dictionary.MonsterDict.MonsterName [curMonstId];
			GameObject prefab = CacheObject.Instance.GetResourcesLoad ("Faces/Face-" + monsterName);
			friendFace.sprite = prefab.GetComponent<SpriteRenderer> ().sprite;
			ButtonFriend.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Counts the comma-separated entries that begin with "w", plus one. For example, "e,w,e,w,e"
	/// gives 1 + 2 = 3. Each entry needs at least one character for Substring(0, 1).
	/// </summary>
	protected int CountWave (string pattern)
	{
		string[] arr = pattern.Split (',');
		int num = 1;
		for (int i = 0; i < arr.Length; i++) {
			if (arr [i].Substring (0, 1) == "w") {
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Produces text like "Wave: 2/3"; does nothing unless Init turned the wave counter on.
	/// </summary>
	public void SetWaveNumber (int numSummon)
	{
		if (showTime == 0)
			return;
		totalTimeText.text = "Wave: " + numSummon + "/" + totalWave;
	}

	public void SetHazardTimeNumber (int timeLeft)
	{
		totalTimeText.text = "Hazard In:\n" + timeLeft + "s";
	}

	/// <summary>
	/// Only acts in the "GameArea" scene. True activates the lock overlay with a "Lock" trigger and
	/// hides the time bar. False fires "Unlock" without deactivating the object and shows the time
	/// bar again.
	/// </summary>
	public void SetHazardOffObject (bool onOff)
	{
		if (SceneManager.GetActiveScene ().name != "GameArea") {
			return;
		}
		if (onOff) {
			HazardOffObject.SetActive (onOff);
			HazardOffObject.GetComponent<Animator> ().SetTrigger ("Lock");
		} else {
			HazardOffObject.GetComponent<Animator> ().SetTrigger ("Unlock");
		}
		timeBar.SetActive (!onOff);
	}

	public void SetHazardOffTimeNumber (int timeLeft)
	{
		totalTimeHazardOff.text = timeLeft + "s";
	}

	/// <summary>
	/// The stage is built before any intro. Halloween event stages always open the mission screen;
	/// other levels play their opening story only in "GameArea" when one exists.
	/// </summary>
	protected virtual void FinishInitScreen ()
	{
		StageCreator.Instance.InitStage ();
		if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
			ShowMissionStage ();  
		} else {
			if (Dictionary.StoryDict.HasStoryLines (StageData.currentChosenLevel) && SceneManager.GetActiveScene ().name == "GameArea") {
				ShowStoryStage ();
			} else {
				ShowMissionStage ();  
			}
		}
	}

	/// <summary>
	/// Returns without effect when no storyline controller is assigned, so the stage would wait
	/// with no intro.
	/// </summary>
	protected virtual void ShowStoryStage ()
	{
		if (storyLineController == null) {
			return;
		}
		storyLineController.SetActive (true);
		storyLineController.GetComponent<StorylineController> ().SetBeginStory (StageData.currentChosenLevel);
	}

	protected virtual void ShowEndStoryStage ()
	{
		if (storyLineController == null) {
			return;
		}
		storyLineController.SetActive (true);
		storyLineController.GetComponent<StorylineController> ().SetEndStory (StageData.currentChosenLevel);
	}

	protected virtual void ShowMessageHint ()
	{
		String curHint = Dictionary.StoryDict.GetHint (StageData.currentChosenLevel);
		popupMessageHint.GetComponent<MessageHintPopup> ().SetHint (curHint);
		popupMessageHint.GetComponent<MessageHintPopup> ().Show (true);
	}

	/// <summary>
	/// Re-enables the refresh and summon buttons, which the PvP path disables.
	/// </summary>
	protected virtual void ShowMissionStage ()
	{
		missionScreen.SetActive (true);
		ButtonRefresh.interactable = true;
		buttonSummonOff.GetComponent<Button> ().interactable = true;
		buttonSummonOn.GetComponent<Button> ().interactable = true;
	}

	public void ShowVictoryFanfare ()
	{
		popupVictoryFanfare.GetComponent<VictoryFanfarePopup> ().Show (true);
		popupVictoryFanfare.GetComponent<Animator> ().SetTrigger ("StartFanfare");
	}

	public void ShowDefeatFanfare ()
	{
		popupDefeatFanfare.GetComponent<DefeatFanfarePopup> ().Show (true);
		popupDefeatFanfare.GetComponent<Animator> ().SetTrigger ("StartFanfare");
	}

	public void HideVictoryFanfare ()
	{
		popupVictoryFanfare.GetComponent<VictoryFanfarePopup> ().Show (false);
	}

	public void HideDefeatFanfare ()
	{
		popupDefeatFanfare.GetComponent<DefeatFanfarePopup> ().Show (false);
	}

	public void ShowLevelUpPopup (int prevLevel, int buttonFunction)
	{
		SFXObject.Instance.PlaySoundFX (this.rewardSFX);
		popupLevel.GetComponent<LevelUpPopup> ().SetNewStats (prevLevel, buttonFunction);
		popupLevel.GetComponent<LevelUpPopup> ().Show (true);
	}

	public void ShowMessageNotif (string notif)
	{
		messageNotif.GetComponent<MessageSummon> ().ShowMessage (notif);
	}

	/// <summary>
	/// The clock advances only while the state is "playing", so pausing freezes it. The remaining
	/// time is shown rounded, for example 29.6 shows "30". Once it reaches zero, TimerPassed is
	/// called every frame for as long as the state stays "playing".
	/// </summary>
	protected void UpdateTime ()
	{
		if (!isUsingTimeLimit) {
			return;
		}
		if (MainBoardData.stateMacine != "playing") {
			return;
		}
		timePassed += Time.deltaTime;
		float remainTime = timeMaximum - timePassed;
		timerText.text = Mathf.RoundToInt (remainTime).ToString ();
		if (remainTime <= 0) {
			Common.BattlePlay.Instance.TimerPassed ();
		}
	}

	/// <summary>
	/// Restarts the count from zero and shows the full limit until the first UpdateTime.
	/// </summary>
	public void SetTimerLimit (float maximumTime)
	{
		isUsingTimeLimit = true;
		timePassed = 0;
		timeMaximum = maximumTime;
		timerObjPlacement.SetActive (true);
		timerText.text = timeMaximum.ToString ();
	}

	/// <summary>
	/// After the opening story, a level hint is shown first if there is one; FinishWithHint then
	/// opens the mission screen.
	/// </summary>
	public void FinishStoryAndStartStage ()
	{
		if (Dictionary.StoryDict.HasHint (StageData.currentChosenLevel)) {
			ShowMessageHint ();
		} else {
			ShowMissionStage ();
		}
		storyLineController.SetActive (false);
	}

	/// <summary>
	/// Path after the ending story: the result window opens once the story closes.
	/// </summary>
	public void FinishStoryAndShowResult ()
	{
		ShowResultWindow ();
		storyLineController.SetActive (false);
	}

	public void FinishWithHint ()
	{
		ShowMissionStage ();
	}
	//Ending basic

	//Updating Time
	void Update ()
	{
		CheckDeviceButton ();
		UpdateNumbers ();
		RefreshText ();
		UpdateTime ();

		// Service results arrive through GAMESTATE and are handled here on the main loop, one
		// frame after they are set.
		switch (GAMESTATE) {
		case STATE_LOADING:
			CheckLongLoading ();
			break;
		case STATE_DISCONNECT:
			DisconnectedState ();
			break;
		case STATE_SUCCESS_SERVICE:
			SuccessServiceContinue ();
			break;
		}
	}

	/// <summary>
	/// Counters only move upward, at 5 per second. At 60 fps that is about 0.083 per frame, so 10
	/// new gold take about 2 seconds. On reaching the target, the counter snaps to it and the bar's
	/// "stop" trigger ends the "bigger" animation.
	/// </summary>
	protected void UpdateNumbers ()
	{
		if (StageData.goldCollect > curMoney) {
			curMoney += Time.deltaTime * 5;
			if (curMoney >= StageData.goldCollect) {
				curMoney = StageData.goldCollect;
				CoinBar.GetComponent<Animator> ().SetTrigger ("stop");
			}
		}

		if (StageData.treasureCollect > curTreasure) {
			curTreasure += Time.deltaTime * 5;
			if (curTreasure >= StageData.treasureCollect) {
				curTreasure = StageData.treasureCollect;
				TreasureBar.GetComponent<Animator> ().SetTrigger ("stop");
			}
		}
	}

	public void StopAnimation ()
	{
		CoinBar.GetComponent<Animator> ().SetTrigger ("stop");
		TreasureBar.GetComponent<Animator> ().SetTrigger ("stop");
	}

	/// <summary>
	/// The "bigger" animation keeps running until UpdateNumbers or StopAnimation sends "stop".
	/// </summary>
	public void PlayGetCoin ()
	{
		SFXObject.Instance.PlaySoundFX (coinSound);
		CoinBar.GetComponent<Animator> ().SetTrigger ("bigger");
	}

	public void PlayGetTreasure ()
	{
		SFXObject.Instance.PlaySoundFX (treasureSound);
		TreasureBar.GetComponent<Animator> ().SetTrigger ("bigger");
	}

	public void PlayGetGem ()
	{
	}

	public void PlayGetTicket ()
	{
		SFXObject.Instance.PlaySoundFX (treasureSound);
	}

	//Ending Updating time

	protected void RefreshText ()
	{
		// Concatenating with string.Empty turns the rounded count into text.
		totalMoneyText.text = string.Empty + Mathf.RoundToInt (curMoney);
		totalTreasureText.text = string.Empty + Mathf.RoundToInt (curTreasure);
	}

	protected void RefreshDisplay ()
	{
		buttonSummonOn.SetActive (MainBoardData.autoSummon);
	}

	/// <summary>
	/// Flips auto-summon and shows the matching button.
	/// </summary>
	public void AutoSummonButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		MainBoardData.autoSummon = !MainBoardData.autoSummon;
		RefreshDisplay ();
	}

	/// <summary>
	/// In PvP the pause is also sent to the opponent, even when PauseGame returns early because the
	/// state is not "playing".
	/// </summary>
	public void PauseButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		PauseGame ();
		if (StageData.isPvP) {
			GameNetwork.Instance.SendPauseGame (StageData.pvpID);
		}
	}

	/// <summary>
	/// Pause and resume only act on the exact strings "playing" and "Paused", so repeated calls do
	/// nothing.
	/// </summary>
	public void PauseGame ()
	{
		if (MainBoardData.stateMacine != "playing") {
			return;
		}
		MainBoardData.stateMacine = "Paused"; 
		pauseScreen.SetActive (true);
	}

	public void ResumeGame ()
	{
		if (MainBoardData.stateMacine != "Paused") {
			return;
		}
		MainBoardData.stateMacine = "playing"; 
		pauseScreen.SetActive (false);
	}

	/// <summary>
	/// Costs half the shaman's lives by integer division, so 7 lives deal 3 damage. The button
	/// stays disabled until ShowMissionStage or StartTheBattle enables it again.
	/// </summary>
	public void RefreshButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		App.GetInstance ().puzzle.RefreshingBlock (); 
		int life = BattlePlay.Instance.GetShamanPlayerLifes () / 2;
		BattlePlay.Instance.DamageShamanPlayer (life);
		ButtonRefresh.interactable = false;
	}

	/// <summary>
	/// The friend can be summoned once; the button is hidden afterward.
	/// </summary>
	public void SummonFriendButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		BattlePlay.Instance.InstantiateAlliesMonster ();
		ButtonFriend.gameObject.SetActive (false);
	}

	public void ShowNewMonsterDisplay (int momonType)
	{
		newMonsterScreen.GetComponent<UnlockNewMonster> ().ShowMe (momonType);
		newMonsterScreen.GetComponent<UnlockNewMonster> ().Show (true);
	}

	/// <summary>
	/// Starts timing the wait. CheckLongLoading turns a wait longer than Utils.LONG_TO_WAIT into
	/// STATE_DISCONNECT.
	/// </summary>
	public void ShowLoading ()
	{
		timerLoading = 0;
		GAMESTATE = STATE_LOADING;
		LoadingPopup.SetActive (true);
	}

	/// <summary>
	/// Setting -1 stops the timing, so a finished request cannot later be treated as a timeout.
	/// </summary>
	public void HideLoading ()
	{
		timerLoading = -1;
		LoadingPopup.SetActive (false);
	}

	protected void CheckLongLoading ()
	{
		if (timerLoading >= 0) {
			timerLoading += Time.deltaTime;
			if (timerLoading >= Utils.LONG_TO_WAIT) {
				//Disconnected State
				timerLoading = -1;
				GAMESTATE = STATE_DISCONNECT;
			}
		}
	}

	/// <summary>
	/// Handled for a single frame. Any handlers still on dSuccessServiceContinue stay subscribed
	/// and run on the next success.
	/// </summary>
	protected void DisconnectedState ()
	{
		GAMESTATE = STATE_RUNNING;
		HideLoading ();
		popupMessage.GetComponent<MessagePopup> ().SetComment (Utils.MESSAGE_NO_CONN);
	}

	/// <summary>
	/// SavePlayData also calls this directly when no cloud save happens, so the follow-up then runs
	/// in the same call instead of on the next frame.
	/// </summary>
	protected virtual void SuccessServiceContinue ()
	{
		GAMESTATE = STATE_RUNNING;
		HideLoading ();
		this.dSuccessServiceContinue ();
	}

	/// <summary>
	/// Rounds the free slots left after the won monsters up to a bundle of 5 to 25 slots, at 1 gem
	/// per 5. For example, 12 free gives 15 slots for 3 gems. From CheckLeaveStage the free count
	/// is zero or below, which always gives 5 slots for 1 gem. At 25 or more free, the count stays
	/// as is with price 0.
	/// </summary>
	public void ShowMessageMore ()
	{
		int remainInv = PlayerData.totalPlayerInventory - (PlayerData.TotalMonsterInInventory () + monsterAddition.Length);
		int gemPrice = 0;
		if (remainInv == 0) {
			remainInv = 5;
			gemPrice = 1;
		} else if (remainInv < 5) {
			remainInv = 5;
			gemPrice = 1;
		} else if (remainInv < 10) {
			remainInv = 10;
			gemPrice = 2;
		} else if (remainInv < 15) {
			remainInv = 15;
			gemPrice = 3;
		} else if (remainInv < 20) {
			remainInv = 20;
			gemPrice = 4;
		} else if (remainInv < 25) {
			remainInv = 25;
			gemPrice = 5;
		}
		totalNeededGem = gemPrice;
		totalNeededSpace = remainInv;
		PlayerData.curPriceForFuseOrSell = gemPrice;
		popupMessageMore.GetComponent<MoreInventoryPopupInResult> ().SetComment ("You need more space for your inventory. Buy " + remainInv + " more space?", Utils.BUY_INVENTORY);
		popupMessageMore.GetComponent<MoreInventoryPopupInResult> ().sellPrice.text = gemPrice.ToString ();
		popupMessageMore.GetComponent<MoreInventoryPopupInResult> ().Show (true);
	}

	public void HideMessageMore ()
	{
		popupMessageMore.GetComponent<MoreInventoryPopupInResult> ().Show (false);
	}

	public void ShowMessageMoreGem ()
	{
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().SetComment (Utils.MESSAGE_MORE_GEM);
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().Show (true);
	}

	public void HideMessageMoreGem ()
	{
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().Show (false);
	}

	public void ShowMessageReward ()
	{
		popupMessageReward.GetComponent<RewardPopup> ().SetComment (string.Empty, Utils.BUY_INVENTORY);
		popupMessageReward.GetComponent<RewardPopup> ().Show (true);
	}

	public void HideMessageReward ()
	{
		popupMessageReward.GetComponent<RewardPopup> ().Show (false);
	}

	public void ShowShopGem ()
	{
		screenShopGem.GetComponent<ShopGemScreen> ().Show (true);
	}

	public void HideShopGem ()
	{
		screenShopGem.GetComponent<ShopGemScreen> ().Show (false);
	}

	public void GoToConfirmPay ()
	{
		popupMessageMore.GetComponent<MoreInventoryPopupInResult> ().Show (true);
	}

	public void GoToMessageGemBought ()
	{
		popupMessageReward.GetComponent<RewardPopup> ().Show (true);
	}

	/// <summary>
	/// Plays the reward sound and buys the space. The inventory reward popup appears only when
	/// every monster fit; then the gem shop closes.
	/// </summary>
	public void GemBoughtThenShowInventory ()
	{
		SFXObject.Instance.PlaySoundFX (rewardSFX);
		if (InventorySpaceBought ())
			ShowMessageReward ();
		HideShopGem ();
	}

	/// <summary>
	/// Spends the price and grants the space chosen by ShowMessageMore, then retries adding the won
	/// monsters and returns that result.
	/// </summary>
	public bool InventorySpaceBought ()
	{
		PlayerData.ReduceGem (totalNeededGem);
		PlayerData.AddInventorySpace (totalNeededSpace);
		return AddMonstersToInven ();
	}

	public void SetMonsterAddition (int[] monsters)
	{
		this.monsterAddition = monsters;
	}

	/// <summary>
	/// The destination is stored first so that MoreInventoryResult can resume it once the inventory
	/// popup is dealt with.
	/// </summary>
	public void GoToNextStage ()
	{
		lastCondition = GOTONEXTSCREEN;
		if (!CheckLeaveStage ())
			return;
		ExecuteLastCondition ();
	}

	public void GoToMainScreen ()
	{
		lastCondition = GOTOMAINSCREEN;
		if (!CheckLeaveStage ())
			return;
		ExecuteLastCondition ();
	}

	public void RetryGame ()
	{
		lastCondition = GOTORETRY;
		if (!CheckLeaveStage ())
			return;
		ExecuteLastCondition ();
	}

	/// <summary>
	/// Leaving is blocked when held plus won reaches capacity. For example, with capacity 20, 18
	/// held and 2 won, 20 is at least 20, so the buy-space popup opens. Otherwise the monsters are
	/// added, and leaving goes ahead even if some were turned into gold.
	/// </summary>
	protected bool CheckLeaveStage ()
	{
		if (monsterAddition == null) {
			return true;
		}
		if (PlayerData.TotalMonsterInInventory () + monsterAddition.Length >= PlayerData.totalPlayerInventory) {
			ShowMessageMore ();
			return false;
		}
		AddMonstersToInven ();
		return true;
	}

	/// <summary>
	/// Resumes the stored destination only when every won monster found a place.
	/// </summary>
	public void MoreInventoryResult ()
	{
		if (!AddMonstersToInven ())
			return;
		ExecuteLastCondition ();
	}

	/// <summary>
	/// The tutorial scene goes straight to "MainScreenTutorial". After the tutorial, "next" saves
	/// and exits through FinishToMainScreen. Before it ends, the level advances and the scene
	/// reloads through FinishToRetry.
	/// </summary>
	public void ExecuteLastCondition ()
	{
		switch (lastCondition) {
		case GOTONEXTSCREEN:
			if (SceneManager.GetActiveScene ().name == "GameAreaTutorial") {
				SceneManager.LoadScene ("MainScreenTutorial");
			} else {
				if (App.GetInstance ().tutorialEnd) {
					this.dSuccessServiceContinue += FinishToMainScreen;
					SavePlayData ();
				} else {
					StageData.GoToNextLevel ();
					this.dSuccessServiceContinue += FinishToRetry;
					SavePlayData ();
				}
			}
			break;
		case GOTOMAINSCREEN:
			this.dSuccessServiceContinue += FinishToMainScreen;
			SavePlayData ();
			break;

		case GOTORETRY:
			RetryLevel ();
			break;
		}
	}

	/// <summary>
	/// A monster counts as placed when GetNewMonster returns true; zero ids are skipped. Each
	/// unplaced monster pays 50 gold per star, so a 3-star and a 2-star give 250. Returns false
	/// when any gold was paid. newGuys is sized by StageData.treasureCollect, which must be at
	/// least the number of unplaced monsters.
	/// </summary>
	protected bool AddMonstersToInven ()
	{
		int[] newGuys = new int[StageData.treasureCollect];
		int collector = 0;
		for (int i = 0; i < monsterAddition.Length; i++) {
			if (monsterAddition [i] != 0 && PlayerData.GetNewMonster (monsterAddition [i]) == false) {
				newGuys [collector] = monsterAddition [i];
				collector++;
			}
		}
		if (collector > 0) {
			int retVal = 0;
			for (int i = 0; i < newGuys.Length; i++) {
				if (newGuys [i] != 0) {
					int monType = newGuys [i];
					int monStar = Common.Utils.GetStarNumberOfMonster (monType);
					int goldGot = monStar * 50;
					retVal += goldGot;
				}
				newGuys [i] = 0;
			}
			PlayerData.ReceiveMoney (retVal);
			popupMessageReward.GetComponent<RewardPopup> ().SetComment ("You got " + retVal + " golds", Utils.SELL_MONSTER);
			popupMessageReward.GetComponent<RewardPopup> ().Show (true);
			return false;
		} else {
			return true;
		}
	}

	public void MakeBrightRed ()
	{
		redBorderScreen.GetComponent<AutoDisappear> ().TurnBright ();
	}

	/// <summary>
	/// Both fanfares close first. After the tutorial, a win in "GameArea" with an ending story
	/// plays that story first; FinishStoryAndShowResult then opens the result. Losses are logged as
	/// "Player_lose".
	/// </summary>
	public void ShowResultScreenResult (bool isWin)
	{
		HideVictoryFanfare ();
		HideDefeatFanfare ();
		resultBattle = isWin;
		if (isWin) {
			if (App.GetInstance ().tutorialEnd && Dictionary.StoryDict.HasEndStoryLines (StageData.currentChosenLevel) && SceneManager.GetActiveScene ().name == "GameArea") {
				ShowEndStoryStage ();
			} else {
				ShowResultWindow ();
			}
		} else {
			Utils.SendAnalyticView ("Player_lose");
			ShowResultWindow ();
		}
	} 
    
	protected void ShowResultWindow ()
	{
		resultScreen.GetComponent<ResultScreen> ().initResult (resultBattle);
	}

	/// <summary>
	/// A retry costs one life. When refilling takes more than zero seconds, a "full heart"
	/// notification is scheduled for that moment. With no lives left, only a message is shown and
	/// nothing is saved.
	/// </summary>
	protected void RetryLevel ()
	{
		if (PlayerData.stat_life > 0) {
			PlayerData.ReduceLife (1);
			double expiredIn = PlayerData.getTimeNeededTillLifeFull ();
			if (expiredIn > 0) {
				NotificationController.SendTimeNotificationToSelf ("You have full heart.", (int)expiredIn);
			}
			// The loading popup and timeout cover the save. The souls and state are cleared so the
			// reloaded stage starts fresh.
			ShowLoading ();
			MainBoardData.stateMacine = string.Empty;
			MainBoardData.blueSoul = 0;
			MainBoardData.greenSoul = 0;
			MainBoardData.redSoul = 0;
			MainBoardData.yellowSoul = 0;
			MainBoardData.purpleSoul = 0;
			MainBoardData.whiteSoul = 0;
			this.dSuccessServiceContinue += FinishToRetry;
			SavePlayData ();
		} else {
			popupMessage.GetComponent<MessagePopup> ().SetComment (Utils.MESSAGE_NO_LIFE);
		}
	}

	/// <summary>
	/// Unsubscribes before loading so that a later success cannot fire this handler again.
	/// </summary>
	public void FinishToRetry ()
	{
		this.dSuccessServiceContinue -= FinishToRetry;
		SceneManager.LoadScene ("GameArea");
	}

	/// <summary>
	/// With a friend set, the invite popup comes first for either result. Otherwise a win goes to
	/// the ticket check and a loss to the shop suggestion.
	/// </summary>
	public void FinishToMainScreen ()
	{
		this.dSuccessServiceContinue -= FinishToMainScreen;
		if (resultBattle) {
			if (App.GetInstance ().curFriend != null) {
				ShowMessageInviteFriend ();
			} else {
				CheckGoToMainScreen ();
			}
		} else {
			if (App.GetInstance ().curFriend != null) {
				ShowMessageInviteFriend ();
			} else {
				CheckAvailableToShop ();
			}
		}
	}

	/// <summary>
	/// getTicket is a one-shot flag, cleared before the free-gem video popup is offered.
	/// </summary>
	public void CheckGoToMainScreen ()
	{
		Utils.Log ("Check to main screen " + StageData.getTicket);
		if (StageData.getTicket) {
			StageData.getTicket = false;
			popupVideoFreeGem.GetComponent<VideoFreeGemPopup> ().Show (true);
		} else {
			GoToMainScreenNow ();
		}
	}

	public void GoToMainScreenNow ()
	{
		SceneManager.LoadScene ("MainScreen");
	}

	public void ShowMessage (int type)
	{
		popupMessage.GetComponent<MessagePopup> ().SetComment (type);
	}

	//Function for PVP
	protected void FinishInitScreenForPvP ()
	{
		// In PvP the buttons stay locked until StartTheBattle; the host sends ready and its stats
		// at once through ScreenReady.
		isStageInited = false;
		timerLoading = -1;
		missionScreen.GetComponent<PvPMissionPopup> ().Show ();
		missionScreen.SetActive (true);
		ButtonRefresh.interactable = false;
		buttonSummonOn.GetComponent<Button> ().interactable = false;
		buttonSummonOff.GetComponent<Button> ().interactable = false;
		ScreenReady ();
	}

	/// <summary>
	/// Only the host sends here; the client sends its own stats in GetReady. The order is hp,
	/// damage, four team monsters, four levels and six spell stats, matching GetClientData's
	/// parameters.
	/// </summary>
	protected void ScreenReady ()
	{
		if (!StageData.asClient) {
			GameNetwork.Instance.SendReady (StageData.pvpID);
			PlayerData.RefreshStat ();
			GameNetwork.Instance.SendStatusList (StageData.pvpID,
				PlayerData.stat_hp, PlayerData.stat_damage, PlayerData.playerTeam [0], PlayerData.playerTeam [1], PlayerData.playerTeam [2], PlayerData.playerTeam [3],
				PlayerData.GetLevelMonsterInInventory (0), PlayerData.GetLevelMonsterInInventory (1), PlayerData.GetLevelMonsterInInventory (2), PlayerData.GetLevelMonsterInInventory (3),
				PlayerData.stat_damage_fire, PlayerData.stat_damage_blizzard, PlayerData.stat_damage_thunder, PlayerData.stat_damage_vine, PlayerData.stat_damage_blackhole, PlayerData.stat_damage_heal
            );
		}
	}

	/// <summary>
	/// Ignored on the host. The client takes its id from Utils.GetIDFor(Network.isServer) before
	/// replying with its stats.
	/// </summary>
	public void GetReady (int who)
	{
		if (!StageData.asClient)
			return;
		StageData.pvpID = Common.Utils.GetIDFor (Network.isServer);
		GameNetwork.Instance.SendClientStatusList (StageData.pvpID,
			PlayerData.stat_hp, PlayerData.stat_damage, PlayerData.playerTeam [0], PlayerData.playerTeam [1], PlayerData.playerTeam [2], PlayerData.playerTeam [3],
			PlayerData.GetLevelMonsterInInventory (0), PlayerData.GetLevelMonsterInInventory (1), PlayerData.GetLevelMonsterInInventory (2), PlayerData.GetLevelMonsterInInventory (3),
			PlayerData.stat_damage_fire, PlayerData.stat_damage_blizzard, PlayerData.stat_damage_thunder, PlayerData.stat_damage_vine, PlayerData.stat_damage_blackhole, PlayerData.stat_damage_heal
        );
	}

	/// <summary>
	/// Stores the opponent's stats in PvPStageData, then builds the PvP stage. The host sends a
	/// start count of 3 and starts at once; the client waits for GetStartSignal.
	/// </summary>
	public void GetClientData (int life, int damage, int momon1 = 0, int momon2 = 0, int momon3 = 0, int momon4 = 0,
	                           int lvl1 = 0, int lvl2 = 0, int lvl3 = 0, int lvl4 = 0,
	                           int stat_meteor = 0, int stat_blizzard = 0, int stat_thunder = 0, int stat_vine = 0, int stat_blackhole = 0,int stat_heal = 0)
	{
		PvPStageData.pTotemLife = life;
		PvPStageData.pTotemDamage = damage;
		PvPStageData.pMonsters [0] = momon1;
		PvPStageData.pMonsters [1] = momon2;
		PvPStageData.pMonsters [2] = momon3;
		PvPStageData.pMonsters [3] = momon4;
		PvPStageData.pMonsterLevel [0] = lvl1;
		PvPStageData.pMonsterLevel [1] = lvl2;
		PvPStageData.pMonsterLevel [2] = lvl3;
		PvPStageData.pMonsterLevel [3] = lvl4;
		PvPStageData.pStatSpellFire = stat_meteor;
		PvPStageData.pStatSpellBlizzard = stat_blizzard;
		PvPStageData.pStatSpellThunder = stat_thunder;
		PvPStageData.pStatSpellVine = stat_vine;
		PvPStageData.pStatSpellBlackhole = stat_blackhole;
		PvPStageData.pStatSpellHeal = stat_heal;

		BattlePlayPvP.mPvPInstance.InitPvPStage ();

		isStageInited = true;
		if (!StageData.asClient) {
			GameNetwork.Instance.SendStartCount (3);
			StartTheBattle ();
		}
	}

	public void GetStartSignal ()
	{
		StartTheBattle ();
	}

	/// <summary>
	/// Setting "playing" enables the back key, the timer and the puzzle; it also clears any loading
	/// timeout and unlocks the buttons.
	/// </summary>
	public void StartTheBattle ()
	{
		MainBoardData.stateMacine = "playing";
		App.GetInstance ().battle.StartBattleCall ();
		App.GetInstance ().puzzle.StartTheGame ();
		if (StageData.isPvP) {
			missionScreen.GetComponent<PvPMissionPopup> ().Dismiss ();
		}
		ButtonRefresh.interactable = true;
		buttonSummonOn.GetComponent<Button> ().interactable = true;
		buttonSummonOff.GetComponent<Button> ().interactable = true;
		timerLoading = -1f;
	}

	/// <summary>
	/// Locks the puzzle and moves the state off "playing", which stops pausing and the timer, then
	/// shows the server-disconnect message.
	/// </summary>
	public void PlayerDisconnected ()
	{
		MainBoardData.lockPuzzle = true;
		MainBoardData.stateMacine = "paused";
		popupMessage.GetComponent<MessagePopup> ().SetComment (Utils.MESSAGE_SERVER_DISCON);
	}

	public void CloseBattle ()
	{
		// Stops the network connection when one exists, then saves and exits through
		// FinishToMainScreen.
		if (ConnectMaster.Instance != null) {
			ConnectMaster.Instance.StopConnection ();
		}
		this.dSuccessServiceContinue += FinishToMainScreen;
		SavePlayData ();
	}

	//Functions for Data save
	public void SavePlayData ()
	{
		// Without a service connector, or when offline, the follow-up runs immediately. Otherwise
		// the data is saved locally and then in the cloud, and the follow-up runs on a later frame
		// through GAMESTATE.
		if (ShamanServiceConnector.Instance != null) {
			SaveLocal.Save ();
			if (!App.GetInstance ().isOffline) {
				UpdateSaveDataInCloud ();
			} else {
				SuccessServiceContinue ();
			}
		} else {
			SuccessServiceContinue ();
		}
	}

	protected void InitWebServiceConnection ()
	{
		ShamanServiceConnector.Instance.dDisconnected += Disconnected;
	}

	/// <summary>
	/// Removes both handlers so the connector no longer calls this screen.
	/// </summary>
	protected void UnInitWebServiceConnection ()
	{
		ShamanServiceConnector.Instance.dDisconnected -= Disconnected;
		ShamanServiceConnector.Instance.dUpdateSaveData -= UpdateSaveDataInCloudCallback;
	}

	/// <summary>
	/// Only records the state; Update shows the message on the next frame.
	/// </summary>
	public void Disconnected ()
	{
		GAMESTATE = STATE_DISCONNECT;
	}

	public void UpdateSaveDataInCloud ()
	{
		// Until both tutorials are done, the cloud save is skipped and treated as a success on the
		// next frame.
		if (!App.GetInstance ().tutorialEnd || !App.GetInstance ().tutorialUpgradeEnd) {
			GAMESTATE = STATE_SUCCESS_SERVICE;
			return;
		}
		ShowLoading ();
		timerLoading = 0;
		RenleLia.SaveDataInput saveData = Common.Utils.UpdateSaveDataInput (App.GetInstance ().curUser);
		ShamanServiceConnector.Instance.UpdateSaveData (saveData);
		ShamanServiceConnector.Instance.dUpdateSaveData += UpdateSaveDataInCloudCallback;
	}

	public void UpdateSaveDataInCloudCallback (bool isSuccess)
	{
		// The callback unsubscribes first, so each save request is handled once.
		ShamanServiceConnector.Instance.dUpdateSaveData -= UpdateSaveDataInCloudCallback;
		if (isSuccess) {
			GAMESTATE = STATE_SUCCESS_SERVICE;
		} else {
			GAMESTATE = STATE_DISCONNECT;
		}
	}
	//End Data save

	protected void CheckAvailableToShop ()
	{
		// Counts the normal summons affordable with money plus the silver summons affordable with
		// gems. If any summon is affordable, buying a monster is suggested; otherwise upgrading
		// the team.
		int normalSummons = Mathf.FloorToInt (PlayerData.stat_money / Utils.PRICE_NORMAL);
		int silverSummons = Mathf.FloorToInt (PlayerData.stat_gem / Utils.PRICE_SILVER);
		if (normalSummons + silverSummons > 0) {
			ShowMessageBuyMonster ();
		} else {
			ShowMessageUpgradeTeam ();
		}
	}

	public void ShowMessageBuyMonster ()
	{
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().SetComment (Utils.MESSAGE_GET_MONSTER);
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().Show (true);
	}

	public void ShowMessageUpgradeTeam ()
	{
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().SetComment (Utils.MESSAGE_GO_UPGRADE);
		popupMessageMoreGem.GetComponent<MoreThingPopup> ().Show (true);
	}

	public void ShowMessageInviteFriend ()
	{
		// Does nothing when no friend is set.
		if (App.GetInstance ().curFriend == null) {
			return;
		}
		popupMessageInvite.GetComponent<FriendInvitePopup> ().Show (true);
	}

	public void InsertBefriendToCloud ()
	{
		// Sends a relation record linking the current user to the friend, stamped with UTC times.
		// On success, SuccessAddFriend continues to CheckGoToMainScreen.
		ShowLoading ();
		timerLoading = 0;
		RenleLia.RelationDataInput befrienData = new RenleLia.RelationDataInput ();
		befrienData.UserDataId = App.GetInstance ().curUser.UserDataId;
		befrienData.friendUserDataId = App.GetInstance ().curFriend.UserDataId;
		befrienData.friendUserName = App.GetInstance ().curFriend.username;
		befrienData.friendUserLevel = App.GetInstance ().curFriend.level;
		befrienData.totalUnlockedLevel = 0;
		befrienData.createdAt = DateTime.UtcNow;
		befrienData.updatedAt = DateTime.UtcNow;
		ShamanServiceConnector.Instance.InsertNewRelation (befrienData);
		ShamanServiceConnector.Instance.dInsertNewRelation += InsertBefriendToCloudCallback;
	}

	public void InsertBefriendToCloudCallback (bool isSuccess)
	{
		// Unsubscribes before acting; a failure goes to the disconnect state and no follow-up is
		// queued.
		ShamanServiceConnector.Instance.dInsertNewRelation -= InsertBefriendToCloudCallback;
		if (isSuccess) {
			this.dSuccessServiceContinue += SuccessAddFriend;
			GAMESTATE = STATE_SUCCESS_SERVICE;
		} else {
			GAMESTATE = STATE_DISCONNECT;
		}
	}

	protected void SuccessAddFriend ()
	{
		this.dSuccessServiceContinue -= SuccessAddFriend;
		CheckGoToMainScreen ();
	}

	public void ShowMessageRewardVideo ()
	{
		// Grants 1 gem for a watched video and shows it in the reward popup.
		SFXObject.Instance.PlaySoundFX (this.rewardSFX);
		PlayerData.ReceiveGem (1);
		popupMessageReward.GetComponent<RewardPopup> ().SetComment ("You Got 1 Gem", Utils.BONUS_VIDEO);
		popupMessageReward.GetComponent<RewardPopup> ().Show (true);
	}

	public void SkipMessageRewardVideo ()
	{
		// Skipped and unavailable videos only show a message and grant nothing.
		popupMessage.GetComponent<MessagePopup> ().SetComment (Utils.MESSAGE_VIDEO_SKIPPED);
	}

	public void FailMessageRewardVideo ()
	{
		popupMessage.GetComponent<MessagePopup> ().SetComment (Utils.MESSAGE_VIDEO_UNAVAILABLE);
	}
}
