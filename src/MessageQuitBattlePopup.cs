/*
 * Confirms leaving a battle: yes loads MainScreen; no only deactivates this popup's game object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessageQuitBattlePopup : PopupScreen {
	public void YesButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		SceneManager.LoadScene ("MainScreen");
	}

	public void NoButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		this.gameObject.SetActive (false);
	}
}
