/*
 * One friend row. SetData fills the row and remembers its position. Asking for a gift sends that
 * position to FriendListScreen and disables the button at once, so a second tap sends nothing
 * until SetData runs again.
 */
using UnityEngine;
using UnityEngine.UI;

// a friend of the community's friend list (FriendListScreen)
public class FriendListPanel : MonoBehaviour {

	public Text nameText;
	public Text levelText;
	public Image faceImage;
	public Button askButton;

	protected int pos;

	public void SetData(string friendName, int friendLevel, string monsterName, int id, int totalDayPassedFromLastRequest)
	{
		nameText.text = friendName;
		levelText.text = "Lv." + friendLevel;
		pos = id;

		// An empty monster name leaves the face sprite as it was.
		if(monsterName != string.Empty)
		{
			faceImage.sprite = CacheObject.Instance.GetResourcesLoad("Faces/Face-" + monsterName).GetComponent<SpriteRenderer>().sprite;
		}

		// a gift may be asked once a day
		askButton.interactable = totalDayPassedFromLastRequest >= 1;
	}

	public void AskGiftButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		askButton.interactable = false;
		FriendListScreen.Instance.AskGiftFromFriend(pos);
	}
}
