/*
 * Builds the team-editing screen: four team panels, one per slot of PlayerData.playerTeam, and a
 * scrolling grid with one tile per inventory slot. Show switches the team preview camera on or
 * off. When showing, it waits 0.1 seconds before RefreshDisplay and shows a loading indicator
 * meanwhile. The grid build closes that indicator and restores the saved scroll position. Tiles
 * are pooled, and tapping a tile or a team panel records the monster index and opens the status
 * screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EditTeamScreen : MenuScreen {
    /// <summary>
    /// Grid layout in anchored units. Columns step right by DISTANCEX_DISPLAY and rows step down by
    /// DISTANCEY_DISPLAY, starting from the top-left tile.
    /// </summary>
    private const float LEFTMOST_DISPLAY = 70f;
    private const float UPMOST_DISPLAY = -75f;
    private const float DISTANCEX_DISPLAY = 134f;
    private const float DISTANCEY_DISPLAY = -145f;

    /// <summary>
    /// Sets the content height: the bottom offset is TOP_VALUE plus HEIGHT_VALUE for each row,
    /// capped at 0.
    /// </summary>
    private const float TOP_VALUE = 507f;
    private const float HEIGHT_VALUE = -146.5f;

    public GameObject[] PanelAllMonster = new GameObject[4];
    public Button[] ButtonAllMonster = new Button[4];

	public GameObject[] curInvenDisplay;

    public GameObject displayCreator;

    public GameObject parentDisplay;
    public Text totalText;
    public GameObject teamCamera;

    GameObject[] listDisplayMonster = new GameObject[0];
    System.Collections.ArrayList unusedDisplays = new System.Collections.ArrayList();

    int tempX = 0;
    int tempY = 0;
    int curInventoryCreatedNumber = 0;

    /// <summary>
    /// Normalized vertical scroll position, where 1 is the top. It is saved when a tile opens the
    /// status screen and applied again after the next grid build.
    /// </summary>
    protected float lastPositionScroll = 1f;

    private static EditTeamScreen instance = null;
    public static EditTeamScreen Instance
    {
        get{ return instance;}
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
    void Start()
    {
        
    }
    public override void Show(bool isShow)
    {
        base.Show(isShow);
        teamCamera.GetComponent<TeamShow>().Show(isShow);
        if (isShow)
        {
            MainScreen.Instance.ShowLoading();
            Invoke("RefreshDisplay", 0.1f);
        }
    }

    private void RefreshDisplay()
    {
        EditNLSPanel();
        CreateAMonsterDisplay();
        totalText.text = PlayerData.TotalMonsterInInventory() + "/" + PlayerData.inventory.Length;
    }

    private void ClearMonsterDisplay()
    {
        for (int i = 0; i < listDisplayMonster.Length; i++)
        {
            if (listDisplayMonster[i] != null)
            {
                listDisplayMonster[i].SetActive(false);
                unusedDisplays.Add(listDisplayMonster[i]);
            }
        }
        // Resized to the inventory length so that each slot gets one tile. The old tiles are now
        // held only by the pool.
        listDisplayMonster = new GameObject[PlayerData.inventory.Length];
    }

    private void CreateAMonsterDisplay()
    {
        ClearMonsterDisplay();

        int curRow = 0;
        int curCol = 0;
        for (int i = 0; i < PlayerData.inventory.Length; i++)
        {
            GameObject newDisplay;
            // Reuses a pooled tile when one is available. Otherwise it instantiates a new one from
            // displayCreator.
            if (unusedDisplays.Count > 0)
            {
                newDisplay = (GameObject)unusedDisplays[0];
                unusedDisplays.RemoveAt(0);
            }
            else 
                newDisplay = Instantiate(displayCreator) as GameObject;
            newDisplay.name = "Display_" + i;
            newDisplay.transform.SetParent(parentDisplay.transform);
            newDisplay.GetComponent<ButtonPickupMonster>().numberIndexMonster = i;
            newDisplay.GetComponent<ButtonPickupMonster>().functionNumber = 2;
            newDisplay.GetComponent<ButtonPickupMonster>().RefreshAll();
            newDisplay.transform.localScale = new Vector3(1f, 1f, 1f);
            Vector2 newPosition = new Vector2(LEFTMOST_DISPLAY + curCol * DISTANCEX_DISPLAY, UPMOST_DISPLAY + curRow * DISTANCEY_DISPLAY);
            newDisplay.GetComponent<RectTransform>().anchoredPosition = newPosition;

            newDisplay.SetActive(true);
            listDisplayMonster[i] = newDisplay;

            curCol++;
            // Four columns per row. The i check avoids starting an empty row after the last tile.
            // With 10 slots the rows hold 4, 4 and 2 tiles and curRow ends at 2. With 8 slots
            // curRow ends at 1.
            if (curCol > 3 && i< PlayerData.inventory.Length -1)
            {
                curCol = 0;
                curRow++;
            }
        }

        parentDisplay.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
        // For example, curRow 2 gives 507 + 3 × -146.5 = 67.5, which is capped to 0. curRow 4
        // gives -225.5, which stretches the content downward so it can scroll.
        float newBottom = TOP_VALUE + (curRow + 1) * HEIGHT_VALUE;
        if (newBottom > 0) newBottom = 0;
        parentDisplay.GetComponent<RectTransform>().offsetMin = new Vector2(0, newBottom);

        MainScreen.Instance.CloseLoading();
        GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = lastPositionScroll;
    }
    void EditNLSPanel()
    {
        // A team slot counts as empty when playerTeam[i] is 0 or less: its panel is hidden and its
        // button disabled. PanelAllMonster, ButtonAllMonster and playerTeam share the same index.
        for (int i = 0; i < PanelAllMonster.Length; i++)
        {
            GameObject t = PanelAllMonster[i];
            if (PlayerData.playerTeam[i] <=0)
            {
				t.SetActive (false);
                ButtonAllMonster[i].interactable = false;
			}
            else
            {
				PanelAllMonster [i].SetActive (true);
                PanelAllMonster[i].GetComponent<PanelMonster>().EditNL(i);
                ButtonAllMonster[i].interactable = true;
            }
        }
    }

    public void BookButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToMonsterBook();
    }

    public void MonsterButtonListener(int num)
    {
        // Empty inventory slots, with a value of 0 or less, are ignored and play no sound.
        if (PlayerData.inventory[num] <= 0) return;
        SFXObject.Instance.PlaySoundButton();
        PlayerData.curChosenMonsterIndex = num;
        if (PlayerData.isnew_inventory[num])
        {
            PlayerData.isnew_inventory[num] = false;
        }
        MainScreen.Instance.GoToMonsterStatus();
        lastPositionScroll = GetComponentInChildren<ScrollRect>().verticalNormalizedPosition;
    }
    public void ButtonPanelMonsterButtonListener(int num)
    {
        
        // Maps a team slot to its inventory index. A value of -1 means the team slot holds no
        // monster.
        int k = PlayerData.indexMonsterInUse[num];
        if (k == -1) return;
        if (PlayerData.inventory[k] <= 0) return;
        SFXObject.Instance.PlaySoundButton();
        PlayerData.curChosenMonsterIndex = k;
        if (PlayerData.isnew_inventory[k])
        {
            PlayerData.isnew_inventory[k] = false;
        }
        MainScreen.Instance.GoToMonsterStatus();
    }

    public void DeactiveIntertableButton(int numberButton)
    {
        GameObject obj = GameObject.Find("Display_"+numberButton);
        obj.GetComponent<Button>().interactable = false;
    }
    public void DeactiveBackButton()
    {
        // Expects the back button to be the first child of this screen's first child.
        transform.GetChild(0).GetChild(0).GetComponent<Button>().interactable = false;
    }
}
