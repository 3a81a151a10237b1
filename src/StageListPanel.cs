/*
 * Fills one stage list entry with a name, a background chosen by id and a new-stage ribbon, then
 * slides it in from the left. Its Update drives the slide started by StartAnimationGoInside, and
 * the battle button opens the level numbered id + 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageListPanel : MonoBehaviour {

	public Image charImage;	

	public Text nameText;
	public Button ButtonBattle;

	public Sprite[] bgImages;
	public Image bgImage;

	public GameObject ribbonNew;

	protected int pos;

	protected float tmrMove;
	protected bool isMoving;
	
	protected float START_POS = -550;
	protected float END_POS = 0;

	public void SetData (string name, int id) 
	{
		nameText.text = name;
		pos = id;

		// Ids 0–4, 5–9 and 10–14 pick sprites 0, 1 and 2; any other id keeps the current sprite.
		if(pos>=0 && pos<5)
		{
			bgImage.sprite = bgImages[0];

		}else if(pos>=5 && pos<10)
		{
			bgImage.sprite = bgImages[1];
		}else if(pos>=10 && pos<15)
		{
			bgImage.sprite = bgImages[2];
		}

		// Example: with totalHalloweenEventClear at 3, id 4 shows the ribbon and id 3 hides it.
		if(pos > StageData.totalHalloweenEventClear)
		{
			ribbonNew.SetActive(true);
		}else
		{
			ribbonNew.SetActive(false);
		}

	}

	protected void ChangeFace(string monName)
	{
		// Empty or null names leave the current face sprite in place.
		if(monName == string.Empty || monName == null)
		{
			return;
		}

		GameObject monsterObj = CacheObject.Instance.GetResourcesLoad("Faces/Face-"+monName);
		charImage.sprite = monsterObj.GetComponent<SpriteRenderer>().sprite;
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateMove();	
	}


	public void StartAnimationGoInside(float delay)
	{
		// The timer starts negative and Mathf.Lerp clamps it. The panel therefore holds at -550
		// for delay/5 seconds, then takes 0.2 s to reach 0.
		tmrMove = -1*delay;
		isMoving = true;
	}

	protected void UpdateMove()
	{
		if(!isMoving) return;
		
		tmrMove+=Time.deltaTime*5;
		
		float newX = Mathf.Lerp(START_POS, END_POS, tmrMove);
		
		Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
		pos.x = newX;
		GetComponent<RectTransform>().anchoredPosition = pos;

		if(tmrMove >= 1)
		{
			isMoving = false;
		}
	}

	public void EnterBattleEventListener()
	{
		SFXObject.Instance.PlaySoundButton();
		
		MainScreen.Instance.GoToHalloweenLevel(pos+1);
	}

}
