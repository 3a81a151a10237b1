/*
 * Fades an Image from fully opaque to transparent in about half a second after each TurnBright
 * call. The Image starts invisible, and the fade stops once alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

public class AutoDisappear : MonoBehaviour {

	protected float	alpha = 1.0f;
	protected Color tmpColor = Color.white;

	void Start () 
	{
		alpha = 0f;
		UpdateImage ();
	}

	void Update () 
	{
		if (alpha <= 0f) {
			return;
		}

		alpha -= Time.deltaTime * 2f;
		UpdateImage ();
	}

	public void TurnBright()
	{
		alpha = 1.0f;
		UpdateImage ();
	}

	protected void UpdateImage()
	{
		tmpColor.a = alpha;
		GetComponent<Image> ().color = tmpColor;
	}
}
