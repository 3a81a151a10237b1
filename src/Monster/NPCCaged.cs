/*
 * A fairy NPC locked in a cage, which Player units must break. While caged it is tagged NPCCaged
 * so Player units target it, and it does not move. Hits from Player units lower only the cage's
 * HP. At zero the cage opens, the unit is retagged NPC and walks like a fairy, and from then on
 * only hits from Enemy units damage it.
 */
using UnityEngine;
using Common;

namespace Monster
{
  public class NPCCaged : NPCFairy
  {
    /// <summary>
    /// Cage health is fixed at 500 and refilled on every init.
    /// </summary>
    protected const int TOTALHPCAGE = 500;

    public GameObject cageHP;
    public GameObject npcHP;
    public GameObject cage;

    protected bool isBroken;
    protected int curHPCage = TOTALHPCAGE;

    /// <summary>
    /// Runs the fairy setup first, then overwrites its NPC tag.
    /// </summary>
    protected override void InitMonster()
    {
      base.InitMonster();

      gameObject.tag = "NPCCaged";

      cageHP.SetActive(true);
      npcHP.SetActive(false);
      cage.SetActive(true);

      curHPCage = TOTALHPCAGE;

      isBroken = false;
    }

    protected override void UpdateMonster()
    {
      if (MainBoardData.stateMacine != "playing")
        return;

      if (isDead)
        UpdateDeadMonster();
      else if (isBroken && !isSaved)
      {
        if (!isStunned)
          Move();
        else
          UpdateStunMonster();
      }
    }

    /// <summary>
    /// Always consumes the oldest queued entry. Entries from the side that cannot hurt the current
    /// state are simply dropped.
    /// </summary>
    protected override void CountDamage()
    {
      if (isBroken)
      {
        Damage dd = (Damage)dmgEnemy[0];

        string dmgTag = dd.enemyTag;

        if (dmgTag == "Enemy")
          base.CountDamage();
        else
          dmgEnemy.RemoveAt(0);
      }
      else
      {
        Damage dd = (Damage)dmgEnemy[0];

        int dmg = dd.dmg;
        int color = dd.color;
        string dmgTag = dd.enemyTag;

        dmgEnemy.RemoveAt(0);

        if (dmgTag == "Player")
        {
          curHPCage -= dmg;

          if (curHPCage < 0)
            curHPCage = 0;

          App.GetInstance().battle.callHitImage(transform.position);
          DamageSpawn.ShowDamage(dmg, transform.position, NumberCreator.GetColor(color));

          if (curHPCage <= 0)
          {
            ReleaseFairy();
          }

          RefreshCageHealthBar();
        }
      }

    }

    protected void RefreshCageHealthBar()
    {
      Utils.Log("curHPCage " + curHPCage + " " + TOTALHPCAGE);
      if (cageHP.GetComponent<HPbar>() != null)
        cageHP.GetComponent<HPbar>().RefreshHealthBar(curHPCage, TOTALHPCAGE);
    }

    /// <summary>
    /// Swaps the cage bar for the NPC bar, and the NPC tag makes the unit an Enemy target.
    /// </summary>
    protected void ReleaseFairy()
    {
      isBroken = true;
      gameObject.tag = "NPC";

      cageHP.SetActive(false);
      npcHP.SetActive(true);
      cage.SetActive(false);
    }

  }
}
