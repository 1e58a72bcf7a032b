/*
 * Builds at runtime every material, sound entry, chatter table and prefab the game reads, from
 * string tables in this class rather than from editor assets. initialInit sets the static
 * instance, loads the loading atlas and fills sounds and chatter. init is then stepped as a
 * coroutine: it loads the UI atlas and fonts, makes materials, and only then runs buildPrefabs and
 * buildEnemies, because those need _mat_base, _mesh, _prefabRoot and _grenade. Each prefab is a
 * GameObject carrying the component named by a string, given child objects by makeUnit or
 * makeWeapon, and has its null inspector fields filled by reflection in wireInspectorFields.
 * Tower, hero, weapon, armour and level lookups build on first request and are cached by name, so
 * repeat calls return the same Transform.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Must sit on a GameObject in the scene: buildPrefabs parents the inactive prefab root under this
/// component's transform.
/// </summary>
public class OTTTDAssets : MonoBehaviour
{
	/// <summary>
	/// Stays null until initialInit runs; a later initialInit on another component overwrites it.
	/// </summary>
	public static OTTTDAssets instance;

	// ui colours
	public static Color gcol_btnBlue = new Color(0.29f, 0.71f, 0.96f, 1f);
	public static Color gcol_btnOrange = new Color(1f, 0.6f, 0.15f, 1f);
	public static Color gcol_btnTextLabelDarkBlue = new Color(0.05f, 0.16f, 0.27f, 1f);
	public static Color gcol_deepBlue = new Color(0.07f, 0.25f, 0.45f, 1f);
	public static Color gcol_deepRed = new Color(0.55f, 0.08f, 0.08f, 1f);
	public static Color gcol_uiRed = new Color(0.93f, 0.2f, 0.2f, 1f);
	public static Color gcol_uiTeal = new Color(0.2f, 0.85f, 0.8f, 1f);
	public static Color gcol_healthGreen = new Color(0.3f, 0.9f, 0.3f, 1f);
	public static Color gcol_healthRed = new Color(0.9f, 0.15f, 0.15f, 1f);
	public static Color gcol_bgDarken = new Color(0.35f, 0.35f, 0.4f, 1f);
	/// <summary>
	/// These hold the same values as the instance fields color_phys, color_en and color_fire, but
	/// initMaterials reads only the instance fields, so editing these does not recolour the fx
	/// materials.
	/// </summary>
	public static Color gcol_dmgImpact = new Color(0.85f, 0.85f, 0.85f, 1f);
	public static Color gcol_dmgEnergy = new Color(0.3f, 0.6f, 1f, 1f);
	public static Color gcol_dmgFire = new Color(1f, 0.45f, 0.1f, 1f);
	/// <summary>
	/// White with only alpha set (0.25, 0.33, 0.5, 0.75), so they carry an opacity and no tint.
	/// </summary>
	public static Color gcol_transparency25 = new Color(1f, 1f, 1f, 0.25f);
	public static Color gcol_transparencyThird = new Color(1f, 1f, 1f, 0.33f);
	public static Color gcol_transparency50 = new Color(1f, 1f, 1f, 0.5f);
	public static Color gcol_transparency75 = new Color(1f, 1f, 1f, 0.75f);
	public static Color gcol_ref_activeSkillColor = new Color(1f, 0.6f, 0.15f, 1f);
	public static Color gcol_ref_passiveSkillColor = new Color(0.29f, 0.71f, 0.96f, 1f);
	/// <summary>
	/// Also the colour given to mat_fx_rim in initMaterials.
	/// </summary>
	public static Color HUD_Blue = new Color(0.4f, 0.8f, 1f, 1f);

	// fonts
	public static string font_OTTTD_heading = "font_OTTTD_heading";
	public static string font_subHeading = "font_OTTTD_subHeading";

	/// <summary>
	/// Static, so it outlives any one instance; initSfx fills only its empty slots.
	/// </summary>
	public static SoundEffectsList sfx = new SoundEffectsList();

	// fx colours
	public Color color_phys = new Color(0.85f, 0.85f, 0.85f, 1f);
	public Color color_en = new Color(0.3f, 0.6f, 1f, 1f);
	public Color color_fire = new Color(1f, 0.45f, 0.1f, 1f);
	public Color color_fx_shockBolts = new Color(0.6f, 0.85f, 1f, 1f);
	public Color color_fx_flux = new Color(0.7f, 0.4f, 1f, 1f);

	// materials
	public Material mat_maskOccluder;
	public Material mat_fire;
	public Material mat_impact;
	public Material mat_electro;
	public Material mat_glowRed;
	public Material mat_horrorExplosion;
	public Material mat_unit_undicovered;
	public Material mat_stealth;
	public Material mat_fx_colorgeo_NORM;
	public Material mat_fx_colorgeo_ADD;
	public Material mat_transWhite;
	public Material mat_fx_rim;
	public Material mat_saboteurBackpack;
	public Material mat_bombardierHead;
	/// <summary>
	/// Looked up by name with Shader.Find; the dissolve texture is a blank 64x64 Texture2D made in
	/// initMaterials.
	/// </summary>
	public Shader deadUnitDisolveShaderDiffuse;
	public Shader deadUnitDisolveShaderTransparent;
	public Texture deadUnitDisolveTexture;
	/// <summary>
	/// Keyed by the source material's name plus "_hit"; filled by addHitMaterialToLookup, where a
	/// later material with the same name replaces the earlier entry.
	/// </summary>
	public Dictionary<string, Material> hitMaterialLookup = new Dictionary<string, Material>();

	/// <summary>
	/// Hero class, then event name, then a list of sound names; initHeroChatter puts one name in
	/// each list, such as "engineer_greeting1".
	/// </summary>
	public Dictionary<string, Dictionary<string, List<string>>> heroChatter;

	// prefabs
	public Transform tower_installPoint;
	public Transform delayedTowerDeployment;
	public Transform herocorp_hq;
	public Transform herocorp_chopper;
	public Transform herocorp_tank;
	public Transform herocorp_defenderMine;
	/// <summary>
	/// Three drones, armed in order with the gatling1, gatling2 and gatling3 tower weapons.
	/// </summary>
	public List<Transform> herocorp_velocadrones;
	public Transform hero_scientist;
	public Transform hero_rocketeer;
	public Transform misc_scientistTentacle;
	/// <summary>
	/// Built with no component class: a bare object carrying the placeholder mesh.
	/// </summary>
	public Transform TEMP_hc_hero_engineerBackpack;
	public Transform ground_steamcrust;
	public Transform ground_horror;
	public Transform ground_robo;
	public Transform gameIntro;
	public Transform blackPlane;
	public Transform smallShadow;
	public Transform projectile_LRM;
	public Transform projectile_landMine;
	public Transform projectile_fireMine;
	public Transform projectile_fireBomb;
	public Transform projectile_electroBomb;
	public Transform projectile_impactBomb;
	public Transform dynForce_fluxShockwave;
	public Transform dynForce_disruptionField;
	public Transform dynForce_quantumField;
	public Transform dynForce_cloakingField;
	public Transform dynForce_satCannon;
	public Transform fx_particleExplosionFire;
	public Transform fx_particleExplosionImpact;
	public Transform fx_particleExplosionElectro;
	public Transform fx_particleExplosionHorror;
	public Transform fx_explosionHemisphere;
	public Transform fx_explosionFullSphere;
	public Transform fx_brightEnergyLine;
	public Transform fx_basicShield;
	public Transform fx_lootCollect;
	public Transform fx_groundSmokeSplash;
	public Transform fx_fluxReverser;
	public List<Transform> shrap_horror_meaty;
	public List<Transform> shrap_steamCrust_pinata;
	public List<Transform> shrap_steamCrust_fish;
	public List<Transform> shrap_steamCrust_crustacean;
	public List<Transform> shrap_mechanical;
	public List<Transform> splatter_blood;
	public Transform ui_rangeDisplay;
	public Transform ui_selectionRing;
	public Transform ui_selectionRingUnit;
	public Transform ui_heroPortrait;
	public Transform ui_unitDisplayPanel;
	public Transform ui_wpndmgPie;
	public Transform ui_verticalPercentageBar;
	public Transform ui_groundTipMarker;
	public Transform mapHUD_labeledMarker;
	public Transform mapHUD_incomingDeployment;
	public Transform mapHUD_groundTargetWarningBlip;
	public Transform mapHUD_enemySeekerMarker;
	public Transform mapHUD_destinationLocator;
	public string screenHUD_enemyMark = "gSkillIconMarkEnemy";

	/// <summary>
	/// Keyed by the first column of _enemyTable and null until buildEnemies runs, which
	/// getEnemyTransformByLookup checks for.
	/// </summary>
	public Dictionary<string, Transform> enemyPrefabs;
	/// <summary>
	/// Rows whose world column is "steamCrust" go to enemyList_steamCrust and every other row to
	/// enemyList_horror.
	/// </summary>
	public List<Transform> enemyList_steamCrust;
	public List<Transform> enemyList_horror;

	/// <summary>
	/// Prefixes joined to sheet names for the static loaders.
	/// </summary>
	const string ATLAS_PATH = "atlases/";
	const string FONT_PATH = "fonts/";

	/// <summary>
	/// Loaded in this order by init, each adding 10 to the progress value, taking it from 20 to 50.
	/// </summary>
	static readonly string[] _fonts = { "font_OTTTD_heading", "font_OTTTD_subHeading", "font_OTTTD_body" };

	// lookup, class, display name, world, health, kill money, weapon damage, weapon range, description
	static readonly string[,] _enemyTable = {
		{ "crab",                "GE_Crabtaur",          "Crabtaur",          "steamCrust", "120",  "12", "240",  "200", "A crab-centaur of steam and shell that marches straight for the HQ." },
		{ "kaiserCrab",          "GE_KaiserCrab",        "Kaiser Crab",       "steamCrust", "600",  "40", "600",  "200", "The crowned lord of the crabtaurs, armoured and slow to fall." },
		{ "helicrab",            "GE_Helicrab",          "Helicrab",          "steamCrust", "150",  "15", "200",  "250", "A crab on rotor blades, quick to reach the front." },
		{ "gunClam",             "GE_EnemySC_GunClam",   "Gun Clam",          "steamCrust", "200",  "18", "320",  "300", "A clam with a gun inside; it closes its shell to shrug off shots." },
		{ "fishTank",            "GE_EnemySC_FishTank",  "Fish Tank",         "steamCrust", "450",  "30", "480",  "300", "A fish in a steam-driven tank, heavy and hard to stop." },
		{ "puffalin",            "GE_EnemySC_Puffalin",  "Puffalin",          "steamCrust", "180",  "16", "240",  "200", "A puffer fish full of death cods that spill out when it bursts." },
		{ "deathCod",            "GE_DeathCod",          "Death Cod",         "steamCrust", "100",  "10", "200",  "200", "A cod with a grudge and a weapon." },
		{ "deathCod_small",      "GE_DeathCod",          "Small Death Cod",   "steamCrust", "60",   "6", "120",  "200", "The small fry of the death cods: weak, but many." },
		{ "ultraCod",            "GE_DrCod",             "Ultra Cod",         "steamCrust", "300",  "25", "400",  "250", "The cods' doctor, stronger than any of his patients." },
		{ "wartoise",            "GE_Wartoise",          "Wartoise",          "steamCrust", "500",  "35", "600",  "300", "A tortoise built for war, with a shell like a bunker." },
		{ "shanktopus",          "GE_Shanktopus",        "Shanktopus",        "steamCrust", "400",  "30", "480",  "200", "An octopus with a knife in every arm." },
		{ "sharkBoss",           "GE_SharkBoss",         "Shark Boss",        "steamCrust", "5000", "500", "1600", "300", "The shark that leads the steamcrust: huge, fast and hungry." },
		{ "krakenHead",          "GE_KrakenHead",        "Kraken Head",       "steamCrust", "8000", "800", "2000", "400", "The head of the kraken itself, the steamcrust's last word." },
		{ "krakenTentacleTesla", "GE_KrakenTentacle",    "Kraken Tentacle",   "steamCrust", "800",  "50", "600",  "300", "A kraken tentacle crackling with tesla coils." },
		{ "blob",                "GE_Blob",              "Blob",              "horror",     "100",  "10", "160",  "200", "A shapeless lump of flesh that crawls towards the living." },
		{ "cultist",             "GE_Cultist",           "Cultist",           "horror",     "120",  "12", "240",  "250", "A robed follower of the horrors who fights for his dark masters." },
		{ "thrower",             "GE_Thrower",           "Thrower",           "horror",     "150",  "14", "320",  "350", "A horror that hurls things at heroes from afar." },
		{ "exploder",            "GE_Exploder",          "Exploder",          "horror",     "90",   "10", "240",  "200", "A swollen horror that bursts into flames at the HQ." },
		{ "sentientEntrails",    "GE_SentientEntrails",  "Sentient Entrails", "horror",     "70",   "8", "120",  "200", "Entrails that crawl on their own. Nobody wants to know whose." },
		{ "flyingSkull",         "GE_FlyingSkull",       "Flying Skull",      "horror",     "80",   "10", "160",  "250", "A skull that flies, screams and bites." },
		{ "horror",              "GE_GenericHorrorUnit", "Horror",            "horror",     "200",  "16", "320",  "200", "A plain horror from beyond, plenty bad enough." },
		{ "headTenant",          "GE_HeadTenant",        "Head Tenant",       "horror",     "450",  "30", "480",  "250", "A horror that has moved into somebody else's head." },
		{ "ghostTrain",          "GE_GhostTrain",        "Ghost Train",       "horror",     "1500", "100", "1200", "300", "A phantom train that runs down everything on its tracks." },
		{ "mobilityButcher",     "GE_MobilityButcher",   "Mobility Butcher",  "horror",     "350",  "25", "480",  "200", "A butcher of the horrors with a cleaver for every hero." },
	};

	// tower type, turret class, discharge sound (shot_<tower type>) played as a loop while firing
	static readonly string[,] _towerTable = {
		{ "gatling",       "GE_TurretGatling",        "loop" },
		{ "blamwitzer",    "GE_TurretBlamwitzer",     "" },
		{ "velocadrone",   "GE_TurretVelocadrone",    "" },
		{ "pulseCannon",   "GE_TurretPulseCannon",    "" },
		{ "omnicannon",    "GE_TurretOmnicannon",     "" },
		{ "disruptorchet", "GE_TurretDisruptorchet",  "" },
		{ "rocket",        "GE_TurretRocket",         "" },
		{ "needler",       "GE_TurretNeedler",        "" },
		{ "AABattery",     "GE_TurretAABAttery",      "" },
		{ "shock",         "GE_TurretShock",          "" },
		{ "healthGun",     "GE_TurretHealthGun",      "" },
		{ "shieldEmitter", "GE_TurretShieldEmitter",  "" },
	};

	/// <summary>
	/// The only classes getHeroTransformByName accepts, and the outer keys of heroChatter; the
	/// component type comes from capitalising the first letter, so "scientist" becomes
	/// "GE_Hero_Scientist".
	/// </summary>
	static readonly string[] _heroClasses = { "engineer", "assault", "recon", "rocketeer", "saboteur", "bombardier", "scientist" };
	/// <summary>
	/// Every class gets every event, so heroChatter holds 7 x 8 = 56 lists.
	/// </summary>
	static readonly string[] _chatterEvents = { "greeting", "awaitingOrder", "affirmative", "taunt", "victory", "defeat", "afterKilling", "attackBoosted" };

	// weapon name, class (its discharge sound is shot_<class>), physical damage, range, rounds per second, magazine, reload time
	static readonly string[,] _heroWeaponTable = {
		{ "wpn_mgun_HCI_MG_MK1",           "machineGun",     "6",  "350", "8", "30", "2" },
		{ "wpn_mgun_ak5000",               "machineGun",     "9",  "375", "9", "36", "2" },
		{ "wpn_heavy_HCI_zappa",           "heavy",          "10", "300", "5", "20", "2" },
		{ "wpn_heavy_tachyonHyperblaster", "heavy",          "15", "325", "6", "25", "2" },
		{ "wpn_sniper_HCIBoltActionMk1",   "sniper",         "40", "700", "1", "5",  "2" },
		{ "wpn_sniper_rs44SemiAuto",       "sniper",         "60", "750", "1", "6",  "2" },
		{ "wpn_tube_HCIRPGMK1",            "rocketLauncher", "35", "550", "1", "3",  "2" },
		{ "wpn_tube_tankbuster",           "rocketLauncher", "55", "600", "1", "4",  "2" },
		{ "wpn_pistol_HCIMagnum",          "pistol",         "8",  "300", "3", "12", "1" },
		{ "wpn_pistol_longJohn",           "pistol",         "12", "325", "3", "15", "1" },
		{ "wpn_pistol_st1phaser",          "pistol",         "16", "350", "4", "18", "1" },
		{ "wpn_mortar_HCI_mortar_Mk1",     "mortar",         "30", "600", "1", "4",  "2" },
		{ "wpn_mortar_amplifirer",         "mortar",         "45", "650", "1", "5",  "2" },
	};
	// armour name, physical, energy and fire damage multiplier, health bonus, description (the default suits keep GE_BaseArmour's values)
	static readonly string[,] _armourTable = {
		{ "assaultArmour_tactical",      "0.8",  "0.85", "0.9",  "0.2",  "Tactical plating for the front line." },
		{ "bombardierArmour_energy",     "0.9",  "0.7",  "0.85", "0.2",  "Dampers that soak up blasts of energy." },
		{ "engineerArmour_impact",       "0.7",  "0.9",  "0.9",  "0.25", "Impact plating that shrugs off bullets and shells." },
		{ "rocketeerArmour_battlefront", "0.85", "0.85", "0.7",  "0.25", "Battlefront gear, lined against fire and shrapnel." },
		{ "reconArmour_specOps",         "0.85", "0.8",  "0.85", "0.15", "A light spec ops suit for staying alive out of sight." },
		{ "saboteurArmour_tactical",     "0.8",  "0.85", "0.9",  "0.2",  "Tactical plating, quiet enough for sabotage." },
		{ "scientistArmour_specOps",     "0.9",  "0.75", "0.8",  "0.15", "A sealed spec ops suit, proof against energy and fire." },
	};
	/// <summary>
	/// Applied to every armour whose name does not end in "_default"; suits that do end in
	/// "_default" get 0 for both.
	/// </summary>
	const int ARMOUR_COIN_COST = 4000;
	const int ARMOUR_GEM_COST = 3;
	/// <summary>
	/// Written to the healthBase of the herocorp_hq prefab in buildPrefabs.
	/// </summary>
	const float HQ_HEALTH = 4800f;

	/// <summary>
	/// Null until buildPrefabs runs; makePrefab then parents to null, leaving new objects at the
	/// scene root.
	/// </summary>
	Transform _prefabRoot;
	/// <summary>
	/// One cube mesh shared by every mesh made here, so editing it changes every prefab at once.
	/// </summary>
	Mesh _mesh;
	/// <summary>
	/// Shared unlit white material, also handed by wireInspectorFields to any empty Material field.
	/// </summary>
	Material _mat_base;
	/// <summary>
	/// Caches for the lazy lookups, keyed by the string the caller passed in.
	/// </summary>
	Dictionary<string, Transform> _towers = new Dictionary<string, Transform>();
	Dictionary<string, Transform> _heroes = new Dictionary<string, Transform>();
	Dictionary<string, Transform> _heroWeapons = new Dictionary<string, Transform>();
	Dictionary<string, Transform> _heroArmour = new Dictionary<string, Transform>();
	Dictionary<string, Transform> _levels = new Dictionary<string, Transform>();
	/// <summary>
	/// Keyed by material name plus "_backface"; filled by getBackfaceMaterial.
	/// </summary>
	Dictionary<string, Material> _backfaceMaterials = new Dictionary<string, Material>();
	/// <summary>
	/// Built in buildPrefabs and set as projectilePrefab on every enemy in buildEnemies, so it must
	/// exist before that call.
	/// </summary>
	Transform _grenade;
	/// <summary>
	/// Built on first use by getEmptyHands; every unit armed with it shares this one prefab.
	/// </summary>
	Transform _emptyHands;

	/// <summary>
	/// Does only the work needed before the loading screen shows; everything heavier waits for
	/// init.
	/// </summary>
	public void initialInit()
	{
		instance = this;

		// The two loaders are created before any static loadSheet call; the new instances are not
		// kept here.
		new MGAtlasLoader();
		new MGBitmapFontLoader();
		MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_loading", false);

		// Sounds and chatter need no materials or prefabs, so they are set up here and ready
		// before init starts.
		initSfx();
		initHeroChatter();
	}

	/// <summary>
	/// Each step does its work before yielding, so the values come out as 0, 20, 30, 40, 50, 60, 80
	/// and 100; when 60 is seen, the materials already exist.
	/// </summary>
	public IEnumerator init()
	{
		int progress = 0;
		yield return progress;

		MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_ui", false);
		progress = 20; yield return progress;

		for (int i = 0; i < _fonts.Length; i++)
		{
			MGBitmapFontLoader.loadSheet(FONT_PATH, _fonts[i]);
			progress += 10; yield return progress;
		}

		// Must come before buildPrefabs: makeChild and makeVisual assign _mat_base, and
		// wireInspectorFields hands it out.
		initMaterials();
		progress = 60; yield return progress;

		buildPrefabs();
		progress = 80; yield return progress;

		// Runs after buildPrefabs because it needs _grenade, _mesh and _prefabRoot.
		buildEnemies();
		progress = 100; yield return progress;
	}

	//------------------------------------------------------------------------------------------------ textures
	public void LoadTitleTextures() { MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_title", false); }
	public void UnloadTitleTextures() { MGAtlasLoader.unloadSheet(ATLAS_PATH, "atlas_title", false); }
	public void LoadMissionTextures() { MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_mission", false); }
	public void UnloadMissionTextures() { MGAtlasLoader.unloadSheet(ATLAS_PATH, "atlas_mission", false); }
	public void LoadIAPTextures() { MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_iap", false); }
	public void UnloadIAPTextures() { MGAtlasLoader.unloadSheet(ATLAS_PATH, "atlas_iap", false); }
	public void LoadEncyclopediaTextures() { MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_encyclopedia", false); }
	public void UnloadEncyclopediaTextures() { MGAtlasLoader.unloadSheet(ATLAS_PATH, "atlas_encyclopedia", false); }
	public void LoadCreditsTextures() { MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_credits", false); }
	public void UnloadCreditsTextures() { MGAtlasLoader.unloadSheet(ATLAS_PATH, "atlas_credits", false); }
	public void LoadHeroViewTextures() { MGAtlasLoader.loadSheet(ATLAS_PATH, "atlas_heroView", false); }
	public void UnloadHeroViewTextures() { MGAtlasLoader.unloadSheet(ATLAS_PATH, "atlas_heroView", false); }

	//------------------------------------------------------------------------------------------------ sounds
	void initSfx()
	{
		// Each slot is filled only when null, so items set earlier on the static list survive, and
		// a second initialInit replaces nothing.
		if (sfx.sfx_uiCoins == null) sfx.sfx_uiCoins = new SfxItem("UI Sounds_3", 1f);
		if (sfx.sfx_uiSkillUp == null) sfx.sfx_uiSkillUp = new SfxItem("UI Sounds_4", 1f);
		if (sfx.sfx_uiSubtleClick == null) sfx.sfx_uiSubtleClick = new SfxItem("UI Sounds_5", 0.6f);
		if (sfx.sfx_uiNotice == null) sfx.sfx_uiNotice = new SfxItem("UI Sounds_6", 1f);
		if (sfx.sfx_uiWarning == null) sfx.sfx_uiWarning = new SfxItem("UI Sounds_7", 1f);
		if (sfx.sfx_uiShuffle == null) sfx.sfx_uiShuffle = new SfxItem("UI Sounds_8", 1f);
		if (sfx.sfx_pause == null) sfx.sfx_pause = new SfxItem("pause", 1f);
		if (sfx.sfx_selectTower == null) sfx.sfx_selectTower = new SfxItem("selectTower", 1f);
		if (sfx.sfx_buildTower == null) sfx.sfx_buildTower = new SfxItem("buildTower", 1f);
		if (sfx.sfx_useAbility == null) sfx.sfx_useAbility = new SfxItem("useAbility", 1f);
		if (sfx.sfx_bringItOn == null) sfx.sfx_bringItOn = new SfxItem("bringItOn", 1f);
		if (sfx.sfx_quit == null) sfx.sfx_quit = new SfxItem("quit", 1f);
		if (sfx.sfx_gainXp == null) sfx.sfx_gainXp = new SfxItem("gainXp", 1f);
		if (sfx.sfx_levelUp == null) sfx.sfx_levelUp = new SfxItem("levelUp", 1f);
		if (sfx.sfx_rankStars == null) sfx.sfx_rankStars = new SfxItem("rankStars", 1f);
	}

	/// <summary>
	/// Builds a new dictionary on each call, replacing any earlier one; the two name arrays hold no
	/// duplicates, so Add never meets an existing key.
	/// </summary>
	void initHeroChatter()
	{
		heroChatter = new Dictionary<string, Dictionary<string, List<string>>>();
		foreach (string hc in _heroClasses)
		{
			Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();
			foreach (string ev in _chatterEvents)
			{
				// For example "recon", "taunt" gives the single name "recon_taunt1".
				events.Add(ev, new List<string> { hc + "_" + ev + "1" });
			}
			heroChatter.Add(hc, events);
		}
	}

	//------------------------------------------------------------------------------------------------ materials
	Material makeMaterial(string inName, string inShader, Color inColor)
	{
		// The shader is looked up by name, so it must be included in the build to be found.
		Material m = new Material(Shader.Find(inShader));
		m.name = inName;
		m.color = inColor;
		return m;
	}

	void initMaterials()
	{
		// The shared base material must be made first: every mesh child and empty Material field
		// later points to it.
		_mat_base = makeMaterial("unitBase", "Unlit/Texture", Color.white);
		mat_maskOccluder = makeMaterial("maskOccluder", "Custom/MGMaskOccluder", Color.black);
		mat_fire = makeMaterial("fxFire", "Particles/Additive", color_fire);
		mat_impact = makeMaterial("fxImpact", "Particles/Additive", color_phys);
		mat_electro = makeMaterial("fxElectro", "Particles/Additive", color_en);
		mat_glowRed = makeMaterial("fxGlowRed", "Particles/Additive", Color.red);
		mat_horrorExplosion = makeMaterial("fxHorrorExplosion", "Particles/Additive", new Color(0.6f, 0.1f, 0.4f, 1f));
		mat_unit_undicovered = makeMaterial("unitUndiscovered", "Unlit/Color", Color.black);
		mat_stealth = makeMaterial("unitStealth", "Transparent/Diffuse", new Color(1f, 1f, 1f, 0.3f));
		mat_fx_colorgeo_NORM = makeMaterial("fxColorGeoNorm", "Custom/MGBasic_VColor", Color.white);
		mat_fx_colorgeo_ADD = makeMaterial("fxColorGeoAdd", "Particles/Additive", Color.white);
		mat_transWhite = makeMaterial("transWhite", "Transparent/Diffuse", new Color(1f, 1f, 1f, 0.5f));
		mat_fx_rim = makeMaterial("fxRim", "Custom/MGRim", HUD_Blue);
		mat_saboteurBackpack = makeMaterial("saboteurBackpack", "Unlit/Texture", Color.white);
		mat_bombardierHead = makeMaterial("bombardierHead", "Unlit/Texture", Color.white);
		deadUnitDisolveShaderDiffuse = Shader.Find("Custom/DissolveDiffuse");
		deadUnitDisolveShaderTransparent = Shader.Find("Custom/DissolveTransparent");
		// A blank texture; nothing here writes pixels into it.
		deadUnitDisolveTexture = new Texture2D(64, 64);
	}

	/// <summary>
	/// Every call makes a new copy, even when one already exists for that name. The copy takes the
	/// source's name plus "_hit" (so "unitBase" gives "unitBase_hit"), is tinted pure red, replaces
	/// any earlier entry under that key and is returned.
	/// </summary>
	public Material addHitMaterialToLookup(Material inMat)
	{
		Material hitMat = new Material(inMat);
		hitMat.name = inMat.name + "_hit";
		hitMat.color = Color.red;
		hitMaterialLookup[hitMat.name] = hitMat;
		return hitMat;
	}

	/// <summary>
	/// Returns null for null. Otherwise the copy is made once per material name and then reused, so
	/// two different materials with the same name share the copy made from the first.
	/// </summary>
	public Material getBackfaceMaterial(Material inMat)
	{
		if (inMat == null) return null;
		string key = inMat.name + "_backface";
		if (!_backfaceMaterials.ContainsKey(key))
		{
			Material m = new Material(inMat);
			m.name = key;
			// Scaling a Color also scales alpha: white (1,1,1,1) becomes (0.5,0.5,0.5,0.5).
			m.color = inMat.color * 0.5f;
			_backfaceMaterials[key] = m;
		}
		return _backfaceMaterials[key];
	}

	//------------------------------------------------------------------------------------------------ lookups
	public Transform getEnemyTransformByLookup(string inLookup)
	{
		// The null check covers calls made before buildEnemies; both that case and an unknown key
		// log an error and return null.
		if (enemyPrefabs != null && enemyPrefabs.ContainsKey(inLookup))
		{
			return enemyPrefabs[inLookup];
		}
		Debug.LogError("OTTTDAssets > no enemy prefab for lookup: " + inLookup);
		return null;
	}

	/// <summary>
	/// A lookup is a tower type plus one digit from 1 to 3, such as "gatling2"; each digit builds
	/// and caches its own prefab with identical settings.
	/// </summary>
	public Transform getTowerTransformByLookup(string inLookup)
	{
		if (!_towers.ContainsKey(inLookup))
		{
			for (int i = 0; i < _towerTable.GetLength(0); i++)
			{
				string type = _towerTable[i, 0];
				// For "gatling2", type "gatling" has length 7, the lookup has length 8, and index
				// 7 holds '2', which is in "123". The length check means at most one type can
				// match, and "gatling", "gatling4" or "gatling12" all fail.
				if (inLookup.StartsWith(type) && inLookup.Length == type.Length + 1 && "123".IndexOf(inLookup[type.Length]) >= 0)
				{
					_towers[inLookup] = makeWeapon(inLookup, _towerTable[i, 1]);
					GE_BaseWeapon wpn = _towers[inLookup].GetComponent<GE_BaseWeapon>();
					// The display name comes from game data for the bare type, so all three digits
					// share it.
					wpn.weaponName = GE_GameData.getStringValForTower(type, "buildName");
					wpn.dischargeSoundName = "shot_" + type;
					// Only rows whose third column is "loop" play a looping discharge; in the
					// table that is the gatling.
					wpn.soundIsLoop = _towerTable[i, 2] == "loop";
				}
			}
		}
		// Checked again after the build attempt, so unknown types and bad digits share one error
		// path.
		if (!_towers.ContainsKey(inLookup))
		{
			Debug.LogError("OTTTDAssets > no tower prefab for lookup: " + inLookup);
			return null;
		}
		return _towers[inLookup];
	}

	/// <summary>
	/// Returns null and logs for any class not in _heroClasses; otherwise builds the hero once,
	/// armed with the shared empty-hands weapon, and caches it.
	/// </summary>
	public Transform getHeroTransformByName(string inClass)
	{
		if (!_heroes.ContainsKey(inClass))
		{
			if (Array.IndexOf(_heroClasses, inClass) < 0)
			{
				Debug.LogError("OTTTDAssets > no hero prefab for class: " + inClass);
				return null;
			}
			Transform t = makeUnit("hero_" + inClass, "GE_Hero_" + char.ToUpper(inClass[0]) + inClass.Substring(1), "unitSelection", getEmptyHands());
			GE_BaseHero hero = t.GetComponent<GE_BaseHero>();
			Transform top = makeChild(t, "topAnim", false);
			// These fields are set before the wire call at the end. wire fills only null fields,
			// so setting them after it would leave extra placeholder children.
			hero.topAnim = top.gameObject.AddComponent<Animator>();
			hero.bottomAnim = makeChild(t, "bottomAnim", true).gameObject.AddComponent<Animator>();
			Transform head = makeChild(top, "head", true);
			head.localPosition = new Vector3(0f, 90f, 0f);
			// Sets "head" on every component of the hero that has a public field of that name, not
			// only on GE_BaseHero.
			setPrefabField(t, "head", head.gameObject);
			// The backpack and torso children are linked to no field; only their names and
			// positions are set.
			makeChild(top, "backpack", true).localPosition = new Vector3(0f, 60f, -20f);
			makeChild(top, "m_suitMediumA_torso", true).localPosition = new Vector3(0f, 60f, 0f);
			hero.handR = makeChild(top, "handR", false).gameObject;
			hero.handR.transform.localPosition = new Vector3(15f, 45f, 10f);
			_heroes[inClass] = wire(t);
		}
		return _heroes[inClass];
	}

	/// <summary>
	/// Accepts any name: a name missing from _heroWeaponTable still gets a weapon, with only
	/// weaponName set and everything else as makeWeapon left it.
	/// </summary>
	public Transform getHeroWeaponByName(string inName)
	{
		if (!_heroWeapons.ContainsKey(inName))
		{
			Transform t = makeWeapon(inName, "GE_BaseWeapon");
			GE_BaseWeapon wpn = t.GetComponent<GE_BaseWeapon>();
			wpn.weaponName = inName;
			for (int i = 0; i < _heroWeaponTable.GetLength(0); i++)
			{
				if (inName == _heroWeaponTable[i, 0])
				{
					// Enum.Parse throws if the class column does not name an ENUM_weaponClass
					// member exactly.
					wpn.weaponClass = (ENUM_weaponClass)Enum.Parse(typeof(ENUM_weaponClass), _heroWeaponTable[i, 1]);
					wpn.dischargeSoundName = "shot_" + _heroWeaponTable[i, 1];
					// For "wpn_mgun_ak5000" this sets damage 9, range 375, 9 rounds a second, a
					// magazine of 36 and a reload time of 2.
					wpn.physicalDamage = float.Parse(_heroWeaponTable[i, 2]);
					wpn.range = float.Parse(_heroWeaponTable[i, 3]);
					wpn.roundsPerSec = float.Parse(_heroWeaponTable[i, 4]);
					wpn.magSize = float.Parse(_heroWeaponTable[i, 5]);
					wpn.reloadTime = float.Parse(_heroWeaponTable[i, 6]);
				}
			}
			_heroWeapons[inName] = t;
		}
		return _heroWeapons[inName];
	}

	/// <summary>
	/// The armour class comes from the text before "Armour": for "reconArmour_specOps", IndexOf
	/// gives 5 and the prefix "recon" is parsed. A name starting with "Armour" (index 0) or without
	/// it (-1) gets no class, and a prefix that is not an ENUM_armourClass member makes Enum.Parse
	/// throw.
	/// </summary>
	public Transform getHeroArmourByName(string inName)
	{
		if (!_heroArmour.ContainsKey(inName))
		{
			Transform t = makePrefab(inName, "GE_BaseArmour");
			GE_BaseArmour armour = t.GetComponent<GE_BaseArmour>();
			armour.armourName = inName;
			int split = inName.IndexOf("Armour");
			if (split > 0)
			{
				armour.armourClass = (ENUM_armourClass)Enum.Parse(typeof(ENUM_armourClass), inName.Substring(0, split));
			}
			// shop prices an inspector would hold: the default suit is free, the better one costs coins and gems
			armour.coinCostOverride = inName.EndsWith("_default") ? 0 : ARMOUR_COIN_COST;
			armour.gemCostOverride = inName.EndsWith("_default") ? 0 : ARMOUR_GEM_COST;
			for (int i = 0; i < _armourTable.GetLength(0); i++)
			{
				if (inName == _armourTable[i, 0])
				{
					// Parsed with the invariant culture, so "0.85" reads as 0.85 whatever the
					// machine's locale.
					armour.physicalMultiplier = float.Parse(_armourTable[i, 1], System.Globalization.CultureInfo.InvariantCulture);
					armour.energyMultiplier = float.Parse(_armourTable[i, 2], System.Globalization.CultureInfo.InvariantCulture);
					armour.fireMultiplier = float.Parse(_armourTable[i, 3], System.Globalization.CultureInfo.InvariantCulture);
					armour.healthBonus = float.Parse(_armourTable[i, 4], System.Globalization.CultureInfo.InvariantCulture);
					armour.armourDescription = _armourTable[i, 5];
				}
			}
			// Runs after the table values are set, so armourDescription keeps its text; for names
			// not in the table, null strings such as the description become empty.
			wireInspectorFields(armour);
			_heroArmour[inName] = t;
		}
		return _heroArmour[inName];
	}

	/// <summary>
	/// Returns null when the map file yields no items, without caching, so a later call loads it
	/// again. A level is cached only once it has been fully built.
	/// </summary>
	public Transform getLevelByName(string inName)
	{
		if (_levels.ContainsKey(inName))
		{
			return _levels[inName];
		}

		List<GE_MapItem> items = new GE_MapLoader().loadMap("maps/" + inName);
		if (items.Count == 0)
		{
			return null;
		}

		Transform t = makePrefab(inName, "GE_LevelArrangement");
		GE_LevelArrangement lvl = t.GetComponent<GE_LevelArrangement>();
		// The containers are made before the item loop so each case can parent its object to them.
		lvl.solidCollidersContainer = makeChild(t, "solidColliders", false).gameObject;
		lvl.groundDecalsContainer = makeChild(t, "groundDecals", false).gameObject;
		lvl.namedPositionalNodesContainer = makeChild(t, "namedNodes", false).gameObject;
		lvl.towerPlacements = makeChild(t, "towerPlacements", false).gameObject;
		lvl.heroPlacements = makeChild(t, "heroPlacements", false).gameObject;
		lvl.wayPoints = makeChild(t, "wayPoints", false).gameObject;
		lvl.hqPLacement = makeChild(t, "hqPlacement", false).gameObject;
		lvl.negativeColliders = makeChild(t, "negativeColliders", false).gameObject;
		lvl.groundList = new List<MeshFilter>();
		lvl.wpBaseNodes = new List<GameObject>();
		Transform groundContainer = makeChild(t, "ground", false);

		// Links waypoints in file order, one chain per path ID. For items in groups "0", "0", "1":
		// wp0_0 becomes a base node, wp0_1 becomes its nextNode, and wp1_2 starts a new base node.
		// The suffix counts children across all paths.
		Dictionary<int, GE_EditorWayPoint> lastWayPoint = new Dictionary<int, GE_EditorWayPoint>();
		foreach (GE_MapItem item in items)
		{
			Transform obj = null;
			switch (item.objName)
			{
				case "level":
					// Sets GE_LevelArrangement fields by name from the map's text; obj stays null,
					// so this item is not positioned.
					foreach (KeyValuePair<string, string> p in item.properties) setFieldFromString(lvl, p.Key, p.Value);
					break;
				case "camera":
					obj = makeChild(t, "initialCameraTarget", false);
					lvl.initialCameraTarget = obj.gameObject;
					break;
				case "ground":
					// Named by count (ground0, ground1, and so on); withMesh is true, so the
					// MeshFilter added to the list always exists.
					obj = makeChild(groundContainer, "ground" + lvl.groundList.Count, true);
					lvl.groundList.Add(obj.GetComponent<MeshFilter>());
					break;
				case "tower":
					obj = makeChild(lvl.towerPlacements.transform, item.groupName, false);
					// Only placements with properties get a GE_TowerPlacement; the rest are bare
					// named points.
					if (item.properties.Count > 0)
					{
						GE_TowerPlacement tp = obj.gameObject.AddComponent<GE_TowerPlacement>();
						foreach (KeyValuePair<string, string> p in item.properties) setFieldFromString(tp, p.Key, p.Value);
					}
					break;
				case "hero":
					obj = makeChild(lvl.heroPlacements.transform, item.groupName, false);
					break;
				case "hq":
					// Every hq item moves the one hqPlacement container, so the last hq in the
					// file decides where it ends up.
					obj = lvl.hqPLacement.transform;
					break;
				case "waypoint":
					// The group name must be an integer path ID; int.Parse throws otherwise.
					int pathID = int.Parse(item.groupName);
					obj = makeChild(lvl.wayPoints.transform, "wp" + pathID + "_" + lvl.wayPoints.transform.childCount, false);
					GE_EditorWayPoint wp = obj.gameObject.AddComponent<GE_EditorWayPoint>();
					wp.pathID = pathID;
					if (lastWayPoint.ContainsKey(pathID))
					{
						lastWayPoint[pathID].nextNode = wp;
					}
					else
					{
						lvl.wpBaseNodes.Add(obj.gameObject);
					}
					lastWayPoint[pathID] = wp;
					break;
				case "node":
					obj = makeChild(lvl.namedPositionalNodesContainer.transform, item.groupName, false);
					break;
				case "scenery":
					obj = makeChild(lvl.solidCollidersContainer.transform, item.groupName, true);
					obj.gameObject.AddComponent<BoxCollider>();
					obj.gameObject.AddComponent<GE_BaseScenery>();
					obj.gameObject.layer = LayerMask.NameToLayer("solidColliders");
					break;
				case "decal":
					obj = makeChild(lvl.groundDecalsContainer.transform, item.groupName, true);
					break;
				default:
					// Unknown types are logged and skipped; obj stays null, so nothing is
					// positioned.
					Debug.LogError("OTTTDAssets > unknown map object type: " + item.objName + " in map " + inName);
					break;
			}

			if (obj != null)
			{
				// Map x,y become world x,z on the ground at height 0, r is degrees about the
				// vertical axis, and s scales uniformly, so s = 2 gives (2,2,2). An s of 0 leaves
				// the scale at 1.
				obj.position = new Vector3(item.x, 0f, item.y);
				obj.rotation = Quaternion.Euler(0f, item.r, 0f);
				if (item.s != 0f) obj.localScale = Vector3.one * item.s;
			}
		}

		_levels[inName] = t;
		return t;
	}

	//------------------------------------------------------------------------------------------------ prefab building
	Transform makePrefab(string inName, string inClass)
	{
		GameObject go = new GameObject(inName);
		go.transform.parent = _prefabRoot;
		// An empty class name gives a plain GameObject. When a named class cannot be found, the
		// error is logged and the object is returned without the component, so callers that need
		// it check GetComponent.
		if (inClass != string.Empty)
		{
			// Type.GetType with a bare type name searches only the calling assembly and the core
			// library.
			Type type = Type.GetType(inClass);
			if (type == null)
			{
				Debug.LogError("OTTTDAssets > missing class " + inClass + " for prefab " + inName);
			}
			else
			{
				go.AddComponent(type);
			}
		}
		return go.transform;
	}

	/// <summary>
	/// The local position is reset after parenting, so each child sits at its parent's origin until
	/// moved. With withMesh, the child gets the shared cube and base material.
	/// </summary>
	Transform makeChild(Transform inParent, string inName, bool withMesh)
	{
		GameObject go = new GameObject(inName);
		go.transform.parent = inParent;
		go.transform.localPosition = Vector3.zero;
		if (withMesh)
		{
			go.AddComponent<MeshFilter>().sharedMesh = _mesh;
			go.AddComponent<MeshRenderer>().sharedMaterial = _mat_base;
		}
		return go.transform;
	}

	/// <summary>
	/// The mesh sits on the root itself, unlike makeWeapon and makeUnit, which put it on a "mesh"
	/// child. Every component on the root is wired.
	/// </summary>
	Transform makeVisual(string inName, string inClass)
	{
		Transform t = makePrefab(inName, inClass);
		t.gameObject.AddComponent<MeshFilter>().sharedMesh = _mesh;
		t.gameObject.AddComponent<MeshRenderer>().sharedMaterial = _mat_base;
		return wire(t);
	}

	/// <summary>
	/// Names get a numeric suffix from 0, so a count of 3 gives "splatter_blood0" to
	/// "splatter_blood2".
	/// </summary>
	List<Transform> makeVisualList(string inName, string inClass, int inCount)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < inCount; i++)
		{
			list.Add(makeVisual(inName + i, inClass));
		}
		return list;
	}

	/// <summary>
	/// Only objects whose component derives from GE_BaseWeapon get a muzzle flash and wiring. The
	/// list is filled before wireInspectorFields, so it is not replaced by an empty one.
	/// </summary>
	Transform makeWeapon(string inName, string inClass)
	{
		Transform t = makePrefab(inName, inClass);
		makeChild(t, "mesh", true);
		GE_BaseWeapon wpn = t.GetComponent<GE_BaseWeapon>();
		if (wpn != null)
		{
			Transform muzzle = makeChild(t, "muzzleFlash", true);
			muzzle.localPosition = new Vector3(0f, 20f, 40f);
			wpn.muzzleFlashes = new List<GameObject>();
			wpn.muzzleFlashes.Add(muzzle.gameObject);
			wireInspectorFields(wpn);
		}
		return t;
	}

	/// <summary>
	/// Returns after only the mesh child when the class is not a GE_BaseUnit. Callers wire the
	/// result themselves, after setting any fields of their own.
	/// </summary>
	Transform makeUnit(string inName, string inClass, string inSelectionLayer, Transform inWeapon)
	{
		Transform t = makePrefab(inName, inClass);
		makeChild(t, "mesh", true);
		GE_BaseUnit unit = t.GetComponent<GE_BaseUnit>();
		if (unit == null)
		{
			return t;
		}

		Transform hitBox = makeChild(t, "hitBox", false);
		hitBox.localPosition = new Vector3(0f, 50f, 0f);
		// A default BoxCollider is one unit wide, so this scale makes a 100-unit cube centred at
		// height 50, spanning 0 to 100 above the unit's origin.
		hitBox.localScale = new Vector3(100f, 100f, 100f);
		// Enemies pass "enemySelection"; towers, heroes and vehicles pass "unitSelection".
		hitBox.gameObject.layer = LayerMask.NameToLayer(inSelectionLayer);
		unit.hitBox = hitBox.gameObject.AddComponent<BoxCollider>();

		unit.hitLoc = makeChild(t, "hitLoc", false).gameObject;
		unit.hitLoc.transform.localPosition = new Vector3(0f, 50f, 0f);
		unit.weaponParent = makeChild(t, "weaponParent", false).gameObject;
		unit.weaponParent.transform.localPosition = new Vector3(0f, 40f, 0f);
		unit.weaponPrefab = inWeapon;
		return t;
	}

	/// <summary>
	/// Wires only the components on the root object, not those on its children.
	/// </summary>
	Transform wire(Transform inPrefab)
	{
		foreach (MonoBehaviour mb in inPrefab.GetComponents<MonoBehaviour>())
		{
			wireInspectorFields(mb);
		}
		return inPrefab;
	}

	Transform getEmptyHands()
	{
		if (_emptyHands == null)
		{
			_emptyHands = makeWeapon("wpn_emptyHanded", "GE_Weapon_EmptyHanded");
			GE_BaseWeapon wpn = _emptyHands.GetComponent<GE_BaseWeapon>();
			// Set after makeWeapon has wired it; the flag marks this prefab alone.
			if (wpn != null) wpn.isEmptyHands = true;
		}
		return _emptyHands;
	}

	void buildPrefabs()
	{
		GameObject root = new GameObject("prefabs");
		root.transform.parent = transform;
		// The root is inactive, so the templates under it stay inactive in the hierarchy and their
		// Awake and Update do not run.
		root.SetActive(false);
		_prefabRoot = root.transform;

		_mesh = new Mesh();
		_mesh.name = "placeholderCube";
		// Eight corners of a unit cube whose base is at height 0 and top at height 1, so the pivot
		// sits on the ground and a Y scale equals the height. The 36 indices make 12 triangles,
		// two per face; no normals or UVs are assigned.
		_mesh.vertices = new Vector3[] {
			new Vector3(-0.5f, 0f, -0.5f), new Vector3(0.5f, 0f, -0.5f), new Vector3(0.5f, 0f, 0.5f), new Vector3(-0.5f, 0f, 0.5f),
			new Vector3(-0.5f, 1f, -0.5f), new Vector3(0.5f, 1f, -0.5f), new Vector3(0.5f, 1f, 0.5f), new Vector3(-0.5f, 1f, 0.5f) };
		_mesh.triangles = new int[] { 4, 5, 6, 4, 6, 7, 0, 2, 1, 0, 3, 2, 0, 1, 5, 0, 5, 4, 2, 3, 7, 2, 7, 6, 1, 2, 6, 1, 6, 5, 3, 0, 4, 3, 4, 7 };
		_mesh.RecalculateBounds();

		// towers and hq
		tower_installPoint = makeUnit("tower_installPoint", "GE_BaseTower", "unitSelection", null);
		GE_BaseTower tower = tower_installPoint.GetComponent<GE_BaseTower>();
		tower.markerObj = makeChild(tower_installPoint, "uiTowerPlacementMarker", true).gameObject;
		tower.baseObj = makeChild(tower_installPoint, "base", true).gameObject;
		tower.turretloc = makeChild(tower_installPoint, "turretLoc", false).gameObject;
		tower.turretloc.transform.localPosition = new Vector3(0f, 60f, 0f);
		tower.canMove = false;
		wire(tower_installPoint);

		herocorp_hq = wire(makeUnit("herocorp_hq", "GE_HeroCorpHQ", "unitSelection", null));
		// healthBase is a float, which wiring never touches, so it can be set after wire.
		herocorp_hq.GetComponent<GE_HeroCorpHQ>().healthBase = HQ_HEALTH;
		delayedTowerDeployment = makeVisual("delayedTowerDeployment", "GE_DelayedDeployment");

		// projectiles and forces
		projectile_LRM = makeVisual("projectile_LRM", "GE_LongRangeMissile");
		projectile_landMine = makeVisual("projectile_landMine", "GE_LandMine");
		projectile_fireMine = makeVisual("projectile_fireMine", "GE_LandMine");
		projectile_fireBomb = makeVisual("projectile_fireBomb", "GE_MortarShell");
		projectile_electroBomb = makeVisual("projectile_electroBomb", "GE_MortarShell");
		projectile_impactBomb = makeVisual("projectile_impactBomb", "GE_MortarShell");
		_grenade = makeVisual("projectile_grenade", "GE_Grenade");
		dynForce_fluxShockwave = makeVisual("dynForce_fluxShockwave", "GE_DynamicForce_BlastWave");
		dynForce_disruptionField = makeVisual("dynForce_disruptionField", "GE_DynamicForce_ConstantField");
		dynForce_quantumField = makeVisual("dynForce_quantumField", "GE_DynamicForce_ConstantField");
		dynForce_cloakingField = makeVisual("dynForce_cloakingField", "GE_DynamicForce_ConstantField");
		dynForce_satCannon = makeVisual("dynForce_satCannon", "GE_DynamicForce_SatCannon");

		// herocorp vehicles
		herocorp_chopper = wire(makeUnit("herocorp_chopper", "GE_HCChopper", "unitSelection", getTowerTransformByLookup("gatling1")));
		setPrefabField(herocorp_chopper, "missilePrefab", projectile_LRM);
		herocorp_tank = wire(makeUnit("herocorp_tank", "GE_BaseHCIVehicle", "unitSelection", getTowerTransformByLookup("blamwitzer1")));
		herocorp_defenderMine = wire(makeUnit("herocorp_defenderMine", "GE_DefenderMine", "unitSelection", getEmptyHands()));
		herocorp_velocadrones = new List<Transform>();
		for (int i = 1; i <= 3; i++)
		{
			herocorp_velocadrones.Add(wire(makeUnit("herocorp_velocadrone" + i, "GE_Velocadrone", "unitSelection", getTowerTransformByLookup("gatling" + i))));
		}
		misc_scientistTentacle = wire(makeUnit("misc_scientistTentacle", "GE_ScientistTentacle", "unitSelection", getEmptyHands()));
		// Built through the same cache as getHeroTransformByName, so later lookups of these
		// classes return these prefabs.
		hero_scientist = getHeroTransformByName("scientist");
		hero_rocketeer = getHeroTransformByName("rocketeer");
		TEMP_hc_hero_engineerBackpack = makeVisual("hc_hero_engineerBackpack", string.Empty);

		// fx
		fx_particleExplosionFire = makeVisual("fx_particleExplosionFire", "GE_FX_ExplosionParticle");
		fx_particleExplosionImpact = makeVisual("fx_particleExplosionImpact", "GE_FX_ExplosionParticle");
		fx_particleExplosionElectro = makeVisual("fx_particleExplosionElectro", "GE_FX_ExplosionParticle");
		fx_particleExplosionHorror = makeVisual("fx_particleExplosionHorror", "GE_FX_ExplosionParticle");
		fx_explosionHemisphere = makeVisual("fx_explosionHemisphere", "GE_FX_ExplosionHemisphere");
		fx_explosionFullSphere = makeVisual("fx_explosionFullSphere", "GE_FX_ExplosionHemisphere");
		fx_brightEnergyLine = makeVisual("fx_brightEnergyLine", "GE_FX_EnergyDischargeLine");
		fx_basicShield = makeVisual("fx_basicShield", "GE_FX_BasicShield");
		fx_lootCollect = makeVisual("fx_lootCollect", "GE_FX_GenericTimedAutoDestruct");
		fx_groundSmokeSplash = makeVisual("fx_groundSmokeSplash", "GE_FX_GenericTimedAutoDestruct");
		fx_fluxReverser = makeVisual("fx_fluxReverser", "GE_FX_FluxReverser");
		// Three variants in each list.
		shrap_horror_meaty = makeVisualList("shrap_horror_meaty", "GE_ExplodedShrap", 3);
		shrap_steamCrust_pinata = makeVisualList("shrap_steamCrust_pinata", "GE_ExplodedShrap", 3);
		shrap_steamCrust_fish = makeVisualList("shrap_steamCrust_fish", "GE_ExplodedShrap", 3);
		shrap_steamCrust_crustacean = makeVisualList("shrap_steamCrust_crustacean", "GE_ExplodedShrap", 3);
		shrap_mechanical = makeVisualList("shrap_mechanical", "GE_ExplodedShrap", 3);
		splatter_blood = makeVisualList("splatter_blood", "GE_DynamicGroundRenderable", 3);
		smallShadow = makeVisual("smallShadow", string.Empty);

		// map pieces
		ground_steamcrust = makeVisual("ground_steamcrust", "MGBaseObject");
		ground_horror = makeVisual("ground_horror", "MGBaseObject");
		ground_robo = makeVisual("ground_robo", "MGBaseObject");
		gameIntro = makeVisual("gameIntro", "MGBaseObject");
		blackPlane = makeVisual("blackPlane", "MGBaseObject");

		// hud
		ui_rangeDisplay = makeVisual("ui_rangeDisplay", "MGBaseObject");
		ui_selectionRing = makeVisual("ui_selectionRing", "UIO_SelectionRing");
		ui_selectionRingUnit = makeVisual("ui_selectionRingUnit", "MGBaseObject");
		ui_heroPortrait = makeVisual("ui_heroPortrait", "UIO_HeroCard");
		foreach (Transform c in ui_heroPortrait.GetComponentsInChildren<Transform>(true)) c.gameObject.layer = LayerMask.NameToLayer("UI"); // the UI camera's layer: the portrait drag ray-casts it
		ui_unitDisplayPanel = makeVisual("ui_unitDisplayPanel", "UIO_UnitDisplayPanel");
		ui_wpndmgPie = makeVisual("ui_wpndmgPie", "UIO_WPNDMGPie");
		ui_verticalPercentageBar = makeVisual("ui_verticalPercentageBar", "MGVerticalPercentageBar");
		ui_groundTipMarker = makeVisual("ui_groundTipMarker", "UIO_GroundTipMarker");
		mapHUD_labeledMarker = makeVisual("mapHUD_labeledMarker", "UIO_HUDMapMarker");
		mapHUD_incomingDeployment = makeVisual("mapHUD_incomingDeployment", "UIO_IncomingDeploymentMarker");
		mapHUD_groundTargetWarningBlip = makeVisual("mapHUD_groundTargetWarningBlip", "GE_groundTargetWarningBlip");
		mapHUD_enemySeekerMarker = makeVisual("mapHUD_enemySeekerMarker", "MGBaseObject");
		mapHUD_destinationLocator = makeVisual("mapHUD_destinationLocator", "GE_MovementLocatorNode");
	}

	/// <summary>
	/// For crab this gives weapon "wpn_crab" with damage 240 and range 200, and a unit with health
	/// 120 and kill money 12. Display name, health, kill money and description are set only when
	/// the class derives from GE_BaseEnemy.
	/// </summary>
	void buildEnemies()
	{
		enemyPrefabs = new Dictionary<string, Transform>();
		enemyList_steamCrust = new List<Transform>();
		enemyList_horror = new List<Transform>();

		for (int i = 0; i < _enemyTable.GetLength(0); i++)
		{
			Transform wpn = makeWeapon("wpn_" + _enemyTable[i, 0], "GE_BaseWeapon");
			GE_BaseWeapon ew = wpn.GetComponent<GE_BaseWeapon>();
			ew.physicalDamage = float.Parse(_enemyTable[i, 6]);
			ew.range = float.Parse(_enemyTable[i, 7]);
			Transform t = makeUnit(_enemyTable[i, 0], _enemyTable[i, 1], "enemySelection", wpn);
			GE_BaseEnemy enemy = t.GetComponent<GE_BaseEnemy>();
			if (enemy != null)
			{
				enemy.UnitName = _enemyTable[i, 2];
				enemy.healthBase = float.Parse(_enemyTable[i, 4]);
				enemy.killMoney = int.Parse(_enemyTable[i, 5]);
				enemy.unitInfo = _enemyTable[i, 8];
			}
			// Sets the grenade on any component of the enemy with a public projectilePrefab field;
			// components without that field are left alone.
			setPrefabField(t, "projectilePrefab", _grenade);
			// Dictionary.Add throws on a repeated key, so every value in the first column of
			// _enemyTable must be unique.
			enemyPrefabs.Add(_enemyTable[i, 0], wire(t));
			if (_enemyTable[i, 3] == "steamCrust") enemyList_steamCrust.Add(t);
			else enemyList_horror.Add(t);
		}
	}

	// inspector references: sub-objects become child objects, lists and strings start empty
	void wireInspectorFields(MonoBehaviour inComp)
	{
		// Walks from the component's own type up the base chain, stopping before MGBaseObject or
		// MonoBehaviour; DeclaredOnly means each field is seen once, at the class that declares
		// it.
		for (Type type = inComp.GetType(); type != null && type != typeof(MGBaseObject) && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Follows the inspector rule: public fields, or non-public fields marked
				// [SerializeField].
				if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
				// Skips readonly fields, fields marked [NonSerialized] and fields marked
				// [HideInInspector].
				if (f.IsInitOnly || f.IsNotSerialized || f.GetCustomAttributes(typeof(HideInInspector), true).Length > 0) continue;
				// Skips customShadow, names starting with wpnRotation, and any name containing
				// "prefab" in any case, such as weaponPrefab or missilePrefab, which callers
				// assign themselves.
				if (f.Name == "customShadow" || f.Name.StartsWith("wpnRotation") || f.Name.ToLower().Contains("prefab")) continue;
				// Only null fields are filled, so anything set before wiring survives. Value-type
				// fields box to non-null and are always skipped, so numbers and vectors are never
				// touched.
				if (f.GetValue(inComp) != null) continue;

				Type ft = f.FieldType;
				if (ft == typeof(GameObject))
				{
					// GameObject and Transform fields get a new mesh child named after the field.
					f.SetValue(inComp, makeChild(inComp.transform, f.Name, true).gameObject);
				}
				else if (ft == typeof(Transform))
				{
					f.SetValue(inComp, makeChild(inComp.transform, f.Name, true));
				}
				else if (ft == typeof(Material))
				{
					f.SetValue(inComp, _mat_base);
				}
				else if (ft == typeof(string))
				{
					f.SetValue(inComp, string.Empty);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					// An empty List<T> from its parameterless constructor; arrays below get length
					// 0.
					f.SetValue(inComp, Activator.CreateInstance(ft));
				}
				else if (ft.IsArray)
				{
					f.SetValue(inComp, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsClass && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					f.SetValue(inComp, Activator.CreateInstance(ft));
				}
				else if (typeof(Component).IsAssignableFrom(ft) && ft.Namespace == "UnityEngine")
				{
					Type ct = (ft == typeof(Renderer)) ? typeof(MeshRenderer) : ft;
					if (ct.IsAbstract) continue;
					GameObject go = makeChild(inComp.transform, f.Name, ct == typeof(MeshRenderer) || ct == typeof(MeshFilter)).gameObject;
					f.SetValue(inComp, go.GetComponent(ct) != null ? go.GetComponent(ct) : go.AddComponent(ct));
				}
				else if (ft.IsClass && ft.Namespace == null && Attribute.IsDefined(ft, typeof(SerializableAttribute)) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					f.SetValue(inComp, Activator.CreateInstance(ft));
				}
			}
		}
	}

	/// <summary>
	/// Sets the field on every component of the root that has a public instance field with that
	/// exact name; components without it are skipped silently. A value of the wrong type makes
	/// FieldInfo.SetValue throw.
	/// </summary>
	void setPrefabField(Transform inPrefab, string inField, object inValue)
	{
		foreach (MonoBehaviour mb in inPrefab.GetComponents<MonoBehaviour>())
		{
			FieldInfo f = mb.GetType().GetField(inField, BindingFlags.Instance | BindingFlags.Public);
			if (f != null) f.SetValue(mb, inValue);
		}
	}

	/// <summary>
	/// A missing field is logged and skipped. Enums are parsed by member name and strings are
	/// stored as they are; any other type goes through Convert.ChangeType with the invariant
	/// culture, so "12.5" gives 12.5f for a float and "true" gives true for a bool, while types
	/// such as Vector3 cannot be converted this way.
	/// </summary>
	void setFieldFromString(object inObj, string inField, string inVal)
	{
		FieldInfo f = inObj.GetType().GetField(inField, BindingFlags.Instance | BindingFlags.Public);
		if (f == null)
		{
			Debug.LogError("OTTTDAssets > " + inObj.GetType().Name + " has no field " + inField);
			return;
		}
		if (f.FieldType.IsEnum) f.SetValue(inObj, Enum.Parse(f.FieldType, inVal));
		else if (f.FieldType == typeof(string)) f.SetValue(inObj, inVal);
		else f.SetValue(inObj, Convert.ChangeType(inVal, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
	}
}
