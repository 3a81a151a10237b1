/*
 * Lets the player choose a helper friend, or no one, before entering the chosen stage. Show labels
 * the screen with the stage description and asks MainScreen for the friends' help data. The
 * description comes from the Halloween table or the regular table, depending on
 * StageData.statusStageType. SetFriendDisplays sorts the entries by level, highest first, then
 * builds pooled rows with a toggle, name, level and first monster. Picking a row stores that
 * friend in Common.App.curFriend, while solo play clears it. Either way, MainScreen then enters
 * the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RenleLia;

public class FriendScreen : MenuScreen {
    private const float LEFTMOST_DISPLAY = 9.5f;
    private const float UPMOST_DISPLAY = -60f;
    private const float DISTANCEY_DISPLAY = -110f;

    private const float HEIGHT_VALUE = -112f;
    private const float TOP_VALUE = 646f;

    public GameObject friendList;
    public GameObject friendCheckPanel;
    public UnityEngine.UI.Text stageNumberText;
    private int totalFriend;

    private GameObject[] listDisplays = new GameObject[0];
    private System.Collections.ArrayList unusedDisplays = new System.Collections.ArrayList();

    /// <summary>
    /// Sorted by level before display, so a row's index also points into this array in
    /// FriendButtonListener.
    /// </summary>
    protected UserRelationResult[] friendListInputs = new UserRelationResult[0];

    private static FriendScreen instance = null;
    public static FriendScreen Instance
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
            Dictionary.StageEntry currentStage;
            if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE)
            {
                // currentChosenLevel is 1-based, so stage 1 reads index 0 of whichever table
                // applies.
                currentStage = Dictionary.StageDict.HalloweenStages[StageData.currentChosenLevel - 1];
            }
            else
            {
                currentStage = Dictionary.StageDict.stages[StageData.currentChosenLevel - 1];
            }
            stageNumberText.text = currentStage.Desc;
            MainScreen.Instance.GetFriendsHelp();
        }
    }

    protected void RefreshDisplay()
    {
        CreateFriendDisplay();
    }

    private void ClearFriendDisplay()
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

    private void CreateFriendDisplay()
    {
        // Rows from the previous list go to the pool before listDisplays is replaced with one slot
        // per friend.
        ClearFriendDisplay();
        int curDisplay = 0;
        float widthFriendList = friendList.GetComponent<RectTransform>().sizeDelta.x;

        totalFriend = friendListInputs.Length;
        listDisplays = new GameObject[totalFriend];
        for (int i = 0; i < totalFriend; i++)
        {
            GameObject newDisplay;
            if (unusedDisplays.Count > 0)
            {
                newDisplay = (GameObject)unusedDisplays[0];
                newDisplay.SetActive(true);
                unusedDisplays.RemoveAt(0);
            }
            else
                newDisplay = Instantiate(friendCheckPanel) as GameObject;
            newDisplay.name = "Display_" + i;
            newDisplay.transform.SetParent(friendList.transform);

            friendListInputs[i].GetUserMonsters();
            int monsterType = friendListInputs[i].monsterUseType[0];
            string monsterName = monsterType >= 0 ? Dictionary.MonsterDict.MonsterName[monsterType] : string.Empty;
            newDisplay.GetComponent<FriendCheckPanel>().SetData(friendListInputs[i].username, friendListInputs[i].level, 
                monsterName, i);
            // Every rebuilt row starts unticked, including pooled rows that were ticked before.
            newDisplay.GetComponent<FriendCheckPanel>().ChangeToogle(false);
            newDisplay.GetComponent<FriendCheckPanel>().functionNum = 1;
            newDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
            newDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(widthFriendList - 19f, 98.1f);
            newDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, UPMOST_DISPLAY + curDisplay * DISTANCEY_DISPLAY);
            listDisplays[i] = newDisplay;
            curDisplay++;
        }
        friendList.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // Rows are placed 110 apart, but the height grows by 112 per row. Six rows give 646 + 6 ×
        // -112 = -26. Five rows or fewer are capped to 0.
        float newBottom = TOP_VALUE + curDisplay * HEIGHT_VALUE;
        if (newBottom > 0) newBottom = 0;
        friendList.GetComponent<RectTransform>().offsetMin = new Vector2(0, newBottom);

        MainScreen.Instance.CloseLoading();

    }

    /// <summary>
    /// Unticks every row except pos. The toggle on row pos keeps its current state.
    /// </summary>
    public void ChangeTooglePosition(int pos)
    {
        for (int i = 0; i < listDisplays.Length; i++ )
        {
            if(i != pos)
            {
                listDisplays[i].GetComponent<FriendCheckPanel>().ChangeToogle(false);
            }
        }
    }

    // for BackoutButton in Friend Scene
    public void BackoutButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.CloseFriendWindow();
    }
    public void SoloButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        // Clears curFriend before entering, so an earlier friend choice does not carry into this
        // level.
        Common.App.GetInstance().curFriend = null;
        MainScreen.Instance.EnterLevel();
    }
    public void FriendButtonListener(int num)
    {
        SFXObject.Instance.PlaySoundButton();
        // num is the row index, which matches the sorted friendListInputs.
        Common.App.GetInstance().curFriend = friendListInputs[num];
        MainScreen.Instance.EnterLevel();
    }
    
    public void SetFriendDisplays(UserRelationResult[] displays)
    {
        friendListInputs = displays;
        RearrangeFriendListInputs();
        CreateFriendDisplay();
    }

    // Sort by level from highest to lowest
    protected void RearrangeFriendListInputs()
    {
        // Selection sort: for each position i, it scans the rest of the array for the highest
        // level and swaps that entry into i. Example with levels [3, 7, 5]: at i=0 it swaps 7 to
        // the front, giving [7, 3, 5]; at i=1 it picks 5, giving [7, 5, 3]. Among equal highest
        // levels the first one found is kept, because only a strictly greater level replaces it.
        // Empty and one-element arrays are left unchanged.
        int highestIndex = -1;
        UserRelationResult temp = new UserRelationResult();
        for(int i = 0; i < friendListInputs.Length; i++)
        {
            temp = friendListInputs[i];
            highestIndex = i;
            for(int j = (i + 1); j < friendListInputs.Length; j++)
            {
                if(friendListInputs[j].level > temp.level)
                {
                    temp = friendListInputs[j];
                    highestIndex = j;
                }
            }
            friendListInputs[highestIndex] = friendListInputs[i];
            friendListInputs[i] = temp;
        }
    }
}
