/*
 * Pause menu for battle: toggles sound and music through the app settings and can resume, retry,
 * or quit to the main screen. Each navigation handler hides the popup before handing control to
 * BattleScreen or the scene loader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePopUp : MonoBehaviour {
	public GameObject soundOnButton;
    public GameObject musicOnButton;

    void Start()
    {
        RefreshDisplay();
    }

    /// <summary>
    /// Each button object is shown only while its setting is turned off.
    /// </summary>
    void RefreshDisplay()
    {
        musicOnButton.SetActive(!Common.App.GetInstance().useMusic);
        soundOnButton.SetActive(!Common.App.GetInstance().useSound);
    }

    public void SoundButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        Common.App.GetInstance().ToogleSound();
        RefreshDisplay();
    }

    public void MusicButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        Common.App.GetInstance().ToogleMusic();
        RefreshDisplay();
    }

    public void CloseButtonListener() {
        ResumeButtonListener();
    }

    public void ResumeButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        gameObject.SetActive(false);
        // In PvP the resume is sent through GameNetwork before the local game resumes.
        if (StageData.isPvP)
        {
            GameNetwork.Instance.SendResumeGame(StageData.pvpID);
        }
		BattleScreen.Instance.ResumeGame();
	}
	
	public void HomeButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        gameObject.SetActive(false);
        SceneManager.LoadScene("MainScreen");
	}
	
	public void RetryButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        gameObject.SetActive(false);
        BattleScreen.Instance.RetryGame();
	}
}
