/*
 * Fills a window from a monster type with its name text, face sprite and a sound, and on close
 * hides it and has the result screen open its next treasure.
 */
using UnityEngine;
using UnityEngine.UI;

// the result screen's window for a monster the player never had before (BattleScreen.ShowNewMonsterDisplay)
public class UnlockNewMonster : MenuScreen
{
	public Text monsterName;
	public Image face;
	public AudioClip newMonsterSFX;

	public void ShowMe(int momonType)
	{
		string name = Dictionary.MonsterDict.MonsterName[momonType];
		monsterName.text = "New monster: " + name + "!";
		// The face is looked up by the monster's display name, so a renamed monster needs its
		// Faces resource renamed too.
		face.sprite = CacheObject.Instance.GetResourcesLoad("Faces/Face-" + name).GetComponent<SpriteRenderer>().sprite;
		SFXObject.Instance.PlaySoundFX(newMonsterSFX);
	}

	public void CloseButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		Show(false);
		ResultScreen.Instance.OpenNextTreasure();
	}
}
