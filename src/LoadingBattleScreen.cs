/*
 * Shows a fixed five-second battle loading screen driven by elapsed time rather than by real load
 * progress. Start opens a popup for one random monster from the three- to six-star lists. Each
 * Update then adds the frame time, fills the bar in proportion and steps the status text once per
 * second. It loads the GameArea scene once the timer passes five seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingBattleScreen : MonoBehaviour
{
	protected bool isFilling;
	/// <summary>
	/// Seconds since Start, summed from Time.deltaTime. For example, 2.5 gives a half-full bar and
	/// shows statuses[2].
	/// </summary>
	protected float timer;

	protected const float MAXIMUM_TIME = 5.0f;

	public Image fillBar;
	public Text statusText;
    public GameObject PopupMonsterStatusScreen;

	protected string[] statuses =
	{
		"Taunting opponent",
		"Preparing troops",
		"Preparing resources",
		"Preparing strategy",
		"Praying"
	};

	void Start ()
	{
        RandomlyShowMonsterStatusOnlyScreen();

        isFilling = true;
		timer = 0.0f;

		statusText.text = statuses[0];
	}

	void Update ()
	{
		UpdateFill();
	}

	protected void UpdateFill ()
	{
		if (!isFilling) {
			return;
		}

		timer += Time.deltaTime;

		fillBar.fillAmount = timer/MAXIMUM_TIME;

		if (timer < 1.0f) {
			statusText.text = statuses[0];
		} else if (timer < 2.0f) {
			statusText.text = statuses[1];
		} else if (timer < 3.0f) {
			statusText.text = statuses[2];
		} else if (timer < 4.0f) {
			statusText.text = statuses[3];
		} else if (timer < 5.0f) {
			statusText.text = statuses[4];
		}

		// The test is strictly greater, so statuses[4] stays up until the first frame past five
		// seconds. Clearing isFilling then stops any further scene loads.
		if (timer > MAXIMUM_TIME) {
			isFilling = false;
			Common.Utils.Log("Finsih load ");
			SceneManager.LoadScene("GameArea");
		}
	}

    protected void RandomlyShowMonsterStatusOnlyScreen()
    {
        int[] temp3Monster = Dictionary.MonsterDict.GetStarThreeMonster(true);
        int[] temp4Monster = Dictionary.MonsterDict.GetStarFourMonster(true);
        int[] temp5Monster = Dictionary.MonsterDict.GetStarFiveMonster(true);
        int[] temp6Monster = Dictionary.MonsterDict.GetStarSixMonster(true);

        int tempMonsterLength = temp3Monster.Length + temp4Monster.Length + temp5Monster.Length + temp6Monster.Length;

        // The upper bound is excluded, so the pick is even over all the concatenated ids.
        int tempRand = Random.Range(0, tempMonsterLength);

        int[] tempIdArray = new int[tempMonsterLength];

        temp3Monster.CopyTo(tempIdArray, 0);
        temp4Monster.CopyTo(tempIdArray, temp3Monster.Length);
        temp5Monster.CopyTo(tempIdArray, temp3Monster.Length + temp4Monster.Length);
        temp6Monster.CopyTo(tempIdArray, temp3Monster.Length + temp4Monster.Length + temp5Monster.Length);

        if (tempRand >= tempIdArray.Length)
        {
            tempRand = tempIdArray.Length - 1;
        }

        int tempId = tempIdArray[tempRand];

        PopupMonsterStatusScreen.GetComponent<PopupMonsterStatusOnly>().SetMonster(tempId);
        PopupMonsterStatusScreen.GetComponent<PopupMonsterStatusOnly>().Show(true);
    }
}
