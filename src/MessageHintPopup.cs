/*
 * Shows hint text in the inherited comment field; closing hides it, then calls
 * BattleScreen.FinishWithHint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MessageHintPopup : MessagePopup {

	public void SetHint(string iText) {
		commentText.text = iText;
	}

	public void CloseHintButtonListener() {
		Show (false);
		BattleScreen.Instance.FinishWithHint ();
	}
}
