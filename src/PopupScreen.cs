/*
 * Base popup whose close handler plays the button sound and calls MainScreen.ClosePopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupScreen : MenuScreen {
	public void closeButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		MainScreen.Instance.ClosePopup();
	}
}
