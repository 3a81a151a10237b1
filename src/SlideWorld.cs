/*
 * Scrolls two transforms vertically while a touch lies over this object's 2D collider. Each frame
 * CheckTouchInput picks the first touch over the collider, and ReadDrag sends that touch's phase
 * to Down or Drag. Down records the touch point and both starting positions. Drag offsets the map
 * by the finger's travel in world space. The background then moves by the distance the map really
 * moved, times modifier, and each is clamped to its own vertical range. Move applies the same
 * offset logic from code, measured from the positions last recorded by Down.
 */
using UnityEngine;

public class SlideWorld : MonoBehaviour {

	/// <summary>
	/// Map y is kept within [-25, 0]; MIN_SLIDE is the upper bound despite its name.
	/// </summary>
	private const float MAX_SLIDE = -25f;
	private const float MIN_SLIDE = 0f;

	/// <summary>
	/// Background y is kept within [-33, 6], with BG_MIN as the upper bound.
	/// </summary>
	private const float BG_MAX = -33f;
	private const float BG_MIN = 6f;

	public Transform allMap; 
	public Transform bgMap; 
	private Vector3 touchPosition;
	private Vector3 mapPosition;
	private Vector3 bgPosition;

	public bool CanSlide = true;

	private float modifier = 1f;

	private int touchNumber = -1;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
		if(!CanSlide) return;

		CheckTouchInput();

		ReadDrag();
	}

	private void CheckTouchInput()
	{
		// Reset every frame, so a drag only continues while some touch still lies over the
		// collider.
		touchNumber = -1;

		if (Input.touches.Length > 0) {
			
			foreach (Touch touch in Input.touches)
			{
				Vector2 screenPos = touch.position;
				Vector3 wp = Camera.main.ScreenToWorldPoint(screenPos);
				Vector2 touchPos = new Vector2(wp.x, wp.y);
				
				if (GetComponent<Collider2D>().OverlapPoint(touchPos))
				{
					touchNumber = touch.fingerId;
					
					return;
				}
				
			}
		}
	}

	private void ReadDrag()
	{
		if(touchNumber !=-1)
		{
			Touch touch = default(Touch);
			bool found = false;
			foreach (Touch t in Input.touches)
			{
				if (t.fingerId == touchNumber) { touch = t; found = true; break; }
			}
			if(!found) return;

			Vector2 input = touch.position;
			
			Vector3 screenInput = new Vector3(input.x, input.y);

			// Stationary and other phases do nothing, so the map holds its last dragged position.
			if(touch.phase == TouchPhase.Began){Down(screenInput);}
			else if(touch.phase == TouchPhase.Moved){Drag(screenInput);}
			else if(touch.phase == TouchPhase.Ended){touchNumber =-1;}
		}
	}
	
	private void Down(Vector3 pos)
	{
		touchPosition = Camera.main.ScreenToWorldPoint(pos);

		mapPosition = allMap.transform.localPosition;
		bgPosition = bgMap.transform.localPosition;
	}
	
	private void Drag(Vector3 pos)
	{
		Vector3 camDrag = Camera.main.ScreenToWorldPoint(pos);
		// Both points are converted through the main camera, so the offset is in world units.
		Vector3 dragDifference = camDrag - touchPosition;

		Vector3 mpos = mapPosition;
		Vector3 oldMap = mpos;

		mpos.y = mapPosition.y+dragDifference.y;
		mpos.y = mpos.y > MIN_SLIDE ? MIN_SLIDE : mpos.y;
		mpos.y = mpos.y < MAX_SLIDE ? MAX_SLIDE : mpos.y;

		allMap.transform.localPosition = mpos;

		// Measured after clamping, so the background follows only the map's real movement.
		// Example: map at -10 on Down, finger travels +12, map clamps to 0, so the background
		// shifts by 10 rather than 12.
		dragDifference = mpos - oldMap;
		
		Vector3 bpos = bgPosition;
		
		bpos.y = bgPosition.y+dragDifference.y * modifier;
		bpos.y = bpos.y > BG_MIN ? BG_MIN : bpos.y;
		bpos.y = bpos.y < BG_MAX ? BG_MAX : bpos.y;
		
		bgMap.transform.localPosition = bpos;
	}

	public void Move(float posY)
	{
		Vector3 dragDifference = new Vector3(0, posY);

		// The offset is added to mapPosition and bgPosition saved at the last Down, not to the
		// current transforms; before any Down these fields are zero vectors.
		Vector3 mpos = mapPosition;
		Vector3 oldMap = mpos;

		mpos.y = mapPosition.y+dragDifference.y;
		mpos.y = mpos.y > MIN_SLIDE ? MIN_SLIDE : mpos.y;
		mpos.y = mpos.y < MAX_SLIDE ? MAX_SLIDE : mpos.y;
		
		allMap.transform.localPosition = mpos;


		dragDifference = mpos - oldMap;
		
		Vector3 bpos = bgPosition;
		
		bpos.y = bgPosition.y+dragDifference.y * modifier;
		bpos.y = bpos.y > BG_MIN ? BG_MIN : bpos.y;
		bpos.y = bpos.y < BG_MAX ? BG_MAX : bpos.y;
		
		bgMap.transform.localPosition = bpos;
	}
}
