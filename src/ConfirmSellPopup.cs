/*
 * Confirms selling the monster at PlayerData.curChosenMonsterIndex: Show writes the price, and
 * sell credits it, removes and rearranges the inventory, then shows a reward message.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmSellPopup : PopupScreen {
	public Text sellPrice;
	
	public override void Show(bool isShow) {
		base.Show(isShow);
		
		sellPrice.text = Common.Utils.MoneyString(PlayerData.curPriceForFuseOrSell);
	}
	
	public void sellButtonListener() {
		// Copied first so the reward text uses the price read before the sale calls run.
		int price = PlayerData.curPriceForFuseOrSell;
		
		PlayerData.ReceiveMoney(PlayerData.curPriceForFuseOrSell);
		PlayerData.RemoveMonsterFromInventory(PlayerData.curChosenMonsterIndex);
		
		PlayerData.RearrangeInventory();
		
		MainScreen.Instance.GoToMessageReward();
		RewardPopup.Instance.SetComment("You got "+ price +" golds", Common.Utils.SELL_MONSTER);
		
		closeButtonListener();
	}

	public void cancelButtonListener() {
		closeButtonListener();
		MainScreen.Instance.GoToMonsterStatus();
	}
}
