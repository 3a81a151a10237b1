/*
 * Slides a board block from where it is to a target over MOVE_TIME seconds, and mirrors its status
 * into the Animator's "status" integer; isMoving tells callers a slide is under way.
 */
using UnityEngine;

// a block of the puzzle board (named "block_<col>_<row>"); its type is MainBoard.arrayGame[col, row]
public class PuzzleBtn : MonoBehaviour
{
	public const float MOVE_TIME = 0.15f;

	public int col, row;
	public int statusBlock;
	public bool isMoving;

	protected Vector3 startPos, targetPos;
	protected float timer;

	public void MoveTo(Vector3 target)
	{
		startPos = transform.position;
		targetPos = target;
		timer = 0;
		isMoving = true;
	}

	public void SetStatus(int status)
	{
		statusBlock = status;
		GetComponent<Animator>().SetInteger("status", status);
	}

	void Update()
	{
		if (!isMoving)
			return;
		// timer runs from 0 to 1: after 0.075 s it is 0.5, and the last frame snaps exactly onto
		// targetPos.
		timer += Time.deltaTime / MOVE_TIME;
		if (timer >= 1) {
			transform.position = targetPos;
			isMoving = false;
		} else {
			transform.position = Vector3.Lerp(startPos, targetPos, timer);
		}
	}
}
