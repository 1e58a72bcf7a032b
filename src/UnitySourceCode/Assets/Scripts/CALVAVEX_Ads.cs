/*
 * Wraps two interstitial ad networks behind static calls that share one set of static state. Each
 * Initialize method first makes sure a single persistent host object carrying this component
 * exists, then marks its network as ready. ShowInterstitial is throttled by IsTimeElapsed. When
 * both networks are ready it asks PlayHaven first, and a one-shot error handler falls back to
 * Chartboost at the same location. CacheInterstitial preloads on every network that is ready.
 */
using UnityEngine;
using System;


public class CALVAVEX_Ads : MonoBehaviour
{
	private static bool isInitialisedChartboost = false;
	private static bool isInitialisedPlayhaven = false;
	
	/// <summary>
	/// Set when the class's static fields are first initialised, so the first throttle check
	/// measures from then.
	/// </summary>
	private static System.DateTime _lastTimeElapsed = System.DateTime.Now;
	/// <summary>
	/// Kept so the PlayHaven failure handler can show Chartboost at the location that was last
	/// requested.
	/// </summary>
	private static string lastShowInterstitialLocation = string.Empty;
	
	private static CALVAVEX_Ads instance = null;
	private static PlayHavenManager playhaven_manager;
	
	public static void InitializeChartboost(string chartboost_appId_android, string chartboost_signature_android,
	                                        string chartboost_appId_ios, string chartboost_signature_ios) {		
		
		InitializeBase();
		
		Chartboost.init(
			chartboost_appId_android, chartboost_signature_android,
			chartboost_appId_ios, chartboost_signature_ios,
			true //shouldRequestInterstitialsInFirstSession
		);
		
		isInitialisedChartboost = true;
	}	
	
	public static void InitializePlayhaven(string playhaven_token_android, string playhaven_secret_android,
	                                       string playhaven_token_ios, string playhaven_secret_ios) {		
		
		InitializeBase();
		
		// InitializeBase has just ensured instance is non-null, so the manager is attached to the
		// persistent host object.
		playhaven_manager = instance.gameObject.AddComponent<PlayHavenManager>();
		// iOS credentials go to token and secret, and Android ones go to the Android-suffixed
		// fields.
		playhaven_manager.token = playhaven_token_ios;
		playhaven_manager.secret = playhaven_secret_ios;
		playhaven_manager.tokenAndroid = playhaven_token_android;
		playhaven_manager.secretAndroid = playhaven_secret_android;
		
		isInitialisedPlayhaven = true;
	}
	
	private static void InitializeBase() {
		// This guard makes repeated initialisation share one host object, and DontDestroyOnLoad
		// keeps it alive across scene loads.
		if (instance == null) {
			Debug.Log("CALVAVEX_Ads.InitializeBase()");
			GameObject g = new GameObject("CALVAVEX_Ads");
			DontDestroyOnLoad(g);
			instance = g.AddComponent<CALVAVEX_Ads>();
		}
	}
	
	private static void OnShowInterstitialPlayhavenFailed(int requestId)
	{
		Debug.Log("CALVAVEX_Ads.OnErrorCancelRequest, requestId: " + requestId);
		// The handler unsubscribes itself, so the Chartboost fallback runs at most once per
		// request.
		playhaven_manager.OnErrorCancelRequest -= OnShowInterstitialPlayhavenFailed;
		if (isInitialisedChartboost)
			Chartboost.showInterstitial(lastShowInterstitialLocation);
	}
	
	public static void ShowInterstitial(string location = "", float secondsBetween = 0.0f) {
		// Example: with secondsBetween 30 and the last show 10 s ago, nothing is shown and the
		// clock is not reset.
		if (CALVAVEX_Ads.IsTimeElapsed(secondsBetween)) {
			lastShowInterstitialLocation = location;
			if (isInitialisedPlayhaven && isInitialisedChartboost) {
				// Removing before adding leaves exactly one subscription, even if an earlier
				// request never failed.
				playhaven_manager.OnErrorCancelRequest -= OnShowInterstitialPlayhavenFailed;
				playhaven_manager.OnErrorCancelRequest += OnShowInterstitialPlayhavenFailed;
				playhaven_manager.ContentRequest(location);
			} else if (isInitialisedChartboost) {
				Chartboost.showInterstitial(location);
			} else if (isInitialisedPlayhaven) {
				playhaven_manager.ContentRequest(location);
			}
		}
	}
	
	public static void CacheInterstitial(string location = "") {
		if (isInitialisedChartboost)
			Chartboost.cacheInterstitial(location);
		if (isInitialisedPlayhaven)
			playhaven_manager.ContentPreloadRequest(location);
	}
	
	public static bool IsTimeElapsed(float seconds)
    {
        // The clock restarts only when strictly more than the given seconds have passed, so 0
        // accepts any positive gap. The clock is shared by every caller.
        System.TimeSpan comp = DateTime.Now.Subtract(_lastTimeElapsed);
        if (comp.TotalSeconds > seconds)
        {
            _lastTimeElapsed = DateTime.Now;
            return true;
        }
        return false;
    }
	
	public void Update ()
	{
	}
	
	private void OnEnable()
	{
	
	}
	
	private void OnDisable()
	{
		
	}
}
