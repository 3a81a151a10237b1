/*
 * Shows one of a fixed set of messages picked by an integer code, and reacts to OK based on that
 * code. SetComment stores the code in cType, writes the matching text into commentText and shows
 * the popup. OkButtonListener reads cType later, so SetComment must run first. OK always hides the
 * popup. For some codes it then moves on: to the main screen, closing the battle, loading the
 * title screen, continuing announcements or checking the battle screen. Each of these is gated on
 * the active scene's name, except the no-mana case.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessagePopup : PopupScreen {
	
	public Text commentText;
	/// <summary>
	/// Code from the last SetComment call; it stays 0 until then, and OkButtonListener branches on
	/// it.
	/// </summary>
	protected int cType;

	public void SetComment(int type) {
		cType = type;
		// A code that matches no case leaves the previous text in place, but the popup is still
		// shown.
		switch(type){
            case Common.Utils.MESSAGE_CANNOT_LOGIN:
			    commentText.text = "Login Failed.\nPlease try again.";
			    break;
            case Common.Utils.MESSAGE_NO_CONN:
                commentText.text = "Seems like the connection is slow or off.\nPlease try to move to a different location with better connection.";
                break;
            case Common.Utils.MESSAGE_NOT_READY:
                commentText.text = "We are sorry. this feature is not ready yet.";
                break;
            case Common.Utils.MESSAGE_NO_LIFE:
			    commentText.text = "You have run out of mana. You can buy them from the main menu.";
			    break;
            case Common.Utils.MESSAGE_USERNAME_USED:
			    commentText.text = "Username is already used. Please choose another name.";
			    break;
            case Common.Utils.MESSAGE_SERVER_DISCON:
			    commentText.text = "Server Disconnected. Please check your connection.";
			    break;
            case Common.Utils.MESSAGE_PVP_FEATURE_LOCK:
			    commentText.text = "You need to clear stage 30 to unlock PvP mode.";
			    break;
            case Common.Utils.MESSAGE_TRANS_FAIL:
			    commentText.text = "Transaction failed. Please check your connection and try again.";
			    break;
            case Common.Utils.MESSAGE_DAILY_REWARD:
			    commentText.text = "You received 1 gem as reward.\nClaim it from your mail box.";
			    break;
            case Common.Utils.MESSAGE_GO_UPGRADE:
				commentText.text = "Changing team and upgrading the monster will strengthen your team.\nDo you want to go to upgrade team screen?";
				break;
		    case Common.Utils.MESSAGE_GET_MONSTER:
		    commentText.text = "You can get new monster from the shop.\nGo to the shop now?";
		    break;
            case Common.Utils.MESSAGE_MUST_BE_ONLINE:
			    commentText.text = "You must be in online mode to check the special offer.";
			    break;
		    case Common.Utils.MESSAGE_GENERATE_AGAIN:
			    commentText.text = "Something went wrong. Please try again.";
			    break;
		    case Common.Utils.MESSAGE_USERNAME_EMPTY:
			    commentText.text = "Username can not be empty. Please enter it again.";
			    break;
            case Common.Utils.MESSAGE_CODE_IS_USED:
			    commentText.text = "Transfer Code has been used. Please input another one.";
			    break;
            case Common.Utils.MESSAGE_CODE_NOT_FOUND:
			    commentText.text = "Transfer Code is not found. Please input another one.";
			    break;
            case Common.Utils.MESSAGE_VIDEO_UNAVAILABLE:
			    commentText.text = "We are very sorry. Looks like the video is currently unavailable.";
			    break;

            case Common.Utils.MESSAGE_VIDEO_SKIPPED:
			    commentText.text = "To receive the bonus, you need to watch the video full.";
			    break;
        }
		Show (true);
	}

	public void OkButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		Show (false);
		// These are separate ifs, but at most one can match, because the switch above forces all
		// these constants to be distinct. No-mana goes to the main screen from any scene.
		if (cType == Common.Utils.MESSAGE_NO_LIFE) {
			//buy now
			BattleScreen.Instance.GoToMainScreen();
		}
		// Closes the battle only when the active scene is GameArea2; elsewhere OK just hides the
		// popup.
		if (cType == Common.Utils.MESSAGE_SERVER_DISCON) {
			//server disconnected
			if (SceneManager.GetActiveScene ().name == "GameArea2") {
				BattleScreen.Instance.CloseBattle ();
			}
		}
		// Loads the title screen unless it is already the active scene.
		if (cType == Common.Utils.MESSAGE_NO_CONN) {
			//connect to cloud failed
			if (SceneManager.GetActiveScene ().name != "TitleScreen") {
				SceneManager.LoadScene ("TitleScreen");
			}
		}
		if (cType == Common.Utils.MESSAGE_DAILY_REWARD) {
			//pick gift now
			if (SceneManager.GetActiveScene ().name == "AnnounceScreen") {
				AnnouncementScreen.Instance.ProgressToShowAnnouncement ();
			}
		}
		// Both video messages share one follow-up, and it runs only in the GameArea scene.
		if (cType == Common.Utils.MESSAGE_VIDEO_UNAVAILABLE || cType == Common.Utils.MESSAGE_VIDEO_SKIPPED) {
			if (SceneManager.GetActiveScene ().name == "GameArea") {
				BattleScreen.Instance.CheckGoToMainScreen ();
			}
		}
	}
}
