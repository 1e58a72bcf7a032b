// Stand-in for the Crittercism Android crash reporting plugin: nothing is reported, each call is only logged.
using UnityEngine;

public class CrittercismAndroid
{
	public static void Init(string appID, bool delaySendingAppLoad, bool shouldCollectLogcat, string customVersionName)
	{
		Debug.Log("CrittercismAndroid.Init(" + appID + ", " + delaySendingAppLoad + ", " + shouldCollectLogcat + ", " + customVersionName + ")");
	}

	public static void LeaveBreadcrumb(string breadcrumb)
	{
		Debug.Log("CrittercismAndroid.LeaveBreadcrumb(" + breadcrumb + ")");
	}

	public static void Update()
	{
	}
}
