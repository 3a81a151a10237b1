/*
 * Swaps the SpriteRenderer between two sprites only when the requested state changes; since isUp
 * starts true, a first SetActive(true) leaves the scene's sprite in place.
 */
using UnityEngine;

public class ToogleImage : MonoBehaviour {

	public Sprite activeImage;
	public Sprite inactiveImage;

	private bool isUp = true;

	public void SetActive(bool act)
	{
		if(isUp != act)
		{
			isUp = act;

			if(isUp){
				GetComponent<SpriteRenderer>().sprite = activeImage;
			}else{
				GetComponent<SpriteRenderer>().sprite = inactiveImage;
			}
		}
	}
}
