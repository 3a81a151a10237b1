/*
 * Shows the details of one inventory monster and offers fuse, select, unselect and sell.
 * Show(true) calls editorPopup, which reads PlayerData.curChosenMonsterIndex and instantiates the
 * monster's prefab inactive. It then copies the stats into fields and fills name, preview, stars,
 * soul bars, abilities and XP before SetButtons sets the buttons. Show(false) destroys that
 * instance. Each button writes the chosen index or price into PlayerData and hands control to
 * MainScreen. editorPopup, changeEXPMonster and SetButtons are virtual, so a subclass can reuse
 * this layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterStatusPopup : PopupScreen {
	/// <summary>
	/// Inventory position of the shown monster, copied from PlayerData.curChosenMonsterIndex; -1
	/// means nothing is chosen.
	/// </summary>
	protected int indexMonster;
	protected int blueSoulUsage;
	protected int greenSoulUsage;
	protected int purpleSoulUsage;
	protected int redSoulUsage;
	protected int whiteSoulUsage;
	protected int yellowSoulUsage;
	protected int target;
	protected int range;
	protected int attackSpeed;
	protected int movementSpeed;
	protected int damage;
	protected int HP;
	protected string skill;
	protected int type;

	public Sprite[] barsImage;
	public GameObject[] stars;
	public GameObject[] bars;

	/// <summary>
	/// Inactive prefab instance read for stats; it lives from editorPopup until Show(false)
	/// destroys it.
	/// </summary>
	protected Monster.Monsters curMonsterObject;

	public Text nameMonster;
	public Image HeadPos;
	public Image Bar;
	public Text levelMonsster;
	public Text xpMonsster;
	public Text targetAbility;
	public Text attackAbility;
	public Text speedAbility;
	public Text rangeAbility;
	public Text HPAbility;
	public Text moveAbility;
	public Text skillAbility;
	public Button SellButton;
	public GameObject UnSelectButton;
	public Button SelectButton;
	public Button FuseButton;

	/// <summary>
	/// Monster type id from the inventory, used to look up the name and preview.
	/// </summary>
	protected int numberShow;
	protected int starMonster;

	public void fuseButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		// Slot 0 of indexMonsterInFusion holds the monster being upgraded; the fusion code reads
		// materials from slot 1 onward.
		PlayerData.indexMonsterInFusion[0] = indexMonster;

		MainScreen.Instance.GoToMonsterUpgrade (indexMonster);
	}
		
	public void selectButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		PlayerData.ChangeTeamMonster (indexMonster);

		closeButtonListener ();
	}

	public void unselectButtonListener() {
        SFXObject.Instance.PlaySoundButton();
		// Finds which team slot holds this monster so that exact slot is cleared.
		int slot = PlayerData.GetPlayerHasMonsterInTeam (indexMonster);
		PlayerData.RemoveMonsterFromTeam (slot);

		closeButtonListener ();
	}

	public void sellButtonListener(){	
        SFXObject.Instance.PlaySoundButton();
		int tempMonsterType = PlayerData.inventory [indexMonster];
		int tempMonsterLevel = PlayerData.lv_inventory [indexMonster];
		int tempMonsterStar = Common.Utils.GetStarNumberOfMonster(tempMonsterType);

		// Price is star count times 50 plus level times 2; a 3-star monster at level 10 gives 150
		// + 20 = 170.
		int totalPrice = ((tempMonsterStar) * 50) + (tempMonsterLevel * 2);

		PlayerData.curPriceForFuseOrSell = totalPrice;
		PlayerData.curChosenMonsterIndex = indexMonster;
		MainScreen.Instance.GoToMonsterConfirmSell ();
	}

	public override void Show(bool isShow){
		base.Show (isShow);

		if (isShow) {
			editorPopup ();
		} else {
			// Destroys the stats instance made by editorPopup, so a reopen builds a fresh one.
			if(curMonsterObject != null)
				Destroy(curMonsterObject.gameObject);
		}
	}

	public virtual void editorPopup() {
		indexMonster = PlayerData.curChosenMonsterIndex;
		// With no chosen monster, the popup leaves through backButtonListener before any inventory
		// lookup.
		if (indexMonster == -1) {
			backButtonListener ();
			return;
		}

		//create monster
		int thisMonster = PlayerData.inventory [indexMonster];
		int thisMonsterLevel = PlayerData.lv_inventory [indexMonster];

		if (FuseButton != null) {
			// Fusing is disabled once the monster is at Common.Utils.MAXIMUM_LEVEL; the null check
			// lets layouts omit the button.
			FuseButton.interactable = thisMonsterLevel < Common.Utils.MAXIMUM_LEVEL;
		}
		numberShow = thisMonster;

		string monsterName = Dictionary.MonsterDict.MonsterName [thisMonster];
		GameObject tempObject = Instantiate (CacheObject.Instance.GetResourcesLoad("Monsters/" + monsterName));
		// The instance stays inactive; only its component's stats are read.
		tempObject.SetActive (false);

		curMonsterObject = tempObject.GetComponent<Monster.Monsters>();
		// UpdateStats is given the level minus one, so a level 1 monster passes 0.
		curMonsterObject.UpdateStats (thisMonsterLevel - 1);

		starMonster = curMonsterObject.star;
		blueSoulUsage = curMonsterObject.reqBlueSoul;
		redSoulUsage = curMonsterObject.reqRedSoul;
		greenSoulUsage = curMonsterObject.reqGreenSoul;
		yellowSoulUsage = curMonsterObject.reqYellowSoul;
		whiteSoulUsage = curMonsterObject.reqWhiteSoul;
		purpleSoulUsage = curMonsterObject.reqPurpleSoul;
		target = curMonsterObject.target;
		range = curMonsterObject.range;
		HP = curMonsterObject.HP;
		damage = curMonsterObject.damage;
		attackSpeed = curMonsterObject.attackSpeed;
		movementSpeed = curMonsterObject.movementSpeed;
		skill = curMonsterObject.desc;
		type = curMonsterObject.type;

		changeNameMonster ();
		changeHeadMonster ();
		changeStarMonster ();
		changeMaterialNeed ();
		changeDescription ();
		changeEXPMonster ();

		SetButtons ();
	}

	protected virtual void SetButtons() {
		bool cekEmpty = PlayerData.CekEmptySpotInTeam ();
		bool cekHasMonsterInTeam = PlayerData.CheckPlayerHasMonsterInTeam (indexMonster);
		// A monster in the team can only be unselected, not sold. Otherwise sell is enabled and
		// select depends on a free team spot; SelectButton is left unchanged in the team case.
		if (cekHasMonsterInTeam) {
			UnSelectButton.SetActive (true);
			SellButton.interactable = false;
		} else {
			SellButton.interactable = true;
			UnSelectButton.SetActive (false);
			SelectButton.interactable = cekEmpty;
		}
	}

	protected void changeNameMonster(){
		nameMonster.text = Dictionary.MonsterDict.MonsterName[numberShow];
	}

	protected void changeHeadMonster(){
		string monsterName = Dictionary.MonsterDict.MonsterName[numberShow];
		// The "none" name has no preview prefab, so the current sprite is kept.
		if (monsterName == "none") {
			return;
		}

		GameObject l = Resources.Load ("Previews/Preview-" + monsterName) as GameObject;
		HeadPos.sprite = l.GetComponent<SpriteRenderer> ().sprite;
	}

	protected void changeStarMonster(){
		for(int i=0;i<stars.Length;i++){
			// Shows the first starMonster stars; with 3 stars, indices 0 to 2 are on and the rest
			// off.
			if(i < starMonster){
				stars[i].SetActive(true);
			}else{
				stars[i].SetActive(false);
			}
		}
	}

	protected virtual void changeEXPMonster(){
		int lv = PlayerData.lv_inventory[indexMonster];
		levelMonsster.text = lv.ToString();
		// At max level the bar is full and the text reads MAXED. Otherwise 50 XP of a 200 maximum
		// shows "50/200" and a 0.25 fill, using float division because maxXp is a float.
		if (lv >= Common.Utils.MAXIMUM_LEVEL) {
			Bar.fillAmount = 1f;
			xpMonsster.text = "MAXED";
		} else {
			float maxXp = Common.Utils.GetMaximumXPForLevel (lv);
			xpMonsster.text = PlayerData.xp_inventory [indexMonster] + "/" + maxXp;
			Bar.fillAmount = PlayerData.xp_inventory[indexMonster] / maxXp;
		}
	}

	protected void changeMaterialNeed(){
		removeBalls ();
		// j walks through bars across all six loops in the order blue, green, purple, red, yellow,
		// white, using sprites 0, 1, 2, 3, 5, 4. The bars array must be at least as long as the
		// summed soul counts.
		int i; int j = 0;
		for(i=0;i<blueSoulUsage;i++){
			bars [j].SetActive (true);
			bars [j].GetComponent<Image>().sprite = barsImage[0];
			j++;
		}

		for(i=0;i<greenSoulUsage;i++){
			bars [j].SetActive (true);
			bars [j].GetComponent<Image>().sprite = barsImage[1];
			j++;
		}

		for(i=0;i<purpleSoulUsage;i++){
			bars [j].SetActive (true);
			bars [j].GetComponent<Image>().sprite = barsImage[2];
			j++;
		}

		for(i=0;i<redSoulUsage;i++){
			bars [j].SetActive (true);
			bars [j].GetComponent<Image>().sprite = barsImage[3];
			j++;
		}

		for(i=0;i<yellowSoulUsage;i++){
			bars [j].SetActive (true);
			bars [j].GetComponent<Image>().sprite = barsImage[5];
			j++;
		}

		for(i=0;i<whiteSoulUsage;i++){
			bars [j].SetActive (true);
			bars [j].GetComponent<Image>().sprite = barsImage[4];
			j++;
		}
	}

	protected void removeBalls(){
		for(int i=0;i<bars.Length;i++){
			bars [i].SetActive (false);
		}
	}

	protected void changeDescription(){
		targetAbility.text = Common.Utils.TargetString(target);
		rangeAbility.text = Common.Utils.RangeString(range);
		HPAbility.text = HP.ToString();
		attackAbility.text = damage.ToString();
		speedAbility.text = Common.Utils.SpeedString(attackSpeed);
		moveAbility.text = Common.Utils.SpeedString(movementSpeed);
		// Type label and skill text go on separate lines of one field.
		skillAbility.text = Common.Utils.GetMonsterType(type) + "\n" + skill;
	}
}
