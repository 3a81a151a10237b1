/*
 * Handles the login form: an empty name shows the title screen's empty-username message; otherwise
 * the name and a mail built from it go into PlayerData, local storage is chosen over cloud, and
 * sign-up starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPopup : PopupScreen {
	public InputField nameText;
	protected int cType;

	public void OkButtonListener() {
		SFXObject.Instance.PlaySoundButton ();
		
		if (nameText.text == string.Empty) {
			TitleScreen.Instance.ShowMessageUserEmptyScreen ();
		} else {
			PlayerData.username = nameText.text;
			PlayerData.usermail = PlayerData.username + "@players.example";

			Common.App.GetInstance ().useLocal = true;
			Common.App.GetInstance ().useCloud = false;
			TitleScreen.Instance.SignUpUser ();
		}
	}

	public void CancelButtonListener() {
		SFXObject.Instance.PlaySoundButton ();
		nameText.text = string.Empty;
		
		Show (false);
	}
}
