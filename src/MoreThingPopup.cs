using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MoreThingPopup : PopupScreen {
    public Text commentText;
    int type;
    public Text messageShopText;
	
    private static MoreThingPopup instance = null;
    public static MoreThingPopup Instance
    {
        get { return instance; }
    }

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
        messageShopText.text = "SHOP";
		switch (type) {
            case 1:
                commentText.text = "You need more Gold.\nGo to shop now?";
                break;
            case 2:
				commentText.text = "You need more Gem.\nGo to shop now?";
				break;
            case 29:
                commentText.text = "You need more Pumpkin.\nGo collect them from the event!";
                messageShopText.text = "SHOW ME";
                break;
            case 3:
				commentText.text = "You run out of Mana.\nGo to shop now?";
				break;
            case 14:
                commentText.text = "Changing team and upgrading the monster "+"will strengthen your team.\nDo you want to go to upgrade now?";
				messageShopText.text = "EDIT TEAM";
                break;
            case 15:
                commentText.text = "You can get new monster from the shop.\nGo to the shop now?";
                break;
            case 20:
                commentText.text = "There are new monsters in inventory.\nGo to Edit Team?";
                messageShopText.text = "EDIT TEAM";
                PlayerData.hasShownUpdateTeam = true;
                break;
            case 21:
                commentText.text = "You can summon new monsters.\nGo to Shop?";
                PlayerData.hasShownUpdateTeam = true;
                break;
            case 19:
                commentText.text = "You can buy gem to be able to summon new monster.\nGo to Shop?";
                PlayerData.hasShownMessageBuyGem = true;
                break;
            case 16:
                commentText.text = "We have a very special promo for first time spender.\nGo check it out?";
                PlayerData.hasShownMessageBuyPromo = true;
                messageShopText.text = "SHOW ME";
                break;
            case 17:
                commentText.text = "Loyal Player! We have special offer for you!\nGo check it out?";
                PlayerData.hasShownMessageBuyPromo = true;
                messageShopText.text = "SHOW ME";
                break;
            case 18:
                commentText.text = "Loyal Player! You are back again and we have more special offer!\nGo check it out?";
                PlayerData.hasShownMessageBuyPromo = true;
                messageShopText.text = "SHOW ME";
                break;
        }
	}
	
	public void confirmButtonListener() {
        SFXObject.Instance.PlaySoundButton();
        if (type == 1) {
			MainScreen.Instance.GoToShopGold();
        }else if (type == 2)
        {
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
        } else if (type == 3)
        {
            MainScreen.Instance.GoToShopLife();
        } else if (type == 29)
        {
            MainScreen.Instance.ShowEventWindow();
        } else if (type == 14)
        {
            PlayerData.showUpgradeMonster = true;
            BattleScreen.Instance.CheckGoToMainScreen();
        } else if (type == 15)
        {
            PlayerData.showStoreMonster = true;
            BattleScreen.Instance.CheckGoToMainScreen();
        } else if (type == 20)
        {
            if(SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.GoToEditTeam();
            } else
            {
                PlayerData.showUpgradeMonster = true;
                SceneManager.LoadScene("MainScreen");
            }
        } else if (type == 21)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.GoToShopMonster();
            }else
            {
                PlayerData.showStoreMonster = true;
                SceneManager.LoadScene("MainScreen");
            }
        } else if (type == 19)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.GoToShopGemOnly();
            }else
            {
                closeButtonListener();
            }
        } else if (type == 16)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.SetPurchaseStore(35);
            }else
            {
                closeButtonListener();
            }
            
        } else if (type == 17)
        {
            if (SceneManager.GetActiveScene().name == "MainScreen")
            {
                MainScreen.Instance.SetPurchaseStore(36);
            }else
            {
                closeButtonListener();
            }
            
        } else if(type == 18)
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
	
	public void cancelButtonListener() {
        
        if (SceneManager.GetActiveScene().name == "SummonMonsterScreen")
        {
            SFXObject.Instance.PlaySoundButton();
            SummonMonsterScreen.Instance.GoToMainScreen();
            gameObject.SetActive(false);
        } else if (SceneManager.GetActiveScene().name == "GameArea")
        {
            SFXObject.Instance.PlaySoundButton();
            gameObject.SetActive(false);
            if (type == 14 || type == 15)
            {
                BattleScreen.Instance.CheckGoToMainScreen();
            }
        } else
        {
            closeButtonListener();
        }
    }
}
