/*
 * Shows a level-up popup whose single instance fills its texts with the new level and stat totals
 * plus gains over a baseline derived from the previous level, spins a lighting object every frame,
 * and on OK hides itself and runs the battle action picked by a stored code.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : PopupScreen
{
	public Text levelUpText;
	public Text heartTotalText;
	public Text heartAdditionText;
	public Text wandTotalText;
	public Text wandAdditionText;

	public GameObject lighting;

	protected int buttonFunc;

	private static LevelUpPopup instance = null;

	public static LevelUpPopup Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		// A second copy destroys its own GameObject so Instance keeps the first.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			instance = this;
		}
	}

	void Update()
	{
		RotateLighting();
	}

	public void SetNewStats(int prevLevel, int iButtonFunc)
	{
		float damageGive, damageGiveDefault, hpGive, hpGiveDefault;
		// For prevLevel 3 the baselines are 104 damage and 1400 hp, so hp 1600 shows "+200".
		damageGiveDefault = 100 + (prevLevel - 1) * 2;
		hpGiveDefault = 1000 + (prevLevel - 1) * 200;
		damageGive = PlayerData.stat_damage;
		hpGive = PlayerData.stat_hp;

		buttonFunc = iButtonFunc;

		levelUpText.text = PlayerData.stat_level.ToString();
		heartTotalText.text = hpGive.ToString();
		heartAdditionText.text = "+" + (hpGive - hpGiveDefault).ToString();
		wandTotalText.text = damageGive.ToString();
		wandAdditionText.text = "+" + (damageGive - damageGiveDefault).ToString();
	}

	protected void RotateLighting()
	{
		Vector3 euler = lighting.transform.localEulerAngles;
		// Turns clockwise at 90 degrees per second, whatever the frame rate.
		euler.z -= Time.deltaTime * 90;
		lighting.transform.localEulerAngles = euler;
	}

	public void OkButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();

		Show(false);
		// Any other code only hides the popup.
		switch (buttonFunc)
		{
			case 1:
				BattleScreen.Instance.GoToNextStage();
				break;
			case 2:
				BattleScreen.Instance.GoToMainScreen();
				break;
			case 3:
				BattleScreen.Instance.RetryGame();
				break;
		}
	}
}
