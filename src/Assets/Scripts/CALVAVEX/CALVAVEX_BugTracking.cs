/*
 * Starts Crittercism crash reporting with the given app id and version, then creates a GameObject
 * kept across scene loads whose Update forwards every frame to CrittercismAndroid.Update;
 * SetCustomData records a breadcrumb.
 */
using UnityEngine;

public class CALVAVEX_BugTracking : MonoBehaviour {

	static CALVAVEX_BugTracking instance;
	
	public static void Initialize (string crittercismAppId, string versionNumber) {
		// Pass versionNumber if you'd like to log by custom version number.
		CrittercismAndroid.Init(crittercismAppId, false, true, versionNumber);
		
		GameObject go = new GameObject ("CALVAVEX_BugTracking");
		instance = go.AddComponent <CALVAVEX_BugTracking> ();
		DontDestroyOnLoad (go);
	}

	public static void SetCustomData( string message ){
		CrittercismAndroid.LeaveBreadcrumb( message );
	}
	
	
	void Update(){
		CrittercismAndroid.Update();
	}	
	
	
}
