/*
 * Toggles the shared MainBoardData.autoSummon flag and shows a sprite matching it. Update re-reads
 * the flag each frame, so changes made elsewhere also refresh the image.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class ButtonAuto : MonoBehaviour {

	public Sprite imageOff;
	public Sprite imageOn;

	bool on;

	void Start ()
	{
		ChangeImage ();
	}

	void Update ()
	{
		if (on != MainBoardData.autoSummon) {
			ChangeImage ();
		}
	}
		
	public void AutoSummon()
	{
		MainBoardData.autoSummon = !MainBoardData.autoSummon;
		ChangeImage ();
	}

	private void ChangeImage()
	{
		on = MainBoardData.autoSummon;
		// When auto-summon is on, imageOff is shown, and when it is off, imageOn is shown.
		if (on) {
			GetComponent<Image> ().sprite = imageOff;
		} else {
			GetComponent<Image> ().sprite = imageOn;
		}
	}

}
