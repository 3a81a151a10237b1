// Stand-in for the UniWebView plugin (an in-app web page): loads nothing, and reports the page loaded on the next frame.
using UnityEngine;

public class UniWebView : MonoBehaviour {
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public event LoadCompleteDelegate OnLoadComplete;

	public string url;
	bool loading;

	public void Load(string url) {
		this.url = url;
		loading = true;
		Debug.Log("Web view: " + url);
	}

	public void Hide() {
		Debug.Log("Web view hidden");
	}

	void Update() {
		if (!loading)
			return;
		loading = false;
		if (OnLoadComplete != null)
			OnLoadComplete(this, true, null);
	}
}
