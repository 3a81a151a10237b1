/*
 * Plays out a fusion on the chosen monster and commits the result. After Show(true) loads the
 * monster through the base popup, AddLevelingUp runs FusionOn. FusionOn sums XP from the materials
 * in PlayerData.indexMonsterInFusion slots 1 onward and may double or triple it on a dice roll.
 * UpdateMonsterData then writes the final level and XP to PlayerData. Update animates the bar from
 * the old values held in temp fields, one segment per second, and FinishFusioning charges the
 * price, removes materials, shows the outcome and enables OK. A static Instance refers to the
 * single live popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterUpdatePopup : MonsterStatusPopup {
	public Button okButton;
	public Text successText;
	public GameObject levelUpObject;
	public GameObject hpObject;
	public GameObject attackObject;
	public GameObject lightingObject;
	public AudioClip levelupSFX;
	public AudioClip finallevelupSFX;
	public AudioClip barfillSFX;

	/// <summary>
	/// XP still to animate after the current bar segment.
	/// </summary>
	private float fillXP;
	private bool isAnimating;
	private float totalXP;
	private int levelUpType;
	private int tempLevel;
	private float tempXP;
	private float tempMaximumXP;

	/// <summary>
	/// firstXP and lastXP bound the current segment; timer is its progress in seconds.
	/// </summary>
	private float firstXP;
	private float lastXP;
	private float timer;

	private static MonsterUpdatePopup instance = null;
	public static MonsterUpdatePopup Instance{ get { return instance; } }

	#region monobehavior event
	void Awake()
	{
		//Check if instance already exists
		if (instance != null && instance != this)
		{
			//If instance already exists and it's not this:
			Destroy(this.gameObject);
			// A second copy destroys its own object, so Instance keeps pointing at the first one.
			return;
		}
		else
		{
			//Here we make this one the ONLY instance.
			instance = this;
		}
	}
	#endregion

	public override void Show(bool isShow) {
		// Clears the outcome text and hides the lighting before the base Show reloads the monster.
		successText.text = string.Empty;
		lightingObject.SetActive (false);
		
		base.Show (isShow);
	}

	public void OkButtonListener() {
        BGMMusic.Instance.ResumeMusic();
		closeButtonListener ();
	}

	protected override void SetButtons() {
		// OK stays disabled until FinishFusioning enables it, so the popup cannot be closed
		// mid-animation.
		okButton.interactable = false;
	}

	public void AddLevelingUp() {
		// FusionOn reads the old level and XP into the temp fields before UpdateMonsterData
		// overwrites PlayerData, which lets the animation replay from the old values.
		FusionOn ();
		UpdateMonsterData ();
		fillXP = totalXP;
		SetXPAnimation ();
		isAnimating = true;
		SFXObject.Instance.PlaySoundFX (barfillSFX);
	}

	private void SetXPAnimation() {
		firstXP = tempXP;
		float remainingXP = tempMaximumXP - tempXP;

		// Stops the segment at the level cap if the fill reaches it. From 30 of 100 with 250 to
		// fill, lastXP becomes 100 and 180 is left; from 30 with 50 to fill, lastXP becomes 80 and
		// nothing is left.
		if (remainingXP <= fillXP) {
			lastXP = tempMaximumXP;
			fillXP = fillXP - remainingXP;
		} else {
			lastXP = firstXP + fillXP;
			fillXP = 0;
		}
	}

	private void DoAnimateLevelUp() {
		timer += Time.deltaTime;
		// Mathf.Lerp clamps timer to 1, so when timer reaches 1, tempXP equals lastXP exactly and
		// the level-up test can compare it with the maximum.
		tempXP = Mathf.Lerp (firstXP, lastXP, timer);
		if (timer >= 1.0f) {
			if (tempXP == tempMaximumXP) {
				tempLevel++;
				if (tempLevel >= Common.Utils.MAXIMUM_LEVEL) {
					// Reaching Common.Utils.MAXIMUM_LEVEL drops any remaining fill, so the
					// animation ends at this step.
					fillXP = 0;
				}
				SFXObject.Instance.PlaySoundFX (levelupSFX);
				SFXObject.Instance.PlaySoundFX (barfillSFX);
				curMonsterObject.UpdateStats (1);
				levelUpObject.GetComponent<Animator> ().SetTrigger ("levelup");
				hpObject.GetComponent<Animator> ().SetTrigger ("levelup");
				attackObject.GetComponent<Animator> ().SetTrigger ("levelup");
				tempXP = 0;
				tempMaximumXP = Common.Utils.GetMaximumXPForLevel (tempLevel);
			}
			timer = 0;

			// The animation ends when nothing is left to fill; otherwise the next segment starts
			// from the new level's zero.
			if (fillXP <= 0) {
				FinishFusioning ();
			} else {
				SetXPAnimation ();
			}
		}

		attackAbility.text = curMonsterObject.damage.ToString ();
		HPAbility.text = curMonsterObject.HP.ToString ();
		levelMonsster.text = tempLevel.ToString();
		xpMonsster.text = Mathf.RoundToInt (tempXP) + "/" + tempMaximumXP;
		Bar.fillAmount = tempXP / tempMaximumXP;
	}

	void Update() {
		if (isAnimating) {
			DoAnimateLevelUp ();
		} else {
			// After fusion ends, the lighting rotates 10 degrees per second about z.
			if (lightingObject.activeSelf) {
				AnimateLighting ();
			}
		}
	}

	private void FusionOn() {
		totalXP = 0;
		levelUpType = 0;
		float totalXPObtained = 0;
		int totalFusionMaterial = PlayerData.TotalMonsterInFusionMaterial ();
		int totalSimilarFusion = 0;
		tempLevel = PlayerData.lv_inventory [indexMonster];
		tempXP = PlayerData.xp_inventory [indexMonster];
		tempMaximumXP = Common.Utils.GetMaximumXPForLevel (tempLevel);

		int thisMonster = PlayerData.inventory [indexMonster];

		// Slot 0 is the monster being upgraded, so the loop starts at 1; -1 marks an empty slot.
		for (int i=1; i<PlayerData.indexMonsterInFusion.Length; i++) {
			int monsterIndex = PlayerData.indexMonsterInFusion [i];

			if (monsterIndex == -1) {
				continue;
			}

			int tempMonsterType = PlayerData.inventory [monsterIndex];
			int tempMonsterLevel = PlayerData.lv_inventory [monsterIndex];
			int tempMonsterStar = Common.Utils.GetStarNumberOfMonster(tempMonsterType);

			if (tempMonsterType == thisMonster) {
				totalSimilarFusion++;
			}

			//get fusion xp
			float tempBasicFusionMonster;
			switch(tempMonsterStar) {
			case 1:
				tempBasicFusionMonster = 100;
				break;
			case 2:
				tempBasicFusionMonster = 210;
				break;
			case 3:
				tempBasicFusionMonster = 440;
				break;
			case 4:
				tempBasicFusionMonster = 920;
				break;
			case 5:
				tempBasicFusionMonster = 1890;
				break;
			case 6:
				tempBasicFusionMonster = 3840;
				break;
			default:
				tempBasicFusionMonster = 0;
				Common.Utils.Log ("no stars");
				break;
			}

			// Material XP is a star-based base plus level times stars; a 2-star level 5 material
			// gives 210 + 10 = 220.
			float xpObtained = tempBasicFusionMonster + ((tempMonsterLevel) * tempMonsterStar);
			totalXPObtained += xpObtained;
		}

		//calculate chance
		int dice = -1;
		bool isBS = false;
		bool isGS = false;
		// Combinations not listed here give no bonus. Dice runs 1 to 10, so with 2 materials and 1
		// of the same type, dice below 7 means a 60% big success. With 3 materials, 2 of them the
		// same type, 40% is great and the rest big; 3 of the same type is always great.
		if (totalSimilarFusion == 0 && totalFusionMaterial == 1) {
			levelUpType = 0;
		} else if (totalSimilarFusion == 1 && totalFusionMaterial == 1) {
			dice = Random.Range(1, 11); //1..10
			if (dice < 3) {
				isBS = true;	
			}
		} else if (totalFusionMaterial == 2 && totalSimilarFusion == 0) {
			dice = Random.Range(1, 11); //1..10
			if (dice < 3) {
				isBS = true;	
			}
		} else if (totalFusionMaterial == 2 && totalSimilarFusion == 1) {
			dice = Random.Range(1, 11); //1..10
			if (dice < 7) {
				isBS = true;	
			}
		} else if (totalFusionMaterial == 2 && totalSimilarFusion == 2) {
			dice = Random.Range(1, 11); //1..10
			if (dice < 3) {
				isGS = true;
			} else {
				isBS = true;
			}
		} else if (totalFusionMaterial == 3 && totalSimilarFusion == 0) {
			dice = Random.Range(1, 11); //1..10

			if (dice < 6) {
				isBS = true;	
			}
		} else if (totalFusionMaterial == 3 && totalSimilarFusion == 1) {
			dice = Random.Range(1, 11); //1..10

			if (dice < 3) {
				isGS = true;
			} else {
				isBS = true;
			}
		} else if (totalFusionMaterial == 3 && totalSimilarFusion == 2) {
			dice = Random.Range(1, 11); //1..10

			if (dice < 5) {
				isGS = true;
			} else {
				isBS = true;
			}
		} else if (totalFusionMaterial == 3 && totalSimilarFusion == 3) {
			isGS = true;
		}
		
		float newtotalXP = 0;
		if (isGS) {
			// Great triples and big doubles the sum: 220 becomes 660 or 440.
			newtotalXP = (int)(totalXPObtained * 3);
		} else if (isBS) {
			newtotalXP = (int)(totalXPObtained * 2);
		} else {
			newtotalXP = totalXPObtained;
		}

		totalXP = Mathf.Round (newtotalXP);
		// isBS and isGS are never both set, so the order of these checks does not change
		// levelUpType.
		if (isBS) {
			levelUpType = 1;
		} else if (isGS) {
			levelUpType = 2;
		} else {
			levelUpType = 0;
		}
	}

	private void UpdateMonsterData() {
		//adding xp to monster
		float remainingfusionxp = totalXP;
		int tempMonsterLevel = PlayerData.lv_inventory [indexMonster];
		float tempMonsterXP = PlayerData.xp_inventory [indexMonster];
		float maximumXP = Common.Utils.GetMaximumXPForLevel (tempMonsterLevel);
		float restxp = maximumXP - tempMonsterXP;

		// Spends the fusion XP level by level: from 30 of 100 with 250, 70 completes the level, XP
		// resets to 0, and 180 continues against the next level's maximum. The cap at
		// Common.Utils.MAXIMUM_LEVEL drops the rest.
		while (remainingfusionxp > 0) {
			restxp = maximumXP - tempMonsterXP;
			if (restxp <= remainingfusionxp) {
				remainingfusionxp -= restxp;
				tempMonsterLevel++;
				if (tempMonsterLevel >= Common.Utils.MAXIMUM_LEVEL) {
					remainingfusionxp = 0;
				}
				tempMonsterXP = 0;
				maximumXP = Common.Utils.GetMaximumXPForLevel (tempMonsterLevel);
			} else {
				tempMonsterXP += remainingfusionxp;
				remainingfusionxp = 0;
			}
		}

		PlayerData.xp_inventory [indexMonster] = Mathf.RoundToInt(tempMonsterXP);
		PlayerData.lv_inventory [indexMonster] = tempMonsterLevel;
	}

	private void AnimateLighting() {
		lightingObject.transform.Rotate (new Vector3 (0f,0f,10f) * Time.deltaTime);
	}

	private void FinishFusioning() {
		isAnimating = false;
		okButton.interactable = true;
		// The price stored in curPriceForFuseOrSell is charged only once the animation has
		// finished.
		PlayerData.ReduceMoney (PlayerData.curPriceForFuseOrSell);

		if (PlayerData.indexMonsterInFusion [1] != -1) {
			PlayerData.RemoveMonsterFromInventory (PlayerData.indexMonsterInFusion [1]);
		}

		if (PlayerData.indexMonsterInFusion [2] != -1) {
			PlayerData.RemoveMonsterFromInventory (PlayerData.indexMonsterInFusion [2]);
		}

		if (PlayerData.indexMonsterInFusion [3] != -1) {
			PlayerData.RemoveMonsterFromInventory (PlayerData.indexMonsterInFusion [3]);
		}

		// Resetting slots 1 to 3 to -1 makes a later FusionOn skip them.
		PlayerData.indexMonsterInFusion [1] = -1;
		PlayerData.indexMonsterInFusion [2] = -1;
		PlayerData.indexMonsterInFusion [3] = -1;

		//rearrange
		PlayerData.RearrangeInventory();
	
		SFXObject.Instance.PlaySoundFX (finallevelupSFX);
		lightingObject.SetActive (true);

		// levelUpType comes from FusionOn: 0 normal, 1 big, 2 great.
		switch (levelUpType) {
		case 0 :
			successText.text = "SUCCESS!";
			break;
		case 1:
			successText.text = "BIG SUCCESS!!";
			break;
		case 2:
			successText.text = "GREAT SUCCESS!!!";
			break;
		}
	}
}
