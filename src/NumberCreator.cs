/*
 * Shows a number as a row of tinted digit sprites that rises and shrinks, then returns its object
 * to DamageSpawn's buffer. Show spawns one child per digit and restarts the timer; Update animates
 * until the timer passes 0.8, then RemoveMe buffers the object and destroys the children.
 */
using UnityEngine;

public class NumberCreator : MonoBehaviour {
	static public Color RED = new Color(0.8f,0.3f,0.3f);
	static public Color GREEN = new Color(0.4f,0.8f,0.4f);
	static public Color YELLOW = new Color(1f,1f,0.1f);
	static public Color WHITE = new Color(0.95f,0.95f,0.95f);
	static public Color GRAY = new Color(0.7f,0.7f,0.7f);
	
	public GameObject[] white;
	
	public Vector3 BIGGEST = new Vector3(1.5f,1.5f,1.5f);
	public Vector3 SMALLEST = new Vector3(0.9f,0.9f,1.9f);
	
	public int number;
	
	private float distNumber = 0.2f;
	private Vector3 fLocation;
	private float timer;
	
	
	// Update is called once per frame
	void Update () {
		
		if (timer > 1)
		{
			return;
		}
		
		// The timer runs at twice real time, so the full lerp spans half a second and removal
		// starts after about 0.4 seconds.
		timer += Time.deltaTime*2;
		
		transform.localPosition = Vector3.Lerp(fLocation,fLocation+Vector3.up*0.5f,timer);		
		transform.localScale = Vector3.Lerp(BIGGEST,SMALLEST,timer);
		
		if (timer > 0.8f)
		{
			RemoveMe();
		}
	}
	
	public static Color GetColor (int damage)
	{
		// Codes 0 to 3 give white, green, red and gray; any other code falls back to white.
		switch (damage)
		{
			case 0:
				return WHITE;
			case 1:
				return GREEN;
			case 2:
				return RED;
			case 3:
				return GRAY;
			default:
				return WHITE;
		}
	}
	
	public void Show(int number, Color col)
	{
		fLocation = transform.position+Vector3.up*0.5f;
		timer = 0;
		
		string sNumber = number.ToString();
		
		int length = sNumber.Length;
		
		char[] cNumber = sNumber.ToCharArray();
		
		// Centres the row: with 3 digits the first sits at x = 2/2*-0.2 = -0.2, then 0 and 0.2.
		Vector3 tempPos = new Vector3((length-1f)/2f*(-1f*distNumber),0,0);
		
		for(int i=0; i < length; i++)
		{
			GameObject temp;
			
			switch(cNumber[i])
			{
				case '0':
					temp  = (GameObject) Object.Instantiate(white[0]);
				break;
				
				case '1':
					temp  = (GameObject) Object.Instantiate(white[1]);
				break;
				
				case '2':
					temp  = (GameObject) Object.Instantiate(white[2]);
				break;
				
				case '3':
					temp  = (GameObject) Object.Instantiate(white[3]);
				break;
				
				case '4':
					temp  = (GameObject) Object.Instantiate(white[4]);
				break;
				
				case '5':
					temp  = (GameObject) Object.Instantiate(white[5]);
				break;
				
				case '6':
					temp  = (GameObject) Object.Instantiate(white[6]);
				break;
				
				case '7':
					temp  = (GameObject) Object.Instantiate(white[7]);
				break;
				
				case '8':
					temp  = (GameObject) Object.Instantiate(white[8]);
				break;
				
				case '9':
					temp  = (GameObject) Object.Instantiate(white[9]);
				break;
				
				// A minus sign lands here: no sprite is made and tempPos does not advance, though
				// length still counted it when centring.
				default: continue;
			}
			
			temp.GetComponent<SpriteRenderer>().color = col;
			temp.transform.parent = transform;
			temp.transform.localPosition = tempPos;
			temp.transform.localScale = Vector3.one;
			tempPos.x += distNumber;
		}
		
		
	}
	
	private void RemoveMe()
	{
		DamageSpawn.PutToBuffer(gameObject);
		foreach(Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
