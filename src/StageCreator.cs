/*
 * Sets up a battle scene before play, for either a normal stage or PvP. InitStage checks
 * StageData.isPvP and fills either BattlePlay or BattlePlayPvP with the player's summon roster,
 * the enemy monster prefabs, and both totems' position, HP and damage. SetStageStats then runs
 * after either path; it always works on BattlePlay.Instance and ends by calling its Init. Monster
 * prefabs are loaded through CacheObject from "Monsters/" plus the name looked up in MonsterDict.
 * Each team slot configures the matching summonButtons entry from its prefab.
 */
using System.Collections.Generic;




using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

using Monster;

using Common;


public class StageCreator : MonoBehaviour {

	/// <summary>
	/// Indexed by team slot, so it needs at least PlayerData.totalPlayerMonster entries for the
	/// per-slot button setup to stay in range.
	/// </summary>
	public ButtonSummon[] summonButtons;
	/// <summary>
	/// Both rosters are filled before SetStageStats, because it finishes with BattlePlay.Init.
	/// </summary>
	public void InitStage(){
		if( StageData.isPvP ){
			SetPlayerPvPStats();
			SetEnemyPvPStats();
		}else{
			SetPlayerStats();
			SetEnemyStats();
		}
		SetStageStats();
	}

	private static StageCreator instance = null;
	
	public static StageCreator Instance{
		get	{
			return instance;
		}
	}

	/// <summary>
	/// A second StageCreator destroys its own GameObject, so Instance keeps pointing at the first
	/// one. Instance is null until some Awake has run.
	/// </summary>
	private void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
		} else {
			instance = this;
		}
	}

	protected void SetStageStats(){
		BattlePlay.Instance.modeGame = StageData.currentChosenMode;

		Dictionary.StageEntry stageentry = Utils.GetStageEntry ();
			
		BattlePlay.Instance.typeStage = stageentry.typeStage;
		BattlePlay.Instance.enemyType = stageentry.typeEnemy;
		BattlePlay.Instance.enemyDamage= stageentry.damageEnemy;
		BattlePlay.Instance.SetStageFromCreator();

		// Only mode 3 gets a time limit here. The per-level table is indexed by currentChosenLevel
		// - 1, so level 1 reads element 0. Halloween stages use their own table.
		if (StageData.currentChosenMode == 3) {
			if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
				BattleScreen.Instance.SetTimerLimit (
					Dictionary.StageDict
					.halloweenStagesTimeMaximum [StageData.currentChosenLevel - 1]);

			} else {
				BattleScreen.Instance.SetTimerLimit (
					Dictionary.StageDict.stagesTimeMaximum [StageData.currentChosenLevel - 1]);
			}
		}
			
		// Init runs last, after the stage type, enemy settings and SetStageFromCreator have been
		// applied.
		BattlePlay.Instance.Init ();
	}
	
	private void SetPlayerStats(){
		BattlePlay instance = BattlePlay.Instance;
		PlayerData.RefreshStat();
		// The arrays are sized to the whole team. Empty slots leave their playermonsters,
		// playerButtons and monsterSounds entries null, because SetButton returns early for them.
		int varTotal = PlayerData.totalPlayerMonster;
		instance.monsterSounds = new AudioClip[varTotal];
		instance.playermonsters = new GameObject[varTotal];
		instance.playerButtons = new GameObject[varTotal];

		for(int i=0; i < PlayerData.totalPlayerMonster;i++){
			// A team entry of 0 or less counts as an empty slot and is passed to SetButton as the
			// "none" sentinel.
			if(PlayerData.playerTeam[i] > 0){
				string pathname = Dictionary.MonsterDict.MonsterName[PlayerData.playerTeam[i]];
				SetButton(pathname,i);

			}else{
				SetButton("none",i);
			}
		}

		Dictionary.StageEntry stageentry = Utils.GetStageEntry ();
			
		// The two totems sit half of TotemFar on either side of LandPos. For example, LandPos 10
		// and TotemFar 20 put the player totem at x 0 and the enemy totem at x 20. The heights are
		// fixed: 8.3 for the player, 8.5 for the enemy.
		instance.shamanPlayer.transform.localPosition = new Vector3(stageentry.LandPos-stageentry.TotemFar/2f,8.3f,0);
		instance.shamanPlayer.GetComponent<Monsters>().SetHpPureDirectly( PlayerData.stat_hp );
		instance.shamanPlayer.GetComponent<Monsters>().damage = PlayerData.stat_damage;
	}

	private void SetPlayerPvPStats(){
		BattlePlayPvP instPvP = BattlePlayPvP.mPvPInstance;
		PlayerData.RefreshStat();
		int varTotal = PlayerData.totalPlayerMonster;
		instPvP.monsterSounds = new AudioClip[varTotal];
		instPvP.playermonsters = new GameObject[varTotal];
		instPvP.playerButtons = new GameObject[varTotal];
		
		for(int i=0; i < PlayerData.totalPlayerMonster;i++){
			if(PlayerData.playerTeam[i] > 0){
				string pathname = Dictionary.MonsterDict.MonsterName[PlayerData.playerTeam[i]];
				SetPvPButton(pathname,i);
				
			}else{
				SetPvPButton("none",i);
			}
		}

		// In PvP the totems are placed StagePos minus and plus the full TotemPos, with no halving.
		instPvP.shamanPlayer.transform.localPosition = new Vector3(PvPStageData.StagePos - PvPStageData.TotemPos,8.3f,0);
		instPvP.shamanPlayer.GetComponent<Monsters>().SetHpPureDirectly( PlayerData.stat_hp );
		instPvP.shamanPlayer.GetComponent<Monsters>().damage = PlayerData.stat_damage;
		
	}

	
	private void SetEnemyStats(){
		BattlePlay instance = BattlePlay.Instance;
		Dictionary.StageEntry stageentry = Utils.GetStageEntry ();

		// One prefab is loaded per entry, so stageentry.Monsters needs at least TotalMonsterType
		// ids.
		int varTotal = stageentry.TotalMonsterType;
		instance.enemyCall = stageentry.EnemyPattern;
		instance.monsterList = new GameObject[varTotal];

		for(int i=0;i < varTotal; i++){
			int monsterID = stageentry.Monsters[i];

			string pathname = Dictionary.MonsterDict.MonsterName[monsterID];
			GameObject monster = CacheObject.Instance.GetResourcesLoad("Monsters/" + pathname);
			instance.monsterList[i] = monster;
			Utils.Log("Level for Halloweeen " + i + " " + pathname);
		}
			
		instance.shamanEnemy.transform.localPosition = new Vector3(stageentry.LandPos + stageentry.TotemFar/2f,8.5f,0);
		instance.shamanEnemy.GetComponent<Monsters>().SetHpPureDirectly( stageentry.TotemLife );
		instance.shamanEnemy.GetComponent<Monsters>().damage = stageentry.damageEnemy;

	}

	private void SetEnemyPvPStats(){
		BattlePlayPvP pInstance = BattlePlayPvP.mPvPInstance;
		// The enemy roster comes from PvPStageData rather than a stage entry. Totem HP and damage
		// are set separately just below.
		int varTotal = PvPStageData.pTotalMonsterType;
		pInstance.monsterList = new GameObject[varTotal];
		
		for(int i=0;i < varTotal; i++){
			int monsterID = PvPStageData.pMonsters[i];
			string pathname = Dictionary.MonsterDict.MonsterName[monsterID];
			GameObject monster = CacheObject.Instance.GetResourcesLoad("Monsters/" + pathname);
			pInstance.monsterList[i] = monster;
		}
		
		pInstance.shamanEnemy.transform.localPosition = new Vector3(PvPStageData.StagePos + PvPStageData.TotemPos, 8.5f, 0);
		pInstance.shamanEnemy.GetComponent<Monsters>().SetHpPureDirectly( PvPStageData.pTotemLife );
		pInstance.shamanEnemy.GetComponent<Monsters>().damage = PvPStageData.pTotemDamage;
		
	}

	
	/// <summary>
	/// Copies the prefab's six soul costs, cooldown and star count onto the slot's button. It also
	/// registers the prefab, button and sound clip in BattlePlay under the same slot index.
	/// </summary>
	private void SetButton(string pathname, int buttonNum){

		if( pathname == "none" ){
			summonButtons[buttonNum].GetComponent<ButtonSummon>().SetNoMonster();
			return;
		}

		GameObject monsterObj = CacheObject.Instance.GetResourcesLoad("Monsters/" + pathname);
		
		BattlePlay.Instance.playermonsters[buttonNum] = monsterObj;

		summonButtons[buttonNum].blueSoulUsage = monsterObj.GetComponent<Monsters>().reqBlueSoul;
		summonButtons[buttonNum].greenSoulUsage = monsterObj.GetComponent<Monsters>().reqGreenSoul;
		summonButtons[buttonNum].redSoulUsage = monsterObj.GetComponent<Monsters>().reqRedSoul;
		summonButtons[buttonNum].yellowSoulUsage = monsterObj.GetComponent<Monsters>().reqYellowSoul;
		summonButtons[buttonNum].purpleSoulUsage = monsterObj.GetComponent<Monsters>().reqPurpleSoul;
		summonButtons[buttonNum].whiteSoulUsage = monsterObj.GetComponent<Monsters>().reqWhiteSoul;

		summonButtons[buttonNum].coolDownTime = monsterObj.GetComponent<Monsters>().coolDownTime;
		summonButtons[buttonNum].StarCount(monsterObj.GetComponent<Monsters>().star);
		
		// The level comes through indexMonsterInUse, which maps the team slot to an inventory
		// index into lv_inventory.
		int monsterIndex = PlayerData.indexMonsterInUse[buttonNum];
		int levelInventory = PlayerData.lv_inventory[monsterIndex];
		summonButtons[buttonNum].monsterLevel = levelInventory;
		BattlePlay.Instance.playerButtons[buttonNum] = summonButtons[buttonNum].gameObject;
		BattlePlay.Instance.monsterSounds[buttonNum] = monsterObj.GetComponent<Monsters>().monsterClip;
		
		// The icon is a separate prefab at "Icons/Icon_" plus the monster name; only its
		// SpriteRenderer's sprite is used.
		GameObject faceObj = CacheObject.Instance.GetResourcesLoad("Icons/Icon_" + pathname);
		summonButtons[buttonNum].face.sprite = faceObj.GetComponent<SpriteRenderer>().sprite;
		// InitButton is called only after every field on the button has been assigned.
		summonButtons[buttonNum].InitButton();
		
		
	}
	/// <summary>
	/// Same steps as SetButton, but it writes into BattlePlayPvP and reads the level through
	/// PlayerData.GetLevelMonsterInInventory(buttonNum).
	/// </summary>
	private void SetPvPButton(string pathname, int buttonNum){
		
		if( pathname == "none" ){
			summonButtons[buttonNum].GetComponent<ButtonSummon>().SetNoMonster();
			return;
		}
		
		GameObject monsterObj = CacheObject.Instance.GetResourcesLoad("Monsters/" + pathname);
		
		BattlePlayPvP.mPvPInstance.playermonsters[buttonNum] = monsterObj;
		
		summonButtons[buttonNum].blueSoulUsage = monsterObj.GetComponent<Monsters>().reqBlueSoul;
		summonButtons[buttonNum].greenSoulUsage = monsterObj.GetComponent<Monsters>().reqGreenSoul;
		summonButtons[buttonNum].redSoulUsage = monsterObj.GetComponent<Monsters>().reqRedSoul;
		summonButtons[buttonNum].yellowSoulUsage = monsterObj.GetComponent<Monsters>().reqYellowSoul;
		summonButtons[buttonNum].purpleSoulUsage = monsterObj.GetComponent<Monsters>().reqPurpleSoul;
		summonButtons[buttonNum].whiteSoulUsage = monsterObj.GetComponent<Monsters>().reqWhiteSoul;
		
		summonButtons[buttonNum].coolDownTime = monsterObj.GetComponent<Monsters>().coolDownTime;
		summonButtons[buttonNum].StarCount(monsterObj.GetComponent<Monsters>().star);
		
		int levelInventory = PlayerData.GetLevelMonsterInInventory(buttonNum);
		summonButtons[buttonNum].monsterLevel = levelInventory;
		BattlePlayPvP.mPvPInstance.playerButtons[buttonNum] = summonButtons[buttonNum].gameObject;
		BattlePlayPvP.mPvPInstance.monsterSounds[buttonNum] = monsterObj.GetComponent<Monsters>().monsterClip;
		
		GameObject faceObj = CacheObject.Instance.GetResourcesLoad("Icons/Icon_" + pathname);
		summonButtons[buttonNum].face.sprite = faceObj.GetComponent<SpriteRenderer>().sprite;
		summonButtons[buttonNum].InitButton();
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


}
