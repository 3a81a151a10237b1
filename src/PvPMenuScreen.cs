/*
 * Lets the player pick global or local PvP; each button hides this menu, plays the click sound,
 * and asks MainScreen to open that mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PvPMenuScreen : PopupScreen {

    public void GlobalButtonListener() {
        Show(false);
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToPVPGlobal();
    }

    public void LocalButtonListener() {
        Show(false);
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToPVPLocal();
    }
}
