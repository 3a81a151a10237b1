/*
 * Spawns a copy of the asap prefab at posCreate, mirroring it horizontally when this object's
 * parent is tagged Enemy.
 */
using UnityEngine;


public class CreateEffects : MonoBehaviour {
	public Transform posCreate;
	public GameObject asap;

	public void CreateAsap(){
		GameObject tmp = (GameObject)Instantiate (asap);
		tmp.transform.position = posCreate.position;
		if (transform.parent.tag == "Enemy") {
			tmp.transform.localScale = new Vector3 (-1, 1, 1);
		}
	}
}
