// Stand-in for the AdMob ads plugin: no ad is shown, the call is only logged.
using UnityEngine;

public class AdMob
{
	public static void init(string bannerUnitId, string interstitialUnitId)
	{
		Debug.Log("AdMob.init(" + bannerUnitId + ", " + interstitialUnitId + ")");
	}
}
