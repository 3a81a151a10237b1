/*
 * Battle-result version of the gem purchase popup. The inventory offer compares the gem count with
 * PlayerData.curPriceForFuseOrSell and lets BattleScreen.InventorySpaceBought do the purchase.
 * Types 7 to 12 add fixed gem amounts as in the summon-screen version.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MoreInventoryPopupInResult : ConfirmPayPopup {
	public override void cancelButtonListener() {
		SFXObject.Instance.PlaySoundButton ();
		if (type == Common.Utils.BUY_INVENTORY) {
			// Cancelling the inventory offer returns control to the battle result screen.
			BattleScreen.Instance.MoreInventoryResult();
		} else {
			this.gameObject.SetActive (false);
		}
	}

	public override void confirmButtonListener() {
		SFXObject.Instance.PlaySoundButton ();
		if (type == Common.Utils.BUY_INVENTORY) {
			if (PlayerData.stat_gem < PlayerData.curPriceForFuseOrSell) {
				BattleScreen.Instance.ShowMessageMoreGem();
			} else {
				SFXObject.Instance.PlaySoundFX (rewardSFX);
				// The reward message appears only if InventorySpaceBought returns true.
				if (BattleScreen.Instance.InventorySpaceBought ())
					BattleScreen.Instance.ShowMessageReward ();
			}
		} else if (type == 7 || type == 8 || type == 9 || type == 10 || type == 11 || type == 12) {
			int quantity = 0;
			switch (type) {
			case 7:
				quantity = 10;
				break;
			case 8:
				quantity = 35;
				break;
			case 9:
				quantity = 60;
				break;
			case 10:
				quantity = 150;
				break;
			case 11:
				quantity = 220;
				break;
			case 12:
				quantity = 380;
				break;
			}

			SFXObject.Instance.PlaySoundFX (rewardSFX);
			PlayerData.ReceiveGem (quantity);
			BattleScreen.Instance.GoToMessageGemBought ();

			RewardPopup.Instance.SetComment ("You got " + quantity + " gems", type);
		}
		// Hides the popup on every path, including a gem shortage.
		this.gameObject.SetActive (false);
	}
}
