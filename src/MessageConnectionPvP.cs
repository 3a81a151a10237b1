using UnityEngine;
using UnityEngine.UI;

// The PvP battle's message that the partner is gone (BattlePlayPvP.OnDisconnectedToPartner); its button leaves the battle.
public class MessageConnectionPvP : MonoBehaviour {

	public Text commentText;

	private static MessageConnectionPvP instance = null;
	public static MessageConnectionPvP Instance{
		get { return instance; }
	}

	private void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	public void PlayerDisconnected(){
		MainBoardData.lockPuzzle = true;
		MainBoardData.stateMacine = "paused";
		commentText.text = "Your opponent has left the battle.";
	}

	public void OkButtonListener(){
		SFXObject.Instance.PlaySoundButton();
		ConnectMaster.Instance.StopConnection();
		BattlePlayPvP.mPvPInstance.OnQuitPvP();
	}
}
