/*
 * Drives a monster's projectile. A typeBullet 0 bullet flies along x at 15 units per second and
 * strikes its target once it passes the target's x. A typeBullet 1 bullet is placed on the target
 * when refreshed and does not move. Damage combines a random bonus with Common.Utils' type
 * multiplier. SplashDamage applies the same damage rule to every opposing object within 0.9 units
 * along x.
 */
using UnityEngine;

public class BulletMonster : MonoBehaviour {

	public bool goToRight;
	public GameObject target;
	public int typeBullet;
	public int damageBullet;
	public int typeMonster;

	/// <summary>
	/// Half-width of the splash band, in world units along x.
	/// </summary>
	float bigSplash = 0.9f;

	void Start () {
		RefreshBullet ();
	}

	// Update is called once per frame
	void Update () {
		if (typeBullet == 0) {
			move ();
		}
	}

	public void DeactiveBullet(){
		gameObject.SetActive (false);
	}

	public void RefreshBullet(){
		transform.localScale = new Vector3 (1, 1, 1);
		// Only type 1 snaps onto the target here; type 0 keeps whatever position it was given.
		if (typeBullet == 1) {
			transform.position = target.transform.position;
		}
		gameObject.SetActive (true);
	}

	void move(){
		Vector3 tmpPos = transform.position;
		// Random.Range with ints returns 0 to 9, and the division is integer division. Example:
		// damageBullet 50 with a roll of 7 gives 350 / 100 = 3, so the damage is 53.
		int tmpDamage = damageBullet + Mathf.RoundToInt(Random.Range(0,10)*damageBullet/100);

		int tmpType = target.GetComponent<Monster.Monsters>().type;
		float multiDamage = Common.Utils.GetDamageMultiplierFromType(typeMonster, tmpType);
		tmpDamage = Mathf.RoundToInt(tmpDamage * multiDamage);
		// showType is passed to GetHitByBullet: 2 when the multiplier is above 1, 3 when it is
		// below 1, and 0 when it is exactly 1.
		int showType = (multiDamage > 1.0f ? 2 : (multiDamage < 1.0f ? 3 : 0));

		if (goToRight) {
			tmpPos.x += 15*Time.deltaTime;
			// The check uses the position from before this frame's step, so the hit registers one
			// frame after the bullet crosses the target. Right-moving bullets report "Player" as
			// the side string.
			if (transform.position.x > target.transform.position.x) {
				target.GetComponent<Monster.Monsters> ().GetHitByBullet (tmpDamage, showType, "Player");
				DeactiveBullet ();
			}
		} else {
			tmpPos.x -= 15*Time.deltaTime;
			if (transform.position.x < target.transform.position.x) {
				target.GetComponent<Monster.Monsters> ().GetHitByBullet (tmpDamage, showType, "Enemy");
				DeactiveBullet ();
			}
		}
		transform.position = tmpPos;
	}

	void SplashDamage()
	{
		GameObject[] enemyMonsters;
		// Right-moving bullets search objects tagged Enemy, and left-moving ones search objects
		// tagged Player.
		if (goToRight) {
			enemyMonsters = GameObject.FindGameObjectsWithTag ("Enemy");
		} else {
			enemyMonsters = GameObject.FindGameObjectsWithTag ("Player");
		}
		float max = transform.position.x + bigSplash;
		float min = transform.position.x - bigSplash;
		foreach (GameObject enemy in enemyMonsters) {
			int tmpDamage = damageBullet + Mathf.RoundToInt(Random.Range(0,10)*damageBullet/100);

			int tmpType = enemy.GetComponent<Monster.Monsters>().type;
			float multiDamage = Common.Utils.GetDamageMultiplierFromType(typeMonster, tmpType);
			tmpDamage = Mathf.RoundToInt(tmpDamage * multiDamage);
			int showType = (multiDamage > 1.0f ? 2 : (multiDamage < 1.0f ? 3 : 0));

			// Both bounds are exclusive, so an object exactly 0.9 away is not hit.
			if (enemy.transform.position.x > min && enemy.transform.position.x < max) {
				if (goToRight)
					enemy.GetComponent<Monster.Monsters> ().GetHitByBullet (tmpDamage, showType, "Player");
				else
					enemy.GetComponent<Monster.Monsters> ().GetHitByBullet (tmpDamage, showType, "Enemy");
				Common.Utils.Log (enemy.name);
			}
		}
	}
}
