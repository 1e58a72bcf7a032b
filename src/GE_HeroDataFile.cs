/*
 * Keeps one hero's saved record: class, XP and level, death and revive time, equipped weapon and
 * armour, two ability slots and a dictionary of learned skills keyed by name. Levels come from
 * GE_GameData.xpLookupTable. The skill points free at a level are that level's total minus cost
 * times rank for each skill still found in the game data. addSkillBySkillName both learns and
 * ranks up skills and fills empty ability slots, and deserializeData replays saved skills through
 * it. serialize joins fields with '@', skills with '*', and a name and its rank with '#'.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GE_HeroDataFile
{
	/// <summary>
	/// The members without a number continue from 3, so saboteur is 4, bombardier 5, scientist 6
	/// and MAX 7.
	/// </summary>
	public enum ENUM_HeroClass : int
	{
		UNUSED = -1,
		engineer = 0,
		assault = 1,
		recon = 2,
		rocketeer = 3,
		saboteur,
		bombardier,
		scientist,
		MAX,
	}

	public int teamIndex = -1;
	public string heroName = string.Empty;
	private int heroLevel = -1;
	public bool _diedDuringMission = false;
	public int TimesDied{ get; protected set; }
	public ENUM_HeroClass heroClass;

	/// <summary>
	/// A hero counts as dead while the revive time is still in the future; the default
	/// DateTime.MinValue means alive.
	/// </summary>
	public bool IsDead { get { return (timeOfRevive-DateTime.Now).TotalHours > 0f; } }  
	public TimeSpan TimeTillRevived { get { return timeOfRevive-DateTime.Now; } }
	DateTime timeOfRevive = DateTime.MinValue;

	/// <summary>
	/// The level is cached on first read, and values below 1 mean it is not yet computed; giveXP
	/// refreshes the cache and resetHero clears it.
	/// </summary>
	public int HeroLevel { get { if (heroLevel < 1) heroLevel = getHeroLevel(); return heroLevel; } }
	public int xp;
	public int xpAtStartOfMission;
	public void resetHero() {
		timeOfRevive = DateTime.MinValue;
		heroLevel = -1;

		equippedWpnID = -1;
		equippedArmourID = -1;
		equippedAbilityID_A = string.Empty;
		equippedAbilityID_B = string.Empty;
		xp = 0;
		xpAtStartOfMission = 0;
		skillRanks.Clear ();

		_diedDuringMission = false;
		// The death count restarts at 1, the same floor deserializeData applies.
		TimesDied = 1;	
	}

	public int getHeroHealth() {
		switch (heroClass) {
		case ENUM_HeroClass.recon:
			return 1000;
		case ENUM_HeroClass.saboteur:
			return 1100;
		case ENUM_HeroClass.engineer:
			return 1500;
		case ENUM_HeroClass.rocketeer:
			return 1200;
		case ENUM_HeroClass.assault:
			return 2100;
		case ENUM_HeroClass.bombardier:
			return 1750;
		case ENUM_HeroClass.scientist:
			return 650;
		}

		// UNUSED, MAX or any unlisted class gets 0 health.
		return 0;
	}



	public string getPortraitSprite () {
		switch (heroClass)
		{
		case ENUM_HeroClass.recon:
			return "gHeroPortraitRecon";
		case ENUM_HeroClass.saboteur:
			return "gHeroPortraitSaboteur";
		case ENUM_HeroClass.engineer:
			return "gHeroPortraitEngineer";
		case ENUM_HeroClass.rocketeer:
			return "gHeroPortraitRocketeer";
		case ENUM_HeroClass.assault:
			return "gHeroPortraitAssault";
		case ENUM_HeroClass.bombardier:
			return "gHeroPortraitBombardier";
		case ENUM_HeroClass.scientist:
			return "gHeroPortraitScientist";
		}

		Debug.LogError ("getPortraitSprite() > invalid class");
		return "gHeroPortraitLight";
	}

	public string getDefaultArmourPrefabName () {
		switch (heroClass)
		{
		case ENUM_HeroClass.recon:
			return "recon";
		case ENUM_HeroClass.saboteur:
			return "saboteur";
		case ENUM_HeroClass.engineer:
			return "engineer";
		case ENUM_HeroClass.rocketeer:
			return "rocketeer";
		case ENUM_HeroClass.assault:
			return "assault";
		case ENUM_HeroClass.bombardier:
			return "bombardier";
		case ENUM_HeroClass.scientist:
			return "scientist";
		}

		return "not found";
	}
	//specifically used for heroType auto generation
	public string getArmourPrefabName ()
	{
		// With no armour equipped the class name is returned. A class outside the switch falls
		// through to the lookup with ID -1.
		if (equippedArmourID == -1)
		{
			switch (heroClass)
			{
			case ENUM_HeroClass.recon:
				return "recon";
			case ENUM_HeroClass.saboteur:
				return "saboteur";
			case ENUM_HeroClass.engineer:
				return "engineer";
			case ENUM_HeroClass.rocketeer:
				return "rocketeer";
			case ENUM_HeroClass.assault:
				return "assault";
			case ENUM_HeroClass.bombardier:
				return "bombardier";
			case ENUM_HeroClass.scientist:
				return "scientist";
			}
		}
		GE_HeroArmour tArmour = GE_GameData.getArmourByID (equippedArmourID);

		if (tArmour != null)
		{
			return tArmour.prefabName;
		}

		Debug.LogWarning ("hero has no equipped armour > equippedArmourID: " + equippedArmourID);
		return "not found";
	}

	public string getWeaponPrefabName ()
	{
		GE_HeroWeapon tWeapon = GE_GameData.getWeaponByID (equippedWpnID);

		if (tWeapon != null)
		{
			return tWeapon.prefabName;
		}

		MGLog.Error ("hero has no equipped weapon > equippedWpnID: " + equippedWpnID);
		return "not found";
	}

	//XP----------------------------------------------------------------------------------------------------------
	public void giveXP(int inXP) {
		// A negative input and a negative stored total are both clamped to 0 before adding, and
		// the cached level is then recomputed from the new total.
		if (inXP < 0) inXP = 0;
		if (xp < 0) xp = 0;

		xp += inXP;

		heroLevel = getLevelFromXp (xp);
	}

	public int getNumUnspentSkillPoints() {
		return getNumUnspentSkillPointsByLevel (HeroLevel);
	}

	public int getNumUnspentSkillPointsByLevel(int level) {
		int spentSkillPoints = 0;
		// Only skills found by name among the active abilities or passive skills count as spent;
		// each costs getSkillCost for this class times its rank.
		foreach(KeyValuePair<string, GE_HeroSkill> curSkill in skillRanks) {
			bool bActive = false;
			if (GE_GameData.getActiveAbilityByName (curSkill.Value.skillName, false) != null) 
				bActive = true;			
			if (GE_GameData.getPassiveSkillByName (curSkill.Value.skillName, false) != null) 
				bActive = true;
			
			if (bActive)
				spentSkillPoints += (curSkill.Value.getSkillCost (heroClass) * curSkill.Value.skillRank);
		}

		// Each level grants 3 points, plus 1 at level 1. Level 4 gives 10, and spending 12 gives 0
		// after the clamp rather than -2.
		int numPoints = (level-1) * 3 + 1 - spentSkillPoints;
		if (numPoints < 0) numPoints = 0; 

		return numPoints;
	}

	public int getTotalSkillPointsByLevel(int level) {
		return (level-1) * 3 + 1;
	}
		

	/// <summary>
	/// Progress is the share of the XP gap between this level's threshold and the next one. With
	/// thresholds of 100 and 300 and 250 xp it is 0.75. At level 99 it is 0. The level is
	/// recomputed here rather than taken from the cache.
	/// </summary>
	public float calculateProgressToNextLevel() {
		int level = getHeroLevel ();
		if (level < 99) {
			int xpRequiredForCurrentLevel = GE_GameData.xpLookupTable [level - 1];
			int xpRequiredForNextLevel = GE_GameData.xpLookupTable [level];
			float progressP = ((float)xp - (float)xpRequiredForCurrentLevel) / ((float)xpRequiredForNextLevel - (float)xpRequiredForCurrentLevel);
			Debug.Log ("calculateProgressToNextLevel() > progressP: " + progressP + " xpRequiredForCurrentLevel: " + xpRequiredForCurrentLevel + " xpRequiredForNextLevel: "+ xpRequiredForNextLevel + " xp: "+ xp);
			return progressP;
		}

		return 0f;
	}

	public int getHeroLevel() {
		return getLevelFromXp (xp);
	}

	/// <summary>
	/// Returns the first i from 1 to 98 whose table entry exceeds the XP, so table[i] is the XP
	/// that starts level i+1. If table[1] is 100, then 50 xp is level 1 and 100 xp is at least
	/// level 2. At or beyond table[98] the level is 99.
	/// </summary>
	public int getLevelFromXp(int inXP) {
		for (int i = 1; i < 99; i++) {
			if (inXP < GE_GameData.xpLookupTable [i]) {
				return i;
			}
		}
		return 99;
	}

	/// <summary>
	/// Returns table[inLevel], the XP at which the next level begins according to getLevelFromXp,
	/// or -1 outside 1 to 98.
	/// </summary>
	public int getXpFromLevel(int inLevel) {
		if (inLevel > 98 || inLevel < 1) return -1;
		return GE_GameData.xpLookupTable [inLevel];
	}

	public bool checkWeaponClassCompatible(ENUM_weaponClass inClass) {
		// Each class accepts exactly one weapon class, with saboteur and scientist both on
		// pistols; UNUSED and MAX accept none.
		switch (heroClass) {
		case GE_HeroDataFile.ENUM_HeroClass.assault:
			if (inClass == ENUM_weaponClass.heavy)
				return true;
			break;
		case GE_HeroDataFile.ENUM_HeroClass.bombardier:
			if (inClass == ENUM_weaponClass.mortar)
				return true;
			break;
		case GE_HeroDataFile.ENUM_HeroClass.engineer:
			if (inClass == ENUM_weaponClass.machineGun)
				return true;
			break;
		case GE_HeroDataFile.ENUM_HeroClass.recon:
			if (inClass == ENUM_weaponClass.sniper)
				return true;
			break;
		case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
			if (inClass == ENUM_weaponClass.rocketLauncher)
				return true;
			break;
		case GE_HeroDataFile.ENUM_HeroClass.saboteur:
			if (inClass == ENUM_weaponClass.pistol)
				return true;
			break;
		case GE_HeroDataFile.ENUM_HeroClass.scientist:
			if (inClass == ENUM_weaponClass.pistol)
				return true;
			break;
		}
		return false;
	}

	//active abilities---------------------------------------------------------------------------------+++
	//+++
	public GE_BaseActiveAbility getEquippedAbilityA() {
		// An empty ID that is not a key returns null without logging. A set ID missing from the
		// dictionary, or a stored skill that is not an active ability, logs an error and returns
		// null.
		if (skillRanks.ContainsKey(equippedAbilityID_A)) {
			GE_BaseActiveAbility tActiveAbility = (skillRanks[equippedAbilityID_A] as GE_BaseActiveAbility);
			if (tActiveAbility != null)
				return tActiveAbility;
			Debug.LogError("equipped ability exists in dictionary but couldn't cast as GE_BaseActiveAbility");
		} else if (equippedAbilityID_A != string.Empty) {
			Debug.LogError("equipped ability has a set value: "+equippedAbilityID_A+" but it's not in the hero's skills dictionary");
		}

		return null;
	}

	public GE_BaseActiveAbility getEquippedAbilityB() {
		if (skillRanks.ContainsKey(equippedAbilityID_B)) {
			GE_BaseActiveAbility tActiveAbility = (skillRanks[equippedAbilityID_B] as GE_BaseActiveAbility);
			if (tActiveAbility != null)
				return tActiveAbility;
			Debug.LogError("equipped ability exists in dictionary but couldn't cast as GE_BaseActiveAbility");
		} else if (equippedAbilityID_B != string.Empty) {
			Debug.LogError("equipped ability has a set value: "+equippedAbilityID_B+" but it's not in the hero's skills dictionary");
		}

		return null;
	}

	//skills---------------------------------------------------------------------------------------------+++
	//for skills the skillRank isn't a level, but the bonus (in relation to scale of)
	public int addSkillBySkillName(string inName, int inRank = 0) {
		// The name is tried first as a passive skill and then as an active ability. A new skill is
		// taken from GE_GameData, named and stored at inRank, or at 1 when inRank is 0 or less. An
		// existing skill goes up by one rank whatever inRank is, and it fires the max-out
		// achievement on reaching the cap. Ranks are then clamped to getMaxRank. An unknown name
		// logs an error and returns 1.
		if(skillRanks == null) {
			skillRanks = new Dictionary<string, GE_HeroSkill>();
		}
		bool newSkillAdded = false;
		GE_BasePassiveSkill tPassiveSkill;
		if (skillRanks.ContainsKey (inName)) {
			tPassiveSkill = (skillRanks[inName] as GE_BasePassiveSkill);
		} else {
			tPassiveSkill = GE_GameData.getPassiveSkillByName (inName, false);
			newSkillAdded = true;
		}

		if (tPassiveSkill != null) {

			if (newSkillAdded) {
				tPassiveSkill.skillName = inName;
				tPassiveSkill.skillRank = 1;
				if (inRank > 0)
					tPassiveSkill.skillRank = inRank;
				
				skillRanks.Add (tPassiveSkill.skillName, tPassiveSkill);
			} else {
				tPassiveSkill.skillRank += 1;
				if (tPassiveSkill.skillRank >= tPassiveSkill.getMaxRank ())
					AchievementManager.AchievementMaxOutSkill ();
					
			}

			if (tPassiveSkill.skillRank > tPassiveSkill.getMaxRank ())
				tPassiveSkill.skillRank = tPassiveSkill.getMaxRank ();
			
			return tPassiveSkill.skillRank;
		}
			
		GE_BaseActiveAbility tActiveAbility;
		if (skillRanks.ContainsKey(inName)) {
			tActiveAbility = (skillRanks[inName] as GE_BaseActiveAbility);
		} else {
			tActiveAbility = GE_GameData.getActiveAbilityByName (inName, false);
			newSkillAdded = true;
		}

		if (tActiveAbility != null) {

			if (newSkillAdded) {
				tActiveAbility.skillName = inName;
				tActiveAbility.skillRank = 1;
				if (inRank > 0)
					tActiveAbility.skillRank = inRank;
				
				skillRanks.Add (tActiveAbility.skillName, tActiveAbility);
			} else {
				tActiveAbility.skillRank += 1;
				if (tActiveAbility.skillRank >= tActiveAbility.getMaxRank ())
					AchievementManager.AchievementMaxOutSkill ();
			}

			// The ability fills slot A if that slot is empty and B does not hold it, otherwise
			// slot B on the mirrored terms, so it never lands in both. This also runs on rank-ups,
			// so an unslotted ability is equipped once a slot frees up.
			if (equippedAbilityID_A == string.Empty && equippedAbilityID_B != inName)
				equippedAbilityID_A = inName;
			else if (equippedAbilityID_B == string.Empty && equippedAbilityID_A != inName)
				equippedAbilityID_B = inName;

			if (tActiveAbility.skillRank > tActiveAbility.getMaxRank ())
				tActiveAbility.skillRank = tActiveAbility.getMaxRank ();
			
			return tActiveAbility.skillRank;
		}

		Debug.LogError ("couldn't find skill or ability named: " + inName);
		return 1;
	}

	public Dictionary<string, GE_HeroSkill> skillRanks = new Dictionary<string, GE_HeroSkill>();
	//equip-------------------------------------------------------------+++
	public int equippedWpnID = -1;
	public int equippedArmourID = -1;

	public string equippedAbilityID_A = string.Empty;
	public string equippedAbilityID_B = string.Empty;

    public void KillHero(bool diedDuringMisison)
    {
		TimesDied++;
		// The revive delay is 0.75 hours, so the hero stays dead for 45 minutes.
		timeOfRevive = DateTime.Now + TimeSpan.FromHours (GetReviveDelay ());
		_diedDuringMission = diedDuringMisison;
    }

	public void ReviveHero()
	{
		timeOfRevive = DateTime.Now;
		_diedDuringMission = false;
	}

	public float GetReviveDelay()
	{
		return 0.75f;
	}

	public int GetReviveCost()
	{
		if (IsDead) 
			return 1;
		return 0;
	}


	//serialize+++++++++++++++++++++++++++++++++++++++++++++++++++
	//+++
	public string serialize ()
	{
		string returnString = string.Empty;

		// Field order is team, name, class name, a filler, revive time, xp, weapon ID, armour ID,
		// ability A, ability B, skills and death count. These are indices 0 to 11 as
		// deserializeData reads them.
		returnString += teamIndex.ToString () + "@"; //teamIndex
		returnString += heroName + "@"; //heroName
		returnString += heroClass.ToString () + "@"; //heroClass

		returnString += "___UNUSED_DATA___" + "@"; //unused
		returnString += timeOfRevive.ToString() + "@"; //time of revive

		returnString += xp.ToString () + "@"; //xp
		returnString += equippedWpnID.ToString () + "@"; //equipped weapon
		returnString += equippedArmourID.ToString () + "@"; //equipped armour

		returnString += equippedAbilityID_A + "@";
		returnString += equippedAbilityID_B + "@";

		string skillPartString = string.Empty;
		int skillPartCounter = 0;
		foreach (KeyValuePair<string, GE_HeroSkill> curSkill in skillRanks)
		{
			GE_HeroSkill item = curSkill.Value;

			bool bActive = false;
			if (GE_GameData.getActiveAbilityByName (item.skillName, false) != null) 
				bActive = true;			
			if (GE_GameData.getPassiveSkillByName (item.skillName, false) != null) 
				bActive = true;

			// Skills no longer found in the game data are dropped. The rest are written as
			// "name#rank" joined by '*', for example "a#3*b#2".
			if (bActive) {
				if (skillPartCounter > 0) {
					skillPartString += "*";
				}
				skillPartString += item.skillName + "#";
				skillPartString += item.skillRank.ToString ();
				skillPartCounter++;
			}
		}

		returnString += skillPartString + "@";

		returnString += TimesDied;

		return returnString;
	}
		
	public void deserializeData(string inData) {
		if (inData == String.Empty) {
			Debug.Log ("deserializeData() > no hero data exists");
			return;
		}

		string[] inHeroDataSplit = inData.Split('@');
		// A string with fewer than 10 fields marks the hero corrupt and sets the revive time to
		// DateTime.MaxValue, so the hero stays dead.
		if (inHeroDataSplit.Length < 10) {
			heroName = "currupt hero";
			timeOfRevive = DateTime.MaxValue;
			return;
		}

		teamIndex = int.Parse (inHeroDataSplit [0]); //team index
		heroName = inHeroDataSplit [1]; // heroName

		heroClass = (ENUM_HeroClass)System.Enum.Parse (typeof(ENUM_HeroClass), inHeroDataSplit [2]); //curClass

		// If TryParse fails it leaves timeOfRevive at DateTime.MinValue, which reads as alive.
		DateTime.TryParse(inHeroDataSplit [4],out timeOfRevive);

		xp = int.Parse(inHeroDataSplit [5]); //xp
		equippedWpnID = int.Parse(inHeroDataSplit [6]); //equipped wpn
		equippedArmourID = int.Parse(inHeroDataSplit [7]); //equipped armour
		equippedAbilityID_A = inHeroDataSplit [8]; 
		equippedAbilityID_B = inHeroDataSplit [9]; 

		// Each "name#rank" entry goes through addSkillBySkillName, so an empty skill field is
		// skipped. A name already in skillRanks gains one rank instead of taking the saved value.
		string[] skillRankArr = inHeroDataSplit [10].Split('*');
		for (int i=0;i<skillRankArr.Length;i++) {
			string[] skillRankParts = skillRankArr [i].Split ('#');
			if (skillRankParts.Length > 1) {
				addSkillBySkillName (skillRankParts [0], int.Parse (skillRankParts [1]));
			}
		}

		// The twelfth field is optional and is floored at 1, matching resetHero.
		if (inHeroDataSplit.Length > 11)
			TimesDied = Mathf.Max(1, int.Parse(inHeroDataSplit [11]));
	}
}
