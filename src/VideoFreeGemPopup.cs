/*
 * Offers a rewarded video: yes requests the ad and routes its finish, skip or fail outcome to a
 * matching BattleScreen message, while no hands control to BattleScreen.CheckGoToMainScreen.
 */
using UnityEngine;

public class VideoFreeGemPopup : PopupScreen {

  public AudioClip chime;
	
	public override void Show (bool isShow)
	{
    // Read before base.Show, so the chime plays only on a hidden-to-shown change.
    bool wasActive = gameObject.activeSelf;

		base.Show (isShow);

    if (isShow && !wasActive) {
      SFXObject.Instance.PlaySoundFX(chime);			
    }
	}

  public void ButtonYesListener () {
    SFXObject.Instance.PlaySoundButton ();

		AdsHelper.ShowAd("rewardedVideoZone", new System.Action(FinishShowAds), new System.Action(SkipShowAds), new System.Action(FailShowAds));
		Show(false);

  }

	public void FinishShowAds(){
		BattleScreen.Instance.ShowMessageRewardVideo ();
	}
	
	public void SkipShowAds(){
		BattleScreen.Instance.SkipMessageRewardVideo ();
	}
	
	public void FailShowAds(){
		BattleScreen.Instance.FailMessageRewardVideo ();
	}

  public void ButtonNoListener () {
    SFXObject.Instance.PlaySoundButton ();
    ProgressScreens ();
    Show (false);
  }

  protected void ProgressScreens () {
    BattleScreen.Instance.CheckGoToMainScreen ();
  }
}
