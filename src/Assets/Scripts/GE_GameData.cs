/*
 * A static store for the game's built-in content tables and the player's progress, kept in
 * MGLocalStorage. Weapon and armour prefab names, tower stats, skill trees, name parts and level
 * lists are fixed tables or are built once when the class initialises. Progress values such as
 * coins, gems, tech level, the hero team and the inventories live in static caches, and most
 * setters write straight through to storage. Slot data uses the plain storage calls, while values
 * shared by the whole install use the Global ones. The caches hold slot data only after
 * loadCoreValuesOnCurrentSlot and the dataLoad methods have run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class GE_GameData
{
	public static float game_version = 1.0f;
	public static float minumDataVersion = 1.0f;
	public static bool game_is_purchased = false;
	/// <summary>
	/// Holds the current time until init replaces it with the stored install date.
	/// </summary>
	public static DateTime game_install_date = DateTime.Now;

	public static string TM = "\u2122";

	/// <summary>
	/// While set, getBulletinCopy returns a loss message instead of the next level's bulletin.
	/// </summary>
	public static bool lastLevelLost = false;
	public static bool lastLevelEndless = false;

	/// <summary>
	/// Team indices run from 0 to 8, and the team is saved under one key per index, heroTeam_slot0
	/// to heroTeam_slot8.
	/// </summary>
	public const int MAX_TEAM_SIZE = 9;

	//content---------------------------------------------------------------------------------------------------+++
	static readonly string[] _weaponsPistol = { "wpn_pistol_HCIMagnum", "wpn_pistol_longJohn", "wpn_pistol_st1phaser" };
	/// <summary>
	/// Each weapon array, like the pistol one, is ordered by quality tier: tier 1 is the first
	/// entry, and GetBestWeaponTier returns the array length.
	/// </summary>
	static readonly string[] _weaponsMachineGun = { "wpn_mgun_HCI_MG_MK1", "wpn_mgun_ak5000" };
	static readonly string[] _weaponsSniper = { "wpn_sniper_HCIBoltActionMk1", "wpn_sniper_rs44SemiAuto" };
	static readonly string[] _weaponsRocketLauncher = { "wpn_tube_HCIRPGMK1", "wpn_tube_tankbuster" };
	static readonly string[] _weaponsMortar = { "wpn_mortar_HCI_mortar_Mk1", "wpn_mortar_amplifirer" };
	static readonly string[] _weaponsHeavy = { "wpn_heavy_HCI_zappa", "wpn_heavy_tachyonHyperblaster" };

	/// <summary>
	/// Armour arrays follow the same tier order as the weapon arrays, with tier 1 first.
	/// </summary>
	static readonly string[] _armourAssault = { "assaultArmour_default", "assaultArmour_tactical" };
	static readonly string[] _armourBombardier = { "bombardierArmour_default", "bombardierArmour_energy" };
	static readonly string[] _armourEngineer = { "engineerArmour_default", "engineerArmour_impact" };
	static readonly string[] _armourRocketeer = { "rocketeerArmour_default", "rocketeerArmour_battlefront" };
	static readonly string[] _armourRecon = { "reconArmour_default", "reconArmour_specOps" };
	static readonly string[] _armourSaboteur = { "saboteurArmour_default", "saboteurArmour_tactical" };
	static readonly string[] _armourScientist = { "scientistArmour_default", "scientistArmour_specOps" };

	/// <summary>
	/// These copy the array lengths when the class initialises, and static fields initialise in
	/// text order. So each count must stay below its array, or it would read a null array and
	/// throw.
	/// </summary>
	public static int num_pistols = _weaponsPistol.Length;
	public static int num_machineGuns = _weaponsMachineGun.Length;
	public static int num_sniperRifles = _weaponsSniper.Length;
	public static int num_rocketLaunchers = _weaponsRocketLauncher.Length;
	public static int num_mortarCannons = _weaponsMortar.Length;
	public static int num_heavy = _weaponsHeavy.Length;

	public static int num_assaultArmour = _armourAssault.Length;
	public static int num_bombardierArmour = _armourBombardier.Length;
	public static int num_engineerArmour = _armourEngineer.Length;
	public static int num_rocketeerArmour = _armourRocketeer.Length;
	public static int num_reconArmour = _armourRecon.Length;
	public static int num_saboteurArmour = _armourSaboteur.Length;
	public static int num_scientistArmour = _armourScientist.Length;

	const int CAMPAIGN_LEVEL_COUNT = 20;
	const int ENDLESS_LEVEL_COUNT = 5;
	/// <summary>
	/// Copied into every endless level, one separate array per level.
	/// </summary>
	static readonly int[] _endlessWavesForStars = { 5, 10, 15 };
	/// <summary>
	/// Endless level i needs i × 6 stars, which gives 0, 6, 12, 18 and 24.
	/// </summary>
	const int ENDLESS_STARS_TO_UNLOCK_STEP = 6;

	const int STARTING_TECH_LEVEL = 0;
	const int DEFAULT_GIB_AMOUNT = 3;
	const int XP_LEVEL_FACTOR = 250;

	/// <summary>
	/// Rows are indexed by hero class and clamped by generateHeroName. Each row holds one first
	/// name, so each class can only produce as many names as there are last names.
	/// </summary>
	static readonly string[][] _heroFirstNames = {
		new string[] { "arc" },
		new string[] { "captain" },
		new string[] { "brother" },
		new string[] { "scud" },
		new string[] { "Master" },
		new string[] { "Hammer" },
		new string[] { "primal" },
	};
	static readonly string[] _heroLastNames = { "jammer", "cliche", "knight", "3000", "of lopez", "cakes", "cheese" };

	/// <summary>
	/// Indexed by the hero class's integer value; getClassDescription returns an empty string for
	/// values outside the array.
	/// </summary>
	static readonly string[] _classDescriptions = {
		"Keeps the towers standing: repairs them in the field and powers them up with the Ultratower.",
		"Front line soldier with the heaviest guns and the thickest skin in the squad.",
		"Long range specialist who marks enemies for destruction and calls in support from above.",
		"Flies over the battlefield with a jetpack and rains rockets on everything below.",
		"Sneaks behind enemy lines, mines the paths and cripples whatever walks over them.",
		"Lobs bombs of every kind from a safe distance. The bigger the boom, the better.",
		"Bends the rules of reality: clones, quantum fields and potions nobody should drink.",
	};
	static readonly string[] _classEncyclopediaExtras = {
		"Weapon: machine gun.",
		"Weapon: heavy weapons.",
		"Weapon: sniper rifle.",
		"Weapon: rocket launcher.",
		"Weapon: pistol.",
		"Weapon: mortar.",
		"Weapon: pistol.",
	};

	/// <summary>
	/// The bulletin and message lists are picked by pickBySeed, each with its own offset.
	/// </summary>
	static readonly string[] _bulletinExtras = {
		"HEROCORP\u2122 reminds you: a tower built is a tower earned.",
		"Enemy sightings are up. So are HEROCORP\u2122 profits.",
	};
	static readonly string[] _bulletinPropaganda = {
		"HEROCORP\u2122 thanks you for your service.",
		"Another victory for HEROCORP\u2122. Keep up the good work.",
	};
	static readonly string[] _bulletinLoss = {
		"The HQ fell. HEROCORP\u2122 expects better next time.",
	};
	static readonly string[] _heroDiedMessages = {
		"HEROCORP\u2122 will send flowers. Eventually.",
		"Heroes come back. Revive now or wait for the medics.",
	};
	static readonly string[] _freeReviveMessages = {
		"HEROCORP\u2122 has revived this hero free of charge. Don't get used to it.",
	};

	/// <summary>
	/// Each entry is a tower ID followed by key=value pairs separated by |. buildTowerValues lays
	/// every entry over _towerStatsDefault, so keys given here override the defaults and missing
	/// keys fall back to them. An empty value such as transformLinkA= is kept as an empty string.
	/// </summary>
	static readonly string[] _towerData = {
		"gatling|techLevel=0|maxLevel=3|cost=100|costInc=50|conversionCost=0|transformLinkA=|transformLinkB=blamwitzer|transformLinkC=velocadrone|buildName=Gatling Tower|icon=gTowerBtnGatlingLVL1|dmgType=P|description=Fast firing machine gun tower. Cheap, reliable and always available.",
		"blamwitzer|techLevel=4|maxLevel=3|cost=100|costInc=50|conversionCost=350|transformLinkA=gatling|transformLinkB=|transformLinkC=|buildName=Blamwitzer|icon=gTowerBtnBlamwitzerLVL1|dmgType=P|dmg=600|dmgInc=200|RPS=0.6|RPSInc=0.1|magSize=5|magSizeInc=1|reloadTime=2.5|reloadTimeInc=-0.3|range=900|aimSpeed=0.04|resP=0.2|description=Heavy shells for heavy targets.",
		"velocadrone|techLevel=5|maxLevel=3|cost=100|costInc=50|conversionCost=400|transformLinkA=gatling|transformLinkB=|transformLinkC=|buildName=Velocadrone|icon=gTowerBtnVelocadroneLVL1|dmgType=P|dmg=70|dmgInc=35|RPS=3|RPSInc=0.5|magSize=30|magSizeInc=5|range=600|description=Launches a drone that hunts enemies around the tower.",
		"pulseCannon|techLevel=1|maxLevel=3|cost=120|costInc=60|conversionCost=0|transformLinkA=|transformLinkB=omnicannon|transformLinkC=disruptorchet|buildName=Pulse Cannon|icon=gTowerBtnCannonLVL1|dmgType=E|dmg=160|dmgInc=60|RPS=1.5|RPSInc=0.25|magSize=10|magSizeInc=2|range=800|health=2500|healthInc=800|resE=0.2|description=Fires bolts of energy.",
		"omnicannon|techLevel=6|maxLevel=3|cost=100|costInc=50|conversionCost=450|transformLinkA=pulseCannon|transformLinkB=|transformLinkC=|buildName=Omnicannon|icon=gTowerBtnOmnicannonLVL1|dmgType=E|dmg=120|dmgInc=50|RPS=0.8|RPSInc=0.2|magSize=6|magSizeInc=2|reloadTime=3|range=650|resE=0.2|description=Energy cannon that hits everything in range.",
		"disruptorchet|techLevel=7|maxLevel=3|cost=100|costInc=50|conversionCost=500|transformLinkA=pulseCannon|transformLinkB=|transformLinkC=|buildName=Deathbeamer|icon=gTowerBtnDisruptorchetLVL1|dmgType=E|dmg=40|dmgInc=20|RPS=10|RPSInc=2|magSize=60|magSizeInc=15|reloadTime=3|range=600|resE=0.3|description=A beam of pure energy that melts its target.",
		"rocket|techLevel=2|maxLevel=3|cost=125|costInc=50|conversionCost=0|transformLinkA=|transformLinkB=needler|transformLinkC=AABattery|buildName=Rocket Tower|icon=gTowerBtnRocketLVL1|dmgType=F|dmg=260|dmgInc=90|RPS=1|RPSInc=0.2|magSize=4|magSizeInc=1|reloadTime=3|reloadTimeInc=-0.3|range=900|aimSpeed=0.04|resF=0.2|description=Fires homing rockets.",
		"needler|techLevel=8|maxLevel=3|cost=100|costInc=50|conversionCost=400|transformLinkA=rocket|transformLinkB=|transformLinkC=|buildName=Needler|icon=gTowerBtnNeedlerLVL1|dmgType=F|dmg=50|dmgInc=20|RPS=6|RPSInc=1|magSize=24|magSizeInc=6|range=800|resF=0.2|description=Swarms of tiny rockets.",
		"AABattery|techLevel=9|maxLevel=3|cost=100|costInc=50|conversionCost=250|transformLinkA=rocket|transformLinkB=|transformLinkC=|buildName=Anti Air Battery|icon=gTowerBtnAABatteryLVL1|dmgType=F|dmg=260|dmgInc=90|RPS=1.5|RPSInc=0.3|magSize=6|magSizeInc=2|range=1100|rangeInc=100|resF=0.2|description=Rockets built to bring down flying enemies.",
		"shock|techLevel=3|maxLevel=3|cost=160|costInc=80|conversionCost=0|transformLinkA=|transformLinkB=healthGun|transformLinkC=shieldEmitter|buildName=Shock Tower|icon=gTowerBtnShockLVL1|dmgType=E|dmg=90|dmgInc=40|RPS=1|RPSInc=0.2|magSize=10|magSizeInc=2|range=400|rangeInc=25|health=4500|healthInc=1200|resP=0.1|resE=0.3|description=Shocks everything close to the tower.",
		"healthGun|techLevel=10|maxLevel=3|cost=100|costInc=50|conversionCost=350|transformLinkA=shock|transformLinkB=|transformLinkC=|buildName=Healthenator|icon=gTowerBtnHealthGunLVL1|dmgType=P|dmg=2|dmgInc=1|range=500|rangeInc=50|health=3500|description=Heals heroes and towers nearby.",
		"shieldEmitter|techLevel=11|maxLevel=3|cost=100|costInc=50|conversionCost=400|transformLinkA=shock|transformLinkB=|transformLinkC=|buildName=Shield Emitter|icon=gTowerBtnShieldEmitterLVL1|dmgType=E|dmg=0|dmgInc=0|range=500|rangeInc=50|health=5000|healthInc=1500|resP=0.2|resE=0.2|resF=0.2|description=Shields heroes and towers nearby.",
	};
	/// <summary>
	/// Gives the starting values for every tower. Gatling sets no dmg, for example, so
	/// getFloatValForTower("gatling", "dmg") reads 100 from here.
	/// </summary>
	static readonly string _towerStatsDefault = "health=3000|healthInc=1000|aimSpeed=0.06|aimSpeedInc=0.01|resP=0|resPInc=0|resE=0|resEInc=0|resF=0|resFInc=0|dmg=100|dmgInc=50|RPS=2|RPSInc=0.5|magSize=20|magSizeInc=5|reloadTime=2|reloadTimeInc=-0.2|range=700|rangeInc=50";

	/// <summary>
	/// Rows are indexed by hero class, and the first name in each row is the class's starting
	/// ability. Every name must be a key in _activeAbilityTypes, or getAbilitiesListByClass throws
	/// KeyNotFoundException.
	/// </summary>
	static readonly string[][] _skillTreeActives = {
		new string[] { "ultratower", "shieldDeploy", "shieldWave", "remoteRepair", "repairWave" },
		new string[] { "shockWave", "rebounder", "healWave", "berserk", "berserkWave" },
		new string[] { "markEnemy", "cloak", "cloakingField", "airSupport", "automark", "satCannon" },
		new string[] { "jetpack", "defenderDrone", "superStrike", "rocketHell" },
		new string[] { "landmine", "firemine", "disruptionField", "cripplingBlast", "ruin" },
		new string[] { "firebomb", "electrobomb", "fragbomb", "deathpocalypse" },
		new string[] { "clone", "quantumField", "antirealityBlast", "badPotion" },
	};

	/// <summary>
	/// Maps skill names to the types that getActiveAbilityByName instantiates through Activator, so
	/// each type needs a public parameterless constructor. hackWave and spawnTank sit in no skill
	/// tree row and are reachable only by name.
	/// </summary>
	static readonly Dictionary<string, Type> _activeAbilityTypes = new Dictionary<string, Type>() {
		{ "shockWave", typeof(GE_ActiveAbility_ShockWave) },
		{ "rebounder", typeof(GE_ActiveAbility_Rebounder) },
		{ "healWave", typeof(GE_ActiveAbility_HealWave) },
		{ "berserk", typeof(GE_ActiveAbility_Berserk) },
		{ "berserkWave", typeof(GE_ActiveAbility_BerserkWave) },
		{ "firebomb", typeof(GE_ActiveAbility_Firebomb) },
		{ "electrobomb", typeof(GE_ActiveAbility_Electrobomb) },
		{ "fragbomb", typeof(GE_ActiveAbility_Fragbomb) },
		{ "deathpocalypse", typeof(GE_ActiveAbility_Deathpocalypse) },
		{ "ultratower", typeof(GE_ActiveAbility_Ultratower) },
		{ "shieldDeploy", typeof(GE_ActiveAbility_ShieldDeploy) },
		{ "shieldWave", typeof(GE_ActiveAbility_ShieldWave) },
		{ "remoteRepair", typeof(GE_ActiveAbility_InstaRepair) },
		{ "repairWave", typeof(GE_ActiveAbility_RepairWave) },
		{ "markEnemy", typeof(GE_ActiveAbility_MarkEnemy) },
		{ "cloak", typeof(GE_ActiveAbility_InvisibilityCloak) },
		{ "cloakingField", typeof(GE_ActiveAbility_CloakingField) },
		{ "airSupport", typeof(GE_ActiveAbility_AirSupport) },
		{ "automark", typeof(GE_ActiveAbility_AutoMark) },
		{ "satCannon", typeof(GE_ActiveAbility_SatCannon) },
		{ "jetpack", typeof(GE_ActiveAbility_Jetpack) },
		{ "defenderDrone", typeof(GE_ActiveAbility_DefenderMine) },
		{ "superStrike", typeof(GE_ActiveAbility_SuperStrike) },
		{ "rocketHell", typeof(GE_ActiveAbility_RocketHell) },
		{ "landmine", typeof(GE_ActiveAbility_Landmine) },
		{ "firemine", typeof(GE_ActiveAbility_Firemine) },
		{ "disruptionField", typeof(GE_ActiveAbility_DisruptionField) },
		{ "cripplingBlast", typeof(GE_ActiveAbility_CripplingBlast) },
		{ "ruin", typeof(GE_ActiveAbility_Ruin) },
		{ "hackWave", typeof(GE_ActiveAbility_HackWave) },
		{ "clone", typeof(GE_ActiveAbility_Clone) },
		{ "quantumField", typeof(GE_ActiveAbility_QuantumField) },
		{ "antirealityBlast", typeof(GE_ActiveAbility_AntiRealityBlast) },
		{ "badPotion", typeof(GE_ActiveAbility_BadPotion) },
		{ "spawnTank", typeof(GE_ActiveAbility_SpawnTank) },
	};

	/// <summary>
	/// Maps passive skill names to types that getPassiveSkillByName creates the same way, each
	/// needing a public parameterless constructor.
	/// </summary>
	static readonly Dictionary<string, Type> _passiveSkillTypes = new Dictionary<string, Type>() {
		{ "endurance", typeof(GE_PassiveSkill_Endurance) },
		{ "thickSkin", typeof(GE_PassiveSkill_ThickSkin) },
		{ "rapidHealing", typeof(GE_PassiveSkill_RapidHealing) },
		{ "reloadAdept", typeof(GE_PassiveSkill_ReloadAdept) },
		{ "quickFoot", typeof(GE_PassiveSkill_QuickFoot) },
		{ "fieldMedic", typeof(GE_PassiveSkill_FieldMedic) },
		{ "energyAdept", typeof(GE_PassiveSkill_EnergyAdept) },
		{ "pointBlank", typeof(GE_PassiveSkill_PointBlank) },
		{ "frontLine", typeof(GE_PassiveSkill_FrontLine) },
		{ "farSight", typeof(GE_PassiveSkill_FarSight) },
		{ "vengeance", typeof(GE_PassiveSkill_Vengeance) },
		{ "fireproof", typeof(GE_PassiveSkill_Fireproof) },
		{ "hqDefender", typeof(GE_PassiveSkill_HQDefender) },
		{ "fireAdept", typeof(GE_PassiveSkill_FireAdept) },
		{ "impactAdept", typeof(GE_PassiveSkill_ImpactAdept) },
		{ "bombWhisperer", typeof(GE_PassiveSkill_BombWhisperer) },
		{ "unstable", typeof(GE_PassiveSkill_Unstable) },
		{ "nowhereToRun", typeof(GE_PassiveSkill_NowhereToRun) },
		{ "autoShield", typeof(GE_PassiveSkill_Autoshield) },
		{ "mechanic", typeof(GE_PassiveSkill_Mechanic) },
		{ "repairRange", typeof(GE_PassiveSkill_RepairRange) },
		{ "mgAdept", typeof(GE_PassiveSkill_MGAdept) },
		{ "surgeArrest", typeof(GE_PassiveSkill_SurgeArrest) },
		{ "ultramechanic", typeof(GE_PassiveSkill_UltraMechanic) },
		{ "sneak", typeof(GE_PassiveSkill_Sneak) },
		{ "advancedRunner", typeof(GE_PassiveSkill_AdvancedRunner) },
		{ "deadshot", typeof(GE_PassiveSkill_Deadshot) },
		{ "automarkPassive", typeof(GE_PassiveSkill_Automark) },
		{ "antiAir", typeof(GE_PassiveSkill_AntiAir) },
		{ "gotBack", typeof(GE_PassiveSkill_GotBack) },
		{ "hqGuideAssist", typeof(GE_PassiveSkill_HQGuideAssist) },
		{ "advRocketry1", typeof(GE_PassiveSkill_AdvancedRocketry1) },
		{ "advRocketry2", typeof(GE_PassiveSkill_AdvancedRocketry2) },
		{ "incendiaryGibs", typeof(GE_PassiveSkill_IncendiaryGibs) },
		{ "blackhat", typeof(GE_PassiveSkill_Blackhat) },
		{ "pistolGenius", typeof(GE_PassiveSkill_PistolGenius) },
		{ "sharpShooter", typeof(GE_PassiveSkill_SharpShooter) },
		{ "ouroboros", typeof(GE_PassiveSkill_Ouroboros) },
		{ "sabotage", typeof(GE_PassiveSkill_Sabotage) },
		{ "backstab", typeof(GE_PassiveSkill_Backstab) },
		{ "flameVest", typeof(GE_PassiveSkill_FlameVest) },
		{ "shockVest", typeof(GE_PassiveSkill_ShockVest) },
		{ "bulletVest", typeof(GE_PassiveSkill_BulletVest) },
		{ "perpetualShield", typeof(GE_PassiveSkill_PerpetualShield) },
		{ "autoClone", typeof(GE_PassiveSkill_AutoClone) },
		{ "currentMaster", typeof(GE_PassiveSkill_CurrentMaster) },
		{ "fieldProfessor", typeof(GE_PassiveSkill_FieldProfessor) },
	};

	/// <summary>
	/// Built when the class initialises. It is a public mutable list, so any caller can change the
	/// thresholds every reader sees.
	/// </summary>
	public static List<int> xpLookupTable = buildXpLookupTable();

	/// <summary>
	/// These run at type initialisation and read _towerData, _towerStatsDefault and
	/// _endlessWavesForStars. Because static fields initialise in text order, they must stay below
	/// those tables.
	/// </summary>
	static List<GE_LevelInfo> _campaignLevels = buildCampaignLevels();
	static List<GE_EndlessLevelInfo> _endlessLevels = buildEndlessLevels();
	static Dictionary<string, Dictionary<string, string>> _towerValues = buildTowerValues();

	//slot data---------------------------------------------------------------------------------------------------+++
	static Dictionary<int, GE_HeroDataFile> _heroTeam = new Dictionary<int, GE_HeroDataFile>();
	/// <summary>
	/// The inventories are keyed by uniqueID. _looseWeapons holds default weapons created outside
	/// the inventory under negative IDs. The get…ByID methods search both kinds of map, but the
	/// dataSave methods write only the inventories.
	/// </summary>
	static Dictionary<int, GE_HeroWeapon> _weaponInventory = new Dictionary<int, GE_HeroWeapon>();
	static Dictionary<int, GE_HeroArmour> _armourInventory = new Dictionary<int, GE_HeroArmour>();
	static Dictionary<int, GE_HeroWeapon> _looseWeapons = new Dictionary<int, GE_HeroWeapon>();
	static Dictionary<int, GE_HeroArmour> _looseArmours = new Dictionary<int, GE_HeroArmour>();

	static int _heroCoins = 0;
	static int _gems = 0;
	static int _techLevel = STARTING_TECH_LEVEL;
	static int _heroSlotsUnlocked = 0;
	/// <summary>
	/// -1 marks an active slot with no hero assigned.
	/// </summary>
	static int _activeHeroSlot1 = -1;
	static int _activeHeroSlot2 = -1;
	static int _activeHeroSlot3 = -1;
	static int _freeRevivesUsed = 0;

	/// <summary>
	/// One seed drives every bulletin pick, so the texts stay the same until
	/// GenerateNewBulletinSeeds is called again.
	/// </summary>
	static int _bulletinSeed = 0;

	//init---------------------------------------------------------------------------------------------------+++
	public static IEnumerator init()
	{
		// Nothing below runs until the enumerator is advanced past this point, so the install date
		// and seed keep their defaults until then.
		yield return 0;

		string installDate = MGLocalStorage.getGlobalString("game_install_date", string.Empty);
		string[] vals = installDate.Split('_');
		int year, month, day;
		// The date is stored as year_month_day, unpadded. Anything other than three integer parts
		// counts as missing, so the current date is used and written back.
		if (vals.Length == 3 && int.TryParse(vals[0], out year) && int.TryParse(vals[1], out month) && int.TryParse(vals[2], out day))
		{
			game_install_date = new DateTime(year, month, day);
		}
		else
		{
			game_install_date = DateTime.Now;
			MGLocalStorage.setGlobalString("game_install_date", game_install_date.Year + "_" + game_install_date.Month + "_" + game_install_date.Day);
		}
		yield return 50;

		GenerateNewBulletinSeeds();

		yield return 100;
	}

	static List<int> buildXpLookupTable()
	{
		List<int> table = new List<int>();
		for (int i = 0; i < 100; i++)
		{
			// Entry i is 250 × i × (i + 1), so entries 0 to 3 are 0, 500, 1500 and 3000, across
			// 100 entries.
			table.Add(XP_LEVEL_FACTOR * i * (i + 1));
		}
		return table;
	}

	static List<GE_LevelInfo> buildCampaignLevels()
	{
		List<GE_LevelInfo> levels = new List<GE_LevelInfo>();
		for (int i = 0; i < CAMPAIGN_LEVEL_COUNT; i++)
		{
			GE_LevelInfo level = new GE_LevelInfo();
			level.levelNum = i;
			level.isEndless = false;
			// Level 0 is the tutorial with its own prefab and text. Levels 1 to 19 use prefabs
			// level01 to level19 and numbered mission names.
			if (i == 0)
			{
				level.prefabName = "tutorial";
				level.levelDisplayName = "Tutorial";
				level.levelDescription = "Learn the basics: build towers, move your hero and defend the HQ.";
				level.bulletinMessage = "Welcome to HEROCORP\u2122. Your first assignment: the training grounds.";
			}
			else
			{
				level.prefabName = getLevelPrefabName(i);
				level.levelDisplayName = "Mission " + i;
				level.levelDescription = "Hold the line and keep the HQ standing until every wave is beaten.";
				level.bulletinMessage = "Mission " + i + " is ready. HEROCORP\u2122 is counting on you.";
			}
			levels.Add(level);
		}
		return levels;
	}

	static string getLevelPrefabName(int inLevelNum)
	{
		// Pads to two digits: 7 gives level07, 12 gives level12, and 100 gives level100.
		return "level" + inLevelNum.ToString("00");
	}

	static List<GE_EndlessLevelInfo> buildEndlessLevels()
	{
		List<GE_EndlessLevelInfo> levels = new List<GE_EndlessLevelInfo>();
		for (int i = 0; i < ENDLESS_LEVEL_COUNT; i++)
		{
			GE_EndlessLevelInfo level = new GE_EndlessLevelInfo();
			level.levelNum = i;
			level.isEndless = true;
			// Endless level i reuses campaign prefab i + 1, so endless 0 plays level01 and endless
			// 4 plays level05.
			level.prefabName = getLevelPrefabName(i + 1);
			level.levelDisplayName = "Mission " + (i + 1);
			level.levelDescription = "Endless waves. Survive as long as you can.";
			level.bulletinMessage = string.Empty;
			level.starsToUnlock = i * ENDLESS_STARS_TO_UNLOCK_STEP;
			// Cloning gives each level its own array, so changing one level's thresholds leaves
			// the shared table and other levels alone.
			level.wavesForStars = (int[])_endlessWavesForStars.Clone();
			levels.Add(level);
		}
		return levels;
	}

	static Dictionary<string, Dictionary<string, string>> buildTowerValues()
	{
		Dictionary<string, Dictionary<string, string>> towers = new Dictionary<string, Dictionary<string, string>>();
		foreach (string line in _towerData)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			// The defaults come first, so later pairs for the same key overwrite them. For
			// needler, dmg ends as 50 rather than the default 100.
			string[] parts = (_towerStatsDefault + "|" + line).Split('|');
			string towerID = string.Empty;
			foreach (string part in parts)
			{
				int split = part.IndexOf('=');
				// The single part without '=' becomes the tower ID.
				if (split < 0)
					towerID = part;
				else
					values[part.Substring(0, split)] = part.Substring(split + 1);
			}
			// A duplicate tower ID makes Add throw while the class initialises.
			towers.Add(towerID, values);
		}
		return towers;
	}

	//levels---------------------------------------------------------------------------------------------------+++
	public static List<GE_LevelInfo> getCampaignLevels()
	{
		return _campaignLevels;
	}

	public static List<GE_EndlessLevelInfo> getEndlessLevels()
	{
		return _endlessLevels;
	}

	public static int getCampaignLevelRecord(string inPrefabName)
	{
		// The key is the bare prefab name. A value above 0 counts as completed in
		// GetLastLevelCompleted.
		return MGLocalStorage.getInt(inPrefabName, 0);
	}

	public static void setCampaignLevelRecord(string inPrefabName, int inRecord, bool force = false)
	{
		// Keeps only improvements unless forced. With 2 stored, setting 1 does nothing, while
		// setting 1 with force writes it.
		if (force || inRecord > getCampaignLevelRecord(inPrefabName))
			MGLocalStorage.setInt(inPrefabName, inRecord);
	}

	public static int getEndlessLevelRecord(string inPrefabName)
	{
		// The E_ prefixes keep endless records apart from campaign records, which matters because
		// endless levels reuse the campaign prefab names.
		return MGLocalStorage.getInt("E_" + inPrefabName, 0);
	}

	public static void setEndlessLevelRecord(string inPrefabName, int inRecord, bool force = false)
	{
		if (force || inRecord > getEndlessLevelRecord(inPrefabName))
			MGLocalStorage.setInt("E_" + inPrefabName, inRecord);
	}

	public static int getEndlessLevelHighscore(string inPrefabName)
	{
		return MGLocalStorage.getInt("E_highscore_" + inPrefabName, 0);
	}

	public static void setEndlessLevelHighscore(string inPrefabName, int inScore, bool force = false)
	{
		if (force || inScore > getEndlessLevelHighscore(inPrefabName))
			MGLocalStorage.setInt("E_highscore_" + inPrefabName, inScore);
	}

	public static int getEndlessLevelBestWave(string inPrefabName)
	{
		return MGLocalStorage.getInt("E_bestwave_" + inPrefabName, 0);
	}

	public static void setEndlessLevelBestWave(string inPrefabName, int inWave, bool force = false)
	{
		if (force || inWave > getEndlessLevelBestWave(inPrefabName))
			MGLocalStorage.setInt("E_bestwave_" + inPrefabName, inWave);
	}

	/// <summary>
	/// Returns the highest index with a positive record, not the end of an unbroken run. If only
	/// levels 0 and 3 have records, the result is 3; with no records it is -1.
	/// </summary>
	public static int GetLastLevelCompleted()
	{
		int lastCompleted = -1;
		for (int i = 0; i < _campaignLevels.Count; i++)
		{
			if (getCampaignLevelRecord(_campaignLevels[i].prefabName) > 0)
				lastCompleted = i;
		}
		return lastCompleted;
	}

	public static Transform GetPlanetPrefab(GE_GameMap.GROUND_TEXTURE inTexture)
	{
		switch (inTexture)
		{
		case GE_GameMap.GROUND_TEXTURE.horror:
			return OTTTDAssets.instance.ground_horror;
		case GE_GameMap.GROUND_TEXTURE.robo:
			return OTTTDAssets.instance.ground_robo;
		}
		// Every texture other than horror and robo falls back to the steamcrust ground.
		return OTTTDAssets.instance.ground_steamcrust;
	}

	//towers---------------------------------------------------------------------------------------------------+++
	public static string getStringValForTower(string inTowerID, string inKey)
	{
		Dictionary<string, string> values;
		string val;
		// A null ID, an unknown tower or an unknown key all give an empty string.
		if (inTowerID != null && _towerValues.TryGetValue(inTowerID, out values) && values.TryGetValue(inKey, out val))
			return val;
		return string.Empty;
	}

	public static float getFloatValForTower(string inTowerID, string inKey)
	{
		float val;
		// Parsing uses the invariant culture, so "0.6" reads as 0.6 under any system locale.
		// Missing or non-numeric values, including empty link fields, give 0.
		if (float.TryParse(getStringValForTower(inTowerID, inKey), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val))
			return val;
		return 0f;
	}

	public static GE_GameConst.towerArchType getTowerType(string inTowerID)
	{
		// Matches the ID against towerArchType member names exactly, since Enum.IsDefined compares
		// strings case-sensitively. Anything else gives NONE.
		if (inTowerID != null && Enum.IsDefined(typeof(GE_GameConst.towerArchType), inTowerID))
			return (GE_GameConst.towerArchType)Enum.Parse(typeof(GE_GameConst.towerArchType), inTowerID);
		return GE_GameConst.towerArchType.NONE;
	}

	public static int getTechLevel()
	{
		return _techLevel;
	}

	public static void setTechLevel(int inTechLevel, bool force = false)
	{
		// Only raises the level unless forced. At level 3, a call with 2 is ignored.
		if (!force && inTechLevel <= _techLevel)
			return;
		_techLevel = inTechLevel;
		MGLocalStorage.setInt("techLevel", _techLevel);
	}

	//core values---------------------------------------------------------------------------------------------------+++
	public static void loadCoreValuesOnCurrentSlot()
	{
		// Uses the same defaults that clearListsAndDictionaries sets, so an empty slot loads as a
		// fresh game. The team and inventories need their own dataLoad calls.
		_heroCoins = MGLocalStorage.getInt("heroCoins", 0);
		_gems = MGLocalStorage.getInt("gems", 0);
		_techLevel = MGLocalStorage.getInt("techLevel", STARTING_TECH_LEVEL);
		_heroSlotsUnlocked = MGLocalStorage.getInt("heroSlotsUnlocked", 0);
		_activeHeroSlot1 = MGLocalStorage.getInt("activeSlot1", -1);
		_activeHeroSlot2 = MGLocalStorage.getInt("activeSlot2", -1);
		_activeHeroSlot3 = MGLocalStorage.getInt("activeSlot3", -1);
		_freeRevivesUsed = MGLocalStorage.getInt("free_revives", 0);
	}

	public static void clearListsAndDictionaries()
	{
		// Resets only the in-memory caches and leaves storage untouched, so loading the slot again
		// brings the values back.
		_heroTeam.Clear();
		_weaponInventory.Clear();
		_armourInventory.Clear();
		_looseWeapons.Clear();
		_looseArmours.Clear();

		_heroCoins = 0;
		_gems = 0;
		_techLevel = STARTING_TECH_LEVEL;
		_heroSlotsUnlocked = 0;
		_activeHeroSlot1 = -1;
		_activeHeroSlot2 = -1;
		_activeHeroSlot3 = -1;
		_freeRevivesUsed = 0;
	}

	public static int getNumHeroCoins()
	{
		return _heroCoins;
	}

	public static void setHeroCoins(int inCoins)
	{
		_heroCoins = inCoins;
		MGLocalStorage.setInt("heroCoins", _heroCoins);
	}

	public static void giveHeroCoins(int inCoins)
	{
		// Zero or negative amounts are ignored, so this can only add.
		if (inCoins <= 0)
			return;
		setHeroCoins(_heroCoins + inCoins);
	}

	public static void spendHeroCoins(int inCoins)
	{
		// There is no balance check, so the caller must confirm the player can afford it. For
		// example, 50 coins minus 80 stores -30.
		setHeroCoins(_heroCoins - inCoins);
	}

	public static int getNumGems()
	{
		return _gems;
	}

	public static void setGems(int inGems)
	{
		_gems = inGems;
		MGLocalStorage.setInt("gems", _gems);
	}

	public static void giveGems(int inGems)
	{
		// As with coins, zero or negative amounts are ignored.
		if (inGems <= 0)
			return;
		setGems(_gems + inGems);
	}

	public static void spendGems(int inGems)
	{
		// Also unchecked: the caller must confirm the gem balance covers the cost.
		setGems(_gems - inGems);
	}

	public static int getHeroSlotsUnlocked()
	{
		return _heroSlotsUnlocked;
	}

	public static void setHeroSlotsUnlocked(int inSlots, bool force = false)
	{
		// Only grows unless forced, like the tech level.
		if (!force && inSlots <= _heroSlotsUnlocked)
			return;
		_heroSlotsUnlocked = inSlots;
		MGLocalStorage.setInt("heroSlotsUnlocked", _heroSlotsUnlocked);
	}

	public static int getActiveHeroSlot1()
	{
		return _activeHeroSlot1;
	}

	public static int getActiveHeroSlot2()
	{
		return _activeHeroSlot2;
	}

	public static int getActiveHeroSlot3()
	{
		return _activeHeroSlot3;
	}

	public static void setActiveHeroSlot1(int inTeamIndex)
	{
		_activeHeroSlot1 = inTeamIndex;
		// The active slot setters write through at once and do not check whether another slot
		// already uses the same team index.
		MGLocalStorage.setInt("activeSlot1", _activeHeroSlot1);
	}

	public static void setActiveHeroSlot2(int inTeamIndex)
	{
		_activeHeroSlot2 = inTeamIndex;
		MGLocalStorage.setInt("activeSlot2", _activeHeroSlot2);
	}

	public static void setActiveHeroSlot3(int inTeamIndex)
	{
		_activeHeroSlot3 = inTeamIndex;
		MGLocalStorage.setInt("activeSlot3", _activeHeroSlot3);
	}

	public static bool getTeamIndexAlreadyInUse(int inTeamIndex)
	{
		// Negative indices return false, so several empty slots at -1 never count as in use.
		if (inTeamIndex < 0)
			return false;
		return _activeHeroSlot1 == inTeamIndex || _activeHeroSlot2 == inTeamIndex || _activeHeroSlot3 == inTeamIndex;
	}

	public static int getFreeRevivesUsed()
	{
		return _freeRevivesUsed;
	}

	public static void setFreeRevivesUsed(int inNum)
	{
		_freeRevivesUsed = inNum;
		MGLocalStorage.setInt("free_revives", _freeRevivesUsed);
	}

	public static void resetFreeRevivesUsed()
	{
		setFreeRevivesUsed(0);
	}

	//global values---------------------------------------------------------------------------------------------------+++
	public static int getGibAmount()
	{
		// Shared across slots, defaulting to 3 until set.
		return MGLocalStorage.getGlobalInt("gibAmount", DEFAULT_GIB_AMOUNT);
	}

	public static void setGibAmount(int inAmount)
	{
		MGLocalStorage.setGlobalInt("gibAmount", inAmount);
	}

	public static int getDaysPlayed(string inKey)
	{
		// The -1 default tells a never-recorded key apart from a stored 0.
		return MGLocalStorage.getGlobalInt("daysPlayed_" + inKey, -1);
	}

	public static void setDaysPlayed(string inKey, int inVal)
	{
		MGLocalStorage.setGlobalInt("daysPlayed_" + inKey, inVal);
	}

	public static bool getAskedToReview()
	{
		// Stored as a global 0 or 1; only exactly 1 reads as true.
		return MGLocalStorage.getGlobalInt("askedToReview", 0) == 1;
	}

	public static void setAskedToReview(bool inAsked)
	{
		MGLocalStorage.setGlobalInt("askedToReview", inAsked ? 1 : 0);
	}

	public static int getAchievementData(string inID)
	{
		return MGLocalStorage.getGlobalInt("achievement_" + inID, 0);
	}

	public static void setAchievementData(string inID, int inVal)
	{
		MGLocalStorage.setGlobalInt("achievement_" + inID, inVal);
	}

	public static bool getEnemyDiscovered(GE_BaseEnemy inEnemy)
	{
		if (inEnemy == null)
			return false;
		// Keyed by the enemy's UnitName, so enemies sharing a name share the flag. A null enemy
		// reads false.
		return MGLocalStorage.getGlobalInt("enemy_found_" + inEnemy.UnitName, 0) == 1;
	}

	public static void setEnemyDiscovered(GE_BaseEnemy inEnemy)
	{
		if (inEnemy == null)
			return;
		MGLocalStorage.setGlobalInt("enemy_found_" + inEnemy.UnitName, 1);
	}

	//notifications---------------------------------------------------------------------------------------------------+++
	public static bool getWeaponNotified(string inWeaponName)
	{
		// Stored per slot; only exactly 1 reads as notified.
		return MGLocalStorage.getInt("weapon_notification_" + inWeaponName, 0) == 1;
	}

	public static void setWeaponNotified(string inWeaponName, bool inNotified)
	{
		MGLocalStorage.setInt("weapon_notification_" + inWeaponName, inNotified ? 1 : 0);
	}

	public static void resetWeaponsNotified()
	{
		resetSlotKeysWithPrefix("weapon_notification_");
	}

	public static bool getArmourNotified(string inArmourName)
	{
		return MGLocalStorage.getInt("armour_notification_" + inArmourName, 0) == 1;
	}

	public static void setArmourNotified(string inArmourName, bool inNotified)
	{
		MGLocalStorage.setInt("armour_notification_" + inArmourName, inNotified ? 1 : 0);
	}

	public static void resetArmoursNotified()
	{
		resetSlotKeysWithPrefix("armour_notification_");
	}

	public static bool getSkillNotified(int inHeroClass)
	{
		return MGLocalStorage.getInt("skill_notification_" + inHeroClass, 0) == 1;
	}

	public static void setSkillNotified(int inHeroClass, bool inNotified)
	{
		MGLocalStorage.setInt("skill_notification_" + inHeroClass, inNotified ? 1 : 0);
	}

	public static void resetSkillsNotified()
	{
		// Clears every class from 0 to MAX - 1 by key, without going through the slot's key list.
		for (int i = 0; i < (int)GE_HeroDataFile.ENUM_HeroClass.MAX; i++)
		{
			setSkillNotified(i, false);
		}
	}

	static void resetSlotKeysWithPrefix(string inPrefix)
	{
		// Does nothing when no save slot is loaded (-1).
		if (MGLocalStorage.getCurrentSaveSlot() == -1)
			return;
		// Reads the comma-separated key list stored under slotEntryKeys and zeroes every key with
		// the prefix. Keys missing from that list keep their values.
		string[] keys = MGLocalStorage.getString("slotEntryKeys").Split(',');
		foreach (string key in keys)
		{
			if (key.StartsWith(inPrefix))
				MGLocalStorage.setInt(key, 0);
		}
	}

	//bulletin---------------------------------------------------------------------------------------------------+++
	public static void GenerateNewBulletinSeeds()
	{
		// Random.Range with integers excludes the maximum, so the seed lies between 0 and 9999.
		_bulletinSeed = UnityEngine.Random.Range(0, 10000);
	}

	static string pickBySeed(string[] inList, int inOffset = 0)
	{
		// The offsets shift each list's pick. With seed 7, extras gets index 7 % 2 = 1 and
		// propaganda gets index (7 + 1) % 2 = 0.
		return inList[(_bulletinSeed + inOffset) % inList.Length];
	}

	public static string getBulletinCopy()
	{
		if (lastLevelLost)
			return GetRandomBulletinLoss();
		// Shows the level after the furthest one completed, clamped to the list. No completions
		// give level 0's text, and with level 19 done it stays on level 19.
		int next = Mathf.Clamp(GetLastLevelCompleted() + 1, 0, _campaignLevels.Count - 1);
		return _campaignLevels[next].bulletinMessage;
	}

	public static string getDebugBulletinCopy(int inIndex)
	{
		int count = _campaignLevels.Count;
		// The double modulo brings any index, including negatives, into range: with 20 levels, -1
		// gives 19 and 21 gives 1.
		return _campaignLevels[((inIndex % count) + count) % count].bulletinMessage;
	}

	public static string GetRandomBulletinExtra()
	{
		return pickBySeed(_bulletinExtras);
	}

	public static string GetRandomBulletinPropaganda()
	{
		return pickBySeed(_bulletinPropaganda, 1);
	}

	public static string GetRandomBulletinLoss()
	{
		return pickBySeed(_bulletinLoss, 2);
	}

	public static string GetRandomHeroDiedMessage()
	{
		return pickBySeed(_heroDiedMessages, 3);
	}

	public static string GetRandomFreeReviveMessage()
	{
		return pickBySeed(_freeReviveMessages, 4);
	}

	//hero team---------------------------------------------------------------------------------------------------+++
	public static Dictionary<int, GE_HeroDataFile> getHeroTeam()
	{
		return _heroTeam;
	}

	static int getFreeTeamIndex()
	{
		// Returns the lowest unused index from 0 to 8, or -1 when all nine are taken.
		for (int i = 0; i < MAX_TEAM_SIZE; i++)
		{
			if (!_heroTeam.ContainsKey(i))
				return i;
		}
		return -1;
	}

	public static void addHeroToTeam(GE_HeroDataFile inHero)
	{
		if (inHero == null)
			return;

		// A hero keeps its own index unless that index is negative or held by a different hero, in
		// which case it moves to the lowest free one.
		if (inHero.teamIndex < 0 || (_heroTeam.ContainsKey(inHero.teamIndex) && _heroTeam[inHero.teamIndex] != inHero))
			inHero.teamIndex = getFreeTeamIndex();

		// A full team logs an error, and the hero is left out.
		if (inHero.teamIndex < 0)
		{
			Debug.LogError("addHeroToTeam > team is full");
			return;
		}

		_heroTeam[inHero.teamIndex] = inHero;

		// After placing the hero, it fills the first active slot that is empty or points at a
		// missing member, unless its index is already active. Only a changed slot is written, not
		// the team.
		if (getTeamIndexAlreadyInUse(inHero.teamIndex))
			return;
		if (_activeHeroSlot1 == -1 || !_heroTeam.ContainsKey(_activeHeroSlot1))
			setActiveHeroSlot1(inHero.teamIndex);
		else if (_activeHeroSlot2 == -1 || !_heroTeam.ContainsKey(_activeHeroSlot2))
			setActiveHeroSlot2(inHero.teamIndex);
		else if (_activeHeroSlot3 == -1 || !_heroTeam.ContainsKey(_activeHeroSlot3))
			setActiveHeroSlot3(inHero.teamIndex);
	}

	public static GE_HeroDataFile getHerobyClass(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		// Searches in team index order, so the lowest index of a matching class wins; returns null
		// if none matches.
		foreach (KeyValuePair<int, GE_HeroDataFile> pair in sortedTeam())
		{
			if (pair.Value.heroClass == inClass)
				return pair.Value;
		}
		return null;
	}

	public static GE_HeroDataFile getHeroByName(string inName)
	{
		foreach (KeyValuePair<int, GE_HeroDataFile> pair in sortedTeam())
		{
			// Compares names ignoring case, so "Arc Jammer" matches "arc jammer".
			if (string.Equals(pair.Value.heroName, inName, StringComparison.OrdinalIgnoreCase))
				return pair.Value;
		}
		return null;
	}

	public static int getNumHeroesAlive()
	{
		int alive = 0;
		foreach (GE_HeroDataFile hero in _heroTeam.Values)
		{
			if (!hero.IsDead)
				alive++;
		}
		return alive;
	}

	static List<KeyValuePair<int, GE_HeroDataFile>> sortedTeam()
	{
		// Copies the team into a list sorted by index, so lookups do not depend on dictionary
		// enumeration order.
		List<KeyValuePair<int, GE_HeroDataFile>> team = new List<KeyValuePair<int, GE_HeroDataFile>>(_heroTeam);
		team.Sort((a, b) => a.Key.CompareTo(b.Key));
		return team;
	}

	public static GE_HeroDataFile getNextTeamMember(GE_HeroDataFile inHero)
	{
		return getTeamMemberWithOffset(inHero, 1);
	}

	public static GE_HeroDataFile getPrevTeamMember(GE_HeroDataFile inHero)
	{
		return getTeamMemberWithOffset(inHero, -1);
	}

	static GE_HeroDataFile getTeamMemberWithOffset(GE_HeroDataFile inHero, int inOffset)
	{
		List<KeyValuePair<int, GE_HeroDataFile>> team = sortedTeam();
		// An empty team returns inHero itself, and a hero not found in the team returns the
		// lowest-index member.
		if (team.Count == 0)
			return inHero;
		int index = team.FindIndex(p => p.Value == inHero);
		if (index < 0)
			return team[0].Value;
		// Wraps at both ends. With heroes at 0, 2 and 5, the next after 5 is 0 and the previous
		// before 0 is 5.
		return team[(index + inOffset + team.Count) % team.Count].Value;
	}

	public static void ReviveHero(GE_HeroDataFile inHero)
	{
		inHero.ReviveHero();
		// Saves the whole team after every revive.
		dataSave_heroTeam();
	}

	public static void TryPremiumReviveHero(GE_HeroDataFile inHero)
	{
		if (inHero == null || !inHero.IsDead)
			return;
		// Acts only when the hero is dead and the global float premiumUnlock is exactly 1.
		// Otherwise it returns without any message.
		if (MGLocalStorage.getGlobalFloat("premiumUnlock", 0) != 1)
			return;
		ReviveHero(inHero);
	}

	public static void wipeHeroTeam()
	{
		_heroTeam.Clear();
		// Saving after clearing blanks all nine team keys, but the active slots keep their
		// indices.
		dataSave_heroTeam();
	}

	public static void dataSave_heroTeam()
	{
		for (int i = 0; i < MAX_TEAM_SIZE; i++)
		{
			// Writes all nine keys, with an empty string for unused indices, so removed heroes do
			// not come back on load. The active slots are written too.
			MGLocalStorage.setString("heroTeam_slot" + i, _heroTeam.ContainsKey(i) ? _heroTeam[i].serialize() : string.Empty);
		}
		MGLocalStorage.setInt("activeSlot1", _activeHeroSlot1);
		MGLocalStorage.setInt("activeSlot2", _activeHeroSlot2);
		MGLocalStorage.setInt("activeSlot3", _activeHeroSlot3);
	}

	public static void dataLoad_heroTeam()
	{
		_heroTeam.Clear();
		for (int i = 0; i < MAX_TEAM_SIZE; i++)
		{
			string heroData = MGLocalStorage.getString("heroTeam_slot" + i);
			// Empty slots are skipped.
			if (heroData == string.Empty)
				continue;

			GE_HeroDataFile hero = new GE_HeroDataFile();
			hero.skillRanks = new Dictionary<string, GE_HeroSkill>();
			hero.deserializeData(heroData);
			// A stored index that is negative or already loaded is replaced by the storage slot
			// number.
			if (hero.teamIndex < 0 || _heroTeam.ContainsKey(hero.teamIndex))
				hero.teamIndex = i;
			_heroTeam[hero.teamIndex] = hero;
		}
	}

	//hero creation---------------------------------------------------------------------------------------------------+++
	public static GE_HeroDataFile createNewHero(GE_HeroDataFile.ENUM_HeroClass inClass, string inName = "")
	{
		GE_HeroDataFile hero = new GE_HeroDataFile();
		hero.skillRanks = new Dictionary<string, GE_HeroSkill>();
		hero.resetHero();
		hero.heroClass = inClass;
		// A null or empty name gets a generated name, unique within the current team where
		// possible.
		hero.heroName = (inName == null || inName == string.Empty) ? generateHeroName(inClass, true) : inName;
		// Takes the lowest free index but does not join the team, so addHeroToTeam must follow.
		// With a full team the index is -1.
		hero.teamIndex = getFreeTeamIndex();
		// The starting skill is the first ability in the class's row. A class outside the table
		// passes an empty name.
		hero.addSkillBySkillName(GetFirstAbilityName(inClass));
		return hero;
	}

	public static GE_HeroDataFile createRandomHero()
	{
		// The integer Random.Range excludes MAX, so the class lies between 0 and MAX - 1.
		return createNewHero((GE_HeroDataFile.ENUM_HeroClass)UnityEngine.Random.Range(0, (int)GE_HeroDataFile.ENUM_HeroClass.MAX));
	}

	public static string generateHeroName(GE_HeroDataFile.ENUM_HeroClass inClass, bool unique)
	{
		// Classes beyond the name table use its last row.
		int classIndex = Mathf.Clamp((int)inClass, 0, _heroFirstNames.Length - 1);
		string[] firstNames = _heroFirstNames[classIndex];
		string name = string.Empty;
		// Tries up to 20 random pairs and returns the last one even if it still clashes, so
		// uniqueness is best effort.
		for (int attempt = 0; attempt < 20; attempt++)
		{
			name = firstNames[UnityEngine.Random.Range(0, firstNames.Length)] + " " + _heroLastNames[UnityEngine.Random.Range(0, _heroLastNames.Length)];
			if (!unique || getHeroByName(name) == null)
				break;
		}
		return name;
	}

	public static string getClassDescription(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		// Values outside the description table give an empty string.
		if (inClass < 0 || (int)inClass >= _classDescriptions.Length)
			return string.Empty;
		return _classDescriptions[(int)inClass];
	}

	public static string getClassEncyclopediaExtra(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		if (inClass < 0 || (int)inClass >= _classEncyclopediaExtras.Length)
			return string.Empty;
		return _classEncyclopediaExtras[(int)inClass];
	}

	static string getOwnerName(GE_HeroDataFile inHero)
	{
		// The owner is the first word of the hero name, so "captain cakes" gives "captain".
		// Generated heroes of one class share the same owner string.
		return inHero.heroName.Split(' ')[0];
	}

	static ENUM_weaponClass getWeaponClassForHero(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		switch (inClass)
		{
		case GE_HeroDataFile.ENUM_HeroClass.assault:
			return ENUM_weaponClass.heavy;
		case GE_HeroDataFile.ENUM_HeroClass.bombardier:
			return ENUM_weaponClass.mortar;
		case GE_HeroDataFile.ENUM_HeroClass.engineer:
			return ENUM_weaponClass.machineGun;
		case GE_HeroDataFile.ENUM_HeroClass.recon:
			return ENUM_weaponClass.sniper;
		case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
			return ENUM_weaponClass.rocketLauncher;
		}
		// Saboteur, scientist and any other unlisted class use pistols.
		return ENUM_weaponClass.pistol;
	}

	static ENUM_armourClass getArmourClassForHero(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		switch (inClass)
		{
		case GE_HeroDataFile.ENUM_HeroClass.assault:
			return ENUM_armourClass.assault;
		case GE_HeroDataFile.ENUM_HeroClass.bombardier:
			return ENUM_armourClass.bombardier;
		case GE_HeroDataFile.ENUM_HeroClass.recon:
			return ENUM_armourClass.recon;
		case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
			return ENUM_armourClass.rocketeer;
		case GE_HeroDataFile.ENUM_HeroClass.saboteur:
			return ENUM_armourClass.saboteur;
		case GE_HeroDataFile.ENUM_HeroClass.scientist:
			return ENUM_armourClass.scientist;
		}
		// Engineer and any unlisted class use engineer armour.
		return ENUM_armourClass.engineer;
	}

	static string[] getWeaponPrefabNames(ENUM_weaponClass inClass)
	{
		switch (inClass)
		{
		case ENUM_weaponClass.machineGun:
			return _weaponsMachineGun;
		case ENUM_weaponClass.sniper:
			return _weaponsSniper;
		case ENUM_weaponClass.rocketLauncher:
			return _weaponsRocketLauncher;
		case ENUM_weaponClass.mortar:
			return _weaponsMortar;
		case ENUM_weaponClass.heavy:
			return _weaponsHeavy;
		}
		// Unknown weapon class values fall back to the pistol list.
		return _weaponsPistol;
	}

	static string[] getArmourPrefabNames(ENUM_armourClass inClass)
	{
		switch (inClass)
		{
		case ENUM_armourClass.assault:
			return _armourAssault;
		case ENUM_armourClass.bombardier:
			return _armourBombardier;
		case ENUM_armourClass.rocketeer:
			return _armourRocketeer;
		case ENUM_armourClass.recon:
			return _armourRecon;
		case ENUM_armourClass.saboteur:
			return _armourSaboteur;
		case ENUM_armourClass.scientist:
			return _armourScientist;
		}
		// Unknown armour class values fall back to the engineer list.
		return _armourEngineer;
	}

	public static List<string> GetWeaponList(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		// Returns a new list copy, so changing it leaves the tables untouched.
		return new List<string>(getWeaponPrefabNames(getWeaponClassForHero(inClass)));
	}

	public static List<string> GetArmourList(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		return new List<string>(getArmourPrefabNames(getArmourClassForHero(inClass)));
	}

	public static int GetBestWeaponTier(ENUM_weaponClass inClass)
	{
		// Tiers start at 1, so the best tier is the list length: 3 for pistols and 2 for the other
		// weapon classes.
		return getWeaponPrefabNames(inClass).Length;
	}

	public static GE_HeroWeapon createHeroWeapon(int inQualityTier, ENUM_weaponClass inClass)
	{
		string[] names = getWeaponPrefabNames(inClass);
		GE_HeroWeapon weapon = new GE_HeroWeapon();
		// Out-of-range tiers are clamped, so tier 0 gives the first name and tier 9 the last. The
		// uniqueID is not set here.
		weapon.prefabName = names[Mathf.Clamp(inQualityTier - 1, 0, names.Length - 1)];
		weapon.weaponName = weapon.prefabName;
		weapon.weaponClass = inClass;
		return weapon;
	}

	public static GE_HeroArmour createHeroArmour(int inQualityTier, ENUM_armourClass inClass)
	{
		string[] names = getArmourPrefabNames(inClass);
		GE_HeroArmour armour = new GE_HeroArmour();
		armour.prefabName = names[Mathf.Clamp(inQualityTier - 1, 0, names.Length - 1)];
		armour.armourName = armour.prefabName;
		armour.armourClass = inClass;
		return armour;
	}

	public static void createDefaultWeaponForHero(GE_HeroDataFile inHero, bool addToInventory)
	{
		GE_HeroWeapon weapon = createHeroWeapon(1, getWeaponClassForHero(inHero.heroClass));
		weapon.owner = getOwnerName(inHero);
		// With addToInventory, the weapon joins the inventory and the whole inventory is saved.
		if (addToInventory)
		{
			addWeaponToInventory(weapon);
			dataSave_wpnInventory();
		}
		else
		{
			// Otherwise the weapon is held outside the inventory under a negative ID: -2 for the
			// first, -3 for the second, and so on.
			weapon.uniqueID = -2 - _looseWeapons.Count;
			_looseWeapons[weapon.uniqueID] = weapon;
		}
		// The hero's equipped ID points at the new weapon, but the hero itself is not saved here.
		inHero.equippedWpnID = weapon.uniqueID;
	}

	public static void createDefaultArmourForHero(GE_HeroDataFile inHero)
	{
		GE_HeroArmour armour = createHeroArmour(1, getArmourClassForHero(inHero.heroClass));
		armour.owner = getOwnerName(inHero);
		// Armour always joins the inventory and is saved straight away.
		addArmourToInventory(armour);
		dataSave_armourInventory();
		inHero.equippedArmourID = armour.uniqueID;
	}

	//inventories---------------------------------------------------------------------------------------------------+++
	public static Dictionary<int, GE_HeroWeapon> getWeaponInventory()
	{
		return _weaponInventory;
	}

	public static Dictionary<int, GE_HeroArmour> getArmourInventory()
	{
		return _armourInventory;
	}

	public static void addWeaponToInventory(GE_HeroWeapon inWeapon)
	{
		// A negative ID, or an ID held by a different weapon, becomes one more than the highest
		// existing ID: with IDs 0, 1 and 4 the weapon gets 5. Re-adding the same object keeps its
		// ID, and nothing is saved here.
		if (inWeapon.uniqueID < 0 || (_weaponInventory.ContainsKey(inWeapon.uniqueID) && _weaponInventory[inWeapon.uniqueID] != inWeapon))
		{
			int nextID = 0;
			foreach (int id in _weaponInventory.Keys)
				nextID = Mathf.Max(nextID, id + 1);
			inWeapon.uniqueID = nextID;
		}
		_weaponInventory[inWeapon.uniqueID] = inWeapon;
	}

	public static void addArmourToInventory(GE_HeroArmour inArmour)
	{
		// Same ID rule as the weapons: IDs 0 and 3 in use give 4, and an empty inventory gives 0.
		if (inArmour.uniqueID < 0 || (_armourInventory.ContainsKey(inArmour.uniqueID) && _armourInventory[inArmour.uniqueID] != inArmour))
		{
			int nextID = 0;
			foreach (int id in _armourInventory.Keys)
				nextID = Mathf.Max(nextID, id + 1);
			inArmour.uniqueID = nextID;
		}
		_armourInventory[inArmour.uniqueID] = inArmour;
	}

	public static GE_HeroWeapon getWeaponByID(int inID)
	{
		// Checks the saved inventory first, then the loose items; returns null if the ID is in
		// neither.
		if (_weaponInventory.ContainsKey(inID))
			return _weaponInventory[inID];
		if (_looseWeapons.ContainsKey(inID))
			return _looseWeapons[inID];
		return null;
	}

	public static GE_HeroArmour getArmourByID(int inID)
	{
		if (_armourInventory.ContainsKey(inID))
			return _armourInventory[inID];
		if (_looseArmours.ContainsKey(inID))
			return _looseArmours[inID];
		return null;
	}

	public static GE_HeroWeapon getWeaponByPrefabName(string inPrefabName)
	{
		// Returns whichever match the dictionary yields first, which is not necessarily the lowest
		// ID.
		foreach (GE_HeroWeapon weapon in _weaponInventory.Values)
		{
			if (weapon.prefabName == inPrefabName)
				return weapon;
		}
		return null;
	}

	public static GE_HeroArmour getArmourByPrefabName(string inPrefabName)
	{
		foreach (GE_HeroArmour armour in _armourInventory.Values)
		{
			if (armour.prefabName == inPrefabName)
				return armour;
		}
		return null;
	}

	public static void wipeWpnInventory()
	{
		_weaponInventory.Clear();
		// Saving the empty inventory stores an empty string.
		dataSave_wpnInventory();
	}

	public static void wipeArmourToInventory()
	{
		_armourInventory.Clear();
		dataSave_armourInventory();
	}

	public static void dataSave_wpnInventory()
	{
		List<string> items = new List<string>();
		foreach (GE_HeroWeapon weapon in sortedByID(_weaponInventory))
			items.Add(weapon.serialize());
		// Items are written in ascending ID order and joined with ^, so no item's serialized form
		// may contain ^.
		MGLocalStorage.setString("wpnInventory", string.Join("^", items.ToArray()));
	}

	public static void dataLoad_wpnInventory()
	{
		_weaponInventory.Clear();
		foreach (string item in MGLocalStorage.getString("wpnInventory").Split('^'))
		{
			// An empty store splits into one empty item, which is skipped here.
			if (item == string.Empty)
				continue;
			GE_HeroWeapon weapon = new GE_HeroWeapon();
			weapon.deserializeData(item);
			// Going through addWeaponToInventory renumbers any stored ID that is negative or
			// repeated.
			addWeaponToInventory(weapon);
		}
	}

	public static void dataSave_armourInventory()
	{
		List<string> items = new List<string>();
		foreach (GE_HeroArmour armour in sortedByID(_armourInventory))
			items.Add(armour.serialize());
		MGLocalStorage.setString("armourInventory", string.Join("^", items.ToArray()));
	}

	public static void dataLoad_armourInventory()
	{
		_armourInventory.Clear();
		foreach (string item in MGLocalStorage.getString("armourInventory").Split('^'))
		{
			if (item == string.Empty)
				continue;
			GE_HeroArmour armour = new GE_HeroArmour();
			armour.deserializeData(item);
			// The same renumbering applies to armour loaded with a negative or repeated ID.
			addArmourToInventory(armour);
		}
	}

	static List<T> sortedByID<T>(Dictionary<int, T> inItems)
	{
		List<int> keys = new List<int>(inItems.Keys);
		// Sorting the keys gives ascending ID order for the saved string.
		keys.Sort();
		List<T> items = new List<T>();
		foreach (int key in keys)
			items.Add(inItems[key]);
		return items;
	}

	//skills---------------------------------------------------------------------------------------------------+++
	public static string GetFirstAbilityName(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		// A class outside the skill tree gives an empty name.
		if (inClass < 0 || (int)inClass >= _skillTreeActives.Length)
			return string.Empty;
		return _skillTreeActives[(int)inClass][0];
	}

	public static Dictionary<string, Type> getAbilitiesListByClass(GE_HeroDataFile.ENUM_HeroClass inClass)
	{
		// Builds a new dictionary on each call. A class outside the tree gets it empty.
		Dictionary<string, Type> abilities = new Dictionary<string, Type>();
		if (inClass < 0 || (int)inClass >= _skillTreeActives.Length)
			return abilities;
		foreach (string name in _skillTreeActives[(int)inClass])
			abilities.Add(name, _activeAbilityTypes[name]);
		return abilities;
	}

	public static GE_BaseActiveAbility getActiveAbilityByName(string name, bool logMissing = true)
	{
		Type type;
		if (name == null || !_activeAbilityTypes.TryGetValue(name, out type))
		{
			// Unknown or null names log an error unless logMissing is false, then return null.
			if (logMissing)
				Debug.LogError("getActiveAbilityByName > no active ability named: " + name);
			return null;
		}
		// Creates a fresh instance on every call and stamps it with the name it was looked up by.
		GE_BaseActiveAbility ability = (GE_BaseActiveAbility)Activator.CreateInstance(type);
		ability.skillName = name;
		return ability;
	}

	public static GE_BasePassiveSkill getPassiveSkillByName(string name, bool logMissing = true)
	{
		Type type;
		if (name == null || !_passiveSkillTypes.TryGetValue(name, out type))
		{
			// Passive skills handle unknown or null names the same way: an error unless logMissing
			// is false, then null.
			if (logMissing)
				Debug.LogError("getPassiveSkillByName > no passive skill named: " + name);
			return null;
		}
		GE_BasePassiveSkill skill = (GE_BasePassiveSkill)Activator.CreateInstance(type);
		skill.skillName = name;
		return skill;
	}
}
