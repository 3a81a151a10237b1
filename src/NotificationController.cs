/*
 * A static wrapper around AndroidNotificationManager. SendTimeNotificationToSelf schedules one
 * local notification with a fixed title after a delay in seconds. LoadLastMessage hooks the
 * launch-notification callback and then requests the ID that launched the app. Several members
 * have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationController
{
	public static void Init() {}

	public static void SendTimeNotificationToSelf(string msg, int secondDelay)
	{
		// Cancellation runs before scheduling, so notifications scheduled earlier through this
		// call are cleared first.
		CancelLocal ();
		AndroidNotificationManager.instance.ScheduleLocalNotification ("Shaman Showdown", msg, secondDelay);
	}

	protected static void CancelLocal()
	{
		AndroidNotificationManager.instance.CancelAllLocalNotifications ();
	}


	private static void LoadLaunchNotification() 
	{
		// The handler is attached before the request so a callback raised during the call is
		// caught. Each call adds one more subscription.
		AndroidNotificationManager.instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
		AndroidNotificationManager.instance.LocadAppLaunchNotificationId();
	}

	public static void RegisterDevice() {}


	public static void LoadLastMessage() {
		LoadLaunchNotification ();
	}


	public static void LocalNitificationsListExample() {}


	private static void OnRegFailed() {}


	private static void OnNotificationIdLoaded(int notificationid) {}

	private static void OnRegstred() {}	

	private static void OnMessageLoaded() {}


	private void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive) {
		// A null payload is skipped. Otherwise "discount" is checked before "bonusCredits".
		if(additionalData != null) {
			if(additionalData.ContainsKey("discount")) {
			} else if(additionalData.ContainsKey("bonusCredits")) {
			}
		}
	}
}
