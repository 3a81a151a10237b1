/*
 * Shows the team camera view together with the briefing screen, and the back button closes the
 * briefing window.
 */
using UnityEngine;

public class PVPBriefingScreen : MenuScreen {

	public Camera teamCamera;

	public override void Show(bool isShow){
		base.Show(isShow);
		teamCamera.GetComponent<TeamShow>().Show(isShow);
	}

	public void BackButtonListener(){
		base.Show(false);
		MainScreen.Instance.ClosePVPBriefingWindow();
	}

	public void BattleButtonListener(){
	}
}
