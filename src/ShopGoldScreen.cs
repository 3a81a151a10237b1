/*
 * Gold shop menu, always routed through MainScreen whatever scene is active. Each button logs a
 * "gold" analytics event, sets PlayerData.curPriceForFuseOrSell, opens MainScreen's confirm-pay
 * popup and then sets the popup's prompt and code. Showing the screen raises MainScreen's loading
 * overlay, and RefreshDisplay closes it 0.2 seconds later.
 */
using UnityEngine;
using Common;

public class ShopGoldScreen : MenuScreen 
{

	public void buttonShopListener (int type)
	{

		Utils.SendAnalyticEvent ("shop", "buy", "gold", type);
		SFXObject.Instance.PlaySoundButton ();
		
		// Types 1–6 match cases 1–6 of ShopGemScreen.buttonShopListener in price and prompt code.
		// Any other type leaves the previous price in place and sets no prompt.
		switch (type) {
		case 1:
			PlayerData.curPriceForFuseOrSell = 10;
			break;

		case 2:
			PlayerData.curPriceForFuseOrSell = 25;
			break;
				
		case 3:
			PlayerData.curPriceForFuseOrSell = 50;
			break;
			
		case 4:
			PlayerData.curPriceForFuseOrSell = 100;
			break;
			
		case 5:
			PlayerData.curPriceForFuseOrSell = 160;
			break;
			
		case 6:
			PlayerData.curPriceForFuseOrSell = 200;
			break;
		}
		MainScreen.Instance.GoToConfirmPay ();
		switch (type) {
		case 1:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Small Pile Of Gold'?", 13);
			break;
			
		case 2:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Big Pile Of Gold'?", 14);
			break;
			
		case 3:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Big Sack Of Gold'?", 15);
			break;
			
		case 4:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Box Of Gold'?", 16);
			break;

		case 5:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Chest Of Gold'?", 17);
			break;

		case 6:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Treasure Of Gold'?", 18);
			break;
		}
	}

	public override void Show (bool isShow)
	{
		base.Show(isShow);
		if(isShow){
			MainScreen.Instance.ShowLoading ();
			Invoke ("RefreshDisplay", 0.2f);
		}
	}

	protected void RefreshDisplay ()
	{
		MainScreen.Instance.CloseLoading ();
	}
}
