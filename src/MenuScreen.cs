using UnityEngine;

// Base of the windows and popups: shown and hidden by switching its object on and off; UpdateFunction runs each frame while shown.
public class MenuScreen : MonoBehaviour {

	public virtual void Show(bool isShow) {
		gameObject.SetActive(isShow);
	}

	void Update() {
		UpdateFunction();
	}

	protected virtual void UpdateFunction() {
	}

	// raised through MainScreen.dSuccessServiceContinue once the play data is saved
	public virtual void OnFinishSave() {
	}

	public void backButtonListener() {
		SFXObject.Instance.PlaySoundButton();
		MainScreen.Instance.ReturnToPreviourWindow();
	}
}
