/*
 * Answers a PVP challenge: either button plays the button sound, sends true or false to
 * PVPBattleScreen, then calls Show(false).
 */
using UnityEngine;

using UnityEngine.UI;

public class ChallengePopup : PopupScreen {
	public Text commentText;
	
	public void refuseButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		PVPBattleScreen.Instance.SendAcceptResult(false);
		Show(false);
	}
	public void acceptButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		PVPBattleScreen.Instance.SendAcceptResult(true);
		Show(false);
	}
}
