/*
 * Shows the player's team as display copies of monster prefabs, one under each slot in monsters.
 * Awake, every Show(true) and every RefreshTeamMonster call destroy the previous copies and
 * rebuild them from PlayerData.playerTeam.
 */
using UnityEngine;

public class TeamShow : MonoBehaviour {
	
	public GameObject[] monsters;
	/// <summary>
	/// Fixed at 4 and indexed like monsters, so monsters must hold at most four slots.
	/// </summary>
	protected GameObject[] createdMonsters = new GameObject[4];

	void Awake()
	{
		CreateAMonster();
	}
	
	public void Show (bool isShow) {

		this.gameObject.SetActive(isShow);

		if(!isShow)
		{
			return;
		}
		
		CreateAMonster();
	}
	
	protected void DestroyAllCreatedMonsters()
	{
		for(int i=0; i<createdMonsters.Length; ++i)
		{
			if(createdMonsters[i] != null)
			{
				Destroy(createdMonsters[i]);
			}
		}
		
		createdMonsters = new GameObject[4];

	}
	
	protected virtual void CreateAMonster()
	{
		DestroyAllCreatedMonsters();
		
		for(int i=0; i<monsters.Length; ++i)
		{
			int monId = PlayerData.playerTeam[i];
			
			// Empty slots are marked by -1 or by the name "none" and are skipped, leaving that
			// slot's entry null.
			if(monId == -1)continue;
			
			string monName = Dictionary.MonsterDict.MonsterName[monId];

			if(monName =="none")continue;

			GameObject m = CacheObject.Instance.GetResourcesLoad("Monsters/" + monName);
			GameObject newMon = (GameObject)Instantiate(m, new Vector3(0,0,0), Quaternion.identity);
			// Spawned at the origin, then parented and zeroed locally so it sits exactly on the
			// slot.
			newMon.transform.parent = monsters[i].transform;
			newMon.transform.localPosition = Vector3.zero;
			
			Destroy(newMon.GetComponent<Monster.Monsters>());//gak boleh ada script monster
			
			// The copy keeps its child Animator, which is put in its idle trigger.
			newMon.GetComponentInChildren<Animator>().SetTrigger("idle");
			
			createdMonsters[i] = newMon;
			
		}
	}
	
	public void RefreshTeamMonster()
	{
		CreateAMonster();
	}
}
