/*
 * A friendly NPC that walks toward negative x and counts as saved once its x reaches the player
 * shaman's x. Enemy units target it through its NPC tag. Each hit that does not kill it stuns it
 * for 0.5 s, during which it stands idle. Its death only notifies BattlePlay and removes the
 * object after one second, replacing the base rewards, explosion and end-game logic.
 */
using UnityEngine;
using Common;

namespace Monster
{
  public class NPCFairy : Monsters
  {
    protected bool isSaved;
    protected bool isStunned;
    /// <summary>
    /// While stunned this counts up from 0 and ends the stun at 0.5.
    /// </summary>
    protected float timerStunned = -1f;

    protected override void InitMonster()
    {
      base.InitMonster();

      this.isDead = false;
      this.isSaved = false;

      isStunned = false;
      timerStunned = -1f;

      this.gameObject.tag = "NPC";
    }

    /// <summary>
    /// A saved fairy stands still and does nothing more, but it can still be killed.
    /// </summary>
    protected override void UpdateMonster()
    {
      if (MainBoardData.stateMacine != "playing")
        return;

      if (isDead)
        UpdateDeadMonster();
      else if (!isSaved)
      {
        if (!isStunned)
          Move();
        else
          UpdateStunMonster();
      }
    }

    /// <summary>
    /// Same one-second delay before Destroy as the base class, without the death effect.
    /// </summary>
    protected void UpdateDeadMonster()
    {
      if (timerDead > 1)
        return;

      timerDead += Time.deltaTime;
      if (timerDead > 1f)
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Once the 0.5 s has passed, the early return keeps the timer from growing further.
    /// </summary>
    protected void UpdateStunMonster()
    {
      if (timerStunned >= 0.5f)
        return;

      timerStunned += Time.deltaTime;

      if (timerStunned >= 0.5F)
        isStunned = false;
    }

    /// <summary>
    /// Always walks toward negative x, whatever its tag.
    /// </summary>
    protected override void Move()
    {
      if (animState != "walk")
      {
        animState = "walk";
        GetComponentInChildren<Animator>().SetTrigger(animState);
      }

      float mulaMove = (movementSpeed * Time.deltaTime) / 5;

      Vector3 nextPosition = transform.position;
      nextPosition.x += mulaMove * -1;

      this.transform.position = nextPosition;

      float posShaman = BattlePlay.Instance.shamanPlayer.transform.position.x;

      // Saving fires once because isSaved stops any further Move calls.
      if (nextPosition.x <= posShaman)
      {
        // get saved by Oti
        NPCSaved();
      }
    }

    protected void NPCSaved()
    {
      isSaved = true;

      animState = "idle";
      GetComponentInChildren<Animator>().SetTrigger(animState);

      Common.BattlePlay.Instance.NPCReachedPlayer();
    }

    /// <summary>
    /// Hits that arrive after death are ignored. A surviving hit restarts the stun.
    /// </summary>
    protected override void CountDamage()
    {
      if (isDead)
        return;

      Damage dd = (Damage)dmgEnemy[0];

      int dmg = dd.dmg;
      int color = dd.color;

      dmgEnemy.RemoveAt(0);

      HP -= dmg;

      if (HP < 0)
        HP = 0;


      App.GetInstance().battle.callHitImage(transform.position);
      DamageSpawn.ShowDamage(dmg, transform.position, NumberCreator.GetColor(color));

      // tercatat untuk mati, pake cara ini dulu.
      if (HP <= 0)
        KillMonster();
      else
        StunMonster();

      RefreshHealthBar();
    }

    protected void StunMonster()
    {
      isStunned = true;
      timerStunned = 0;

      animState = "idle";
      GetComponentInChildren<Animator>().SetTrigger(animState);
    }




    protected void RefreshHealthBar()
    {
      if (GetComponent<HPbar>() != null)
        GetComponent<HPbar>().RefreshHealthBar(HP, HPpure);
    }

    /// <summary>
    /// Replaces the base kill: no reward, explosion or end-game handling, only the death animation
    /// and the BattlePlay notice.
    /// </summary>
    public override void KillMonster()
    {
      if (isDead)
        return;

      isDead = true;
      timerDead = 0F;

      GetComponentInChildren<Animator>().SetTrigger("back");

      Common.BattlePlay.Instance.NPCGetKilled();

    }

  }
}
