using UnityEngine;
using UnityEngine.SceneManagement;

// scene AnnounceScreen: the daily reward message, then on to the main screen
public class AnnouncementScreen : MonoBehaviour {

	private static AnnouncementScreen instance = null;
	public static AnnouncementScreen Instance {
		get { return instance; }
	}

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	public void ProgressToShowAnnouncement()
	{
		SceneManager.LoadScene("MainScreen");
	}
}
