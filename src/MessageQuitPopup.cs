/*
 * Confirms quitting: yes calls Application.Quit; no hides the popup and calls
 * Application.CancelQuit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessageQuitPopup : PopupScreen {
	public void YesButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		Application.Quit();
	}

	public void NoButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		this.gameObject.SetActive (false);
		Application.CancelQuit();
	}
}
