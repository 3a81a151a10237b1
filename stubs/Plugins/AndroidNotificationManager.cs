// Stand-in for the Android Native plugin's local notifications: logs what is scheduled; no device shows it here.
using System;
using UnityEngine;

public class AndroidNotificationManager {
	static AndroidNotificationManager _instance = new AndroidNotificationManager();
	public static AndroidNotificationManager instance {
		get { return _instance; }
	}

	public event Action<int> OnNotificationIdLoaded;
	int lastId = 0;

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		lastId++;
		Debug.Log("Notification " + lastId + " scheduled in " + seconds + " s: " + title + ": " + message);
		return lastId;
	}

	public void CancelAllLocalNotifications() {
		Debug.Log("Notifications cancelled");
	}

	// The app was not launched from a notification here.
	public void LocadAppLaunchNotificationId() {
		Debug.Log("Notifications: app not launched from a notification");
		if (OnNotificationIdLoaded != null)
			OnNotificationIdLoaded(-1);
	}
}
