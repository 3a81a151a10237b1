/*
 * Fills six rows of monster book slots, one row per star rank, with the monster types returned by
 * the MonsterDict star queries, and opens a status screen when a slot is clicked. Show puts up the
 * loading overlay and defers RefreshDisplay by 0.2 seconds, and RefreshDisplay closes the overlay
 * when it finishes. The click handlers fetch the same star lists again and use a 1-based slot
 * number, so a button's number must match its slot's position in the matching display array.
 */
using UnityEngine;

public class MonsterBookScreen : MenuScreen {

	/// <summary>
	/// Slot objects for the one-star row, and likewise for the rows below. RefreshDisplay calls
	/// GetComponent&lt;DisplayPickupMonster&gt; on every element with no null check, so each slot
	/// must carry that component.
	/// </summary>
	public GameObject[] displaysStarOne;
	public GameObject[] displaysStarTwo;
	public GameObject[] displaysStarThree;
	public GameObject[] displaysStarFour;
	public GameObject[] displaysStarFive;
	public GameObject[] displaysStarSix;

	/// <summary>
	/// Guards the slot-filling block in RefreshDisplay, which runs only while this is false.
	/// </summary>
	protected bool isInited = false;

	/// <summary>
	/// Invoke finds RefreshDisplay by its string name, so renaming that method means changing the
	/// string here too.
	/// </summary>
	public override void Show(bool isShow){
		base.Show(isShow);

		if (isShow) {
			MainScreen.Instance.ShowLoading();
			Invoke("RefreshDisplay",0.2f);
		}
	}

	/// <summary>
	/// Has no body, so each slot keeps its previous state until the loops in RefreshDisplay
	/// overwrite it.
	/// </summary>
	protected void ClearDisplay(){

	}

	/// <summary>
	/// Each of the six blocks pairs a star list with a slot array by index. For example, with 5
	/// slots and 3 returned ids, slots 0 to 2 get those ids and reload their lockable face. Slots 3
	/// and 4 get type 0 and are only refreshed.
	/// </summary>
	protected void RefreshDisplay(){
		ClearDisplay();

		if(!isInited){

			int[] IdPlayerMonsterStarOne = Dictionary.MonsterDict.GetStarOneMonster(true);
			for(int i=0;i<displaysStarOne.Length;i++){
				if ( i >= IdPlayerMonsterStarOne.Length ){
					// Type 0 marks an empty slot, and the lockable face reload is skipped for it.
					displaysStarOne[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
					displaysStarOne[i].GetComponent<DisplayPickupMonster>().RefreshAll();
				}else{
					int typeMonster = IdPlayerMonsterStarOne[i];
					displaysStarOne[i].GetComponent<DisplayPickupMonster>().monsterType = typeMonster;
					displaysStarOne[i].GetComponent<DisplayPickupMonster>().RefreshAll();
					displaysStarOne[i].GetComponent<DisplayPickupMonster>().ReloadFaceWithLockableFeature();
				}
			}

			int[] IdPlayerMonsterStarTwo = Dictionary.MonsterDict.GetStarTwoMonster(true);
			for(int i=0;i<displaysStarTwo.Length;i++){
				if ( i >= IdPlayerMonsterStarTwo.Length ){
					displaysStarTwo[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
					displaysStarTwo[i].GetComponent<DisplayPickupMonster>().RefreshAll();
				}else{
					int typeMonster = IdPlayerMonsterStarTwo[i];
					displaysStarTwo[i].GetComponent<DisplayPickupMonster>().monsterType = typeMonster;
					displaysStarTwo[i].GetComponent<DisplayPickupMonster>().RefreshAll();
					displaysStarTwo[i].GetComponent<DisplayPickupMonster>().ReloadFaceWithLockableFeature();
				}
			}

			int[] IdPlayerMonsterStarThree = Dictionary.MonsterDict.GetStarThreeMonster(true);
			for(int i=0;i<displaysStarThree.Length;i++){
				if ( i >= IdPlayerMonsterStarThree.Length ){
					displaysStarThree[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
					displaysStarThree[i].GetComponent<DisplayPickupMonster>().RefreshAll();
				}else{
					int typeMonster = IdPlayerMonsterStarThree[i];
					displaysStarThree[i].GetComponent<DisplayPickupMonster>().monsterType = typeMonster;
					displaysStarThree[i].GetComponent<DisplayPickupMonster>().RefreshAll();
					displaysStarThree[i].GetComponent<DisplayPickupMonster>().ReloadFaceWithLockableFeature();
				}
			}

			int[] IdPlayerMonsterStarFour = Dictionary.MonsterDict.GetStarFourMonster(true);
			for(int i=0;i<displaysStarFour.Length;i++){
				if ( i >= IdPlayerMonsterStarFour.Length ){
					displaysStarFour[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
					displaysStarFour[i].GetComponent<DisplayPickupMonster>().RefreshAll();
				}else{
					int typeMonster = IdPlayerMonsterStarFour[i];
					displaysStarFour[i].GetComponent<DisplayPickupMonster>().monsterType = typeMonster;
					displaysStarFour[i].GetComponent<DisplayPickupMonster>().RefreshAll();
					displaysStarFour[i].GetComponent<DisplayPickupMonster>().ReloadFaceWithLockableFeature();
				}
			}

			int[] IdPlayerMonsterStarFive = Dictionary.MonsterDict.GetStarFiveMonster(true);
			for(int i=0;i<displaysStarFive.Length;i++){
				if ( i >= IdPlayerMonsterStarFive.Length ){
					displaysStarFive[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
					displaysStarFive[i].GetComponent<DisplayPickupMonster>().RefreshAll();
				}else{
					int typeMonster = IdPlayerMonsterStarFive[i];
					displaysStarFive[i].GetComponent<DisplayPickupMonster>().monsterType = typeMonster;
					displaysStarFive[i].GetComponent<DisplayPickupMonster>().RefreshAll();
					displaysStarFive[i].GetComponent<DisplayPickupMonster>().ReloadFaceWithLockableFeature();
				}
			}
			
			int[] IdPlayerMonsterStarSix = Dictionary.MonsterDict.GetStarSixMonster(true);
			for(int i=0;i<displaysStarSix.Length;i++){
				if ( i >= IdPlayerMonsterStarSix.Length ){
					displaysStarSix[i].GetComponent<DisplayPickupMonster>().monsterType = 0;
					displaysStarSix[i].GetComponent<DisplayPickupMonster>().RefreshAll();
				}else{
					int typeMonster = IdPlayerMonsterStarSix[i];
					displaysStarSix[i].GetComponent<DisplayPickupMonster>().monsterType = typeMonster;
					displaysStarSix[i].GetComponent<DisplayPickupMonster>().RefreshAll();
					displaysStarSix[i].GetComponent<DisplayPickupMonster>().ReloadFaceWithLockableFeature();
				}
			}
		}

		// Closes the overlay opened in Show, even when the fill block was skipped.
		MainScreen.Instance.CloseLoading();
	}

	public void teamButtonListener(){
		SFXObject.Instance.PlaySoundButton();
		MainScreen.Instance.GoToEditTeam();
	}

	/// <summary>
	/// num is 1-based, so button 1 shows arrMonster[0]. num must lie between 1 and the list length,
	/// otherwise the array index throws.
	/// </summary>
	public void ShowDisplayMonsterStar1(int num){
		SFXObject.Instance.PlaySoundButton();
		int[] arrMonster = Dictionary.MonsterDict.GetStarOneMonster(true);
		int idMonster = arrMonster[num-1];
		MainScreen.Instance.ShowMonsterStatusOnlyScreen(idMonster);
	}

	/// <summary>
	/// Same lookup as ShowDisplayMonsterStar1, against the two-star list.
	/// </summary>
	public void ShowDisplayMonsterStar2(int num){
		SFXObject.Instance.PlaySoundButton();
		int[] arrMonster = Dictionary.MonsterDict.GetStarTwoMonster(true);
		int idMonster = arrMonster[num-1];
		MainScreen.Instance.ShowMonsterStatusOnlyScreen(idMonster);
	}

	/// <summary>
	/// Same lookup against the three-star list.
	/// </summary>
	public void ShowDisplayMonsterStar3(int num){
		SFXObject.Instance.PlaySoundButton();
		int[] arrMonster = Dictionary.MonsterDict.GetStarThreeMonster(true);
		int idMonster = arrMonster[num-1];
		MainScreen.Instance.ShowMonsterStatusOnlyScreen(idMonster);
	}

	/// <summary>
	/// Same lookup against the four-star list.
	/// </summary>
	public void ShowDisplayMonsterStar4(int num){
		SFXObject.Instance.PlaySoundButton();
		int[] arrMonster = Dictionary.MonsterDict.GetStarFourMonster(true);
		int idMonster = arrMonster[num-1];
		MainScreen.Instance.ShowMonsterStatusOnlyScreen(idMonster);
	}

	/// <summary>
	/// Same lookup against the five-star list.
	/// </summary>
	public void ShowDisplayMonsterStar5(int num){
		SFXObject.Instance.PlaySoundButton();
		int[] arrMonster = Dictionary.MonsterDict.GetStarFiveMonster(true);
		int idMonster = arrMonster[num-1];
		MainScreen.Instance.ShowMonsterStatusOnlyScreen(idMonster);
	}

	/// <summary>
	/// Same lookup against the six-star list.
	/// </summary>
	public void ShowDisplayMonsterStar6(int num){
		SFXObject.Instance.PlaySoundButton();
		int[] arrMonster = Dictionary.MonsterDict.GetStarSixMonster(true);
		int idMonster = arrMonster[num-1];
		MainScreen.Instance.ShowMonsterStatusOnlyScreen(idMonster);
	}
}
