using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RewardPopup : PopupScreen
{
	public Text titleText, commentText;
	public Image Currency;
	public Sprite[] RewardSprites;
	public GameObject lightingObject;
	public AudioClip gemSFX;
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

	public void SetComment(string text, int ctype)
	{
		lightingObject.gameObject.SetActive (true);
		commentText.text = text;
		type = ctype;

		switch (type) {
		case 1:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[0];
			break;
		case 2:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[1];
			break;
		case 3:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[2];
			break;
		case 4:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[3];
			break;
		case 5:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[4];
			break;
		case 6:
			titleText.text = "Spell Upgraded!";	
			Currency.sprite = RewardSprites[5];
			break;
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
			titleText.text = "Thank You!";
			Currency.sprite = RewardSprites[6];
			break;
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
			titleText.text = "Thank You!";
			Currency.sprite = RewardSprites[7];
			break;
		case 19:
		case 20:
		case 21:
		case 22:
			titleText.text = "Thank You!";	
			Currency.sprite = RewardSprites[8];	
			break;
		case 29:
			titleText.text = "Inventory Increased!";
			commentText.text = "You got 5 more space in your inventory.";
			Currency.sprite = RewardSprites[9];
			break;
		case 30:
			SFXObject.Instance.PlaySoundFX(gemSFX);
			titleText.text = "Monster Sold!";
			Currency.sprite = RewardSprites[6];
			lightingObject.gameObject.SetActive (false);
			break;
		case 31:
			SFXObject.Instance.PlaySoundFX(gemSFX);
			titleText.text = "Bonus Gem!";
			Currency.sprite = RewardSprites[7];
			lightingObject.gameObject.SetActive (true);
			break;
		case 32:
			titleText.text = "Bonus Claimed!";
			Currency.sprite = RewardSprites[7];
			
			break;
		case 33:
			titleText.text = "Bonus Claimed!";
			Currency.sprite = RewardSprites[6];
			break;
		case 34:
			titleText.text = "Bonus Claimed!";
			Currency.sprite = RewardSprites[8];
			break;
		case 38:
			titleText.text = "Thank You!";	
			Currency.sprite = RewardSprites[7];	
			break;
		}
	}
	
	public void confirmButtonListener()
	{
		if(type == 29)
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

		else if(type == 38)
		{
			SFXObject.Instance.PlaySoundButton();
			Common.Utils.SaveData();
			this.gameObject.SetActive(false);
			
			if(SceneManager.GetActiveScene().name == "GameArea") {	
				BattleScreen.Instance.GoToMainScreenNow();	
			}
		}

		else if(type == 31)
		{
			SFXObject.Instance.PlaySoundButton();
			PlayerData.ReceiveGem(20);
			MainScreen.Instance.FinishTutorialAndLoadNextScene();
			this.gameObject.SetActive(false);
		}

		else if(SceneManager.GetActiveScene().name == "SummonMonsterScreen")
		{
			SFXObject.Instance.PlaySoundButton();
			Common.Utils.SaveData();
			this.gameObject.SetActive(false);
			
			if(type == 30)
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
			
			if(type == 30)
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
	
	private void AnimateLighting()
	{
		lightingObject.transform.Rotate(new Vector3(0,0,10) * Time.deltaTime);
	}
}
