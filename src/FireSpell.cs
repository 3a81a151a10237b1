/*
 * Slides the object down at 6 units per second while it is above y 8.9, and hides it when
 * EndingAnim runs.
 */
using UnityEngine;

public class FireSpell : MonoBehaviour {

	void Start () {
	}

    void Update() {
        Vector3 temp = this.transform.position;
        temp.y -= 6.0f * Time.deltaTime ;
        if (this.transform.position.y > 8.9f)
        {
            this.transform.position = temp;
        }
    }

    void EndingAnim()
    {
        this.gameObject.SetActive(false);
    }
}
