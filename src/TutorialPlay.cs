/*
 * Steps through the tutorial's fixed script: ProgressTutorial advances step, shows texts[step-1]
 * and sets the battle state. Other code asks IsWaitingFor or AllowsBoard whether an action may
 * happen, and calls ProgressTutorial once it has. Tap steps advance from NextButtonListener, and
 * after the fifteenth step the panel hides and the battle resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

// Vala's steps through the tutorial battle (GameAreaTutorial). While a step shows, the battle waits (stateMacine "tutorial <step>");
// a step goes on with a tap, a match on the board, a summon or a spell (step 14, BattlePlay.spellMagic).
public class TutorialPlay : MonoBehaviour
{
	public const int TAP = 0, MATCH = 1, SUMMON = 2, SPELL = 3;

	public GameObject valaPanel;
	public Text valaText;

	/// <summary>
	/// 1-based: 0 before the first step, and the step shown is texts[step - 1].
	/// </summary>
	protected int step;

	protected static string[] texts = {
		"Hi! I am Vala. I will guide you through your first battle.",
		"On the left is your totem. Keep it alive!",
		"On the right is the enemy totem. Destroy it to win.",
		"Below is the soul board. Blocks lined up by colour turn into souls.",
		"Tap a block, then tap its neighbour to swap them. Line up three of the same colour!",
		"Great! The souls flew to your monsters.",
		"Match some more blocks.",
		"Each monster needs souls of its colours to be summoned.",
		"Gather the souls your monster needs and summon it!",
		"Your monster walks and fights by itself.",
		"With Auto Summon on, monsters come as soon as their souls are ready.",
		"Four blocks in a line make a spell block.",
		"Here is a spell block for you.",
		"Tap the spell block to cast it on the enemies!",
		"Well done! Now destroy the enemy totem!",
	};
	/// <summary>
	/// One entry per text, in the same order: waits[i] is what ends step i + 1, so both arrays must
	/// stay the same length.
	/// </summary>
	protected static int[] waits = { TAP, TAP, TAP, TAP, MATCH, TAP, MATCH, TAP, SUMMON, TAP, TAP, TAP, TAP, SPELL, TAP };

	private static TutorialPlay instance = null;
	public static TutorialPlay Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	void Start()
	{
		if (step == 0)
			valaPanel.SetActive(false);
	}

	public void ProgressTutorial()
	{
		step++;
		// Step 16 passes the 15 texts and ends the tutorial.
		if (step > texts.Length) {
			valaPanel.SetActive(false);
			MainBoardData.stateMacine = "playing";
			App.GetInstance().battle.EnableButton(true);
			App.GetInstance().battle.SkipWaiting();
			return;
		}
		MainBoardData.stateMacine = "tutorial " + step;
		valaPanel.SetActive(true);
		valaText.text = texts[step - 1];
		// A summon step re-enables the battle buttons; a spell step also places a spell block on
		// the board.
		if (waits[step - 1] == SUMMON)
			App.GetInstance().battle.EnableButton(true);
		if (waits[step - 1] == SPELL)
			App.GetInstance().puzzle.CreateSpellBlock(14);
	}

	public bool IsWaitingFor(int action)
	{
		// Also requires the state string to still name this step, so once stateMacine changes (for
		// example on a pause) no action counts. At step 5 it needs "tutorial 5" and a MATCH.
		return step > 0 && step <= texts.Length && waits[step - 1] == action && MainBoardData.stateMacine == "tutorial " + step;
	}

	public bool AllowsBoard()
	{
		return IsWaitingFor(MATCH) || IsWaitingFor(SUMMON) || IsWaitingFor(SPELL);
	}

	public void NextButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		if (IsWaitingFor(TAP))
			ProgressTutorial();
	}
}
