/*
 * A singleton that plays the dialogue script for a stage's start or end. Each line is
 * "command~face~text". ProgressStoryLine runs a line's command: show and remove commands advance
 * straight to the next line, while speak lines wait for ButtonProgressListener. "E" hands control
 * back to BattleScreen, to start the stage or show the result depending on isForStart. Starting a
 * story sets MainBoardData's state to "story" and locks the puzzle.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Common;

public class StorylineController : MonoBehaviour {

	/// <summary>
	/// These are indices into faces. Indices 0–14 and 17 are drawn as Vala on the left, with a
	/// separate face image; any other index is shown whole on leftPict.
	/// </summary>
	protected const int VALA_SERIOUS_LOOK	= 0;
	protected const int VALA_SERIOUS_GLANCE	= 1;
	protected const int VALA_SERIOUS_SMILE	= 2;
	protected const int VALA_SERIOUS_ORDER	= 3;
	protected const int VALA_SHOCK_LOOK		= 4;
	protected const int VALA_SMILE			= 5;
	protected const int VALA_SAD			= 6;
	protected const int VALA_HOLD_ANGER		= 7;
	protected const int VALA_SMILE_GLANCE	= 8;
	protected const int VALA_COLD_GLANCE	= 9;
	protected const int VALA_CLOSE_EYE		= 10;
	protected const int VALA_FREEZING		= 11;
	protected const int VALA_ANGRY_GLANCE	= 12;
	protected const int VALA_SHOCK_GLANCE	= 13;
	protected const int VALA_SMIRK			= 14;
	protected const int FAIRY				= 15;
	protected const int ENEMY_DEFAULT		= 16;
	protected const int VALA_SERIOUS_ANGRY	= 17;

	public GameObject valaLeft;
	public Image valaFace;
	public GameObject leftPict, leftBubble;
	public GameObject rightPict, rightBubble;
	public Text leftText, rightText;
	public Sprite[] faces;
	public AudioClip soundFX;

	protected Color greyedout = new Color(0.3f, 0.3f, 0.3f, 1f);

	/// <summary>
	/// A left-side x of -1 mirrors the portrait horizontally. The hidden scales shrink the
	/// non-speaking side to 0.9.
	/// </summary>
	protected Vector3 LEFTSHOW = new Vector3(-1f, 1f, 1f);
	protected Vector3 LEFTHIDE = new Vector3(-0.9f, 0.9f, 0.9f);
	protected Vector3 RIGHTSHOW = new Vector3(1f, 1f, 1f);
	protected Vector3 RIGHTHIDE = new Vector3(0.9f, 0.9f, 0.9f);

	protected bool isForStart;
	protected int curLine = 0;
	protected string[] lines;
	private static Dictionary<string, int> qd;

	// Singleton
	static StorylineController instance = null;

	public static StorylineController Instance
	{
		get { return instance; }
	}

	void Awake ()
	{
		// A second instance destroys its whole GameObject, so the first one stays the singleton.
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		} else {
			instance = this;
		} 
	}

	public void SetBeginStory(int stageNum)
	{
		isForStart = true;

		// Only typeBG values 1 and 2 switch the music; any other value leaves the current track
		// playing.
		if (Utils.GetStageEntry().typeBG == 1) {
			BGMMusic.Instance.LoopBGM1 ();
		}
		else if (Utils.GetStageEntry ().typeBG == 2) {
			BGMMusic.Instance.LoopBGM3 ();
		}

		lines = Dictionary.StoryDict.GetStoryLines (stageNum);

		MainBoardData.stateMacine = "story";
		MainBoardData.lockPuzzle = true;

		// Both sides start cleared, so the script must show or speak a side before it appears.
		LeftSideRemoved();
		RightSideRemoved();

		curLine = 0;

		ProgressStoryLine ();
	}

	public void SetEndStory(int stageNum)
	{
		isForStart = false;

		lines = Dictionary.StoryDict.GetEndStoryLines (stageNum);

		MainBoardData.stateMacine = "story";
		MainBoardData.lockPuzzle = true;

		LeftSideRemoved();
		RightSideRemoved();

		curLine = 0;

		ProgressStoryLine ();
	}

	protected void ProgressStoryLine(){

		// Example: "L~5~Hello" splits into "L", "5" and "Hello", which hides the right side and
		// shows Vala face 5 saying "Hello". Only parts[2] is shown, so text after a further '~' is
		// dropped.
		string[] parts = lines[curLine].Split('~');
		switch (parts [0]) {
		// LS, LR, RS and RR advance by recursion without waiting. Since curLine indexes lines
		// directly, a script must reach an L, R or E line before it runs out.
		case "LS":	
			LeftSideShow ();
			curLine++;
			ProgressStoryLine ();		
			break;
		case "L":	
			RightSideHide();
			LeftSideSpeak(int.Parse(parts[1]), parts[2]);
			break;
		case "LR":	
			LeftSideRemoved();
			curLine++;
			ProgressStoryLine ();			
			break;
		case "R":	
			LeftSideHide();
			RightSideSpeak(int.Parse(parts[1]), parts[2]);
			break;

		case "RS":	
			RightSideShow ();	
			curLine++;
			ProgressStoryLine ();		
			break;
		case "RR":	
			RightSideRemoved();
			curLine++;
			ProgressStoryLine ();			
			break;

		case "E":	
			EndStory();				
			break;
		// An unknown command does nothing and waits for the next button press.
		default:	break;
		}

	}

	protected void EndStory()
	{
		// isForStart is set by SetBeginStory and cleared by SetEndStory, which chooses the
		// BattleScreen call here.
		if (isForStart) {
			BattleScreen.Instance.FinishStoryAndStartStage ();
		} else {
			BattleScreen.Instance.FinishStoryAndShowResult ();
		}
	}

	protected void LeftSideSpeak(int face, string text)
	{
		// Vala faces reuse the valaLeft body and swap only valaFace's sprite; other faces replace
		// the whole leftPict image.
		if (face <= VALA_SMIRK || face == VALA_SERIOUS_ANGRY) {
			leftPict.SetActive (false);

			valaLeft.SetActive (true);

			valaLeft.GetComponent<Image> ().color = Color.white;
			valaFace.color = Color.white;
			valaFace.sprite = faces [face];
			valaLeft.transform.localScale = LEFTSHOW;
		} else {
			valaLeft.SetActive (false);

			leftPict.SetActive (true);
			leftPict.GetComponent<Image> ().color = Color.white;
			leftPict.GetComponent<Image> ().sprite = faces [face];
			leftPict.transform.localScale = LEFTSHOW;
		}

		leftBubble.SetActive (true);
		leftText.text = text;
	}

	protected void LeftSideHide()
	{
		leftPict.GetComponent<Image> ().color = greyedout;
		leftPict.transform.localScale = LEFTHIDE;

		valaLeft.GetComponent<Image> ().color = greyedout;
		valaFace.color = greyedout;
		valaLeft.transform.localScale = LEFTHIDE;

		leftBubble.SetActive (false);
	}

	protected void LeftSideRemoved()
	{
		valaLeft.SetActive (false);
		leftPict.SetActive (false);
		leftBubble.SetActive (false);
	}

	protected void LeftSideShow()
	{
		leftPict.SetActive (false);
		valaLeft.SetActive (true);
	}

	/// <summary>
	/// The right side has no separate Vala body, so the face index always selects a full portrait
	/// on rightPict.
	/// </summary>
	protected void RightSideSpeak(int face, string text)
	{
		rightPict.GetComponent<Image> ().color = Color.white;
		rightPict.GetComponent<Image>().sprite = faces[face];
		rightPict.transform.localScale = RIGHTSHOW;

		rightBubble.SetActive (true);
		rightText.text = text;
	}

	protected void RightSideHide()
	{
		rightPict.GetComponent<Image> ().color = greyedout;
		rightPict.transform.localScale = RIGHTHIDE;
		rightBubble.SetActive (false);
	}

	protected void RightSideRemoved()
	{
		rightPict.SetActive (false);
		rightBubble.SetActive (false);
	}

	protected void RightSideShow()
	{
		rightPict.SetActive (true);
	}

	/// <summary>
	/// The current line is skipped first, because a speak line left curLine pointing at itself.
	/// </summary>
	public void ButtonProgressListener()
	{
		curLine++;
		SFXObject.Instance.PlaySoundFX (soundFX);
		ProgressStoryLine ();
	}

	/// <summary>
	/// Skipping ends the story with the same BattleScreen call as an "E" line.
	/// </summary>
	public void SkipEventButtonListener()
	{
		EndStory ();
	}
}
