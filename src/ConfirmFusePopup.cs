/*
 * Confirms a fusion priced at PlayerData.curPriceForFuseOrSell: Show writes the price, and confirm
 * closes the popup, then either shows the more-gold message and clears the fusion material or
 * hands off to MonsterUpgradeScreen.ConfirmFuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmFusePopup : PopupScreen {
	public Text sellPrice;
	public Button cancelB;
	public Button confirmB;	
	public override void Show(bool isShow) {
		base.Show(isShow);
		
		sellPrice.text = Common.Utils.MoneyString(PlayerData.curPriceForFuseOrSell);
	}
	
	public void confirmButtonListener() {
		closeButtonListener();
		
		if (PlayerData.curPriceForFuseOrSell > PlayerData.stat_money) {
			MainScreen.Instance.GotoMessageMore();
			MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_GOLD);
			PlayerData.ClearFusionMaterial();
		} else {
			
			MonsterUpgradeScreen.Instance.ConfirmFuse();
		}
		
	}

	public void cancelButtonListener() {
		// Starts at 1, so slot 0 of indexMonsterInFusion keeps its value while every other slot is
		// set to -1.
		for (int i=1; i < PlayerData.indexMonsterInFusion.Length; i++)
		{
			PlayerData.indexMonsterInFusion[i] = -1;
		}
		
		closeButtonListener();
	}
	public void CancelButtonSetInterect(bool activate)
	{
		transform.GetChild(1).GetChild(4).GetComponent<Button>().interactable = activate;
	}
}
