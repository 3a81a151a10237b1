/*
 * Gem shop menu. Each purchase button logs an analytics event, plays the button sound and stores
 * the item's price in PlayerData.curPriceForFuseOrSell. It then opens a confirm-pay popup whose
 * prompt and code depend on the item. The screen can sit in the SummonMonsterScreen scene, the
 * GameArea scene or any other scene, so opening, loading and closing are routed by active scene
 * name to SummonMonsterScreen, BattleScreen or MainScreen. Showing the screen raises that
 * controller's loading overlay, and RefreshDisplay lowers it 0.2 seconds later.
 */
using UnityEngine;
using Common;
using UnityEngine.SceneManagement;

public class ShopGemScreen : MenuScreen 
{
	public void characterButtonListener ()
	{
		MainScreen.Instance.GoToShopCharacter ();
	}

	public void gemButtonListener ()
	{
	}

	public void monsterButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		MainScreen.Instance.GoToShopMonster ();
	}

	/// <summary>
	/// Types 1–6 use the same prices and prompt codes as ShopGoldScreen, and types 7–12 are the gem
	/// items. A type outside 1–12 matches no case, so the price keeps whatever value an earlier
	/// purchase left and the popup opens without a new prompt.
	/// </summary>
	public void buttonShopListener (int type)
	{
		Utils.SendAnalyticEvent ("shop", "buy", "gem", type);
		SFXObject.Instance.PlaySoundButton ();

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

		case 7:
			PlayerData.curPriceForFuseOrSell = 97;
			break;
			
		case 8:
			PlayerData.curPriceForFuseOrSell = 291;
			break;
			
		case 9:
			PlayerData.curPriceForFuseOrSell = 485;
			break;
			
		case 10:
			PlayerData.curPriceForFuseOrSell = 1067;
			break;
			
		case 11:
			PlayerData.curPriceForFuseOrSell = 1455;
			break;

		case 12:
			PlayerData.curPriceForFuseOrSell = 2425;
			break;
		}

		// Scene names must match the built scene names exactly. Any other scene, MainScreen
		// included, falls through to MainScreen.Instance, so that singleton has to exist there.
		if (SceneManager.GetActiveScene ().name == "SummonMonsterScreen") {
			SummonMonsterScreen.Instance.GoToConfirmPay ();
		} else if (SceneManager.GetActiveScene ().name == "GameArea") {
			BattleScreen.Instance.GoToConfirmPay ();
		} else {
			MainScreen.Instance.GoToConfirmPay ();
		}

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

		case 7:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Small Pile Of Gem'?", 7);
			break;
			
		case 8:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Big Pile Of Gem'?", 8);
			break;
			
		case 9:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Big Sack Of Gem'?", 9);
			break;
			
		case 10:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Box Of Gem'?", 10);
			break;
			
		case 11:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Chest Of Gem'?", 11);
			break;
			
		case 12:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Treasure Of Gem'?", 12);
			break;
		}
	}

	public override void Show (bool isShow)
	{
		base.Show(isShow);
		if(isShow){
			if (SceneManager.GetActiveScene ().name == "SummonMonsterScreen") {
				SummonMonsterScreen.Instance.ShowLoading ();
			} else if (SceneManager.GetActiveScene ().name == "GameArea") {
				BattleScreen.Instance.ShowLoading ();
			} else {
				MainScreen.Instance.ShowLoading ();
			}
			// Invoke looks up RefreshDisplay by its name string, so renaming that method breaks
			// the delayed refresh. Hiding the screen schedules nothing.
			Invoke ("RefreshDisplay", 0.2f);
		}
	}

	protected void RefreshDisplay ()
	{
		if (SceneManager.GetActiveScene ().name == "SummonMonsterScreen") {
			SummonMonsterScreen.Instance.HideLoading ();
		} else if (SceneManager.GetActiveScene ().name == "GameArea") {
			BattleScreen.Instance.HideLoading ();
		} else {
			// Only the MainScreen branch also asks for the transaction total once the overlay is
			// closed.
			MainScreen.Instance.CloseLoading ();
			MainScreen.Instance.GetTotalTransaction ();
		}
	}

	public void BackInSummonMonster ()
	{
		// The screen hides first, then SummonMonsterScreen.GoToMainScreen chooses between the
		// inventory-space prompt, the gold reward and the scene change.
		Show (false);
		SummonMonsterScreen.Instance.GoToMainScreen ();
	}
	public void BackInResultGame()
	{
		Show(false);
		BattleScreen.Instance.MoreInventoryResult();
	}
}
