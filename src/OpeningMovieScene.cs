/*
 * Plays the opening movie full screen, cancelable by input, and then loads the MainScreen scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpeningMovieScene : MonoBehaviour {
	
	private void Start () {
		PlayMovie();
		FinishPlay();
	}

	protected void PlayMovie(){
		Handheld.PlayFullScreenMovie ("opening.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
	}

	protected void FinishPlay(){
		SceneManager.LoadScene("MainScreen");
	}
}
