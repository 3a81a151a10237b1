/*
 * Passes a typed transfer code to TitleScreen.GetUserFromTransferCode; cancel empties the field
 * and calls Show(false).
 */
using UnityEngine;

using UnityEngine.UI;

public class ImportTransferCodePopup : PopupScreen {
	public InputField codeText;
	
	protected int cType;

	public void OkButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		TitleScreen.Instance.GetUserFromTransferCode(codeText.text);
	}
	public void CancelButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		codeText.text = string.Empty;
		Show(false);
	}
}
