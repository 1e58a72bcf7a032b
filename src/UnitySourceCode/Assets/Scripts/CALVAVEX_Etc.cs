/*
 * Forwards review prompts, alerts and local notifications straight to the Android Etcetera plugin
 * as static calls.
 */
using UnityEngine;
using System;

public class CALVAVEX_Etc
{
	public static void Initialize(string iTunesToRateAppId) {
		
	}

	public static void AskForReview(int launchCount, int hoursFirst, int hoursBetween, string title, string message) {
		EtceteraAndroid.askForReview(launchCount, hoursFirst, hoursBetween, title, message);
	}

	public static void AskForReview(string title, string message) {
		EtceteraAndroid.askForReviewNow( title, message ); 
	}
	
	/// <summary>
	/// The callback joins a global button event and stays subscribed until RemoveAlertCallback
	/// removes it. An empty cancel label gives a one-button alert.
	/// </summary>
	public static void ShowAlert(string title, string message, string btnOkLabel, Action<string> OkCallback= null, string btnCnclLabel = "")
	{
		Debug.Log("!! ShowAlert");
		if (OkCallback != null) 
			EtceteraAndroidManager.alertButtonClickedEvent += OkCallback;
		
		if (btnCnclLabel == string.Empty) {
			EtceteraAndroid.showAlert(title, message, btnOkLabel);
		} else {
			EtceteraAndroid.showAlert(title, message, btnOkLabel, btnCnclLabel);
		}
	}
	
	public static void RemoveAlertCallback(Action<string> OkCallback)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= OkCallback;
	}
	
	
	/// <summary>
	/// Returns the plugin's notification id, which is what CancelNotification expects.
	/// </summary>
	public static int ShowLocalNotification(int delay, string title, string bodyText, string ticker, string returnData) { 
		return EtceteraAndroid.scheduleNotification( delay, title, bodyText, ticker, returnData ); 
	}

	
	public static void CancelNotification(int notificationID) {
		EtceteraAndroid.cancelNotification(notificationID); 
	}
	
	public static void CancelAllNotifications() {
		EtceteraAndroid.cancelAllNotifications();
	}
}
