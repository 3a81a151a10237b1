/*
 * A touch button. Each frame it advances its scale animation, finds a touch whose world point lies
 * inside this Collider2D, and follows that finger. When the finger lifts without having dragged,
 * it plays a sound and calls ButtonProcessor.ProcessButton(funtionInt). With animating set, it
 * pulses continuously between scale 1 and maximum. Otherwise a press grows it and a release
 * shrinks it, unless dontShowAnimate is set.
 */
using UnityEngine;
using Common;

public class ButtonCustom : MonoBehaviour {
	
	public int funtionInt;
	public bool animating;
	public bool dontShowAnimate;
	
	///
	// @Input secCamera: Thse secondary camera that on this cene. For example, story scene
	///
	public Camera secCamera;
	public AudioClip mSound;

	private bool goBig;
	private bool goSmall;
	private bool isDrag;
	private float timer = 0f;
	/// <summary>
	/// A value of -1 means no finger is over the button this frame. CheckTouchInput resets it every
	/// Update.
	/// </summary>
	private int touchNumber = -1;
	protected Vector2 touchPos;
	public float maximum = 1.1f;
	private Vector3 SMALL = new Vector3(1,1,1);
	private Vector3 BIG = new Vector3(1.1f,1.1f,1);

	void Start () 
	{
		// BIG is built from maximum only here, so later changes to maximum have no effect.
		BIG = new Vector3(maximum,maximum,1);
		if (animating) {
			goBig = true;
		}
	}
	
	void Update () 
	{
		//Animate
		DoAnimating ();
		CheckTouchInput ();
		ReadDrag ();
	}

	private void DoAnimating()
	{
		if (goBig) {
			GoBig ();
		} else if (goSmall) {
			GoSmall ();
		}
	}

	private void GoBig()
	{
		// A full grow takes about a third of a second. Vector3.Lerp clamps t, so past 1 the scale
		// holds at BIG until a release starts the shrink.
		timer += Time.deltaTime * 3;
		transform.localScale = Vector3.Lerp (SMALL, BIG, timer);
		if (timer > 1) {
			if (animating) {
				goSmall = true;
				goBig = false;
				timer = 0;
			}
		}
	}

	private void GoSmall()
	{
		timer += Time.deltaTime * 3;
		transform.localScale = Vector3.Lerp (BIG, SMALL, timer);
		if (timer > 1) {
			if (animating) {
				goSmall = false;
				goBig = true;
				timer = 0;
			}
		}
	}

	private void CheckTouchInput()
	{
		// Touch function
		touchNumber = -1;
		if (Input.touches.Length > 0) {
			foreach (Touch touch in Input.touches) {
				Vector2 rawTouchPos = touch.position;
				Vector3 tmpWorldPoint = Camera.main.ScreenToWorldPoint (rawTouchPos);
				if (secCamera) {
					// With a secondary camera, its position is added as an offset so the touch is
					// tested in that camera's space.
					tmpWorldPoint += secCamera.transform.position;
				}
				touchPos = new Vector2(tmpWorldPoint.x, tmpWorldPoint.y);

				// The first touch over the collider wins and the scan stops.
				if (GetComponent<Collider2D>().OverlapPoint (touchPos)) {
					touchNumber = touch.fingerId;
					return;
				}
			}
		}
	}

	private void ReadDrag()
	{
		if (touchNumber != -1) {
			int touchIndex = -1;
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.GetTouch (i).fingerId == touchNumber) {
					touchIndex = i;
					break;
				}
			}
			// The tracked finger is no longer among the current touches, so this frame does
			// nothing.
			if (touchIndex == -1) {
				return;
			}
			Touch touch = Input.GetTouch (touchIndex);
			if (touch.phase == TouchPhase.Ended) {
				// The finger must still be over the collider on release, since touchNumber is only
				// set for overlapping touches. It counts as a click only if no move of more than 1
				// pixel was seen since Began.
				if (!isDrag) {
					// Click up button
					ProcessButton();
				}
			} else if (touch.phase == TouchPhase.Moved) {
				if (Mathf.Abs (touch.deltaPosition.x) > 1 || Mathf.Abs (touch.deltaPosition.y) > 1) {
					isDrag = true;		
				}

			} else if (touch.phase == TouchPhase.Began) {
				isDrag = false;
				if ((!animating) && (!dontShowAnimate)) {
					goBig = true;
					goSmall = false;
					timer = 0;
				}
			}
		}
	}

	protected virtual void ProcessButton ()
	{
		// Click up button
		PlaySound ();
		ButtonProcessor.ProcessButton (funtionInt);

		if ((!animating) && (!dontShowAnimate)) {
			goBig = false;
			goSmall = true;
			timer = 0;
		}
	}

	protected virtual void PlaySound ()
	{
		// A null clip falls back to the shared default button sound.
		if (mSound == null) {
			SFXObject.Instance.PlaySoundButton ();
		}
		else {
			SFXObject.Instance.PlaySoundFX (mSound);
		}
	}
}
