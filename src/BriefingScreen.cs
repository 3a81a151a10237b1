/*
 * Shows the briefing for the chosen stage, with the title and description taken from
 * StageData.currentChosenLevel and the stage table. Showing or hiding the screen also shows or
 * hides the team preview on teamCamera. The back and battle buttons hide the screen and hand
 * control back to MainScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BriefingScreen : MenuScreen
{
    public Text stageTitle;
    public Text stageDesc;
    public GameObject[] displays;
    public Camera teamCamera;

    /// <summary>
    /// Singleton slot: Awake keeps the first instance and destroys the GameObject of any later
    /// duplicate.
    /// </summary>
    private static BriefingScreen instance = null;

    public static BriefingScreen Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Update()
    {
        stageTitle.text = "Stage " + StageData.currentChosenLevel;
        // The level is 1-based, so stage N reads index N-1 of the stages array.
        stageDesc.text = Dictionary.StageDict.stages[StageData.currentChosenLevel - 1].Desc;
    }

    public override void Show(bool isShow)
    {
        base.Show(isShow);
        teamCamera.GetComponent<TeamShow>().Show(isShow);
        if (isShow)
        {
            stageTitle.text = "Stage " + StageData.currentChosenLevel;
            stageDesc.text = Dictionary.StageDict.stages[StageData.currentChosenLevel - 1].Desc;
        }
    }

    public virtual void BackButtonListener()
    {
        Show(false);
        MainScreen.Instance.CloseBriefingWindow();
    }

    public virtual void BattleButtonListener()
    {
        Show(false);
        MainScreen.Instance.EnterLevel();
    }
}
