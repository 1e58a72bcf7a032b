// Stand-in for the Chartboost ads plugin: no ad is shown, each call is only logged.
using UnityEngine;

public class Chartboost
{
	public static void init(string appIdAndroid, string appSignatureAndroid, string appIdIOS, string appSignatureIOS, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost.init(" + appIdAndroid + ", " + appIdIOS + ", " + shouldRequestInterstitialsInFirstSession + ")");
	}

	public static void showInterstitial(string location)
	{
		Debug.Log("Chartboost.showInterstitial(" + location + ")");
	}

	public static void cacheInterstitial(string location)
	{
		Debug.Log("Chartboost.cacheInterstitial(" + location + ")");
	}
}
