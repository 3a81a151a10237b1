using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessagePopup : PopupScreen {
	
	public Text commentText;
	protected int cType;

	public void SetComment(int type) {
		cType = type;
		switch(type){
            case 5:
			    commentText.text = "Login Failed.\nPlease try again.";
			    break;
            case 6:
                commentText.text = "Seems like the connection is slow or off.\nPlease try to move to a different location with better connection.";
                break;
            case 7:
                commentText.text = "We are sorry. this feature is not ready yet.";
                break;
            case 8:
			    commentText.text = "You have run out of mana. You can buy them from the main menu.";
			    break;
            case 9:
			    commentText.text = "Username is already used. Please choose another name.";
			    break;
            case 10:
			    commentText.text = "Server Disconnected. Please check your connection.";
			    break;
            case 12:
			    commentText.text = "You need to clear stage 30 to unlock PvP mode.";
			    break;
            case 11:
			    commentText.text = "Transaction failed. Please check your connection and try again.";
			    break;
            case 13:
			    commentText.text = "You received 1 gem as reward.\nClaim it from your mail box.";
			    break;
            case 14:
				commentText.text = "Changing team and upgrading the monster will strengthen your team.\nDo you want to go to upgrade team screen?";
				break;
		    case 15:
		    commentText.text = "You can get new monster from the shop.\nGo to the shop now?";
		    break;
            case 22:
			    commentText.text = "You must be in online mode to check the special offer.";
			    break;
		    case 23:
			    commentText.text = "Something went wrong. Please try again.";
			    break;
		    case 24:
			    commentText.text = "Username can not be empty. Please enter it again.";
			    break;
            case 26:
			    commentText.text = "Transfer Code has been used. Please input another one.";
			    break;
            case 25:
			    commentText.text = "Transfer Code is not found. Please input another one.";
			    break;
            case 27:
			    commentText.text = "We are very sorry. Looks like the video is currently unavailable.";
			    break;

            case 28:
			    commentText.text = "To receive the bonus, you need to watch the video full.";
			    break;
        }
		Show (true);
	}

	public void OkButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		Show (false);
		if (cType == 8) {
			//buy now
			BattleScreen.Instance.GoToMainScreen();
		}
		if (cType == 10) {
			//server disconnected
			if (SceneManager.GetActiveScene ().name == "GameArea2") {
				BattleScreen.Instance.CloseBattle ();
			}
		}
		if (cType == 6) {
			//connect to cloud failed
			if (SceneManager.GetActiveScene ().name != "TitleScreen") {
				SceneManager.LoadScene ("TitleScreen");
			}
		}
		if (cType == 13) {
			//pick gift now
			if (SceneManager.GetActiveScene ().name == "AnnounceScreen") {
				AnnouncementScreen.Instance.ProgressToShowAnnouncement ();
			}
		}
		if (cType == 27 || cType == 28) {
			if (SceneManager.GetActiveScene ().name == "GameArea") {
				BattleScreen.Instance.CheckGoToMainScreen ();
			}
		}
	}
}
