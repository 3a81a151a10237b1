/*
 * Lists the Halloween event stages the player has unlocked, as animated rows in a scrolling
 * column. Show calls SetEntries, which loads the stage entries and rebuilds the rows. On each
 * rebuild the old rows are deactivated and pooled, then reused before any new ones are made from
 * entryCheckPanel. At the end the content rect is resized to fit the rows and the loading
 * indicator is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventStageListScreen : MenuScreen
{
    private const float LEFTMOST_DISPLAY = 9.5f;
    private const float UPMOST_DISPLAY = -60f;
    private const float DISTANCEY_DISPLAY = -105f;

    private const float HEIGHT_VALUE = -100f;
    private const float TOP_VALUE = 646f;

    public GameObject entryList;
    public GameObject entryCheckPanel;

    private int totalDisplay;

    private GameObject[] listDisplays = new GameObject[0];
    private System.Collections.ArrayList unusedDisplays = new System.Collections.ArrayList();

    protected Dictionary.StageEntry[] entryListInputs = new Dictionary.StageEntry[0];

    private static EventStageListScreen instance = null;
    public static EventStageListScreen Instance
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

    public override void Show(bool isShow)
    {
        base.Show(isShow);
        if (isShow)
        {
            SetEntries();
        }
    }

    protected void RefreshDisplay()
    {
        CreateDisplay();
    }

    private void ClearDisplay()
    {
        for (int i = 0; i < listDisplays.Length; i++)
        {
            if (listDisplays[i] != null)
            {
                listDisplays[i].SetActive(false);
                unusedDisplays.Add(listDisplays[i]);
            }
        }
    }

    private void CreateDisplay()
    {
        ClearDisplay();
        int curDisplay = 0;
        float widthEntryList = entryList.GetComponent<RectTransform>().sizeDelta.x;
        int totalStage = entryListInputs.Length;
        // The array has one slot per stage, but only the first totalDisplay slots are filled. The
        // rest stay null, and ClearDisplay skips them.
        listDisplays = new GameObject[totalStage];

        // The number of rows is the cleared count plus one, capped at the number of stages. With 5
        // stages and 2 cleared, 3 rows show. With 5 cleared, all 5 show.
        totalDisplay = StageData.totalHalloweenEventClear + 1;
        if (totalDisplay > totalStage) totalDisplay = totalStage;

        for (int i = 0; i < totalDisplay; i++)
        {
            GameObject newDisplay;
            if (unusedDisplays.Count > 0)
            {
                newDisplay = (GameObject)unusedDisplays[0];
                newDisplay.SetActive(true);
                unusedDisplays.RemoveAt(0);
            }
            else
                newDisplay = Instantiate(entryCheckPanel) as GameObject;
            newDisplay.name = "Display_" + i;
            newDisplay.transform.SetParent(entryList.transform);
            
            Dictionary.StageEntry stage = entryListInputs[i];
            newDisplay.GetComponent<StageListPanel>().SetData(stage.Desc, i);

            newDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
            newDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(widthEntryList - 18f, 98f);
            // Rows stack downward 105 units apart, starting at -60. Row 0 sits at -60 and row 2 at
            // -270.
            newDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, UPMOST_DISPLAY + curDisplay * DISTANCEY_DISPLAY);
            // Passes 0.1 times the row index to each row's entry animation, so row 3 gets 0.3.
            newDisplay.GetComponent<StageListPanel>().StartAnimationGoInside(0.1f * i);
            
            listDisplays[i] = newDisplay;
            curDisplay++;
        }
        entryList.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // With 3 rows the bottom is 646 - 300 = 346, which is capped to 0. The content grows
        // downward only past 6 rows; for example, 8 rows give -154.
        float newBottom = TOP_VALUE + curDisplay * HEIGHT_VALUE;
        if (newBottom > 0) newBottom = 0;
        entryList.GetComponent<RectTransform>().offsetMin = new Vector2(0, newBottom);

        MainScreen.Instance.CloseLoading();

    }

    public void SetEntries()
    {
        entryListInputs = Dictionary.StageDict.HalloweenStages;
        CreateDisplay();
    }

    public void AskGiftFromFriend(int pos)
    {
        
    }
}
