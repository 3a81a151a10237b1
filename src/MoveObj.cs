using UnityEngine;

public class MoveObj : MonoBehaviour {

	public float spd = 2f;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
		Vector3 tmpPos = transform.position;
		// Moves along world x at spd units per second. A negative spd moves it left.
		tmpPos.x += Time.deltaTime * spd;
		transform.position = tmpPos;
	}
}
