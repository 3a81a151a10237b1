/*
 * Runs the PvP variant of the battle scene, where the host applies every effect and a client
 * mostly forwards its inputs. Local actions such as createPlayer, createEnemy and spellMagic
 * either send a request through GameNetwork when StageData.asClient is set or, on the host, apply
 * the effect and broadcast it. The Get* methods are the receiving side that replays those
 * messages, and the Send* methods wrap the outgoing calls. Spawned monsters are identified across
 * the network by the StageData.momonID counter, and MainBoardData.stateMacine gates the per-frame
 * work.
 */
using UnityEngine;
using System;
using Common;
using Monster;
using UnityEngine.SceneManagement;

public class BattlePlayPvP : BattlePlay {

	/// <summary>
	/// Singleton reference set in Awake, readable through mPvPInstance.
	/// </summary>
	private static BattlePlayPvP PvPInstance = null;
	public static BattlePlayPvP mPvPInstance{
		get{ return PvPInstance;}
	}

	/// <summary>
	/// Keeps one PvP battle per scene: a second copy destroys its own GameObject, otherwise this
	/// becomes both the PvP singleton and the base class instance, so code using either reference
	/// reaches the same object.
	/// </summary>
	void Awake(){
		if (PvPInstance != null && PvPInstance != this) {
			Destroy (gameObject);
			return;
		} else {
			PvPInstance = this;
			instance = this;
		}
	}

	float timerCreateServer;

	/// <summary>
	/// Starts in "waiting" with buttons disabled and the puzzle locked, so neither the camera step
	/// in UpdateBattle nor the touch handling in CameraMove runs until the state becomes "playing".
	/// </summary>
	public override void Init ()
	{
		base.Init ();
		App.GetInstance ().battle = this;
		StageData.isPvP = true;

		EnableButton (false);
		MainBoardData.lockPuzzle = true;
		MainBoardData.stateMacine = "waiting";
	}

	// Update is called once per frame
	protected override void UpdateBattle ()
	{
		// Returning here also stops the ending countdown, so pausing freezes the five-second delay
		// as well.
		if (MainBoardData.stateMacine == "paused") {
			return;
		}
		UpdateWaitForEnding ();
		WaitToCreateServer ();
		if (MainBoardData.stateMacine != "playing") {
			return;
		}
		AutoMoveCamera ();
	}

	void WaitToCreateServer(){
		
		if (timerCreateServer < 1f) {
			timerCreateServer += Time.deltaTime;
			if (timerCreateServer >= 1f) {
				if (StageData.asClient) {
					return;
				}
			}
		}
	}

	/// <summary>
	/// Once the state is "ending", waitingTime (from the base class) grows each frame, and on the
	/// frame it first reaches 5 seconds the base class's resultPlay goes to the puzzle's endGame
	/// and the damage-number pool is emptied. The guard above stops this from firing again on later
	/// frames.
	/// </summary>
	void UpdateWaitForEnding ()
	{
		if (MainBoardData.stateMacine == "ending") {
			if (waitingTime > 5f) {
				return;
			}
			waitingTime += Time.deltaTime;
			if (waitingTime >= 5f) {
				App.GetInstance ().puzzle.endGame (resultPlay);
				DamageSpawn.ClearBuffer ();
			}
			return;
		}
	}
	//check if player touch the battlefield, camera will locked.
	void AutoMoveCamera ()
	{
		// A drag in CameraMove sets manualBattleCamera and a 20-second elapse. This counts that
		// time down and hands control back to cameraMovement at zero, so automatic tracking
		// resumes 20 seconds after the last drag.
		if (!MainBoardData.manualBattleCamera) {
			cameraMovement ();
		} else {
			MainBoardData.battleCameraActiveElapse -= Time.deltaTime;
			if (MainBoardData.battleCameraActiveElapse <= 0f) {
				MainBoardData.manualBattleCamera = false;
			}
			return;
		}
	}

	/// <summary>
	/// A client sends only its summon request and pvpID and lets the host act. The host takes the
	/// next momonID, spawns the monster and broadcasts the summon with that ID, so the other side
	/// can create the same monster under the same ID.
	/// </summary>
	public override void createPlayer (int SummonNumber)
	{
		Utils.Log ("playerCreate " + SummonNumber + " " + StageData.asClient +" "+ StageData.pvpID);
		if (StageData.asClient) {
			GameNetwork.Instance.SendInputSummonMomon (StageData.pvpID, SummonNumber);
		} else {
			StageData.momonID++;
			InstantiatePlayer (SummonNumber, StageData.momonID);
			GameNetwork.Instance.SendSummonMomonServer (StageData.pvpID, SummonNumber, StageData.momonID);

			// Only a human shaman plays the summon animation.
			if (shamanPlayer.GetComponent<Monsters> ().thisIsHuman) {
				shamanPlayer.GetComponentInChildren<Animator> ().SetTrigger ("summon");
			}
		}
	}

	/// <summary>
	/// On the host the enemy is spawned with a fresh momonID; unlike createPlayer, this method
	/// sends no summon message.
	/// </summary>
	public override void createEnemy (int serialEnemy)
	{
		if (StageData.asClient) {
			GameNetwork.Instance.SendInputSummonMomon (StageData.pvpID, serialEnemy);
		} else {
			StageData.momonID++;
			InstantiateEnemy (serialEnemy, StageData.momonID);

			if (shamanEnemy.GetComponent<Monsters> ().thisIsHuman) {
				shamanEnemy.GetComponentInChildren<Animator> ().SetTrigger ("summon");
			}
		}
	}

	/// <summary>
	/// The host broadcasts the spell before playing it locally as the "Player" side; a client only
	/// sends the request.
	/// </summary>
	public override void spellMagic (int numberSpell)
	{
		if (StageData.asClient) {
			GameNetwork.Instance.SendInputSummonSpell (StageData.pvpID, numberSpell);
		} else {
			GameNetwork.Instance.SendSummonSpellServer (StageData.pvpID, numberSpell);

			InstantiateSpell (numberSpell, "Player");
		}
	}

	/// <summary>
	/// Plays spell numbers 11 to 16, where tag is the side that cast it. Damage spells hit the
	/// opposite tag, heal targets the caster's own tag, and the stat comes from PlayerData for
	/// "Player" and from PvPStageData otherwise. Screen-wide effects are tiled every 7.68 units
	/// from 0.3 past batasKiri up to 5 past batasKanan. Example: with batasKiri.x 0 and
	/// batasKanan.x 10 the limit is 15, so effects land at 0.3 and 7.98, and 15.66 ends the loop.
	/// Any other number only logs.
	/// </summary>
	protected void InstantiateSpell (int numberSpell, string tag)
	{
		float locateX = batasKiri.x + 0.3f;
		float batasRight = batasKanan.x + 5f;
		switch (numberSpell) {
		case 11:
			//SCREEN--------------------------------------blizzard
			for (; locateX < batasRight;) {
				GameObject g = Instantiate (gameEffect [3], new Vector3 (locateX, 8.6f, 0f), Quaternion.identity)
				as GameObject;
				g.transform.parent = transform; 
				locateX = locateX + 7.68f;
			}
			if (tag == "Player") {
				DamageWithSpell (PlayerData.stat_damage_blizzard, "Enemy");
			} else {
				DamageWithSpell (PvPStageData.pStatSpellBlizzard, "Player");
			}
			SFXObject.Instance.PlaySoundFX (sounds [4]);
			break;

		case 12:
			//SCREEN--------------------------------------vine
			for (; locateX < batasRight;) {
				GameObject h = Instantiate (gameEffect [5], new Vector3 (locateX, 8.6f, 0f), Quaternion.identity)
				as GameObject;
				h.transform.parent = transform; 
				locateX = locateX + 7.68f;
			}
			if (tag == "Player") {
				DamageWithSpell (PlayerData.stat_damage_vine, "Enemy");
			} else {
				DamageWithSpell (PvPStageData.pStatSpellVine, "Player");
			}
			SFXObject.Instance.PlaySoundFX (sounds [5]);
			break;

		case 13:
			//SCREEN--------------------------------------hole
			batasRight = batasRight - 4.5f;
			GameObject k = Instantiate (gameEffect [6], new Vector3 (batasRight, 8.6f, 0f), Quaternion.identity)
			as GameObject;
			k.transform.parent = transform; 
			if (tag == "Player") {
				PulledWithSpell (PlayerData.stat_damage_blackhole, "Enemy");
			} else {
				// For the opponent's cast the effect is mirrored and moved to 2.5 past the left
				// bound.
				k.transform.localScale = new Vector3 (-1, 1f, 1f);
				k.transform.position = new Vector3 (batasKiri.x + 2.5f, 8.6f, 0f);
				PulledWithSpell (PvPStageData.pStatSpellBlackhole, "Player");
			}

			SFXObject.Instance.PlaySoundFX (sounds [6]);
			break;

		case 14:
			//SCREEN--------------------------------------fire
			for (; locateX < batasRight;) {
				GameObject l = Instantiate (gameEffect [2], new Vector3 (locateX, 8.6f, 0f), Quaternion.identity)
				as GameObject;
				l.transform.parent = transform; 
				locateX = locateX + 7.68f;
			}
			if (tag == "Player") {
				DamageWithSpell (PlayerData.stat_damage_fire, "Enemy");
			} else {
				DamageWithSpell (PvPStageData.pStatSpellFire, "Player");
			}
			SFXObject.Instance.PlaySoundFX (sounds [7]);
			break;

		case 15:
			//SCREEN--------------------------------------heal
			batasRight = batasRight - 4.5f;
			GameObject healEffect = Instantiate (gameEffect [7], new Vector3 (batasRight, 8.6f, 0f), Quaternion.identity)
			as GameObject;
			healEffect.transform.parent = transform; 
			// One heal particle is spawned on every object carrying the caster's tag.
			GameObject[] monsterWithTag = GameObject.FindGameObjectsWithTag (tag);
			for (int Index2 = 0; Index2 < monsterWithTag.Length; ++Index2) {
				GameObject healparticle = Instantiate (gameEffect [8], monsterWithTag [Index2].transform.position, Quaternion.identity)
				as GameObject;
				healparticle.transform.parent = transform; 
			}

			if (tag == "Player") {
				HealWithSpell (PlayerData.stat_damage_heal, "Player");
			} else {
				HealWithSpell (PvPStageData.pStatSpellHeal, "Enemy");
			}

			SFXObject.Instance.PlaySoundFX (sounds [8]);
			break;

		case 16:
			//SCREEN--------------------------------------thunder
			for (; locateX < batasRight;) {
				GameObject p = Instantiate (gameEffect [4], new Vector3 (locateX, 8.6f, 0f), Quaternion.identity)
				as GameObject;
				p.transform.parent = transform; 
				locateX = locateX + 7.68f;
			}
			if (tag == "Player") {
				DamageWithSpell (PlayerData.stat_damage_thunder, "Enemy");
			} else {
				DamageWithSpell (PvPStageData.pStatSpellThunder, "Player");
			}
			SFXObject.Instance.PlaySoundFX (sounds [9]);
			break;
		
		default:
			Utils.Log ("this is default spell on debuger only");
			break;
		}
	}

	/// <summary>
	/// Unlike damage and heal, this has no client check, so the pull is applied on both sides to
	/// every object with the tag.
	/// </summary>
	protected override void PulledWithSpell (int far, string tag)
	{	
		GameObject[] monsterWithTag = GameObject.FindGameObjectsWithTag (tag);
		for (int a = 0; a < monsterWithTag.Length; a++) {
			monsterWithTag [a].GetComponent<Monsters> ().GetPulledBySpell (far);
		}
	}

	/// <summary>
	/// Only the host rolls spell damage. Each target takes dmg plus a uniform offset within ±10%,
	/// rounded, and the same number is sent to the partner so both sides show it. Example: dmg 50
	/// gives a width of 5, so each target takes 45 to 55.
	/// </summary>
	protected override void DamageWithSpell (int dmg, string tag)
	{
		if (StageData.isPvP && StageData.asClient) {
			//do nothing if you're a client
			return;
		}
		GameObject[] monsterWithTag = GameObject.FindGameObjectsWithTag (tag);
		for (int a = 0; a < monsterWithTag.Length; a++) {
			float randWidth = 0.1f * dmg;
			float randX = UnityEngine.Random.Range ( -1f * randWidth, randWidth);

			int random = dmg + Mathf.RoundToInt (randX);

			monsterWithTag [a].GetComponent<Monsters> ().GetHitBySpell (random, tag);

			if (monsterWithTag [a].GetComponent<Monsters> ().thisIsTotem) {
				// Totems go through the tower message by object name, which the SendTotem* methods
				// map from "EnemyT" or "PlayerT". Other monsters are reported by the id in their
				// name.
				SendTotemSpellDamage (monsterWithTag [a].name, random);
			} else {
				SendSpellDamageCall (monsterWithTag [a].name, random);
			}
		}
	}

	/// <summary>
	/// Heals use the same ±10% host-only roll as DamageWithSpell, but totem heals are applied
	/// locally and never sent.
	/// </summary>
	protected override void HealWithSpell(int dmg, string tag){
		if (StageData.isPvP && StageData.asClient) {
			//do nothing if you're a client
			return;
		}
		GameObject[] monsterWithTag = GameObject.FindGameObjectsWithTag (tag);
		for (int a = 0; a < monsterWithTag.Length; a++) {
			float randWidth = 0.1f * dmg;
			float randX = UnityEngine.Random.Range ( -1f * randWidth, randWidth);

			int random = dmg + Mathf.RoundToInt (randX);

			monsterWithTag [a].GetComponent<Monsters> ().GetHealBySpell (random, tag);

			if (!monsterWithTag [a].GetComponent<Monsters> ().thisIsTotem) {
				SendSpellHealCall (monsterWithTag [a].name, random);
			}
		}
	}

	/// <summary>
	/// Only the host reports the outcome: 0 for a win and 1 for a loss. A client just ends locally.
	/// </summary>
	public override void EndGame (bool result)
	{
		base.EndGame (result);
		if (StageData.asClient) {
			return;
		}
		if(result){
			GameNetwork.Instance.SendResult (StageData.pvpID, 0);
		} else{
			GameNetwork.Instance.SendResult (StageData.pvpID, 1);
		}
	}

	public void OnDisconnectedToPartner ()
	{
		MessageConnectionPvP.Instance.gameObject.SetActive (true);
		MessageConnectionPvP.Instance.PlayerDisconnected ();
	}

	public void InitPvPStage ()
	{
		StageCreator.Instance.InitStage ();
		SetShamanLocation ();
	}

	/// <summary>
	/// Handles a summon request from the partner. The monster always spawns on the enemy side with
	/// the next momonID, and on the host that ID is relayed so both sides use the same one.
	/// </summary>
	public void GetInputSummonMomon (int who, int which)
	{
		Utils.Log ("createEnemy(which) " + who);
		StageData.momonID++;

		InstantiateEnemy (which, StageData.momonID);
	
		if (StageData.asClient) {
			return;
		}
			
		SendSummonMomon (who, which, StageData.momonID);
	}

	/// <summary>
	/// A matching pvpID means the spell came from this instance's own side.
	/// </summary>
	protected string GetTagForWhoUsedTheSpell (int who)
	{
		if (StageData.pvpID == who) {
			return "Player";
		}
		return "Enemy";
	}

	public void GetInputSummonSpell (int who, int which)
	{
		Utils.Log ("spellMagic(which); " + who);
		InstantiateSpell (which, GetTagForWhoUsedTheSpell (who));
		if (StageData.asClient) {
			return;
		}
		SendSummonSpell (who, which);
	}

	/// <summary>
	/// Uses the momonID chosen by the sender instead of taking a new one, so the spawned monster's
	/// ID matches on both sides.
	/// </summary>
	public void GetSummonMomon (int who, int which, int momonID)
	{
		if (shamanPlayer.GetComponent<Monsters> ().thisIsHuman) {
			shamanPlayer.GetComponentInChildren<Animator> ().SetTrigger ("summon");
		}
		InstantiatePlayer (which, momonID);
	}

	/// <summary>
	/// Same as GetSummonMomon but for the enemy side, again keeping the sender's momonID.
	/// </summary>
	public void GetSummonMomonServer (int who, int which, int momonID)
	{
		if (shamanEnemy.GetComponent<Monsters> ().thisIsHuman) {
			shamanEnemy.GetComponentInChildren<Animator> ().SetTrigger ("summon");
		}
		InstantiateEnemy (which, momonID);
	}

	public void GetSummonSpell (int who, int which)
	{
		InstantiateSpell (which, GetTagForWhoUsedTheSpell (who));
	}

	public void GetSummonSpellServer (int who, int which)
	{
		InstantiateSpell (which, GetTagForWhoUsedTheSpell (who));
	}

	public void GetDamageNumber (int who, int momonID, int dmg)
	{
		// Enemies are named "Monster_<id>" when spawned. If that object is already gone, the
		// message is ignored.
		GameObject mon = GameObject.Find ("Monster_" + momonID);
		if (mon == null) {
			return;
		}
		mon.GetComponent<Monsters> ().getHit (dmg, 0, "TAG");
	}

	public void GetDamageSpellNumber (int who, int momonID, int dmg)
	{
		GameObject mon = GameObject.Find ("Monster_" + momonID);
		if (mon == null) {
			return;
		}
		mon.GetComponent<Monsters> ().GetHitBySpell (dmg, "TAG");
	}

	public void GetHealSpellNumber (int who, int momonID, int heal)
	{
		GameObject mon = GameObject.Find ("Monster_" + momonID);
		if (mon == null) {
			return;
		}
		mon.GetComponent<Monsters> ().GetHealBySpell (heal, "TAG");
	}

	/// <summary>
	/// Kills the monster named by the id, ignoring ids with no matching object.
	/// </summary>
	public void GetKillMonster (int who, int momonID)
	{
		GameObject mon = GameObject.Find ("Monster_" + momonID);
		if (mon == null) {
			return;
		}
		mon.GetComponent<Monsters> ().KillMonster ();
	}

	public void GetTowerDamage (int who, int dmg)
	{
		// A who equal to this instance's pvpID means the damage is for its own shaman; any other
		// value hits the enemy shaman.
		if (StageData.pvpID == who) {
			Utils.Log ("Damage Player " + who + " " + dmg);
			shamanPlayer.GetComponent<Monsters> ().getHit (dmg, 0, "TAG");
		} else {
			Utils.Log ("Damage Enemy " + who + " " + dmg);
			shamanEnemy.GetComponent<Monsters> ().getHit (dmg, 0, "TAG");
		}
	}

	public void GetTowerSpellDamage (int who, int dmg)
	{
		if (StageData.pvpID == who) {
			Utils.Log ("Damage Player with Spell " + who + " " + dmg);
			shamanPlayer.GetComponent<Monsters> ().GetHitBySpell (dmg, "TAG");
		} else {
			Utils.Log ("Damage Enemy with Spell " + who + " " + dmg);
			shamanEnemy.GetComponent<Monsters> ().GetHitBySpell (dmg, "TAG");
		}
	}

	/// <summary>
	/// Sets the shaman's HP to the sent value instead of applying a delta.
	/// </summary>
	public void GetTowerUpdateLife (int who, int life)
	{
		if (StageData.pvpID == who) {
			Utils.Log ("Player's life is " + who + " " + life);
			shamanPlayer.GetComponent<Monsters> ().UpdateHPDirectly (life);
		} else {
			Utils.Log ("Enemy's life is " + who + " " + life);
			shamanEnemy.GetComponent<Monsters> ().UpdateHPDirectly (life);
		}
	}

	public void GetGameResult (int who, int result)
	{
		// A result equal to this instance's own pvpID means it won, so the enemy shaman is shown
		// defeated with 0 HP. EndGame then runs, and on the host it also sends the result.
		if (result == StageData.pvpID) {
			Utils.Log ("GetComponent's dead is " + who + " " + result);
			shamanEnemy.GetComponentInChildren<Animator> ().SetTrigger ("defeat");
			shamanEnemy.GetComponent<Monsters> ().UpdateHPDirectly (0);
			EndGame (true);
		} else {
			Utils.Log ("Player's dead is " + who + " " + result);
			shamanPlayer.GetComponentInChildren<Animator> ().SetTrigger ("defeat");
			shamanPlayer.GetComponent<Monsters> ().UpdateHPDirectly (0);
			EndGame (false);
		}
	}



	void SendReady(){
		GameNetwork.Instance.SendReady (1);
	}

	public void SendSummonMomon (int who, int which, int momonID)
	{
	
		GameNetwork.Instance.SendSummonMomon (who, which, momonID);
	}

	public void SendSummonSpell (int who, int which)
	{
	
		GameNetwork.Instance.SendSummonSpell (who, which);
	}

	/// <summary>
	/// Takes the id after the first '_' in the name, so "Monster_12" sends 12. If that part does
	/// not parse, monsterID is left at 0.
	/// </summary>
	public void SendDamageCall (string momon, int dmg)
	{
		int monsterID = 0;
		int.TryParse (momon.Split ('_') [1], out monsterID);
		if (!float.IsNaN (monsterID)) {
			GameNetwork.Instance.SendDamageNumber (StageData.pvpID, monsterID, dmg);
		}
	}

	public void SendSpellDamageCall (string momon, int dmg)
	{
		int monsterID = 0;
		int.TryParse (momon.Split ('_') [1], out monsterID);
		if (!float.IsNaN (monsterID)) {
			GameNetwork.Instance.SendDamageSpellNumber (StageData.pvpID, monsterID, dmg);
		}
	}

	public void SendSpellHealCall (string momon, int heal)
	{
		int monsterID = 0;
		int.TryParse (momon.Split ('_') [1], out monsterID);
		// Unlike the damage calls, the heal is sent with no check on the parsed id.
		GameNetwork.Instance.SendHealSpellNumber (StageData.pvpID, monsterID, heal);
	}

	public void SendKillMonster (string momon)
	{
		int monsterID = 0;
		int.TryParse (momon.Split ('_') [1], out monsterID);
		if (!float.IsNaN (monsterID)) {
			GameNetwork.Instance.SendKillMomon (StageData.pvpID, monsterID);
		}
	}

	/// <summary>
	/// Maps the totem's object name to a network id through Utils.GetIDFor. Any other name sends
	/// -1.
	/// </summary>
	public void SendTotemDamage (string whichTower, int dmg)
	{
		int forID = -1;
		if (whichTower == "EnemyT") {
			forID = Utils.GetIDFor (true);
		} else if (whichTower == "PlayerT") {
			forID = Utils.GetIDFor (false);
		}
		GameNetwork.Instance.SendTowerDamage (forID, dmg);
	}

	public void SendTotemSpellDamage (string whichTower, int dmg)
	{
		int forID = -1;
		if (whichTower == "EnemyT") {
			forID = Utils.GetIDFor (true);
		} else if (whichTower == "PlayerT") {
			forID = Utils.GetIDFor (false);
		}
		GameNetwork.Instance.SendTowerSpellDamage (forID, dmg);
	}

	public void SendTotemUpdateLife (string whichTower, int life)
	{
		int forID = -1;
		if (whichTower == "EnemyT") {
			forID = Utils.GetIDFor (true);
		} else if (whichTower == "PlayerT") {
			forID = Utils.GetIDFor (false);
		}
		GameNetwork.Instance.SendTowerLife (forID, life);
	}

	/// <summary>
	/// Leaving PvP loads the "MainScreen" scene directly.
	/// </summary>
	public void OnQuitPvP(){
		Utils.Log("Quit PVP");
		SceneManager.LoadScene ("MainScreen");
	}

	/// <summary>
	/// Spawns an opponent monster from monsterList at the level PvPStageData gives for that slot,
	/// passing level minus one to UpdateStats. It is named "Monster_&lt;id&gt;" so network messages
	/// can find it, given layer order id*10 (id 3 gives 30), and placed at the enemy shaman's x
	/// with a height from GetPosition(id).
	/// </summary>
	protected override void InstantiateEnemy (int serialEnemy, int id)
	{
		int monLevel = PvPStageData.pMonsterLevel [serialEnemy];

		GameObject monsterObject = (GameObject)Instantiate (monsterList [serialEnemy], new Vector3 (0, 0, 0), Quaternion.identity);

		monsterObject.transform.name = "Monster_" + id;
		monsterObject.transform.parent = transform;
		monsterObject.GetComponent<Monsters> ().ChangeLayerOrders (id * 10);

		float XLokasi = shamanEnemy.transform.localPosition.x;
		float YLokasi = GetPosition (id);

		monsterObject.transform.localPosition = new Vector3 (XLokasi, YLokasi, 0);

		monsterObject.GetComponent<Monsters> ().enemyMonster = true;

		monsterObject.GetComponent<Monsters>().UpdateStats (monLevel-1);
	}
}
