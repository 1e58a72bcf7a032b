/*
 * Keeps string key/value pairs in Play Game Services cloud state slot 0 as one text blob. Set
 * stores supported values (float, int, bool, string) as strings in a pending list. Save joins that
 * list with '~' and uploads it. Load requests the slot, and its success or failure handler fills a
 * separate loaded list that Get reads. Set and Get only act while IsAvailable reports a network
 * connection and a signed-in player, so Get returns its default until a load has completed.
 * Initialize must run first, because it registers the GPGManager handlers that receive load
 * results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;


/// <summary>
/// One key/value pair, with the value always held in its string form; the same type is used for
/// both the pending list and the loaded list.
/// </summary>
public class CALVAVEX_Cloud_Item{

	public string id = string.Empty;
	public string val = string.Empty;

	
	public CALVAVEX_Cloud_Item(string id, string val){
		this.id = id;
		this.val = val;
	}
}


public class CALVAVEX_Cloud : MonoBehaviour {

	/// <summary>
	/// Stores key/value pairs in the Play Game Services cloud state.
	/// * Save encodes the pairs set so far and sends them to the cloud.
	/// * Load loads the saved pairs from the cloud.
	/// *
	/// * Don't substitute the splitCharacter with any character that could be in your strings.
	/// </summary>
	
	
	static char splitCharacter = '~';
	
	/// <summary>
	/// Pairs passed to Set during this run. Encode serializes only this list, so values that exist
	/// only in cloudData_Loaded are not written back by Save.
	/// </summary>
	static List<CALVAVEX_Cloud_Item> cloudData_ToSend = new List<CALVAVEX_Cloud_Item>();
	/// <summary>
	/// Pairs decoded from the last load result, replaced as a whole on each result and read by Get.
	/// A value set locally shows up in Get only after a Save and a later Load.
	/// </summary>
	static List<CALVAVEX_Cloud_Item> cloudData_Loaded = new List<CALVAVEX_Cloud_Item>();
	
	/// <summary>
	/// Callback for the pending Load. Only the most recent one is kept, and it is cleared after it
	/// runs once.
	/// </summary>
	static Action OnLoadCompleteCall;
	
	
	public static void Initialize(){
		Debug.Log ("## CALVAVEX_Cloud.data.Initialize()");

		// The handlers are registered before the automatic Load below so that its result event is
		// received.
		GPGManager.loadCloudDataForKeySucceededEvent += loadCloudDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent += loadCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent += updateCloudDataForKeySucceededEvent;

		Load (); // auto-load
	}

	public static bool IsAvailable(){
		// Wi-Fi/LAN or mobile data counts as online; sign-in is only checked when online.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			return PlayGameServices.isSignedIn ();
		} else {
			return false;
		}
	}
	
	
	public static void Set<T>( string id, T value ){
		if( IsAvailable() ){

			Type type = typeof(T);

			if( type == typeof(string) ){
				// remove splitCharacter if in the string
				string val = Convert<string>(value);
				// Removing '~' keeps a value from adding an extra field to the encoded blob, which
				// would shift Decode's key/value alternation.
				val = val.Replace(splitCharacter.ToString(),String.Empty);

				// Characters outside ASCII come back from this conversion as '?', so "Füße" is
				// stored as "F??e".
				value = Convert<T> (ConvertUTF8toASCII(val));
			}

			if( type == typeof(float) || type == typeof(int) || type == typeof(bool) || type == typeof(string) ){

				bool hasAlready = false;

				// An existing id is overwritten in place, so Set keeps each id at most once in the
				// pending list.
				foreach( CALVAVEX_Cloud_Item item in cloudData_ToSend){
					if(item.id == id){
						item.val = value.ToString();
						hasAlready = true;
						break;
					}
				}

				if( !hasAlready){
					cloudData_ToSend.Add( new CALVAVEX_Cloud_Item(id, value.ToString()) );
				}

			} else {

				Debug.LogError ("Unsupported Cloud type " + type.ToString() + " to save");
			}

		}
		
	}
	
	public static T Get<T>( string id, T defaultValue ){
		
		Type type = typeof(T);
		
		if( IsAvailable() ){
			
			if ( type == typeof(float) || type == typeof(int) ||type == typeof(bool) || type == typeof(string) ){
				
				if( cloudData_Loaded.Count > 0){
					
					// The first matching id wins. A pair that was set but not yet saved and
					// reloaded is not found here.
					foreach( CALVAVEX_Cloud_Item item in cloudData_Loaded ){
						if( item.id == id ){
							Debug.Log ("Get local cloud data: >"+item.val+"<");
							// ChangeType parses the stored string, so "True" becomes true and
							// "-8096" becomes -8096; a string that cannot be parsed as T throws.
							return Convert<T>( item.val );
						}
					}
					
				}
			} else {
				Debug.LogError ("Unsupported Cloud type " + type.ToString() + " to rethrieve");
			}
		}
		
		return defaultValue;
	}
	
	
	
	public static void Load(Action OnLoadComplate = null){

		Debug.Log ("Load cloud...");

		OnLoadCompleteCall = OnLoadComplate;
		
		IsAvailable();
		// Slot 0 is the same key that Save writes to.
		PlayGameServices.loadCloudDataForKey(0, true);
	}
	
	
	public static void Save(){
		
		Debug.Log ("CALVAVEX_Cloud.Save()");
		
		// The encoded blob is staged for slot 0 and then pushed by the update call; the success
		// event is only logged.
		PlayGameServices.setStateData (Encode(), 0);
		PlayGameServices.updateCloudDataForKey(0, true);

	}
	
	private static T Convert<T>(object value){
		return (T) System.Convert.ChangeType( value, typeof(T) );
	}
	
	private static string ConvertUTF8toASCII( string s ){
		ASCIIEncoding ae = new ASCIIEncoding();
		
		// Convert the UTF8 string to a byte array.
		byte[] unicodeBytes = Encoding.UTF8.GetBytes(s);
		
		// Perform the conversion from one encoding to the other.
		byte[] asciiBytes = Encoding.Convert(Encoding.UTF8, Encoding.ASCII, unicodeBytes);
		
		return ae.GetString(asciiBytes);
	}
	
	
	
	
	#region play game services events
	static void loadCloudDataForKeySucceededEvent( int key, string value )
	{
		Debug.Log( "## CALVAVEX_Cloud.loadCloudDataForKeySucceededEvent(" + key + ", ... " + value.Length + " chars)" );
		// The decoded list replaces the loaded pairs entirely, and then the pending callback runs
		// once.
		cloudData_Loaded = Decode( value );

		if (OnLoadCompleteCall != null) {
			OnLoadCompleteCall.Invoke ();
			OnLoadCompleteCall = null;
		}
	}


	static void updateCloudDataForKeySucceededEvent( int key, string value )
	{
		Debug.Log( "## CALVAVEX_Cloud.updateCloudDataForKeySucceededEvent("+key+", ... " + value.Length +" chars)" );
	}


	static void loadCloudDataForKeyFailedEvent( string value )
	{
		Debug.Log( "## CALVAVEX_Cloud.loadCloudDataForKeyFailedEvent( "+value+" )" );

		// set to empty list
		cloudData_Loaded = new List<CALVAVEX_Cloud_Item> ();

		if (OnLoadCompleteCall != null) {
			OnLoadCompleteCall.Invoke ();
			OnLoadCompleteCall = null;
		}
	}
	#endregion
	




	// ################################################# Encoding //#####################

	static List<CALVAVEX_Cloud_Item>  Decode(string val){
		List<CALVAVEX_Cloud_Item> list = new List<CALVAVEX_Cloud_Item>();

		// Trace: "a~1~b~x~" splits into ["a","1","b","x",""]. Even indexes start a pair and odd
		// ones complete and add it, so (a,1) and (b,x) are added, and the trailing empty element
		// starts a pair that is never added. An empty input gives [""] and an empty list.
		string[] array = val.Split(splitCharacter);
		CALVAVEX_Cloud_Item item = new CALVAVEX_Cloud_Item (string.Empty,string.Empty);


		for( int i=0; i<array.Length; i++){
			if( i % 2 == 0 ){
				item = new CALVAVEX_Cloud_Item(array[i],string.Empty);
			}else{
				item.val = array[i];
				list.Add( item );
			}
		}
		

		
		return list;
	}
	
	static string Encode(){
		
		string returnStr = string.Empty;
		
		// Encode
		for (int i = 0; i < cloudData_ToSend.Count; i++) {
			// Every pair, including the last, is followed by '~', so ids a and b with values 1 and
			// x give "a~1~b~x~".
			returnStr += cloudData_ToSend[i].id+splitCharacter+cloudData_ToSend[i].val+splitCharacter;
		}

		// Size in KB from the ASCII byte count, used only for the log line.
		float byteSize = System.Text.Encoding.ASCII.GetByteCount( returnStr ) / 1024.0f;
		Debug.Log ("Encoding size: "+ byteSize.ToString("f2") +" KB, "+ returnStr.Length+" chars, " + cloudData_ToSend.Count + " sets");
		
		return returnStr;
	}
	



	#region Unity resolvers 
	// ================================================= Unity resolvers ================================================
	void Update () {
	
	}

	/// <summary>
	/// Waits three seconds, then runs and clears the pending load callback the same way the load
	/// handlers do.
	/// </summary>
	IEnumerator eDelayedLoadCall() {
		
		yield return new WaitForSeconds(3);
		Debug.Log ("delayed call");

		if (OnLoadCompleteCall != null) {
			OnLoadCompleteCall.Invoke ();
			OnLoadCompleteCall = null;
		}
	}

	#endregion

	
}
