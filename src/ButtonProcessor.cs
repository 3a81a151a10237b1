using UnityEngine;

// What a ButtonCustom does when tapped, by the number its scene gives it (funtionInt). The scenes that gave the numbers are not here.
public static class ButtonProcessor {

	public static void ProcessButton(int funtionInt) {
		Debug.Log("ButtonCustom " + funtionInt);
	}
}
