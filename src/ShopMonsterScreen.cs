/*
 * Spirit summon shop. Its buttons either start a free basic summon at once or set
 * PlayerData.curPriceForFuseOrSell and open a confirm-pay popup for one of seven packs. Showing
 * the screen raises MainScreen's loading overlay. RefreshDisplay runs 0.1 seconds later: it closes
 * the overlay, lays out the pack list with or without the Halloween event pack, and fills in the
 * price and pumpkin texts. Update keeps the free-summon countdown current every frame, and all of
 * this display work is skipped outside the MainScreen scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using System;
using UnityEngine.SceneManagement;

public class ShopMonsterScreen : MenuScreen 
{
	#region Cached variable
	public GameObject buyMonsterNormalPoint;
	public GameObject buyMonsterSilverPoint;
	public GameObject buyMonsterGoldenPoint;
	public GameObject buyMonsterPremiumPoint;

	public Text priceNormalMonster;
	public Text priceSilverMonster;
	public Text priceGoldenMonster;
	public Text pricePremiumMonster;

	public Text totalNormalPoint;
	public Text totalSilverPoint;
	public Text totalGoldenPoint;
	public Text totalPremiumPoint;

	public GameObject PackEvent;
	public GameObject PackNormal;
	public GameObject PackAdvance;
	public GameObject PackGreat;
	public GameObject PackMaster;
	public GameObject PackList;

	public Text textFreeIn;
	public Text textTotalPumpkin;
	public Text textButtonSummonBasic;
	public GameObject textPriceSummonBasic;
	#endregion

	public void characterButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		MainScreen.Instance.GoToShopCharacter ();
	}

	public void gemButtonListener ()
	{
		SFXObject.Instance.PlaySoundButton ();
		MainScreen.Instance.GoToShopGem ();
	}

	public void monsterButtonListener ()
	{

	}

	public override void Show (bool isShow)
	{
		base.Show(isShow);
		if(isShow){
			MainScreen.Instance.ShowLoading ();
			Invoke ("RefreshDisplay", 0.1f);
		}
	}

	protected void SetPointForBuyMonster ()
	{
		// Returns early in any scene other than MainScreen, leaving the price, pumpkin and
		// free-summon texts as they were.
		if(SceneManager.GetActiveScene().name != "MainScreen"){
			return;
		}
		
		priceNormalMonster.text = Utils.PRICE_NORMAL.ToString ();
		priceSilverMonster.text = Utils.PRICE_SILVER.ToString ();
		priceGoldenMonster.text = Utils.PRICE_GOLDEN.ToString ();
		pricePremiumMonster.text = Utils.PRICE_PREMIUM.ToString ();

		textTotalPumpkin.text = "You Have: "+PlayerData.totalPumpkin;
		RefreshFreeSummonTexts ();
	}

	/// <summary>
	/// Runs every frame so the "FREE IN" countdown from Utils.TimeTillFreeSummon stays current and
	/// the button switches to FREE as soon as Utils.CanFreeSummon turns true.
	/// </summary>
	void Update(){
		RefreshFreeSummonTexts ();
	}

	protected void RefreshFreeSummonTexts() {
		if (SceneManager.GetActiveScene ().name == "MainScreen") {
			// When a free summon is available, the price object is hidden and the button reads
			// FREE. Otherwise the countdown text ends in "OR" above the visible price.
			if (Utils.CanFreeSummon ()) {
				textButtonSummonBasic.text = "FREE";
				textFreeIn.text = string.Empty;
				textPriceSummonBasic.SetActive (false);
			} else {
				textFreeIn.text = "FREE IN "+ Utils.TimeTillFreeSummon() + "\nOR";
				textButtonSummonBasic.text = string.Empty;
				textPriceSummonBasic.SetActive (true);
			}
		}
	}

	protected void RefreshDisplay ()
	{
		MainScreen.Instance.CloseLoading ();
		
		if (SceneManager.GetActiveScene ().name == "MainScreen") {
			// With the event on, PackEvent takes the top slot and each other pack moves down 199
			// units. For example, PackNormal goes from -99.5 to -298.5, the place PackAdvance
			// holds when the event is off.
			if (App.GetInstance().isHalloween) {
				PackEvent.SetActive (true);
				PackNormal.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -298.5f);
				PackAdvance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -497.5f);
				PackGreat.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -696.5f);
				PackMaster.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -895.5f);
			} else {
				PackEvent.SetActive (false);
				PackNormal.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -99.5f);
				PackAdvance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -298.5f);
				PackGreat.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -497.5f);
				PackMaster.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -696.5f);
			}
			SetPointForBuyMonster ();
		}
		
	}

	public void buttonShopListener (int type)
	{
		Utils.SendAnalyticEvent ("shop", "buy", "monster", type);
		SFXObject.Instance.PlaySoundButton ();
		switch (type) {
		case 1:
			// A free summon skips payment and the confirm popup. It sets index 23, which
			// SummonMonsterScreen.SetSummonMonster rolls as a basic summon, starts summoning, and
			// records the local time in PlayerData.lastSummon before returning.
			if (Utils.CanFreeSummon ()) {
				PlayerData.curChosenMonsterIndex = 23;
				MainScreen.Instance.Summoning ();
				PlayerData.lastSummon = DateTime.Now;
				return;
			}
			PlayerData.curPriceForFuseOrSell = Utils.PRICE_NORMAL;
			break;
			
		case 2:
			PlayerData.curPriceForFuseOrSell = Utils.PRICE_SILVER;
			break;
			
		case 3:
			PlayerData.curPriceForFuseOrSell = Utils.PRICE_GOLDEN;
			break;
			
		case 4:
			PlayerData.curPriceForFuseOrSell = Utils.PRICE_PREMIUM;
			break;
			
		case 5:
			PlayerData.curPriceForFuseOrSell = 25;
			break;

		case 6:
			// Type 6 is priced at 0 but still goes through the confirm popup.
			PlayerData.curPriceForFuseOrSell = 0;
			break;

		case 7:
			PlayerData.curPriceForFuseOrSell = Utils.PRICE_HALLOWEEN;
			break;
		}
		// A type outside 1–7 keeps the previous price and sets no prompt.
		MainScreen.Instance.GoToConfirmPay ();
		switch (type) {
		case 1:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Basic Spirits'?", 23);
			break;

		case 2:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Advanced Spirits'?", 24);
			break;

		case 3:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Great Spirits'?", 25);
			break;

		case 4:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Master Spirits'?", 26);
			break;

		case 5:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Event Pack'?", 27);
			break;

		case 6:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Tutorial Pack'?", 28);
			break;

		case 7:
			ConfirmPayPopup.Instance.SetComment ("Are you sure you want to buy\n'Halloween Spirits'?", 39);
			break;
		}
	}

	public void setBackBtnoff()
	{
		// Depends on hierarchy order: the Button must be on the first child of this object's
		// second child, and GetChild throws if either index is missing.
		transform.GetChild (1).GetChild (0).GetComponent<Button> ().interactable = false;
	}

}
