/*
 * Shows a loading screen that polls CacheObject each frame, filling a bar with its load percentage
 * and switching to the scene named by Common.App once loading reports finished. Start opens a
 * popup for one random monster drawn from the three- to six-star lists, asks the cache to mark the
 * items it needs, and shows one random tip in upper case. The isFilling flag gates Update so that
 * the scene switch is requested only once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadCacheResourcesScreen : MonoBehaviour
{
	/// <summary>
	/// Cleared when the scene load is requested, so later frames before the switch neither poll the
	/// cache nor load the scene again.
	/// </summary>
	protected bool isFilling;

	public Image fillBar;
	public Text statusText;
    public GameObject PopupMonsterStatusScreen;

    protected string[] statuses =
    {
        "turning off Auto Summon will speed up monsters reload time",
        "each monster has their weakness type, exploit them",
        "you can only reload the blocks once during a battle",
        "you can upgrade your spells for more damage",
        "check in daily to receive gem bonus",
        "check in daily to receive gem bonus",
        "some monster has skills that can be activated when summoned",
        "pegasus and Angel can help you heal the infected blocks",
        "ghost type is strong for all types except elements type",
        "pierce type is strong against tank but weak against flying",
        "tank type is strong against range but weak against pierce",
        "range type is strong against flying but weak against tank",
        "flying type is strong against pierce but weak against tank and range",


        "fire type is strong against nature but weak against lightning",
        "ice type is strong against fire but weak against lightning",
        "nature type is strong against lightning but weak against fire",
        "lightning type is strong against ice but weak against nature",
        "light type is strong against dark",
        "dark type is strong against light",
    };

	void Start ()
	{
        RandomlyShowMonsterStatusOnlyScreen();

        isFilling = true;


        // Called in Start, so it runs before the first Update polls the load percentage.
        CacheObject.Instance.SetAllLoadedItemsNeeded();

		// The int overload of Random.Range excludes its upper bound, so every index of statuses
		// can come up.
		int tempRand = Random.Range(0, statuses.Length);

		if (tempRand >= statuses.Length) {
			tempRand = statuses.Length - 1;
		}

		statusText.text = statuses[tempRand].ToUpper();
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

		fillBar.fillAmount = CacheObject.Instance.GetTotalLoadPercentage();

		bool finishedLoad = CacheObject.Instance.CheckLoader();

		if (finishedLoad) {
			isFilling = false;
			SceneManager.LoadScene(Common.App.GetInstance().nextSceneAfterLoading);
		}
	}

    protected void RandomlyShowMonsterStatusOnlyScreen()
    {
		int[] temp3Monster = Dictionary.MonsterDict.GetStarThreeMonster(true);
		int[] temp4Monster = Dictionary.MonsterDict.GetStarFourMonster(true);
		int[] temp5Monster = Dictionary.MonsterDict.GetStarFiveMonster(true);
		int[] temp6Monster = Dictionary.MonsterDict.GetStarSixMonster(true);

        // The four star lists are joined end to end so that one draw picks evenly over all
        // monsters. With lengths 4, 3, 2 and 1, the copies start at offsets 0, 4, 7 and 9 of a
        // 10-slot array.
        int tempMonsterLength = temp3Monster.Length + temp4Monster.Length + temp5Monster.Length + temp6Monster.Length;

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

        PopupMonsterStatusScreen.GetComponent<PopupMonsterStatusOnly>().SetMonster(tempIdArray[tempRand]);
        PopupMonsterStatusScreen.GetComponent<PopupMonsterStatusOnly>().Show(true);
    }
}
