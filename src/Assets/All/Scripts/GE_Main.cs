using System;
using System.Collections.Generic;
using System.Text;
using Holoville.HOTween;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine;

using System.Collections;

public class GE_Main : MonoBehaviour
{
    public enum ENUM_SaveSlot
    {
		A,
		B,
		C
    }


    private enum gameState
    {
        menu,
        mission_running,
        mission_paused,
        mission_pass,
        mission_fail
    }

    private static GE_Main _instance;

    private DateTime _unfocusTime;
    
    private bool _hasDebugConsole;

    // 'inspector' variables ////////////////////////////////////////////////////////////////////////////
    public bool autoStart; // skips beginning instructions
	public string iapBackScreen = "mainMenu";
    public bool overrideFirstUIScreen;
    public ENUM_SaveSlot autoStartSaveSlot; // save slot to load when AutoStarting
    public string autoStartMap = string.Empty; // supress main menu screen and go straight to mission
    public string uiScreenStart = string.Empty;
    public bool heroAI;
    ///////////////////////////////////////////////////////////////////////////////////////////////////////

    // current stuff (can change)   //////////////////////////////////////////////////////////////////////
    // map + mission
    private gameState _currentState;
    public GE_GameMap gameMap;
    private string _currentMap = string.Empty;
    private string _currentMission = string.Empty;
    private int _currentLevelNum;
    public GE_GameConst.worldID selectedWorld;
    private int _currentWorldNum = 1;

    // db assets
    public OTTTDAssets assets;

    // gui system
    public UI_MenuSystem menuSystem;

    public string selectedLevel = string.Empty;
    public string selectedMode = string.Empty;

    // timescale
    public float baseTimeScale = 1f;
    public float pauseTimeScaleMultiplyer = 1;   // may have to scale up this to one (or any val > 0) in some situations? When testing might be useful to turn it off
    public float engineTimeScaleMultiplier = 1;
	public float debugTimeScaleMultiplier = 1;
    
	private static bool androidBackIsDown;
    private static bool _loaded;

	public Transform debugConsole;

	private int _lastDayOfYearPlayed;
	private int _daysPlayed;
	private int _daysPlayedInRow;

    // time between interstitial ads
    public static float adsShowInterstitialEverySec = 60f; 

    static public performanceSetting currentPerformanceSetting = performanceSetting.extreme;

    public enum performanceSetting
    {
        low,
        medium,
        high,
        extreme
    }

    static public gibsSetting currentGibSetting { get; protected set; }

    public enum gibsSetting
    {
        off,
        low,
        medium,
        high
    }

    static public bool Loaded { get { return _loaded; } }
	
	public bool endlessMode {get; private set;}
	public void SetEndless( bool endless )
	{
		endlessMode = endless;
	}

    static public void SetGibsAmount(int val) 
    {
        currentGibSetting = (gibsSetting)val;
        GE_GameData.setGibAmount(val);        
    }

    // Use this for initialization
    void Start() {   
        GE_Main._instance = this;            

        GE_Main._loaded = false;

        MGDeviceData.init();

        assets.initialInit();

        menuSystem.init();
        menuSystem.openUIScreen("preGameLoading", string.Empty);
    }

    // destroyed -> dbData // destroyed -> scripts
    public IEnumerator LoadData()
    {
        int progress = 0;

        MGLog.Log("Beginning loading");

        // CALVAVEX ADS, TRACKING AND IAPS
        // OTTDD settings
        CALVAVEX_BugTracking.Initialize("YOUR_BUGTRACKING_APP_ID", GE_GameData.game_version.ToString());
        CALVAVEX_Tracking.Initialize("YOUR_ANALYTICS_TRACKING_ID", "OTTTD", GE_GameData.game_version.ToString(), "Testing");
        AdMob.init("ca-app-pub-8731275112481361/6701631238", "ca-app-pub-8731275112481361/1986414839"); 

        string platformName = "Desktop";
#if UNITY_STANDALONE
        platformName = "Desktop";
#elif UNITY_IPHONE
            platformName = "iOS";
#elif UNITY_ANDROID
            platformName = "GOOGLE";
#endif
        CALVAVEX_Tracking.SetDimension(1, platformName);

        string OSName = "Unkown";
#if UNITY_STANDALONE_OSX
            OSName = "Mac OSX";
#elif UNITY_STANDALONE_WIN
            OSName = "Windows";
#elif UNITY_IPHONE
            OSName = "iOS";
#elif UNITY_ANDROID
            OSName = "Android";
#elif UNITY_WSA_8_0
            OSName = "Windows Store 8.0";
#elif UNITY_WSA_8_1
            OSName = "Windows Store 8.1";
#elif UNITY_WSA_10_0
            OSName = "Windows Store 10.0";
#endif
        CALVAVEX_Tracking.SetDimension(3, OSName);
        CALVAVEX_BugTracking.SetCustomData("platform osName " + OSName);
        CALVAVEX_BugTracking.SetCustomData("platform version " + GE_GameData.game_version.ToString());

        string OSVersion = SystemInfo.operatingSystem;
        CALVAVEX_Tracking.SetDimension(4, OSVersion);

        string DeviceInfo = SystemInfo.deviceModel.ToString();
        CALVAVEX_Tracking.SetDimension(5, DeviceInfo);
        string DeviceModelName = SystemInfo.deviceModel.ToString();
        CALVAVEX_Tracking.SetDimension(6, DeviceModelName);

        progress = 2; yield return progress;
        Screen.sleepTimeout = -1;
        CALVAVEX_Etc.Initialize("YOUR_APP_STORE_ID"); //appId for OTTTD
        CALVAVEX_Iap.Initialize(new string[] 
            {     /*iap_id_coins_0* (first coin/gem assign pattern of iap ids matter - don't change) */ 
               "iap_id_coins_0", "iap_id_coins_1", "iap_id_coins_2", "iap_id_coins_3", "iap_id_coins_4", 
               "iap_id_gems_0", "iap_id_gems_1", "iap_id_gems_2",  "iap_id_gems_3",  "iap_id_gems_4", 
               "iap_id_coins_and_gems_0", "iap_id_coins_and_gems_1", "iap_id_coins_and_gems_2", "iap_id_coins_and_gems_3", "iap_id_coins_and_gems_4", "iap_id_coins_and_gems_5", 
               "iap_id_premium_unlock"
            }, 
          "YOUR_STORE_LICENSE_PUBLIC_KEY");
        CALVAVEX_Iap.RestoreRegister("iap_id_premiumUnlock", delegate {
                CALVAVEX_Tracking.Event("iAP", "Click", "Restore Purchases", -1);
                MGLocalStorage.setGlobalFloat("premiumUnlock", 1);
                });
        CALVAVEX_Ads.InitializeChartboost("YOUR_CHARTBOOST_APP_ID_1", "YOUR_CHARTBOOST_APP_SIGNATURE_1", "YOUR_CHARTBOOST_APP_ID_2", "YOUR_CHARTBOOST_APP_SIGNATURE_2");
        progress = 5; yield return progress;

        Holoville.HOTween.HOTween.Init (true); //autoKil =  true   ----  because GE_1UP kept getting left over 
        // CALVAVEX END

        // knobs
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        bool useDebugConsole = false;
        if (useDebugConsole)
        {
            makeDebugConsole();
        }

        currentGibSetting = (gibsSetting)GE_GameData.getGibAmount();

        progress = 10; yield return progress;

        if (Application.platform == RuntimePlatform.Android)
        {
        }

        switch (currentPerformanceSetting)
        {
            case performanceSetting.medium:
                break;
            case performanceSetting.low:
                break;
        }

        progress = 15; yield return progress;
        CALVAVEX_ScoresAndAchievements.Initialize();

        progress = 20; yield return progress;

        IEnumerator assetsLoading = assets.init();
        StartCoroutine(assetsLoading);
        do
        {
            progress = 30 + (int)(40 * (int)assetsLoading.Current * 0.01f);
            yield return progress;
        }
        while ((int)assetsLoading.Current < 100);
      
        IEnumerator gameDataLoading = GE_GameData.init();
        StartCoroutine(gameDataLoading);
        do
        {
            progress = 70 + (int)(20 * (int)gameDataLoading.Current * 0.01f);
            yield return progress;
        }
        while ((int)gameDataLoading.Current < 100);

        gameMap.init();
		
	// CALVAVEX TRACKING 
        CALVAVEX_Cloud.Initialize( );

        progress = 95; yield return progress;

        MGSoundManager.instance.setMusic("music_menu", true);

        Debug.Log("IS GAME BOUGHT !?! " + GE_GameData.game_is_purchased );

        AchievementManager.InitAchievements();
        CheckDaysOfPlay();

        MGLog.Log("Loading complete");

        _loaded = true;

        progress = 100; yield return progress;
    }

    #region DEBUG CONSOLE ---------------------------------------------- DON'T DELETE 

    public void makeDebugConsole()
    {
        if (_hasDebugConsole)
        {
            return;
        }
        _hasDebugConsole = true;

        Transform dc = (Transform)Instantiate(debugConsole);
        if (dc)
        {

        }

        ConsoleCommandsRepository ccr = ConsoleCommandsRepository.Instance;

        ccr.RegisterCommand("s", handConsoleCommand_skipWave);
        ccr.RegisterCommand("heapscash", handConsoleCommand_heapsCash);
        ccr.RegisterCommand("ts", handConsoleCommand_timeScale);
        ccr.RegisterCommand("p", handConsoleCommand_pause);
        ccr.RegisterCommand("trainall", handConsoleCommand_trainAll);
        ccr.RegisterCommand("techlevel", handConsoleCommand_techlevel);
        ccr.RegisterCommand("killenemies", handConsoleCommand_killenemies);
        ccr.RegisterCommand("memorydelete", handConsoleCommand_memoryDelete);
        ccr.RegisterCommand("memorydumb", handConsoleCommand_memoryList);
        ccr.RegisterCommand("memoryjunk", handConsoleCommand_memoryJunk);
        ccr.RegisterCommand("memoryfuzzy", handConsoleCommand_memoryDeleteRandomKeys);
        ccr.RegisterCommand("kill", handConsoleCommand_kill);
        ccr.RegisterCommand("givecoins", handConsoleCommand_givecoins);
        ccr.RegisterCommand("givegems", handConsoleCommand_givegems);
        ccr.RegisterCommand("resethero", handConsoleCommand_resethero);
        ccr.RegisterCommand("givexp", handConsoleCommand_givexp);
        ccr.RegisterCommand("hellabadass", handConsoleCommand_hellabadass);
        ccr.RegisterCommand("allteam", handConsoleCommand_allteam);
        ccr.RegisterCommand("unlocktemp", handConsoleCommand_unlocktemp);
        ccr.RegisterCommand("passalllevels", handConsoleCommand_passalllevels);
        ccr.RegisterCommand("unlocklevels", handConsoleCommand_unlocklevels);
        ccr.RegisterCommand("loselevel", handConsoleCommand_loselevel);
        ccr.RegisterCommand("rb", handConsoleCommand_randomBulletin);
        ccr.RegisterCommand("rn", handConsoleCommand_randomNews);
        ccr.RegisterCommand("rp", handConsoleCommand_randomPropaganda);
        ccr.RegisterCommand("rd", handConsoleCommand_randomHeroDead);
        ccr.RegisterCommand("killhero", handConsoleCommand_killhero);
        ccr.RegisterCommand("revivehero", handConsoleCommand_revivehero);
        ccr.RegisterCommand("resetweaponnotice", handConsoleCommand_resetWeaponNotice);
        ccr.RegisterCommand("resetarmournotice", handConsoleCommand_resetArmourNotice);
        ccr.RegisterCommand("resetskillnotice", handConsoleCommand_resetSkillNotice);
        ccr.RegisterCommand("resetfreerevives", handConsoleCommand_resetFreeRevive);
        ccr.RegisterCommand("resetachievements", handConsoleCommand_resetAchievements);
        ccr.RegisterCommand("premium", handConsoleCommand_premium);
        ccr.RegisterCommand("nopremium", handConsoleCommand_noPremium);
        ccr.RegisterCommand("renderinfo", handConsoleCommand_renderinfo);
        ccr.RegisterCommand("bighead", handConsoleCommand_bigHead);
        ccr.RegisterCommand("unlockencyclopedia", handConsoleCommand_unlockEncyclopedia);
        ccr.RegisterCommand("okteam", handConsoleCommand_okteam);
        ccr.RegisterCommand("superteam", handConsoleCommand_superteam); 
        ccr.RegisterCommand("ultrateam", handConsoleCommand_ultrateam); 
    }

    public string handConsoleCommand_skipWave(params string[] args)
    {
        if (GE_SubSys_MissionManager.instance != null)
          GE_SubSys_MissionManager.instance.waveSkip();
        
        return string.Empty;
    }

    public string handConsoleCommand_heapsCash(params string[] args)
    {
        if (GE_GameMap.instance != null)
        {
            GE_GameMap.instance.giveBuildMoney(100000);
        }
        return string.Empty;
    }

    public string handConsoleCommand_timeScale(params string[] args)
    {
        if (args.Length > 0)
        {
            debugTimeScaleMultiplier = float.Parse(args[0]);
        }
        return string.Empty;
    }

    public string handConsoleCommand_pause(params string[] args)
    {
        if (!isPaused())
        {
            pauseGame();
        }
        else
        {
            resumeGame();
        }
        return string.Empty;
    }

    public string handConsoleCommand_trainAll(params string[] args)
    {
        if (UI_Screen_ManageTeam.instance != null)
        {
            UI_Screen_ManageTeam.instance.trainAllSkills();
        }
        return string.Empty;
    }

    public string handConsoleCommand_techlevel(params string[] args)
    {
        if (args.Length > 0)
        {
            GE_GameData.setTechLevel(int.Parse(args[0]), false);
        }
        return string.Empty;
    }

    public string handConsoleCommand_killenemies(params string[] args)
    {       
        if (GE_SubSys_UnitManager.instance != null)
        {
           GE_SubSys_UnitManager.instance.killEnemies();
        }
        return string.Empty;
    }

    public string handConsoleCommand_memoryDelete(params string[] args)
    {       
        MGLocalStorage.deleteAll();
        return string.Empty;
    }

    public string handConsoleCommand_memoryList(params string[] args)
    {
        Debug.Log("Read out memory key pairs");
        string outlog = string.Empty;

        string[] AryAllKeys = MGLocalStorage.GetAllKeys();
       
        List<string> tempCleanKeys = new List<string>();
        for(int i = 0; i < AryAllKeys.Length; i++)
        {
            if(!tempCleanKeys.Contains(AryAllKeys[i])) tempCleanKeys.Add(AryAllKeys[i]);
        }
        tempCleanKeys.Sort();

        AryAllKeys = tempCleanKeys.ToArray();
        string[] AryAllTypes = new string[AryAllKeys.Length];

        for (int i = 0; i < AryAllKeys.Length; i++)
        {            
            AryAllTypes[i] = MGLocalStorage.FindLocalType(AryAllKeys[i]).ToString();
			outlog += AryAllTypes[i] +"\t\t"+ AryAllKeys[i] + "\n";		
        }

        Debug.Log(outlog);
        return string.Empty;
    }
    
    public string handConsoleCommand_memoryJunk(params string[] args)
    {
        Debug.Log("Fill memory with Junk");
        string[] AryAllKeys = MGLocalStorage.GetAllKeys();
        List<string> tempCleanKeys = new List<string>();
        for (int i = 0; i < AryAllKeys.Length; i++)
        {
            if (!tempCleanKeys.Contains(AryAllKeys[i])) tempCleanKeys.Add(AryAllKeys[i]);
        }
        tempCleanKeys.Sort();

        AryAllKeys = tempCleanKeys.ToArray();

        for (int i = 0; i < AryAllKeys.Length; i++)
        {
            MGLocalStorage.eTypeData type = MGLocalStorage.FindLocalType(AryAllKeys[i]);           

            if (type == MGLocalStorage.eTypeData.Bool) continue;
            else if (type == MGLocalStorage.eTypeData.Float) PlayerPrefs.SetFloat(AryAllKeys[i], UnityEngine.Random.value * 999999.0f - 555555.0f);
            else if (type == MGLocalStorage.eTypeData.Int) PlayerPrefs.SetInt(AryAllKeys[i], Mathf.RoundToInt(UnityEngine.Random.value * 999999.0f - 555555.0f));
            else if (type == MGLocalStorage.eTypeData.String) PlayerPrefs.SetString(AryAllKeys[i], Mathf.RoundToInt(UnityEngine.Random.value * 999999.0f - 555555.0f).ToString());
            
        }

        Debug.Log("Done Writing random Junk");
        return string.Empty;
    }

    public string handConsoleCommand_memoryDeleteRandomKeys(params string[] args)
    {
        for (int i = 0; i < 3; i++)
        {           
            string[] AryAllKeys = PlayerPrefs.GetString(i + "slotEntryKeys").Split(',');
            Debug.Log("Keys: " + string.Join(", ", AryAllKeys));

            List<string> tempCutKeys = new List<string>();
            for (int j = 0; j < AryAllKeys.Length; j++)
            {
                int rnd = UnityEngine.Random.Range(0, 3);
                if (rnd != 0)
                {  
                    tempCutKeys.Add(AryAllKeys[j]);
                    continue;
                }
                Debug.Log("Forget: " + j + " = " + AryAllKeys[j]);
            }

            PlayerPrefs.SetString(i + "slotEntryKeys", string.Join(",", tempCutKeys.ToArray()) + ",");
        }

        Debug.Log("Done creating fuzzy memory");
        return string.Empty;
    }

    public string handConsoleCommand_kill(params string[] args)
    {
        if (GE_SubSys_UnitManager.instance == null)
            return string.Empty;

        string unitName = string.Empty;

        if (args.Length > 0)
            unitName += args[0].ToString();

        if (args.Length > 1)
            unitName += " " + args[1].ToString();

        if (args.Length > 2)
            unitName += " " + args[2].ToString();

        GE_SubSys_UnitManager.instance.killUnitByName(unitName);
        return string.Empty;
    }

    public string handConsoleCommand_givecoins(params string[] args)
    {
        if (args.Length > 0 && args[0].Length > 0)
        {
            GE_GameData.giveHeroCoins(int.Parse(args[0])); 
        }
        return string.Empty;
    }

    public string handConsoleCommand_givegems(params string[] args)
    {
        if (args.Length > 0 && args[0].Length > 0)
        {
            GE_GameData.giveGems(int.Parse(args[0]));
        }
        return string.Empty;
    }

    public string handConsoleCommand_resethero(params string[] args)
    {
        if (UI_Screen_ManageTeam.instance != null)
        {
            UI_Screen_ManageTeam.instance.resetHero();
        }
        return string.Empty;
    }

    public string handConsoleCommand_givexp(params string[] args)
    {
        if (UI_Screen_ManageTeam.instance != null)
        {
            if (args.Length > 0)
            {
                UI_Screen_ManageTeam.instance.giveXP(int.Parse(args[0]));
            }
        }

        return string.Empty;
    }

    public string handConsoleCommand_hellabadass(params string[] args)
    {
        if (GE_SubSys_UnitManager.instance != null)
        {
            GE_SubSys_UnitManager.instance.hellabaddass();
        }
        return string.Empty;
    }

    public string handConsoleCommand_allteam(params string[] args)
    {
        GE_HeroDataFile hero = null;

        bool found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass == GE_HeroDataFile.ENUM_HeroClass.engineer)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.engineer,"");
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero);
        }
        
        found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass ==  GE_HeroDataFile.ENUM_HeroClass.rocketeer)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.rocketeer,"");
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero);
        }
        
        found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass ==  GE_HeroDataFile.ENUM_HeroClass.assault)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.assault,"");
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero);
        }
        
        found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass == GE_HeroDataFile.ENUM_HeroClass.bombardier)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.bombardier,"");
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero);
        }
        
        found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass ==  GE_HeroDataFile.ENUM_HeroClass.recon)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.recon,"");
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero);
        }
        
        found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass ==  GE_HeroDataFile.ENUM_HeroClass.saboteur)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.saboteur,"");
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero);
        }
        
        found = false;

        foreach(KeyValuePair<int, GE_HeroDataFile> pair in GE_GameData.getHeroTeam())
        {
            if(pair.Value.heroClass ==  GE_HeroDataFile.ENUM_HeroClass.scientist)
            {
                found = true;
            }
        }
        if(!found)
        {				
            hero = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.scientist,"");					
            GE_GameData.createDefaultWeaponForHero(hero,true);
            GE_GameData.createDefaultArmourForHero(hero);
            GE_GameData.addHeroToTeam(hero); 								
        }

        GE_GameData.dataSave_heroTeam();
        GE_GameData.dataSave_wpnInventory();
        GE_GameData.dataSave_armourInventory();

        if (UI_Screen_ManageTeam.instance != null)
        {
            UI_Screen_ManageTeam.instance.closeScreen();
            UI_Screen_ManageTeam.instance.openScreen();		
        }		

        return string.Empty;
    }

    public string handConsoleCommand_unlocktemp(params string[] args)
    {
        UI_Screen_LevelSelect.instance.unlockLevels();				
        return string.Empty;
    }

    public string handConsoleCommand_passalllevels(params string[] args)
    {
        if (MGLocalStorage.getCurrentSaveSlot() == -1) return "can't unlock levels - no save slot set";

        List<GE_LevelInfo> temp = GE_GameData.getCampaignLevels();

        for(int i = 0; i < temp.Count; i++)
        {
            GE_GameData.setCampaignLevelRecord(temp[i].prefabName,1,false);
        }

        MGLocalStorage.setInt("unlockOverride",1);

        return string.Empty;
    }

    public string handConsoleCommand_unlocklevels(params string[] args)
    {
        if (MGLocalStorage.getCurrentSaveSlot() == -1) return "can't unlock levels - no save slot set";
        
        MGLocalStorage.setInt("unlockOverride",1);

        if (UI_MenuSystem.instance.getCurrentScreen() == UI_Screen_LevelSelect.instance)
        {			
            UI_Screen_LevelSelect.instance.closeScreen();

            UI_Screen_LevelSelect.instance.openScreen();		
        }	

        return string.Empty;
    }

    public string handConsoleCommand_loselevel(params string[] args)
    {
        if (GE_SubSys_UnitManager.instance != null)
        {
            GE_SubSys_UnitManager.instance.getHQ().dealDamage(999999, GE_GameConst.dmgType.fire, null);
        }

        return string.Empty;				
    }

    public string handConsoleCommand_randomBulletin(params string[] args)
    {
        UI_Screen_LevelSelect.instance.RandomBulletinMessage();
        return string.Empty;
    }

    public string handConsoleCommand_randomNews(params string[] args)
    {
        UI_Screen_LevelSelect.instance.RandomBulletinNews();
        return string.Empty;
    }

    public string handConsoleCommand_randomPropaganda(params string[] args)
    {
        UI_Screen_LevelSelect.instance.RandomBulletinPropaganda();
        return string.Empty;
    }

    public string handConsoleCommand_randomHeroDead(params string[] args)
    {
        UI_Screen_LevelSelect.instance.RandomDeadHeroBuletin();
        return string.Empty;
    }

    public string handConsoleCommand_killhero(params string[] args)
    {   
        string heroName = string.Empty;
        if (args.Length > 0)
            heroName += args[0].ToString();

        if (args.Length > 1)
            heroName += " " + args[1].ToString();

        if (args.Length > 2)
            heroName += " " + args[2].ToString();

        GE_GameData.getHeroByName(heroName).KillHero(false);
        GE_GameData.dataSave_heroTeam();

        return string.Empty;
    }

    public string handConsoleCommand_revivehero(params string[] args)
    {
        string heroName = string.Empty;
        if (args.Length > 0)
            heroName += args[0].ToString();

        if (args.Length > 1)
            heroName += " " + args[1].ToString();

        if (args.Length > 2)
            heroName += " " + args[2].ToString();

        GE_GameData.getHeroByName(heroName).ReviveHero();

        return string.Empty;
    }

    public string handConsoleCommand_resetWeaponNotice(params string[] args)
    {
        GE_GameData.resetWeaponsNotified();
        if (menuSystem.getCurrentScreen().name == "UI SCREEN levelSelect")
        {
            menuSystem.openUIScreen("levelSelect", string.Empty); // refresh screen - set options
        }

        return string.Empty;
    }

    public string handConsoleCommand_resetArmourNotice(params string[] args)
    {
        GE_GameData.resetArmoursNotified();
        if (menuSystem.getCurrentScreen().name == "UI SCREEN levelSelect")
        {
            menuSystem.openUIScreen("levelSelect", string.Empty); // refresh screen - set options
        }

        return string.Empty;
    }

    public string handConsoleCommand_resetSkillNotice(params string[] args)
    {
        GE_GameData.resetSkillsNotified();
        if (menuSystem.getCurrentScreen().name == "UI SCREEN levelSelect")
        {
            menuSystem.openUIScreen("levelSelect", string.Empty); // refresh screen - set options
        }

        return string.Empty;
    }

    public string handConsoleCommand_resetFreeRevive(params string[] args)
    {
        GE_GameData.resetFreeRevivesUsed();
        return string.Empty;
    }

    public string handConsoleCommand_resetAchievements(params string[] args)
    {
        AchievementManager.ResetAll();
        return string.Empty;
    }

    public string handConsoleCommand_premium(params string[] args)
    {
        MGLocalStorage.setGlobalFloat("premiumUnlock", 1);
        return string.Empty;
    }

    public string handConsoleCommand_noPremium(params string[] args)
    {
        MGLocalStorage.setGlobalFloat("premiumUnlock", 0);
        return string.Empty;
    }

    public string handConsoleCommand_renderinfo(params string[] args)
    {
        Debug.Log("---------------------- RENDER INFO ----------------------");
        MeshRenderer[] mr = this.GetComponentsInChildren<MeshRenderer>();


        List<Material> materialsInUse = new List<Material>();
        List<Texture> texturesInUse = new List<Texture>();
        List<Shader> shadersInUse = new List<Shader>();

        foreach (MeshRenderer m in mr)
        {
            if (!materialsInUse.Contains(m.sharedMaterial))
            {
                materialsInUse.Add(m.sharedMaterial);
            }

            if (m.sharedMaterial.GetTexture(0) != null)
            {
                if (!texturesInUse.Contains(m.sharedMaterial.GetTexture(0)))
                {
                    texturesInUse.Add(m.sharedMaterial.GetTexture(0));
                }
            }

            if (!shadersInUse.Contains(m.sharedMaterial.shader))
            {
                shadersInUse.Add(m.sharedMaterial.shader);
            }
        }

        Debug.Log("num materials in use: " + materialsInUse.Count);
        Debug.Log("num textures in use: " + texturesInUse.Count);
        Debug.Log("num shaders in use: " + shadersInUse.Count);

        Debug.Log("----------------------");

        foreach (Material m in materialsInUse)
        {
            if (m != null)
            {
                Debug.Log("using material: " + m.name);
            }
        }

        Debug.Log("----------------------");

        foreach (Texture t in texturesInUse)
        {
            if (t != null)
            {
                if (t.name == string.Empty)
                {
                    Debug.Log("using unnamed texture (?): t.width: " + t.width + " t.height: " + t.height);
                }
                else
                {
                    Debug.Log("using texture: " + t.name + " t.width: " + t.width + " t.height: " + t.height);
                }
            }
        }

        Debug.Log("----------------------");

        foreach (Shader s in shadersInUse)
        {
            Debug.Log("using shader: " + s.name);
        }

        Debug.Log("----------------------");

        return string.Empty;
    }

    public string handConsoleCommand_bigHead(params string[] args)
    {
        gameMap.BigHeadMode();
        return string.Empty;
    }

    public string handConsoleCommand_unlockEncyclopedia(params string[] args)
    {
        Encyclopedia.unlockEverything = true;
        return string.Empty;
    }

    public string handConsoleCommand_okteam(params string[] args)
    {
        Debug.Log(MGLocalStorage.getString("wpnInventory"));
        Debug.Log(MGLocalStorage.getString("armourInventory"));
        return string.Empty;
    }

    public string handConsoleCommand_superteam(params string[] args)
    {
        string wye_wpnInventory = "wpn_mgun_HCI_MG_MK1,0,1,arc^wpn_heavy_HCI_zappa,1,5,captain^wpn_sniper_HCIBoltActionMk1,2,2,brother^" +
                      "wpn_tube_HCIRPGMK1,3,3,scud^wpn_pistol_HCIMagnum,4,0,Master^wpn_mortar_HCI_mortar_Mk1,5,4,Hammer^wpn_pistol_HCIMagnum,6,0,primal^" +
                      "wpn_mgun_ak5000,7,1,^wpn_heavy_tachyonHyperblaster,8,5,^wpn_sniper_rs44SemiAuto,9,2,^wpn_tube_tankbuster,10,3,^" +
                      "wpn_pistol_longJohn,11,0,^wpn_mortar_amplifirer,12,4,^wpn_pistol_st1phaser,13,0,";

        MGLocalStorage.setString("wpnInventory", wye_wpnInventory);
        
        string wye_armorInventory = "engineerArmour_default,0,2,arc^assaultArmour_default,1,0,captain^reconArmour_default,2,4,brother^" +
                      "rocketeerArmour_default,3,3,scud^saboteurArmour_default,4,5,Master^bombardierArmour_default,5,1,Hammer^scientistArmour_default,6,6,primal^" +
                      "engineerArmour_impact,7,2,^assaultArmour_tactical,8,0,^reconArmour_specOps,9,4,^rocketeerArmour_battlefront,10,3,^" +
                      "saboteurArmour_tactical,11,5,^bombardierArmour_energy,12,1,^scientistArmour_specOps,13,6,";

        MGLocalStorage.setString("armourInventory", wye_armorInventory);

        GE_GameData.dataLoad_wpnInventory();
        GE_GameData.dataLoad_armourInventory();
        GE_GameData.dataSave_wpnInventory();
        GE_GameData.dataSave_armourInventory();

        // HERO TEAM         
        string hero = "0@arc jammer@engineer@___UNUSED_DATA___@01/01/0001 00:00:00@50000@7@7@ultratower@remoteRepair@ultratower#10*remoteRepair#5*mechanic#5*repairRange#7*impactAdept#1*farSight#1*mgAdept#5*surgeArrest#1*hqDefender#1";
        MGLocalStorage.setString("heroTeam_slot0", hero);

        hero = "1@captain cliche@assault@___UNUSED_DATA___@01/01/0001 00:00:00@50000@8@8@shockWave@berserk@shockWave#10*berserk#1*energyAdept#1*pointBlank#1*berserkWave#3*endurance#5*healWave#1*reloadAdept#5*quickFoot#1*fieldMedic#1";
        MGLocalStorage.setString("heroTeam_slot1", hero);

        hero = "2@brother knight@recon@___UNUSED_DATA___@01/01/0001 00:00:00@50000@9@9@markEnemy@airSupport@markEnemy#10*advancedRunner#1*airSupport#3*impactAdept#10*farSight#1*quickFoot#1";
        MGLocalStorage.setString("heroTeam_slot2", hero);

        hero = "3@scud 3000@rocketeer@___UNUSED_DATA___@01/01/0001 00:00:00@53000@10@10@rocketHell@superStrike@jetpack#1*superStrike#6*fireAdept#2*reloadAdept#2*hqDefender#3*rocketHell#3*antiAir#1*gotBack#1";
        MGLocalStorage.setString("heroTeam_slot3", hero);

        hero = "4@Master of lopez@saboteur@___UNUSED_DATA___@01/01/0001 00:00:00@53000@11@11@cripplingBlast@firemine@landmine#2*firemine#3*cripplingBlast#5*pistolGenius#4*sabotage#1*disruptionField#1*blackhat#1";
        MGLocalStorage.setString("heroTeam_slot4", hero);

        hero = "5@Hammer cakes@bombardier@___UNUSED_DATA___@01/01/0001 00:00:00@54000@12@12@firebomb@electrobomb@firebomb#1*electrobomb#10*fragbomb#1*deathpocalypse#3*reloadAdept#5*farSight#1*endurance#5*rapidHealing#1*fireAdept#1*impactAdept#1*energyAdept#1*bombWhisperer#1";
        MGLocalStorage.setString("heroTeam_slot5", hero);

        hero = "6@primal cheese@scientist@___UNUSED_DATA___@01/01/0001 00:00:00@56100@13@13@clone@antirealityBlast@clone#1*reloadAdept#3*sharpShooter#1*autoClone#1*quickFoot#1*fieldProfessor#1*antirealityBlast#5*energyAdept#5*farSight#2";
        MGLocalStorage.setString("heroTeam_slot6", hero);

        GE_GameData.dataLoad_heroTeam();
        GE_GameData.dataSave_heroTeam();
        return string.Empty;
    }

    public string handConsoleCommand_ultrateam(params string[] args)
    {
        return string.Empty;
    }
    // console command stuff
    #endregion   

    void CheckDaysOfPlay()
    {
		_lastDayOfYearPlayed = GE_GameData.getDaysPlayed("last");
		Int32 current = DateTime.Now.DayOfYear;
		if(_lastDayOfYearPlayed == current)
		{
			return;
		}
		if(_lastDayOfYearPlayed == -1)
		{
			_daysPlayed = 1;
			_daysPlayedInRow = 1;
		}
		else
		{
			_daysPlayed = GE_GameData.getDaysPlayed("total");
			_daysPlayedInRow = GE_GameData.getDaysPlayed("in_row");
			if (current == _lastDayOfYearPlayed+1)
			{
				_daysPlayedInRow++;
				AchievementManager.AchievementSetConsecutiveDay(_daysPlayedInRow);
			}
			else
			{
				_daysPlayedInRow = 1;
			}
			_daysPlayed++;
			AchievementManager.AchievementSetDaysPlayed(_daysPlayed);
		}
		_lastDayOfYearPlayed = current;
		
		GE_GameData.setDaysPlayed("last",_lastDayOfYearPlayed);
		GE_GameData.setDaysPlayed("total",_daysPlayed);
		GE_GameData.setDaysPlayed("in_row",_daysPlayedInRow);
				
    }

    #region GET SET GITS  ---------------------------------------------- DON'T DELETE 
    static public GE_Main instance { get { return GE_Main._instance; } }

    public string getCurrentMap()
    {
        return (_currentMap);
    }

    public void setCurrentMap(string inCurrentMap)
    {
        _currentMap = inCurrentMap;
    }

    public int getLevelNum()
    {
        return (_currentLevelNum);
    }

    public void setLevelNum(int inCurrentLevelNum)
    {
        _currentLevelNum = inCurrentLevelNum;
    }

    public int getWorldNum()
    {
        return (_currentWorldNum);
    }

    public void setCurrentWorldNum(int inCurrentWorldNum)
    {
        _currentWorldNum = inCurrentWorldNum;
    }

    public bool missionInProgress()
    {
        return (_currentState != gameState.menu);
    }

    public bool missionRunning()
    {
        return (_currentState == gameState.mission_running);
    }

    public bool isPaused()
    {
        return (_currentState == gameState.mission_paused);
    }

    public void pauseGame()
    {
        pauseTimeScaleMultiplyer = 0;
        _currentState = gameState.mission_paused;
    }

    public void resumeGame()
    {
        pauseTimeScaleMultiplyer = 1f;

        if (_currentState == gameState.mission_paused)
        {
            _currentState = gameState.mission_running;
        }
    }

    public void missionFail()
    {
        _currentState = gameState.mission_fail;
        GE_SubSys_MissionManager.instance.setMissionState(GE_SubSys_MissionManager.missionState.suspended);
        Debug.Log("@@@ FAILED - wave: " + (GE_SubSys_MissionManager.instance.currentWave + 1));
    }

    public void missionPass()
    {
        _currentState = gameState.mission_pass;
    }

    #endregion

    #region GAME FLOW ---------------------------------------------- DON'T DELETE 

    public void launchTutorial()
    {
        string tempstring = "tutorial";
        startNewGame(tempstring, "normal", 0, 1);
    }

    public void closeGame()
    {   
        MGSoundManager.instance.setMusic("music_menu", true);

        pauseTimeScaleMultiplyer = 1;
        _currentState = gameState.menu;
        gameMap.clearMap();
    }

    // previously these were in this one long function - now they are split into easier to use sections
        // startMissionOnSelectedLevel - starts mission on current map selection (called from uiscreen callback)
        // startNewGame - initialises new mission
        // beginPendingLevel - called directly from UI_BootStrapper
    public void startMissionOnSelectedLevel(string missionType)
    {
        startNewGame(_currentMap, missionType, _currentLevelNum, _currentWorldNum);
    }

    public void startNewGame(string mapName, string missionType, int inLevelNumber, int inWorldNumber)
    {
        closeGame();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        pauseTimeScaleMultiplyer = 1f;

        _currentMap = mapName;
        _currentMission = missionType;
        _currentLevelNum = inLevelNumber;
        _currentWorldNum = inWorldNumber;

        Time.timeScale = 1;

        beginPendingLevel();
    }

    

    public void beginPendingLevel()
    {
        Time.timeScale = 1;
        if (_currentMap == string.Empty)
        {
            launchTutorial(); // CALVAVEX 0.72 - tutorial at range5.3 no worky
            return;
        }

        bool isTutorialLevel = false;      
        if (_currentMap == "tutorial" && !endlessMode)
          isTutorialLevel = true;
        
        _currentState = gameState.mission_running;

        gameMap.tutorialMode = isTutorialLevel;
        gameMap.loadMapAndMission(_currentMap, "missions/" + _currentMap + "_" + _currentMission);
        
        menuSystem.openUIScreen("gameplay", string.Empty);
        
        if(!isTutorialLevel)
            GE_GameMap.instance.spawnHerocorp(autoStart);
        else    
            GE_GameMap.instance.hideSpawnPlacements();

        GE_SubSys_MissionManager.instance.beginMission();

        if (UI_Screen_Gameplay.instance != null)
        {
            Int32 acutalLevelNum = _currentLevelNum + 1 + ((_currentWorldNum - 1) * 10);
            UI_Screen_Gameplay.instance.newTechlevel =acutalLevelNum;
        }
    }

    public void endLevel()
    {
        closeGame();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        GE_GameData.GenerateNewBulletinSeeds();

        menuSystem.openUIScreen("levelSelect", string.Empty);
    }

    public void restartLevel()
    {
        GE_SubSys_MissionManager.instance.setMissionState(GE_SubSys_MissionManager.missionState.suspended);
        startNewGame(_currentMap, _currentMission, _currentLevelNum, _currentWorldNum);
    }
    #endregion

    /////////////////////////////------------------------------------------------------------
    /// <summary>
    /// Updates this instance.
    /// </summary>
    /// 
    #region UPDATE ---------------------------------------------- DON'T DELETE 

    void Update()
    {
        Time.timeScale = baseTimeScale * pauseTimeScaleMultiplyer * engineTimeScaleMultiplier * debugTimeScaleMultiplier;

        // clamp max delta time
        float slomoPowerDivisor = 6; //*5 makes it slow;  millisecond
        MGTime.deltaTime = Time.deltaTime;
        if (MGTime.deltaTime > 0.01666f * slomoPowerDivisor)
        {
            MGTime.deltaTime = 0.01666f * slomoPowerDivisor;
        }

        if (Time.timeScale > 0)
        {
            MGTime.deltaP = MGTime.deltaTime * Time.timeScale / (1 * Time.timeScale / 60);
            MGTime.deltaTimeUnscaled = MGTime.deltaTime / Time.timeScale;
        }
        else
        {
            MGTime.deltaP = 0;
            MGTime.deltaTimeUnscaled = 1f / Application.targetFrameRate;
        }

        MGTime.delta50 = 0.5f * MGTime.deltaP;
        if (MGTime.delta50 > 1)
        {
            MGTime.delta50 = 1;
        }

        MGTime.delta25 = 0.25f * MGTime.deltaP;
        if (MGTime.delta25 > 1)
        {
            MGTime.delta25 = 1;
        }

        MGTime.delta20 = 0.2f * MGTime.deltaP;
        if (MGTime.delta20 > 1)
        {
            MGTime.delta20 = 1;
        }

        MGTime.delta10 = 0.1f * MGTime.deltaP;
        if (MGTime.delta10 > 1)
        {
            MGTime.delta10 = 1;
        }

       
        // clamp
        MGTime.deltaTimeUI = Time.deltaTime;
        if (MGTime.deltaTimeUI > 0.01666f * slomoPowerDivisor)
        {
            MGTime.deltaTimeUI = 0.01666f * slomoPowerDivisor;
        }

        MGTime.deltaPUI = MGTime.deltaTimeUI / 0.016666668f;

        MGTime.delta25UI = 0.5f * MGTime.deltaPUI;
        if (MGTime.delta25UI > 1)
        {
            MGTime.delta25UI = 1;
        }

        // SOUND
        MGSoundManager.instance.frameID++;
        if (MGSoundManager.instance.frameID > 1000)
        {
            MGSoundManager.instance.frameID = 0;
        }
        // SOUND
               
        bool userInputCaptured = false;

        userInputCaptured = menuSystem.handleUserInput();
        
       

        switch (_currentState)
        {
            case gameState.mission_running:
                gameMap.checkMissionParameters();

                if (!userInputCaptured)
                    gameMap.handleUserInput();

                break;
            case gameState.mission_paused:
                break;
            case gameState.mission_pass:
                break;
            case gameState.mission_fail:
                break;
            case gameState.menu:
                break;
            default:
                Debug.LogError("bad game state: " + _currentState);
                break;
        };

        CheckEscapeButton();
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {   // from offline to online, reset comm counter
            CALVAVEX_Tracking.callNum = 0;

            if (MGSoundManager.instance != null) MGSoundManager.instance.pauseMusic(false);
            if (instance != null)
            {
                if (missionInProgress())
                {   // restore the terrain textures
                    if (GE_GameMap.instance != null) gameMap.setGroundRestoreNeeded();
                }
                else if ((DateTime.Now - _unfocusTime).TotalHours > 1) // out of inactivty only
                    if (UI_MenuSystem.instance != null) UI_MenuSystem.instance.openUIScreen("mainMenu", string.Empty);
            }
        }
        else
        {
            MGSoundManager.instance.pauseMusic(true);

            if (GE_GameMap.instance != null)
            {
                gameMap.StoreGroundTexturesInBmp();
            }

            if (missionRunning() && Time.timeScale != 0)
            {
                UI_Screen_Gameplay.instance.pauseGame(null);
            }

            _unfocusTime = DateTime.Now;

            MGLocalStorage.saveAll();
        }
    }

    void OnApplicationQuit()
    {
        MGLocalStorage.saveAll();
    }

    #endregion

    #region BACK BUTTON (Android) ---------------------------------------------- DON'T DELETE 

    void CheckEscapeButton()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!androidBackIsDown)
            {
                MGUIScreenBase screen = UI_MenuSystem.instance.getCurrentScreen();

                if (screen != null)
                {
                    if (UI_MenuSystem.instance.Loading) return;

                    if (screen.name == "UI SCREEN mainMenu") // GO BACK - KICK TO DESKTOP, RESET SCREEN STATE, CLOSE OPTS
                    {
                        UI_Screen_MainMenu mm = (UI_Screen_MainMenu)screen;
                        if (mm.isOpenOptionsMenu)
                        {   // reset options to last / saved
                            mm.openScreen();
                        }
                        else // quit game?
                        {
                            mm.goBackHandler();
                        }
                    }
                    else if (screen.name == "UI SCREEN gameplay") // GO BACK - CLOSE OPTS / CLOSE TIP / RESUME GAME / UNPAUSE / QUIT TO MENU
                    {
                        UI_Screen_Gameplay gpScreen = (UI_Screen_Gameplay)screen;
                        if (gpScreen.isOpenOptionsMenu)
                        {   // close and reset game options
                            MGUIInteraction dat = new MGUIInteraction();
                            dat.intVal = 1; dat.currentPhase = MGUIInteraction.interactionPhase.up;
                            gpScreen.CloseOptions(dat);
                        }
                        else if (gpScreen._tipBox)
                        {   // hide tip box
                            MGUIInteraction dat = new MGUIInteraction();
                            dat.currentPhase = MGUIInteraction.interactionPhase.up;
                            gpScreen._tipBox.closeTip(dat);
                        gpScreen.resetSelectionUI();
                            instance.resumeGame();
                            Debug.Log("Game resume??");
                        }
                        else if (gpScreen._selRing)
                        {
                            gpScreen._selRing.destruct();
                        }
                        else if (gpScreen._deadHeroFrame)
                        {
                            MGUIInteraction dat = new MGUIInteraction();
                            dat.currentPhase = MGUIInteraction.interactionPhase.up;
                            gpScreen.closeHeroDiedPopup(dat);
                        }
                        else if (gpScreen._panelMissionComplete)
                        {
                            MGUIInteraction dat = new MGUIInteraction();
                            dat.currentPhase = MGUIInteraction.interactionPhase.up;
                            gpScreen.setCharactersGainXP(dat);
                        }
                        else if (gpScreen._panelExpierenceGained)
                        {
                            MGUIInteraction dat = new MGUIInteraction();
                            dat.currentPhase = MGUIInteraction.interactionPhase.up;
                            gpScreen.endScreenContinue(dat);
                        }
                        else if (instance.isPaused())
                        {
                            gpScreen.quit(null);
                        }
                        else
                        {
                            gpScreen.pauseGame(null);
                        }
                    }                   
                    else
                    {
                        UI_Screen_BaseOTTTDMenuScreen baseScreen = (UI_Screen_BaseOTTTDMenuScreen)UI_MenuSystem.instance.getCurrentScreen();
                        if (baseScreen != null)
                        {
                            baseScreen.goBackHandler();
                        }				
                    }  
                }
            }

            androidBackIsDown = true;
        }
        else
        {
            androidBackIsDown = false;
        } 
    }

    #endregion
}
