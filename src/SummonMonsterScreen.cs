/*
 * Summon result scene. On Start it rolls the monsters for the pack in
 * PlayerData.curChosenMonsterIndex, shows them in NewSummonPopup and adds each one to the
 * inventory. Monsters that do not fit are kept in NewMonsterLeft and needMoreSpace is set.
 * GoToMainScreen then first offers to buy space. On a later call it either turns the leftovers
 * into gold if the inventory is still full, or retries adding them and loads the next scene.
 * Popups and the gem shop call back into Instance for loading, confirm and reward display.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Common;
using System.Collections.Generic;

public class SummonMonsterScreen : MonoBehaviour
{
	private static SummonMonsterScreen instance = null;

	public static SummonMonsterScreen Instance {
		get { return instance; }
	}

	public GameObject MonsterStatusScreen;
	public GameObject LoadingPopup;
	public Transform screenShopGem;
	
	public Transform popupMessageMore;
	public Transform popupMessageMoreGem;
	public Transform popupMessageReward;
	public AudioClip summoningClip;
	public AudioClip rewardSFX;
	
	/// <summary>
	/// Holds up to five monster ids that could not be added. A value of 0 marks an empty slot.
	/// </summary>
	protected int[] NewMonsterLeft = new int[5];
	protected bool needMoreSpace;

	void Awake(){

		// Singleton
		if(instance != null && instance != this){
			// A second copy destroys its whole GameObject, so the first instance stays the one
			// reachable through Instance.
			Destroy(this.gameObject);
			return;
		}
		instance = this;
	}
	
	protected void CheckDeviceButton()
	{
		// Unity maps the Android back key to Escape, so that key also quits the application from
		// this scene.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	// Use this for initialization
	void Start () {
		SFXObject.Instance.PlaySoundFX (summoningClip);
		needMoreSpace = false;
		SetSummonMonster ();
		MonsterStatusScreen.GetComponent<PopupScreen> ().Show (false);
		HideLoading ();
		HideMessageMore ();
		HideMessageMoreGem ();
		HideShopGem ();
		HideMessageReward ();
	}
	
	// Update is called once per frame
	void Update (){
		CheckDeviceButton();
	}

	public void ShowMonsterStatusScreen()
	{
		MonsterStatusScreen.GetComponent<PopupScreen>().Show(true);
	}

	protected void SetSummonMonster ()
	{
		int[] monsterForAdd = new int[5];

		// An index not listed leaves all five slots 0, so no monster is added. Index 26 gives one
		// guaranteed five-star roll plus four master rolls. Index 27 gives a two-star roll, three
		// copies of id 1 and a one-star roll. Index 28 gives fixed ids.
		switch (PlayerData.curChosenMonsterIndex) {
		case 23:
			monsterForAdd [0] = RandomizeForBasic ();
			break;

		case 24:
			monsterForAdd [0] = RandomizeForAdvanced ();
			break;
				
		case 25:
			monsterForAdd [0] = RandomizeForGreat ();
			break;
			
		case 26:
			monsterForAdd [0] = RandomizeMonster (5, 5);
			monsterForAdd [1] = RandomizeForMaster ();
			monsterForAdd [2] = RandomizeForMaster ();
			monsterForAdd [3] = RandomizeForMaster ();
			monsterForAdd [4] = RandomizeForMaster ();
			break;
			
		case 27:
			monsterForAdd [0] = RandomizeMonster (2, 2);
			monsterForAdd [1] = 1;
			monsterForAdd [2] = 1;
			monsterForAdd [3] = 1;
			monsterForAdd [4] = RandomizeMonster (1, 1);
			break;

		case 28:
			monsterForAdd [0] = 28;
			monsterForAdd [1] = 28;
			monsterForAdd [2] = 28;
			monsterForAdd [3] = 28;
			monsterForAdd [4] = 12;
			break;

		case 39:
			monsterForAdd [0] = RandomizeEventHalloweenMonster();
			break;
		}

		MonsterStatusScreen.GetComponent<NewSummonPopup>().SetMonster(monsterForAdd);
		
		// Each nonzero id is flagged in has_monster_already. If PlayerData.GetNewMonster returns
		// false, the id is queued in NewMonsterLeft; count cannot pass 5 because there are only
		// five ids.
		int count = 0;
		for(int i = 0; i < monsterForAdd.Length; i++){
			if(monsterForAdd[i] != 0){
				PlayerData.has_monster_already[monsterForAdd[i]] = true;
				if(!PlayerData.GetNewMonster(monsterForAdd[i])){
					needMoreSpace = true;
					NewMonsterLeft[count] = monsterForAdd[i];
					count += 1;
				}
			}
		}
	}

	protected int RandomizeEventHalloweenMonster()
	{
		int id = 0;

		// Integer Random.Range excludes its top, so rand is 0–99. A roll of 89–99 gives id 81 with
		// at least 15 event clears. With at least 10 clears, 56–88 gives id 80, and so does 89–99
		// when clears are 10–14 (for example, rand 90 with 12 clears yields 80). Every other roll
		// draws from the Halloween list, and an empty list makes candidate[0] throw.
		int rand = Random.Range (0, 100);

		if (rand > 88f && StageData.totalHalloweenEventClear >= 15) {
			id = 81;
		} else if (rand > 55f && StageData.totalHalloweenEventClear >= 10) {
			id = 80;
		} else {
			System.Collections.ArrayList candidate = new System.Collections.ArrayList();

			int[] halloweenMonsters = Dictionary.MonsterDict.GetHalloweenMonster (false);
			for(int i = 0; i < halloweenMonsters.Length; i++){
				candidate.Add (halloweenMonsters[i]);
			}

			int index = Random.Range(0,candidate.Count);
			id = (int)candidate[index];
		}

		return id;
	}
	
	protected int RandomizeForBasic ()
	{
		int id = 0;
		int rand = Random.Range (0, 100);

		// A roll of 99 (1%) gives five stars, 96–98 (3%) four, 86–95 (10%) three, 71–85 (15%) two
		// and 0–70 (71%) one.
		if (rand > 98) {
			id = RandomizeMonster (5, 5);
		} else if (rand > 95) {
			id = RandomizeMonster (4, 4);
		} else if (rand > 85) {
			id = RandomizeMonster (3, 3);
		} else if (rand > 70) {
			id = RandomizeMonster (2, 2);
		} else {
			id = RandomizeMonster (1, 1);
		}
		
		return id;
	}
	
	protected int RandomizeForAdvanced ()
	{
		int id = 0;
		int rand = Random.Range (0, 100);

		// 96–99 (4%) gives five stars, 88–95 (8%) four, 71–87 (17%) three and 0–70 (71%) two.
		if (rand > 95) {
			id = RandomizeMonster (5, 5);
		} else if (rand > 87) {
			id = RandomizeMonster (4, 4);
		} else if (rand > 70) {
			id = RandomizeMonster (3, 3);
		} else {
			id = RandomizeMonster (2, 2);
		}
		
		return id;
	}

	protected int RandomizeForGreat ()
	{
		int id = 0;
		int rand = Random.Range (0, 100);

		// 89–99 (11%) gives five stars, 71–88 (18%) four and 0–70 (71%) three.
		if (rand > 88) {
			id = RandomizeMonster (5, 5);
		} else if (rand > 70) {
			id = RandomizeMonster (4, 4);
		} else {
			id = RandomizeMonster (3, 3);
		}
		
		return id;
	}
	
	protected int RandomizeForMaster ()
	{
		int id = 0;
		int rand = Random.Range (0, 100);

		// Same five-star odds as RandomizeForGreat, but four stars widen to 56–88 (33%), leaving
		// 0–55 (56%) for three stars.
		if (rand > 88) {
			id = RandomizeMonster (5, 5);
		} else if (rand > 55) {
			id = RandomizeMonster (4, 4);
		} else {
			id = RandomizeMonster (3, 3);
		}
		
		return id;
	}

	protected int RandomizeMonster (int star_level_min, int star_level_max)
	{
		int id = 0;
		
		System.Collections.ArrayList candidate = new System.Collections.ArrayList ();
		// Each star level inside the inclusive range [star_level_min, star_level_max] adds its
		// whole list, and one id is drawn uniformly from the pool. Every caller here passes a
		// single level, such as (5, 5). An empty pool makes candidate[0] throw.
		if (star_level_max >= 1 && star_level_min <= 1) {
			int[] monsterStarOneToAdd = Dictionary.MonsterDict.GetStarOneMonster (false);

			for(int i = 0; i < monsterStarOneToAdd.Length; i++){
				candidate.Add (monsterStarOneToAdd[i]);
			}
		}
		
		if (star_level_max >= 2 && star_level_min <= 2) {
			int[] monsterStarTwoToAdd = Dictionary.MonsterDict.GetStarTwoMonster (false);
			
			for(int i = 0; i < monsterStarTwoToAdd.Length; i++){
				candidate.Add (monsterStarTwoToAdd[i]);
			}
		}
		
		if (star_level_max >= 3 && star_level_min <= 3) {
			int[] monsterStarThreeToAdd = Dictionary.MonsterDict.GetStarThreeMonster (false);
			
			for(int i = 0; i < monsterStarThreeToAdd.Length; i++){
				candidate.Add (monsterStarThreeToAdd[i]);
			}
		}

		if (star_level_max >= 4 && star_level_min <= 4) {
			int[] monsterStarFourToAdd = Dictionary.MonsterDict.GetStarFourMonster (false);
			
			for(int i = 0; i < monsterStarFourToAdd.Length; i++){
				candidate.Add (monsterStarFourToAdd[i]);
			}
		}
		
		if (star_level_max >= 5 && star_level_min <= 5) {
			int[] monsterStarFiveToAdd = Dictionary.MonsterDict.GetStarFiveMonster (false);
			
			for(int i = 0; i < monsterStarFiveToAdd.Length; i++){
				candidate.Add (monsterStarFiveToAdd[i]);
			}
		}
		
		int rand = Random.Range (0, candidate.Count);
		id = (int)candidate [rand];
		return id;
	}

	protected int totalMonsterLeft(){
		int count = 0;
		for(int i = 0; i < NewMonsterLeft.Length; i++){
			if(NewMonsterLeft[i] != 0){
				count += 1;
			}
		}
		return count;
	}

	protected int moneyForMonsterLeft(){
		// Pays 50 gold per star and clears each slot as it goes. For example, a leftover
		// three-star and five-star give 150 + 250 = 400, and a second call returns 0.
		int money = 0;
		for(int i = 0; i < NewMonsterLeft.Length; i++){
			if(NewMonsterLeft[i] != 0) {
				int monsterId = NewMonsterLeft[i];
				int star = Utils.GetStarNumberOfMonster(monsterId);
				int addGold = star * 50;
				money += addGold;
			}
			NewMonsterLeft[i] = 0;
		}
		return money;
	}

	public void MonsterGot()
	{
		// Saves under the loading overlay, then waits 0.3 seconds before GoToMainScreen, which
		// Invoke finds by name.
		ShowLoading ();
		Utils.SaveData ();
		Invoke ("GoToMainScreen", 0.3f);
	}

	// Get ALL(or Ok) button listener
	public void GoToMainScreen ()
	{
		// needMoreSpace is cleared as the buy-space prompt opens, so the next call takes the else
		// branch.
		if (needMoreSpace) {
			HideLoading ();
			needMoreSpace = false;
			ShowMessageMore ();
		} else {

			// Leftovers turn into gold only when the inventory is still full. This path stays on
			// the scene with the reward popup open.
			if (PlayerData.TotalMonsterInInventory () == PlayerData.inventory.Length && totalMonsterLeft() > 0) {
				int moneyReceived = moneyForMonsterLeft();
				PlayerData.ReceiveMoney(moneyReceived);
				popupMessageReward.GetComponent<RewardPopup> ().SetComment ("You got " + moneyReceived + " golds", Utils.SELL_MONSTER);
				popupMessageReward.GetComponent<RewardPopup> ().Show (true);
			} else {
				if(totalMonsterLeft() > 0){
					for(int i = 0; i < NewMonsterLeft.Length; i++){
						if(NewMonsterLeft[i] != 0){
							// Each leftover is retried, since space may have been bought in the
							// meantime. The result is not checked, and the slot is cleared either
							// way.
							PlayerData.GetNewMonster(NewMonsterLeft[i]);
						}
						NewMonsterLeft[i] = 0;
					}
				}
				PlayerData.showStoreMonster = true;
				// Only the MainScreen path saves again before loading.
				if(!App.GetInstance().tutorialUpgradeEnd){
					SceneManager.LoadScene ("MainScreenTutorial");
				}else{
					Utils.SaveData ();
					SceneManager.LoadScene ("MainScreen");
				}
			}
		}
	}
	
	//*************************************
	//Loading
	public void ShowLoading ()
	{
		LoadingPopup.SetActive (true);
	}

	public void HideLoading ()
	{
		LoadingPopup.SetActive (false);
	}

	// MessageMore
	public void ShowMessageMore ()
	{
		popupMessageMore.GetComponent <MoreInventoryPopup> ().SetComment ("You need more space for your inventory. Buy 5 more space?", Utils.BUY_INVENTORY);
		popupMessageMore.GetComponent <MoreInventoryPopup> ().Show (true);
	}

	public void HideMessageMore ()
	{
		popupMessageMore.GetComponent <MoreInventoryPopup> ().Show (false);
	}

	// MessageMoreGem
	public void ShowMessageMoreGem ()
	{
		popupMessageMoreGem.GetComponent <MoreThingPopup> ().SetComment (Utils.MESSAGE_MORE_GEM);
		popupMessageMoreGem.GetComponent <MoreThingPopup> ().Show (true);
	}

	public void HideMessageMoreGem ()
	{
		popupMessageMoreGem.GetComponent <MoreThingPopup> ().Show (false);
	}

	// Message Reward
	public void ShowMessageReward ()
	{
		popupMessageReward.GetComponent <RewardPopup> ().SetComment (string.Empty, Utils.BUY_INVENTORY);
		popupMessageReward.GetComponent <RewardPopup> ().Show (true);
	}

	public void HideMessageReward ()
	{
		popupMessageReward.GetComponent <RewardPopup> ().Show (false);
	}
	
	// ShopGem
	public void ShowShopGem ()
	{
		screenShopGem.GetComponent <ShopGemScreen> ().Show (true);
	}

	public void HideShopGem ()
	{
		screenShopGem.GetComponent <ShopGemScreen> ().Show (false);
	}

	public void GoToConfirmPay ()
	{
		// Opens the same MoreInventoryPopup as ShowMessageMore but sets no comment on it here.
		popupMessageMore.GetComponent <MoreInventoryPopup> ().Show (true);
	}

	public void GoToMessageGemBought ()
	{
		popupMessageReward.GetComponent <RewardPopup> ().Show (true);
	}
	
	public void GemBoughtThenShowInventory ()
	{
		// Takes one gem for five inventory slots, matching the buy-space prompt, then shows the
		// reward popup and closes the gem shop.
		SFXObject.Instance.PlaySoundFX (rewardSFX);
		PlayerData.ReduceGem (1);
		PlayerData.AddInventorySpace (5);
		ShowMessageReward ();
		HideShopGem ();
	}

}
