/*
 * Shows the fusion's monsters as idle display copies under the slot objects and plays the fusion.
 * CreateAMonster builds createdMonsters from PlayerData.indexMonsterInFusion. AnimateFusion starts
 * timerFusion, and Update then pulls each material copy toward slot 0 until it hands over to the
 * monster update popup.
 */
using UnityEngine;

// MonsterUpgradeScreen's camera: the monster being fused (slot 0) and its materials (slots 1..3)
public class FusionShow : TeamShow {

	public AudioClip fusionSFX;

	protected const float LONG_FUSION = 1.5f;
	/// <summary>
	/// A negative value means idle; AnimateFusion sets it to 0 and Update counts seconds up from
	/// there.
	/// </summary>
	protected float timerFusion = -1f;

	protected override void CreateAMonster()
	{
		DestroyAllCreatedMonsters();

		for(int i=0; i<monsters.Length && i<PlayerData.indexMonsterInFusion.Length; ++i)
		{
			int pos = PlayerData.indexMonsterInFusion[i];
			if(pos == -1 || PlayerData.inventory[pos] <= 0)continue;

			string monName = Dictionary.MonsterDict.MonsterName[PlayerData.inventory[pos]];
			GameObject m = CacheObject.Instance.GetResourcesLoad("Monsters/" + monName);
			GameObject newMon = (GameObject)Instantiate(m, new Vector3(0,0,0), Quaternion.identity);
			newMon.transform.parent = monsters[i].transform;
			newMon.transform.localPosition = Vector3.zero;

			Destroy(newMon.GetComponent<Monster.Monsters>());

			newMon.GetComponentInChildren<Animator>().SetTrigger("idle");

			createdMonsters[i] = newMon;
		}
	}

	// the materials fly into the monster being fused, then the update popup adds their XP
	public void AnimateFusion()
	{
		BGMMusic.Instance.StopMusic();
		SFXObject.Instance.PlaySoundFX(fusionSFX);
		timerFusion = 0f;
	}

	void Update()
	{
		if(timerFusion < 0)return;

		timerFusion += Time.deltaTime;
		// After 0.75 s, t = 0.75 / 1.5 = 0.5, so a material sits halfway to slot 0.
		float t = timerFusion / LONG_FUSION;
		for(int i=1; i<createdMonsters.Length; ++i)
		{
			if(createdMonsters[i] != null)
			{
				createdMonsters[i].transform.position = Vector3.Lerp(monsters[i].transform.position, monsters[0].transform.position, t);
			}
		}

		if(t >= 1f)
		{
			// Reset first so the screen change and the leveling run only once.
			timerFusion = -1f;
			MainScreen.Instance.GoToMonsterUpdate();
			MonsterUpdatePopup.Instance.AddLevelingUp();
		}
	}
}
