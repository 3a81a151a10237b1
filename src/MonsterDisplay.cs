/*
 * Draws a monster icon with a row of coloured soul balls and up to five stars. CreateBalls
 * rebuilds the row from the six soul usage counts minus MainBoardData's matching counts, first
 * destroying the balls tracked in createdBalls; SetIcon rebuilds it after each icon change or
 * clears it for none. ChangeLayerBalls restyles every ball currently tracked.
 */
using UnityEngine;
using System.Collections;

public class MonsterDisplay : MonoBehaviour {

	#region Variables
	private Vector3 LEFTBALL = new Vector3(-0.3f, -0.3f, 0f);
	private Vector3 RIGHTBALL = new Vector3(0.3f, -0.3f, 0f);
	
	public int blueSoulUsage;
	public int greenSoulUsage;
	public int purpleSoulUsage;
	public int redSoulUsage;
	public int whiteSoulUsage;
	public int yellowSoulUsage;
	
	public GameObject IconObject;
	public GameObject[] souls;
	public GameObject[] stars;
	
	private ArrayList createdBalls;
	#endregion
	
	void Start () {
		CreateBalls();
		
		StarCount(0);
	}
	
	public void SetIcon(string pathname)
	{
		if(pathname == "none")
		{
			IconObject.GetComponent<SpriteRenderer>().sprite = null;
			
			removeBalls();
			
			return;
		}
		GameObject temp = CacheObject.Instance.GetResourcesLoad("Icons/Icon_" + pathname);
		
		IconObject.GetComponent<SpriteRenderer>().sprite = temp.GetComponent<ToogleImage>().activeImage;
		
		CreateBalls();
	}
	
	private void removeBalls ()
	{
		for(int i=0; i < createdBalls.Count; i++)
		{
			Destroy(createdBalls[i] as GameObject);
		}
		createdBalls.Clear();
	}
	
	private void CreateBalls()
	{
		if(createdBalls != null)
		{
			removeBalls();
		}
		
		createdBalls = new ArrayList();
		
		Vector3 tempPos = RIGHTBALL;
	
		// Each colour draws usage minus the board's count; zero or a negative result draws none of
		// that colour.
		int tempBlue = blueSoulUsage-MainBoardData.blueSoul;
		int tempGreen = greenSoulUsage-MainBoardData.greenSoul;
		int tempRed = redSoulUsage-MainBoardData.redSoul;
		int tempYellow = yellowSoulUsage-MainBoardData.yellowSoul;
		int tempPurple = purpleSoulUsage-MainBoardData.purpleSoul;
		int tempWhite = whiteSoulUsage-MainBoardData.whiteSoul;
		
		// Spacing uses the full usage total, not the reduced counts, so gaps and start point stay
		// fixed as balls drop out.
		int numBalls = blueSoulUsage+greenSoulUsage+purpleSoulUsage+redSoulUsage+whiteSoulUsage+yellowSoulUsage;
		// The span 0.3 to -0.3 is split into numBalls-1 gaps; with 4 balls distance is -0.6/3 =
		// -0.2, running right to left.
		float distance = (LEFTBALL.x-RIGHTBALL.x)/(numBalls-1);
		
		// Fewer than four balls would space wider than 0.2, so the gap is capped and the row
		// centred: 2 balls give -0.6, capped to -0.2, start x = 1/2*0.2 = 0.1, balls at 0.1 and
		// -0.1.
		if(distance < -0.2f)
		{
			distance = -0.2f;
			
			tempPos.x = ((numBalls-1f)/2f*(-1f*distance));
		}
		
		int i = 0;
		
		// Colours are laid out white, purple, yellow, red, green, blue, from souls indices 4, 2,
		// 5, 3, 1, 0.
		for (i=0; i<tempWhite; i++)
		{
			GameObject ball = (GameObject) Object.Instantiate(souls[4]);
			ball.transform.parent = transform;
			ball.transform.localPosition = tempPos;
			createdBalls.Add(ball);
			tempPos.x += distance;
		}
		
		for (i=0; i<tempPurple; i++)
		{
			GameObject ball = (GameObject) Object.Instantiate(souls[2]);
			ball.transform.parent = transform;
			ball.transform.localPosition = tempPos;
			createdBalls.Add(ball);
			tempPos.x += distance;
		}
		
		for (i=0; i<tempYellow; i++)
		{
			GameObject ball = (GameObject) Object.Instantiate(souls[5]);
			ball.transform.parent = transform;
			ball.transform.localPosition = tempPos;
			createdBalls.Add(ball);
			tempPos.x += distance;
		}
		
		for (i=0; i<tempRed; i++)
		{
			GameObject ball = (GameObject) Object.Instantiate(souls[3]);
			ball.transform.parent = transform;
			ball.transform.localPosition = tempPos;
			createdBalls.Add(ball);
			tempPos.x += distance;
		}
		
		for (i=0; i<tempGreen; i++)
		{
			GameObject ball = (GameObject) Object.Instantiate(souls[1]);
			ball.transform.parent = transform;
			ball.transform.localPosition = tempPos;
			createdBalls.Add(ball);
			tempPos.x += distance;
		}
		
		for (i=0; i<tempBlue; i++)
		{
			GameObject ball = (GameObject) Object.Instantiate(souls[0]);
			ball.transform.parent = transform;
			ball.transform.localPosition = tempPos;
			createdBalls.Add(ball);
			tempPos.x += distance;
		}
		
		
	}
	
	public void ChangeLayerBalls(string name, int sortOrder)
	{
		if(createdBalls == null)
			return;
		
		for(int i=0; i < createdBalls.Count; i++)
		{
			GameObject tempG = createdBalls[i] as GameObject;
			tempG.layer = LayerMask.NameToLayer(name);
			tempG.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
		}
		
	}
	
	public void StarCount(int numstar)
	{
		// Hides all five first, so stars needs at least five entries.
		for(int i = 0; i < 5; i++)
		{
			stars[i].SetActive(false);
		}
		
		// Stars fill from the middle slot outward: 1 lights index 2, 3 lights 1 to 3, 5 lights
		// all; any other value, including 0, leaves all hidden.
		switch(numstar)
		{
			case 1:
				stars[2].SetActive(true);
				break;
			case 2:
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				break;
			case 3:
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				stars[3].SetActive(true);
				break;
			case 4:
				stars[0].SetActive(true);
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				stars[3].SetActive(true);
				break;
			case 5:
				stars[0].SetActive(true);
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				stars[3].SetActive(true);
				stars[4].SetActive(true);
				break;
			default:
				break;
		}
	}
}
