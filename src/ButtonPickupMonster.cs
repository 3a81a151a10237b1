/*
 * One inventory slot's button. RefreshAll reads the slot from the PlayerData arrays to set its
 * face, name, stars, level and marks. A tap on an enabled button forwards the slot index to
 * MonsterUpgradeScreen or EditTeamScreen, chosen by functionNumber.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPickupMonster : MonoBehaviour {

	// 1: fusion material (MonsterUpgradeScreen), 2: team member (EditTeamScreen)
	public int numberIndexMonster;
	public int functionNumber;
	public bool isEnabled = true;

	public Image faceImage;
	public Text nameText;
	public Text levelText;
	public GameObject[] stars;
	public GameObject newMark;
	public GameObject teamMark;
	public GameObject checkMark;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(ButtonListener);
	}

	public void RefreshAll()
	{
		// A type of 0 or less is an empty slot: the level text is blank and every mark is hidden.
		int monsterType = PlayerData.inventory[numberIndexMonster];
		bool hasMonster = monsterType > 0;

		DisplayPickupMonster.ShowMonster(monsterType, faceImage, nameText, stars);
		levelText.text = hasMonster ? "Lv." + PlayerData.lv_inventory[numberIndexMonster] : string.Empty;
		newMark.SetActive(hasMonster && PlayerData.isnew_inventory[numberIndexMonster]);
		teamMark.SetActive(hasMonster && PlayerData.CheckPlayerHasMonsterInTeam(numberIndexMonster));
		// The fusion check mark shows only in material-picking mode (functionNumber 1), when
		// isInFusion reports the slot.
		checkMark.SetActive(hasMonster && functionNumber == 1 && PlayerData.isInFusion(numberIndexMonster) > 0);
		// A disabled slot is still refreshed but drawn gray, and ButtonListener ignores its taps.
		faceImage.color = isEnabled ? Color.white : Color.gray;
	}

	public void ButtonListener()
	{
		if (!isEnabled) return;

		if (functionNumber == 1)
		{
			MonsterUpgradeScreen.Instance.ClickMaterial(numberIndexMonster);
		}
		else if (functionNumber == 2)
		{
			EditTeamScreen.Instance.MonsterButtonListener(numberIndexMonster);
		}
	}
}
