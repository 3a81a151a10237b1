/*
 * Fills one mail row and handles its button. Bonus strings read code~amount: gf makes a gift row
 * with a send button, while go, gm and mn make a claim row for gold, gem or mana. Both buttons
 * mark the mail claimed, call UpdateMailInbox and add a handler to dSuccessServiceContinue; each
 * handler removes itself when it runs, then grants and shows the reward or answers the sender's
 * friend request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMail : MonoBehaviour {
	
	public Image itemImage;
	public Text bonusText;
	public Text fromText;
	public Text messageText;
	public GameObject claimButton;
	public GameObject sendButton;
	public Sprite[] bonusSprites;
	public AudioClip sfxReward;
	
	private RenleLia.MailDataInput cMail;
	
	public void SetPanel(RenleLia.MailDataInput iMail) {
		cMail = iMail;
		// Time left until expiry; its days are rounded for the text, e.g. 2.6 days shows 3.
		System.TimeSpan dt = cMail.expiredAt - System.DateTime.Now;
		int itemIndex = -1;
		string strBonus = string.Empty;
		string extraTxt = string.Empty;
		// An empty bonus leaves the bonus text empty and both buttons as they were.
		if (cMail.bonus != string.Empty) {
			string[] extMail = cMail.bonus.Split('~');
			string type = string.Empty;
			string num = extMail[1];
			if (extMail[0] == "gf") {
				itemIndex = -1;
				claimButton.SetActive(false);
				sendButton.SetActive(true);
				extraTxt = "(Expired in "+Mathf.RoundToInt((float)dt.TotalDays)+ " day(s))";
				sendButton.GetComponent<Button>().interactable = true;
			} else  {
				// An unknown code keeps itemIndex -1 and an empty type name yet still shows a
				// claim button.
				switch (extMail[0]) {
				case "go":
					type = "Gold";
					itemIndex = 0;
					break;
				case "gm":
					type = "Gem";
					itemIndex = 1;
					break;
				case "mn":
					type = "Mana";
					itemIndex = 2;
					break;
				}
				strBonus = type + " +" + num + " ";
				claimButton.SetActive(true);
				sendButton.SetActive(false);
				extraTxt = strBonus + "(Expired in "+Mathf.RoundToInt((float)dt.TotalDays)+ " day(s))";
				claimButton.GetComponent<Button>().interactable = true;
			}
		}

		bonusText.text = extraTxt;
		fromText.text = "From "+cMail.from;
		messageText.text = cMail.message;
		
		// A negative index, from gifts or unknown codes, uses the fourth sprite, so bonusSprites
		// needs at least four entries.
		if (itemIndex < 0) {
			itemImage.sprite = bonusSprites[3];
		} else {
			itemImage.sprite = bonusSprites[itemIndex];
		}
	}
	
	public void ClaimItemListener () {
		cMail.claimed = true;
		MainScreen.Instance.UpdateMailInbox(cMail);
		MainScreen.Instance.dSuccessServiceContinue+=ShowRewardMessage;
		// Disabled at once so the button cannot be pressed again to add a second handler.
		claimButton.GetComponent<Button>().interactable = false;
	}
	public void SendItemListener () {
		cMail.claimed = true;
		MainScreen.Instance.dSuccessServiceContinue+=SendGiftToUser;
		MainScreen.Instance.UpdateMailInbox(cMail);
		sendButton.GetComponent<Button>().interactable = false;
	}
	
	public void SendGiftToUser() {
		MainScreen.Instance.dSuccessServiceContinue-=SendGiftToUser;
		Common.Utils.Log("Send Gift To " + cMail.from);
		MainScreen.Instance.AnswerFriendRequest(cMail.from);
	}
	
	public void ShowRewardMessage() {
		MainScreen.Instance.dSuccessServiceContinue-=ShowRewardMessage;
		int rewardType = -1;
		int num = 0;
		string strBonus=string.Empty;
		if (cMail.bonus != string.Empty) {
			string[] extMail = cMail.bonus.Split('~');
			string type = string.Empty;
			// A non-numeric amount becomes 0, which is still granted and announced.
			num = int.TryParse(extMail[1],out num)?num:0;

			switch (extMail[0]) {
				case "go":
				rewardType = Common.Utils.REWARD_GOLD;
				type = "Gold";
				PlayerData.ReceiveMoney(num);
				break;
				case "gm":
				rewardType = Common.Utils.REWARD_GEM;
				type = "Gem";
				PlayerData.ReceiveGem(num);
				break;
				case "mn":
				rewardType = Common.Utils.REWARD_MANA;
				type = "Mana";
				PlayerData.ReceiveLife(num);
				break;
			}
			strBonus = "You claimed "+ num +" "+type + ".";
		}
		if (rewardType!= -1) {	
			SFXObject.Instance.PlaySoundFX(sfxReward);
			MainScreen.Instance.GoToMessageReward();
			RewardPopup.Instance.SetComment(strBonus, rewardType);
		}
	}
}
