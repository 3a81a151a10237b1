using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Common;

// a treasure box of the result screen: opened, it gives one of the stage's bonus monsters
// (TreasureNumber -2: the Halloween clear bonus, the stage's last bonus monster; -1: the pumpkins collected)
public class ButtonTreasureBox : MonoBehaviour
{
	public int TreasureNumber;
	public Image face;
	public Text nameText;
	public Sprite pumpkinSprite;
	public AudioClip openSFX;

	protected static List<int> gotThisTime = new List<int>(); // what the boxes of this result screen gave

	public void ChangeToPumpkin()
	{
		face.sprite = pumpkinSprite;
		nameText.text = "x" + StageData.collectedPumpkin;
	}

	public void OpenBox()
	{
		int momonType = PickMonster();
		string name = Dictionary.MonsterDict.MonsterName[momonType];
		face.sprite = CacheObject.Instance.GetResourcesLoad("Faces/Face-" + name).GetComponent<SpriteRenderer>().sprite;
		nameText.text = name;
		SFXObject.Instance.PlaySoundFX(openSFX);

		if (TreasureNumber <= 0)
			gotThisTime.Clear();
		bool isNew = !PlayerData.has_monster_already[momonType] && !gotThisTime.Contains(momonType);
		gotThisTime.Add(momonType);
		ResultScreen.Instance.addTreasureOpened(momonType);
		if (isNew) {
			BattleScreen.Instance.ShowNewMonsterDisplay(momonType);
		} else {
			ResultScreen.Instance.OpenNextTreasure();
		}
	}

	protected int PickMonster()
	{
		Dictionary.StageEntry stage = SceneManager.GetActiveScene().name == "GameArea2" ? Dictionary.StageDict.pvpStageEntry : Utils.GetStageEntry();
		if (TreasureNumber == -2 && stage.bonusMonster5 > 0)
			return stage.bonusMonster5;
		int[] bonus = { stage.bonusMonster1, stage.bonusMonster2, stage.bonusMonster3, stage.bonusMonster4, stage.bonusMonster5 };
		int total = 0;
		while (total < bonus.Length && bonus[total] > 0)
			total++;
		return bonus[Random.Range(0, Mathf.Max(total, 1))];
	}
}
