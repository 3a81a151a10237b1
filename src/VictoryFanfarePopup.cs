/*
 * Popup whose lighting object turns about its local z axis by minus 90 degrees per second.
 */
using UnityEngine;

public class VictoryFanfarePopup : PopupScreen
{
   public GameObject lighting;

	void Update ()
	{
		RotateLighting();
	}

	protected void RotateLighting ()
	{
		Vector3 localAngles = lighting.transform.localEulerAngles;
		localAngles.z -= Time.deltaTime * 90;
		lighting.transform.localEulerAngles = localAngles;
	}
}
