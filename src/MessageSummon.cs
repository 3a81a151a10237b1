using UnityEngine;
using UnityEngine.UI;

// the battle's short notice ("GOBLIN SUMMONED!", "Incoming Wave", "Boss incoming!"...): shows for a moment, then hides
public class MessageSummon : MonoBehaviour
{
	public Text messageText;
	public float showTime = 2f;

	public void ShowMessage(string message)
	{
		gameObject.SetActive(true);
		messageText.text = message;
		CancelInvoke("HideMessage");
		Invoke("HideMessage", showTime);
	}

	void HideMessage()
	{
		gameObject.SetActive(false);
	}
}
