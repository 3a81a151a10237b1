/*
 * Runs one battle unit every frame. Each frame it does one of three things: counts down its rest
 * after an attack, attacks the nearest opponent within horizontal range, or walks. It then handles
 * the one-second death delay or a spell pull. Attack rolls damage and scales it by the type
 * matchup. It then either queues the damage on the target through getHit or fires a pooled bullet
 * after a delay. The target applies queued Damage entries later, in CountDamage or CountHeal,
 * through Invoke. The Player or Enemy tag set in InitMonster decides which units count as
 * opponents and which way the unit walks. In PvP only the host computes and sends damage. Killing
 * a totem ends the battle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Common;

namespace Monster
{
  public class Monsters : MonoBehaviour
  {
    /// <summary>
    /// Colour codes stored in each Damage entry. Attack picks orange when the type multiplier is
    /// above 1, blue when it is below 1, and red otherwise. Heals use green, which is how
    /// CountDamage and CountHeal tell entries apart.
    /// </summary>
    protected const int COLOR_RED = 0;
    protected const int COLOR_GREEN = 1;
    protected const int COLOR_ORANGE = 2;
    protected const int COLOR_BLUE = 3;

    public string desc;
    /// <summary>
    /// Compared with the opponent's type to get the damage multiplier. Types 16 and above also get
    /// the extra bonus on background type 3.
    /// </summary>
    public int type;
    public int target;
    /// <summary>
    /// Converted to world units as 0.2 + 0.6 × range.
    /// </summary>
    public int range;
    /// <summary>
    /// Higher values shorten the rest set by GetRestAfterAttack.
    /// </summary>
    public int attackSpeed;
    public int movementSpeed;
    public int damage;

    /// <summary>
    /// Start copies this into HPpure as the cap, so a value scaled by UpdateStats becomes the
    /// maximum only if it is set before Start runs.
    /// </summary>
    public int HP;


    public int skill;
    public int howMuchInfected;
    public int star;

    public bool enemyMonster;
    public bool thisIsTotem;
    public bool thisIsHuman;
    public int reqBlueSoul;
    public int reqGreenSoul;
    public int reqRedSoul;
    public int reqYellowSoul;
    public int reqPurpleSoul;
    public int reqWhiteSoul;
    public float coolDownTime;

    public AudioClip monsterClip;
    public GameObject bulletObj;

    /// <summary>
    /// Bullets this unit has fired. They stay as its children and addingProjectile reuses any that
    /// are inactive.
    /// </summary>
    protected ArrayList poolB = new ArrayList();
    /// <summary>
    /// Damage rolled in Attack, held until the delayed addingProjectile hands it to the bullet.
    /// </summary>
    protected int floatDamage;

    public GameObject[] rewardGame;

    public bool isDead;
    public bool lastMonster; // TRICK FOR TUTORIAL

    protected bool rewardOut;

    /// <summary>
    /// Refreshed by EnemyInRange on every non-resting frame. Attack and addingProjectile read the
    /// target from the last range check.
    /// </summary>
    protected GameObject enemyTarget;
    protected Vector3 firstPosEnemy;

    public float bricadePosX;

    protected float timeAttack;
    protected float walkingSpeed;

    protected string animState;

    /// <summary>
    /// Maximum HP, used for clamping and for the HP bar.
    /// </summary>
    protected int HPpure;


    protected float timerDead;
    /// <summary>
    /// Seconds left in a spell pull. While it is above zero the unit neither walks nor attacks, and
    /// opponents skip it when choosing targets.
    /// </summary>
    public float timerPulled;
    protected int pullFar;
    /// <summary>
    /// Upper x bound while being pulled: half a unit left of the enemy shaman. It is set in
    /// InitMonster.
    /// </summary>
    protected float batasUjungTarik;

    /// <summary>
    /// Queue of pending Damage entries. Each hit or heal call adds one entry and schedules one
    /// CountDamage or CountHeal, which removes one entry.
    /// </summary>
    protected ArrayList dmgEnemy = new ArrayList(); //BATCHING ATTACk

    // FOR MAGIC ENEMY
    public bool isBoss;
    public GameObject shamanPrefab;
    protected float timerRest;
    protected bool isResting;
    /// <summary>
    /// While true, CountDamage still shows the number but leaves HP unchanged. SetBarrierOnOff
    /// mirrors this flag onto BarrierObject.
    /// </summary>
    public bool isInvincible = false; // true dengan barrier
    public GameObject BarrierObject;    // Kalau true, hidup barriernya



    /// <summary>
    /// Records the starting HP as the cap before InitMonster, because CountDamage and CountHeal
    /// clamp HP to HPpure.
    /// </summary>
    void Start()
    {
      HPpure = HP;
      InitMonster();
    }

    void Update()
    {
      UpdateMonster();
    }

    /// <summary>
    /// Only one action runs per frame, in priority order: rest, attack, move. Non-totems then run
    /// the death or pull handling in the same frame.
    /// </summary>
    protected virtual void UpdateMonster()
    {
      // Nothing runs outside the playing state, so the rest, death and pull timers freeze as well.
      if (MainBoardData.stateMacine != "playing")
        return;

      if (isResting)
        UpdateRestingMonster();
      else if (EnemyInRange())
        Attack();
      else if (timerPulled <= 0 && !isDead)
        Move();

      if (thisIsTotem)
        return;

      if (isDead)
      {
        // After Destroy is requested, timerDead stays above 1, so the destroy and the death effect
        // fire only once.
        if (timerDead > 1)
          return;

        timerDead += Time.deltaTime;
        if (timerDead > 1f)
        {
          Destroy(gameObject);
          App.GetInstance().battle.callDeathEffect(transform.position);
        }
      }
      else
      {
        // The pull slides the unit at pullFar units per second for as long as timerPulled lasts.
        // An Enemy moves toward positive x and a Player toward negative x, which is the opposite
        // of the way each one walks.
        if (timerPulled > 0)
        {
          timerPulled -= Time.deltaTime;

          Vector3 pos = transform.position;
          float movevalue = pullFar * Time.deltaTime;

          if (tag == "Enemy")
            pos.x -= movevalue * -1;
          else
            pos.x -= movevalue;

          // Only the upper bound is clamped, which stops a pulled Enemy just left of the enemy
          // shaman.
          if (pos.x > batasUjungTarik)
            pos.x = batasUjungTarik;

          transform.position = pos;
        }

      }
    }

    /// <summary>
    /// On the MainScreen scene the unit only plays idle. It skips tagging, the barrier and skill
    /// setup.
    /// </summary>
    protected virtual void InitMonster()
    {
      if (SceneManager.GetActiveScene().name == "MainScreen")
      {
        GetComponentInChildren<Animator>().SetTrigger("idle");
        return;
      }

      SetBarrierOnOff();

      isDead = false;
      isResting = false;
      rewardOut = false;


      // The unit's screen position on BattleCamera is passed to PrepareStatusBlock, together with
      // skill and howMuchInfected.
      GameObject battleCamera = GameObject.Find("BattleCamera");
      Vector3 posScreenCamera = battleCamera.GetComponent<Camera>().WorldToScreenPoint(this.transform.position);

      // Enemy units face the other way because their x scale is negated. The tag set here decides
      // targeting and movement direction everywhere else.
      if (enemyMonster)
      {
        this.tag = "Enemy";
        Vector3 origialSize = this.transform.localScale;
        origialSize.x = -1f * origialSize.x;
        this.transform.localScale = origialSize;


        if (Utils.isUseEnemySkill(skill) == true && App.GetInstance().puzzle != null)
          App.GetInstance().puzzle.PrepareStatusBlock(skill, posScreenCamera, howMuchInfected);

      }
      else
      {
        this.tag = "Player";

        if (Utils.isUseSupportSkill(skill) == true && App.GetInstance().puzzle != null)
          App.GetInstance().puzzle.PrepareStatusBlock(skill, posScreenCamera, howMuchInfected);
      }

      // Totems stop here, so timeAttack and batasUjungTarik are left as they are. GetPulledBySpell
      // never pulls a totem anyway.
      if (thisIsTotem)
        return;

      timeAttack = 0;

      batasUjungTarik = Utils.shamanEnemyLocation().x - 0.5f;

    }

    /// <summary>
    /// The rest gets shorter as attackSpeed rises: attackSpeed 5 gives 1.25 s, 3 gives 2.25 s and 1
    /// gives 3.25 s.
    /// </summary>
    protected void GetRestAfterAttack()
    {
      isResting = true;
      timerRest = 1.25f + (5 - attackSpeed) * 0.5f;
    }

    /// <summary>
    /// Counts the rest down. Once it passes zero it resets timerRest to 0 and clears isResting so
    /// attacks and moves resume.
    /// </summary>
    protected void UpdateRestingMonster()
    {
      if (timerRest < 0)
        return;

      timerRest -= Time.deltaTime;
      if (timerRest < 0)
      {
        timerRest = 0;
        isResting = false;
      }
    }

    /// <summary>
    /// Compares only the x distance to the closest valid opponent. For example, range 2 gives 0.2 +
    /// 1.2 = 1.4 world units.
    /// </summary>
    bool EnemyInRange()
    {
      float fRange = 0.2F + range * 0.6F;

      enemyTarget = ClosesEnemy();
      if (enemyTarget == null)
        return false; // no enemy

      float enemyPosX = enemyTarget.transform.position.x;
      float myPosX = this.transform.position.x;
      float distanceX = Mathf.Abs(myPosX - enemyPosX);

      if (distanceX < fRange)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns a new array holding arr1 followed by arr2, in order. Both arrays must be non-null.
    /// </summary>
    protected GameObject[] CombineGameObjectArrays(GameObject[] arr1, GameObject[] arr2)
    {
      GameObject[] result = new GameObject[arr1.Length + arr2.Length];

      int i = 0;
      for (; i < arr1.Length; i++)
      {
        result[i] = arr1[i];
      }

      for (int j = 0; j < arr2.Length; j++)
      {
        result[i] = arr2[j];
        i++;
      }

      return result;
    }

    /// <summary>
    /// Player units look for Enemy and NPCCaged objects. Any other tag looks for Player and NPC
    /// objects. Dead or pulled candidates are skipped, ties keep the first one found, and the
    /// result is null if nothing qualifies. Every candidate must carry a Monsters component.
    /// </summary>
    GameObject ClosesEnemy()
    {
      GameObject[] arrEnemy;
      if (tag == "Player")
      {
        arrEnemy = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] arrNPCCaged = GameObject.FindGameObjectsWithTag("NPCCaged");
        if (arrNPCCaged != null)
          arrEnemy = CombineGameObjectArrays(arrEnemy, arrNPCCaged);

      }
      else
      {
        arrEnemy = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] arrNPCs = GameObject.FindGameObjectsWithTag("NPC");
        if (arrNPCs != null)
          arrEnemy = CombineGameObjectArrays(arrEnemy, arrNPCs);
      }

      if (arrEnemy == null)
        return null;

      GameObject enTemp = null;
      float closestDistance = Mathf.Infinity;
      foreach (GameObject enemy in arrEnemy)
      {
        float myPosX = this.transform.position.x;
        float enemyPosX = enemy.transform.position.x;
        float distanceX = Mathf.Abs(myPosX - enemyPosX);

        bool isDead = false;
        isDead = enemy.GetComponent<Monsters>().isDead;

        float time = enemy.GetComponent<Monsters>().timerPulled;

        if (isDead || time > 0)
          continue;

        if (distanceX < closestDistance)
        {
          enTemp = enemy;
          closestDistance = distanceX;
        }
      }
      return enTemp;
    }

    /// <summary>
    /// Damage is the base damage plus a random 0–9 percent, rounded, then multiplied by the type
    /// multiplier and rounded again. For example, damage 50 with a roll of 4 gives 52; a multiplier
    /// of 1.5 then gives 78, shown orange.
    /// </summary>
    void Attack()
    {
      if (timerPulled > 0)
        return;

      if (isDead)
        return;

      // A skill 25 unit never makes a normal hit. It stops, idles and rests, and deals damage only
      // through DoExplode when it dies.
      if (skill == 25)
      {
        GetComponentInChildren<Animator>().SetBool("walk", false);
        GetComponentInChildren<Animator>().SetTrigger("idle");
        GetRestAfterAttack();
        return;
      }

      GetComponentInChildren<Animator>().SetTrigger("attack");
      animState = "attack";

      if (thisIsHuman == false)
        GetComponentInChildren<Animator>().SetBool("walk", false);


      // A PvP client computes no damage here. Only the host branch computes it and sends it.
      if (StageData.isPvP && StageData.asClient)
      {
      }
      else if (StageData.isPvP && !StageData.asClient) // Melakukan damage saat sebagai host
      {
        int dm = damage + (Mathf.RoundToInt((((UnityEngine.Random.Range(0, 10)) * damage) / 100f)));

        int otherType = enemyTarget.GetComponent<Monsters>().type;
        float extraMultiplier = Utils.GetDamageMultiplierFromType(type, otherType);
        dm = Mathf.RoundToInt(dm * extraMultiplier);
        int color = extraMultiplier > 1 ? COLOR_ORANGE : extraMultiplier < 1 ? COLOR_BLUE : COLOR_RED;

        // This 25 percent is applied after the type multiplier, so 78 becomes 97.5, which rounds
        // to 98.
        if (Utils.GetStageEntry().typeBG == 3 && type >= 16) // Required for dede stage
          dm = Mathf.RoundToInt(1.25f * dm);

        // Melee damage is queued on the target straight away. Ranged damage waits 0.68 s, and
        // addingProjectile then reads it from floatDamage.
        if (bulletObj == null)
        {
          // send to damage
          enemyTarget.GetComponent<Monsters>().getHit(dm, color, gameObject.tag);

        }
        else
        {
          this.floatDamage = dm;
          Invoke("addingProjectile", 0.68f); // sesuai delay anim nya
        }

        // The host also sends each hit to the other side. Totems get their own damage message.
        if (StageData.isPvP)
        {
          if (enemyTarget.GetComponent<Monsters>().thisIsTotem)
            BattlePlayPvP.mPvPInstance.SendTotemDamage(enemyTarget.name, dm);
          else
            BattlePlayPvP.mPvPInstance.SendDamageCall(enemyTarget.name, dm);
        }
      }
      // PVE Mode
      else
      {
        int dm = damage + (Mathf.RoundToInt((((UnityEngine.Random.Range(0, 10)) * damage) / 100f)));

        int otherType = enemyTarget.GetComponent<Monsters>().type;
        float extraMultiplier = Utils.GetDamageMultiplierFromType(type, otherType);
        dm = Mathf.RoundToInt(dm * extraMultiplier);
        int color = extraMultiplier > 1 ? COLOR_ORANGE : extraMultiplier < 1 ? COLOR_BLUE : COLOR_RED;

        if (Utils.GetStageEntry().typeBG == 3 && type >= 16) // Required for dede stage
          dm = Mathf.RoundToInt(1.25f * dm);

        if (bulletObj == null)
        {
          enemyTarget.GetComponent<Monsters>().getHit(dm, color, gameObject.tag);
        }
        else
        {
          this.floatDamage = dm;
          Invoke("addingProjectile", 0.68f); // sesuai delay anim nya
        }
      }

      // Next Attack
      GetRestAfterAttack();
    }


    /// <summary>
    /// Switches to idle only once, resetting timeAttack. Totems and dead units are left as they
    /// are.
    /// </summary>
    void StandBy()
    {
      if (thisIsTotem)
        return;

      if (isDead)
        return;

      Utils.Log("Stand bY");

      if (animState != "idle")
      {
        timeAttack = 0;
        animState = "idle";
        GetComponentInChildren<Animator>().SetTrigger(animState);
        GetComponentInChildren<Animator>().SetBool("walk", false);
      }

    }

    /// <summary>
    /// Walks at movementSpeed / 5 units per second; for example, 10 gives 2 units per second. Enemy
    /// units walk toward negative x and all other units toward positive x.
    /// </summary>
    protected virtual void Move()
    {
      if (thisIsTotem)
        return;

      // The walk trigger fires only on the change into walking, so it is not re-fired every frame.
      if (animState != "walk")
      {
        timeAttack = 0;
        animState = "walk";
        GetComponentInChildren<Animator>().SetTrigger(animState);
        GetComponentInChildren<Animator>().SetBool("walk", true);
      }

      float mulaMove = (movementSpeed * Time.deltaTime) / 5;

      Vector3 posTrans = transform.position;

      if (tag == "Enemy")
        posTrans.x += mulaMove * -1;
      else
        posTrans.x += mulaMove;

      this.transform.position = posTrans;
    }

    /// <summary>
    /// Each call adds one entry and schedules its own CountDamage 0.48 s later.
    /// </summary>
    public void getHit(int dmg, int color, string tag)
    {
      dmgEnemy.Add(new Damage(dmg, color, tag));
      Invoke("CountDamage", 0.48f);
    }

    /// <summary>
    /// Spell damage is shown red and lands after 1.2 s.
    /// </summary>
    public void GetHitBySpell(int dmgSpell, string tag)
    {
      dmgEnemy.Add(new Damage(dmgSpell, COLOR_RED, tag));
      Invoke("CountDamage", 1.2f);
    }

    /// <summary>
    /// Heals are marked green, so CountHeal picks them up and CountDamage does not.
    /// </summary>
    public void GetHealBySpell(int dmgSpell, string tag)
    {
      dmgEnemy.Add(new Damage(dmgSpell, COLOR_GREEN, tag));
      Invoke("CountHeal", 1.2f);
    }

    /// <summary>
    /// Applied at once, with no Invoke delay.
    /// </summary>
    public void GetHitByBullet(int dmg, int color, string tag)
    {
      dmgEnemy.Add(new Damage(dmg, color, tag));
      CountDamage();
    }

    /// <summary>
    /// Starts a 4 s pull at farMove units per second. A second pull restarts the timer and replaces
    /// the speed, and totems ignore pulls.
    /// </summary>
    public void GetPulledBySpell(int farMove)
    {
      if (!thisIsTotem)
      {
        pullFar = farMove;
        timerPulled = 4.0F;
      }

    }

    public void SetBarrierOnOff()
    {
      if (BarrierObject == null)
        return;

      BarrierObject.SetActive(isInvincible);
    }

    /// <summary>
    /// Takes the oldest entry that is not green, leaving pending heals for CountHeal. HP is then
    /// clamped to the range 0..HPpure.
    /// </summary>
    protected virtual void CountDamage()
    {
      Damage d = (Damage)System.Array.Find(dmgEnemy.ToArray(), e => ((Damage)e).color != COLOR_GREEN);

      int dmg = d.dmg;
      int color = d.color;

      dmgEnemy.Remove(d);

      if (!isInvincible && !(StageData.isPvP && StageData.asClient && thisIsTotem)) // the host sends the totems' lives
        HP -= dmg;

      if (HP < 0)
        HP = 0;

      if (HP > HPpure)
        HP = HPpure;

      App.GetInstance().battle.callHitImage(transform.position);
      DamageSpawn.ShowDamage(dmg, transform.position, NumberCreator.GetColor(color));

      // The host reports a kill before KillMonster sets isDead, so the !isDead check sends it only
      // once per unit.
      if (StageData.isPvP && !StageData.asClient)
      {
        if (thisIsTotem)
          BattlePlayPvP.mPvPInstance.SendTotemUpdateLife(this.name, HP);
        else
        {
          if (HP <= 0 && !isDead)
            BattlePlayPvP.mPvPInstance.SendKillMonster(this.name);
        }
      }

      // tercatat untuk mati, pake cara ini dulu.
      if (HP <= 0)
        KillMonster();

      // Refresh the HP bar
      if (GetComponent<HPbar>() != null)
        GetComponent<HPbar>().RefreshHealthBar(HP, HPpure);

      // A non-human totem plays a Hit reaction. Positive damage on the player's own totem also
      // flashes the screen red.
      if (thisIsTotem)
      {
        if (thisIsHuman == false)
          GetComponentInChildren<Animator>().SetTrigger("Hit");

        if (enemyMonster == false && dmg > 0)
        {
          BattleScreen.Instance.MakeBrightRed();
        }
      }




    }

    /// <summary>
    /// Takes the oldest green entry and makes its amount positive. A unit already at 0 HP is not
    /// revived, but the entry is still consumed.
    /// </summary>
    protected virtual void CountHeal()
    {
      Damage d = (Damage)System.Array.Find(dmgEnemy.ToArray(), e => ((Damage)e).color == COLOR_GREEN);
      int dmg = d.dmg;
      dmg = Mathf.RoundToInt(Mathf.Abs(dmg));
      dmgEnemy.Remove(d);

      if (HP <= 0)
        return;

      HP += dmg;

      if (HP > HPpure)
        HP = HPpure;

      DamageSpawn.ShowDamage(dmg, transform.position, NumberCreator.GREEN);

      if (StageData.isPvP && !StageData.asClient)
      {
        if (thisIsTotem)
          BattlePlayPvP.mPvPInstance.SendTotemUpdateLife(this.name, HP);
        else
        {
          if (HP <= 0)
            BattlePlayPvP.mPvPInstance.SendKillMonster(this.name);
        }
      }

      if (GetComponent<HPbar>() != null)
        GetComponent<HPbar>().RefreshHealthBar(HP, HPpure);

    }


    /// <summary>
    /// Gives each opponent within range its own damage roll, using the same formula as Attack. In
    /// PvP it sends every hit whether this side is host or client.
    /// </summary>
    protected void DoExplode()
    {
      GameObject[] enemies = GetAllEnemyAround();

      foreach (var item in enemies)
      {
        int dm = damage + (Mathf.RoundToInt((((UnityEngine.Random.Range(0, 10)) * damage) / 100f)));

        int otherType = item.GetComponent<Monsters>().type;
        float extraMultiplier = Utils.GetDamageMultiplierFromType(type, otherType);
        dm = Mathf.RoundToInt(dm * extraMultiplier);
        int color = extraMultiplier > 1 ? COLOR_ORANGE : extraMultiplier < 1 ? COLOR_BLUE : COLOR_RED;

        if (Utils.GetStageEntry().typeBG == 3 && type >= 16) // Required for dede stage
          dm = Mathf.RoundToInt(1.25f * dm);

        item.GetComponent<Monsters>().getHit(dm, color, gameObject.tag);

        if (StageData.isPvP)
        {
          if (item.GetComponent<Monsters>().thisIsTotem)
            BattlePlayPvP.mPvPInstance.SendTotemDamage(item.name, dm);
          else
            BattlePlayPvP.mPvPInstance.SendDamageCall(item.name, dm);
        }
      }

      SFXObject.Instance.PlaySoundExplode();
      GetComponentInChildren<Animator>().SetTrigger("attack");
    }

    /// <summary>
    /// Uses the same opponent selection and skips as ClosesEnemy. It returns every candidate within
    /// 0.2 + 0.6 × range on x rather than only the nearest, and the result can be empty.
    /// </summary>
    GameObject[] GetAllEnemyAround()
    {
      ArrayList tempAlt = new ArrayList();
      GameObject[] arrEnemy;

      if (tag == "Player")
      {
        arrEnemy = GameObject.FindGameObjectsWithTag("Enemy");
        GameObject[] arrNPCCaged = GameObject.FindGameObjectsWithTag("NPCCaged");
        if (arrNPCCaged != null)
          arrEnemy = CombineGameObjectArrays(arrEnemy, arrNPCCaged);

      }
      else
      {
        arrEnemy = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] arrNPCs = GameObject.FindGameObjectsWithTag("NPC");
        if (arrNPCs != null)
          arrEnemy = CombineGameObjectArrays(arrEnemy, arrNPCs);
      }

      float fRange = 0.2F + range * 0.6F;


      foreach (GameObject enemy in arrEnemy)
      {
        float myPosX = this.transform.position.x;
        float enemyPosX = enemy.transform.position.x;
        float distanceX = Mathf.Abs(myPosX - enemyPosX);

        bool isDead = false;
        isDead = enemy.GetComponent<Monsters>().isDead;

        float time = enemy.GetComponent<Monsters>().timerPulled;

        if (isDead || time > 0)
          continue;

        if (distanceX < fRange)
        {
          tempAlt.Add(enemy);
        }
      }

      return (GameObject[])tempAlt.ToArray(typeof(GameObject));
    }

    /// <summary>
    /// The isDead guard makes this run once. A non-totem starts the one-second removal timer,
    /// explodes if its skill is 25, drops a single reward roll if it is an Enemy, and tells
    /// BattlePlay if it is a boss. A dying totem sets the ending state and calls EndGame: false for
    /// the Player totem, true for the Enemy totem.
    /// </summary>
    public virtual void KillMonster()
    {
      if (isDead)
        return;

      isDead = true;

      if (!thisIsTotem)
      {
        timerDead = 0F;

        GetComponentInChildren<Animator>().SetBool("walk", false);
        GetComponentInChildren<Animator>().SetTrigger("back");

        if (skill == 25)
          DoExplode();

        if (tag == "Enemy" && !rewardOut)
        {
          // The roll is 0–9: rolls of 7–9 (30 percent) go to the ticket or treasure branch, and
          // rolls of 0–6 give coins.
          getReward(UnityEngine.Random.Range(0, 10));
          rewardOut = true;
        }

        if (isBoss)
          Common.BattlePlay.Instance.BossIsKilled();
      }

      if (thisIsTotem && tag == "Player")
      {
        MainBoardData.stateMacine = "ending";
        App.GetInstance().battle.EndGame(false);

        if (thisIsHuman)
          GetComponentInChildren<Animator>().SetTrigger("defeat");
        else
          GetComponentInChildren<Animator>().SetTrigger("Destroy");

      }
      else if (thisIsTotem && tag == "Enemy")
      {
        MainBoardData.stateMacine = "ending";
        App.GetInstance().battle.EndGame(true);

        if (thisIsHuman)
          GetComponentInChildren<Animator>().SetTrigger("defeat");
        else
          GetComponentInChildren<Animator>().SetTrigger("Destroy");
      }
    }

    /// <summary>
    /// Sets HP with no clamping or death handling, then refreshes the bar.
    /// </summary>
    public void UpdateHPDirectly(int value)
    {
      HP = value;
      if (GetComponent<HPbar>() != null)
        GetComponent<HPbar>().RefreshHealthBar(HP, HPpure);
    }

    /// <summary>
    /// Replaces the cap and refills HP to it. The HP bar is not refreshed here.
    /// </summary>
    public void SetHpPureDirectly(int value)
    {
      this.HPpure = value;
      this.HP = this.HPpure;
    }

    /// <summary>
    /// Uses rewardGame[2] for the ticket, [1] for treasure and [0] for coins. On a roll above 6 a
    /// ticket wins if BattlePlay allows one. Otherwise treasure drops while
    /// StageData.treasureCollect is below 8, and otherwise nothing drops. Lower rolls give 5–9
    /// coins.
    /// </summary>
    void getReward(int rewardNumber)
    {
      if (rewardNumber > 6)
      {
        if (Common.BattlePlay.Instance.CanGetTicket())
        {
          Common.BattlePlay.Instance.GiveTicketToPlayer();

          Instantiate(rewardGame[2], transform.position, Quaternion.identity); // ticket always one
          StageData.getTicket = true;

          if (BattleScreen.Instance != null)
            BattleScreen.Instance.PlayGetTicket();
        }

        // kalo ga bisa dapet tiket dan treasure masih bisa dapet treasure
        else if (StageData.treasureCollect < 8)
        {
          GameObject go = (GameObject)Instantiate(rewardGame[1], transform.position, Quaternion.identity);
          StageData.treasureCollect++;
          go.GetComponent<CoinOut>().rot = 90f;
          go.GetComponent<CoinOut>().endingY = 3f;

          if (BattleScreen.Instance != null)
            BattleScreen.Instance.PlayGetTreasure();
        }

      }
      else
      {
        int coinCount = UnityEngine.Random.Range(5, 10);

        StageData.goldCollect += coinCount;

        callCoin(coinCount);

        if (BattleScreen.Instance != null)
          BattleScreen.Instance.PlayGetCoin();
      }

    }


    /// <summary>
    /// Spawns one coin object per coin counted. Each gets a random rot of 25–99 and endingY 3.
    /// </summary>
    void callCoin(int howMuch)
    {
      for (int i = 0; i < howMuch; i++)
      {
        GameObject go = (GameObject)Instantiate(rewardGame[0], transform.position, Quaternion.identity);
        go.GetComponent<CoinOut>().rot = UnityEngine.Random.Range(25, 100);
        go.GetComponent<CoinOut>().endingY = 3f;
      }
    }

    /// <summary>
    /// Reuses the first inactive pooled bullet and resets its position, type, target and damage. If
    /// the pool is empty or every bullet is active, it creates a new bullet parented to this unit
    /// and adds it to poolB. Reused bullets keep the goToRight value they were created with.
    /// </summary>
    void addingProjectile()
    {
      if (poolB.Count <= 0)
      {
        GameObject addNew = (GameObject)Instantiate(bulletObj, transform.position, Quaternion.identity);
        addNew.GetComponent<BulletMonster>().typeMonster = this.type;
        addNew.GetComponent<BulletMonster>().target = this.enemyTarget;
        addNew.GetComponent<BulletMonster>().damageBullet = floatDamage;

        if (this.tag == "Player")
          addNew.GetComponent<BulletMonster>().goToRight = true;

        addNew.transform.parent = this.transform;
        poolB.Add(addNew);
      }
      else
      {
        int poolCount = poolB.Count;
        for (int i = 0; i < poolCount; i++)
        {
          GameObject addNew = (GameObject)poolB[i];
          if (addNew.activeSelf == false)
          {
            addNew.transform.position = transform.position;
            addNew.GetComponent<BulletMonster>().typeMonster = this.type;
            addNew.GetComponent<BulletMonster>().target = this.enemyTarget;
            addNew.GetComponent<BulletMonster>().RefreshBullet();
            addNew.GetComponent<BulletMonster>().damageBullet = floatDamage;
            break;
          }
          else
          {
            // A new bullet is made only after the last pooled bullet has also been found active.
            if (i + 1 == poolCount)
            {
              GameObject newBullet = (GameObject)Instantiate(bulletObj, transform.position, Quaternion.identity);
              newBullet.GetComponent<BulletMonster>().typeMonster = this.type;
              newBullet.GetComponent<BulletMonster>().target = this.enemyTarget;
              newBullet.GetComponent<BulletMonster>().damageBullet = floatDamage;
              if (this.tag == "Player")
                newBullet.GetComponent<BulletMonster>().goToRight = true;

              newBullet.transform.parent = this.transform;
              poolB.Add(newBullet);
            }
          }
        }

      }
    }


    /// <summary>
    /// Reruns InitMonster from outside. Unlike Start, it does not reset HPpure.
    /// </summary>
    public void CallInit()
    {
      InitMonster();
    }

    /// <summary>
    /// Scales damage and HP by 1.05 per level and floors them. For example, diflevel 3 gives
    /// ×1.157625, so damage 50 becomes 57 and HP 200 becomes 231. HPpure is not changed.
    /// </summary>
    public void UpdateStats(int diflevel)
    {
      float addMultiplier = Mathf.Pow(1.05f, diflevel);

      damage = Mathf.FloorToInt(damage * addMultiplier);

      HP = Mathf.FloorToInt(HP * addMultiplier);
    }

    /// <summary>
    /// Shifts every child sprite's sortingOrder by num, keeping their relative order.
    /// </summary>
    public void ChangeLayerOrders(int num)
    {
      SpriteRenderer[] daSprites = this.GetComponentsInChildren<SpriteRenderer>();
      for (int i = 0; i < daSprites.Length; i++)
      {
        daSprites[i].sortingOrder += num;
      }
    }

  }

}
