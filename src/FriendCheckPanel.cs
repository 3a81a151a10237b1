using UnityEngine;
using UnityEngine.UI;

// a helper offered before a mission (FriendScreen)
public class FriendCheckPanel : MonoBehaviour {

	public int functionNum;

	public Text nameText;
	public Text levelText;
	public Image faceImage;
	public GameObject toogleObject;

	protected int pos;

	public void SetData(string username, int level, string monsterName, int id)
	{
		nameText.text = username;
		levelText.text = "Lv." + level;
		pos = id;

		if(monsterName != string.Empty)
		{
			faceImage.sprite = CacheObject.Instance.GetResourcesLoad("Faces/Face-" + monsterName).GetComponent<SpriteRenderer>().sprite;
		}
	}

	public void ChangeToogle(bool isOn)
	{
		toogleObject.SetActive(isOn);
	}

	// this helper is picked: only its toggle is on, then the mission starts with it
	public void PanelButtonListener()
	{
		if(functionNum != 1) return;

		ChangeToogle(true);
		FriendScreen.Instance.ChangeTooglePosition(pos);
		FriendScreen.Instance.FriendButtonListener(pos);
	}
}
