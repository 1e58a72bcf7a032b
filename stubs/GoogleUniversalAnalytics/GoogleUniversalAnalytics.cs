// Stand-in for the Google Universal Analytics plugin: nothing is sent, each hit is logged as one line.
using System.Collections.Generic;
using UnityEngine;

public class GoogleUniversalAnalytics
{
	public enum eSession
	{
		none,
		start,
		end
	}

	static GoogleUniversalAnalytics _instance;

	public bool analyticsDisabled;
	public eSession typeSession;
	public List<int> customDimensionIndexies = new List<int>();
	public List<string> customDimensionLabels = new List<string>();

	public static GoogleUniversalAnalytics Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GoogleUniversalAnalytics();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every argument is ignored in this stub, whereas the real plugin keeps the tracking and app
	/// details to build the hits it sends.
	/// </summary>
	public void initialize(string trackingID, string clientID, string appName, string appVersion, bool useHTTPS)
	{
	}

	public void addSessionControl(bool start)
	{
		typeSession = start ? eSession.start : eSession.end;
	}

	public bool sendAppScreenHit(string screenName)
	{
		return send("Analytics screen view: " + screenName);
	}

	public bool sendEventHit(string eventCategory, string eventAction, string eventLabel)
	{
		return send("Analytics event: " + eventCategory + "/" + eventAction + "/" + eventLabel);
	}

	public bool sendEventHit(string eventCategory, string eventAction, string eventLabel, int eventValue)
	{
		if (eventValue < 0)
		{
			return sendEventHit(eventCategory, eventAction, eventLabel);
		}
		return send("Analytics event: " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + eventValue);
	}

	public bool sendUserTimingHit(string timingCategory, string timingVariableName, int timeMilliseconds, string timingLabel)
	{
		return send("Analytics timing: " + timingCategory + "/" + timingVariableName + "/" + timingLabel + " " + timeMilliseconds + " ms");
	}

	bool send(string hit)
	{
		if (analyticsDisabled)
		{
			return false;
		}
		Debug.Log(hit);
		return true;
	}
}
