using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class MGLocalStorage
{	
	/// <summary>
	/// Saved to the cloud as its int value in declaration order, Int as 0 up to Unknown as 4;
	/// FindLocalType never returns Bool.
	/// </summary>
	public enum eTypeData
	{
		Int,
		String,
		Float,
		Bool,
		Unknown,
	}
	
	/// <summary>
	/// -1 means no slot is chosen. Slot getters then log an error but still read under the "-1"
	/// prefix, while setters log and return without writing.
	/// </summary>
	static int _saveSlot = -1;
	
	/// <summary>
	/// Cached copies of the slotEntryKeys list for slots 0, 1 and 2, so membership checks need not
	/// re-split the stored string; null means the cache has not yet been loaded from PlayerPrefs.
	/// </summary>
	static Dictionary<string, bool> _entries_0; 
	static Dictionary<string, bool> _entries_1;
	static Dictionary<string, bool> _entries_2;
	static Dictionary<string, bool> _entries_3;
	static Dictionary<string, bool> _entries_4;
	static Dictionary<string, bool> _entries_5;
	
	/// <summary>
	/// Removes every PlayerPrefs key, slot-prefixed and global alike.
	/// </summary>
	static public void deleteAll() {
		PlayerPrefs.DeleteAll();
	}
	
	static public void saveAll() {
		PlayerPrefs.Save();						
	}
	
	static public void setSaveSlot(int inSlot) {
		_saveSlot = inSlot;
	}
	
	static public int getCurrentSaveSlot() {
		return _saveSlot;
	}
	
	/// <summary>
	/// Deletes each prefixed value named in the slot's entry list, skipping the list's own name,
	/// then empties the stored list and clears the cached set so later writes start a fresh list.
	/// </summary>
	static public void deleteCurrentSlot() {
		
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");			
		}
		string allKeys = getString("slotEntryKeys");
		string[] keys = allKeys.Split(',');
		for(int i=0; i < keys.Length; i++) {
			if(keys[i] != "slotEntryKeys") {
				PlayerPrefs.DeleteKey(_saveSlot.ToString()+keys[i]);
			}
		}
		setString("slotEntryKeys", string.Empty);
				
		if(_saveSlot == 0 &&_entries_0 != null) {
			_entries_0.Clear();		
		}
		if(_saveSlot == 1 &&_entries_1 != null) {
			_entries_1.Clear();		
		}
		if(_saveSlot == 2 &&_entries_2 != null) {
			_entries_2.Clear();		
		}		
	}
	
	
	static public void getCurrentKeysForSlot(){		
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");			
		}
		string allKeys = getString("slotEntryKeys");
		string[] keys = allKeys.Split(',');
		for(int i=0; i < keys.Length; i++) {
			if(keys[i] != "slotEntryKeys") {
			}
		}
	}
	
	#region SaveToCloud
	/// <summary>
	/// Uploads every typed value of slots 0–2 plus global enemy_found_ keys. The caller's slot is
	/// saved first and restored after the loop, because setSaveSlot is used to address each slot in
	/// turn.
	/// </summary>
	static public void SaveToCloud(string cloudSaveId)
	{
		Debug.Log("\n\n\n\n---------------PROCESS SAVE ------------\nIterator Version: "+ CALVAVEX_Cloud.Get("cloudIterator", 0));
		
		int iterator = CALVAVEX_Cloud.Get("cloudIterator", 0);
		int loadSlot = getCurrentSaveSlot();
		
		Hashtable allKeys 			= new Hashtable();
		Debug.Log("~~~ B cloudSaveId: "+cloudSaveId);
		// Call save to all possible keys
		{
			for(int i=0; i < 3; i++) {
				
				setSaveSlot(i);				
				
				// A missing list reads as an empty string, which splits into one empty entry; its
				// key is just the slot number and is skipped unless a value is stored under that
				// name.
				string[] keysLocal = getString("slotEntryKeys").Split(',');
				
				// Somehow the data gets corrupted, so lost keys are recovered here.
				string[] keysRepaired = FindLostKeys(i, keysLocal);
				// FindLostKeys only appends, so a longer result means keys were recovered, and the
				// repaired list is written back to the slot.
				if(keysRepaired.Length != keysLocal.Length){
					setString("slotEntryKeys", string.Join(",", keysRepaired));			
					keysLocal = keysRepaired;
					Debug.Log("---- FIXED LOCAL KEYS AS THEY WERE CORRUPTED");
				}
				
				Debug.Log("\n\n("+i+")  getString(\"slotEntryKeys\") = "+getString("slotEntryKeys"));
				Debug.Log("("+i+")  keysLocal: "+keysLocal.Length+"x = "+string.Join(",", keysLocal));
				Debug.Log("("+i+") ~~~~~ Contains \"hasData\" ? = "+!(getString("slotEntryKeys").IndexOf("hasData") == -1)+" ~~~~~ ");
				
				for(int j=0; j<keysLocal.Length; j++){						
					// A cloud key starts with the slot number, e.g. slot 1 and gems give 1gems;
					// LoadFromCloud uses that first digit to route the value back.
					string key = i+""+keysLocal[j];
					
					eTypeData type = FindLocalType(key);
					
					// A key with no stored string, float or int value is not uploaded.
					// heroTeam_slot entries are the exception: they are uploaded as strings read
					// with an empty default.
					if(type == eTypeData.Unknown) {
						
						// Known exception
						if(key.IndexOf("heroTeam_slot") != -1) {
							Debug.Log("("+i+")  its okay, Unknown DataType: \""+key+"\", interpreting it as string with \"\" as default value");
							allKeys.Add(key, eTypeData.String);
							continue;	
						}
						
						Debug.Log("("+i+")  Not good, Unknown DataType: \""+key+"\"  was \""+keysLocal[j]+"\"");
						continue;
					}
					
					if(allKeys.Contains(key) == false) {
						allKeys.Add(key, type);
					}
				} // END j
				
			} // END i
		}
		
		setSaveSlot(loadSlot);
		Debug.Log("\n\n----- storeSet : "+allKeys.Count+"x into cloud------");
		
		// Handcoded keys for enemies
		{
			// Enemy keys are global, with no slot prefix, and are included only when they are
			// stored as int.
			List<string> enemyNames = GetAllEnemyNames();
			foreach(string e in enemyNames) {
				
				if(FindLocalType("enemy_found_"+e) == eTypeData.Int && allKeys.Contains("enemy_found_"+e)==false) {
					
					allKeys.Add("enemy_found_"+e, eTypeData.Int);
					
					Debug.Log("Found: "+ "enemy_found_"+e);
				}
			}			
		}
		
		
		
		List<string> stringList = new List<string>();
		List<string> keyList   	= new List<string>();
		
		// Key and type are appended together, so cloudKeys and cloudTypes stay index-aligned
		// whatever order the Hashtable enumerates in.
		foreach(DictionaryEntry entry in allKeys)			
		{
			string 		key  = (string) entry.Key;
			eTypeData 	type = (eTypeData)((int) entry.Value);

			if		(type == eTypeData.String)	CALVAVEX_Cloud.Set(key, PlayerPrefs.GetString(key, string.Empty));
			else if	(type == eTypeData.Int)		CALVAVEX_Cloud.Set(key, PlayerPrefs.GetInt(key, 0));
			else if	(type == eTypeData.Float)	CALVAVEX_Cloud.Set(key, PlayerPrefs.GetFloat(key, 0f));
			
			stringList.Add(((int)type)+"");
			keyList.Add(key);
		}
		
		// Save retrieval keys and type keys
		CALVAVEX_Cloud.Set("cloudKeys", string.Join(",", keyList.ToArray()));
		CALVAVEX_Cloud.Set("cloudTypes", string.Join(",", stringList.ToArray()));
		
		// Raised by one on each save; here it is read only to compute this value and for logging.
		CALVAVEX_Cloud.Set("cloudIterator", iterator+1);
		
		DateTime idt = GE_GameData.game_install_date;
		// Saved as year_month_day without zero padding; LoadFromCloud splits the value on
		// underscores to rebuild the DateTime.
		CALVAVEX_Cloud.Set("cloud_install_date",  idt.Year+"_"+idt.Month+"_"+idt.Day );
		
		
		CALVAVEX_Cloud.Set("cloudTimeStamp", cloudSaveId);
		Debug.Log("\t\tCALVAVEX_Cloud.Get<string>(\"cloudTimeStamp\",\"\") = >"+CALVAVEX_Cloud.Get<string>("cloudTimeStamp", string.Empty)+"<");
		
		
		Debug.Log("  Saved Keys: "+keyList.Count+"x = "+string.Join(",", keyList.ToArray()));
		Debug.Log("  Saved Tyes: "+stringList.Count+"x = "+string.Join(",", stringList.ToArray()));	
		CALVAVEX_Cloud.Save();
		
		Debug.Log("##### Done Saving To the Cloud #####\n\n\n");
		
	}
	#endregion
	#region LoadFromCloud
	/// <summary>
	/// Replaces all local slot data with the cloud snapshot and invokes the callback, if given, on
	/// both exit paths.
	/// </summary>
	static public void LoadFromCloud(System.Action OnLoadFromCloudDoneCall)
	{
		Debug.Log("\n\n\n\n---------------PROCESS LOADED ------------\nIterator Version: "+ CALVAVEX_Cloud.Get("cloudIterator", 0));
		
		string cloudKeysCheck  = CALVAVEX_Cloud.Get("cloudKeys", string.Empty);
		string cloudTypesCheck = CALVAVEX_Cloud.Get("cloudTypes", string.Empty);
		// If the key or type list is empty, or their counts differ, nothing local is touched.
		if(cloudKeysCheck == string.Empty || cloudTypesCheck == string.Empty
			|| cloudKeysCheck.Split(',').Length != cloudTypesCheck.Split(',').Length) {
			if(OnLoadFromCloudDoneCall != null) { OnLoadFromCloudDoneCall(); }
			return;
		}
		
		// Reset local data
		for(int i=0; i<3; i++)
		{
			ResetSlotForCloud(i);
		}
		
		// ResetSlotForCloud ends with setInt calls that go through addKeyEntry, which creates
		// these caches. Setting them to null makes the next addKeyEntry rebuild each one from the
		// wiped stored list.
		_entries_0.Clear();
		_entries_1.Clear();
		_entries_2.Clear();
		_entries_0 = null;
		_entries_1 = null;
		_entries_2 = null;
		
		// Load Data
		string installDate = CALVAVEX_Cloud.Get("cloud_install_date", string.Empty);
		if(installDate != string.Empty) {
			string[] vals = installDate.Split('_');
			// Only a three-part value is applied; otherwise the local install date is kept.
			if(vals.Length == 3) {
				GE_GameData.game_install_date = new DateTime(int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]));
			}
		}		
		
		
		
		// Retrieve saved keys
		string strKeys  = CALVAVEX_Cloud.Get("cloudKeys", string.Empty); 
		string strTypes = CALVAVEX_Cloud.Get("cloudTypes", string.Empty);
		
		Debug.Log("\tLoaded Keys: "+strKeys);
		Debug.Log("\tLoaded Tyes: "+strTypes);
		
		if(strKeys != string.Empty 
			&& strTypes != string.Empty) {
			
			
			
			string[] keyVals = strKeys.Split(',');
			eTypeData[] typVals = Array.ConvertAll<string, eTypeData>(strTypes.Split(','), s => (eTypeData)(int.Parse(s)));
			
			Debug.Log("\n\tCloud Keys }"+keyVals.Length+" , "+typVals.Length+"|");
			
			
			// Build Data back into storage
			if(keyVals.Length == typVals.Length) {
				
				for(int i=0; i<keyVals.Length; i++) {
					
					string 		key = keyVals[i];
					eTypeData 	typ	= typVals[i];
					
					int slot;
					// is not slot dependend
					if(false==int.TryParse(key.Substring(0, 1), out slot)) {
						if(typ == eTypeData.Int) 		setGlobalInt(key, CALVAVEX_Cloud.Get(key, 0));
						else if(typ == eTypeData.Float) setGlobalFloat(key, CALVAVEX_Cloud.Get(key, 0f));
						else if(typ == eTypeData.String) setGlobalString(key, CALVAVEX_Cloud.Get(key, string.Empty));
					}
					// if slot is a number, its slot dependend
					else {
						
						int keySlot = int.Parse(key.Substring(0, 1)); 
						string keyOnly = key.Substring(1);
					
						// This changes the shared current slot, and LoadFromCloud does not restore
						// it.
						setSaveSlot(keySlot);
						if(typ == eTypeData.Int) 		setInt(keyOnly, CALVAVEX_Cloud.Get(key, 0));
						else if(typ == eTypeData.Float) setFloat(keyOnly, CALVAVEX_Cloud.Get(key, 0f));
						else if(typ == eTypeData.String) setString(keyOnly, CALVAVEX_Cloud.Get(key, string.Empty));
					}
				} // END i
				Debug.Log("Saved: "+keyVals.Length+" x values to local storage");
			}
		}
		
		
		// TEST 
		{
			// Logs each slot's stored entry list straight from PlayerPrefs, to check the restore.
			for(int i=0; i<3; i++) {				
				string[] keysLocalste 	= PlayerPrefs.GetString(i+"slotEntryKeys", string.Empty).Split(',');
				Debug.Log("("+i+")  keysLocal: "+keysLocalste.Length+"x = "+string.Join(",", keysLocalste));	
				Debug.Log("("+i+")  Contains \"hasData\" ? = "+!(PlayerPrefs.GetString(i+"slotEntryKeys", string.Empty).IndexOf("hasData") == -1));
			}
		}
		
		
		Debug.Log("\nDONE LOADING FROM THE CLOUD! :)");
		
		if(OnLoadFromCloudDoneCall != null) { OnLoadFromCloudDoneCall(); }
	}
	
	#endregion
	#region Managing Keys
	/// <summary>
	/// Returns storedKeys followed by every expected base key that is missing from it but has a
	/// value stored under the slot prefix. Expected keys are the fixed names, weapon_notification_
	/// for each weapon name, four keys per campaign level (didShowMessagesOnLevel numbered in
	/// getCampaignLevels order) and skill_notification_0 to 6. For example, stored [gems] with an
	/// int under 0heroCoins gives [gems, heroCoins].
	/// </summary>
	static string[] FindLostKeys(int idxSlot, string[] storedKeys) {
		
		List<string> reference =  new List<string>();		
		
				reference.Add("heroSlotsUnlocked");
				reference.Add("heroCoins");
				reference.Add("gems");
				reference.Add("heroTeam_slot");
				reference.Add("activeSlot1");
				reference.Add("activeSlot2");
				reference.Add("activeSlot3");
				reference.Add("wpnInventory");
				reference.Add("armourInventory");
				reference.Add("techLevel");
				
				reference.Add("free_revives");
				reference.Add("unlockOverride");				
				reference.Add("hasData");					
				reference.Add("hasplayedIntro");
		
				List<string> weaponNames = GetAllWeaponNames();
				foreach(string wn in weaponNames)
				{
					reference.Add("weapon_notification_"+wn);
				}
		
				int i = 0;				
				List<GE_LevelInfo> levelInfos = GE_GameData.getCampaignLevels();
				foreach(GE_LevelInfo g in levelInfos)
				{
					// campaign
					reference.Add(g.prefabName);
					
					// endless
					reference.Add("E_"+g.prefabName);
					reference.Add("E_highscore_"+g.prefabName);
					
					// notifications
					reference.Add("didShowMessagesOnLevel"+i);
					
					i++;
				}
				
				for(int j=0; j<7; j++) {
					reference.Add("skill_notification_"+j.ToString());
				}
				
		
				List<string> found = new List<string>();
				foreach(string k in storedKeys) {
					found.Add(k);
				}
						
				int recovered  = 0;
				foreach(string r in reference) {
					if(!found.Contains(r) && FindLocalType(idxSlot+""+r) != eTypeData.Unknown) {
						found.Add(r);		
						Debug.Log("------ Lost key: "+r);	
						recovered++;					
					}
				}
		
				Debug.Log("------:: Recovered keys: "+recovered);
				
		return found.ToArray();
	}
	
	
	/// <summary>
	/// Collects UnitName from the GE_BaseEnemy component of each entry in both OTTTDAssets enemy
	/// lists; entries without the component are skipped and names are not deduplicated.
	/// </summary>
	static List<string> GetAllEnemyNames() {
		
		List<string> enemyNames = new List<string>();
		List<Transform> steamCrustEnemies = OTTTDAssets.instance.enemyList_steamCrust;
		List<Transform> horrorEnemies = OTTTDAssets.instance.enemyList_horror;
		
		
		for(int j=0; j < steamCrustEnemies.Count; j++){
			
			GE_BaseEnemy eBase = steamCrustEnemies[j].GetComponent<GE_BaseEnemy>();
			if(eBase != null) {
				enemyNames.Add(eBase.UnitName);
			}
		}
		
		for(int j=0; j < horrorEnemies.Count; j++){
			
			GE_BaseEnemy eBase = horrorEnemies[j].GetComponent<GE_BaseEnemy>();
			if(eBase != null) {
				enemyNames.Add(eBase.UnitName);
			}
		}		
		
		return enemyNames;
	}
	
	
	/// <summary>
	/// Creates one weapon per 1-based index up to each class count, looks up its asset by
	/// prefabName and keeps the weaponName of its GE_BaseWeapon. A null weapon, a missing asset or
	/// a missing component is skipped, so the result can be shorter than the total count.
	/// </summary>
	static List<string> GetAllWeaponNames() {
		
		List<GE_HeroWeapon> weaponsAll = new List<GE_HeroWeapon>();
		
		for(int i=0; i < GE_GameData.num_heavy; i++){
			GE_HeroWeapon hvyWpnNew = (GE_HeroWeapon)GE_GameData.createHeroWeapon(i+1, ENUM_weaponClass.heavy);			
			weaponsAll.Add(hvyWpnNew);						
		}
		
		for(int i=0; i < GE_GameData.num_machineGuns; i++){
			GE_HeroWeapon mgWpnNew = (GE_HeroWeapon)GE_GameData.createHeroWeapon(i+1, ENUM_weaponClass.machineGun);			
			weaponsAll.Add(mgWpnNew);						
		}
		
		for(int i=0; i < GE_GameData.num_mortarCannons; i++){
			GE_HeroWeapon mortarWpnNew = (GE_HeroWeapon)GE_GameData.createHeroWeapon(i+1, ENUM_weaponClass.mortar);			
			weaponsAll.Add(mortarWpnNew);					
		}
		
		for(int i=0; i < GE_GameData.num_pistols; i++){
			GE_HeroWeapon pistolWpnNew = (GE_HeroWeapon)GE_GameData.createHeroWeapon(i+1, ENUM_weaponClass.pistol);			
			weaponsAll.Add(pistolWpnNew);					
		}
		
		for(int i=0; i < GE_GameData.num_rocketLaunchers; i++){
			GE_HeroWeapon rocketLauncherWpnNew = (GE_HeroWeapon)GE_GameData.createHeroWeapon(i+1, ENUM_weaponClass.rocketLauncher);			
			weaponsAll.Add(rocketLauncherWpnNew);			
		}
		
		for(int i=0; i < GE_GameData.num_sniperRifles; i++){
			GE_HeroWeapon sniperWpnNew = (GE_HeroWeapon)GE_GameData.createHeroWeapon(i+1, ENUM_weaponClass.sniper);			
			weaponsAll.Add(sniperWpnNew);				
		}
		
		
		
		
		
		List<string> weaponNames = new List<string>();
		
		
		for(int i=0; i < weaponsAll.Count; i++){
			
			GE_HeroWeapon heroW = weaponsAll[i];
			if(heroW != null) {
				
				Transform heroWpnTransform = 	OTTTDAssets.instance.getHeroWeaponByName(heroW.prefabName);					
				if(heroWpnTransform != null){						
					
					GE_BaseWeapon heroBase = heroWpnTransform.GetComponent<GE_BaseWeapon>();	
					if(heroBase != null) {
						weaponNames.Add(heroBase.weaponName);
					}
				}						
			}
		}	
		
		return weaponNames;
	}	
	
	
	/// <summary>
	/// Probes the key as a string, then a float, then an int, each with a sentinel default, and
	/// reports the first probe whose result differs from its sentinel. This depends on each typed
	/// getter returning the default when the key is missing or is stored as another type. So a
	/// string equal to &lt;null&gt;, or an int equal to int.MinValue, falls through to a later
	/// probe or to Unknown. The key passed in must already carry any slot prefix.
	/// </summary>
	static public eTypeData FindLocalType(string key) {
		
		string strVal = PlayerPrefs.GetString(key, "<null>");
		if(strVal != "<null>") {
			return eTypeData.String;
		}	
		
		float floatVal = PlayerPrefs.GetFloat(key, float.NaN);
		if(float.IsNaN(floatVal) == false) {
			return eTypeData.Float;
		}	
		
		int intVal = PlayerPrefs.GetInt(key, int.MinValue);
		if(intVal != int.MinValue) {
			return eTypeData.Int;
		}	
		
		return eTypeData.Unknown;
	}
	
	/// <summary>
	/// Wipes slot idx: deletes its recorded values, resets game state through GE_GameData and
	/// GE_Main, and writes hasData and unlockOverride as 0. The slot is selected first because
	/// deleteCurrentSlot and setInt act on the current slot, and it stays selected afterwards.
	/// </summary>
	static void ResetSlotForCloud(int idx = -1)
	{
		// wipe
		GE_GameData.clearListsAndDictionaries();
		
		MGLocalStorage.setSaveSlot(idx);
		MGLocalStorage.deleteCurrentSlot();
		GE_GameData.setTechLevel(0, true);
		GE_GameData.setHeroSlotsUnlocked(0, true);
		GE_GameData.setHeroCoins(0);
		GE_GameData.setGems(0);
		GE_Main.instance.setLevelNum(1);
			
		GE_GameData.setActiveHeroSlot1(-1);
		GE_GameData.setActiveHeroSlot2(-1);
		GE_GameData.setActiveHeroSlot3(-1);		

		GE_GameData.wipeHeroTeam();
		GE_GameData.wipeWpnInventory();
		GE_GameData.wipeArmourToInventory();

		GE_GameData.resetWeaponsNotified();
		GE_GameData.resetSkillsNotified();
		
		GE_GameData.resetFreeRevivesUsed();
		
		setInt("hasData", 0);
		setInt("unlockOverride", 0);
		
		
		
		List<GE_LevelInfo> levelInfos = GE_GameData.getCampaignLevels();
		foreach(GE_LevelInfo g in levelInfos)
		{
			GE_GameData.setCampaignLevelRecord(g.prefabName, 0, true);
		}
		
		List<GE_EndlessLevelInfo> endlessLevelInfos = GE_GameData.getEndlessLevels();
		foreach(GE_EndlessLevelInfo g in endlessLevelInfos)
		{
			GE_GameData.setEndlessLevelRecord(g.prefabName, 0, true);			
			GE_GameData.setEndlessLevelHighscore(g.prefabName, 0, true);
			GE_GameData.setEndlessLevelBestWave(g.prefabName, 0, true);
		}		
	}
	#endregion
	
	/// <summary>
	/// Returns the slot-prefixed keys of slots 0–2 without writing any repaired list back. The
	/// repaired list starts with every stored key, so each stored key appears twice and each
	/// recovered key once. For example, stored gems plus a recovered heroCoins in slot 0 give
	/// 0gems, 0gems, 0heroCoins.
	/// </summary>
	static public string[] GetAllKeys() {
		
		// Create back up
		int 					loadSlot 	= getCurrentSaveSlot();
		List<string> allKeys = new List<string>();
		// Call save to all possible keys
		{
			for(int i=0; i < 3; i++) {
				
				setSaveSlot(i);					
				string[] keysLocal = getString("slotEntryKeys").Split(',');					
				string[] keysRepaired = FindLostKeys(i, keysLocal);
				
				for(int j=0; j< keysRepaired.Length; j++){
					keysRepaired[j] = i.ToString()+keysRepaired[j];
				}
				for(int j=0; j< keysLocal.Length; j++){
					keysLocal[j] = i.ToString()+keysLocal[j];
				}
				
				allKeys.AddRange(keysLocal);
				allKeys.AddRange(keysRepaired);
			}
		}

		// Reset backup
		setSaveSlot(loadSlot);
		
		return allKeys.ToArray();
	}
	
	#region Key Stores
	/// <summary>
	/// Adds inKey to the current slot's slotEntryKeys list unless it is already there. The cache
	/// for slots 0–2 is created on first use and filled from the stored list. Writing the list
	/// through setString re-enters this method with the key slotEntryKeys, which adds that name to
	/// the cache; the inner write is then replaced by the outer one.
	/// </summary>
	static	public void addKeyEntry(string inKey) {
		if(_saveSlot == -1) {
			Debug.LogError("checkKeyEntry > no save slot set / failed to add entry key");
			return;
		}
		
		Dictionary<string, bool> entries = null;
		bool init = false;
		if(_saveSlot == 0) {
			if(_entries_0==null) {
				_entries_0	= new Dictionary<string, bool>(); 
				init = true;
			}
			entries = _entries_0;
		}
		
		if(_saveSlot == 1) {
			if(_entries_1==null) {
				_entries_1	= new Dictionary<string, bool>();
				init = true;
			}
			entries = _entries_1;
		}
		
		if(_saveSlot == 2) {
			if(_entries_2==null) {
				_entries_2	= new Dictionary<string, bool>();
				init = true;
			}
			entries = _entries_2;
		}		
		
		// An empty stored list is not split, so no empty key enters the cache.
		if(init) {
			string entryKeys = getString("slotEntryKeys");
			if(entryKeys != string.Empty) {
				string[] keys = entryKeys.Split(',');
			
				for(int i=0; i < keys.Length; i++) {
					if(!entries.ContainsKey(keys[i])) {
						entries.Add(keys[i], true);
					}
				}
			}
		}
		
		if(!entries.ContainsKey(inKey)) {
			string entryKeys = getString("slotEntryKeys");
			// Whether a comma is needed is decided by the cache size, not by the stored string;
			// with {gems} cached, adding coins turns gems into gems,coins.
			if(entries.Count > 0) entryKeys+=",";
			entryKeys+=inKey;
			entries.Add(inKey, true);
			setString("slotEntryKeys", entryKeys);
		}
	}
	#endregion
	#region Savings
	
	// inKey must be unique to work!
	static public void setInt(string inKey, int inVal) {
		// Without a slot, neither the value nor its entry-list name is written.
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");
			return;
		}
		
		// The bare key is recorded first so that SaveToCloud and deleteCurrentSlot can find the
		// value later. The stored key is the slot number followed by inKey, e.g. 0gems.
		addKeyEntry(inKey);
		PlayerPrefs.SetInt(_saveSlot.ToString()+inKey, inVal);
	}
	
	static public void setFloat(string inKey, float inVal, bool keyHasSlotAlready = false) {
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");
			return;
		}
		
		addKeyEntry(inKey);
		PlayerPrefs.SetFloat(_saveSlot.ToString()+inKey, inVal);
	}
	
	
	static public void setString(string inKey, string inVal) {
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");
			return;
		}
		
		addKeyEntry(inKey);
		PlayerPrefs.SetString(_saveSlot.ToString()+inKey, inVal);
	}
	
	/// <summary>
	/// Without a slot this still reads under the -1 prefix and returns defaultValue unless such a
	/// key exists.
	/// </summary>
	static public int getInt(string inKey, int defaultValue = 0) {
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");
		}
		return PlayerPrefs.GetInt(_saveSlot.ToString()+inKey, defaultValue);
	}
	
	
	/// <summary>
	/// A missing key returns PlayerPrefs' own default of 0.
	/// </summary>
	static public float getFloat(string inKey) {
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");
		}
		return PlayerPrefs.GetFloat(_saveSlot.ToString()+inKey);
	}
	
	
	/// <summary>
	/// A missing key returns an empty string, which callers that split slotEntryKeys turn into one
	/// empty entry.
	/// </summary>
	static public string getString(string inKey) {
		if(_saveSlot == -1) {
			Debug.LogError("> no save slot set");
		}
		return PlayerPrefs.GetString(_saveSlot.ToString()+inKey);
	}
	
	/// <summary>
	/// The global accessors use the bare key with no slot prefix and no entry-list record, so they
	/// work without a slot and deleteCurrentSlot never removes them. LoadFromCloud restores cloud
	/// keys that do not start with a digit through these methods.
	/// </summary>
	static public void setGlobalFloat(string inKey, float inVal) {
		PlayerPrefs.SetFloat(inKey, inVal);
	}
	
	static public float getGlobalFloat(string inKey, float defaultValue = 0) {
		return PlayerPrefs.GetFloat(inKey, defaultValue);
	}
	
	// inKey must be unique to work!
	static public void setGlobalInt(string inKey, int inVal) {
		// With no entry-list record, a global key is uploaded by SaveToCloud only if it is an
		// enemy_found_ int.
		PlayerPrefs.SetInt(inKey, inVal);
	}
	
	static public int getGlobalInt(string inKey, int defaultValue = 0) {
		return PlayerPrefs.GetInt(inKey, defaultValue);
	}
	
	static public void setGlobalString(string inKey, string inVal) {
		PlayerPrefs.SetString(inKey, inVal);
	}
	
	static public string getGlobalString(string inKey, string defaultValue = "") {
		return PlayerPrefs.GetString(inKey, defaultValue);
	}
	#endregion
}
