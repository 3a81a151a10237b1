/*
 * Flies this object in a straight line from where it stands to targetPos in about a quarter
 * second, turned to face along its path, then parks it at (-7, 0, 0). Callers set targetPos, call
 * setSudut to capture the start, rotate, enable the trail and play panahSFX, then set move to
 * true.
 */
using UnityEngine;

public class SoulMove : MonoBehaviour {
	
	public bool move = false;
	
	public Vector3 currentPos;
	public Vector3 targetPos;
	
	private float sudut;
	private float timeTotal= 0;
	
	public AudioClip panahSFX;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	public void setSudut(){
		currentPos = transform.position;
		
		float x = transform.position.x - targetPos.x;
		float y = transform.position.y - targetPos.y;
		
		sudut = Mathf.Atan2(y, x) * Mathf.Rad2Deg ;
		transform.eulerAngles = new Vector3(0, 0, sudut+90);
		
		GetComponent<TrailRenderer>().enabled = true;
		SFXObject.Instance.PlaySoundFX(panahSFX);
	}
	// Update is called once per frame
	void Update () 
	{
		if(move){
			
			if(timeTotal < 1){
				// Advances 4 per second; Vector3.Lerp clamps at 1, and the reset happens on the
				// following frame.
				timeTotal += Time.deltaTime * 4;
				transform.position = Vector3.Lerp(currentPos, targetPos, timeTotal);
			}else{
				GetComponent<TrailRenderer>().enabled = false;
				move = false;
				transform.position = new Vector3(-7f, 0, 0);
				timeTotal = 0;
			}
		}
	}
}
