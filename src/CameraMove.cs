/*
 * Lets the player drag the battle camera sideways with a touch that lands on this object's 2D
 * collider, clamped between the two totems. While the state is "playing", each frame picks the
 * first touch over the collider, stores the world point where it began, and on movement shifts the
 * camera horizontally. Each drag also sets MainBoardData.manualBattleCamera and a 20-second timer
 * that BattlePlayPvP counts down before automatic movement resumes.
 */
using UnityEngine;
using Common;

public class CameraMove : MonoBehaviour
{
	Vector3 batasKanan;
	Vector3 batasKiri;
	Camera battleCamera;
	Vector3 touchPosition;
	public bool CanSlide = true;
	int touchNumber = -1;

	void Start ()
	{
		battleCamera = GetComponentInParent<Camera> ();
		GetBatas ();
	}


	//get battle boundary  from shaman and totem
	protected void GetBatas ()
	{
		// The left bound is 1.7 right of PlayerT and the right bound 0.7 left of EnemyT.
		GameObject contohPlayerT = GameObject.Find ("PlayerT");
		GameObject contohEnemyT = GameObject.Find ("EnemyT");
		batasKiri = contohPlayerT.transform.position;
		batasKiri.x = batasKiri.x + 1.7f;
		batasKanan = contohEnemyT.transform.position;
		batasKanan.x = batasKanan.x - 0.7f;
	}

	void Update ()
	{
		if (MainBoardData.stateMacine != "playing") {
			return;
		}
		CheckTouchInput ();
		ReadDrag ();
	}

	void CheckTouchInput ()
	{
		// Reset every frame, so a touch drives the camera only on frames when it is over the
		// collider.
		touchNumber = -1;
		if (Input.touches.Length > 0) {
			foreach (Touch touch in Input.touches) {
				Vector2 touchPos = touch.position;
				Vector3 convertedPosition = battleCamera.ScreenToWorldPoint (touchPos);
				Vector2 p2d = new Vector2 (convertedPosition.x, convertedPosition.y);


				if (GetComponent<Collider2D> ().OverlapPoint (p2d)) {
					touchNumber = touch.fingerId;
					return;
				}
			}
		}
		return;
	}

	void ReadDrag ()
	{
		if (touchNumber != -1) {
			Touch touch = System.Array.Find (Input.touches, t => t.fingerId == touchNumber);
			Vector2 touchPos = touch.position;
			Vector3 ps = new Vector3 (touchPos.x, touchPos.y);
			if (touch.phase == TouchPhase.Began) {
				Down (ps);
			} else if (touch.phase == TouchPhase.Moved) {
				Drag (ps);
			} else if (touch.phase == TouchPhase.Ended) {
				touchNumber = -1;
			}
		}
	}

	void Down (Vector3 pos)
	{
		touchPosition = battleCamera.ScreenToWorldPoint (pos);
	}

	void Drag (Vector3 pos)
	{
		// The bounds are recomputed on each drag so the clamp uses the totems' current positions.
		GetBatas ();
		MainBoardData.manualBattleCamera = true;
		MainBoardData.battleCameraActiveElapse = 20f;

		Vector3 posConvert = battleCamera.ScreenToWorldPoint (pos);
		Vector3 touchPositionDiff = posConvert - touchPosition;

		Vector3 posFinal = battleCamera.transform.localPosition;
		// Subtracting the finger's world movement moves the camera the opposite way to the finger.
		posFinal.x = posFinal.x - touchPositionDiff.x;
		if (posFinal.x < batasKiri.x) {
			posFinal.x = batasKiri.x;
		}
		if (posFinal.x > batasKanan.x) {
			posFinal.x = batasKanan.x;
		}

		Utils.Log(posFinal.x+" "+posConvert.x+" "+touchPosition.x);

		battleCamera.transform.localPosition = posFinal;
	}
}
