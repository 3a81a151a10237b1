using UnityEngine;
using Common;

// The background music: one track at a time (no real sound here: it keeps the track and whether it plays), kept across
// scenes; while the music switch is off a track is chosen but does not play until ResumeMusic.
public class BGMMusic : MonoBehaviour {

	public AudioClip mainClip;
	public AudioClip bgm1Clip;
	public AudioClip bgm3Clip;
	public AudioClip successClip;
	public AudioClip failClip;

	public AudioClip clip { get; protected set; } // as AudioSource's
	public bool loop { get; protected set; }
	public bool isPlaying { get; protected set; }

	private static BGMMusic instance = null;
	public static BGMMusic Instance {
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

	public void LoopMain() {
		Play(mainClip, true);
	}

	public void LoopBGM1() {
		Play(bgm1Clip, true);
	}

	public void LoopBGM3() {
		Play(bgm3Clip, true);
	}

	public void PlaySuccess() {
		Play(successClip, false);
	}

	public void PlayFail() {
		Play(failClip, false);
	}

	public void StopMusic() {
		isPlaying = false;
	}

	public void ResumeMusic() {
		isPlaying = clip != null && App.GetInstance().useMusic;
	}

	protected void Play(AudioClip track, bool isLoop) {
		if (clip == track && isPlaying && loop)
			return; // the same looping track goes on across scenes
		clip = track;
		loop = isLoop;
		isPlaying = App.GetInstance().useMusic;
	}
}
