/*
 * Fills a monster row with name, level and stars. EditNL reads a team slot: type from playerTeam,
 * level from lv_inventory at the slot's indexMonsterInUse entry. EditNLForFusion goes through
 * indexMonsterInFusion into inventory and takes stars from the loaded monster prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMonster : MonoBehaviour {
	
	public Text nameMonster;
	public Text levelMonster;
	public GameObject[] starsMonster;
	
	public void EditNL (int indexMonster) {
		int monsterType = PlayerData.playerTeam[indexMonster];
		int inventoryIndex = PlayerData.indexMonsterInUse[indexMonster];
		
		nameMonster.text = Dictionary.MonsterDict.MonsterName[monsterType];
		
		int tStar = Common.Utils.GetStarNumberOfMonster(monsterType);
		int tLevel = PlayerData.lv_inventory[inventoryIndex];
		
		levelMonster.text = ""+tLevel;
		
		// Lights the first tStar objects and hides the rest; 3 stars show indices 0 to 2.
		for (int i=0; i < starsMonster.Length; i++) {
			
			if (i < tStar) {
				starsMonster[i].SetActive(true);
			} else {
				starsMonster[i].SetActive(false);
			}
		}
	}
	
	public void EditNLForFusion (int indexMonster) {
		int inventoryIndex = PlayerData.indexMonsterInFusion[indexMonster];
		int monsterType = PlayerData.inventory[inventoryIndex];
		string nameOfM = Dictionary.MonsterDict.MonsterName[monsterType];
		GameObject monsterPrefab = CacheObject.Instance.GetResourcesLoad("Monsters/"+nameOfM);
		nameMonster.text = Dictionary.MonsterDict.MonsterName[monsterType];
		
		int tStar = monsterPrefab.GetComponent<Monster.Monsters>().star;
		int tLevel = PlayerData.lv_inventory[inventoryIndex];
		
		levelMonster.text = ""+tLevel;
		
		for (int i=0; i < starsMonster.Length; i++) {
			
			if (i < tStar) {
				starsMonster[i].SetActive(true);
			} else {
				starsMonster[i].SetActive(false);
			}
		}
	}
}
