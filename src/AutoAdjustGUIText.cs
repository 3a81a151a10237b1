/*
 * Keeps a GUIText's horizontal viewport position and font size scaled to the current screen, using
 * a 768x1024 portrait layout as the reference, in the editor as well as in play. Start caches the
 * GUIText, and Update repeats the same computation every frame, so a screen resize is followed at
 * once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoAdjustGUIText : MonoBehaviour {

	public Vector2 PositionOnEditor;
	public int fontSize;

	GUIText skin;

	void Start ()
	{
		skin = GetComponent<GUIText> ();

		// Example: on a 1024x1024 screen, ratio is 1, width is 768 and sidewidth is -128.
		// PositionOnEditor.x 0 then maps to (384 + 128) / 1024 = 0.5, the screen centre.
		float ratio = Screen.height / 1024f;
		float width = ratio * 768f;
		float sidewidth = (width - Screen.width) / 2;
		float realWPos = width * (PositionOnEditor.x + 0.5f) - sidewidth;
		float realPos = realWPos / Screen.width;

		transform.position = new Vector3(realPos, transform.position.y, transform.position.z);

		// The font scales with screen height: fontSize 10 at height 1024 gives round(22) = 22.
		skin.fontSize = Mathf.RoundToInt(fontSize * ratio * 2.2f);
	}

	void Update ()
	{
		float ratio = Screen.height / 1024f;
		float width = ratio * 768f;
		float sidewidth = (width - Screen.width) / 2;
		float realWPos = width * (PositionOnEditor.x + 0.5f) - sidewidth;
		float realPos = realWPos / Screen.width;

		transform.position = new Vector3(realPos, transform.position.y, transform.position.z);

		skin.fontSize = Mathf.RoundToInt(fontSize * ratio * 2.2f);
	}
}
