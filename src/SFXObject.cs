using UnityEngine;
using Common;

// Plays the sound effects (no real sound here: it keeps the clip it last played), silent while the sound switch is off. Kept across scenes.
public class SFXObject : MonoBehaviour {

	public AudioClip buttonClip;
	public AudioClip explodeClip;
	public AudioClip clip { get; protected set; } // last played, as AudioSource.clip

	private static SFXObject instance = null;
	public static SFXObject Instance {
		get { return instance; }
	}

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void PlaySoundButton() {
		PlaySoundFX(buttonClip);
	}

	public void PlaySoundExplode() {
		PlaySoundFX(explodeClip);
	}

	public void PlaySoundFX(AudioClip sound) {
		if (!App.GetInstance().useSound || sound == null)
			return;
		clip = sound;
	}
}
