/*
 * Destroys its game object when Ending runs; Start and Update do nothing.
 */
using UnityEngine;

public class FreezEffect : MonoBehaviour {
    
	void Start () {
	
	}
	
	void Update () {
	
	}

    void Ending()
    {
        Destroy(this.gameObject);
    }
}
