// Stand-in for the Prime31 Etcetera Android plugin: native alerts, review prompts and notifications are only logged.
using UnityEngine;

public class EtceteraAndroid
{
	static int _lastNotificationId;

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message)
	{
		Debug.Log("EtceteraAndroid.askForReview(" + launchesUntilPrompt + ", " + hoursUntilFirstPrompt + ", " + hoursBetweenPrompts + ", " + title + ", " + message + ")");
	}

	public static void askForReviewNow(string title, string message)
	{
		Debug.Log("EtceteraAndroid.askForReviewNow(" + title + ", " + message + ")");
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("EtceteraAndroid.showAlert(" + title + ", " + message + ", " + positiveButton + ")");
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Debug.Log("EtceteraAndroid.showAlert(" + title + ", " + message + ", " + positiveButton + ", " + negativeButton + ")");
	}

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		_lastNotificationId++;
		Debug.Log("EtceteraAndroid.scheduleNotification(" + secondsFromNow + ", " + title + ", " + subtitle + ", " + tickerText + ", " + extraData + ") = " + _lastNotificationId);
		return _lastNotificationId;
	}

	public static void cancelNotification(int notificationId)
	{
		Debug.Log("EtceteraAndroid.cancelNotification(" + notificationId + ")");
	}

	public static void cancelAllNotifications()
	{
		Debug.Log("EtceteraAndroid.cancelAllNotifications()");
	}
}
