using System.Collections.Generic;
using UnityEngine;

// Keeps the prefabs the screens show (monsters, their icons and faces) once loaded. The SaveCacheObjects scene loads
// them all, a few each frame, before the game goes on; it is kept across scenes.
public class CacheObject : MonoBehaviour {

	protected const int LOADS_PER_FRAME = 10;

	protected Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
	protected List<string> toLoad = new List<string>();
	protected int totalNeeded;

	private static CacheObject instance = null;
	public static CacheObject Instance {
		get { return instance; }
	}

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void SetAllLoadedItemsNeeded() {
		toLoad.Clear();
		for (int i = 1; i < Dictionary.MonsterDict.MonsterName.Length; i++) {
			string name = Dictionary.MonsterDict.MonsterName[i];
			toLoad.Add("Monsters/" + name);
			toLoad.Add("Icons/Icon_" + name);
			toLoad.Add("Faces/Face-" + name);
		}
		toLoad.RemoveAll(path => loaded.ContainsKey(path));
		totalNeeded = toLoad.Count;
	}

	void Update() {
		for (int i = 0; i < LOADS_PER_FRAME && toLoad.Count > 0; i++) {
			GetResourcesLoad(toLoad[0]);
			toLoad.RemoveAt(0);
		}
	}

	public float GetTotalLoadPercentage() {
		if (totalNeeded == 0)
			return 1f;
		return 1f - (float)toLoad.Count / totalNeeded;
	}

	public bool CheckLoader() {
		return toLoad.Count == 0;
	}

	public GameObject GetResourcesLoad(string path) {
		GameObject obj;
		if (!loaded.TryGetValue(path, out obj) || obj == null) {
			obj = Resources.Load(path) as GameObject;
			loaded[path] = obj;
		}
		return obj;
	}
}
