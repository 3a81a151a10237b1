/*
 * Web view popup whose close button asks MainScreen to close it.
 */
using UnityEngine;

public class PopUpWebView : PopupScreen {
    public void CloseWebButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.CloseWebView();
    }
}
