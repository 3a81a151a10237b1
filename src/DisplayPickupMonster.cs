using UnityEngine;
using UnityEngine.UI;

public class DisplayPickupMonster : MonoBehaviour {

	public int monsterType;

	public Image faceImage;
	public Text nameText;
	public GameObject[] stars;

	public void RefreshAll()
	{
		faceImage.color = Color.white;
		ShowMonster(monsterType, faceImage, nameText, stars);
	}

	// a monster type's face, name and stars (none for 0), as the pickup panels show them
	public static void ShowMonster(int monsterType, Image faceImage, Text nameText, GameObject[] stars)
	{
		bool hasMonster = monsterType > 0;
		faceImage.gameObject.SetActive(hasMonster);
		nameText.text = hasMonster ? Dictionary.MonsterDict.MonsterName[monsterType] : string.Empty;

		int star = 0;
		if (hasMonster)
		{
			string name = Dictionary.MonsterDict.MonsterName[monsterType];
			faceImage.sprite = CacheObject.Instance.GetResourcesLoad("Faces/Face-" + name).GetComponent<SpriteRenderer>().sprite;
			star = Common.Utils.GetStarNumberOfMonster(monsterType);
		}
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < star);
		}
	}

	// monster book: a monster the player never had shows as a dark face without its name
	public void ReloadFaceWithLockableFeature()
	{
		if (monsterType <= 0 || PlayerData.has_monster_already[monsterType]) return;

		faceImage.color = Color.black;
		nameText.text = "???";
	}
}
