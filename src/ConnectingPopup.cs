/*
 * Animates a Connecting label while waiting; its cancel button calls
 * PVPBattleScreen.CancelChallenge.
 */
using UnityEngine;

using UnityEngine.UI;

public class ConnectingPopup : PopupScreen {
	public Text commentText;
	protected float timer;
	protected int numTime;
	
	protected override void UpdateFunction() {
		base.UpdateFunction();
		
		timer += Time.deltaTime;
		
		if (timer >= 1) {
			timer = 0;
			
			numTime ++;
			
			// Once a second numTime rises and wraps after 3, so the label cycles from Connecting
			// with no dots up to three dots.
			if (numTime > 3) {
				numTime = 0;
			}
			
			string sHolder = string.Empty;
			
			for (int i=0; i < numTime; i++) {
				sHolder += ".";
			}
			
			commentText.text = "Connecting" + sHolder;
		}
	}
	
	public void cancelButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		PVPBattleScreen.Instance.CancelChallenge();
	}
}
