/*
 * Shows the face, level and name of Common.App's curFriend and lets the player invite or cancel;
 * both buttons then call Show(false), and cancel first calls BattleScreen.CheckGoToMainScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInvitePopup : PopupScreen {
	public Image friendFace;
	public Text levelTxt;
	public Text nameTxt;
	
	public override void Show(bool isShow) {
		base.Show(isShow);
		
		if (isShow) {
			// Cleared first so a friend whose first monster type is negative shows no face rather
			// than the previous one.
			friendFace.sprite = null;
			levelTxt.text = string.Empty;
			nameTxt.text = string.Empty;
		
			RenleLia.UserRelationResult rs = Common.App.GetInstance().curFriend;
			rs.GetUserMonsters();
			int mIndex = rs.monsterUseType[0];
			if (mIndex >= 0) {
				string nameM = Dictionary.MonsterDict.MonsterName[mIndex];
				GameObject monsterFaceObject = CacheObject.Instance.GetResourcesLoad("Faces/Face-"+nameM);
				friendFace.sprite = monsterFaceObject.GetComponent<SpriteRenderer>().sprite;
			}
			
			levelTxt.text = rs.level.ToString();
			
			nameTxt.text = rs.username;
		}
	}
	
	public void ButtonInviteListener() {
		SFXObject.Instance.PlaySoundButton();
		BattleScreen.Instance.InsertBefriendToCloud();
		Show(false);
	}
	
	public void ButtonCancelListener() {
		SFXObject.Instance.PlaySoundButton();
		ProgressScreens();
		Show(false);
	}
	
	protected void ProgressScreens () {
		BattleScreen.Instance.CheckGoToMainScreen();
	}
}
