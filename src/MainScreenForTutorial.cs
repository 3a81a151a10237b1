/*
 * Drives an upgrade tutorial on top of MainScreen by moving one shared counter,
 * App.stepTutorialUpgrade, through numbered steps. stepPlus adds one to the counter, and checkStep
 * then redraws the guide character, speech bubble, arrow (panah) and button locks for the new
 * step. CloseLoading and the TutorialStepN overrides move the counter when a screen finishes
 * loading or a highlighted button is pressed. Each of them acts only at its expected step, so a
 * press at any other step does nothing. At 24 and above the tutorial ends: a reward popup shows
 * and player data is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Common;
using System.Xml.Schema;
using System.Xml.XPath;
using Dictionary;

public class MainScreenForTutorial : MainScreen {
	/// <summary>
	/// Turned on for steps that only show dialogue, and off whenever the arrow points at a specific
	/// button the player must press.
	/// </summary>
	public GameObject tappingButton;

	/// <summary>
	/// Pointer object that checkStep and the TutorialStepN overrides move, rotate and scale onto
	/// the next button to press.
	/// </summary>
	public GameObject panah;
	public GameObject vala;
	public GameObject valaPointing;
	public GameObject valaBuble;
	public Text valaText;
	public Image valaFace;
	/// <summary>
	/// Indexed directly by step; the code uses indices 0, 4 and 6, so the array needs at least
	/// seven entries.
	/// </summary>
	public Sprite[] valaSprites;
	public AudioClip sfxFairy;

	/// <summary>
	/// Locked at step 10, then unlocked at step 13 with a listener that leads to TutorialStep11.
	/// </summary>
	public Button StatusFuseButton;
	public Button FusionBackButton;
	/// <summary>
	/// Receives the TutorialStep16 listener at step 20.
	/// </summary>
	public Button ConfirmConfirmButton;
	/// <summary>
	/// Locked on the showStoreMonster path and again at step 6.
	/// </summary>
	public Button ButtonSummonPack;

	/// <summary>
	/// Restarts the tutorial at step 0 and clears the end flag every time the screen initialises,
	/// before base initialisation runs.
	/// </summary>
	protected override void InitMainScreen()
	{
		Common.App.GetInstance().stepTutorialUpgrade = 0;
        Common.App.GetInstance().tutorialUpgradeEnd = false;

        checkStep();
		tappingButton.SetActive(true);
		// Skips ahead to step 5 and writes its dialogue directly, because checkStep already ran
		// for step 0 and its step-5 branch only moves the arrow; the arrow itself is not
		// repositioned here.
		if(PlayerData.showStoreMonster)
		{
			Common.App.GetInstance().stepTutorialUpgrade = 5;
			tappingButton.SetActive(true);
			ButtonSummonPack.interactable = false;
			valaText.text = "Good. Remember your monsters is automatically stored in your inventory.";
			valaFace.sprite = valaSprites[4];
			valaPointing.SetActive(false);
		}
		
		base.InitMainScreen();
	}

	/// <summary>
	/// Overridden with an empty body and without calling base, so no world-map setup runs on this
	/// screen.
	/// </summary>
	protected override void InitWorldMap()
	{
	}

	/// <summary>
	/// Steps that have no branch in checkStep (for example 3, 8, 10 or 11) keep the current
	/// dialogue and arrow.
	/// </summary>
	public void stepPlus()
	{
		SFXObject.Instance.PlaySoundFX(sfxFairy);
		Common.App.GetInstance().stepTutorialUpgrade++;
		checkStep();
	}

    /// <summary>
    /// Compares the counter against exact values in an if/else chain. Only the last branch uses
    /// &gt;= 24, so any step past 23 re-runs the reward and the save.
    /// </summary>
    public void checkStep()
    {
        if (Common.App.GetInstance().stepTutorialUpgrade == 0) {
            valaText.text = "Wow you are great! It is a completely flawless victory.";
            valaFace.sprite = valaSprites[4];
            valaPointing.SetActive(false);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 1) {
            valaText.text = "But don't get it to your head yet. You need more team members for the next stages.";
            valaFace.sprite = valaSprites[6];
            valaPointing.SetActive(false);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 2) {
            valaText.text = "Now. I will explain how to summon new monsters. First, tap on the 'Store' button.";
            valaFace.sprite = valaSprites[0];
            valaPointing.SetActive(false);
            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(120, -345);
            panah.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 0);
            // The tap prompt is hidden, so the only way forward is TutorialStep1, which acts only
            // at step 2.
            tappingButton.SetActive(false);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 4)
        {
            valaText.text = "For this tutorial, a special pack has been prepared. You can summon 5 monsters for free.";
            valaFace.sprite = valaSprites[4];
            valaPointing.SetActive(false);
            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(185, 200);
            tappingButton.SetActive(false);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 5)
        {
            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(85, -54);
            panah.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 6)
        {
            ButtonSummonPack.interactable = false;
            valaText.text = "Next, I will teach you how to manage your team. \nLet's return to the main menu";
            valaFace.sprite = valaSprites[0];
            valaPointing.SetActive(true);
            tappingButton.SetActive(false);
            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(-243, 288);
            // Turns the arrow by 180 degrees to point at the return control; step 7 sets the
            // rotation back to 0.
            panah.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 180);
            panah.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 7)
        {
            valaText.text = "To manage your monsters, go tap on the 'Team' button";
            valaFace.sprite = valaSprites[0];
            valaPointing.SetActive(false);
            // Moves the guide to the other side of the screen and mirrors the bubble with a
            // negative x scale. The text gets the same x flip, and step 9 restores all three
            // scales.
            vala.transform.localScale = new Vector3(1, 1, 1);
            vala.GetComponent<RectTransform>().anchoredPosition = new Vector2(530, -82);
            valaBuble.transform.localScale = new Vector3(-1, 1, 1);
            valaBuble.GetComponent<RectTransform>().anchoredPosition = new Vector2(161, 161);
            valaText.transform.localScale = new Vector3(-1, 1, 1);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(-224, -336);
            panah.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 9)
        {
            valaText.text = "Now, let's try to add the monster you just got to your team member.";
            valaFace.sprite = valaSprites[0];
            valaPointing.SetActive(false);
            tappingButton.SetActive(false);

            vala.transform.localScale = new Vector3(-1, 1, 1);
            vala.GetComponent<RectTransform>().anchoredPosition = new Vector2(70, -95);
            valaBuble.transform.localScale = new Vector3(1, 1, 1);
            valaBuble.GetComponent<RectTransform>().anchoredPosition = new Vector2(352, 75);
            valaText.transform.localScale = new Vector3(1, 1, 1);

            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(-66, 88);

            // Locks every team slot except index 1 and the back button, so the player can only
            // pick that one slot and cannot leave the screen.
            teamWindow.GetComponent<EditTeamScreen>().DeactiveIntertableButton(0);
            teamWindow.GetComponent<EditTeamScreen>().DeactiveIntertableButton(2);
            teamWindow.GetComponent<EditTeamScreen>().DeactiveIntertableButton(3);
            teamWindow.GetComponent<EditTeamScreen>().DeactiveIntertableButton(4);
            teamWindow.GetComponent<EditTeamScreen>().DeactiveIntertableButton(5);

            teamWindow.GetComponent<EditTeamScreen>().DeactiveBackButton();

            // GameObject.Find returns only active objects, so Display_1 must be active at this
            // point. Its click calls TutorialStep6, which acts only at step 9.
            GameObject buttonDisplay1 = GameObject.Find("Display_1");
            buttonDisplay1.GetComponent<Button>().onClick.AddListener(() => {TutorialStep6();} );
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 12)
        {
            valaText.text = "To strengthen your monster. You need to fuse it with other monsters.";
            valaFace.sprite = valaSprites[6];
            valaPointing.SetActive(false);
            valaPointing.SetActive(true);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 13)
        {
            valaText.text = "Now we will try to fuse the monster you just choose";
            valaFace.sprite = valaSprites[6];
            valaPointing.SetActive(false);
            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(-66, 88);
            panah.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            tappingButton.SetActive(false);
            // Adds a second listener to Display_1 that leads to TutorialStep10, which acts only at
            // step 13. The listener from step 9 stays attached but does nothing at this step.
            GameObject buttonDisplay1 = GameObject.Find("Display_1");
            buttonDisplay1.GetComponent<Button>().onClick.AddListener(() => { TutorialStep10(); });
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 16)
        {
            // Hides the guide's parent object; it stays hidden until CloseLoading at step 23 shows
            // it again.
            Transform parentInstance = vala.transform.parent;
            parentInstance.gameObject.SetActive(false);
            // j runs from 3 to 5, so Display_3, Display_4 and Display_5 are locked, leaving
            // Display_2 as the first material slot.
            for (int i = 0; i < 3; i++)
            {
                int j = i + 3;
                GameObject buttonDisplay = GameObject.Find("Display_" + j);
                buttonDisplay.GetComponent<Button>().interactable = false;
            }
            panah.SetActive(true);
            panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(-200, 55);
            GameObject buttonDisplay2 = GameObject.Find("Display_2");
            // The counter is set to 17 here rather than by stepPlus, because TutorialStep12 on
            // Display_2 acts only at 17.
            Common.App.GetInstance().stepTutorialUpgrade = 17;
            buttonDisplay2.GetComponent<Button>().onClick.AddListener(() => { TutorialStep12(); });
            tappingButton.SetActive(false);
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade >= 24)
        {
            tappingButton.SetActive(false);
            vala.SetActive(false);
            valaBuble.SetActive(false);
            // Shows the tutorial bonus reward, marks the tutorial as finished both on App and in
            // PlayerData, then saves.
            popupMessageReward.GetComponent<RewardPopup>().SetComment("You got 20 gems!", Common.Utils.BONUS_TUTORIAL);
            popupMessageReward.GetComponent<RewardPopup>().Show(true);
            App.GetInstance().tutorialUpgradeEnd = true;
            PlayerData.hasTutorial = false;
            SavePlayData();
        }
    }

	/// <summary>
	/// Runs after base CloseLoading. At steps 2, 7, 14 and 23, where the tutorial waits for a
	/// screen to open, it shows the guide and advances by one step without calling checkStep.
	/// </summary>
	public override void CloseLoading()
	{
		base.CloseLoading();
		if(Common.App.GetInstance().stepTutorialUpgrade == 2)
		{
			vala.SetActive(true);
			valaBuble.SetActive(true);
			Common.App.GetInstance().stepTutorialUpgrade = 3;
			valaText.text = "Ok, this is the store menu. You can summon monsters here using gold or gem.";
			valaFace.sprite = valaSprites[0];
			valaPointing.SetActive(true);
			panah.SetActive(false);
			tappingButton.SetActive(true);
		}
		else if(Common.App.GetInstance().stepTutorialUpgrade == 7)
		{
			vala.SetActive(true);
			valaBuble.SetActive(true);
			valaText.text = "This is the team management menu. You can swap your team members or do fusion here";
			valaFace.sprite = valaSprites[0];
			valaPointing.SetActive(true);
			Common.App.GetInstance().stepTutorialUpgrade = 8;
			tappingButton.SetActive(true);
		}
        else if (Common.App.GetInstance().stepTutorialUpgrade == 14)
        {
            // Moves to 15 and locks the fusion back button, so the player has to stay in fusion.
            Common.App.GetInstance().stepTutorialUpgrade = 15;
            vala.SetActive(true);
            valaBuble.SetActive(true);
            valaText.text = "This is the fusion menu. Now choose three monsters to be used as fusion materials";
            valaFace.sprite = valaSprites[0];
            valaPointing.SetActive(true);
            tappingButton.SetActive(true);
            panah.SetActive(false);
            FusionBackButton.interactable = false;
        }
        else if (Common.App.GetInstance().stepTutorialUpgrade == 23)
        {
            // Sets the step to 24 but only writes the closing dialogue. The reward branch of
            // checkStep runs on the next stepPlus, which moves to 25 and matches >= 24.
            Common.App.GetInstance().stepTutorialUpgrade = 24;
            tappingButton.SetActive(true);
            vala.SetActive(true);
            valaBuble.SetActive(true);
            Transform parentInstance = vala.transform.parent;
            parentInstance.gameObject.SetActive(true);
            valaText.text = "Great, with this you have finished all the tutorial.\nGood luck for you.";
            valaFace.sprite = valaSprites[4];
            valaPointing.SetActive(false);
        }
	}

	/// <summary>
	/// At step 2, opens the monster shop, disables its back button and hides the guide. The counter
	/// stays at 2 so that CloseLoading can move it to 3.
	/// </summary>
	public override void TutorialStep1()
	{
		if (Common.App.GetInstance().stepTutorialUpgrade == 2)
		{
			SFXObject.Instance.PlaySoundButton();
			GoToShopMonster();
			shopMonsterWindow.GetComponent<ShopMonsterScreen>().setBackBtnoff();
			vala.SetActive(false);
			valaBuble.SetActive(false);
			panah.SetActive(false);
		}
	}

	/// <summary>
	/// At step 7, opens team editing and hides the guide; CloseLoading then moves the counter from
	/// 7 to 8.
	/// </summary>
	public override void TutorialStep2()
	{
		if (Common.App.GetInstance().stepTutorialUpgrade == 7)
		{
			SFXObject.Instance.PlaySoundButton();
			GoToEditTeam();
			vala.SetActive(false);
			valaBuble.SetActive(false);
			panah.SetActive(false);
		}
	}

	/// <summary>
	/// The base handler always runs; the tutorial part runs only at step 6, where it closes the
	/// open windows, moves to 7 and redraws.
	/// </summary>
	public override void TutorialStep5()
	{
		base.TutorialStep5();
		if (Common.App.GetInstance().stepTutorialUpgrade == 6)
		{
			SFXObject.Instance.PlaySoundButton();
			MainScreen.Instance.CloseWindows();
			Common.App.GetInstance().stepTutorialUpgrade++;
			checkStep();
		}
	}

	/// <summary>
	/// At step 9, the Display_1 press moves to step 10, locks fusing in the status popup and wires
	/// the popup's select button to TutorialStep7.
	/// </summary>
	public override void TutorialStep6()
	{
		base.TutorialStep6();
		if (Common.App.GetInstance().stepTutorialUpgrade == 9)
		{
			Common.App.GetInstance().stepTutorialUpgrade = 10;
			panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -162);
			panah.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0);
			StatusFuseButton.interactable = false;
			monsterStatusPopup.GetComponent<MonsterStatusPopup>().SelectButton.onClick.AddListener(() => { TutorialStep7(); });
		}
	}

	/// <summary>
	/// At step 10, selecting the monster moves to 11 and brings back the tap prompt, so stepPlus
	/// can continue to 12 and 13.
	/// </summary>
	public override void TutorialStep7()
	{
		base.TutorialStep7();
		if (Common.App.GetInstance().stepTutorialUpgrade == 10)
		{
			valaText.text = "Great job. Next is how to strengthen your monster";
			valaFace.sprite = valaSprites[0];
			panah.SetActive(false);
			tappingButton.SetActive(true);
			Common.App.GetInstance().stepTutorialUpgrade = 11;
		}
	}

	/// <summary>
	/// At step 13, the Display_1 press unlocks the fuse button, wires it to TutorialStep11 and
	/// moves to 14.
	/// </summary>
	public override void TutorialStep10()
	{
		base.TutorialStep10();
		if (Common.App.GetInstance().stepTutorialUpgrade == 13)
		{
			panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(125, -142);
			StatusFuseButton.interactable = true;
			StatusFuseButton.onClick.AddListener(() => { TutorialStep11(); });
			Common.App.GetInstance().stepTutorialUpgrade = 14;
		}
	}

	/// <summary>
	/// At step 14, only hides the guide; the counter stays at 14 for CloseLoading, which moves it
	/// to 15.
	/// </summary>
	public override void TutorialStep11()
	{
		base.TutorialStep11();
		if (Common.App.GetInstance().stepTutorialUpgrade == 14)
		{
			vala.SetActive(false);
			valaBuble.SetActive(false);
			panah.SetActive(false);
		}
	}

	/// <summary>
	/// Display_2, Display_3 and Display_4 are unlocked one at a time. Each press at step 17, 18 and
	/// 19 enables the next slot, locks the one just pressed and moves the arrow, so the three
	/// presses must come in order.
	/// </summary>
	public override void TutorialStep12()
	{
		base.TutorialStep12();
		if (Common.App.GetInstance().stepTutorialUpgrade == 17)
		{
			panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(-65, 55);
			GameObject buttonDisplay3 = GameObject.Find("Display_3");
			buttonDisplay3.GetComponent<Button>().interactable = true;
			buttonDisplay3.GetComponent<Button>().onClick.AddListener(() => { TutorialStep13(); });
			Common.App.GetInstance().stepTutorialUpgrade = 18;
			GameObject buttonDisplay2 = GameObject.Find("Display_2");
			buttonDisplay2.GetComponent<Button>().interactable = false;
		}
	}

	public override void TutorialStep13()
	{
		base.TutorialStep13();
		if (Common.App.GetInstance().stepTutorialUpgrade == 18)
		{
			panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, 55);
			GameObject buttonDisplay4 = GameObject.Find("Display_4");
			buttonDisplay4.GetComponent<Button>().interactable = true;
			buttonDisplay4.GetComponent<Button>().onClick.AddListener(() => { TutorialStep14(); });
			Common.App.GetInstance().stepTutorialUpgrade = 19;
			GameObject buttonDisplay3 = GameObject.Find("Display_3");
			buttonDisplay3.GetComponent<Button>().interactable = false;
		}
	}

	/// <summary>
	/// After the last slot at step 19, moves to 20, wires the fusion button to TutorialStep15 and
	/// locks cancel.
	/// </summary>
	public override void TutorialStep14()
	{
		base.TutorialStep14();
		if (Common.App.GetInstance().stepTutorialUpgrade == 19)
		{
			GameObject buttonDisplay4 = GameObject.Find("Display_4");
			buttonDisplay4.GetComponent<Button>().interactable = false;
			panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(212, 125);
			Common.App.GetInstance().stepTutorialUpgrade = 20;
			monsterUpgradeWindow.GetComponent<MonsterUpgradeScreen>().fusionButton.onClick.AddListener(() => { TutorialStep15(); });
			monsterUpgradeWindow.GetComponent<MonsterUpgradeScreen>().cancelButton.interactable = false;
		}
	}

	/// <summary>
	/// At step 20, pressing fusion moves to 21 and wires the confirm button to TutorialStep16.
	/// </summary>
	public override void TutorialStep15()
	{
		base.TutorialStep15();
		if (Common.App.GetInstance().stepTutorialUpgrade == 20)
		{
			panah.GetComponent<RectTransform>().anchoredPosition = new Vector2(85, -65);
			panah.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1);
			Common.App.GetInstance().stepTutorialUpgrade = 21;
			ConfirmConfirmButton.onClick.AddListener(() => { TutorialStep16(); });
		}
	}

	/// <summary>
	/// At step 21, confirming moves to 22, hides the guide and wires the result popup's OK button
	/// to TutorialStep17.
	/// </summary>
	public override void TutorialStep16()
	{
		base.TutorialStep16();
		if (Common.App.GetInstance().stepTutorialUpgrade == 21)
		{
			panah.SetActive(false);
			Common.App.GetInstance().stepTutorialUpgrade = 22;
			vala.SetActive(false);
			valaBuble.SetActive(false);
			panah.SetActive(false);
			Button okButton = monsterUpdatePopup.GetComponent<MonsterUpdatePopup>().okButton;
			okButton.onClick.AddListener(() => { TutorialStep17(); });
		}
	}

	/// <summary>
	/// At step 22, OK moves to 23 and hides the guide's parent; CloseLoading at 23 then shows the
	/// final dialogue.
	/// </summary>
	public override void TutorialStep17()
	{
		base.TutorialStep17();
		if (Common.App.GetInstance().stepTutorialUpgrade == 22)
		{
			Common.App.GetInstance().stepTutorialUpgrade = 23;
			tappingButton.SetActive(false);
			Transform parentInstance = vala.transform.parent;
			parentInstance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Every frame, polls the device button, user data and lives, then picks a handler by GAMESTATE
	/// 2, 3 or 4; any other value does nothing more.
	/// </summary>
	void Update()
	{
		CheckDeviceButton();
		UpdateUserData();
		RefreshUserLifes();
		switch (GAMESTATE)
		{
			case 2:
				CheckLongLoading();
				break;
			case 3:
				DisconnectedState();
				break;
			case 4:
				SuccessServiceContinue();
				break;
		}
	}

	public override void FinishTutorialAndLoadNextScene()
	{
		// Attaches the OpeningScene load to dSuccessServiceContinue before SavePlayData starts, so
		// the scene does not change directly from this call.
		dSuccessServiceContinue += new MainScreen.OnSuccessServiceContinue(GoToNextSceneAfterTutorial);
		SavePlayData();
	}

	protected void GoToNextSceneAfterTutorial()
	{
		SceneManager.LoadScene("OpeningScene");
	}
}
