using UnityEngine;
using UnityEngine.UI;

// a player waiting for a PvP battle (PVPBattleScreen); its host name is username_level
public class ChalangePanel : MonoBehaviour {

	public Text nameText;
	public Text levelText;

	protected int number;

	public void InitPanel(string gameName, int id)
	{
		number = id;
		int split = gameName.LastIndexOf('_');
		if(split < 0)
		{
			nameText.text = gameName;
			levelText.text = string.Empty;
		}
		else
		{
			nameText.text = gameName.Substring(0, split);
			levelText.text = "Lv." + gameName.Substring(split + 1);
		}
	}

	public void ChallengeButtonListener()
	{
		SFXObject.Instance.PlaySoundButton();
		PVPBattleScreen.Instance.ChallengeFriend(number);
	}
}
