using UnityEngine;
using UnityEngine.UI;

// a stage's fire on the world map (MainScreen.fires) with its three stars: casual, hard, challenge
public class CoinButton : MonoBehaviour
{
	public Image[] cStars;
	public Sprite starOn;
	public Sprite starOff;

	public void SetStars(int star1, int star2, int star3)
	{
		int[] stars = { star1, star2, star3 };
		for (int i = 0; i < cStars.Length; i++)
			cStars[i].sprite = stars[i] == 1 ? starOn : starOff;
	}

	// the stars its stage has now
	public void SetStars()
	{
		int starIndex = System.Array.IndexOf(MainScreen.Instance.fires, gameObject) * 3;
		SetStars(StageData.starStage[starIndex], StageData.starStage[starIndex + 1], StageData.starStage[starIndex + 2]);
	}
}
