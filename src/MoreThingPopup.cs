/*
 * Shows a prompt telling the player they lack a resource or that an offer is waiting, and routes
 * the confirm and cancel buttons to the matching screen. SetComment stores a message code in type
 * and fills both texts. confirmButtonListener later branches on that same code, so SetComment must
 * run before the buttons are used. Where the buttons lead depends on the active scene name. From
 * MainScreen the code mostly calls MainScreen directly; elsewhere it sets PlayerData flags and
 * loads MainScreen, or hands off to BattleScreen or SummonMonsterScreen. One instance is kept
 * through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MoreThingPopup : PopupScreen {
    public Text commentText;
    /// <summary>
    /// Message code set by SetComment; both button handlers read it to choose where to go.
    /// </summary>
    int type;
    public Text messageShopText;
	
    private static MoreThingPopup instance = null;
    public static MoreThingPopup Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// The first popup to wake becomes the instance; any later copy destroys its own GameObject and
    /// leaves the stored instance unchanged.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    public void SetComment(int ctype) {
        type = ctype;
        // The default label is restored first so that a label from an earlier message does not
        // linger, since only some cases overwrite it. A code that matches no case keeps
        // commentText's previous text.
        messageShopText.text = "SHOP";
		switch (type) {
            case Common.Utils.MESSAGE_MORE_GOLD:
                commentText.text = "You need more Gold.\nGo to shop now?";
                break;
            case Common.Utils.MESSAGE_MORE_GEM:
				commentText.text = "You need more Gem.\nGo to shop now?";
				break;
            case Common.Utils.MESSAGE_MORE_PUMPKIN:
                commentText.text = "You need more Pumpkin.\nGo collect them from the event!";
                messageShopText.text = "SHOW ME";
                break;
            case Common.Utils.MESSAGE_MORE_MANA:
				commentText.text = "You run out of Mana.\nGo to shop now?";
				break;
            case Common.Utils.MESSAGE_GO_UPGRADE:
                commentText.text = "Changing team and upgrading the monster "+"will strengthen your team.\nDo you want to go to upgrade now?";
				messageShopText.text = "EDIT TEAM";
                break;
            case Common.Utils.MESSAGE_GET_MONSTER:
                commentText.text = "You can get new monster from the shop.\nGo to the shop now?";
                break;
            case Common.Utils.MESSAGE_UPDATE_TEAM:
                commentText.text = "There are new monsters in inventory.\nGo to Edit Team?";
                messageShopText.text = "EDIT TEAM";
                // The flag is recorded when the message is shown, not when it is confirmed; the
                // shop-monster case below sets the same flag.
                PlayerData.hasShownUpdateTeam = true;
                break;
            case Common.Utils.MESSAGE_SHOP_MONSTER:
                commentText.text = "You can summon new monsters.\nGo to Shop?";
                PlayerData.hasShownUpdateTeam = true;
                break;
            case Common.Utils.MESSAGE_BUY_MORE_GEM:
                commentText.text = "You can buy gem to be able to summon new monster.\nGo to Shop?";
                PlayerData.hasShownMessageBuyGem = true;
                break;
            case Common.Utils.MESSAGE_FIRST_BUYER:
                commentText.text = "We have a very special promo for first time spender.\nGo check it out?";
                PlayerData.hasShownMessageBuyPromo = true;
                messageShopText.text = "SHOW ME";
                break;
            case Common.Utils.MESSAGE_FIFTH_BUYER:
                commentText.text = "Loyal Player! We have special offer for you!\nGo check it out?";
                PlayerData.hasShownMessageBuyPromo = true;
                messageShopText.text = "SHOW ME";
                break;
            case Common.Utils.MESSAGE_TENTH_BUYER:
                commentText.text = "Loyal Player! You are back again and we have more special offer!\nGo check it out?";
                PlayerData.hasShownMessageBuyPromo = true;
                messageShopText.text = "SHOW ME";
                break;
        }
	}
	
	/// <summary>
	/// Plays the click sound, acts on the stored code, then hides the popup at the end on every
	/// path, including codes that match no branch.
	/// </summary>
	public void confirmButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        if (type == Common.Utils.MESSAGE_MORE_GOLD) {
			MainScreen.Instance.GoToShopGold();
        }else if (type == Common.Utils.MESSAGE_MORE_GEM)
        {
            // In the summon and battle scenes the gem shop opens in place and the popup hides at
            // once; any other scene goes through MainScreen.
            if (SceneManager.GetActiveScene().name == "SummonMonsterScreen")
            {
                SummonMonsterScreen.Instance.ShowShopGem();
                gameObject.SetActive(false);
            }else if (SceneManager.GetActiveScene().name == "GameArea")
            {
                BattleScreen.Instance.ShowShopGem();
                gameObject.SetActive(false);
            }
            else
            {
                MainScreen.Instance.GoToShopGemOnly();
            }
        } else if (type == Common.Utils.MESSAGE_MORE_MANA)
        {
            MainScreen.Instance.GoToShopLife();
        } else if (type == Common.Utils.MESSAGE_MORE_PUMPKIN)
        {
            MainScreen.Instance.ShowEventWindow();
        } else if (type == Common.Utils.MESSAGE_GO_UPGRADE)
        {
            // The flag is set before leaving battle, so the main screen can act on it after the
            // transition.
            PlayerData.showUpgradeMonster = true;
            BattleScreen.Instance.CheckGoToMainScreen();
        } else if (type == Common.Utils.MESSAGE_GET_MONSTER)
        {
            PlayerData.showStoreMonster = true;
            BattleScreen.Instance.CheckGoToMainScreen();
        } else if (type == Common.Utils.MESSAGE_UPDATE_TEAM)
        {
            // Inside MainScreen it navigates directly; from any other scene it sets
            // showUpgradeMonster and loads MainScreen, which handles it there.
            if(SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.GoToEditTeam();
            } else
            {
                PlayerData.showUpgradeMonster = true;
                SceneManager.LoadScene("MainScreen");
            }
        } else if (type == Common.Utils.MESSAGE_SHOP_MONSTER)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.GoToShopMonster();
            }else
            {
                PlayerData.showStoreMonster = true;
                SceneManager.LoadScene("MainScreen");
            }
        } else if (type == Common.Utils.MESSAGE_BUY_MORE_GEM)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.GoToShopGemOnly();
            }else
            {
                // Outside MainScreen the gem message is only dismissed through
                // closeButtonListener; the three buyer offers below follow the same pattern.
                closeButtonListener();
            }
        } else if (type == Common.Utils.MESSAGE_FIRST_BUYER)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                // Each buyer tier passes its own value to SetPurchaseStore: 35, 36 or 37.
                MainScreen.Instance.SetPurchaseStore(35);
            }else
            {
                closeButtonListener();
            }
            
        } else if (type == Common.Utils.MESSAGE_FIFTH_BUYER)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.SetPurchaseStore(36);
            }else
            {
                closeButtonListener();
            }
            
        } else if(type == Common.Utils.MESSAGE_TENTH_BUYER)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.SetPurchaseStore(37);
            }
            else
            {
                closeButtonListener();
            }

        }
        gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The cancel path depends on the scene; the message code matters only in battle.
	/// </summary>
	public void cancelButtonListener() {
        
        // In the summon scene, cancelling also leaves for the main screen instead of only closing.
        if (SceneManager.GetActiveScene().name == "SummonMonsterScreen")
        {
            SFXObject.Instance.PlaySoundButton();
            SummonMonsterScreen.Instance.GoToMainScreen();
            gameObject.SetActive(false);
        } else if (SceneManager.GetActiveScene().name == "GameArea")
        {
            SFXObject.Instance.PlaySoundButton();
            gameObject.SetActive(false);
            // For the upgrade and get-monster prompts, the battle's exit check still runs even
            // when the player declines.
            if (type == Common.Utils.MESSAGE_GO_UPGRADE || type == Common.Utils.MESSAGE_GET_MONSTER)
            {
                BattleScreen.Instance.CheckGoToMainScreen();
            }
        } else
        {
            // Outside those two scenes cancel falls back to closeButtonListener, and this method
            // plays no click sound on this path.
            closeButtonListener();
        }
    }
}
