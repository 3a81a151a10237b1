/*
 * Shows three star sprites for a stage. starSprites[0] is used where the stored value equals
 * CLEARED (1), and starSprites[1] for any other value.
 */
using UnityEngine;
using Common;

public class StageStars : MonoBehaviour {

	private const int CLEARED		= 1;
	private const int UNCLEARED	= 0;

	public SpriteRenderer[] StarsObj;
	public Sprite[] starSprites;

	public void SetStars(int stageNum)
	{
		// stageNum is 1-based and each stage owns three consecutive entries. For example, stage 2
		// reads indices 3, 4 and 5 of StageData.starStage.
		int starIndex = (stageNum - 1) * 3;
		int star1 = StageData.starStage[starIndex];
		int star2 = StageData.starStage[starIndex + 1];
		int star3 = StageData.starStage[starIndex + 2];

		if (star1 == CLEARED) {
			StarsObj [0].sprite = starSprites [0];
		} else {
			StarsObj[0].sprite = starSprites[1];
		}
		if (star2 == CLEARED) {
			StarsObj [1].sprite = starSprites [0];
		} else {
			StarsObj[1].sprite = starSprites[1];
		}
		if (star3 == CLEARED) {
			StarsObj [2].sprite = starSprites [0];
		} else {
			StarsObj[2].sprite = starSprites[1];
		}
	}

	/// <summary>
	/// The same mapping as above, applied to values supplied by the caller instead of StageData.
	/// </summary>
	public void SetStars(int star1, int star2, int star3)
	{
		if (star1 == CLEARED) {
			StarsObj [0].sprite = starSprites [0];
		} else {
			StarsObj[0].sprite = starSprites[1];
		}
		if (star2 == CLEARED) {
			StarsObj [1].sprite = starSprites [0];
		} else {
			StarsObj[1].sprite = starSprites[1];
		}
		if (star3 == CLEARED) {
			StarsObj [2].sprite = starSprites [0];
		} else {
			StarsObj[2].sprite = starSprites[1];
		}
	}
}
