/*
 * Splash scene controller. A cover image starts opaque, fades out over 0.5 seconds, stays clear
 * until 2 seconds, fades back in by 2.5 seconds, and then TitleScreen is loaded. Start also
 * initializes ads and notifications.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour {

	protected const float START_LONG = 0.5f;
	protected const float SHOW_LONG = 2.0f;
	protected const float HIDE_LONG = 2.5f;
	
	protected float timer;
	protected float alphaFloat;
	protected Color colImage;
	protected bool isFinished;


	public Image imgCover;

	void Start ()
	{
		isFinished = false;
		timer = 0;

		colImage = imgCover.color;
		colImage.a = 1.0f;
		imgCover.color = colImage;

		AdsHelper.Instance.Init ();
		NotificationController.RegisterDevice ();
		NotificationController.LoadLastMessage ();
	}

	void Update ()
	{
		if (isFinished) {
			return;
		}

		timer += Time.deltaTime;

		if (timer >= 0 && timer < START_LONG) {
			// Alpha changes at twice the timer's rate, so at 0.25 seconds alpha is 0.5. Once
			// isFinished is set, later frames return early, so the scene loads only once.
			alphaFloat = Mathf.Lerp (1.0f, 0f, timer * (2.0f / 1));
		} else if (timer >= START_LONG && timer < SHOW_LONG) {
			alphaFloat = 0f;
		} else if (timer >= SHOW_LONG && timer < HIDE_LONG) {
			alphaFloat = Mathf.Lerp (0f, 1.0f, (timer - SHOW_LONG) * (2.0f / 1));
		} else  {
			isFinished = true;
			SceneManager.LoadScene ("TitleScreen");
		} 

		colImage.a = alphaFloat;
		imgCover.color = colImage;

	}
}
