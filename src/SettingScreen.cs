/*
 * Settings menu: the sound and music listeners toggle the flag on the app instance, save
 * preferences, then redraw the buttons, and Show redraws them whenever the menu opens.
 */
using UnityEngine;

public class SettingScreen : MenuScreen
{
	public GameObject soundOnButton;
	public GameObject musicOnButton;

	public override void Show(bool isShow)
	{
		base.Show(isShow);

		if (isShow) {
			RefreshDisplay ();
		}
	}
	
	private void RefreshDisplay()
	{
		// Each "On" button object is active exactly when its setting is off.
		musicOnButton.SetActive(!Common.App.GetInstance().useMusic);
		soundOnButton.SetActive(!Common.App.GetInstance().useSound);
	}

	public void SoundButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		Common.App.GetInstance().ToogleSound();
		SaveSetting.SavePref();
		RefreshDisplay();
	}
	
	public void MusicButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		Common.App.GetInstance().ToogleMusic();
		SaveSetting.SavePref();
		RefreshDisplay();
	}

	public void CloseButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		MainScreen.Instance.CloseWindows ();
	}
	
	/// <summary>
	/// These listeners only play the click sound.
	/// </summary>
	public void InfoButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
	}
	
	public void GameButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
	}
	
	public void FacebookButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
	}
	
	public void TwitterButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
	}
}
