/*
 * Shows the mission briefing before a battle. Start fills the stage title, objective and field
 * texts from the chosen stage entry, adding a time limit in mode 3. Update slides the panel in,
 * holds it, slides it back out and then calls CloseWindow, which starts the battle through
 * BattleScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using Dictionary;
using UnityEngine.SceneManagement;

public class ScreenMission : MonoBehaviour {

	/// <summary>
	/// The panel slides between y 800 and its resting y of -55.
	/// </summary>
	private Vector2 FIRSTPOS = new Vector2(0,800);
	private Vector2 LASTPOS = new Vector2(0,-55);

	public RectTransform slideObject;
	public Text stageTitle, objectiveText, fieldText, fieldStatusText;

	/// <summary>
	/// Advances at twice real time: half a second sliding in (0 to 1), 1.5 seconds held (1 to 4),
	/// half a second sliding out (4 to 5).
	/// </summary>
	float timer;

    void Start () 
	{
		MainBoardData.stateMacine = "mission";
		
		timer = 0;

		// currentChosenLevel is 1-based, so index - 1 selects the entry.
		StageEntry stageEntry;
		if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
			stageEntry = StageDict.HalloweenStages [StageData.currentChosenLevel - 1];
		} else {
			stageEntry = StageDict.stages [StageData.currentChosenLevel - 1];
		}
		
		string text;
		Scene scene = SceneManager.GetActiveScene ();
		// The tutorial scene replaces the stage description with a fixed title but still uses the
		// stage entry for the objective and field.
		if (scene.name == "GameAreaTutorial") {
			stageTitle.text = "Tutorial";
		} else {
			stageTitle.text = stageEntry.Desc;
		}
		
		text = string.Empty;
		
		// Unknown stage types fall back to the totem objective.
		switch (stageEntry.typeStage) 
		{		
			case 1:
				
				text = "Destroy Enemy Totem.";
				
				break;
			case 2:
				
				text = "Protect The Fairy.\nDefeat The Boss.";
				
				break;
			case 3:
				
				text = "Protect The Fairy.\nDestroy Enemy Totem.";
				
				break;
			case 4:
				
				text = "Survive Enemy Waves.";
				
				break;
			case 5:
				
				text = "Drop All Item Block.\nDefeat Enemy Shaman.";
				
				break;
			case 6:
				
				text = "Protect The Fairy.\nDestroy Enemy Totem.";
				
				break;
			case 7:
				
				text = "Drop All Item Blocks.\nDestroy Enemy Totem.";
				
				break;
			case 8:
				
				text = "Survice Enemy Waves or\nDestroy Enemy Totem.";
				
				break;
			case 9:
				
				text = "Defeat the Enemy Shaman.";
				
				break;
			
			//HARD MODE
			case 10:
				
				text = "Defeat the Enemy Totem.\n[Hazard Mode]";
				
				break;
			case 11:
				
				text = "Drop All Item Blocks.\nDefeat the Enemy Shaman.\n[Hazard Mode]";
				
				break;
			case 12:
			case 23:
			case 24:
				text = "Drop All Item Blocks.\nDefeat the Enemy Shaman.";
				
				break;
			case 13:
			case 14:
			case 15:
			case 16:
				
				text = "Destroy the cage and save the fairies.";

				break;
			case 17:
				text = "Protect The Fairy.\n[Hazard Mode]";
				break;
			case 18:
			case 19:
				text = "Survive Enemy Waves.\n[Hazard Mode]";
				break;
			case 20:
			case 21:
				text = "Destroy the cage and save the fairies.\n[Hazard Mode]";
				break;
			case 22:
				text = "Drop All Item Blocks.\nDefeat the Enemy Shaman.\n[Hazard Mode]";
				break;
			case 25:
			case 26:
				text = "It is Halloween! Survive the spiritual waves and collect the pumpkins!";
				break;
			default :
					text = "Destroy Enemy Totem.";
				break;
		}
		
		// Mode 3 appends the stage's time limit, for example a limit of 90 shows "Time Limit:
		// 90s.".
		if(StageData.currentChosenMode == 3) {
            float timerLimit = 0f;

			if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
				timerLimit = StageDict.halloweenStagesTimeMaximum [StageData.currentChosenLevel - 1];
			} else {
				timerLimit = StageDict.stagesTimeMaximum [StageData.currentChosenLevel - 1];
			}
			
			text += "\nTime Limit: " + timerLimit + "s.";
		}
		objectiveText.text = text;

		// An unknown background type leaves both field texts as they were.
		switch (stageEntry.typeBG) {
		case 1:
			fieldText.text = "Jungle Field";	
			fieldStatusText.text = Common.Utils.GetFieldStatusText(stageEntry.typeBG);
			break;
		case 2:
			fieldText.text = "Snow Field";
			fieldStatusText.text = Common.Utils.GetFieldStatusText(stageEntry.typeBG);
			break;
		case 3:
			fieldText.text = "Lava Field";
			fieldStatusText.text = Common.Utils.GetFieldStatusText(stageEntry.typeBG);
			break;
		case 4:
			fieldText.text = "Desert Field";
			fieldStatusText.text = Common.Utils.GetFieldStatusText(stageEntry.typeBG);
			break;
		case 5:
			fieldText.text = "Temple Field";
			fieldStatusText.text = Common.Utils.GetFieldStatusText(stageEntry.typeBG);
			break;
		case 6:
			fieldText.text = "Halloween Time\t";
			fieldStatusText.text = Common.Utils.GetFieldStatusText(stageEntry.typeBG);
			break;
		default:
				break;
		}
	}

	void Update()
	{
		timer += Time.deltaTime * 2;

		if (timer < 1) {
			slideObject.anchoredPosition = Vector2.Lerp (FIRSTPOS, LASTPOS, timer);
		} else if (timer >= 1 && timer < 4) {

		} else if (timer > 4) {
			// Reverses the slide over the last half second; CloseWindow runs once the out slide
			// completes.
			slideObject.anchoredPosition = Vector2.Lerp (LASTPOS, FIRSTPOS, timer - 4);

			if ((timer - 4) >= 1) {
				CloseWindow ();
			}
		}
	}

	/// <summary>
	/// Hides the briefing and starts the battle.
	/// </summary>
	public void CloseWindow()
	{
		this.gameObject.SetActive (false);
		
		BattleScreen.Instance.StartTheBattle();
	}
}
