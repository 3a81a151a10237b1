/*
 * Back closes the friend window, while the solo button and every friend button open the PvP
 * briefing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPFriendCallScreen : MenuScreen {
	

	public void BackButtonListener(){
		MainScreen.Instance.ClosePVPFriendWindow();
	}

	public void SoloButtonListener(){
		MainScreen.Instance.GoToPVPBriefing();
	}

	public void FriendButtonListener(int num){
		MainScreen.Instance.GoToPVPBriefing();
	}
}
