/*
 * Shows the player's friends as pooled rows in a scrolling column and sends gift requests. Show
 * asks MainScreen to fetch all friends. The result arrives through SetFriendDisplays, which stores
 * it, rebuilds the rows and finally closes the loading indicator. Each row shows the friend's
 * name, level, first team monster and days since the last request. Each row also carries its
 * index, which AskGiftFromFriend uses to look the friend up again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenleLia;

public class FriendListScreen : MenuScreen {
    private const float LEFTMOST_DISPLAY = 9.5f;
    private const float UPMOST_DISPLAY = -60f;
    private const float DISTANCEY_DISPLAY = -105f;

    private const float HEIGHT_VALUE = -100f;
    private const float TOP_VALUE = 646f;

    public GameObject friendList;
    public GameObject friendCheckPanel;
    
    private int totalFriend;

    private GameObject[] listDisplays = new GameObject[0];
    private System.Collections.ArrayList unusedDisplays = new System.Collections.ArrayList();

    /// <summary>
    /// Holds the latest friend data. Gift requests look up a row's index in this array, so the
    /// order here matches the order of the rows.
    /// </summary>
    protected RelationDataInput[] friendListInputs = new RelationDataInput[0];

    private static FriendListScreen instance = null;
    public static FriendListScreen Instance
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
            MainScreen.Instance.GetAllFriends();
        }
    }

    protected void RefreshDisplay()
    {
        CreateFriendDisplay();
    }

    /// <summary>
    /// Old rows are only deactivated and pooled, not destroyed. CreateFriendDisplay replaces
    /// listDisplays right after this call.
    /// </summary>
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

            // GetUserMonsters is called before monsterUseType is read. A negative first type
            // leaves the monster name empty; otherwise the type indexes MonsterDict.MonsterName.
            friendListInputs[i].GetUserMonsters();
            int monsterType = friendListInputs[i].monsterUseType[0];
            string monsterName = monsterType >= 0 ? Dictionary.MonsterDict.MonsterName[monsterType] : string.Empty;
            newDisplay.GetComponent<FriendListPanel>().SetData(friendListInputs[i].friendUserName, friendListInputs[i].friendUserLevel
                , monsterName, i, friendListInputs[i].totalDayPassedFromLastRequest);

            newDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
            newDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(widthFriendList - 18f, 98f);
            newDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, UPMOST_DISPLAY + curDisplay * DISTANCEY_DISPLAY);
            listDisplays[i] = newDisplay;
            curDisplay++;
        }
        friendList.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // The content height is 646 plus -100 for each friend, capped at 0. Ten friends give -354,
        // so the list scrolls.
        float newBottom = TOP_VALUE + curDisplay * HEIGHT_VALUE;
        if (newBottom > 0) newBottom = 0;
        friendList.GetComponent<RectTransform>().offsetMin = new Vector2(0, newBottom);

        MainScreen.Instance.CloseLoading();

    }

    public void SetFriendDisplays(RelationDataInput[] displays)
    {
        friendListInputs = displays;
        CreateFriendDisplay();
    }

    public void AskGiftFromFriend(int pos)
    {
        // Positions outside the array are ignored. The request sends the current user's username
        // together with the friend's user-data id and relation object id.
        if(pos >= 0 && pos < friendListInputs.Length)
        {
            MainScreen.Instance.SendAskGift(Common.App.GetInstance().curUser.username, friendListInputs[pos].friendUserDataId, friendListInputs[pos].objectId);
        }
    }
}
