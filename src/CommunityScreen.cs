/*
 * Button handlers for the community menu. Each one plays the button sound, then works through
 * MainScreen. Depending on the button, it opens the friend screen, a web page, the opening movie
 * scene, the transfer-code window or a message popup.
 */
using UnityEngine;

public class CommunityScreen : MenuScreen {

	public void friendButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GoToCommunityFriend ();
	}

    /// <summary>
    /// Shows the must-be-online message when Common.App has no current user.
    /// </summary>
    public void specialButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        if (Common.App.GetInstance().curUser != null)
        {
        }
        else
        {
            MainScreen.Instance.ShowMessage(Common.Utils.MESSAGE_MUST_BE_ONLINE);
        }
    }

	/// <summary>
	/// The guild button only shows the not-ready message.
	/// </summary>
	public void guildButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.ShowMessage(Common.Utils.MESSAGE_NOT_READY);
	}

	public void announceButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GotoWebView("http://www.gamesite.example/pages/Announcement.html");
	}

    public void helpButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GotoWebView("http://www.gamesite.example/pages/Mainhelp.html");
    }

    /// <summary>
    /// The loading indicator is shown before LoadScene so that it covers the switch to the opening
    /// scene.
    /// </summary>
    public void movieButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.ShowLoading();
        UnityEngine.SceneManagement.SceneManager.LoadScene("OpeningScene");
    }

	/// <summary>
	/// Saving goes through the transfer-code window, not through a web page.
	/// </summary>
	public void saveButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.ShowTransferCodeWindow();
	}

	public void copyrightButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GotoWebView("http://www.gamesite.example/special/Copyright.html");
	}

	public void privacyButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GotoWebView("http://www.gamesite.example/pages/Privacy.html");
	}

    public void supportButtonListener()
    {
        SFXObject.Instance.PlaySoundButton();
        MainScreen.Instance.GotoWebView("http://www.gamesite.example/pages/Support.html");
    }
}
