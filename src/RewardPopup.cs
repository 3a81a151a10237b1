/*
 * Shows a reward or purchase confirmation popup. SetComment stores a type code and picks the title
 * and icon for it, and confirmButtonListener uses that stored type plus the active scene's name to
 * decide whether to save, what to grant and which screen continues. Type checks run before scene
 * checks, so BUY_INVENTORY, BONUS_VIDEO and BONUS_TUTORIAL behave the same in every scene. Update
 * keeps the lighting object spinning while the popup is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RewardPopup : PopupScreen
{
	public Text titleText, commentText;
	public Image Currency;
	/// <summary>
	/// Indices 0-5 are the spell icons in the order fire, blizzard, thunder, vine, heal, blackhole;
	/// 6 is gold, 7 gem, 8 mana and 9 inventory, so at least 10 sprites are needed.
	/// </summary>
	public Sprite[] RewardSprites;
	public GameObject lightingObject;
	public AudioClip gemSFX;
	/// <summary>
	/// Type code stored by SetComment and read again by confirmButtonListener.
	/// </summary>
	int type;

	private static RewardPopup instance = null;

	public static RewardPopup Instance
	{
		get
		{
			return (instance);
		}
	}

	// Use this for initialization
	private void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}

	/// <summary>
	/// Lighting is switched on first and only SELL_MONSTER turns it off; a type with no case keeps
	/// the previous title and sprite.
	/// </summary>
	public void SetComment(string text, int ctype)
	{
		lightingObject.gameObject.SetActive (true);
		commentText.text = text;
		type = ctype;

		switch (type) {
		case Common.Utils.UPGRADE_FIRE:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[0];
			break;
		case Common.Utils.UPGRADE_BLIZZARD:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[1];
			break;
		case Common.Utils.UPGRADE_THUNDER:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[2];
			break;
		case Common.Utils.UPGRADE_VINE:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[3];
			break;
		case Common.Utils.UPGRADE_HEAL:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[4];
			break;
		case Common.Utils.UPGRADE_BLACKHOLE:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[5];
			break;
		case Common.Utils.BUY_GOLD_1:
		case Common.Utils.BUY_GOLD_2:
		case Common.Utils.BUY_GOLD_3:
		case Common.Utils.BUY_GOLD_4:
		case Common.Utils.BUY_GOLD_5:
		case Common.Utils.BUY_GOLD_6:
			titleText.text = "Thank You!";
			Currency.sprite = RewardSprites[6];
			break;
		case Common.Utils.BUY_GEM_1:
		case Common.Utils.BUY_GEM_2:
		case Common.Utils.BUY_GEM_3:
		case Common.Utils.BUY_GEM_4:
		case Common.Utils.BUY_GEM_5:
		case Common.Utils.BUY_GEM_6:
			titleText.text = "Thank You!";
			Currency.sprite = RewardSprites[7];
			break;
		case Common.Utils.BUY_MANA_1:
		case Common.Utils.BUY_MANA_2:
		case Common.Utils.BUY_MANA_3:
		case Common.Utils.BUY_MANA_4:
			titleText.text = "Thank You!";	
			Currency.sprite = RewardSprites[8];	
			break;
		case Common.Utils.BUY_INVENTORY:
			titleText.text = "Inventory Increased!";
			// The caller's comment text is replaced with a fixed message for this type.
			commentText.text = "You got 5 more space in your inventory.";
			Currency.sprite = RewardSprites[9];
			break;
		case Common.Utils.SELL_MONSTER:
			SFXObject.Instance.PlaySoundFX(gemSFX);
			titleText.text = "Monster Sold!";
			Currency.sprite = RewardSprites[6];
			lightingObject.gameObject.SetActive (false);
			break;
		case Common.Utils.BONUS_TUTORIAL:
			SFXObject.Instance.PlaySoundFX(gemSFX);
			titleText.text = "Bonus Gem!";
			Currency.sprite = RewardSprites[7];
			lightingObject.gameObject.SetActive (true);
			break;
		case Common.Utils.REWARD_GEM:
			titleText.text = "Bonus Claimed!";
			Currency.sprite = RewardSprites[7];
			
			break;
		case Common.Utils.REWARD_GOLD:
			titleText.text = "Bonus Claimed!";
			Currency.sprite = RewardSprites[6];
			break;
		case Common.Utils.REWARD_MANA:
			titleText.text = "Bonus Claimed!";
			Currency.sprite = RewardSprites[8];
			break;
		case Common.Utils.BONUS_VIDEO:
			titleText.text = "Thank You!";	
			Currency.sprite = RewardSprites[7];	
			break;
		}
	}
	
	/// <summary>
	/// Branch order matters: the type checks come first, then the scene name, and any other case
	/// falls back to closeButtonListener.
	/// </summary>
	public void confirmButtonListener()
	{
		if(type == Common.Utils.BUY_INVENTORY)
		{
			SFXObject.Instance.PlaySoundButton();
			Common.Utils.SaveData();
			this.gameObject.SetActive(false);

			if(SceneManager.GetActiveScene().name == "SummonMonsterScreen")
			{
				SummonMonsterScreen.Instance.MonsterGot();
			}
			else if(SceneManager.GetActiveScene().name == "GameArea")
			{	
				BattleScreen.Instance.ExecuteLastCondition();
			}
		}

		else if(type == Common.Utils.BONUS_VIDEO)
		{
			SFXObject.Instance.PlaySoundButton();
			Common.Utils.SaveData();
			this.gameObject.SetActive(false);
			
			if(SceneManager.GetActiveScene().name == "GameArea") {	
				BattleScreen.Instance.GoToMainScreenNow();	
			}
		}

		else if(type == Common.Utils.BONUS_TUTORIAL)
		{
			SFXObject.Instance.PlaySoundButton();
			// The 20-gem tutorial bonus is granted here on confirm, not when the popup is shown.
			PlayerData.ReceiveGem(20);
			MainScreen.Instance.FinishTutorialAndLoadNextScene();
			this.gameObject.SetActive(false);
		}

		else if(SceneManager.GetActiveScene().name == "SummonMonsterScreen")
		{
			SFXObject.Instance.PlaySoundButton();
			Common.Utils.SaveData();
			this.gameObject.SetActive(false);
			
			if(type == Common.Utils.SELL_MONSTER)
			{
				SummonMonsterScreen.Instance.GoToMainScreen();
			}
			else
			{			
				SummonMonsterScreen.Instance.GemBoughtThenShowInventory();
			}
			
		}
		else if(SceneManager.GetActiveScene().name == "GameArea")
		{	
			SFXObject.Instance.PlaySoundButton();
			Common.Utils.SaveData();
			this.gameObject.SetActive(false);
			
			if(type == Common.Utils.SELL_MONSTER)
			{					
				BattleScreen.Instance.ExecuteLastCondition();
			}
			else
			{				
				BattleScreen.Instance.GemBoughtThenShowInventory();
			}
		}
		else
		{
			// Runs closeButtonListener before the popup is deactivated here; in MainScreen, play
			// data is saved afterwards.
			closeButtonListener();

			this.gameObject.SetActive(false);

			if(SceneManager.GetActiveScene().name == "MainScreen") {	
				MainScreen.Instance.SavePlayData();
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		AnimateLighting();	
	}
	
	/// <summary>
	/// Spins the lighting 10 degrees per second around Z.
	/// </summary>
	private void AnimateLighting()
	{
		lightingObject.transform.Rotate(new Vector3(0,0,10) * Time.deltaTime);
	}
}
