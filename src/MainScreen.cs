/*
 * Runs the main menu scene as one MonoBehaviour that owns the world map, the header stats, every
 * menu window and popup, and the calls to the online service and store. Navigation keeps a stack
 * of byte window codes: GoTo* methods set status and push a code, Show* methods hide everything
 * through TurnOffAllWindow and show one window, and ReturnToPreviourWindow pops back. Service
 * requests show a loading overlay, and their callbacks only set GAMESTATE. Update then dispatches
 * on that state, and a success runs the handlers queued on dSuccessServiceContinue, most of which
 * unsubscribe themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

/// <summary>
/// Public GoTo*, Close* and service methods are reachable through the static Instance. The virtual
/// init, service, store and tutorial members can be overridden by a subclass.
/// </summary>
public class MainScreen : MonoBehaviour
{
    /// <summary>
    /// Window codes pushed onto navigation and stored in status. ReturnToPreviourWindow switches on
    /// them, so a window that must be restorable needs a code here, a GoTo/Show pair and a case in
    /// that switch.
    /// </summary>
    protected const byte CHOOSE_STAGE = 0;
    protected const byte TUTORIAL = 1;
    protected const byte CHOOSE_MISSION = 2;
    protected const byte CHOOSE_FRIEND_FOR_MISSION = 3;
    protected const byte MISSION_BRIEFING = 4;
    protected const byte PVP_POPUP = 5;
    protected const byte PVP_GLOBAL = 6;
    protected const byte PVP_LOCAL = 7;
    protected const byte CHOOSE_FRIEND_FOR_PVP = 8;
    protected const byte PVP_BRIEFING = 9;
    protected const byte EDIT_TEAM = 10;
    protected const byte SHOP_GEM = 11;
    protected const byte SHOP_MONEY = 12;
    protected const byte SHOP_LIFE = 13;
    protected const byte SHOP_MONSTER = 14;
    protected const byte SHOP_CHARACTER = 15;
    protected const byte SHOP_GEM_ONLY = 16;
    protected const byte COMM_FRIEND_LIST = 17;
    protected const byte COMM_FRIEND_INVITE = 18;
    protected const byte MAIL_INBOX = 19;
    protected const byte SETTING = 20;
    protected const byte CHARACTER_UPGRADE = 21;
    protected const byte FRIEND_POINT_POPUP = 22;
    protected const byte MONSTER_STATUS_POPUP = 23;
    protected const byte MONSTER_UPGRADE = 24;
    protected const byte MONSTER_BOOK = 25;
    protected const byte EDIT_TEAM_MISSION = 26;
    protected const byte CHAT_POPUP = 27;
    protected const byte CONFIRM_SELL_MONSTER = 28;
    protected const byte CONFIRM_FUSE_MONSTER = 29;
    protected const byte MONSTER_UPDATE_POPUP = 30;
    protected const byte CONFIRM_PAY = 31;
    protected const byte MESSAGE_MORE = 32;
    protected const byte MESSAGE_REWARD = 33;
    protected const byte MESSAGE_CONNECTING = 34;
    protected const byte MESSAGE_CHALLENGE_SHOW = 35;
    protected const byte COMMUNITY_MENU = 36;
    protected const byte WEB_VIEW = 37;
    protected const byte SHOW_TRANSFER_CODE = 38;
    protected const byte SHOW_STAGE_EVENT_HALLOWEEN = 39;

    /// <summary>
    /// Values for GAMESTATE. Update handles LOADING, DISCONNECT, SUCCESS_SERVICE, FAIL_TRANS,
    /// SUCCESS_INBOX and TRY_GENERATE_AGAIN; RUNNING and SUCCESS_TRANS have no case there, so a
    /// frame in those states does nothing extra.
    /// </summary>
    protected const int STATE_RUNNING = 1;
    protected const int STATE_LOADING = 2;
    protected const int STATE_DISCONNECT = 3;
    protected const int STATE_SUCCESS_SERVICE = 4;
    protected const int STATE_SUCCESS_TRANS = 5;
    protected const int STATE_FAIL_TRANS = 6;
    protected const int STATE_SUCCESS_INBOX = 7;
    protected const int STATE_TRY_GENERATE_AGAIN = 8;

    /// <summary>
    /// Groups error codes under a nested name; CONNECT_PVP reuses the shared server-disconnect
    /// message code.
    /// </summary>
    public static class ERROR_TYPE
    {
        public const int CONNECT_PVP = Common.Utils.MESSAGE_SERVER_DISCON;
    }

    /// <summary>
    /// One object per life icon. RefreshUserLifes indexes it from 0 to PlayerData.MAX_LIFE - 1, so
    /// it needs at least MAX_LIFE entries.
    /// </summary>
    public GameObject[] lifes;
    /// <summary>
    /// Stage markers on the world map, indexed by stage number minus one. Map scrolling, star
    /// display and friend name tags all read their local positions or their CoinButton components.
    /// </summary>
    public GameObject[] fires;
    public Image barXP;
    public Text xpText;
    public Text moneyText;
    public Text gemText;
    public Text levelText;
    public Text lifeText;

    public Image profileImage;

    /// <summary>
    /// Rect slid vertically by the MoveWorldMap* methods to scroll the map to a stage.
    /// </summary>
    public RectTransform mSlideWorld;

    public GameObject bottomScreen;
    /// <summary>
    /// Blocking overlay toggled by ShowBlockup and CloseBlockup; TurnOffAllWindow hides it as well.
    /// </summary>
    public GameObject blockFusion;
    public GameObject map;
    public GameObject hand;
    public GameObject newmonster;

    public Transform missionWindow;
    public Transform friendWindow;
    public Transform briefingWindow;
    public Transform teamWindow;
    public Transform shopMonsterWindow;
    public Transform shopCharacterWindow;
    public Transform shopGemWindow;
    public Transform shopGemOnlyWindow;
    public Transform shopMoneyWindow;
    public Transform shopLifeWindow;
    public Transform commFriendWindow;
    public Transform commInviteWindow;
    public Transform mailInboxWindow;
    public Transform settingWindow;
    public Transform charUpgradeWindow;
    public Transform communityWindow;
    public Transform friendPointPopup;
    public Transform monsterStatusPopup;
    public Transform monsterUpdatePopup;
    public Transform monsterUpgradeWindow;
    public Transform monsterBookWindow;
    public Transform pvpMenuPopup;
    public Transform pvpGlobalWindow;
    public Transform pvpLocalWindow;
    public Transform pvpFriendWindow;
    public Transform pvpBriefingWindow;
    public Transform chatPopup;
    public Transform popupConfirmSell;
    public Transform popupConfirmFuse;
    public Transform popupConfirmPay;
    public Transform popupMessageMore;
    public Transform popupMessageReward;
    public Transform popupMessage;
    public Transform popupConnecting;
    public Transform popupMessageChallenge;
    public Transform messageQuitPopup;
    public Transform popupWebView;
    public Transform popupTransferCode;
    public GameObject EventWindow;

    public GameObject popupLoading;

    public AudioClip sfxUseLife;

    /// <summary>
    /// Code of the window currently shown. GoTo* methods compare against it first, so a repeated
    /// call does not push the same code twice.
    /// </summary>
    protected byte status;
    /// <summary>
    /// Service state written by callbacks and read once per frame in Update.
    /// </summary>
    protected int GAMESTATE;
    /// <summary>
    /// Stack of boxed byte window codes. ClearNavigation leaves it holding only CHOOSE_STAGE, and
    /// ReturnToPreviourWindow unboxes entries as byte, so only bytes may be added.
    /// </summary>
    protected ArrayList navigation;
    public GameObject ButtonEvent;

    /// <summary>
    /// Seconds counted by timerCheckUpgrade before CheckMessageForUpgradeOrBuy runs; hasCheckUpg
    /// pauses that count while the mail and friend requests are pending.
    /// </summary>
    protected float timerUpg;
    protected bool hasCheckUpg;

    public GameObject cLocationHolder;
    public GameObject templateLocationList;

    public GameObject newMonsterPoint;
    public Text newTotalText;
    /// <summary>
    /// Number of inventory entries flagged as new, recomputed by SetNewMonsterFlag and read by
    /// CheckMessageForUpgradeOrBuy.
    /// </summary>
    protected int totalNew;

    public GameObject shopNumberPoint;
    public Text shopTotalText;
    protected int totalStoreNumber;

    public GameObject cStarObject;

    public UniWebView webviewPrefab;

    public GameObject PopupMonsterStatusScreen;

    public Text mailText;
    public GameObject mailCountObject;
    /// <summary>
    /// Claimable mail count from the last query, shown on the mail badge by UpdateMailCount.
    /// </summary>
    protected int totalMail;

    /// <summary>
    /// Transaction count set by GetTotalTransactionCallback. ShowPromoMessage reacts only to 0, 5
    /// or 10.
    /// </summary>
    protected int totalUserGemTransaction;

    /// <summary>
    /// Relations from GetAllFriendLocationsCallback. SetFriendLocations sorts this array in place.
    /// </summary>
    protected RenleLia.RelationDataInput[] allRelations;

    /// <summary>
    /// Seconds since a new star was unlocked. Starting at 1.0, above LONG_SHOW_NEW_STAR, keeps
    /// CheckUnlockNewStar idle until InitWorldMap resets it to 0.
    /// </summary>
    protected float timer = 1.0f;
    protected float LONG_SHOW_NEW_STAR = 0.5f;

    /// <summary>
    /// Seconds spent waiting on a service call; -1 means no wait is being timed. ShowLoading sets
    /// it to 0 and CloseLoading back to -1.
    /// </summary>
    protected float timerLoading = -1.0f;

    protected int turnGreen = -1;
    protected int turnBright = -1;

    public delegate void OnSuccessServiceContinue();
    /// <summary>
    /// Continuations run by SuccessServiceContinue after a service step succeeds. Most handlers
    /// remove themselves when they run, and SaveBeforeEnterArena clears the whole queue.
    /// </summary>
    public event OnSuccessServiceContinue dSuccessServiceContinue;

    protected static MainScreen instance = null;
    public static MainScreen Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Keeps the first instance: a later MainScreen destroys its own GameObject, so Instance keeps
    /// pointing at the original.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
    }

    protected void SetHandPosition()
    {
    }

    // Use this for initialization
    void Start()
    {
        InitMainScreen();
    }

    /// <summary>
    /// Runs once from Start. GAMESTATE and navigation are set before any window code runs. Badge,
    /// map, store and mail setup happen only in the scene named MainScreen, before TurnOffAllWindow
    /// hides everything and one opening window is picked.
    /// </summary>
    protected virtual void InitMainScreen()
    {
        GAMESTATE = STATE_RUNNING;

        InitWebServiceConnection();

        BGMMusic.Instance.LoopMain();

        // navigation has to exist before ClearNavigation seeds it with CHOOSE_STAGE.
        navigation = new ArrayList();
        ClearNavigation();

        if (SceneManager.GetActiveScene().name == "MainScreen")
        {
            SetNewMonsterFlag();
            SetShopNumber();
            InitWorldMap();
            InitStore();
            CheckMailInbox();
        }
        // Hides every window and the bottom bar, so the branch below alone decides what becomes
        // visible.
        TurnOffAllWindow();

        // One-shot PlayerData flags pick the opening window. Each flag is cleared before use, so
        // it applies to a single scene load; with neither set, the map is shown.
        if (PlayerData.showStoreMonster)
        {
            PlayerData.showStoreMonster = false;
            GoToShopMonster();
            CheckForPotentialGemBuyer();
        }
        else if (PlayerData.showUpgradeMonster)
        {
            PlayerData.showUpgradeMonster = false;
            GoToEditTeam();
        }
        else
        {
            ChangeToChooseStage();
        }

        ChangeImageProfile();

        // The event button is visible only while the app reports the Halloween event.
        if (SceneManager.GetActiveScene().name == "MainScreen")
        {
            if (Common.App.GetInstance().isHalloween)
            {
                ButtonEvent.SetActive(true);
            }
            else
            {
                ButtonEvent.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Shows the buy-gem hint only in the MainScreen scene, only while hasShownMessageBuyGem is
    /// false, and only when totalStoreNumber is zero or less. The startup path calls it right after
    /// opening the monster shop.
    /// </summary>
    protected void CheckForPotentialGemBuyer()
    {
        if (SceneManager.GetActiveScene().name != "MainScreen") return;

        if (PlayerData.hasShownMessageBuyGem) return;

        if (totalStoreNumber <= 0)
        {
            //Kasih-In Message Hint untuk kasih gem ke players, yg belum pernah ada belanja-in
            popupMessageMore.GetComponent<MoreThingPopup>().SetComment(Common.Utils.MESSAGE_BUY_MORE_GEM);
            GotoMessageMore();
        }
    }

    protected void ShowBuyInventory()
    {
        if (SceneManager.GetActiveScene().name != "MainScreen") return;
    }

    /// <summary>
    /// Runs as a dSuccessServiceContinue handler queued by GetTotalTransactionCallback. It picks
    /// one of three hint texts by exact transaction count; a count of 3 or 11, for example, shows
    /// nothing.
    /// </summary>
    protected void ShowPromoMessage()
    {
        if (SceneManager.GetActiveScene().name != "MainScreen") return;

        if (PlayerData.hasShownMessageBuyPromo) return;

        if (totalUserGemTransaction == 0)
        {
            //Kasih-In Message Hint untuk beli Promo Gem untuk yg belom pernah belanja-in
            popupMessageMore.GetComponent<MoreThingPopup>().SetComment(Common.Utils.MESSAGE_FIRST_BUYER);
            GotoMessageMore();
        }
        else if (totalUserGemTransaction == 5)
        {
            //Kasih-In Message Hint untuk beli Promo Gem untuk Player-Level rendah
            popupMessageMore.GetComponent<MoreThingPopup>().SetComment(Common.Utils.MESSAGE_FIFTH_BUYER);
            GotoMessageMore();
        }
        else if (totalUserGemTransaction == 10)
        {
            //Kasih-In Message Hint untuk beli Promo Gem untuk Player-Level Lumayan
            popupMessageMore.GetComponent<MoreThingPopup>().SetComment(Common.Utils.MESSAGE_TENTH_BUYER);
            GotoMessageMore();
        }
    }

    /// <summary>
    /// When a stage has just been unlocked, it consumes the flag, restarts the star timer, prepares
    /// the star animation and scrolls to that stage. Otherwise it scrolls to the furthest unlocked
    /// stage.
    /// </summary>
    protected virtual void InitWorldMap()
    {
        if (StageData.unlockNewStage)
        {
            StageData.unlockNewStage = false;
            timer = 0.0f;
            UnlockedNewLevel();
            MoveWorldMapToSomeStageLocation(StageData.newStarStage);
        }
        else
        {
            MoveWorldMapToLatestPosition();
        }
    }

    /// <summary>
    /// Scrolls so the marker of the highest unlocked stage, capped at currentMaxLevel, is in view.
    /// totalUnlockedLevel must be at least 1 because it indexes fires[pos - 1].
    /// </summary>
    protected void MoveWorldMapToLatestPosition()
    {
        int pos = StageData.totalUnlockedLevel;
        if (pos > StageData.currentMaxLevel)
        {
            pos = StageData.currentMaxLevel;
        }
        float stageMarkerY = fires[pos - 1].transform.localPosition.y;
        // Example: a marker at y = 1000 gives curV = -4927, so offsetMin.y = -616 and offsetMax.y
        // = 4927. A marker at y = 100 gives -5827, which is clamped to -5543, so offsetMin.y = 0.
        // The two offsets always differ by 5543, so the rect slides without resizing.
        float curV = -5927f + stageMarkerY;

        if (curV < -5543f)
        {
            curV = -5543f;
        }
        float botV = -5543f - curV;
        mSlideWorld.offsetMin = new Vector2(0, botV);
        mSlideWorld.offsetMax = new Vector2(0, -1 * curV);
    }

    /// <summary>
    /// Same scroll as MoveWorldMapToLatestPosition but for a given stage, clamped into
    /// 1..currentMaxLevel so the fires index stays in range.
    /// </summary>
    protected void MoveWorldMapToSomeStageLocation(int maxPos)
    {
        if (maxPos > StageData.currentMaxLevel)
        {
            maxPos = StageData.currentMaxLevel;
        }
        if (maxPos < 1) maxPos = 1;

        float stageMarkerY = fires[maxPos - 1].transform.localPosition.y;
        float curV = -5927f + stageMarkerY;

        if (curV < -5543f)
        {
            curV = -5543f;
        }
        float botV = -5543f - curV;
        mSlideWorld.offsetMin = new Vector2(0, botV);
        mSlideWorld.offsetMax = new Vector2(0, -1 * curV);
    }

    /// <summary>
    /// Called every frame. It waits while hasCheckUpg is set and the team hint is still pending;
    /// otherwise it adds frame time and, once 0.5 s is reached, runs CheckMessageForUpgradeOrBuy.
    /// After hasShownUpdateTeam becomes true the guard lets every frame through, and
    /// CheckMessageForUpgradeOrBuy then returns at once.
    /// </summary>
    protected void timerCheckUpgrade()
    {
        if (hasCheckUpg && !PlayerData.hasShownUpdateTeam) return;
        timerUpg += Time.deltaTime;
        if (timerUpg >= 0.5f)
        {
            hasCheckUpg = true;
            CheckMessageForUpgradeOrBuy();
        }
    }

    /// <summary>
    /// Starts the startup chain: claimable mail count, then UpdateMailCount, then friend locations.
    /// It is skipped in the tutorial scene and until both tutorial flags are set. With no
    /// connector, or when offline, it only hides the badge.
    /// </summary>
    protected void CheckMailInbox()
    {
        if (SceneManager.GetActiveScene().name == "MainScreenTutorial") return;

        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {
            mailCountObject.SetActive(false);
        }
        else
        {
            if (!Common.App.GetInstance().tutorialEnd || !Common.App.GetInstance().tutorialUpgradeEnd)
            {
                return;
            }

            // Pauses timerCheckUpgrade until UpdateMailCount clears the flag, so the upgrade hint
            // cannot open while this chain is loading. The removal lets this method also act as
            // the one-shot continuation queued by CloseMailInboxWindow.
            hasCheckUpg = true;
            dSuccessServiceContinue -= CheckMailInbox;

            ShowLoading();
            mailCountObject.SetActive(false);
            ShamanServiceConnector.Instance.GetTotalMailToClaim(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetTotalMailToClaim += GetTotalMailToClaimCallback;
        }
    }

    /// <summary>
    /// Continuation queued by GetAllFriendLocationsCallback. It sorts relations by level, destroys
    /// old tags except the template, and places a name tag above each stage reached by one of the
    /// ten highest-level friends.
    /// </summary>
    protected void SetFriendLocations()
    {
        dSuccessServiceContinue -= SetFriendLocations;

        RearrangeFriendInputs();
        // Per-stage counters indexed by stage minus one, so every listed friend's
        // totalUnlockedLevel must be between 1 and 105.
        int[] totalPerLevel = new int[105];

        int counter = allRelations.Length > 10 ? 10 : allRelations.Length;
        foreach (Transform oldLocBar in cLocationHolder.transform)
            if (oldLocBar.gameObject != templateLocationList) Destroy(oldLocBar.gameObject);

        for (int i = 0; i < (counter); i++)
        {
            int pos = allRelations[i].totalUnlockedLevel;
            // Only the first friend found on a stage gets a tag. With the counter at 0, that tag
            // sits 35 units above the marker. A later friend on the same stage finds the counter
            // at 1 and is skipped.
            if (totalPerLevel[pos - 1] == 0)
            {
                Vector3 curPos = fires[pos - 1].transform.localPosition;
                curPos.y += 35 + (35 * totalPerLevel[pos - 1]);
                totalPerLevel[pos - 1] = totalPerLevel[pos - 1] + 1;

                GameObject curLocBar = Instantiate<GameObject>(templateLocationList);
                curLocBar.GetComponentInChildren<Text>().text = allRelations[i].friendUserName;

                curLocBar.transform.SetParent(cLocationHolder.transform);
                curLocBar.transform.localPosition = curPos;
                curLocBar.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Selection sort, descending by friendUserLevel: for each slot it finds the highest level
    /// among the remaining entries and swaps it in. Levels 3, 9, 5 become 9, 5, 3. A later entry
    /// with an equal level never replaces the current candidate, because the test is strictly
    /// greater.
    /// </summary>
    protected void RearrangeFriendInputs()
    {
        int idx = -1;
        RenleLia.RelationDataInput curR = new RenleLia.RelationDataInput();
        for (int i = 0; i < allRelations.Length; i++)
        {
            curR = allRelations[i];
            idx = i;
            for (int j = i + 1; j < allRelations.Length; j++)
            {
                if (allRelations[j].friendUserLevel > curR.friendUserLevel)
                {
                    curR = allRelations[j];
                    idx = j;
                }
            }

            allRelations[idx] = allRelations[i];
            allRelations[i] = curR;
        }
    }

    /// <summary>
    /// Sets the header face from the first team slot. The monster index maps to a name, and the
    /// sprite comes from the resource Faces/Face-&lt;name&gt;; a negative index clears the sprite.
    /// </summary>
    protected void ChangeImageProfile()
    {
        int idx = PlayerData.playerTeam[0];
        if (idx >= 0)
        {
            string name = Dictionary.MonsterDict.MonsterName[idx];


            GameObject go = CacheObject.Instance.GetResourcesLoad("Faces/Face-" + name);
            profileImage.sprite = go.GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            profileImage.sprite = null;
        }
    }

    /// <summary>
    /// Resets the stack to the map alone and sets status to CHOOSE_STAGE. Every main button calls
    /// it first, so Back from its window lands on the map.
    /// </summary>
    protected void ClearNavigation()
    {
        navigation.Clear();
        navigation.Add(CHOOSE_STAGE);
        status = CHOOSE_STAGE;
    }

    protected void AddNavigation(byte codeWindow)
    {
        navigation.Add(codeWindow);
    }

    /// <summary>
    /// Hides every assigned window and popup, skipping null references, then hides the blocking
    /// overlay and the bottom bar. Full-window Show* methods call it first, which leaves one window
    /// visible at a time.
    /// </summary>
    protected void TurnOffAllWindow()
    {
        if (cStarObject != null)
        {
            cStarObject.SetActive(false);
        }
        if (missionWindow != null)
        {
            missionWindow.GetComponent<MissionScreen>().Show(false);
        }
        if (friendWindow != null)
        {
            friendWindow.GetComponent<FriendScreen>().Show(false);
        }
        if (briefingWindow != null)
        {
            briefingWindow.GetComponent<BriefingScreen>().Show(false);
        }
        if (teamWindow != null)
        {
            teamWindow.GetComponent<EditTeamScreen>().Show(false);
        }
        if (shopMonsterWindow != null)
        {
            shopMonsterWindow.GetComponent<ShopMonsterScreen>().Show(false);
        }
        if (shopCharacterWindow != null)
        {
            shopCharacterWindow.GetComponent<ShopCharacterScreen>().Show(false);
        }
        if (shopGemWindow != null)
        {
            shopGemWindow.GetComponent<ShopGemScreen>().Show(false);
        }
        if (shopGemOnlyWindow != null)
        {
            shopGemOnlyWindow.GetComponent<ShopGemScreen>().Show(false);
        }
        if (shopMoneyWindow != null)
        {
            shopMoneyWindow.GetComponent<ShopGoldScreen>().Show(false);
        }
        if (shopLifeWindow != null)
        {
            shopLifeWindow.GetComponent<ShopLifeScreen>().Show(false);
        }
        if (commFriendWindow != null)
        {
            commFriendWindow.GetComponent<FriendListScreen>().Show(false);
        }
        if (commInviteWindow != null)
        {
            commInviteWindow.GetComponent<CommunityInviteScreen>().Show(false);
        }
        if (charUpgradeWindow != null)
        {
            charUpgradeWindow.GetComponent<CharacterUpgradeScreen>().Show(false);
        }
        if (monsterUpgradeWindow != null)
        {
            monsterUpgradeWindow.GetComponent<MonsterUpgradeScreen>().Show(false);
        }
        if (monsterBookWindow != null)
        {
            monsterBookWindow.GetComponent<MonsterBookScreen>().Show(false);
        }
        if (pvpGlobalWindow != null)
        {
            pvpGlobalWindow.GetComponent<PVPBattleScreen>().Show(false);
        }
        if (pvpLocalWindow != null)
        {
            pvpLocalWindow.GetComponent<PVPBattleScreen>().Show(false);
        }
        if (pvpFriendWindow != null)
        {
            pvpFriendWindow.GetComponent<PVPFriendCallScreen>().Show(false);
        }
        if (pvpBriefingWindow != null)
        {
            pvpBriefingWindow.GetComponent<PVPBriefingScreen>().Show(false);
        }
        if (communityWindow != null)
        {
            communityWindow.GetComponent<CommunityScreen>().Show(false);
        }
        if (EventWindow != null)
        {
            EventWindow.GetComponent<EventStageListScreen>().Show(false);
        }
        if (mailInboxWindow != null)
        {
            mailInboxWindow.GetComponent<MailInboxScreen>().Show(false);
        }
        if (settingWindow != null)
        {
            settingWindow.GetComponent<SettingScreen>().Show(false);
        }
        if (friendPointPopup != null)
        {
            friendPointPopup.GetComponent<PopupScreen>().Show(false);
        }
        if (monsterStatusPopup != null)
        {
            monsterStatusPopup.GetComponent<PopupScreen>().Show(false);
        }
        if (monsterUpdatePopup != null)
        {
            monsterUpdatePopup.GetComponent<PopupScreen>().Show(false);
        }
        if (pvpMenuPopup != null)
        {
            pvpMenuPopup.GetComponent<PopupScreen>().Show(false);
        }
        if (chatPopup != null)
        {
            chatPopup.GetComponent<PopupScreen>().Show(false);
        }
        if (popupConfirmSell != null)
        {
            popupConfirmSell.GetComponent<PopupScreen>().Show(false);
        }
        if (popupConfirmFuse != null)
        {
            popupConfirmFuse.GetComponent<PopupScreen>().Show(false);
        }
        if (popupConfirmPay != null)
        {
            popupConfirmPay.GetComponent<PopupScreen>().Show(false);
        }
        if (popupMessageMore != null)
        {
            popupMessageMore.GetComponent<PopupScreen>().Show(false);
        }
        if (popupMessageReward != null)
        {
            popupMessageReward.GetComponent<PopupScreen>().Show(false);
        }
        if (popupMessage != null)
        {
            popupMessage.GetComponent<PopupScreen>().Show(false);
        }
        if (popupConnecting != null)
        {
            popupConnecting.GetComponent<PopupScreen>().Show(false);
        }
        if (popupMessageChallenge != null)
        {
            popupMessageChallenge.GetComponent<PopupScreen>().Show(false);
        }
        if (popupWebView != null)
        {
            popupWebView.GetComponent<PopupScreen>().Show(false);
        }
        if (PopupMonsterStatusScreen != null)
        {
            PopupMonsterStatusScreen.GetComponent<PopupScreen>().Show(false);
        }
        if (popupTransferCode != null)
        {
            popupTransferCode.GetComponent<PopupScreen>().Show(false);
        }

        CloseBlockup();
        SetButtonBottom(false);
    }

    protected void SetButtonBottom(bool isShow)
    {
        bottomScreen.SetActive(isShow);
    }

    protected void TurnFireButton(bool isEnabled)
    {
    }

    /// <summary>
    /// Counts true entries in isnew_inventory for the team badge: three new entries show a badge
    /// reading 3, and none hides it. Runs only in the MainScreen scene.
    /// </summary>
    protected void SetNewMonsterFlag()
    {
        if (SceneManager.GetActiveScene().name != "MainScreen") return;
        int total = PlayerData.isnew_inventory.Length;
        totalNew = 0;
        for (int q = 0; q < total; q++)
        {
            if (PlayerData.isnew_inventory[q])
            {
                totalNew++;
            }
        }

        if (totalNew > 0)
        {
            newMonsterPoint.SetActive(true);
            newTotalText.text = totalNew.ToString();
        }
        else
        {
            newMonsterPoint.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the shop badge with an exclamation mark while a free summon is available, and hides it
    /// otherwise.
    /// </summary>
    protected void SetShopNumber()
    {
        if (SceneManager.GetActiveScene().name != "MainScreen") return;
        //Cek apakah ada Summon Gratis
        if (Common.Utils.CanFreeSummon())
        {
            shopNumberPoint.SetActive(true);
            shopTotalText.text = "!";
        }
        else
        {
            shopNumberPoint.SetActive(false);
        }

    }

    /// <summary>
    /// Pops the current code and shows the window whose code is now on top. The stack must hold at
    /// least two entries, because the entry below the popped one is read right after the pop.
    /// </summary>
    public void ReturnToPreviourWindow()
    {
        byte prevWindow = (byte)navigation[navigation.Count - 1];
        navigation.RemoveAt(navigation.Count - 1);

        byte current = (byte)navigation[navigation.Count - 1];

        // When the popped code equals the new top, one more pop is made so the same window is not
        // shown again.
        if (prevWindow == current)
        {
            ReturnToPreviourWindow();
            return;
        }

        // Codes without a case below, such as MAIL_INBOX, SETTING, CHAT_POPUP or
        // EDIT_TEAM_MISSION, only update status and show nothing.
        status = current;
        // Example: the stack [CHOOSE_STAGE, EDIT_TEAM, MONSTER_STATUS_POPUP, CONFIRM_SELL_MONSTER]
        // pops the sell code and lands on the status popup. That case recurses, pops again and
        // shows the team window.
        switch (current)
        {
            case CHOOSE_STAGE:
                ChangeToChooseStage();
                break;
            case CHOOSE_MISSION:
                ShowMissionWindow();
                break;
            case CHOOSE_FRIEND_FOR_MISSION:
                ShowFriendWindow();
                break;
            case MISSION_BRIEFING:
                ShowBriefingWindow();
                break;
            case EDIT_TEAM:
                ShowEditTeamWindow();
                break;
            case SHOP_GEM:
                ShowShopGemWindow();
                break;
            case SHOP_MONEY:
                ShowShopGoldWindow();
                break;
            case SHOP_LIFE:
                ShowShopLifeWindow();
                break;
            case SHOP_MONSTER:
                ShowShopMonsterWindow();
                break;
            case SHOP_CHARACTER:
                ShowShopCharacterWindow();
                break;
            case SHOP_GEM_ONLY:
                ShowShopGemOnlyWindow();
                break;
            case COMM_FRIEND_LIST:
                ShowCommunityFriendWindow();
                break;
            case COMM_FRIEND_INVITE:
                ShowCommunityInviteWindow();
                break;
            case CHARACTER_UPGRADE:
                ShowCharacterUpgradeWindow();
                break;
            case FRIEND_POINT_POPUP:
                ShowFriendPointPopup();
                break;
            case MONSTER_STATUS_POPUP:
                ReturnToPreviourWindow();
                break;
            case MONSTER_UPDATE_POPUP:
                ReturnToPreviourWindow();
                break;
            case MONSTER_UPGRADE:
                ShowMonsterUpgradeWindow();
                break;
            case PVP_POPUP:
                ShowPVPPopup();
                break;
            case PVP_GLOBAL:
                ShowPVPGlobalWindow();
                break;
            case PVP_LOCAL:
                ShowPVPLocalWindow();
                break;
            case CHOOSE_FRIEND_FOR_PVP:
                ShowPVPFriendWindow();
                break;
            case PVP_BRIEFING:
                ShowPVPBriefingWindow();
                break;
            case CONFIRM_SELL_MONSTER:
                ShowConfirmSell();
                break;
            case CONFIRM_FUSE_MONSTER:
                ShowConfirmFuse();
                break;
            case CONFIRM_PAY:
                ShowConfirmPay();
                break;
            case MESSAGE_MORE:
                ShowMessageMore();
                break;
            case MESSAGE_REWARD:
                ShowMessageReward();
                break;
            case COMMUNITY_MENU:
                ShowCommunityMenuWindow();
                break;
            case SHOW_TRANSFER_CODE:
                ShowTransferCodeWindow();
                break;
            case SHOW_STAGE_EVENT_HALLOWEEN:
                ShowEventWindow();
                break;
        }
    }

    /// <summary>
    /// Handles the device back key. On the map it opens the quit popup. Elsewhere it saves first
    /// and queues the next step: from monster upgrade it goes to the team screen, and from anything
    /// else it returns to the map.
    /// </summary>
    protected void CheckDeviceButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (status == CHOOSE_STAGE)
            {
		messageQuitPopup.GetComponent<MessageQuitPopup>().Show(true);

            }
            else if (status == MONSTER_UPGRADE)
            {
                dSuccessServiceContinue += OnContinueToEditTeam;
                SavePlayData();
            }
            else
            {
                dSuccessServiceContinue += OnContinueCloseWindow;
                SavePlayData();
            }
        }
    }

    /// <summary>
    /// Continuation that unsubscribes itself before opening the team screen, so it runs once per
    /// back press.
    /// </summary>
    public void OnContinueToEditTeam()
    {
        dSuccessServiceContinue -= OnContinueToEditTeam;
        GoToEditTeam();
    }

    /// <summary>
    /// Continuation that unsubscribes itself before clearing history and showing the map.
    /// </summary>
    public void OnContinueCloseWindow()
    {
        dSuccessServiceContinue -= OnContinueCloseWindow;
        CloseWindows();
    }

    // Update is called once per frame
    void Update()
    {
        // Input, the star timer, header, lives and the hint timer are processed before the state
        // switch. A state set by a callback is handled at the next Update.
        CheckDeviceButton();
        CheckUnlockNewStar();
        UpdateUserData();
        RefreshUserLifes();
        timerCheckUpgrade();

        switch (GAMESTATE)
        {
            case STATE_LOADING:
                CheckLongLoading();
                break;
            case STATE_DISCONNECT:
                DisconnectedState();
                break;
            case STATE_SUCCESS_SERVICE:
                SuccessServiceContinue();
                break;
            case STATE_FAIL_TRANS:
                FailTransaction();
                break;
            case STATE_SUCCESS_INBOX:
                SuccessGetAllInbox();
                break;
            case STATE_TRY_GENERATE_AGAIN:
                MessageGenerateAgain();
                break;
        }
    }

    /// <summary>
    /// Calls GotStar.Init once, on the frame the timer first reaches LONG_SHOW_NEW_STAR. After that
    /// the timer stays at or above the limit and nothing more runs.
    /// </summary>
    public void CheckUnlockNewStar()
    {
        if (timer < LONG_SHOW_NEW_STAR)
        {
            timer += Time.deltaTime;
            if (timer >= LONG_SHOW_NEW_STAR)
            {
                cStarObject.GetComponent<GotStar>().Init();
            }
        }
    }

    /// <summary>
    /// Reached when a transfer code reply starts with 0; message code 22 is passed to the popup as
    /// it stands.
    /// </summary>
    public void MessageGenerateAgain()
    {
        ShowMessage(22);
        GAMESTATE = STATE_RUNNING;
        CloseLoading();
    }

    /// <summary>
    /// Closes loading and invokes the queued continuations. SavePlayData also calls it directly
    /// when there is no connector or when offline, and in that case the handlers run at once
    /// instead of on the next frame.
    /// </summary>
    protected virtual void SuccessServiceContinue()
    {
        GAMESTATE = STATE_RUNNING;
        CloseLoading();

        if (dSuccessServiceContinue != null)
        {
            dSuccessServiceContinue.Invoke();
        }
    }

    protected virtual void SuccessInsertTransaction()
    {
        SavePlayData();
    }

    /// <summary>
    /// Reached after either inbox path in GetTotalMailCallback; the inbox screen then builds its
    /// mail display.
    /// </summary>
    protected virtual void SuccessGetAllInbox()
    {
        GAMESTATE = STATE_RUNNING;
        MailInboxScreen.Instance.CreateMailDisplay();
    }

    /// <summary>
    /// Reached through ErrorTransaction, which the store subscription set up in InitStore points
    /// at.
    /// </summary>
    protected virtual void FailTransaction()
    {
        GAMESTATE = STATE_RUNNING;
        CloseLoading();
        popupMessage.GetComponent<MessagePopup>().SetComment(Common.Utils.MESSAGE_TRANS_FAIL);
    }

    /// <summary>
    /// While timerLoading is non-negative it counts up. Reaching Common.Utils.LONG_TO_WAIT stops
    /// the timer and switches to the disconnect state, which closes loading and shows the
    /// no-connection message on the next frame.
    /// </summary>
    protected void CheckLongLoading()
    {
        if (timerLoading >= 0)
        {
            timerLoading += Time.deltaTime;
            if (timerLoading >= Common.Utils.LONG_TO_WAIT)
            {
                timerLoading = -1.0f;
                GAMESTATE = STATE_DISCONNECT;
            }
        }
    }

    protected void DisconnectedState()
    {
        GAMESTATE = STATE_RUNNING;
        CloseLoading();
        popupMessage.GetComponent<MessagePopup>().SetComment(Common.Utils.MESSAGE_NO_CONN);
    }

    /// <summary>
    /// At or above the cap, the text shows the surplus: if MAX_LIFE were 5, seven lives would read
    /// 2. Below the cap, it shows the refill wait as minutes:seconds without padding, for example
    /// 4:5. Icons 0 to total - 1 are switched on.
    /// </summary>
    protected void RefreshUserLifes()
    {
        int total = PlayerData.GetTotalLife();
        if (total >= PlayerData.MAX_LIFE)
        {
            lifeText.text = (total - PlayerData.MAX_LIFE).ToString();
        }
        else
        {
            TimeSpan ts = PlayerData.GetRefillWaitingTime();
            lifeText.text = ts.Minutes + ":" + ts.Seconds;
        }

        for (int i = 0; i < PlayerData.MAX_LIFE; i++)
        {
            lifes[i].SetActive(i < total);
        }
    }

    public void UnlockedNewLevel()
    {
        GetNewStar();
    }

    /// <summary>
    /// Prepares the new-star animation. It reads the three stored stars of stage newStarStage
    /// (stage 4 reads starStage[9..11]) and zeroes the one for newStarMode, so the marker shows it
    /// unearned for now. GotStar is then aimed at that star's slot, so newStarMode must be 1 to 3.
    /// </summary>
    public void GetNewStar()
    {
        int curStage = StageData.newStarStage;
        int curMode = StageData.newStarMode;
        int[] newStars = new int[3];

        int firstPos = (curStage - 1) * 3;
        newStars[0] = StageData.starStage[firstPos];
        newStars[1] = StageData.starStage[firstPos + 1];
        newStars[2] = StageData.starStage[firstPos + 2];
        newStars[curMode - 1] = 0;

        fires[curStage - 1].GetComponent<CoinButton>().SetStars(newStars[0], newStars[1], newStars[2]);

        cStarObject.GetComponent<GotStar>().targetStarLocation = fires[curStage - 1].GetComponent<CoinButton>().cStars[curMode - 1].gameObject;
    }

    /// <summary>
    /// Refreshes the stage marker of newStarStage through its parameterless SetStars.
    /// </summary>
    public void NewStarUnlocked()
    {
        int curStage = StageData.newStarStage;
        fires[curStage - 1].GetComponent<CoinButton>().SetStars();
    }

    /// <summary>
    /// Drops all history and returns to the map.
    /// </summary>
    public void CloseWindows()
    {
        ClearNavigation();
        ChangeToChooseStage();
    }

    /// <summary>
    /// Refreshes both badges and the profile face each time the map is shown.
    /// </summary>
    public void ChangeToChooseStage()
    {
        status = CHOOSE_STAGE;
        SetNewMonsterFlag();
        SetShopNumber();
        TurnOffAllWindow();
        map.SetActive(true);
        SetButtonBottom(true);
        ChangeImageProfile();
    }

    /// <summary>
    /// Stage buttons act only while the map is showing.
    /// </summary>
    public void ButtonLevelListener(int noButton)
    {
        if (status != CHOOSE_STAGE) return;

        GoToLevel(noButton);
    }

    /// <summary>
    /// Opens the mission window for a normal stage. GoToHalloweenLevel is identical except that it
    /// marks the stage type as the Halloween event.
    /// </summary>
    public void GoToLevel(int noButton)
    {
        if(status == CHOOSE_MISSION)
        {
            return;
        }
        status = CHOOSE_MISSION;
        AddNavigation(CHOOSE_MISSION);

        StageData.currentChosenLevel = noButton;
        StageData.statusStageType = StageData.NORMAL_STAGE;

        ShowMissionWindow();
    }

    public void GoToHalloweenLevel(int noButton)
    {
        if (status == CHOOSE_MISSION)
        {
            return;
        }
        status = CHOOSE_MISSION;
        AddNavigation(CHOOSE_MISSION);

        StageData.currentChosenLevel = noButton;
        StageData.statusStageType = StageData.HALLOWEEN_EVENT_STAGE;

        ShowMissionWindow();
    }

    /// <summary>
    /// Full windows hide the map. The ones that keep the map visible, namely mail, settings, friend
    /// points, the PvP menu and chat, also turn the bottom bar back on after TurnOffAllWindow has
    /// hidden it.
    /// </summary>
    public void ShowMissionWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        missionWindow.GetComponent<MissionScreen>().Show(true);
    }

    /// <summary>
    /// Offline play skips helper selection: curFriend is cleared so EnterLevel sends no gift, and
    /// the level starts at once.
    /// </summary>
    public void GoToFriendForMission()
    {
        if (Common.App.GetInstance().isOffline)
        {
            Common.App.GetInstance().curFriend = null;
            Instance.EnterLevel();
            return;
        }

        if (status == CHOOSE_FRIEND_FOR_MISSION)
        {
            return;
        }
        status = CHOOSE_FRIEND_FOR_MISSION;
        AddNavigation(CHOOSE_FRIEND_FOR_MISSION);
     
        ShowFriendWindow();
    }

    public void ShowFriendWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        friendWindow.GetComponent<FriendScreen>().Show(true);
    }

    public void CloseFriendWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToEditTeam()
    {
        if (status == EDIT_TEAM)
        {
            return;
        }
        status = EDIT_TEAM;
        AddNavigation(EDIT_TEAM);

        ShowEditTeamWindow();
    }

    /// <summary>
    /// Uses the same team window as GoToEditTeam but pushes EDIT_TEAM_MISSION, a code for which
    /// ReturnToPreviourWindow restores no window.
    /// </summary>
    public void GoToTeamForMission()
    {
        if (status == EDIT_TEAM_MISSION)
        {
            return;
        }
        status = EDIT_TEAM_MISSION;
        AddNavigation(EDIT_TEAM_MISSION);

        ShowEditTeamWindow();
    }

    public void ShowEditTeamWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        teamWindow.GetComponent<EditTeamScreen>().Show(true);
    }

    public void CloseEditTeamWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToMissionBriefing()
    {
        if (status == MISSION_BRIEFING)
        {
            return;
        }
        status = MISSION_BRIEFING;
        AddNavigation(MISSION_BRIEFING);
        ShowBriefingWindow();
    }

    public void ShowBriefingWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        briefingWindow.GetComponent<BriefingScreen>().Show(true);
    }

    public void CloseBriefingWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToShopMonster()
    {
        if (status == SHOP_MONSTER)
        {
            return;
        }
        status = SHOP_MONSTER;
        AddNavigation(SHOP_MONSTER);

        ShowShopMonsterWindow();
    }

    public void ShowShopMonsterWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        shopMonsterWindow.GetComponent<ShopMonsterScreen>().Show(true);
    }

    public void CloseShopMonsterWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToShopCharacter()
    {
        if (status == SHOP_CHARACTER)
        {
            return;
        }
        status = SHOP_CHARACTER;
        AddNavigation(SHOP_CHARACTER);

        ShowShopCharacterWindow();
    }

    public void ShowShopCharacterWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        shopCharacterWindow.GetComponent<ShopCharacterScreen>().Show(true);
    }

    public void CloseShopCharacterWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToShopGem()
    {
        if (status == SHOP_GEM)
        {
            return;
        }
        status = SHOP_GEM;
        AddNavigation(SHOP_GEM);

        ShowShopGemWindow();
    }

    public void ShowShopGemWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        shopGemWindow.GetComponent<ShopGemScreen>().Show(true);
    }

    public void GoToShopGemOnly()
    {
        if (status == SHOP_GEM_ONLY)
        {
            return;
        }
        status = SHOP_GEM_ONLY;
        AddNavigation(SHOP_GEM_ONLY);

        ShowShopGemOnlyWindow();
    }

    public void ShowShopGemOnlyWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        shopGemOnlyWindow.GetComponent<ShopGemScreen>().Show(true);
    }

    public void CloseShopGemWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToShopGold()
    {
        if (status == SHOP_MONEY)
        {
            return;
        }
        status = SHOP_MONEY;
        AddNavigation(SHOP_MONEY);

        ShowShopGoldWindow();
    }

    public void ShowShopGoldWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        shopMoneyWindow.GetComponent<ShopGoldScreen>().Show(true);
    }

    public void CloseShopGoldWindow()
    {
        ReturnToPreviourWindow();
    }


    public void GoToShopLife()
    {
        if (status == SHOP_LIFE)
        {
            return;
        }
        status = SHOP_LIFE;
        AddNavigation(SHOP_LIFE);

        ShowShopLifeWindow();
    }

    public void ShowShopLifeWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        shopLifeWindow.GetComponent<ShopLifeScreen>().Show(true);
    }

    public void CloseShopLifeWindow()
    {
        ReturnToPreviourWindow();
    }

    //-- communication item
    public void GoToCommunityMenu()
    {
        if (status == COMMUNITY_MENU)
        {
            return;
        }
        status = COMMUNITY_MENU;
        AddNavigation(COMMUNITY_MENU);

        ShowCommunityMenuWindow();
    }

    public void ShowCommunityMenuWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        communityWindow.GetComponent<CommunityScreen>().Show(true);
    }

    public void GoToCommunityFriend()
    {
        if (status == COMM_FRIEND_LIST)
        {
            return;
        }
        status = COMM_FRIEND_LIST;
        AddNavigation(COMM_FRIEND_LIST);

        ShowCommunityFriendWindow();
    }

    public void ShowCommunityFriendWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        commFriendWindow.GetComponent<FriendListScreen>().Show(true);
    }

    public void CloseCommunityFriendWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToCommunityInvite()
    {
        if (status == COMM_FRIEND_INVITE)
        {
            return;
        }
        status = COMM_FRIEND_INVITE;
        AddNavigation(COMM_FRIEND_INVITE);

        ShowCommunityInviteWindow();
    }

    public void ShowCommunityInviteWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        commInviteWindow.GetComponent<CommunityInviteScreen>().Show(true);
    }

    public void CloseCommunityInviteWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToMailInbox()
    {
        if (status == MAIL_INBOX)
        {
            return;
        }
        status = MAIL_INBOX;
        AddNavigation(MAIL_INBOX);

        ShowMailInboxWindow();
    }

    /// <summary>
    /// Unlike full windows, the inbox keeps the map and bottom bar visible behind it.
    /// </summary>
    public void ShowMailInboxWindow()
    {
        map.SetActive(true);
        TurnOffAllWindow();
        SetButtonBottom(true);
        mailInboxWindow.GetComponent<MailInboxScreen>().Show(true);
    }

    /// <summary>
    /// After going back, it saves and queues CheckMailInbox so the badge count is refreshed once a
    /// save succeeds.
    /// </summary>
    public void CloseMailInboxWindow()
    {
        ReturnToPreviourWindow();
        SavePlayData();
        dSuccessServiceContinue += CheckMailInbox;
    }

    public void GoToSetting()
    {
        if (status == SETTING)
        {
            return;
        }
        status = SETTING;
        AddNavigation(SETTING);

        ShowSettingWindow();
    }

    public void ShowSettingWindow()
    {
        map.SetActive(true);
        TurnOffAllWindow();
        SetButtonBottom(true);
        settingWindow.GetComponent<SettingScreen>().Show(true);
    }

    public void CloseSettingWindow()
    {
        ReturnToPreviourWindow();
    }
    //-- communication item

    public void GoToCharacterManagement()
    {
        if (status == CHARACTER_UPGRADE)
        {
            return;
        }
        status = CHARACTER_UPGRADE;
        AddNavigation(CHARACTER_UPGRADE);

        ShowCharacterUpgradeWindow();
    }

    public void ShowCharacterUpgradeWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        charUpgradeWindow.GetComponent<CharacterUpgradeScreen>().Show(true);
    }

    public void CloseCharacterUpgradeWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToFriendPoint()
    {
        if (status == FRIEND_POINT_POPUP)
        {
            return;
        }
        status = FRIEND_POINT_POPUP;
        AddNavigation(FRIEND_POINT_POPUP);

        ShowFriendPointPopup();
    }

    public void ShowFriendPointPopup()
    {
        map.SetActive(true);
        TurnOffAllWindow();
        SetButtonBottom(true);
        friendPointPopup.GetComponent<PopupScreen>().Show(true);
    }

    public void ClosePopup()
    {
        ReturnToPreviourWindow();
    }

    public void GoToMonsterStatus()
    {
        if (status == MONSTER_STATUS_POPUP)
        {
            return;
        }
        status = MONSTER_STATUS_POPUP;
        AddNavigation(MONSTER_STATUS_POPUP);

        ShowMonsterStatusPopup();
    }

    /// <summary>
    /// Overlay shown over the current window without TurnOffAllWindow. ReturnToPreviourWindow steps
    /// over its code when going back.
    /// </summary>
    public void ShowMonsterStatusPopup()
    {
        monsterStatusPopup.GetComponent<MonsterStatusPopup>().Show(true);
    }

    public void GoToMonsterUpgrade(int monsterIndex)
    {
        if (status == MONSTER_UPGRADE)
        {
            return;
        }
        status = MONSTER_UPGRADE;
        AddNavigation(MONSTER_UPGRADE);

        ShowMonsterUpgradeWindow();
    }

    public void ShowMonsterUpgradeWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        monsterUpgradeWindow.GetComponent<MonsterUpgradeScreen>().Show(true);
    }

    public void CloseMonsterUpgradeWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToMonsterBook()
    {
        if (status == MONSTER_BOOK)
        {
            return;
        }
        status = MONSTER_BOOK;
        AddNavigation(MONSTER_BOOK);

        ShowMonsterBookWindow();
    }

    public void ShowMonsterBookWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        monsterBookWindow.GetComponent<MonsterBookScreen>().Show(true);
    }

    public void CloseMonsterBookWindow()
    {
        ReturnToPreviourWindow();
    }

    /// <summary>
    /// PvP opens only once at least 30 stages are unlocked. Below that, a locked-feature message is
    /// shown and nothing is pushed.
    /// </summary>
    public void GoToPVPMenu()
    {
        if (StageData.totalUnlockedLevel >= 30)
        {
            if (status == PVP_POPUP)
            {
                return;
            }
            status = PVP_POPUP;
            AddNavigation(PVP_POPUP);

            ShowPVPPopup();
        } else
        {
            ShowMessage(Common.Utils.MESSAGE_PVP_FEATURE_LOCK);
        }
    }

    public void ShowPVPPopup()
    {
        map.SetActive(true);
        TurnOffAllWindow();
        SetButtonBottom(true);
        pvpMenuPopup.GetComponent<PvPMenuScreen>().Show(true);
    }

    public void ClosePVPPopup()
    {
        ReturnToPreviourWindow();
    }

    public void GoToPVPLocal()
    {
        if (status == PVP_LOCAL)
        {
            return;
        }
        status = PVP_LOCAL;
        AddNavigation(PVP_LOCAL);

        ShowPVPLocalWindow();
    }

    public void ShowPVPLocalWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        pvpLocalWindow.GetComponent<PVPBattleScreen>().Show(true);
    }

    public void GoToPVPGlobal()
    {
        if (status == PVP_GLOBAL)
        {
            return;
        }
        status = PVP_GLOBAL;
        AddNavigation(PVP_GLOBAL);

        ShowPVPGlobalWindow();
    }

    public void ShowPVPGlobalWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        pvpGlobalWindow.GetComponent<PVPBattleScreen>().Show(true);
    }

    public void ClosePVPWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToPVPFriend()
    {
        if (status == CHOOSE_FRIEND_FOR_PVP)
        {
            return;
        }
        status = CHOOSE_FRIEND_FOR_PVP;
        AddNavigation(CHOOSE_FRIEND_FOR_PVP);

        ShowPVPFriendWindow();
    }

    public void ShowPVPFriendWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        pvpFriendWindow.GetComponent<PVPFriendCallScreen>().Show(true);
    }

    public void ClosePVPFriendWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToPVPBriefing()
    {
        if (status == PVP_BRIEFING)
        {
            return;
        }
        status = PVP_BRIEFING;
        AddNavigation(PVP_BRIEFING);

        ShowPVPBriefingWindow();
    }

    public void ShowPVPBriefingWindow()
    {
        map.SetActive(false);
        TurnOffAllWindow();
        pvpBriefingWindow.GetComponent<PVPBriefingScreen>().Show(true);
    }

    public void ClosePVPBriefingWindow()
    {
        ReturnToPreviourWindow();
    }

    public void GoToChat()
    {
        if (status == CHAT_POPUP)
        {
            return;
        }
        status = CHAT_POPUP;
        AddNavigation(CHAT_POPUP);

        ShowChatWindow();
    }

    public void ShowChatWindow()
    {
        map.SetActive(true);
        TurnOffAllWindow();
        SetButtonBottom(true);
        chatPopup.GetComponent<ChatPopup>().Show(true);
    }

    public void CloseChatWindow()
    {
        ReturnToPreviourWindow();
    }
    
    public void GoToMonsterConfirmSell()
    {
        if (status == CONFIRM_SELL_MONSTER)
        {
            return;
        }
        status = CONFIRM_SELL_MONSTER;
        AddNavigation(CONFIRM_SELL_MONSTER);

        ShowConfirmSell();
    }

    /// <summary>
    /// Confirmation popups open over the current window without hiding it. Going back to their code
    /// only shows the popup again.
    /// </summary>
    protected void ShowConfirmSell()
    {
        popupConfirmSell.GetComponent<PopupScreen>().Show(true);
    }

    public void GoToConfirmFuse()
    {
        if (status == CONFIRM_FUSE_MONSTER)
        {
            return;
        }
        status = CONFIRM_FUSE_MONSTER;
        AddNavigation(CONFIRM_FUSE_MONSTER);

        ShowConfirmFuse();
    }

    protected void ShowConfirmFuse()
    {
        popupConfirmFuse.GetComponent<PopupScreen>().Show(true);
    }

    public void GoToMonsterUpdate()
    {
        if (status == MONSTER_UPDATE_POPUP)
        {
            return;
        }
        status = MONSTER_UPDATE_POPUP;
        AddNavigation(MONSTER_UPDATE_POPUP);

        ShowMonsterUpdatePopup();
    }

    public void ShowMonsterUpdatePopup()
    {
        monsterUpdatePopup.GetComponent<MonsterUpdatePopup>().Show(true);
    }

    public void GoToConfirmPay()
    {
        if (status == CONFIRM_PAY)
        {
            return;
        }
        status = CONFIRM_PAY;
        AddNavigation(CONFIRM_PAY);

        ShowConfirmPay();
    }

    protected void ShowConfirmPay()
    {
        popupConfirmPay.GetComponent<ConfirmPayPopup>().Show(true);
    }

    /// <summary>
    /// The popup text is set through MoreThingPopup.SetComment by the caller. While MESSAGE_MORE is
    /// the status, another call is ignored.
    /// </summary>
    public void GotoMessageMore()
    {
        if (status == MESSAGE_MORE)
        {
            return;
        }

        status = MESSAGE_MORE;
        AddNavigation(MESSAGE_MORE);

        ShowMessageMore();
    }

    protected void ShowMessageMore()
    {
        popupMessageMore.GetComponent<MoreThingPopup>().Show(true);
    }

    //Check buat upgrade team atau check buat beliin monster

    public void CheckMessageForUpgradeOrBuy()
    {
        if (PlayerData.hasShownUpdateTeam) return;
        Common.Utils.Log("Check for messages " + totalStoreNumber + " " + totalNew);

        if (totalStoreNumber > 0)
        {
            popupMessageMore.GetComponent<MoreThingPopup>().SetComment(Common.Utils.MESSAGE_SHOP_MONSTER);
            GotoMessageMore();
        }
        else if (totalNew > 0)
        {
            popupMessageMore.GetComponent<MoreThingPopup>().SetComment(Common.Utils.MESSAGE_UPDATE_TEAM);
            GotoMessageMore();
        }
        else
        {
            PlayerData.hasShownUpdateTeam = true;
        }
    }

    public void GoToMessageReward()
    {
        if (status == MESSAGE_REWARD)
        {
            return;
        }
        status = MESSAGE_REWARD;
        AddNavigation(MESSAGE_REWARD);

        ShowMessageReward();
    }

    protected void ShowMessageReward()
    {
        popupMessageReward.GetComponent<RewardPopup>().Show(true);
    }

    //Fungsi yang dipakai buat menampilkan Error Message atau Informasi Pesan
    public void ShowMessage(int type)
    {
        popupMessage.GetComponent<MessagePopup>().SetComment(type);
    }

    public void GotoWebView(string url)
    {
        if (status == WEB_VIEW)
        {
            return;
        }
        status = WEB_VIEW;
        AddNavigation(WEB_VIEW);

        ShowWebView(url);
    }

    /// <summary>
    /// Shows loading until the page reports completion; LoadWebComplete closes it whether or not
    /// the load succeeded.
    /// </summary>
    protected void ShowWebView(string url)
    {
        ShowLoading();
        popupWebView.GetComponent<PopUpWebView>().Show(true);
        webviewPrefab.gameObject.SetActive(true);
        webviewPrefab.Load(url);
        webviewPrefab.OnLoadComplete += LoadWebComplete;
    }

    protected void LoadWebComplete(UniWebView iView, bool success, string error)
    {
        CloseLoading();
    }

    /// <summary>
    /// Undoes ShowWebView, including the event subscription, so reopening adds only one handler. It
    /// then pops the WEB_VIEW entry.
    /// </summary>
    public void CloseWebView()
    {
        CloseLoading();
        popupWebView.GetComponent<PopUpWebView>().Show(false);
        webviewPrefab.Hide();
        webviewPrefab.gameObject.SetActive(false);
        webviewPrefab.OnLoadComplete -= LoadWebComplete;
        ReturnToPreviourWindow();
    }

    /// <summary>
    /// Not tied to navigation: it sets the monster and shows the popup directly.
    /// </summary>
    public void ShowMonsterStatusOnlyScreen(int monsterCode)
    {
        PopupMonsterStatusScreen.GetComponent<PopupMonsterStatusOnly>().SetMonster(monsterCode);
        PopupMonsterStatusScreen.GetComponent<PopupMonsterStatusOnly>().Show(true);
    }

    /// <summary>
    /// Pushes SHOW_TRANSFER_CODE. GetTransferCodeCallback fills the popup only while that status
    /// holds.
    /// </summary>
    public void ShowTransferCodeWindow()
    {
        if (status == SHOW_TRANSFER_CODE)
        {
            return;
        }
        status = SHOW_TRANSFER_CODE;
        AddNavigation(SHOW_TRANSFER_CODE);
        popupTransferCode.GetComponent<ExportTransferCodePopup>().Show(true);
    }

    /// <summary>
    /// Goes straight to ShowEventWindow without ClearNavigation, so Back returns to the window that
    /// was open before.
    /// </summary>
    public void ButtonEventClick()
    {
        SFXObject.Instance.PlaySoundButton();
        ShowEventWindow();
    }

    public void ShowEventWindow()
    {
        if (status == SHOW_STAGE_EVENT_HALLOWEEN)
        {
            return;
        }
        status = SHOW_STAGE_EVENT_HALLOWEEN;
        AddNavigation(SHOW_STAGE_EVENT_HALLOWEEN);
        EventWindow.GetComponent<EventStageListScreen>().Show(true);
    }

    /// <summary>
    /// Sets GAMESTATE to LOADING and starts the timeout clock read by CheckLongLoading.
    /// </summary>
    public virtual void ShowLoading()
    {
        GAMESTATE = STATE_LOADING;
        timerLoading = 0.0f;
        popupLoading.SetActive(true);
    }

    /// <summary>
    /// Stops the timeout clock without touching GAMESTATE; callers set the state themselves.
    /// </summary>
    public virtual void CloseLoading()
    {
        timerLoading = -1.0f;
        popupLoading.SetActive(false);
    }

    public void ShowBlockup()
    {
        blockFusion.SetActive(true);
    }

    public void CloseBlockup()
    {
        blockFusion.SetActive(false);
    }

    /// <summary>
    /// Refreshes the header every frame. The XP fill is clamped to 1 when stat_xp exceeds
    /// stat_maxxp.
    /// </summary>
    protected void UpdateUserData()
    {
        float curXP = PlayerData.stat_xp / PlayerData.stat_maxxp;
        if (curXP > 1) curXP = 1;
        barXP.fillAmount = curXP;
        xpText.text = PlayerData.stat_xp + " / " + PlayerData.stat_maxxp;
        gemText.text = Common.Utils.MoneyString(PlayerData.stat_gem);
        moneyText.text = Common.Utils.MoneyString(PlayerData.stat_money);
        levelText.text = PlayerData.stat_level.ToString();
    }

    /// <summary>
    /// Continuation queued by GetTotalMailToClaimCallback. It shows the badge for a positive count
    /// and hides it otherwise, resumes the upgrade-hint timer and requests friend locations as the
    /// next step.
    /// </summary>
    protected virtual void UpdateMailCount()
    {
        dSuccessServiceContinue -= UpdateMailCount;
        if (totalMail <= 0)
        {
            mailCountObject.SetActive(false);
        }
        else
        {
            mailCountObject.SetActive(true);
            mailText.text = totalMail.ToString();
        }

        hasCheckUpg = false;
        GetAllFriendLocations();
    }

    public void ShowConnecting()
    {
        popupConnecting.GetComponent<ConnectingPopup>().Show(true);
    }

    public void CloseConnecting()
    {
        popupConnecting.GetComponent<ConnectingPopup>().Show(false);
    }

    public void ShowChallengePopup()
    {
        popupMessageChallenge.GetComponent<ChallengePopup>().Show(true);
    }

    public void CloseChallengePopup()
    {
        popupMessageChallenge.GetComponent<ChallengePopup>().Show(false);
    }

    //-- main score network logic --
    public void EnterLevel()
    {
        if (PlayerData.stat_life > 0)
        {
            PlayerData.ReduceLife(1);
            double waitingSecUnil = PlayerData.getTimeNeededTillLifeFull();
            if (waitingSecUnil > 0)
            {
                // The wait in seconds is truncated to int for the notification delay.
                NotificationController.SendTimeNotificationToSelf("You have full heart.", (int)waitingSecUnil);
            }

            ShowLoading();
            if (Common.App.GetInstance().curFriend != null)
            {
                dSuccessServiceContinue += SaveBeforeEnterArena;
                SendFriendGift(Common.App.GetInstance().curFriend.UserDataId, "Thank you for your help!", "mn~1");
            }
            else
            {
                SaveBeforeEnterArena();
            }
        }
        else
        {
            
            GotoMessageMore();
            MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_MANA);
        }
    }

    /// <summary>
    /// Clears all queued continuations so only GoToBattleArea runs after the save, then saves.
    /// </summary>
    protected void SaveBeforeEnterArena()
    {
        dSuccessServiceContinue = null;
        dSuccessServiceContinue += GoToBattleArea;
        SavePlayData();
    }

    /// <summary>
    /// Unhooks the service and store handlers before the scene change, so later events are not
    /// delivered to this object.
    /// </summary>
    protected void GoToBattleArea()
    {
        dSuccessServiceContinue -= GoToBattleArea;
        StageData.isPvP = false;
        UnInitWebServiceConnection();
        UnInitStore();
        SceneManager.LoadScene("LoadingBattleScreen");
    }
    //-- main score network logic --
    //-- button main event listener --
    public void ButtonStartListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        if (status == CHOOSE_MISSION) return;

        status = CHOOSE_MISSION;
        AddNavigation(CHOOSE_MISSION);

        int stageNo = StageData.totalUnlockedLevel;
        if (stageNo > StageData.currentMaxLevel)
        {
            stageNo = StageData.currentMaxLevel;
        }
        StageData.currentChosenLevel = stageNo;

        ShowMissionWindow();
    }

    /// <summary>
    /// Each main button plays the click, resets history to the map and opens its window. The stack
    /// becomes [CHOOSE_STAGE, code], so Back goes to the map.
    /// </summary>
    public void ButtonShopListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToShopMonster();
    }

    public void ButtonTeamListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToEditTeam();
    }

    public void ButtonUpgradeListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToCharacterManagement();
    }

    public void ButtonMailListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToMailInbox();
    }

    public void ButtonPvPListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToPVPMenu();
    }

    public void ButtonCommunityListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToCommunityMenu();
    }

    public void ButtonSettingListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToSetting();
    }

    public void ButtonShopGemListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToShopGemOnly();
    }

    public void ButtonShopGoldListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToShopGold();
    }

    public void ButtonShopLifeListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToShopLife();
    }

    public void ButtonShopPointListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToFriendPoint();
    }

    public void ButtonChatListener()
    {
        SFXObject.Instance.PlaySoundButton();
        ClearNavigation();
        GoToChat();
    }

    /// <summary>
    /// Stops the music and shows loading, then loads the summon scene after 0.2 s. Invoke finds
    /// MoveToSummoning by its name, so renaming that method breaks this call.
    /// </summary>
    public void Summoning()
    {
        BGMMusic.Instance.StopMusic();
        ShowLoading();
        Invoke("MoveToSummoning", 0.2f);
    }

    public void MoveToSummoning()
    {
        UnInitWebServiceConnection();
        SceneManager.LoadScene("SummonMonsterScreen");
    }


    //-- button main event listener --

    //-- service call area --
    public void SavePlayData()
    {
        if (ShamanServiceConnector.Instance == null)
        {
            SuccessServiceContinue();
        }
        else
        {
            SaveLocal.Save();
            SaveSetting.SavePref();

            if (!Common.App.GetInstance().isOffline)
            {
                UpdateSaveDataInCloud();
            }
            else
            {
                SuccessServiceContinue();
            }
        }
    }

    /// <summary>
    /// Subscribed at init. UnInitWebServiceConnection removes it together with the other listed
    /// service handlers before a scene change.
    /// </summary>
    protected void InitWebServiceConnection()
    {
        if (ShamanServiceConnector.Instance == null) return;
        ShamanServiceConnector.Instance.dDisconnected += Disconnected;

    }

    protected void UnInitWebServiceConnection()
    {
        if (ShamanServiceConnector.Instance == null) return;
        ShamanServiceConnector.Instance.dDisconnected -= Disconnected;
        ShamanServiceConnector.Instance.dUpdateSaveData -= UpdateSaveDataInCloudCallback;
        ShamanServiceConnector.Instance.dInsertNewTransaction -= InsertTransactionToCloudCallback;
        ShamanServiceConnector.Instance.dGetTotalMail -= GetTotalMailCallback;
        ShamanServiceConnector.Instance.dGetTotalMailToClaim -= GetTotalMailToClaimCallback;
        ShamanServiceConnector.Instance.dGetAllEmail -= GetInboxMailCallback;
    }

    public void Disconnected()
    {
        GAMESTATE = STATE_DISCONNECT;
    }

    //normal save data
    public void UpdateSaveDataInCloud()
    {
        if (!Common.App.GetInstance().tutorialEnd || !Common.App.GetInstance().tutorialUpgradeEnd)
        {
            GAMESTATE = STATE_SUCCESS_SERVICE;
            return;
        }
        ShowLoading();
        timerLoading = 0.0f;
        RenleLia.SaveDataInput input = Common.Utils.UpdateSaveDataInput(Common.App.GetInstance().curUser);
        ShamanServiceConnector.Instance.UpdateSaveData(input);
        ShamanServiceConnector.Instance.dUpdateSaveData += UpdateSaveDataInCloudCallback;
    }

    /// <summary>
    /// Unsubscribes before acting, so the handler runs once per request. Success runs the queued
    /// continuations; failure shows the no-connection message.
    /// </summary>
    public void UpdateSaveDataInCloudCallback(bool isSuccess)
    {
        ShamanServiceConnector.Instance.dUpdateSaveData -= UpdateSaveDataInCloudCallback;
        if (isSuccess)
        {
            GAMESTATE = STATE_SUCCESS_SERVICE;
        }
        else
        {
            GAMESTATE = STATE_DISCONNECT;
        }
    }


    /// <summary>
    /// Records a purchase: it sends an analytics event, then inserts a claimed transaction record.
    /// On success, InsertTransactionToCloudCallback saves play data, so queued continuations run
    /// after that save.
    /// </summary>
    public void InsertTransactionToCloud(string itemType, float price, string curr)
    {
        ShowLoading();
        timerLoading = 0.0f;
        Common.Utils.SendAnalyticTransaction(itemType, (decimal)price, curr, "GOOGLE", "SS");

        RenleLia.TransactionDataInput input = new RenleLia.TransactionDataInput();
        input.UserDataId = Common.App.GetInstance().curUser.UserDataId;
        input.itemType = itemType;
        input.price = ((decimal)price);
        input.priceType = curr;
        input.supplier = "GO";
        input.claimed = true;
        // Timestamps here use UTC, whereas SendFriendGift uses device local time.
        input.createdAt = DateTime.UtcNow;
        input.updatedAt = DateTime.UtcNow;
        ShamanServiceConnector.Instance.InsertNewTransaction(input);
        ShamanServiceConnector.Instance.dInsertNewTransaction += InsertTransactionToCloudCallback;
    }

    public void InsertTransactionToCloudCallback(bool isSuccess)
    {
        ShamanServiceConnector.Instance.dInsertNewTransaction -= InsertTransactionToCloudCallback;
        if (isSuccess)
        {

            SavePlayData();
        }
        else
        {
            GAMESTATE = STATE_DISCONNECT;
        }
    }
    //normal save data

    public void GetInboxMail()
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.GetTotalMailToClaim(Common.App.GetInstance().curUser);
            // GetTotalMailCallback is attached to the claim-count event here; it unsubscribes from
            // both count events when it runs.
            ShamanServiceConnector.Instance.dGetTotalMailToClaim += GetTotalMailCallback;
        }
    }

    public void GetTotalMailCallback(int total)
    {
        ShamanServiceConnector.Instance.dGetTotalMail -= GetTotalMailCallback;
        ShamanServiceConnector.Instance.dGetTotalMailToClaim -= GetTotalMailCallback;
        Common.Utils.Log("Total Mail For This User " + total);

        if (total > 0)
        {
            timerLoading = 0.0f;
            ShamanServiceConnector.Instance.GetAllEmail(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetAllEmail += GetInboxMailCallback;
        }
        else
        {
            // Results reach the inbox screen only if it is still open; the state change happens
            // either way.
            if (status == MAIL_INBOX)
            {
                MailInboxScreen.Instance.SetInboxList(new RenleLia.MailDataInput[0]);
            }
            GAMESTATE = STATE_SUCCESS_INBOX;
        }
    }

    public void GetInboxMailCallback(RenleLia.MailDataInput[] listMails)
    {
        ShamanServiceConnector.Instance.dGetAllEmail -= GetInboxMailCallback;
        if (status == MAIL_INBOX)
        {
            MailInboxScreen.Instance.SetInboxList(listMails);
        }
        GAMESTATE = STATE_SUCCESS_INBOX;
    }

    /// <summary>
    /// Stores the count and queues UpdateMailCount, which runs on the next frame through
    /// SuccessServiceContinue.
    /// </summary>
    public void GetTotalMailToClaimCallback(int total)
    {
        ShamanServiceConnector.Instance.dGetTotalMailToClaim -= GetTotalMailToClaimCallback;
        totalMail = total;
        dSuccessServiceContinue += UpdateMailCount;
        GAMESTATE = STATE_SUCCESS_SERVICE;
    }

    public void UpdateMailInbox(RenleLia.MailDataInput iMail)
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.UpdateMail(iMail);
            ShamanServiceConnector.Instance.dUpdateMail += UpdateMailInboxCallback;
        }
    }

    public void UpdateMailInboxCallback(bool isSuccess)
    {
        ShamanServiceConnector.Instance.dUpdateMail -= UpdateMailInboxCallback;
        if (isSuccess)
        {
            GAMESTATE = STATE_SUCCESS_SERVICE;
        }
        else
        {
            GAMESTATE = STATE_DISCONNECT;
        }
    }

    /// <summary>
    /// Counts past transactions; the callback queues ShowPromoMessage to decide on a promo hint.
    /// </summary>
    public void GetTotalTransaction()
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.GetTransactionCount(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetTransactionCount += GetTotalTransactionCallback;
        }
    }

    public void GetTotalTransactionCallback(int total)
    {
        ShamanServiceConnector.Instance.dGetTransactionCount -= GetTotalTransactionCallback;
        totalUserGemTransaction = total;
        dSuccessServiceContinue += ShowPromoMessage;
        GAMESTATE = STATE_SUCCESS_SERVICE;
    }

    //continue
    public void GetFriendsHelp()
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {
            FriendScreen.Instance.SetFriendDisplays(new RenleLia.UserRelationResult[0]);
        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.GetHelpersRandomly(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetHelpersRandomly += GetFriendsHelpCallback;
        }
    }

    public void GetFriendsHelpCallback(RenleLia.UserRelationResult[] listUsers)
    {
        ShamanServiceConnector.Instance.dGetHelpersRandomly -= GetFriendsHelpCallback;
        if (status == CHOOSE_FRIEND_FOR_MISSION)
        {
            FriendScreen.Instance.SetFriendDisplays(listUsers);
        }
        GAMESTATE = STATE_SUCCESS_SERVICE;
    }

    /// <summary>
    /// Same pattern for the full friend list, applied only while COMM_FRIEND_LIST is the status.
    /// </summary>
    public void GetAllFriends()
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {
            FriendListScreen.Instance.SetFriendDisplays(new RenleLia.RelationDataInput[0]);
        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.GetAllRelation(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetAllRelation += GetAllFriendsCallback;
        }
    }

    public void GetAllFriendsCallback(RenleLia.RelationDataInput[] listUsers)
    {
        ShamanServiceConnector.Instance.dGetAllRelation -= GetAllFriendsCallback;
        if (status == COMM_FRIEND_LIST)
        {
            FriendListScreen.Instance.SetFriendDisplays(listUsers);
        }
        GAMESTATE = STATE_SUCCESS_SERVICE;
    }
    //continue

    //After Login
    public void GetAllFriendLocations()
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.GetAllRelation(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetAllRelation += GetAllFriendLocationsCallback;
        }
    }

    public void GetAllFriendLocationsCallback(RenleLia.RelationDataInput[] listUsers)
    {
        ShamanServiceConnector.Instance.dGetAllRelation -= GetAllFriendLocationsCallback;
        allRelations = listUsers;
        dSuccessServiceContinue += SetFriendLocations;
        GAMESTATE = STATE_SUCCESS_SERVICE;
    }

    //file save
    public void GetTransferCode()
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {
            Instance.ShowMessage(Common.Utils.MESSAGE_MUST_BE_ONLINE);
        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.GetTransferCode(Common.App.GetInstance().curUser);
            ShamanServiceConnector.Instance.dGetTransferCode += GetTransferCodeCallback;
        }
    }

    public void GetTransferCodeCallback(string transferCode)
    {
        ShamanServiceConnector.Instance.dGetTransferCode -= GetTransferCodeCallback;

        // The reply holds fields separated by '~'. A first field of 0 switches to
        // STATE_TRY_GENERATE_AGAIN; anything else shows the second field, so a reply of the form
        // A~B shows B. In that case the reply must contain at least two fields.
        if (status == SHOW_TRANSFER_CODE)
        {
            string[] splitCode = transferCode.Split('~');
            if (splitCode[0] == "0")
            {
                GAMESTATE = STATE_TRY_GENERATE_AGAIN;
                return;
            }
            else
            {
                ExportTransferCodePopup.Instance.SetTransferCode(splitCode[1]);
            }
        }

        GAMESTATE = STATE_SUCCESS_SERVICE;
    }
    //file save

    public void SendFriendGift(int friendUserId, string message, string bonus)
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            RenleLia.MailDataInput mData = new RenleLia.MailDataInput();
            mData.UserDataId = friendUserId;
            mData.message = message;
            mData.from = Common.App.GetInstance().curUser.username;
            mData.bonus = bonus;
            mData.claimed = false;
            mData.createdAt = DateTime.Now;
            mData.updatedAt = DateTime.Now;
            mData.expiredAt = Common.App.GetInstance().cServerTime.AddDays(7);

            ShamanServiceConnector.Instance.InsertNewMail(mData);
            ShamanServiceConnector.Instance.dInsertNewMail += SendFriendGiftCallback;
        }
    }

    public void SendFriendGiftCallback(bool isSuccess)
    {
        ShamanServiceConnector.Instance.dInsertNewMail -= SendFriendGiftCallback;
        if (isSuccess)
        {
            GAMESTATE = STATE_SUCCESS_SERVICE;
        }
        else
        {
            GAMESTATE = STATE_DISCONNECT;
        }
    }

    /// <summary>
    /// Subscribes before sending. On success, queued continuations run; on failure, the disconnect
    /// message shows.
    /// </summary>
    public void SendAskGift(string fromUser, int toUser, int relationId)
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            ShamanServiceConnector.Instance.dSendAskGift += SendAskGiftCallback;
            ShamanServiceConnector.Instance.SendAskGift(fromUser, toUser, relationId);
        }
    }

    public void SendAskGiftCallback(bool isSuccess)
    {
        ShamanServiceConnector.Instance.dSendAskGift -= SendAskGiftCallback;
        if (isSuccess)
        {
            GAMESTATE = STATE_SUCCESS_SERVICE;
        }
        else
        {
            GAMESTATE = STATE_DISCONNECT;
        }
    }

    /// <summary>
    /// Two steps: the user name is resolved to an id, then AnswerFriendRequestCallback sends a gift
    /// to that id, and the gift's callback sets the final state.
    /// </summary>
    public void AnswerFriendRequest(string username)
    {
        if (ShamanServiceConnector.Instance == null || Common.App.GetInstance().isOffline)
        {

        }
        else
        {
            ShowLoading();
            Common.Utils.Log("Answer friend request get user id");
            ShamanServiceConnector.Instance.dGetUserId += AnswerFriendRequestCallback;
            ShamanServiceConnector.Instance.GetUserId(username);
        }
    }

    public void AnswerFriendRequestCallback(int userDataId)
    {
        ShamanServiceConnector.Instance.dGetUserId -= AnswerFriendRequestCallback;
        Common.Utils.Log("Answer friend request send friend gift");
        SendFriendGift(userDataId, "This is for you, friend!", "mn~1");
    }
    //-- service call area --

    //online store
    protected virtual void InitStore()
    {
        if (RealPurchaseManager.Instance == null) return;
        ShowLoading();

        RealPurchaseManager.Instance.InitializeStore();
        RealPurchaseManager.Instance.dErrorTransaction += ErrorTransaction;

    }

    protected virtual void UnInitStore()
    {
        if (RealPurchaseManager.Instance == null) return;
        RealPurchaseManager.Instance.dErrorTransaction -= ErrorTransaction;
    }

    public virtual void finishInitStore()
    {
        CloseLoading();
    }

    public void ErrorTransaction()
    {
        GAMESTATE = STATE_FAIL_TRANS;
    }

    //pemilihan kode gem
    public virtual void SetPurchaseStore(int type)
    {
        ShowLoading();
        string newCode = string.Empty;

        switch (type)
        {
            case 7:
                newCode = "b_10_gem";
                break;
            case 8:
                newCode = "b_30_gem";
                break;
            case 9:
                newCode = "b_50_gem";
                break;
            case 10:
                newCode = "b_110_gem";
                break;
            case 11:
                newCode = "b_150_gem";
                break;
            case 12:
                newCode = "b_250_gem";
                break;
            //purchase promo gems
            case 35:
                newCode = "25_gem_for_first_buyer_promo";
                break;
            case 36:
                newCode = "promo_for_5_times_loyal_buyer";
                break;
            case 37:
                newCode = "golden_buyer_promo";
                break;
        }
        RealPurchaseManager.Instance.PurchaseProduct(newCode);
    }
    //online store

    //---------------tutorial-----------
    public virtual void TutorialStep1()
    {
    }

    public virtual void TutorialStep2()
    {
    }

    public virtual void TutorialStep3()
    {
    }

    public virtual void TutorialStep4()
    {
    }

    public virtual void TutorialStep5()
    {
    }

    public virtual void TutorialStep6()
    {
    }

    public virtual void TutorialStep7()
    {
    }

    public virtual void TutorialStep8()
    {
    }

    public virtual void TutorialStep9()
    {
    }

    public virtual void TutorialStep10()
    {
    }

    public virtual void TutorialStep11()
    {
    }

    public virtual void TutorialStep12()
    {
    }

    public virtual void TutorialStep13()
    {
    }

    public virtual void TutorialStep14()
    {
    }

    public virtual void TutorialStep15()
    {
    }

    public virtual void TutorialStep16()
    {
    }

    public virtual void TutorialStep17()
    {
    }

    public virtual void FinishTutorialAndLoadNextScene()
    {
    }
    //---------------tutorial-----------
}
