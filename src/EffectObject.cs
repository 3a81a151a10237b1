using UnityEngine;

public class EffectObject : MonoBehaviour {

	private float timer = 0f;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		// The object destroys itself about one second after it appears.
		timer += Time.deltaTime;
		if (timer >= 1f) {
			RemoveMe ();
		}
	}

	void RemoveMe(){
		Destroy (gameObject);
	}
}
