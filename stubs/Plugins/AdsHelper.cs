// Stand-in for the ad service's helper (rewarded video ads): always ready, and a shown ad plays to its end.
using System;
using UnityEngine;

public class AdsHelper {
	static AdsHelper instance = new AdsHelper();
	public static AdsHelper Instance {
		get { return instance; }
	}

	public void Init() {
		Debug.Log("Ads: initialised");
	}

	public static bool IsReady() {
		return true;
	}

	public static void ShowAd(string zone, Action finished, Action skipped, Action failed) {
		Debug.Log("Ads: video shown to its end (" + zone + ")");
		finished();
	}
}
