/*
 * Runs one battle scene as a singleton. Awake keeps the first instance, Start loads the background
 * and calls Init to reset per-battle state, and each frame Update either pans the camera during
 * the "mission" state or drives UpdateBattle. UpdateBattle counts waitingTime down, and at zero
 * MonsterCall reads the next comma-separated token of enemyCall, which spawns an enemy, sets a
 * wave delay or marks the pattern finished. Once it is finished, LastEnemyDeathInArea decides
 * whether certain stage types end in victory. SetStageFromCreator sets up NPCs, boss auto-summon
 * and enemy shaman invincibility by typeStage, and StartBattleCall then enables buttons and
 * summons the first boss. EndGame sets MainBoardData.stateMacine to "ending", and UpdateBattle
 * then waits five seconds before passing the result to the puzzle.
 */
using UnityEngine;
using System.Collections.Generic;
using Dictionary;
using Monster;
using RenleLia;

namespace Common{
	/// <summary>
	/// Reads and writes shared static state in MainBoardData, StageData and PlayerData, so its
	/// behaviour depends on what other scene objects have already set there.
	/// </summary>
	public class BattlePlay : MonoBehaviour {

		/// <summary>
		/// playermonsters and playerButtons are indexed by summon slot. EnableButton skips null
		/// button entries, so gaps in the array are allowed.
		/// </summary>
		public GameObject[] playermonsters, playerButtons;
		/// <summary>
		/// Indexed by the same summon slot as playermonsters; notifSummoner plays the clip for the
		/// slot being summoned.
		/// </summary>
		public AudioClip[] monsterSounds;
		/// <summary>
		/// monsterList is indexed by enemy number minus one, so token "m1" spawns element 0.
		/// gameEffect slots used here: 0 hit, 1 death, 2 fire, 3 blizzard, 4 thunder, 5 poison, 6
		/// black hole, 7 heal, 8 heal particle on each player.
		/// </summary>
		public GameObject[] monsterList, gameEffect;
		/// <summary>
		/// Spawn pattern read by MonsterCall, for example "m1,w12,m2,f": a letter (m, w or f, any
		/// case) followed by a number, with empty tokens skipped.
		/// </summary>
		public string enemyCall;
		/// <summary>
		/// Slots used here: 0 summon, 3 explode, 4 to 9 the six spells in spellMagic order.
		/// </summary>
		public AudioClip[] sounds;
		/// <summary>
		/// While this equals -1, MonsterCall leaves non-empty tokens unprocessed and does not
		/// advance indexEnemy, so spawning halts on that token.
		/// </summary>
		public float timerOrWaveEnd;
		public Camera cameraBattle;
		public GameObject shamanPlayer, shamanEnemy;
		public GameObject pentagram;
		/// <summary>
		/// Set by SetShamanLocation. batasKiri is the camera's left limit and the base of the
		/// player spawn x; batasKanan is the camera's right limit.
		/// </summary>
		protected Vector3 batasKanan, batasKiri;
		/// <summary>
		/// True when the delay just read is at least 10 seconds; the "Incoming Wave" notice shows
		/// once when that delay runs out.
		/// </summary>
		bool inCommingWave = false;
		public GameObject[] notif;
		public GameObject SummonNotif;
		/// <summary>
		/// Serves two purposes: while playing, it counts down to the next MonsterCall; during
		/// "ending", EndGame resets it to 0 and it counts up to 5 before the result is handed over.
		/// </summary>
		protected float waitingTime;
		/// <summary>
		/// Position of the next token in enemyCall. It wraps to 0 past the end, so a pattern
		/// without an "f" token repeats.
		/// </summary>
		protected int indexEnemy;
		protected bool resultPlay;
		/// <summary>
		/// Pool of hit effects reused by callHitImage. It only grows, and entries are reused once
		/// they become inactive.
		/// </summary>
		public List<GameObject>  EffectHIt = new List<GameObject>();
		protected static BattlePlay instance = null;
		public GameObject BGPlace;

		protected bool isAutoSummonBoss;
		/// <summary>
		/// -1 means no boss countdown. BossIsKilled sets a positive value, which UpdateCallBoss
		/// counts down to summon the next boss.
		/// </summary>
		protected float timerSummonBoss = -1;
		public List<GameObject>  DeathEffect = new List<GameObject>();
		/// <summary>
		/// Selects the setup branch in SetStageFromCreator and the win rules in StartBattleCall and
		/// UpdateBattle.
		/// </summary>
		public int typeStage = 1; 
		/// <summary>
		/// With value 1, the spawn countdown runs at 0.6 of real time and the boss respawns after
		/// 15 seconds; any other value uses real time and a 10 second respawn.
		/// </summary>
		public int modeGame = 1;
		/// <summary>
		/// 1 attaches the totem prefab to shamanEnemy, 2 attaches the summoner prefab and applies
		/// enemyDamage; other values attach nothing.
		/// </summary>
		public int enemyType = 1;
		public int enemyDamage = 1;

		protected bool hasShownTicket = false;

		protected float timerMoveCameraAtStart = 0f;
		protected bool noMoreMonster = false;
		/// <summary>
		/// Both start at 1. MonsterCall increments the wave number on each "w" token, and CountWave
		/// gives the total used to end defend-wave stages.
		/// </summary>
		protected int curMonsterWaveNumber=1, curMonsterTotalWave=1;

		/// <summary>
		/// Set by NPCReachedPlayer and reset in Init; read only for typeStage 2 once the pattern is
		/// finished.
		/// </summary>
		protected bool npcSaved = false;
		public static BattlePlay Instance{
			get{ 
				return instance;
			}
		}

		/// <summary>
		/// A second copy of this component destroys its whole GameObject, so only the first
		/// instance handles battle updates.
		/// </summary>
		void Awake(){

			if(instance != null && instance != this)
			{
				Destroy (gameObject);
				return;
			}
			instance = this;
		}

		/// <summary>
		/// The background goes in before Init so the scene is dressed before the camera is placed
		/// and state is reset.
		/// </summary>
		void Start () {
			SetBackground();
			Init();
		}

        protected void SetBackground(){
            // Uses the typeBG of the current stage entry; see the int overload for how each value
            // maps to a prefab.
            SetBackground(Utils.GetStageEntry().typeBG);
        } //SetBackground()
		/// <summary>
		/// Must run before StartBattleCall, since the boss flags and timers set here decide whether
		/// later boss kills schedule another boss. The branches are exclusive; the enemyType block
		/// at the end runs for every stage type.
		/// </summary>
		public virtual void SetStageFromCreator(){
			Utils.Log( "Set Stage From Creator "+typeStage);
			isAutoSummonBoss = false;

			if(typeStage==2){
				
				// 0.5 places the NPC halfway between the two shamans on x; see
				// CountMiddlePositionFairy.
				GameObject fairy = (GameObject)GameObject.Instantiate(Resources.Load("NPC/fairy"));
				fairy.transform.parent = transform;
				fairy.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);
				isAutoSummonBoss = true;
				timerSummonBoss = -1;
				shamanEnemy.SetActive(false);

            }
            else if (typeStage==3)
            {

				GameObject fairy = (GameObject)GameObject.Instantiate(Resources.Load("NPC/fairy"));
				fairy.transform.parent = transform;
				fairy.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.7f),8.7f);
			}
            else if (typeStage == 4)
            {

				// Invincibility is lifted later by ItemDropped once no other item remains.
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				// Levels are 1-based, hence the -1. The total feeds the defend-wave end check in
				// UpdateBattle.
				curMonsterTotalWave = CountWave(StageDict.stages[StageData.currentChosenLevel-1].EnemyPattern);
                
            }else if (typeStage == 5)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				isAutoSummonBoss = true;
				timerSummonBoss = -1;
            }
            else if (typeStage == 6)
            {
				GameObject fairy = (GameObject)GameObject.Instantiate(Resources.Load("NPC/fairy"));
				fairy.transform.parent = transform;
				fairy.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);
            }
            else if (typeStage == 7)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

            }
            else if (typeStage == 8)
            {
				curMonsterTotalWave = CountWave(StageDict.stages[StageData.currentChosenLevel-1].EnemyPattern);
            }
            else if (typeStage == 9)
            {
				isAutoSummonBoss = false;
            } 
            else if (typeStage == 10)
            {
            } else if (typeStage == 11)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				isAutoSummonBoss = true;
				timerSummonBoss = -1;
			} else if (typeStage == 12)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				isAutoSummonBoss = true;
				timerSummonBoss = -1;
            }else if (typeStage == 13)
            {
				// Cages are spawned at 0.5, 0.6 and 0.7 of the distance between the shamans, so
				// stages with several cages spread them to the right.
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent = transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);

			} else if (typeStage == 14)
            {
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent = transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);

				GameObject npcCage2 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage2.transform.parent = transform;
				npcCage2.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.6f),8.7f);

            }
            else if (typeStage == 15)
            {
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent= transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);

				GameObject npcCage2 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage2.transform.parent= transform;
				npcCage2.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.6f),8.7f);

				GameObject npcCage3 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage3.transform.parent= transform;
				npcCage3.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.7f),8.7f);

            }else if (typeStage == 16)
            {
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent = transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);

				GameObject npcCage2 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage2.transform.parent = transform;
				npcCage2.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.6f),8.7f);

				GameObject npcCage3 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage3.transform.parent = transform;
				npcCage3.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.7f),8.7f);


				isAutoSummonBoss = true;
				timerSummonBoss = -1;
            }
            else if (typeStage == 17)
            {
				GameObject fairy = (GameObject)GameObject.Instantiate(Resources.Load("NPC/fairy"));
				fairy.transform.parent = transform;
				fairy.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.7f),8.7f);
            }
            else if (typeStage == 18)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

            }
            else if (typeStage == 19)
            {
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent = transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);
				// These cage types get their HP set directly to 1000 after spawning.
				npcCage.GetComponent<Monsters>().SetHpPureDirectly(1000);
            }
            else if (typeStage == 20)
            {
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent = transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);
				npcCage.GetComponent<Monsters>().SetHpPureDirectly(1000);

				GameObject npcCage2 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage2.transform.parent = transform;
				npcCage2.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.6f),8.7f);
				npcCage2.GetComponent<Monsters>().SetHpPureDirectly(1000);
            }
            else if (typeStage == 21)
            {
				GameObject npcCage = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage.transform.parent = transform;
				npcCage.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.5f),8.7f);
				npcCage.GetComponent<Monsters>().SetHpPureDirectly(1000);

				GameObject npcCage2 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage2.transform.parent = transform;
				npcCage2.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.6f),8.7f);
				npcCage2.GetComponent<Monsters>().SetHpPureDirectly(1000);

				GameObject npcCage3 = (GameObject)GameObject.Instantiate(Resources.Load("NPC/FairyCage"));
				npcCage3.transform.parent = transform;
				npcCage3.transform.localPosition = new Vector3(CountMiddlePositionFairy(0.7f),8.7f);
				npcCage3.GetComponent<Monsters>().SetHpPureDirectly(1000);
            }
            else if (typeStage == 22)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				isAutoSummonBoss = true;
				timerSummonBoss = -1;
            }
            else if (typeStage == 23)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				isAutoSummonBoss = true;
				timerSummonBoss = -1;
            }
            else if (typeStage == 24)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();
            }
            else if (typeStage == 25||typeStage== 26)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = true;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				Utils.Log("Set enemy invincible");

				// Stage types 25 and 26 read the Halloween stage list instead of the main one,
				// with the same 1-based index.
				curMonsterTotalWave = CountWave(Dictionary.StageDict.HalloweenStages[StageData.currentChosenLevel-1].EnemyPattern);

            }

            // Each branch parents the prefab under shamanEnemy and stores it in shamanPrefab,
            // which createEnemy later uses to trigger the "summon" animation.
            if(enemyType==1){
				GameObject shaman = (GameObject)GameObject.Instantiate(Resources.Load("Totem/Totem/totem1"));
				shaman.transform.parent = shamanEnemy.transform;
				shaman.transform.localPosition = new Vector3(0,-0.1f,0);
                shaman.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				shamanEnemy.GetComponent<Monsters>().thisIsHuman=false;
				shamanEnemy.GetComponent<Monsters>().shamanPrefab = shaman;
            }else if(enemyType==2){
				GameObject shaman = (GameObject)GameObject.Instantiate(Resources.Load("Totem/Human/Summoner1"));
				shaman.transform.parent = shamanEnemy.transform;
				shaman.transform.localPosition = new Vector3(0,-0.07f,0);
                // A negative x scale mirrors the summoner prefab; the totem keeps a positive
                // scale.
                shaman.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				shamanEnemy.GetComponent<Monsters>().thisIsHuman=true;
				shamanEnemy.GetComponent<Monsters>().damage=enemyDamage;
				shamanEnemy.GetComponent<Monsters>().shamanPrefab = shaman;
            }
			
		}

		/// <summary>
		/// Buttons are enabled only after the tutorial has ended. The listed types are the
		/// auto-summon stages plus 9; type 9 summons its boss once here and ends the battle when it
		/// dies.
		/// </summary>
		public void StartBattleCall(){
			if (App.GetInstance ().tutorialEnd) {
				EnableButton (true);
			}
			
			if(typeStage==2 || typeStage==5 ||typeStage==9 ||typeStage==11 ||typeStage==12 ||typeStage==16
				||typeStage==22 ||typeStage==23){
				SummonBossMonster();
			}
		}

		/// <summary>
		/// Enemy number 1 is used as the boss, so monsterList[0] is the spawned prefab.
		/// </summary>
		protected void SummonBossMonster(){

			createEnemy(1);

			BattleScreen.Instance.ShowMessageNotif("Boss incoming!");
		}
		/// <summary>
		/// Called once per playing frame. Negative values are idle, and after a summon the timer is
		/// below zero, so it stops ticking until BossIsKilled sets it again.
		/// </summary>
		protected void UpdateCallBoss(){
			if(!isAutoSummonBoss)return;

			if(timerSummonBoss >= 0 ){
				timerSummonBoss-= Time.deltaTime;

				if(timerSummonBoss <= 0){
					SummonBossMonster();
				}
			}
		}
		
		/// <summary>
		/// The stage-9 check reads typeStage from the stage entry, not from the field. A boss kill
		/// there ends the battle as a win, and the code after it still runs.
		/// </summary>
		public void BossIsKilled(){
			if (Utils.GetStageEntry ().typeStage == 9) { //boss battle
				MainBoardData.stateMacine = "ending";
				EndGame(true);
			}

			if(!isAutoSummonBoss)return;
			// Example: with modeGame 1, the next boss appears 15 seconds after this call.
			if (modeGame == 1) {
				timerSummonBoss = 15;
			}else{
				timerSummonBoss = 10;
			}

		}


		/// <summary>
		/// Interpolates on x between the two shamans. Example: player at 0 and enemy at 20 with a
		/// multiplier of 0.7 gives 0 + 20 * 0.7 = 14.
		/// </summary>
		protected float CountMiddlePositionFairy(float multiplier){
			float posLeft = shamanPlayer.transform.localPosition.x ;
			float posRight = shamanEnemy.transform.localPosition.x ;
			float resultX = (posRight - posLeft) * multiplier ;

			return posLeft + resultX ;
		}

		/// <summary>
		/// Returns true only when the ads helper exists and is ready and no ticket has been given
		/// in this battle.
		/// </summary>
		public bool CanGetTicket(){
			if (AdsHelper.Instance == null)return false;
			return AdsHelper.IsReady() && !hasShownTicket;
		}
		public void GiveTicketToPlayer(){
			hasShownTicket = true;
		}

		/// <summary>
		/// Resets the state that the Update loop reads. Init is virtual, and a subclass override
		/// replaces these steps unless it calls base.
		/// </summary>
		public virtual void Init () {
			App.GetInstance().battle = this;

			EnableButton(false);

			hasShownTicket = false;

			// Delays the first MonsterCall by 5 seconds of countdown, which is about 8.3 real
			// seconds when modeGame is 1 because of the 0.6 rate. A 5 second delay is below the 10
			// second wave threshold, so no notice is shown.
			waitingTime = 5;
			inCommingWave=waveCheck(waitingTime);

			noMoreMonster = false;

			// The pumpkin count in StageData is shared static state, so it is reset at the start
			// of each battle.
			StageData.collectedPumpkin = 0;

			SetShamanLocation();
			refreshSoulText();
			CreateStageType();
			npcSaved = false;
		}

        /// <summary>
        /// Removes only the first child of BGPlace before adding the new one. Unity destroys it at
        /// the end of the frame, so both exist briefly.
        /// </summary>
        public void SetBackground(int bgType){
            if (BGPlace.transform.childCount > 0)
            {
                GameObject.Destroy(BGPlace.transform.GetChild(0).gameObject);
            }

            GameObject background;
            switch (bgType)
            {
                // Values 0, 1 and any unlisted value all load the jungle background.
                case 0:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Jungle_BG")) as GameObject;
                        break;
                    }
                case 1:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Jungle_BG")) as GameObject;
                        break;
                    }
                case 2:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Arctic_BG")) as GameObject;
                        break;
                    }
                case 3:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Lava_BG")) as GameObject;
                        break;
                    }
                case 4:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Desert_BG")) as GameObject;
                        break;
                    }
                case 5:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Temple_BG")) as GameObject;
                        break;
                    }
                case 6:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Halloween_BG")) as GameObject;
                        break;
                    }
                default:
                    {
                        background = GameObject.Instantiate(Resources.Load("Backgrounds/Jungle_BG")) as GameObject;
                        break;
                    }
            }

            background.transform.parent = BGPlace.transform;
            background.transform.localPosition = new Vector3(0f, 0f);
        }
			

		/// <summary>
		/// The player limit is shifted right by 2.3 and the enemy limit left by 0.7, both at a
		/// fixed y of 8.6. The camera starts 0.2 left of the player limit.
		/// </summary>
		protected void SetShamanLocation () {
			batasKiri = Utils.shamanPlayerLocation();
			batasKiri.x += 2.3f;
			batasKiri.y = 8.6f;
			
			batasKanan = Utils.shamanEnemyLocation();
			batasKanan.x-= 0.7f;
			batasKanan.y = 8.6f;

			Vector2 startCameraPos = batasKiri;
			startCameraPos.x -= 0.2f;
			cameraBattle.transform.localPosition = startCameraPos;
		}
		/// <summary>
		/// The timer advances at twice real time, so the pan takes 1.5 seconds, holds for 1 second
		/// and then snaps back. Example: after 0.75 seconds the timer is 1.5 and the camera is
		/// halfway between the limits.
		/// </summary>
		protected void MoveCameraAtStart(){
            if (MainBoardData.stateMacine != "mission")
                return;

            timerMoveCameraAtStart += Time.deltaTime*2;

			if(timerMoveCameraAtStart<3){
				
				Vector2 movedCameraPos = Vector2.Lerp(batasKiri, batasKanan, timerMoveCameraAtStart/ 3);
				movedCameraPos.x -= 0.2f;
				cameraBattle.transform.localPosition = movedCameraPos;
			}else if(timerMoveCameraAtStart>=3 && timerMoveCameraAtStart < 5){
				//wait 2 sec
			}else{
				Vector2 startCameraPos = batasKiri;
				startCameraPos.x -= 0.2f;
				cameraBattle.transform.localPosition = startCameraPos;
			}
		}

		// Update is called once per frame
        void Update () {
			// No battle logic runs during the "mission" state, so spawn countdowns and camera
			// following wait until that state ends.
			if(MainBoardData.stateMacine == "mission"){
				MoveCameraAtStart();
			}else{

				UpdateBattle();
			}
		}

        /// <summary>
        /// The state string controls everything: "paused" freezes it, "ending" runs the result
        /// delay, and any state other than "playing" does nothing.
        /// </summary>
        protected virtual void UpdateBattle()
        {
            if (MainBoardData.stateMacine == "paused")
                return;

            if (MainBoardData.stateMacine == "ending")
            {
                // EndGame sets waitingTime to 0. puzzle.endGame fires on the frame it reaches 5,
                // and once the value passes 5 the early return stops further calls.
                if (waitingTime > 5)
                    return;
                waitingTime += Time.deltaTime;
                if (waitingTime >= 5)
                {
                    App.GetInstance().puzzle.endGame(resultPlay);
                    DamageSpawn.ClearBuffer();
                    this.EnableButton(false);
                }
                return;
            }
            else if (MainBoardData.stateMacine != "playing")
            {
                return;
            }

            // Spawn delays in the pattern are in countdown units. With modeGame 1, a "w10" token
            // takes about 16.7 real seconds.
            if (modeGame == 1)
            {
                waitingTime -= Time.deltaTime * 0.6f;
            }
            else
            {
                waitingTime -= Time.deltaTime;
            }
            
            UpdateCallBoss();

            // The notice check comes before MonsterCall, because MonsterCall may replace
            // inCommingWave with the flag for the next delay.
            if (!noMoreMonster){
				
				if(waitingTime<=0f){

					if(inCommingWave)
					{
						BattleScreen.Instance.ShowMessageNotif("Incoming Wave");
						inCommingWave = false;
					}

					MonsterCall();
				}
			}else{
				// Win checks run only after an "f" token and once the field is clear; other stage
				// types need EndGame to be called from elsewhere.
				if(LastEnemyDeathInArea()){

                    if (typeStage == 2 && npcSaved) { //save npc battle
                        MainBoardData.stateMacine = "ending";
                        EndGame(true);
                    }

					// Defend-wave stages win only if the "w" tokens read reach the total counted
					// at setup.
					if(typeStage==4 ||typeStage==25 ||typeStage==26){ //defend wave (end game at wave end)
						if (curMonsterWaveNumber >= curMonsterTotalWave) {
							MainBoardData.stateMacine = "ending";
							EndGame(true);
						}
					}
				}
			}
			


			// A manual camera override lasts until battleCameraActiveElapse runs out; after that,
			// automatic following resumes.
			if (!MainBoardData.manualBattleCamera) {

				cameraMovement();
			} else {
				MainBoardData.battleCameraActiveElapse -= Time.deltaTime;
				if (MainBoardData.battleCameraActiveElapse <= 0) {
					MainBoardData.manualBattleCamera = false;
				}
			}
		}
		
		
		/// <summary>
		/// momonID is a counter shared by players, allies and enemies. The value after the
		/// increment names the object and sets its draw order and lane.
		/// </summary>
		public virtual void createPlayer(int SummonNumber)
        {
			StageData.momonID++;
			InstantiatePlayer(SummonNumber, StageData.momonID);

            if(shamanPlayer.GetComponent<Monsters>().thisIsHuman == true){
				shamanPlayer.GetComponentInChildren<Animator>().SetTrigger("summon");
            }
        }

		/// <summary>
		/// The inventory level is passed to UpdateStats minus one, so a level 1 monster gets stats
		/// index 0.
		/// </summary>
		protected virtual void InstantiatePlayer(int SummonNumber, int id){

            int levelofthis = PlayerData.GetLevelMonsterInInventory(SummonNumber);


			GameObject monster = (GameObject)Instantiate(playermonsters[SummonNumber],new Vector3(0, 0, 0), Quaternion.identity);

			notifSummoner(SummonNumber);

			monster.transform.name = "Monster_"+id;
			monster.transform.parent = transform;

			// Multiplying by 10 leaves room between monsters for sorting layers. Example: id 3
			// gives order 30.
			monster.GetComponent<Monsters>().ChangeLayerOrders(id*10);
			monster.GetComponent<Monsters>().UpdateStats(levelofthis-1);

			// Spawns 1 unit left of batasKiri and uses world coordinates, unlike enemies, which
			// use localPosition.
			float locationXmax =batasKiri.x - 1.0f;

			float pos = GetPosition(id);
			monster.transform.position = new Vector3(locationXmax ,pos,0);

			SFXObject.Instance.PlaySoundFX(sounds[0]);
			
			// The pentagram is a child of the monster, offset by the lane y minus 8.9 in local
			// space.
			GameObject p = Instantiate<GameObject>(pentagram);
			p.transform.parent = monster.transform;
			p.transform.localPosition = new Vector3(0,pos-8.9f,0);
		}


		/// <summary>
		/// Spawns the current friend's monsters in order and stops at the first -1 entry. Unlike
		/// createPlayer, it uses the momonID value from before the increment.
		/// </summary>
		public virtual void InstantiateAlliesMonster(){
			UserRelationResult curFriend = App.GetInstance().curFriend;
			if(curFriend==null)return;

			curFriend.GetUserMonsters();
			for(int i=0;i<curFriend.monsterUseType.Length;i++){
				int monsterType = curFriend.monsterUseType[i];
				if(monsterType==-1)break;

				int bufferId = StageData.momonID;
				StageData.momonID++;

				string monsterFilePath = Dictionary.MonsterDict.MonsterName [monsterType];
				int monsterLevel = curFriend.monsterUseLevel[i];

				// The prefab is loaded through CacheObject by the name found in MonsterDict for
				// the friend's monster type.
				GameObject monster = (GameObject)Instantiate(CacheObject.Instance.GetResourcesLoad("Monsters/"+monsterFilePath),new Vector3(0, 0, 0), Quaternion.identity);


				monster.transform.name = "Monster_"+bufferId;
				monster.transform.parent = transform;

				monster.GetComponent<Monsters>().ChangeLayerOrders(bufferId*10);
				monster.GetComponent<Monsters>().UpdateStats(monsterLevel-1);

				float locationXmax = batasKiri.x - 1.0f;
				float pos = GetPosition(bufferId);
				monster.transform.position = new Vector3(locationXmax ,pos,0);

				SFXObject.Instance.PlaySoundFX(sounds[0]);
			}
		}


		/// <summary>
		/// Spreads monsters over four slightly different y values by id modulo 4, so sprites
		/// stagger slightly. Example: id 7 gives remainder 3 and y 8.33. A negative id gives a
		/// negative remainder and falls to the default of 8.30.
		/// </summary>
		protected float GetPosition(int id){
			id = id % 4;
			float pos = 8.3f;

			switch(id){
			case 0:
				{
					pos=8.30f;
					break;
				}
			case 1:
				{
					pos=8.31f;
					break;
				}
			case 2:
				{
					pos=8.32f;
					break;
				}
			case 3:
				{
					pos=8.33f;
					break;
				}
			default:
				{
					pos=8.30f;
					break;
				}
			}
			return pos;
		}

		/// <summary>
		/// The animation trigger runs after the enemy is spawned, so a null shamanEnemy skips only
		/// the animation.
		/// </summary>
		public virtual void createEnemy(int serialEnemy){
			StageData.momonID++;
			InstantiateEnemy(serialEnemy, StageData.momonID);

			if(shamanEnemy==null)return;
			if(shamanEnemy.GetComponent<Monsters>().thisIsHuman==true){
				shamanEnemy.GetComponent<Monsters>().shamanPrefab.GetComponent<Animator>().SetTrigger("summon");
			}
		}
		/// <summary>
		/// serialEnemy is 1-based. Example: "m3" instantiates monsterList[2].
		/// </summary>
		protected virtual void InstantiateEnemy(int serialEnemy, int id){
			serialEnemy -= 1;

			GameObject monster = (GameObject)Instantiate(monsterList[serialEnemy],new Vector3(0, 0, 0), Quaternion.identity);
			monster.transform.name = "Monster_"+id;
			monster.transform.parent = transform;
            
			monster.GetComponent<Monsters>().ChangeLayerOrders(id*10);
			
			// Only Halloween event stages rescale enemy stats, to stats index level × 3; level 4,
			// for example, gives index 12.
			if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
				monster.GetComponent<Monsters>().UpdateStats((StageData.currentChosenLevel * 3));
			}
			
			// Enemies start 0.3 left of the enemy shaman's location and are flagged enemyMonster
			// so they fight on the enemy side.
			float locationXmin = Utils.shamanEnemyLocation().x - 0.3f;

			float pos = GetPosition(id);
			monster.transform.localPosition = new Vector3(locationXmin ,pos,0);

			monster.GetComponent<Monsters>().enemyMonster = true;
        }
		/// <summary>
		/// Reuses the first inactive pooled effect. If every pooled effect is active, it adds a new
		/// one. Example: three effects all active means a fourth is created at thisPos.
		/// </summary>
		public void callHitImage(Vector3 thisPos){
			if(EffectHIt.Count <= 0){
				GameObject temp = (GameObject)Instantiate(gameEffect[0],new Vector3(0, 0, 0), Quaternion.identity);
				temp.transform.parent = transform;
				temp.transform.position = thisPos;
				temp.GetComponent<hitEffect>().playSound();
				EffectHIt.Add(temp);  
			}else{
				int iniCount = EffectHIt.Count;
				for(int i = 0; i < iniCount; i++){
					GameObject bufferHit = EffectHIt[i];
					if(!bufferHit.activeInHierarchy){
						bufferHit.transform.position = thisPos;
						bufferHit.SetActive(true);
						bufferHit.GetComponent<hitEffect>().playSound();
						break;
					}else{
						if((i+1)==iniCount){
							GameObject temp = (GameObject)Instantiate (gameEffect[0],thisPos, Quaternion.identity);
							temp.transform.parent = transform;
							temp.GetComponent<hitEffect>().playSound();
							EffectHIt.Add(temp);  
						}
					}
				}
			}
		}
		/// <summary>
		/// Same pool scheme as callHitImage, using gameEffect[1] and raising the effect 1.25 above
		/// the given position.
		/// </summary>
		public void callDeathEffect(Vector3 thisPos){
			Vector3 newPos = thisPos;
			newPos.y += 1.25f; 
			if(this.DeathEffect.Count <= 0){
				GameObject temp = (GameObject)Instantiate(gameEffect[1],newPos, Quaternion.identity);
				temp.transform.parent = transform;
				this.DeathEffect.Add(temp);  
			}else{
				int iniCount = this.DeathEffect.Count;
				for(int i = 0; i < iniCount; i++){
					GameObject bufferHit = this.DeathEffect[i];
					if(!bufferHit.activeInHierarchy){
						bufferHit.transform.position = newPos;
						bufferHit.SetActive(true);
						break;
					}else{
						if((i+1)==iniCount){
							GameObject temp = (GameObject)Instantiate (gameEffect[1],newPos, Quaternion.identity);
							temp.transform.parent = transform;
							this.DeathEffect.Add(temp);  
						}
					}
				}
			}
		}
        public void refreshSoulText()
        {
        }

		/// <summary>
		/// Handles one token per call and is called on every frame while waitingTime is at or below
		/// zero. Example "m3,w12,f": spawns enemy 3 and waits 1; reads w12, waits 12 with the wave
		/// notice armed and moves to wave 2; then "f" stops spawning.
		/// </summary>
		private void MonsterCall(){
			string[] enemyCalls = enemyCall.Split(',');
			int totalcall = enemyCalls.Length;

			// Wrapping back to 0 replays the pattern from the start when no "f" token has ended
			// it.
			if(indexEnemy >= totalcall)
			{
				indexEnemy = 0;
			}

			// An empty token only moves the index; waitingTime is still at or below zero, so the
			// next token runs on the following frame.
			if(enemyCalls[indexEnemy]==string.Empty){
				indexEnemy++;
			}else if(timerOrWaveEnd!=-1){
				string kode = enemyCalls[indexEnemy].Substring(0,1);
				kode = kode.ToLower();
				if(kode == "m"){
					string taging = enemyCalls[indexEnemy].Substring(1);
					int monster = int.Parse(taging);
					this.createEnemy(monster);
					waitingTime = 1;

					if(BattleScreen.Instance!=null)
						BattleScreen.Instance.SetWaveNumber(curMonsterWaveNumber);
				}else if(kode == "w"){
					string timer = enemyCalls[indexEnemy].Substring(1);
					waitingTime = float.Parse(timer);
					inCommingWave=waveCheck(waitingTime);
					curMonsterWaveNumber++;
				}else if(kode == "f"){
					noMoreMonster = true;
				}
				indexEnemy++;
			}
		}
		/// <summary>
		/// Counts one wave plus one per "w" token, compared case-sensitively. Example:
		/// "m1,w10,m2,w10,m3" gives 3.
		/// </summary>
		protected int CountWave(string pattern){
			
			string[] enemyCalls = pattern.Split(',');
			int totalcall = enemyCalls.Length;
			int result = 1;
			for(int i=0;i<totalcall;i++){
				string kode = enemyCalls[i].Substring(0,1);

				if(kode == "w"){
					result++;
				}
			}
			return result;
		}
		/// <summary>
		/// The next pattern token runs after 0.5 countdown units, which is about 0.83 real seconds
		/// when modeGame is 1.
		/// </summary>
		public void SkipWaiting(){
			waitingTime = 0.5f;
		}
		/// <summary>
		/// Follows the right-most "Player"-tagged object and only moves the camera rightwards,
		/// clamped between the two limits. The -20 start value makes any player further right
		/// replace it. If no player is further right than batasKiri, the camera resets to
		/// batasKiri.
		/// </summary>
		protected void cameraMovement(){
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			Vector3 FormostPlayer = new Vector3(-20f,0,0);
			if(players!=null){
				foreach (GameObject i in players) {
					if(FormostPlayer.x < i.transform.position.x)
						FormostPlayer = i.transform.position;
				}
				if(FormostPlayer.x < batasKiri.x)
				{
					this.cameraBattle.transform.position = batasKiri;
				}
				if(FormostPlayer.x > this.cameraBattle.transform.position.x){
					Vector3 vectPos = this.cameraBattle.transform.position;
					vectPos.x = FormostPlayer.x;
					this.cameraBattle.transform.position =vectPos;
				}
				
				if(cameraBattle.transform.position.x > batasKanan.x){
					cameraBattle.transform.position = batasKanan;
				}
			}
		}
		
		/// <summary>
		/// 10 seconds is the threshold for treating a delay as a new wave worth announcing.
		/// </summary>
		bool waveCheck(float nextWaveTime){
			if(nextWaveTime >= 10.0f){
				return true;
			}
			return false;
		}
		/// <summary>
		/// Maps the summon slot to the player's team type, then to its name in MonsterDict for the
		/// on-screen notice.
		/// </summary>
		private void notifSummoner(int numberOfHead){
			
			int monsterType = PlayerData.playerTeam[numberOfHead];
			string monsterName = Dictionary.MonsterDict.MonsterName[monsterType];
			BattleScreen.Instance.ShowMessageNotif(monsterName.ToUpper()+" SUMMONED!");			
			SFXObject.Instance.PlaySoundFX(monsterSounds[numberOfHead]);
		}

        /// <summary>
        /// Codes above 20 are reduced by 10, and the damage multiplier rises by one each time.
        /// Example: 34 becomes 24 and then 14, which is fire ×3; 21 becomes 11, which is blizzard
        /// ×2; 20 hits the default and does nothing.
        /// </summary>
        public virtual void spellMagic(int numberSpell)
        {
			if(MainBoardData.stateMacine == "tutorial 14"){
				TutorialPlay.Instance.ProgressTutorial();
			}
#region magic spell
			// Area spells tile their effect every 7.68 units from 0.3 right of batasKiri to 8
			// right of batasKanan.
			float batasLeft = batasKiri.x + 0.3f;
			float batasRight = batasKanan.x + 8.0f;
			int multiplier=1;

			int numberOfSpellType = numberSpell;
			while(numberOfSpellType>20){
				numberOfSpellType-=10;
				multiplier++;
			}

			switch(numberOfSpellType){
			case 11://BLIZZARD
				for(float locateX = batasLeft; locateX < batasRight; locateX += 7.68f){
					GameObject temp = GameObject.Instantiate(gameEffect[3],new Vector3(locateX,8.6f,0),Quaternion.identity) as GameObject;
					temp.transform.parent = transform;
				}
				DamageWithSpell(PlayerData.stat_damage_blizzard*multiplier,"Enemy");
				SFXObject.Instance.PlaySoundFX(sounds[4]);
				break;
			case 12://POISON
				for(float locateX = batasLeft; locateX < batasRight; locateX += 7.68f){
					GameObject temp = GameObject.Instantiate(gameEffect[5],new Vector3(locateX,8.6f,0),Quaternion.identity) as GameObject;
					temp.transform.parent = transform;
				}
				DamageWithSpell(PlayerData.stat_damage_vine*multiplier,"Enemy");
				SFXObject.Instance.PlaySoundFX(sounds[5]);
				break;
			case 13://BACK HOLE
				// The single-effect spells are placed 3.5 right of batasKanan, which is batasRight
				// minus 4.5.
				batasRight -= 4.5f;
				GameObject temp1 = GameObject.Instantiate(gameEffect[6],new Vector3(batasRight,8.6f,0),Quaternion.identity) as GameObject;
				temp1.transform.parent = transform;
				PulledWithSpell(PlayerData.stat_damage_blackhole*multiplier,"Enemy");
				SFXObject.Instance.PlaySoundFX(sounds[6]);
				break;
			case 14://FIRE
				for(float locateX = batasLeft; locateX < batasRight; locateX += 7.68f){
					GameObject temp = GameObject.Instantiate(gameEffect[2],new Vector3(locateX,8.6f,0),Quaternion.identity) as GameObject;
					temp.transform.parent = transform;
				}
				DamageWithSpell(PlayerData.stat_damage_fire*multiplier,"Enemy");
				SFXObject.Instance.PlaySoundFX(sounds[7]);
				break;
			case 15://HEAL
				// Heal spawns one visual at the right edge plus a particle on each Player-tagged
				// object, then heals all of them.
				batasRight -= 4.5f;
				GameObject temp2 = GameObject.Instantiate(gameEffect[7],new Vector3(batasRight,8.6f,0),Quaternion.identity) as GameObject;
				temp2.transform.parent = transform;
				GameObject[] playerWizards = GameObject.FindGameObjectsWithTag("Player");
				for (int i=0; i<playerWizards.Length; i++)
				{

					GameObject healparticle = GameObject.Instantiate(gameEffect[8],playerWizards[i].transform.position,Quaternion.identity) as GameObject;
					healparticle.transform.parent = transform;
				}
				HealWithSpell(PlayerData.stat_damage_heal*multiplier,"Player");
				SFXObject.Instance.PlaySoundFX(sounds[8]);
				break;
			case 16://THUNDER
				for(float locateX = batasLeft; locateX < batasRight; locateX += 7.68f){
					GameObject temp = GameObject.Instantiate(gameEffect[4],new Vector3(locateX,8.6f,0),Quaternion.identity) as GameObject;
					temp.transform.parent = transform;
				}
				DamageWithSpell(PlayerData.stat_damage_thunder*multiplier,"Enemy");
				SFXObject.Instance.PlaySoundFX(sounds[9]);
				break;
			default:
				Utils.Log("this is default spell on debuger only "+ numberSpell);
				break;
				
			}
#endregion
        }
		/// <summary>
		/// Applies the pull strength unchanged to every object with the tag; there is no random
		/// spread, unlike damage and heal.
		/// </summary>
		protected virtual void PulledWithSpell(int far, string tag){
			GameObject[]monsterWithTag = GameObject.FindGameObjectsWithTag(tag);
			
			for(int i=0;i<monsterWithTag.Length;i++){
				monsterWithTag[i].GetComponent<Monsters>().GetPulledBySpell(far);
			}
		}
        /// <summary>
        /// Each target gets its own roll of ±10 percent, rounded. Example: dmg 50 gives a range of
        /// 5, so each target takes 45 to 55.
        /// </summary>
        protected virtual void DamageWithSpell(int dmg, string tag)
        {
			GameObject[]monsterWithTag = GameObject.FindGameObjectsWithTag(tag);
			
			for(int i=0;i<monsterWithTag.Length;i++){
				float range = 0.1f * dmg;
				float randomValue = UnityEngine.Random.Range(-1*range, range);
				
				int newValue = dmg+Mathf.RoundToInt(randomValue);
				monsterWithTag[i].GetComponent<Monsters>().GetHitBySpell(newValue, "Player");
			}
		}
		/// <summary>
		/// Uses the same ±10 percent per-target spread as DamageWithSpell, but calls GetHealBySpell
		/// instead.
		/// </summary>
		protected virtual void HealWithSpell(int dmg, string tag){
			GameObject[]monsterWithTag = GameObject.FindGameObjectsWithTag(tag);
			
			for(int i=0;i<monsterWithTag.Length;i++){
				float range = 0.1f * dmg;
				float randomValue = UnityEngine.Random.Range(-1*range, range);
				
				int newValue = dmg+Mathf.RoundToInt(randomValue);
				monsterWithTag[i].GetComponent<Monsters>().GetHealBySpell(newValue, "Player");
			}
		}
		/// <summary>
		/// Setting the state to "ending" and waitingTime to 0 starts the 5 second delay in
		/// UpdateBattle. The fanfare UI appears 0.5 seconds later through Invoke. The puzzle is
		/// locked so no further input affects the battle.
		/// </summary>
		public virtual void EndGame(bool result){

			// Goes through App's battle reference, which Init points at this instance.
			App.GetInstance().battle.CallExplodeEffect();
			BattleScreen.Instance.StopAnimation();
			if(result){
				Invoke("ShowVictoryFanfare",0.5f);
			}else{
				Invoke("ShowDefeatFanfare",0.5f);
			}
			waitingTime = 0;
			MainBoardData.stateMacine = "ending";

			EnableButton(false);

			MainBoardData.lockPuzzle = true;
			resultPlay = result;
			
			BGMMusic.Instance.StopMusic();
			if(resultPlay){
				BGMMusic.Instance.PlaySuccess();
				shamanPlayer.GetComponentInChildren<Animator>().SetTrigger("victory");
				// On Halloween stages, wins on levels 5, 10 and 15 add one treasure.
				if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE) {
					if(StageData.currentChosenLevel == 5 || StageData.currentChosenLevel == 10 || StageData.currentChosenLevel == 15) {
						StageData.treasureCollect += 1;
					}
				}
			}else{
				BGMMusic.Instance.PlayFail();
			}
		}
		protected void ShowVictoryFanfare(){
			BattleScreen.Instance.ShowVictoryFanfare();
		}
		
		protected void ShowDefeatFanfare(){
			BattleScreen.Instance.ShowDefeatFanfare();
		}
		public void CallExplodeEffect(){
			SFXObject.Instance.PlaySoundFX(sounds [3]);
		}
		
		/// <summary>
		/// Applies the same enabled state to every non-null summon button.
		/// </summary>
		public void EnableButton(bool enable){
			for(int i=0;i<playerButtons.Length;i++){	
				if(playerButtons[i]==null){
					continue;
				}
				
				playerButtons[i].GetComponent<ButtonSummon>().SetEnable(enable);
				
			}
		}
		public int GetShamanPlayerLifes(){
			return shamanPlayer.GetComponent<Monsters>().HP;
		}
		/// <summary>
		/// Damage is ignored outside the "playing" state, so hits during the ending delay do not
		/// change HP.
		/// </summary>
		public void DamageShamanPlayer(int totalDmg){
			if(MainBoardData.stateMacine != "playing"){
				return;
			}
			
			shamanPlayer.GetComponent<Monsters>().getHit( totalDmg ,0 ,"TAG");
		}

		public void CreateStageType(){
		}
        /// <summary>
        /// While shamanEnemy is active, the area counts as cleared with at most one Enemy-tagged
        /// object left; otherwise none may remain.
        /// </summary>
        protected bool LastEnemyDeathInArea()
        {
            GameObject[] monsterEnemy = GameObject.FindGameObjectsWithTag("Enemy");
            int monsterLeft = monsterEnemy.Length;
            bool killed = false;


            if (shamanEnemy.activeSelf && monsterLeft <= 1)
            {
                killed = true;
            }
            else if (monsterLeft <= 0)
            {
                killed = true;
            }

            return killed;
        }

        /// <summary>
        /// Only the flag is set; victory follows in UpdateBattle for typeStage 2 once the pattern
        /// has finished and the field is clear.
        /// </summary>
        public void NPCReachedPlayer(){
			npcSaved = true;
		}
		/// <summary>
		/// Ends the battle as a loss and plays the player shaman's defeat animation; TimerPassed
		/// does the same.
		/// </summary>
		public void NPCGetKilled(){
			MainBoardData.stateMacine = "ending";
			EndGame(false);
			shamanPlayer.GetComponentInChildren<Animator>().SetTrigger("defeat");
		}
        public void TimerPassed()
        {
            MainBoardData.stateMacine = "ending";
            EndGame(false);
            shamanPlayer.GetComponentInChildren<Animator>().SetTrigger("defeat");
        }

		/// <summary>
		/// When no other item remains, this lifts the invincibility set up in SetStageFromCreator
		/// and shows a notice. itemType is not read.
		/// </summary>
		public void ItemDropped(int itemType, bool hasOther){
            if (!hasOther)
            {
				shamanEnemy.GetComponent<Monsters>().isInvincible = false;
				shamanEnemy.GetComponent<Monsters>().SetBarrierOnOff();

				BattleScreen.Instance.ShowMessageNotif("ENEMY INVINCIBILITY WEARS DOWN!");
            }
		}
	}
}
