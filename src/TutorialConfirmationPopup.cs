/*
 * Popup asking whether to play the tutorial: each button sets both App tutorial-end flags and
 * PlayerData.hasTutorial to opposite settings, hides the popup, then has TitleScreen open either
 * the tutorial or the video screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialConfirmationPopup : PopupScreen {

    public Text sellPrice;

    public TutorialConfirmationPopup() {}
    
    public override void Show(bool isShow) {
        base.Show(isShow);


        // Runs when hiding as well as showing.
        sellPrice.text = "20";
    }

    public void tutorialButtonListener () {
        SFXObject.Instance.PlaySoundButton ();
        Common.App.GetInstance().tutorialEnd = false;
        Common.App.GetInstance().tutorialUpgradeEnd = false;
        PlayerData.hasTutorial = true;

        base.Show(false);

        TitleScreen.Instance.GoToTutorial ();

    }

    public void skipButtonListener () {
        SFXObject.Instance.PlaySoundButton ();

        Common.App.GetInstance().tutorialEnd = true;
        Common.App.GetInstance().tutorialUpgradeEnd = true;
        PlayerData.hasTutorial = false;

        base.Show(false);

        TitleScreen.Instance.GoToVideoScreen();



    }
}
