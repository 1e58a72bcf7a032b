/*
 * Fetches an XML file from a URL, at most once per half hour, using a persistent hidden component.
 * It keeps the server's uid and a seen counter in PlayerPrefs. It schedules a local notification
 * when the same uid comes back, and it shows an alert whose yes button can open a URL. Check runs
 * on Initialise and whenever the app regains focus. The fields set by CheckNotifications are read
 * later by OnAlertCallback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class CALVAVEX_LocalNotifications : MonoBehaviour {
	/// <summary>
	/// MinValue means no check has happened yet, so the first Check always fetches.
	/// </summary>
	private static DateTime lastNotificationCheck = DateTime.MinValue;
	private static CALVAVEX_LocalNotifications instance = null;
	private static string url = string.Empty;
	private bool working = false;
	/// <summary>
	/// destinationUrl and returnString are filled by CheckNotifications and compared when the alert
	/// button returns.
	/// </summary>
	private string destinationUrl = string.Empty;
	private string returnString = string.Empty;
	
	public static void Initialise (string url)
	{
		CALVAVEX_LocalNotifications.url = url;
		if (instance == null)
		{
			GameObject g = new GameObject("CALVAVEX_LocalNotifications");
        	instance = g.AddComponent<CALVAVEX_LocalNotifications>();
        	DontDestroyOnLoad(g);
		}
		Check ();
	}
	
	public static void Check()
	{
		if (instance != null && url != string.Empty)
		{
			instance.StartCoroutine(instance.CheckNotifications(url)); 
		}
	}
	
	public bool Working { get { return working; } }
	
	public IEnumerator CheckNotifications(string urlXml) {
		returnString = string.Empty;
		destinationUrl = string.Empty;
		bool doDebugByPass = false;
		
		Debug.Log("ping ping pingedy ping");
		working = true;
		string lastUid = PlayerPrefs.GetString("Notifications_UID", string.Empty);
		int lastCount = PlayerPrefs.GetInt("Notifications_Count", 0);
		
		// Example: a check 20 minutes ago gives 0.33 h, which is not over 0.5, so nothing is
		// fetched or saved.
		if ((CALVAVEX_LocalNotifications.lastNotificationCheck == DateTime.MinValue || (DateTime.Now-CALVAVEX_LocalNotifications.lastNotificationCheck).TotalHours > 0.5) || doDebugByPass) {
		// The timestamp is stored before the download, so a failed request still waits out the
		// half hour.
		CALVAVEX_LocalNotifications.lastNotificationCheck = DateTime.Now;
		
		WWW www = new WWW(urlXml);
		yield return www;
		// check for errors
		if (www.error != null)
		{
			Debug.LogError("WWW error when trying to check for notifications. Error: "+www.error);
			working = false;
			yield break;
		}
		
		XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
		// With no resolver, LoadXml does not fetch external resources that the XML refers to.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(www.text);

		XmlNodeList UID = xmlDoc.GetElementsByTagName("uid");
		// With no uid element, the coroutine ends without touching the saved prefs.
		if (UID == null || UID.Count==0) {working = false; yield break;}
		
		
			// A new uid resets the counter to 0, and the same uid increments it, capped at
			// int.MaxValue. Example: the first fetch of a uid stores 0, and the next fetch with
			// that uid gives 1.
			if (lastUid == string.Empty || UID[0].InnerText != lastUid)
			{
				lastUid = UID[0].InnerText;
				lastCount = 0;
			}
			else if (lastCount < int.MaxValue)
			{
				lastCount++;
			}
		
		string titleVal = string.Empty;
		string msgVal = string.Empty;
		string tickerVal = string.Empty;
		string noVal = string.Empty;
		// A notification is scheduled only from the second sighting of the same uid onwards.
		if (lastCount > 0 || doDebugByPass) {
			XmlNodeList notification = xmlDoc.GetElementsByTagName("notification");
	        if (notification != null && notification.Count > 0)
	        {
				int delayVal = 0;
				XmlNodeList delay = xmlDoc.GetElementsByTagName("delay");
				if (delay != null && delay.Count > 0)
				{
					// Every tag lookup takes the first match anywhere in the document, so title
					// and message are shared with the alert. int.Parse throws on non-numeric text
					// and ends the coroutine.
					delayVal = int.Parse(delay[0].InnerText);
				}
	            XmlNodeList title = xmlDoc.GetElementsByTagName("title");
	            if (title != null && title.Count > 0)
	            {
	                titleVal = title[0].InnerText;
	            }
				XmlNodeList message = xmlDoc.GetElementsByTagName("message");
	            if (message != null && message.Count > 0)
	            {
	                msgVal = message[0].InnerText ;
	            }
				XmlNodeList ticker = xmlDoc.GetElementsByTagName("ticker");
	            if (ticker != null && ticker.Count > 0)
	            {
	                tickerVal = ticker[0].InnerText;
	            }
				XmlNodeList returnData = xmlDoc.GetElementsByTagName("returndata");
	            if (returnData != null && returnData.Count > 0)
	            {
	                returnString = returnData[0].InnerText;
	            }
				
				Debug.Log ("Pushing notification: " + titleVal);
				CALVAVEX_Etc.ShowLocalNotification(delayVal, titleVal, msgVal, tickerVal, returnString);
				yield return 0;
			}
		}
		
		XmlNodeList alert = xmlDoc.GetElementsByTagName("alert");
	    if (alert != null && alert.Count > 0)
	    {
			XmlNodeList count = xmlDoc.GetElementsByTagName("count");
			int countVal = 0;
	        if (count != null && count.Count > 0)
	        {
	           countVal = int.Parse(count[0].InnerText);
	        }
			
			// Example: with count 3 and the same uid each time, counters 0, 1 and 2 show the
			// alert, and 3 stops it.
			if (lastCount < countVal || doDebugByPass) {				
				lastCount = Mathf.Min(lastCount,countVal);
				XmlNodeList title = xmlDoc.GetElementsByTagName("title");
	            if (title != null && title.Count > 0)
	            {
	                titleVal = title[0].InnerText;
	            }
				XmlNodeList message = xmlDoc.GetElementsByTagName("message");
	            if (message != null && message.Count > 0)
	            {
	                msgVal = message[0].InnerText ;
	            }
				XmlNodeList no = xmlDoc.GetElementsByTagName("no");
	            if (no != null && no.Count > 0)
	            {
	                noVal = no[0].InnerText;
	            }
				XmlNodeList yes = xmlDoc.GetElementsByTagName("yes");
	            if (yes != null && yes.Count > 0)
	            {
	                // The yes text is both the OK button label and the value that OnAlertCallback
	                // compares against.
	                returnString = yes[0].InnerText;
	            }
				else
				{
					returnString = string.Empty;
				}
				XmlNodeList url = xmlDoc.GetElementsByTagName("url");
	            if (url != null && url.Count > 0)
	            {
	                destinationUrl = url[0].InnerText;
	            }
				else
				{
					destinationUrl = string.Empty;
				}
				
				Debug.Log ("Pushing alert: " + titleVal);
				// An empty no value yields a one-button alert through ShowAlert.
				CALVAVEX_Etc.ShowAlert(titleVal, msgVal, returnString, OnAlertCallback, noVal);
			}
		}
		
		// These are saved only when a fetch has been parsed through to here.
		PlayerPrefs.SetString("Notifications_UID", lastUid);
		PlayerPrefs.SetInt("Notifications_Count", lastCount);
		
			working = false;
		}
	}
	
	public void OnAlertCallback(string inValue)
	{
		Debug.Log ("Alert returned. Button: " + inValue);
		// Pressing the yes button with a URL set opens it. Setting the counter to int.MaxValue
		// stops further alerts for this uid.
		if (inValue == returnString && destinationUrl != string.Empty)
		{
			Debug.Log ("Attempting to follow AlertUrl: " + destinationUrl);
			Application.OpenURL(destinationUrl);
			PlayerPrefs.SetInt("Notifications_Count",int.MaxValue);
		}
		// The handler is removed after any button, so it fires once per alert.
		CALVAVEX_Etc.RemoveAlertCallback(OnAlertCallback);
		working = false;
	}
	
	void OnApplicationFocus (bool focus)
	{
		// Regaining focus triggers a fetch, which is still subject to the half-hour throttle.
		if (focus)
		{
			Check();
		}
	}
}
