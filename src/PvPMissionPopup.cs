using UnityEngine;
using UnityEngine.UI;

// the PvP battle's briefing: shown while the two players get ready, dismissed when the battle starts
public class PvPMissionPopup : MonoBehaviour
{
	public Text statusText;

	public void Show()
	{
		gameObject.SetActive(true);
		statusText.text = "Waiting for your opponent...";
	}

	public void Dismiss()
	{
		gameObject.SetActive(false);
	}
}
