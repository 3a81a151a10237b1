using UnityEngine;

// the star that flies on the world map to the stage just cleared (MainScreen.GetNewStar sets its target)
public class GotStar : MonoBehaviour
{
	public GameObject targetStarLocation;
	public AudioClip starSFX;
	public float flyTime = 1f;

	protected Vector3 startPos;
	protected float timer = -1;

	public void Init()
	{
		gameObject.SetActive(true);
		startPos = transform.position;
		timer = 0;
		SFXObject.Instance.PlaySoundFX(starSFX);
	}

	void Update()
	{
		if (timer < 0)
			return;
		timer += Time.deltaTime / flyTime;
		transform.position = Vector3.Lerp(startPos, targetStarLocation.transform.position, timer);
		if (timer >= 1) {
			timer = -1;
			gameObject.SetActive(false);
			MainScreen.Instance.NewStarUnlocked();
		}
	}
}
