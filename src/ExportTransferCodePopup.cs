/*
 * Shows a transfer code: the generate button clears the code and calls MainScreen.GetTransferCode,
 * SetTransferCode stores a code, and Update copies the stored code into the label every frame.
 * Awake keeps a single instance in a static field.
 */
using UnityEngine;

using UnityEngine.UI;

public class ExportTransferCodePopup : PopupScreen {
	public Text txtTransferCode;
	
	protected string transferCode = string.Empty;

	private static ExportTransferCodePopup instance = null;
	public static ExportTransferCodePopup Instance {
        get {
            return instance;
        }
    }

	void Awake ()
    {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return ;
        }
        
        instance = this;
    }
	
	public override void Show (bool isShow) {
		base.Show(isShow);
		
		if (isShow) {
			transferCode = string.Empty;
		}
	}
	
	void Update () {
		txtTransferCode.text = transferCode;
	}
	
	public void ButtonCloseListener () {
		SFXObject.Instance.PlaySoundButton();
		// Closes by deactivating the GameObject directly, not through MainScreen.ClosePopup.
		gameObject.SetActive(false);
	}
	
	public void ButtonGenerateCodeListener () {
		transferCode = string.Empty;
		MainScreen.Instance.GetTransferCode();
	}
	
	public void SetTransferCode (string code) {
		transferCode = code;
	}
}
