/*
 * Sends Google Universal Analytics hits (screens, events, timings) through one shared gua instance
 * that Initialize creates once, together with a GameObject kept across scene loads. That object's
 * pause, focus and quit callbacks drive SetSession. SetSession stores the time the app last went
 * inactive in PlayerPrefs and, on becoming active again after at least 30 minutes, marks the
 * session as ended and sends a Session/exit event. Initialize also builds a persistent client ID
 * and, once per statisticsVersionId, sends a batch of device-capability events. Page, Event and
 * Timing need Initialize to have set gua first.
 */
using UnityEngine;
using System;
 
public class CALVAVEX_Tracking : MonoBehaviour {
	
	
	// true to use encrypted URI scheme over HTTPS
	private static bool useHTTPS = false;
	
	public static GoogleUniversalAnalytics gua;
    static bool isSessionActive = false;

    /// <summary>
    /// Counts calls to Page, Event and Timing, including the Session/exit event sent by SetSession.
    /// Device statistics go straight to gua and are not counted.
    /// </summary>
    public static int callNum = 0;

	static CALVAVEX_Tracking instance = null;

	void Awake () { DontDestroyOnLoad(gameObject); }

    void OnApplicationQuit() { SetSession(false); }
    /// <summary>
    /// Both pause and focus changes toggle the session, so one transition can call SetSession
    /// twice; isSessionActive makes the repeat call do nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) { if (pauseStatus == true) { SetSession(false); } else { SetSession(true); } }
    void OnApplicationFocus(bool focusStatus) { if (focusStatus == true) { SetSession(true); } else { SetSession(false); } }

    static void SetSession(bool active)
    {
        if (active)
        {
            if (!isSessionActive)
            {
                // If the app went inactive at 10:00 and resumes at 10:45, the gap is 45 minutes,
                // which is 30 or more, so the end event is sent; resuming at 10:20 sends nothing.
                // With no time stored yet the getter returns the current time, so the gap is about
                // zero.
                TimeSpan timeSinceLastEnterBackground = (DateTime.Now - lastSessionTime);
                if (timeSinceLastEnterBackground.TotalMinutes >= 30)
                {
                    // Sets the session type to end before the Session/exit event is sent through
                    // Event.
                    gua.typeSession = GoogleUniversalAnalytics.eSession.end;
                    Event("Session", "exit");
                }

                isSessionActive = true;
            }
        }
        else
        {
            if (isSessionActive)
            {
                isSessionActive = false;
                // Stored in PlayerPrefs, so the gap is also measured across app restarts.
                lastSessionTime = DateTime.Now;
            }
        }
    }

    /// <summary>
    /// Stored as six separate ints, so precision is whole seconds and the time is local
    /// (DateTime.Now).
    /// </summary>
    static DateTime lastSessionTime
    {
        get
        {
            DateTime now = DateTime.Now;

            // Each missing key falls back to the matching field of the current time.
            int year = PlayerPrefs.GetInt("tracking_session_year", now.Year);
            int month = PlayerPrefs.GetInt("tracking_session_month", now.Month);
            int day = PlayerPrefs.GetInt("tracking_session_day", now.Day);
            int hour = PlayerPrefs.GetInt("tracking_session_hour", now.Hour);
            int minute = PlayerPrefs.GetInt("tracking_session_minute", now.Minute);
            int second = PlayerPrefs.GetInt("tracking_session_second", now.Second);

            return new DateTime(year, month, day, hour, minute, second);
        }
        set
        {
            PlayerPrefs.SetInt("tracking_session_year", value.Year);
            PlayerPrefs.SetInt("tracking_session_month", value.Month);
            PlayerPrefs.SetInt("tracking_session_day", value.Day);
            PlayerPrefs.SetInt("tracking_session_hour", value.Hour);
            PlayerPrefs.SetInt("tracking_session_minute", value.Minute);
            PlayerPrefs.SetInt("tracking_session_second", value.Second);
        }
    }

    public static void Initialize(string trackingID, string appName, string appVersion, string statisticsVersionId = "Launch")
    {
        Debug.Log("CALVAVEX_Tracking.Initialize("+trackingID+","+appName+","+appVersion+","+statisticsVersionId+");");

		// A second call returns early, keeping the first tracking ID, app name and client ID.
		if (instance)
			return;
		
		GameObject go = new GameObject ("CALVAVEX_Tracking");
		DontDestroyOnLoad (go);
		instance = go.AddComponent <CALVAVEX_Tracking> ();

		gua = GoogleUniversalAnalytics.Instance;
		gua.initialize(trackingID, GetClientID(), appName, appVersion, useHTTPS);
        gua.addSessionControl(true);
        // This first SetSession(true) also sends Session/exit if the stored inactive time is 30 or
        // more minutes old.
        SetSession(true);


        if (!gua.analyticsDisabled)
        {
            SendDeviceStatistics(statisticsVersionId);
        }
	}

    /// <summary>
    /// customDimensionIndexies and customDimensionLabels are parallel lists. An existing idx keeps
    /// its position and only its label changes, so SetDimension(3,"a") followed by
    /// SetDimension(3,"b") leaves a single entry, 3 with "b".
    /// </summary>
    public static void SetDimension(int idx, string label)
    {
        int index = gua.customDimensionIndexies.IndexOf(idx);
        if (index != -1)
        {
            gua.customDimensionIndexies[index] = idx;
            gua.customDimensionLabels[index] = label;
        }
        else
        {
            gua.customDimensionIndexies.Add(idx);
            gua.customDimensionLabels.Add(label);
        }
    }

    /// <summary>
    /// Removes from both lists at the same position so they stay aligned; an idx that is not
    /// present changes nothing.
    /// </summary>
    public static void RemoveDimension(int idx)
    {
        int index = gua.customDimensionIndexies.IndexOf(idx);
        if (index != -1)
        {
            gua.customDimensionIndexies.RemoveAt(index);
            gua.customDimensionLabels.RemoveAt(index);
        }
    }

    public static void Page(string screenName)
    {
        gua.sendAppScreenHit(screenName);
        ++callNum;
    }

    public static void Event(string eventCategory, string eventAction, string eventLabel = "", int eventValue = -1)
    {
        gua.sendEventHit(eventCategory, eventAction, eventLabel, eventValue);
        ++callNum;
    }

    public static void Timing(string category, string variable, int time, string label = "")
    {
        gua.sendUserTimingHit(category, variable, time, label);
        ++callNum;

    }

    private static void SendDeviceStatistics(string statisticsVersionId)
    {
        string key = "GoogleUniversalAnalytics_" + statisticsVersionId;

        // The key stores the send time, so each statisticsVersionId is sent once per device, and a
        // new id sends the batch again. When offline nothing is sent or stored, so the batch is
        // tried again on a later Initialize.
        if (Application.internetReachability == NetworkReachability.NotReachable || PlayerPrefs.HasKey(key))
        {
            // offline or device info have already sent in a previous game session
            return;
        }

        // use non interactive events to track user data

        gua.sendEventHit(statisticsVersionId, "ScreenDPI", ((int)Screen.dpi).ToString(), (int)Screen.dpi);

        // Every event uses statisticsVersionId as its category, the property name as its action
        // and the reading as its label.
        gua.sendEventHit(statisticsVersionId, "operatingSystem", SystemInfo.operatingSystem);
        gua.sendEventHit(statisticsVersionId, "processorType", SystemInfo.processorType);
        gua.sendEventHit(statisticsVersionId, "processorCount", SystemInfo.processorCount.ToString(), SystemInfo.processorCount);
        // Integer division rounds labels down to multiples while the value keeps the exact number.
        // For example, 3000 MB of memory gives the label "2944" (128 × 23), 1000 MB of graphics
        // memory gives "992", and a max texture size of 4000 gives "3584".
        gua.sendEventHit(statisticsVersionId, "systemMemorySize", (128 * (SystemInfo.systemMemorySize / 128)).ToString(), SystemInfo.systemMemorySize);
        gua.sendEventHit(statisticsVersionId, "graphicsMemorySize", (16 * (SystemInfo.graphicsMemorySize / 16)).ToString(), SystemInfo.graphicsMemorySize);
        gua.sendEventHit(statisticsVersionId, "graphicsDeviceName", SystemInfo.graphicsDeviceName);
        gua.sendEventHit(statisticsVersionId, "graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
        gua.sendEventHit(statisticsVersionId, "graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
        gua.sendEventHit(statisticsVersionId, "graphicsShaderLevel", SystemInfo.graphicsShaderLevel.ToString(), SystemInfo.graphicsShaderLevel);
        gua.sendEventHit(statisticsVersionId, "deviceType", SystemInfo.deviceType.ToString());
        gua.sendEventHit(statisticsVersionId, "maxTextureSize", (512 * (SystemInfo.maxTextureSize / 512)).ToString(), SystemInfo.maxTextureSize);
        gua.sendEventHit(statisticsVersionId, "supports3DTextures", SystemInfo.supports3DTextures ? "yes" : "no", SystemInfo.supports3DTextures ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsComputeShaders", SystemInfo.supportsComputeShaders ? "yes" : "no", SystemInfo.supportsComputeShaders ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsInstancing", SystemInfo.supportsInstancing ? "yes" : "no", SystemInfo.supportsInstancing ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "npotSupport", SystemInfo.npotSupport.ToString());
        gua.sendEventHit(statisticsVersionId, "supportsShadows", SystemInfo.supportsShadows ? "yes" : "no", SystemInfo.supportsShadows ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsRenderTextures", SystemInfo.supportsRenderTextures ? "yes" : "no", SystemInfo.supportsRenderTextures ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportedRenderTargetCount", SystemInfo.supportedRenderTargetCount.ToString(), SystemInfo.supportedRenderTargetCount);
        gua.sendEventHit(statisticsVersionId, "deviceModel", SystemInfo.deviceModel);
        gua.sendEventHit(statisticsVersionId, "supportsAccelerometer", SystemInfo.supportsAccelerometer ? "yes" : "no", SystemInfo.supportsAccelerometer ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsGyroscope", SystemInfo.supportsGyroscope ? "yes" : "no", SystemInfo.supportsGyroscope ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsLocationService", SystemInfo.supportsLocationService ? "yes" : "no", SystemInfo.supportsLocationService ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsVibration", SystemInfo.supportsVibration ? "yes" : "no", SystemInfo.supportsVibration ? 1 : 0);
        gua.sendEventHit(statisticsVersionId, "supportsImageEffects", SystemInfo.supportsImageEffects ? "yes" : "no", SystemInfo.supportsImageEffects ? 1 : 0);

        // Written after all events are sent, so the guard above skips the batch next time.
        PlayerPrefs.SetInt(key, getPOSIXTime());
        PlayerPrefs.Save();

    }



    private static string GetClientID()
    {
        string clientID = string.Empty;

        if (PlayerPrefs.HasKey("GoogleUniversalAnalytics_clientID"))
        {
            clientID = PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID");
        }

        // A stored ID shorter than 8 characters, or no stored ID, is replaced.
        if (clientID.Length < 8 || !PlayerPrefs.HasKey("GoogleUniversalAnalytics_clientID"))
        {
            // Eight uppercase hex digits of the POSIX time followed by at least eight lowercase
            // hex digits of a random int; time 255 and random 10 give "000000FF0000000a".
            clientID = getPOSIXTime().ToString("X8") + UnityEngine.Random.Range(0, int.MaxValue).ToString("x8");
            PlayerPrefs.SetString("GoogleUniversalAnalytics_clientID", clientID);
            PlayerPrefs.Save();
        }

        return clientID;
    }

     private static int getPOSIXTime()
    {
        // Whole seconds since the Unix epoch in UTC, cast to int.
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }

}
