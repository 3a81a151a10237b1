/*
 * Writes a fixed intro-movie notice into this object's GUIText component when the object starts.
 */
using UnityEngine;

public class disclaimertext : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<GUIText>().text = "Displaying Movie for intro of the game \n \n" +
										"Movie will tell the \nbackground story of the game \n \n" +
										"[Tap on screen to continue]\n ";
	}
}
