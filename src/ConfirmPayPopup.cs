/*
 * Confirms a purchase whose kind is an integer code and whose price is
 * PlayerData.curPriceForFuseOrSell. SetComment must run first: it stores the code in type and
 * picks the currency icon and price text, and confirmButtonListener later branches on that stored
 * code. Each paid branch compares the price with the matching balance (gold, gem or pumpkin) and
 * shows the more-currency message when short; otherwise it deducts and then upgrades, summons or
 * grants a reward. Awake keeps a single instance in a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPayPopup : PopupScreen {
	public Text sellPrice;
	public Text commentText;
	public Image Currency;
	
	/// <summary>
	/// Set by SetComment and read by confirmButtonListener; it stays 0 until SetComment runs, and 0
	/// matches no branch in either method.
	/// </summary>
	protected int type;
	
	public Sprite goldSprite;
	public Sprite gemSprite;
	public Sprite moneySprite;
	public Sprite pumpkinSprite;
	public AudioClip rewardSFX;
	
	private static ConfirmPayPopup instance = null;
	public static ConfirmPayPopup Instance {
        get {
            return instance;
        }
    }
	
	void Awake() {
		// Keeps the first instance; a later copy destroys its own GameObject so Instance keeps
		// pointing at the first.
		if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return ;
        }
        instance = this;
	}
	
	public void SetComment(string text, int ctype) {
		commentText.text = text;
		// Default price text; the money, pumpkin, 29 and 28 branches below overwrite it.
		sellPrice.text = Common.Utils.MoneyString(PlayerData.curPriceForFuseOrSell);
		type = ctype;
		if (type == 1 || type == 2 || type == 3 || type == 4 || type == 5 || type == 6 || type == 23) {
			Currency.sprite = goldSprite;
		} else if (type == 7 || type == 8 || type == 9 || type == 10 || type == 11 || type == 12) {
			Currency.sprite = moneySprite;
			// Money prices are divided by 100 and shown without the gold formatting, so a stored
			// 499 displays as 4.99.
			sellPrice.text = (PlayerData.curPriceForFuseOrSell/100f).ToString();
		} else if (type == 24 || type == 25 || type == 26 || type == 27 || type == 19 || type == 20 || type == 21 || type == 22 || type == 13 || type == 14|| type == 15 || type == 16 || type == 17 || type == 18 ) {
			Currency.sprite = gemSprite;
		}else if (type == 39) {
			Currency.sprite = pumpkinSprite;
			sellPrice.text = PlayerData.curPriceForFuseOrSell.ToString();
		} else if (type == 29) {
			Currency.sprite = gemSprite;
			sellPrice.text = "1";
		} else if (type == 28) {
			Currency.sprite = gemSprite;
			sellPrice.text = "Free";
		}
	}
	
	public virtual void confirmButtonListener() {
		// The popup is closed before any branch runs, so every outcome, including the shortage
		// message, opens after the close.
		closeButtonListener();
		
		// Codes 1 to 6 upgrade a skill; code 23 also uses gold but has its own branch below.
		if (type == 1 || type == 2 || type == 3 || type == 4 || type == 5 || type == 6) { // skill
			if (PlayerData.curPriceForFuseOrSell > PlayerData.stat_money) {
				MainScreen.Instance.GotoMessageMore();
				MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_GOLD);
			} else {
				// UpgradeCharacter runs before the switch reads the stat_lv fields, so the message
				// shows whatever level they hold after it.
				PlayerData.UpgradeCharacter(type);
				PlayerData.ReduceMoney(PlayerData.curPriceForFuseOrSell);
				
				string message = string.Empty;
				
				switch(type) {
					case 1:
						message = "'Meteor' upgraded to level " + PlayerData.stat_lv_fire;
						break;
					case 2:
						message = "'Blizzard' upgraded to level " + PlayerData.stat_lv_blizzard;
						break;
					case 3:
						message = "'Thunder' upgraded to level " + PlayerData.stat_lv_thunder;
						break;
					case 4:
						message = "'Vine' upgraded to level " + PlayerData.stat_lv_vine;
						break;
					case 5:
						message = "'Heal' upgraded to level " + PlayerData.stat_lv_heal;
						break;
					case 6:
						message = "'Black Hole' upgraded to level " + PlayerData.stat_lv_blackhole;
						break;
				}

				SFXObject.Instance.PlaySoundFX(rewardSFX);
				
				MainScreen.Instance.GoToMessageReward();
				RewardPopup.Instance.SetComment(message, type);
			}
		} else if (type == 23) { // normal
			if (PlayerData.curPriceForFuseOrSell > PlayerData.stat_money) {
				MainScreen.Instance.GotoMessageMore();
				MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_GOLD);
			} else {
				// The purchase code itself is stored in curChosenMonsterIndex before Summoning;
				// the gem, pumpkin and free branches do the same.
				PlayerData.curChosenMonsterIndex = type;
				PlayerData.ReduceMoney(PlayerData.curPriceForFuseOrSell);
				MainScreen.Instance.Summoning();
			}
			
		} else if (type == 7 || type == 8 || type == 9 || type == 10 || type == 11 || type == 12) { // purchase
			
			// Money purchases get no balance check here; the code goes straight to
			// SetPurchaseStore.
			MainScreen.Instance.SetPurchaseStore(type);
			
		} else if (type == 24 || type == 25 || type == 26 || type == 27) { // gem summon
			if (PlayerData.curPriceForFuseOrSell > PlayerData.stat_gem) {
				MainScreen.Instance.GotoMessageMore();
				MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_GEM);
			} else {
				PlayerData.curChosenMonsterIndex = type;
				PlayerData.ReduceGem(PlayerData.curPriceForFuseOrSell);
				MainScreen.Instance.Summoning();
			}
		}
		else if (type == 39) { // pumpkin summon
			if (PlayerData.curPriceForFuseOrSell > PlayerData.totalPumpkin) {
				MainScreen.Instance.GotoMessageMore();
				MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_PUMPKIN);
			} else {
				PlayerData.curChosenMonsterIndex = type;
				PlayerData.ReducePumpkin(PlayerData.curPriceForFuseOrSell);
				MainScreen.Instance.Summoning();
				Common.Utils.Log("Here");
			}
		}else if (type == 19 || type == 20 || type == 21 || type == 22) {
			if (PlayerData.curPriceForFuseOrSell > PlayerData.stat_gem) {
				MainScreen.Instance.GotoMessageMore();
				MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_GEM);
			} else {
				// Gem codes 19 to 22 map to fixed mana amounts, e.g. code 21 passes 23 to
				// ReceiveLife.
				int mana = 0;
				switch (type) {
				case 19:
					mana = 5;
					break;
				case 20:
					mana = 11;
					break;
				case 21:
					mana = 23;
					break;
				case 22:
					mana = 60;
					break;
				}
				PlayerData.ReceiveLife(mana);
				SFXObject.Instance.PlaySoundFX(rewardSFX);
				PlayerData.ReduceGem(PlayerData.curPriceForFuseOrSell);
				MainScreen.Instance.GoToMessageReward();
				RewardPopup.Instance.SetComment("You got " + mana + " manas", type);
			}
		} else if (type == 13 || type == 14 || type == 15 || type == 16 || type == 17 || type == 18) {
			if (PlayerData.curPriceForFuseOrSell > PlayerData.stat_gem) {
				MainScreen.Instance.GotoMessageMore();
				MoreThingPopup.Instance.SetComment(Common.Utils.MESSAGE_MORE_GEM);
			} else {
				// Codes 13 to 18 map to fixed gold amounts, e.g. code 16 grants 72000 gold for the
				// gem price.
				int gold = 0;
				switch (type) {
					case 13:
					gold = 6000;
					break;
					case 14:
					gold = 16500;
					break;
					case 15:
					gold = 34500;
					break;
					case 16:
					gold = 72000;
					break;
					case 17:
					gold = 120000;
					break;
					case 18:
					gold = 156000;
					break;
				}
				SFXObject.Instance.PlaySoundFX(rewardSFX);
				PlayerData.ReduceGem(PlayerData.curPriceForFuseOrSell);
				PlayerData.ReceiveMoney(gold);
				MainScreen.Instance.GoToMessageReward();
				RewardPopup.Instance.SetComment("You got " + gold + " golds", type);
			}
		} else if (type == 28) { // getting free summon
			// Code 28 skips every balance check and deduction.
			PlayerData.curChosenMonsterIndex = type;
			MainScreen.Instance.Summoning();
		}
	}
	
	public virtual void cancelButtonListener() {
		closeButtonListener();
	}
}
