using UnityEngine;
using UnityEngine.UI;

public class PanelMonster : MonoBehaviour {
	
	public Text nameMonster;
	public Text levelMonster;
	public GameObject[] starsMonster;
	
	public void EditNL (int indexMonster) {
		int indexInBack = PlayerData.playerTeam[indexMonster];
		int indexInback = PlayerData.indexMonsterInUse[indexMonster];
		
		nameMonster.text = Dictionary.MonsterDict.MonsterName[indexInBack];
		
		int tStar = Common.Utils.GetStarNumberOfMonster(indexInBack);
		int tLevel = PlayerData.lv_inventory[indexInback];
		
		levelMonster.text = ""+tLevel;
		
		for (int i=0; i < starsMonster.Length; i++) {
			
			if (i < tStar) {
				starsMonster[i].SetActive(true);
			} else {
				starsMonster[i].SetActive(false);
			}
		}
	}
	
	public void EditNLForFusion (int indexMonster) {
		int indexInBack = PlayerData.indexMonsterInFusion[indexMonster];
		int indexInback = PlayerData.inventory[indexInBack];
		string nameOfM = Dictionary.MonsterDict.MonsterName[indexInback];
		GameObject TM = (GameObject) CacheObject.Instance.GetResourcesLoad("Monsters/"+nameOfM);
		nameMonster.text = Dictionary.MonsterDict.MonsterName[indexInback];
		
		int tStar = TM.GetComponent<Monster.Monsters>().star;
		int tLevel = PlayerData.lv_inventory[indexInBack];
		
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
