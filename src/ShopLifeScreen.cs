/*
 * Mana shop menu under MainScreen. Each of the four buttons logs a "mana" analytics event, sets
 * PlayerData.curPriceForFuseOrSell to 5, 10, 20 or 50, and opens MainScreen's confirm-pay popup
 * with prompt codes 19 to 22. Show raises the loading overlay, and RefreshDisplay closes it after
 * 0.2 seconds.
 */
using UnityEngine;
using Common;

public class ShopLifeScreen : MenuScreen 
{
	public void buttonShopListener (int type)
	{
		Utils.SendAnalyticEvent ("shop", "buy", "mana", type);
		SFXObject.Instance.PlaySoundButton ();
		
		// A type other than 1–4 keeps the previous price and sets no prompt.
		switch (type) {
		case 1:
			PlayerData.curPriceForFuseOrSell = 5;
			break;
			
		case 2:
			PlayerData.curPriceForFuseOrSell = 10;
			break;
			
		case 3:
			PlayerData.curPriceForFuseOrSell = 20;
			break;
			
		case 4:
			PlayerData.curPriceForFuseOrSell = 50;
			break;
		}
		MainScreen.Instance.GoToConfirmPay ();
		switch (type) {
		case 1:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Small Drop of Mana'?", 19);
			break;
			
		case 2:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Big Drop of Mana'?", 20);
			break;
			
		case 3:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Drizzle Of Mana'?", 21);
			break;
			
		case 4:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Mana Shower'?", 22);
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
