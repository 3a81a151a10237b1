/*
 * InitButton must run before Update does anything, because it looks up this button's index in
 * StageCreator.summonButtons and uses that index as the team slot. Until then, or after
 * SetNoMonster, summonNumber stays -1 and Update returns at once. Each frame, Update counts down
 * the cool-down only while play is allowed, redraws the soul balls when any soul total changes,
 * sets the button's interactable state from CanSummon, and summons by itself when Auto Summon is
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

// a summon button of the battle (StageCreator.summonButtons): shows the monster's souls still needed, its stars, level and
// cool-down; a press that the souls allow spends them and summons through BattlePlay.createPlayer (by itself with Auto Summon)
public class ButtonSummon : MonoBehaviour
{
	public int blueSoulUsage;
	public int greenSoulUsage;
	public int redSoulUsage;
	public int yellowSoulUsage;
	public int purpleSoulUsage;
	public int whiteSoulUsage;
	public float coolDownTime;
	public int monsterLevel;

	public Image face;
	public Image coolDownBar;
	public Text levelText;
	public GameObject[] stars;
	public MonsterDisplay soulDisplay;

	/// <summary>
	/// -1 means the button has no monster; CanSummon and Update both check it.
	/// </summary>
	protected int summonNumber = -1;
	protected bool isEnabled;
	protected float coolDownLeft;
	protected string monsterName;
	protected string shownSouls;

	public void StarCount(int numStar)
	{
		for (int i = 0; i < stars.Length; i++)
			stars[i].SetActive(i < numStar);
	}

	public void InitButton()
	{
		summonNumber = System.Array.IndexOf(StageCreator.Instance.summonButtons, this);
		monsterName = Dictionary.MonsterDict.MonsterName[PlayerData.playerTeam[summonNumber]];
		face.enabled = true;
		levelText.text = "Lv " + monsterLevel;
		coolDownLeft = 0;
		coolDownBar.fillAmount = 0;

		soulDisplay.blueSoulUsage = blueSoulUsage;
		soulDisplay.greenSoulUsage = greenSoulUsage;
		soulDisplay.redSoulUsage = redSoulUsage;
		soulDisplay.yellowSoulUsage = yellowSoulUsage;
		soulDisplay.purpleSoulUsage = purpleSoulUsage;
		soulDisplay.whiteSoulUsage = whiteSoulUsage;
		// Clearing the cached key forces the next RefreshSouls to redraw even if the soul totals
		// are unchanged.
		shownSouls = null;
	}

	public void SetNoMonster()
	{
		summonNumber = -1;
		face.enabled = false;
		levelText.text = string.Empty;
		StarCount(0);
		GetComponent<Button>().interactable = false;
	}

	public void SetEnable(bool enable)
	{
		isEnabled = enable;
	}

	public bool CanSummon()
	{
		// Each of the six soul totals must cover its cost; a cost of 0 never blocks.
		return summonNumber >= 0 && isEnabled && coolDownLeft <= 0 && CanPlay()
			&& MainBoardData.blueSoul >= blueSoulUsage && MainBoardData.greenSoul >= greenSoulUsage
			&& MainBoardData.redSoul >= redSoulUsage && MainBoardData.yellowSoul >= yellowSoulUsage
			&& MainBoardData.purpleSoul >= purpleSoulUsage && MainBoardData.whiteSoul >= whiteSoulUsage;
	}

	protected bool CanPlay()
	{
		// During the tutorial's summon step, pressing and cool-down work before the state machine
		// reaches "playing".
		return MainBoardData.stateMacine == "playing"
			|| (TutorialPlay.Instance != null && TutorialPlay.Instance.IsWaitingFor(TutorialPlay.SUMMON));
	}

	void Update()
	{
		if (summonNumber < 0)
			return;
		if (coolDownLeft > 0 && CanPlay()) {
			coolDownLeft -= Time.deltaTime;
			// The bar shows the fraction left of the current cool-down: with coolDownTime 4 and
			// Auto Summon on, the divisor is 6, so 3 s left gives 0.5.
			coolDownBar.fillAmount = coolDownLeft / CoolDown();
		}
		RefreshSouls();
		GetComponent<Button>().interactable = CanSummon();
		// With Auto Summon on, this fires on the first frame the cool-down has ended and the souls
		// suffice.
		if (MainBoardData.autoSummon && CanSummon())
			Summon();
	}

	// the soul balls show what is still needed; they change with the souls
	protected void RefreshSouls()
	{
		// The totals are joined as a key such as "3,0,2,0,0,1"; the balls are rebuilt only when
		// the key changes.
		string souls = MainBoardData.blueSoul + "," + MainBoardData.greenSoul + "," + MainBoardData.redSoul + ","
			+ MainBoardData.yellowSoul + "," + MainBoardData.purpleSoul + "," + MainBoardData.whiteSoul;
		if (souls == shownSouls)
			return;
		shownSouls = souls;
		soulDisplay.SetIcon(monsterName);
		soulDisplay.ChangeLayerBalls("UI", 10);
	}

	// "turning off Auto Summon will speed up monsters reload time"
	protected float CoolDown()
	{
		// For example, 4 s becomes 6 s while Auto Summon is on.
		return MainBoardData.autoSummon ? coolDownTime * 1.5f : coolDownTime;
	}

	public void SummonButtonListener()
	{
		if (CanSummon())
			Summon();
	}

	protected void Summon()
	{
		// Both callers check CanSummon first, so no soul total drops below zero here.
		MainBoardData.blueSoul -= blueSoulUsage;
		MainBoardData.greenSoul -= greenSoulUsage;
		MainBoardData.redSoul -= redSoulUsage;
		MainBoardData.yellowSoul -= yellowSoulUsage;
		MainBoardData.purpleSoul -= purpleSoulUsage;
		MainBoardData.whiteSoul -= whiteSoulUsage;
		coolDownLeft = CoolDown();
		coolDownBar.fillAmount = 1;
		App.GetInstance().battle.createPlayer(summonNumber);
		// The tutorial advances only after the summon has actually happened.
		if (TutorialPlay.Instance != null && TutorialPlay.Instance.IsWaitingFor(TutorialPlay.SUMMON))
			TutorialPlay.Instance.ProgressTutorial();
	}
}
