/*
 * Lists inbox mail as pooled panels stacked in a scroll list and claims rewards one mail at a
 * time. Showing the screen asks MainScreen to fetch the inbox, SetInboxList stores the mails, and
 * CreateMailDisplay lays them out. Claim all walks listMails by numClaimEmail: each unclaimed mail
 * is marked claimed and sent through MainScreen. The success callback grants its reward and moves
 * on, so only one update is pending at a time. After the last mail the data is saved and the inbox
 * is fetched again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using RenleLia;

public class MailInboxScreen : MenuScreen
{
	private const float LEFTMOST_DISPLAY = 0.0f;
	private const float UPMOST_DISPLAY = -44.0f;
	private const float DISTANCEY_DISPLAY = -90.0f;
	/// <summary>
	/// Panel height as a negative step. Panels are sized one unit taller than this and placed 90
	/// apart, so the panel at index 2 sits at y = -44 - 180 = -224.
	/// </summary>
	private const float HEIGHT_VALUE = -86.0f;
	private const float TOP_VALUE = 517.5f;

	public GameObject mailList;
	public GameObject mailPanelObject;
	public GameObject noMailText;

	public Button claimAllButton;

	protected int numClaimEmail;

	/// <summary>
	/// Holds the current panels by mail index. ClearMailDisplay moves them into unusedDisplays for
	/// reuse instead of destroying them.
	/// </summary>
	private GameObject[] listDisplays = new GameObject[0];

	private ArrayList unusedDisplays = new ArrayList();

    public RenleLia.MailDataInput[] listMails = new RenleLia.MailDataInput[0];

    private static MailInboxScreen instance = null;    
    public static MailInboxScreen Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Keeps a single instance: a later copy destroys its own GameObject before it can replace the
    /// static reference.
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

    public override void Show(bool isShow)
    {
        base.Show(isShow);

        if (isShow)
        {
            MainScreen.Instance.GetInboxMail();
        }
    }

    public void SetInboxList(RenleLia.MailDataInput[] iListMails)
    {
        listMails = iListMails;
    }

    protected void RefreshDisplay()
    {
        CreateMailDisplay();
    }

	private void ClearMailDisplay ()
	{
		for (int i = 0; i < listDisplays.Length; i++) {
			if (listDisplays[i] != null) {
				listDisplays[i].SetActive(false);
				unusedDisplays.Add(listDisplays[i]);
			}
		}

		listDisplays = new GameObject[listMails.Length];
	}

	public void CreateMailDisplay ()
	{
		ClearMailDisplay();

		int numDisplay = 0;

		float tempWidth = mailList.GetComponent<RectTransform>().sizeDelta.x;

		bool hasMail = listMails.Length > 0;

		claimAllButton.interactable = hasMail;

		noMailText.SetActive(!hasMail);

		// Create mail panel
		for (int mailIndex=0;mailIndex<listMails.Length;mailIndex++) {

			GameObject tempDisplay;

			if (unusedDisplays.Count > 0) {
				tempDisplay = (GameObject) unusedDisplays[0];
				unusedDisplays.RemoveAt(0);
			} else {
				tempDisplay = Instantiate(mailPanelObject) as GameObject;
			}

			tempDisplay.name = "Display_"+mailIndex;

			tempDisplay.transform.SetParent(mailList.transform);
			tempDisplay.GetComponent<PanelMail>().SetPanel(listMails[mailIndex]);

			tempDisplay.transform.localScale = new Vector3(1,1,1);

			tempDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(tempWidth,-HEIGHT_VALUE+1);

			tempDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(LEFTMOST_DISPLAY,UPMOST_DISPLAY+(numDisplay*DISTANCEY_DISPLAY));

			tempDisplay.SetActive(true);

			listDisplays[mailIndex] = tempDisplay;

			numDisplay++;
		}

		mailList.GetComponent<RectTransform>().offsetMax = new Vector2(0.0f,0.0f);

		// One extra row is counted. With 5 mails, 517.5 - 6 * 86 = 1.5, which is clamped to 0.
		// With 6 mails, the list's bottom edge moves down by 84.5.
		float tempHeight = TOP_VALUE + ((numDisplay+1) * HEIGHT_VALUE);

		if (tempHeight > 0.0f) {
			tempHeight = 0.0f;
		}

		mailList.GetComponent<RectTransform>().offsetMin = new Vector2(0.0f,tempHeight);

        MainScreen.Instance.CloseLoading();
	}

	public void closeButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton();
		MainScreen.Instance.CloseMailInboxWindow();
	}

	public void ClaimAllMailListener ()
	{
		numClaimEmail = 0;
		ClaimEmail();
	}

	protected void ClaimEmail ()
	{
		if (listMails.Length > 0) {
			if (numClaimEmail < listMails.Length) {

                RenleLia.MailDataInput email = listMails [numClaimEmail];

				// The bonus is split at '~'. Mails whose first part is gf are skipped without a
				// claim request.
				string[] claimMail = email.bonus.Split ('~');

				if (claimMail[0] == "gf") {
					ClaimNextEmail ();
				} else {
					if (!email.claimed) {
						MainScreen.Instance.ShowLoading ();
						email.claimed = true;
						MainScreen.Instance.UpdateMailInbox (email);
						// The chain resumes only in UpdateEmailCallback, which unsubscribes itself
						// so that one success advances by exactly one mail.
						MainScreen.Instance.dSuccessServiceContinue += UpdateEmailCallback;
					} else {
						ClaimNextEmail ();
					}
				}
			} else {
				Common.Utils.SaveData ();
				MainScreen.Instance.GetInboxMail ();
			}
		}
	}

	public void UpdateEmailCallback ()
	{
		MainScreen.Instance.dSuccessServiceContinue -= UpdateEmailCallback;
        RenleLia.MailDataInput email = listMails [numClaimEmail];

        if (email.bonus != string.Empty)
        {
            string[] temp = email.bonus.Split('~');

            // An amount that fails to parse stays 0. The first part go, gm or mn selects money,
            // gem or life, and any other first part grants nothing before the chain advances.
            int tempAmount = 0;
            if (int.TryParse(temp[1], out tempAmount))
            {
                tempAmount = int.Parse(temp[1]);
            }

            switch (temp[0])
            {
                case "go":
                    PlayerData.ReceiveMoney(tempAmount);
                    break;

                case "gm":
                    PlayerData.ReceiveGem(tempAmount);
                    break;

                case "mn":
                    PlayerData.ReceiveLife(tempAmount);
                    break;
            }
        }
		ClaimNextEmail ();
	}

	protected void ClaimNextEmail ()
    {
		numClaimEmail++;
		ClaimEmail ();
	}
}
