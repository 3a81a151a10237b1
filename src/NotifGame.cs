/*
 * Floats a sprite up 0.5 units per second and fades its alpha 0.3 per second while isShow is set;
 * at zero alpha endingAction resets position and alpha and clears isShow.
 */
using UnityEngine;

public class NotifGame : MonoBehaviour {
	public bool isShow = false;
	
	void Start () {
	
	}
	
	private void endingAction () {
		Color temp = GetComponent<SpriteRenderer>().color;
		transform.position = new Vector3(8.73f, -3.5f, 0f);
		temp.a = 1f;
		GetComponent<SpriteRenderer>().color = temp;
		isShow = false;
	}
	// Update is called once per frame
	void Update () {
		if (isShow) {
			Vector3 temp = transform.position;
			
			temp.y += 0.5f * Time.deltaTime;
			
			transform.position = temp;
			
			Color temp2 = GetComponent<SpriteRenderer>().color;
			
			temp2.a = temp2.a - 0.3f*Time.deltaTime;
			
			GetComponent<SpriteRenderer>().color = temp2;
			
			// From alpha 1 this is reached after about 3.3 seconds.
			if (temp2.a <= 0)
			{
				endingAction();
			}
			
		}
	}
}
