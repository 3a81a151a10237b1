/*
 * Shows the details of the chosen stage before a battle and sends the player on to friend or team
 * selection with a chosen difficulty mode. Show opens the screen, fills the title and description
 * at once, sets the bonus monster displays and shows loading. Half a second later, RefreshDisplay
 * fills the team panels and field info and closes loading. Stage data comes from
 * StageDict.HalloweenStages when the stage type is the Halloween event, and from StageDict.stages
 * otherwise. One instance is kept in a static field set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Common;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Schema;
using System.Xml.XPath;
using Dictionary;

public class MissionScreen : MenuScreen {
    private static MissionScreen instance = null;
    public static MissionScreen Instance
    {
        get { return instance; }
    }
    public Text stageTitle;
    public Text stageDesc;
    public Text objectiveText;
    public Text stageField;
    public Text stageFieldStatus;
    public GameObject[] PanelAllMonster = new GameObject[4];
    public GameObject[] displays;
    public Camera teamCamera;

    public Button casualButton;
    public Button hardButton;
    public Button challengeButton;

    /// <summary>
    /// Keeps the first instance; any later copy destroys its own GameObject and returns before it
    /// can replace the static reference.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }

    protected void UpdateField()
    {
        // currentChosenLevel is 1-based, so level 1 reads entry 0.
        StageEntry info;
        if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
            info = StageDict.HalloweenStages[StageData.currentChosenLevel - 1];
        }
        else {
            info = StageDict.stages[StageData.currentChosenLevel - 1];
        }
        string objText = string.Empty;

        // Several stage types share the same text, and any type not listed falls back to the totem
        // objective.
        switch (info.typeStage) {
            case 1: objText = "Destroy Enemy Totem."; break;
            case 2: objText = "Protect The Fairy.\nDefeat The Boss."; break;
            case 3: objText = "Protect The Fairy.\nDestroy Enemy Totem."; break;
            case 4: objText = "Survive Enemy Waves."; break;
            case 5: objText = "Drop All Item Block.\nDefeat Enemy Shaman."; break;
            case 6: objText = "Protect The Fairy.\nDestroy Enemy Totem."; break;
            case 7: objText = "Drop All Item Blocks.\nDestroy Enemy Totem."; break;
            case 8: objText = "Survice Enemy Waves or\nDestroy Enemy Totem."; break;
            case 9: objText = "Defeat the Enemy Shaman."; break;
            case 10: objText = "Defeat the Enemy Totem.\n[Hazard Mode]"; break;
            case 11: objText = "Drop All Item Blocks.\nDefeat the Enemy Shaman.\n[Hazard Mode]"; break;
            case 12: case 23: case 24: objText = "Drop All Item Blocks.\nDefeat the Enemy Shaman."; break;
            case 13: case 14: case 15: case 16: objText = "Destroy the cage and save the fairies."; break;
            case 17: objText = "Protect The Fairy.\n[Hazard Mode]"; break;
            case 18: case 19: objText = "Survive Enemy Waves.\n[Hazard Mode]"; break;
            case 20: case 21: objText = "Destroy the cage and save the fairies.\n[Hazard Mode]"; break;
            case 22: objText = "Drop All Item Blocks.\nDefeat the Enemy Shaman.\n[Hazard Mode]"; break;
            case 25: case 26: objText = "It is Halloween! Survive the spiritual waves and collect the pumpkins!"; break;
            default: objText = "Destroy Enemy Totem."; break;
        }

        objectiveText.text = objText;
        stageTitle.text = "Stage " + StageData.currentChosenLevel;
        stageDesc.text = info.Desc;

        // Only typeBG values 1 to 6 are handled; any other value leaves both field texts as they
        // were for the previous stage.
        switch (info.typeBG) {
            case 1:
                stageField.text = "Jungle Field";
                stageFieldStatus.text = Utils.GetFieldStatusText(info.typeBG);
                break;
            case 2:
                stageField.text = "Snow Field";
                stageFieldStatus.text = Utils.GetFieldStatusText(info.typeBG);
                break;
            case 3:
                stageField.text = "Lava Field";
                stageFieldStatus.text = Utils.GetFieldStatusText(info.typeBG);
                break;
            case 4:
                stageField.text = "Desert Field";
                stageFieldStatus.text = Utils.GetFieldStatusText(info.typeBG);
                break;
            case 5:
                stageField.text = "Temple Field";
                stageFieldStatus.text = Utils.GetFieldStatusText(info.typeBG);
                break;
            case 6:
                stageField.text = "Halloween Time\t";
                stageFieldStatus.text = Utils.GetFieldStatusText(info.typeBG);
                break;
        }

        // Hard mode unlocks once the casual mode of this level is finished, and challenge mode
        // once hard is finished.
        hardButton.interactable = StageData.HasFinishCasualLevelFor(StageData.currentChosenLevel);
        challengeButton.interactable = StageData.HasFinishHardLevelFor(StageData.currentChosenLevel);
    }

    /// <summary>
    /// Hides each slot whose playerTeam entry is 0 or negative and fills the rest by index, so
    /// playerTeam needs at least as many entries as PanelAllMonster.
    /// </summary>
    void EditNLSPanel()
    {
        for (int i = 0; i < PanelAllMonster.Length; i++)
        {
            GameObject monsterModel1 = PanelAllMonster[i];
            if (PlayerData.playerTeam[i] <= 0) {
                monsterModel1.SetActive(false);
                continue;
            }

            PanelAllMonster[i].SetActive(true);
            PanelAllMonster[i].GetComponent<PanelMonster>().EditNL(i);
        }
    }

    public override void Show(bool isShow)
    {
        base.Show(isShow);
        // The team camera is told about both showing and hiding, not only showing.
        teamCamera.GetComponent<TeamShow>().Show(isShow);

        if (isShow)
        {
            stageTitle.text = "Stage " + StageData.currentChosenLevel;
            StageEntry info;
            if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
                info = StageDict.HalloweenStages[StageData.currentChosenLevel - 1];
            }
            else {
                info = StageDict.stages[StageData.currentChosenLevel - 1];
            }
            stageDesc.text = info.Desc;
            MainScreen.Instance.ShowLoading();
            CreateAMonsterDisplay();
            // Invoke calls RefreshDisplay by name after 0.5 seconds, and loading stays on screen
            // until then.
            Invoke("RefreshDisplay", 0.5f);
        }
    }

    void RefreshDisplay()
    {
        EditNLSPanel();

        UpdateField();

        MainScreen.Instance.CloseLoading();
    }

    /// <summary>
    /// Resets every display to type 0, so any display beyond the five that get filled stays empty.
    /// </summary>
    void ClearMonsterDisplay() {
        for (int i = 0; i < displays.Length; ++i) {
            displays[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
        }
    }

    /// <summary>
    /// Writes bonusMonster1 to bonusMonster5 into displays 0 to 4, so displays needs at least five
    /// entries; then every display refreshes.
    /// </summary>
    void CreateAMonsterDisplay() {
        ClearMonsterDisplay();

        StageEntry info;
        if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
            info = StageDict.HalloweenStages[StageData.currentChosenLevel - 1];
        }
        else {
            info = StageDict.stages[StageData.currentChosenLevel - 1];
        }

        displays[0].GetComponent<DisplayPickupMonster>().monsterType = info.bonusMonster1;
        displays[1].GetComponent<DisplayPickupMonster>().monsterType = info.bonusMonster2;
        displays[2].GetComponent<DisplayPickupMonster>().monsterType = info.bonusMonster3;
        displays[3].GetComponent<DisplayPickupMonster>().monsterType = info.bonusMonster4;
        displays[4].GetComponent<DisplayPickupMonster>().monsterType = info.bonusMonster5;

        for (int i = 0; i < displays.Length; ++i) {
            displays[i].GetComponent<DisplayPickupMonster>().RefreshAll();
        }
    }

    public void BackButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.ChangeToChooseStage();
    }

    /// <summary>
    /// Mode 1 is set by this listener, 2 by the hard listener and 3 by the challenge listener; all
    /// three then go to friend selection.
    /// </summary>
    public void BattleButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        StageData.currentChosenMode = 1;
        MainScreen.Instance.GoToFriendForMission();
    }

    public void BattleHardButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        StageData.currentChosenMode = 2;
        MainScreen.Instance.GoToFriendForMission();
    }

    public void BattleChallengeButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        StageData.currentChosenMode = 3;
        MainScreen.Instance.GoToFriendForMission();
    }

    public void TeamButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToTeamForMission();
    }

    void Update()
    {
        
    }
}
