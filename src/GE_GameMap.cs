/*
 * Turns a level prefab into a playable map and runs that map while a mission is in progress. init
 * creates the unit, FX and mission subsystems and the field pools. loadMapAndMission builds the
 * level: camera limits, waypoints, tower and HQ drops, and one render-to-texture ground tile per
 * grid cell, onto which decals and scenery shadows are baked once. Each frame, Update drives the
 * camera (pan, pinch or wheel zoom, focus, shake, limits), selection rings, the range display,
 * debris baking and the soldier-down slow motion, and checkMissionParameters decides win or loss
 * and pays rewards. _rttCameras, _rttGroundTextures and _rttGroundMaterials are parallel per-tile
 * lists, and clearMap tears everything down before the next load.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Update does nothing until init has run. Many loops in this class use the shared field i as their
/// counter.
/// </summary>
public class GE_GameMap : MGCoreSystem
{
	/// <summary>
	/// Assigned in init rather than at construction, so instance is null until init runs, and the
	/// most recent init wins.
	/// </summary>
	private static GE_GameMap _instance;

    /// <summary>
    /// Chooses the ground tile grid (xx1 by zz1) and the camera limits in loadMapAndMission.
    /// tall2x4 sets nothing, so xx1 and zz1 stay 0, no ground tiles or bake cameras are created,
    /// and the limits keep their previous values.
    /// </summary>
    public enum GROUND_CONFIG_PROFILE
    {
        small2x2,
        square3x3,
        tall2x4,
        wide4x2,
    }

    
    /// <summary>
    /// Chooses which ground prefab is baked into the tiles first. Any other value falls back to
    /// steamCrust and logs an error.
    /// </summary>
    public enum GROUND_TEXTURE
    {
        steamCrust,
        horror,
        robo
    }

    /// <summary>
    /// Set true as the last step of init, so Update never runs against the lists and subsystems
    /// before they exist.
    /// </summary>
    private bool initialised = false;

    // --- statistics stuff

    public float MissionDuration { get; private set; }

    /// <summary>
    /// 0 on a campaign loss; on a win, 1 to 3 from HQ health; on an endless loss, a star count
    /// taken from the level's wave thresholds.
    /// </summary>
    public int Rating { get; protected set; }
    /// <summary>
    /// XpToGive, CoinsToGive and GemsToGive are written only by CalculateWinnings, which runs at
    /// most once per loaded level.
    /// </summary>
    public int XpToGive { get; protected set; }
    public int CoinsToGive { get; protected set; }
    public int GemsToGive { get; protected set; }
    /// <summary>
    /// One-based: the mission manager's currentWave is zero-based and gets 1 added.
    /// </summary>
    public int WaveReached { get; protected set; }
    public int BuildMoneyRemaining { get; protected set; }  

	// -------------

    // --- hacky cheat stuff
    public float timeSig = 0;
    /// <summary>
    /// Counts taps that land within 40 units of _levelCheatLoc on level 0. It goes up by exactly 1
    /// per tap, so the == 20 test in handleUp fires exactly once.
    /// </summary>
    private float _levelUnlockCheatNum = 0;
    /// <summary>
    /// Seconds during which Update spawns one gib per frame at _levelCheatLoc. handleUp sets it to
    /// 1000 and clearMap resets it.
    /// </summary>
    private float _levelCheatGibNum = 0;
    private Vector3 _levelCheatLoc = new Vector3(-54, 0, 251);

    // --- bake-environment-to-ground processing
    private bool _groundRestoreNeeded = false;
    /// <summary>
    /// Counts Update frames rather than seconds: 1 is added per frame and the restore runs when it
    /// passes 15, so on the 16th frame.
    /// </summary>
    private float _groundRestoreTimer = 0f;

    /// <summary>
    /// shadowMaterial is swapped onto shadow-casting scenery during the shadow bake. init
    /// overwrites its colour from shadowColor.
    /// </summary>
    public Material shadowBasic;
    public Material shadowMaterial;

    public Color shadowColor;
    //-------

    private int _buildMoney;

    /// <summary>
    /// Main world camera. updateCamera sets its position, rotation, clip planes and field of view
    /// every frame, and HUDOLCamera copies all five.
    /// </summary>
    public Camera mapCamera;
    public Camera HUDOLCamera;

    /// <summary>
    /// Turned on by a boss-down event. While on, Update kills one random enemy about once per
    /// second.
    /// </summary>
    private bool _enemyApocalypseMode = false;
    private float _enemyApocalypseTimer = 0f;

    /// <summary>
    /// In tutorial mode loadMapAndMission neither spawns the HQ nor starts its drop, and it begins
    /// the mission immediately. tutorialEvent_HQInbound brings the HQ in later.
    /// </summary>
    public bool tutorialMode = false;

    // ------------ camera settings

    private bool _unitRangeDisplayActive = true;

    /// <summary>
    /// Running totals of absolute ground-space pan distance on each axis.
    /// tutorialCondition_camControl is met once their sum passes 800; loadMapAndMission resets
    /// both.
    /// </summary>
    private float _panDiffTotalX = 0;
    private float _panDiffTotalZ = 0;

    /// <summary>
    /// Screen-offset threshold used while focusing. updateCamera sets it to 0.75, so a target
    /// already within three quarters of the half-screen from centre slows or stops the focus pull
    /// on that axis.
    /// </summary>
    private float _focusAdjustmentP = 1f;

    //---------------

    private Dictionary<string, Vector3> _namedPositionNodes;
    /// <summary>
    /// Install-point towers keyed by their placement's identifier name. When two placements share a
    /// name, the first one keeps the key and later ones are not stored.
    /// </summary>
    private Dictionary<string, GE_BaseTower> _identifiableTowers;

    /// <summary>
    /// HQ drop position flattened to y = 0. It is kept so that tutorialEvent_HQInbound can spawn
    /// the HQ at the same spot later.
    /// </summary>
    private Vector3 _hqPosition;

    /// <summary>
    /// Applied to every selection ring each frame in Update, so a new scale takes effect on the
    /// next frame.
    /// </summary>
    private Vector3 _selectionRingScale = Vector3.one;

    /// <summary>
    /// Box collider scaled in loadMapAndMission to span the whole tile grid and set 100 units below
    /// y = 0.
    /// </summary>
    public GameObject groundCollider;
    public GameObject selectionRing;

    /// <summary>
    /// Range circle for a single selected unit. It is created afresh on each load and shown or
    /// hidden by Update.
    /// </summary>
    private MGBaseObject _unitRangeDisplay;

    //bake/render-to-texture groundplane stuff
    public GameObject groundDecals;
    
    /// <summary>
    /// One render texture per ground tile, created in x-major order. Index k here matches index k
    /// in _rttCameras, _rttGroundMaterials and _lvl.groundList.
    /// </summary>
    private List<RenderTexture> _rttGroundTextures;
    private List<Material> _rttGroundMaterials;
    private List<Camera> _rttCameras;
    /// <summary>
    /// Top-down cameras that draw scenery shadows into the tile textures.
    /// renderEnvironmentalShadows destroys them after its single bake and sets the list to null.
    /// </summary>
    private List<Camera> _shadowCameras;
    /// <summary>
    /// Objects that exist only to be rendered into the tiles. renderGroundDecals destructs them
    /// after the first bake.
    /// </summary>
    private List<MGBaseObject> _groundBakeArray;
    /// <summary>
    /// Level decal objects that are switched on only while the tile cameras render, then switched
    /// off.
    /// </summary>
    private List<GameObject> _prefabDecalArray;
    /// <summary>
    /// CPU-side copies of the tile textures made by StoreGroundTexturesInBmp.
    /// RestoreGroundTexturesFromBmp blits them back and then frees them.
    /// </summary>
    private Texture2D[] _unfocusTextures;

    /// <summary>
    /// Deployment tags queued by handHold_secondContact. Update starts them all once, the first
    /// time the HQ drops below half health, and then empties the list.
    /// </summary>
    private List<string> _handHoldDeployments;

    /// <summary>
    /// Every marker made by createLabelledMapMarker, so that clearMarkers can remove them together.
    /// </summary>
    private List<UIO_HUDMapMarker> _mapMarkers;

    /// <summary>
    /// Debris waiting to be stamped into the ground. Each entry stays until its groundRenderCount
    /// has been decremented to below 1 by renderGibs.
    /// </summary>
    private List<GE_DynamicGroundRenderable> _debrisBakeArray;
    /// <summary>
    /// Countdown between debris bakes. renderGibs resets it to 0.5 s each time it fires.
    /// </summary>
    private float _debrisBakeTimer = 0f;
    /// <summary>
    /// Tile whose camera renders on the next debris bake. It cycles 0 to tile count minus 1.
    /// </summary>
    private int _debrisBakeIndex = 0;

    //unit markers
    private List<MGBaseObject> _selectionRings;

    // visual items
    private List<GE_BaseScenery> _solidScenery;
 
	/// <summary>
	/// Pinch and wheel input moves _mapScaleCurrent within these bounds. loadMapAndMission starts
	/// it at 1.11.
	/// </summary>
	private float _mapScaleMin = 0.51f;
	private float _mapScaleMax = 1.21f;
	private float _mapScaleCurrent = 1f;
    /// <summary>
    /// Camera pull-back distance at zoom 0. updateCamera copies _mapZoomLevel into it each frame.
    /// </summary>
    private float _mapScaleDistanceRange = 1350;

    /// <summary>
    /// Phase added per deltaP to the shake sine, which sets how fast the shake oscillates.
    /// </summary>
    private float _camShakeFreq = 0.5f;

    /// <summary>
    /// The x limits are linearly interpolated by zoom: with these defaults, zoom 0.5 lets the
    /// target roam within ±610. Each ground profile overwrites them.
    /// </summary>
    private float _xLimitZoomedOut = 410f;    //zoomed out
    private float _xLimitZoomedIn = 810f;   //zoomed in

    /// <summary>
    /// Top and bottom z limits for the camera target, also interpolated by zoom. Only wide4x2 adds
    /// the mid-zoom dip from _zTopLimitMidFactor.
    /// </summary>
    private float _zTopLimitZoomedOut = -750f;
    private float _zTopLimitZoomedIn = -750f;
    private float _zBottomLimitZoomedOut = -1400f;
    private float _zBottomLimitZoomedIn = -1920f;

    /// <summary>
    /// Camera x is divided by this to get the yaw fraction in updateCamera, so a larger value gives
    /// less turn towards the edges.
    /// </summary>
    private float _xLimitForCamRotateY = 1024f;

    /// <summary>
    /// Per-profile pull-back distance, copied into _mapScaleDistanceRange each frame.
    /// </summary>
    private float _mapZoomLevel = 3000;
    
    /// <summary>
    /// All pending or finished drops for towers, heroes and the HQ. handleCustomDeploy searches it
    /// by deploymentID, and clearMap empties it.
    /// </summary>
    private List<GE_DelayedDeployment> _delayedTowerPlacements;

    private GE_SubSys_UnitManager _unitManager;
    private GE_SubSys_MissionManager _missionManager;
    private GE_SubSys_FXManager _fxManager;

    /// <summary>
    /// Added to by giveXP and cleared in loadMapAndMission.
    /// </summary>
    private int _pendingXP;

    /// <summary>
    /// Ensures CalculateWinnings and the coin and gem grants run only once per load, even though
    /// checkMissionParameters keeps reporting the end.
    /// </summary>
    private bool rewardGivenThisLevel = false;
    private bool wonLevel = false;

    /// <summary>
    /// True while a pan finger is down. _panFrom holds the ground point under that finger, taken
    /// again after every camera move.
    /// </summary>
    private bool _panMap = false;
    private Vector3 _panFrom;

    /// <summary>
    /// Set by targetCameraOnObject. On the first focus frame, any axis whose target is already near
    /// the screen centre has its focus cancelled outright instead of decayed.
    /// </summary>
    private bool _checkScreenDiffForInitialTargettingIgnore;

    /// <summary>
    /// Remaining focus time per axis, in seconds. updateCamera subtracts deltaTime and can also
    /// shrink them by 10% per frame or zero them.
    /// </summary>
    private float _focusValX = 0f;
    private float _focusValY = 0f;
    private Vector3 _focusCamPosition;
    private MGBaseObject _focusObj;

    /// <summary>
    /// _targetCamPosition is where the camera wants to be, at height 1000. _currentCamPosition
    /// eases towards target plus the zoom offset and is what the camera actually uses.
    /// </summary>
    private Vector3 _targetCamPosition;
    private Vector3 _currentCamPosition;
  

    /// <summary>
    /// Tutorial drag hint sprite. Update flashes it, and tutorialCondition_camControl destructs it.
    /// </summary>
    private MGBaseObject _panDragHint;
    
    /// <summary>
    /// 0 is fully zoomed out and 1 fully zoomed in. updateCamera caps it further by performance
    /// setting.
    /// </summary>
    private float _cameraZoomLevel = 0;
    /// <summary>
    /// The screen point and the ground point under it at the moment of a zoom gesture. updateCamera
    /// uses them once to keep that ground point under the fingers.
    /// </summary>
    private Vector2 _screenCentroid = Vector2.zero;
    private Vector3 _worldZoomCentroid = Vector3.zero;
    private bool _applyCorrectionForZoomCentroid;

    /// <summary>
    /// Vertical camera offset for this frame, from a sine with decaying amplitude _camShakeAmp.
    /// </summary>
    private float _camShake = 0;
    private float _camShakeSin = 0;
    private float _camShakeAmp = 0;

    /// <summary>
    /// The instantiated level prefab. Most loaders read placements, tile renderers and HQ settings
    /// from it.
    /// </summary>
    private GE_LevelArrangement _lvl;

    /// <summary>
    /// Seconds since the mission started running, counted in Update.
    /// </summary>
    private float _levelIntroTime = 0;
    
    /// <summary>
    /// Countdown in unscaled seconds from 2.8 for the hero-death slow motion. The hero panel opens
    /// when it reaches zero.
    /// </summary>
    private float _soldierDownSeq = 0;
    private GE_BaseHero _deadHero;

    /// <summary>
    /// Only wide4x2 sets this. It pulls the top z limit down by up to this amount, fully at zoom
    /// 0.5.
    /// </summary>
    private float _zTopLimitMidFactor = 0;

    /// <summary>
    /// Shared loop counter. A loop that uses it must not call another method that also loops with
    /// it.
    /// </summary>
    private int i;

    private static Dictionary<string, int> fv;
    private static Dictionary<string, int> fz;

    public float explosionTexOffsetY = 0f;

   

    // -------------------
    // object pools
    private MGObjectPool _objPool_disruptionFields;
    private MGObjectPool _objPool_quantumFields;
    private MGObjectPool _objPool_cloakingFields;
    /// <summary>
    /// Three pools are filled in init: 3 disruption fields, 3 quantum fields and 12 cloaking
    /// fields.
    /// </summary>
    private MGObjectPool _objPool_gibs;

    // -- analytics data collection
    private bool _achievement_TowerBuilt = false;
    /// <summary>
    /// Tower achievement flags for the current level, kept by TowerBuilt and TowerUpgraded and
    /// reset in loadMapAndMission.
    /// </summary>
    private bool _achievement_OnlyRockets = false;
    private bool _achievement_NoUpgrades = false;

    // --------------------------------------------------------------------------------------
    // system start
    public override void init()
    {
        // The singleton is published before base.init, so anything base.init triggers can already
        // reach GE_GameMap.instance.
        _instance = this;
        base.init();

        currentCam = mapCamera;

        // The shadow bake renders each casting object 25 times with this material at creeping
        // offsets, so its alpha is kept very low.
        shadowColor = new Color(0.28f, 0.13f, 0f, 0.014f);
        shadowMaterial.color = new Color(shadowColor.r, shadowColor.g, shadowColor.b, shadowColor.a);

        // These collections are allocated once here. Later loads reuse them, and clearMap empties
        // them.
        _rttCameras = new List<Camera>();
        _rttGroundTextures = new List<RenderTexture>();
        _rttGroundMaterials = new List<Material>();
        _groundBakeArray = new List<MGBaseObject>();
        _prefabDecalArray = new List<GameObject>();
        _debrisBakeArray = new List<GE_DynamicGroundRenderable>();
        _selectionRings = new List<MGBaseObject>();
        _solidScenery = new List<GE_BaseScenery>();

        _mapMarkers = new List<UIO_HUDMapMarker>();
        _handHoldDeployments = new List<string>();
        _namedPositionNodes = new Dictionary<string, Vector3>();
        _identifiableTowers = new Dictionary<string, GE_BaseTower>();
        _delayedTowerPlacements = new List<GE_DelayedDeployment>();
        

        // Starting target and current position from the scene camera, so the first updateCamera
        // has nothing to ease.
        _currentCamPosition = mapCamera.transform.position;
        _targetCamPosition = mapCamera.transform.position;

        // Subsystems are looked up by type name and cast with as, so a name that makes a different
        // type leaves the field null.
        _unitManager = addSubSystem("GE_SubSys_UnitManager", string.Empty) as GE_SubSys_UnitManager;
        _fxManager = addSubSystem("GE_SubSys_FXManager", string.Empty) as GE_SubSys_FXManager;
        _missionManager = addSubSystem("GE_SubSys_MissionManager", string.Empty) as GE_SubSys_MissionManager;

        // object pools, pre-creation of commonly reused objects that get spawned frequently
        _objPool_disruptionFields = new MGObjectPool();
        // Pool containers are parented under the map, so they follow its transform.
        _objPool_disruptionFields.container.transform.parent = this.transform;
        for (i = 0; i < 3; i++)
        {
            GE_DynamicForce_ConstantField d = createTypedObjectFromPrefab<GE_DynamicForce_ConstantField>(OTTTDAssets.instance.dynForce_disruptionField);
            _objPool_disruptionFields.addObjectToPool(d);
        }

        _objPool_quantumFields = new MGObjectPool();
        _objPool_quantumFields.container.transform.parent = this.transform;
        for (i = 0; i < 3; i++)
        {
            GE_DynamicForce_ConstantField d = createTypedObjectFromPrefab<GE_DynamicForce_ConstantField>(OTTTDAssets.instance.dynForce_quantumField);
            _objPool_quantumFields.addObjectToPool(d);
        }

        _objPool_cloakingFields = new MGObjectPool();
        _objPool_cloakingFields.container.transform.parent = this.transform;
        for (i = 0; i < 12; i++)
        {
            GE_DynamicForce_ConstantField d = createTypedObjectFromPrefab<GE_DynamicForce_ConstantField>(OTTTDAssets.instance.dynForce_cloakingField);
            _objPool_cloakingFields.addObjectToPool(d);
        }

        // Set last, so Update stays idle until the pools and subsystems above exist.
        initialised = true;
    }

    public static GE_GameMap instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Restarts the frame count, so the restore runs 16 Update frames after the latest request.
    /// </summary>
    public void setGroundRestoreNeeded()
    {
        _groundRestoreNeeded = true;
        _groundRestoreTimer = 0f;
    }

    public Vector3 getPositionOfNamedNode(string inNodeName)
    {
        // A missing name logs a warning and returns Vector3.zero, which callers cannot tell apart
        // from a node placed at the origin.
        if (_namedPositionNodes.ContainsKey(inNodeName))
        {
            return _namedPositionNodes[inNodeName];
        }
        else
        {
            Debug.LogWarning("node name not found: " + inNodeName);
            return Vector3.zero;
        }
    }

    public List<RenderTexture> getRTTGroundArray()
    {
        // Returns the live list, so the caller sees later additions and clearMap's clearing.
        return _rttGroundTextures;
    }    

    // --- camera movement api
    public float zoom
    {
        get { return _cameraZoomLevel; }
        set
        {
            // Clamps to 0..1: setting 1.4 stores 1 and -0.2 stores 0.
            _cameraZoomLevel = value;
            if (_cameraZoomLevel > 1f) { _cameraZoomLevel = 1f; }
            if (_cameraZoomLevel < 0f) { _cameraZoomLevel = 0f; }
        }
    }

    public float mapZoom
    {
        get { return _cameraZoomLevel;}
    }

    public float getHitRadiusModiferFromZoomLevel()
    {
        // Grows hit radius as the view zooms out: zoom 1 gives 1.0, zoom 0.5 gives 1.35, zoom 0
        // gives 1.7.
        float zoomAd1 = 1f - _cameraZoomLevel;
        return 1f + zoomAd1 * 0.70f;
    }


    public int buildMoney
    {
        get { return _buildMoney; }
    }

    /// <summary>
    /// Neither add checks sign or overflow; spendBuildMoney is the only path that clamps.
    /// </summary>
    public void giveBuildMoney(int inMoney)
    {
        _buildMoney += inMoney;
    }

    public void giveKillMoney(int inMoney)
    {
        _buildMoney += inMoney;
    }

    public void giveXP(int inXP)
    {
        _pendingXP += inXP;
    }

    public void spendAllBuildMoney()
    {
        // Goes through spendBuildMoney, so the same non-negative rules apply.
        this.spendBuildMoney(_buildMoney);
    }

    public void setSoldierDown(GE_BaseHero hero)
    {
        // 2.8 seconds of unscaled time; Update slows the game during the first 1.3 s and ramps it
        // back over the last 1.5 s.
        _soldierDownSeq = 2.8f;
        _deadHero = hero;
        MGBaseObject spr = createCustomSprite<GE_HUDObj_SoldierDown>("gSoldierDown");
        spr.transform.localScale = Vector3.one * 0.5f;
        // Label floats 100 units above the hero's hit location.
        spr.transform.position = hero.hitLoc.transform.position + new Vector3(0, 100, 0);
    }

    public void spendBuildMoney(int inVal)
    {
        // A negative amount is treated as 0 rather than adding money.
        if (inVal < 0)
        {
            inVal = 0;
            Debug.LogError("spendBuildMoney > value is negative, and would therefore ADD money");
        }

        _buildMoney -= inVal;
        
        // Overspending floors the balance at 0 instead of failing, so a caller that needs a
        // refusal must check buildMoney first.
        if (_buildMoney < 0)
        {
            _buildMoney = 0;
            Debug.LogError("money went negative");
        }
    }


    //------------------
    //path nodes make linked lists, so this recursion function creates an array of all nodes
    //and then the points to create the array are destroyed.
    private void linkWPNodesInList(List<GE_EditorWayPoint> ewpList, GE_EditorWayPoint currentNode)
    {
        // Walks nextNode links depth-first: one call per node, so the chain must end in a null
        // nextNode.
        ewpList.Add(currentNode);
        if (currentNode.nextNode != null)
        {
            this.linkWPNodesInList(ewpList, currentNode.nextNode);
        }
    }

    public void shakeCamera(float inAmp)
    {
        // Replaces any current amplitude; updateCamera decays it by 10% per deltaP until it falls
        // below 0.01.
        _camShakeAmp = inAmp;
    }


    /// <summary>
    /// Order matters: per-level state is reset first, then the level prefab sets camera limits,
    /// tile count and placements, tile cameras are created before the decal and shadow bakes, and
    /// the mission is loaded before its starting cash is read.
    /// </summary>
    public void loadMapAndMission(string mapName, string missionName)
    {        
        _achievement_NoUpgrades = false;
        _achievement_OnlyRockets = false;
        _achievement_TowerBuilt = false;

        // Every time-scale multiplier goes back to 1, so slow motion or pause from the previous
        // level cannot carry over.
        GE_Main.instance.resumeGame();
        GE_Main.instance.baseTimeScale = 1f;
        GE_Main.instance.debugTimeScaleMultiplier = 1f;
        GE_Main.instance.engineTimeScaleMultiplier = 1f;
        GE_Main.instance.pauseTimeScaleMultiplyer = 1f;
        Time.timeScale = 1;

        _unitManager.clearPreppedAbility();

        _panDiffTotalX = 0f;
        _panDiffTotalZ = 0f;

        // Unit manager reset happens before any new units are spawned below.
        _unitManager.reset();

        _enemyApocalypseMode = false;

        _levelIntroTime = 0f;

        _pendingXP = 0;
        rewardGivenThisLevel = false;

        // New levels start slightly above the mid map scale, within the 0.51..1.21 clamp.
        _mapScaleCurrent = 1.11f;

        _targetCamPosition = new Vector3(784.3f, 1000, -1603.1f);
        _selectionRings.Clear();
        _solidScenery.Clear();
        _handHoldDeployments.Clear();

        _debrisBakeIndex = 0;

        _panMap = false;

        // A fresh range display per load, hidden until Update sees exactly one selected unit.
        _unitRangeDisplay = this.createObjectFromPrefab(OTTTDAssets.instance.ui_rangeDisplay);
        _unitRangeDisplay.gameObject.SetActive(false);

        // Cast with as, so a prefab without GE_LevelArrangement leaves _lvl null for every step
        // below.
        _lvl = createObjectFromPrefab(OTTTDAssets.instance.getLevelByName(mapName)) as GE_LevelArrangement;

        // A non-empty level override wins; otherwise the default horror track plays.
        if (_lvl.musicOverride != string.Empty)
        {
            MGSoundManager.instance.setMusic(_lvl.musicOverride, true);
        }
        else
        {
            MGSoundManager.instance.setMusic("music_horror", true);
        }

        // On low settings the textures are halved while the collider is multiplied back, so world
        // size stays the same.
        float antiAliasAndShadowMultiplier = 1;
        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.low)
        {
            antiAliasAndShadowMultiplier = 2f;
        }

        float baseRenderSize = 512;
        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.extreme) { baseRenderSize = 1024f; }
        // Tile texture edge: 512 normally, 1024 on extreme and 256 on low, since low and extreme
        // never coincide.
        float texSize = baseRenderSize / antiAliasAndShadowMultiplier;
        
        float xx1 = 0f;
        float zz1 = 0f;

        float length = texSize * MathLib.sqr2;


        // Each profile sets the tile grid and the camera limits. Some limits are adjusted by
        // MGDeviceData ratio values, so they differ per device.
        switch (_lvl.groundConfig)
        {
            case GROUND_CONFIG_PROFILE.small2x2:
                xx1 = 2;
                zz1 = 2;
				_xLimitZoomedOut = 800f/(MGDeviceData.ratioMultier() * MGDeviceData.ratioMultier());
            	_xLimitZoomedIn = 950f/(1 + (MGDeviceData.ratioMultier() - 1) * 0.5f);
            	_zTopLimitZoomedOut = -385f;
            	_zTopLimitZoomedIn = 50f;
            	_zBottomLimitZoomedOut = -1735f;
            	_zBottomLimitZoomedIn = -2500f;
            	_xLimitForCamRotateY = 1225f/MGDeviceData.ratioMultier();
  				_mapZoomLevel = 3170;
                break;

            case GROUND_CONFIG_PROFILE.square3x3:
                xx1 = 3;
                zz1 = 3;
                _xLimitZoomedOut = 1060f/MGDeviceData.ratioMultier();
                _xLimitZoomedIn = 1420f * MGDeviceData.ratioMultier() - MGDeviceData.ratioSurplusP() * 1525f;
                
                _zTopLimitZoomedOut = 80f;
                _zTopLimitZoomedIn = 800f;
                _zBottomLimitZoomedOut = -2200f;
                _zBottomLimitZoomedIn = -3370f;
                _xLimitForCamRotateY = 2400f/MGDeviceData.ratioMultier();
                _mapZoomLevel = 4200;
                break;

            case GROUND_CONFIG_PROFILE.tall2x4:
                // Leaves xx1 and zz1 at 0 and changes no limits, so no tiles are created.
                break;

            case GROUND_CONFIG_PROFILE.wide4x2:
                xx1 = 4;
                zz1 = 2;
                _xLimitZoomedOut = 2000f/MGDeviceData.ratioMultier() - MGDeviceData.ratioSurplusP() * 600f;
                _xLimitZoomedIn = 2000f * MGDeviceData.ratioMultier() - MGDeviceData.ratioSurplusP() * 2200f;

                _zTopLimitZoomedOut = -580f;
                _zTopLimitZoomedIn = -50f;
                _zTopLimitMidFactor = 150f;
                _zBottomLimitZoomedOut = -1420f;
                _zBottomLimitZoomedIn = -2300f;
                _xLimitForCamRotateY = 2100f;
                _mapZoomLevel = 4200;
                break;

            default:
                break;
        }

        // Zoom comes from the level in all cases; the camera jumps to the level's target only when
        // one is set, placed 1000 up and 1000 back from it.
        _cameraZoomLevel = _lvl.initialCameraZoom;
        if (_lvl.initialCameraTarget != null)
        {           
            _mapScaleDistanceRange = _mapZoomLevel;
            _targetCamPosition = _lvl.initialCameraTarget.transform.position + new Vector3(0, 1000f, -1000f);
            _currentCamPosition = _targetCamPosition;
            mapCamera.transform.position = _currentCamPosition;
        }
        // easeOverride makes the camera land on its target this frame instead of easing in from
        // the previous level's view.
        updateCamera(true);

       
        // The collider spans the grid: for small2x2 at 512 px and multiplier 1, x is 512 × 1 × 2 ×
        // 2 = 2048 units, and z uses the sqr2-scaled length the same way.
        groundCollider.transform.localScale = new Vector3(texSize * antiAliasAndShadowMultiplier * xx1 * 2, 200f, length * antiAliasAndShadowMultiplier * zz1 * 2);
        groundCollider.transform.position = new Vector3(0, -100f, 0);

        // instantiate prefabs to bake onto the ground in RTT
        MGBaseObject groundObj = null;
        switch (_lvl.groundTexture)
        {
            case (GROUND_TEXTURE.steamCrust):
                groundObj = createObjectFromPrefab(OTTTDAssets.instance.ground_steamcrust);
                break;
            case (GROUND_TEXTURE.horror):
                groundObj = createObjectFromPrefab(OTTTDAssets.instance.ground_horror);
                break;
            case (GROUND_TEXTURE.robo):
                groundObj = createObjectFromPrefab(OTTTDAssets.instance.ground_robo);
                break;
            default:
                groundObj = createObjectFromPrefab(OTTTDAssets.instance.ground_steamcrust);
                Debug.LogError("> invalid ground texture");
                break;
        }
        
        // The ground prefab goes on the decal layer, which the tile cameras render, and is
        // destructed after the first bake.
        groundObj.y = -500;
        groundObj.z = 500;
        groundObj.gameObject.layer = groundDecals.layer;
        _groundBakeArray.Add(groundObj);

        
        int iBakePos = 0;

        if (_lvl.namedPositionalNodesContainer != null)
        {
            // Dictionary.Add throws on duplicate names, so the child names under this container
            // must be unique.
            foreach (Transform child in _lvl.namedPositionalNodesContainer.transform)
            {
                _namedPositionNodes.Add(child.gameObject.name, child.position);
            }
        }

        // Scenery is kept for the shadow bake; decals are kept for the decal bake.
        _solidScenery.AddRange(_lvl.getSolidScenery());
        _prefabDecalArray.AddRange(_lvl.getGroundDecals());

        // Every chain starting at a base node is flattened, registered with the unit manager in
        // order, and then its editor nodes are destroyed.
        for (i = 0; i < _lvl.wpBaseNodes.Count; i++)
        {
            GameObject gg = _lvl.wpBaseNodes[i];
            GE_EditorWayPoint curWp = gg.GetComponent<GE_EditorWayPoint>();
            if (curWp != null)
            {
                List<GE_EditorWayPoint> ewpList = new List<GE_EditorWayPoint>();
                // The base node is added first; linkWPNodesInList appends the rest starting from
                // nextNode, so order runs start to end.
                ewpList.Add(curWp);

                if (curWp.nextNode != null)
                {
                    this.linkWPNodesInList(ewpList, curWp.nextNode);
                }


                for (int jj = 0; jj < ewpList.Count; jj++)
                {
                    GE_EditorWayPoint currentUSEBackNode = ewpList[jj];                    

                    _unitManager.addWaypoint(currentUSEBackNode);


                    //destroy the editor wp nodes
                    Destroy(currentUSEBackNode.gameObject);
                }
            }
        }
        
        // Every child of towerPlacements becomes a hidden install-point tower with its own drop.
        // Children without GE_TowerPlacement get a default reveal.
        foreach (Transform artificalForwardPos in _lvl.towerPlacements.transform)
        {
            

            GE_TowerPlacement towerPlacement = artificalForwardPos.gameObject.GetComponent<GE_TowerPlacement>();
            

            GE_BaseTower empty = this._unitManager.spawnTowerFromPrefab(OTTTDAssets.instance.tower_installPoint);
            empty.transform.position = artificalForwardPos.position;
            // Hidden until its drop lands.
            empty.gameObject.SetActive(false);

            GE_DelayedDeployment delayedPlacement = createTypedObjectFromPrefab<GE_DelayedDeployment>(OTTTDAssets.instance.delayedTowerDeployment);
            delayedPlacement.transform.position = artificalForwardPos.transform.position;
            delayedPlacement.unit = empty;
            delayedPlacement.dropBlurScale = 0.500f;
            delayedPlacement.motionLineOffsetWidth = 40f;

            delayedPlacement.landingSound = "towerThud";

            // Kept in the list even when not started now, so handleCustomDeploy can start it by ID
            // later.
            _delayedTowerPlacements.Add(delayedPlacement);

            
            if (towerPlacement != null)
            {
                if (towerPlacement.identifierName != string.Empty)
                {
                    // First placement with a given name keeps the key.
                    if (!_identifiableTowers.ContainsKey(towerPlacement.identifierName))
                    {
                        _identifiableTowers.Add(towerPlacement.identifierName, empty);
                    }
                }
                
                if (towerPlacement.prebuiltTowerType != GE_GameConst.towerArchType.NONE)
                {                    
                    // Prebuilt turret installed at the placement's level.
                    empty.installTurret(towerPlacement.prebuiltTowerType, false, towerPlacement.prebuiltLevel);
                    if (towerPlacement.prebuiltHealthP != 1f)
                    {
                        // The stored percentage is clamped in place, then the missing part is
                        // dealt as special damage. For example 0.4 of a 1000 base health deals
                        // 600.
                        if (towerPlacement.prebuiltHealthP < 0) { towerPlacement.prebuiltHealthP = 0f; }
                        if (towerPlacement.prebuiltHealthP > 1f) { towerPlacement.prebuiltHealthP = 1f; }

                        empty.dealDamage(empty.healthBase * (1f - towerPlacement.prebuiltHealthP), GE_GameConst.dmgType.special, null);
                    }

                    // The turret's weapon stays hidden along with the tower until the drop lands.
                    if (empty.getWPN() != null)
                    {
                        empty.getWPN().gameObject.SetActive(false);
                    }
                }
                                
                delayedPlacement.deploymentID = towerPlacement.identifierName;
                delayedPlacement.deployMSG = empty.UnitName;
                delayedPlacement.markerScale = 3f;

                // Drop choice: default with a turret starts now after 3–4 s; not default with a
                // turret waits 3 s for a custom trigger; not default without one reveals after 1–2
                // s once triggered; default without a turret gets no mode set and is not started.
                if (towerPlacement.deployedByDefault)
                {
                    if (empty.hasInstallation())
                    {
                        delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.hasInstall_customDeploy, 3.00f + Random.value * 1.00f);
                        delayedPlacement.initateDeployment();
                    }
                    
                    
                }

                if (!towerPlacement.deployedByDefault && empty.hasInstallation())
                {
                    delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.hasInstall_customDeploy, 3.00f);
                }

                if (!towerPlacement.deployedByDefault && !empty.hasInstallation())
                {
                    delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.noInstall_customReveal, 1.00f + Random.value * 1.00f);
                }
            }
            else
            {
                // Placements without the component get a 1–3.5 s normal reveal and are not started
                // here.
                delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.noInstall_normalReveal, 1.00f + Random.value * 2.50f);
            }

            // Unity defers Destroy to the end of the frame, so destroying the child does not break
            // the ongoing foreach over the parent.
            Destroy(artificalForwardPos.gameObject);
        }

        // Flattened to ground level, then reused by tutorialEvent_HQInbound.
        _hqPosition = new Vector3(_lvl.hqPLacement.transform.position.x, 0f, _lvl.hqPLacement.transform.position.z);

        GE_HeroCorpHQ hq = null;

        if (!tutorialMode)
        {
            hq = _unitManager.spawnHQ(OTTTDAssets.instance.herocorp_hq);
            hq.setPosition(_hqPosition);
            hq.targetPosition = _hqPosition;
            hq.gameObject.SetActive(false);
            // Damage dampening by level: levels 1–3 use 0.30, 4 uses 0.50, 5 uses 0.70, and others
            // keep the prefab's value.
            if (GE_Main.instance.getLevelNum() == 1)
            {
                hq.dmgDampen = 0.30f;
            }

            if (GE_Main.instance.getLevelNum() == 2)
            {
                hq.dmgDampen = 0.30f;
            }

            if (GE_Main.instance.getLevelNum() == 3)
            {
                hq.dmgDampen = 0.30f;
            }

            if (GE_Main.instance.getLevelNum() == 4)
            {
                hq.dmgDampen = 0.50f;
            }

            if (GE_Main.instance.getLevelNum() == 5)
            {
                hq.dmgDampen = 0.70f;
            }


            // The HQ drop starts straight away with a 1 s delay.
            GE_DelayedDeployment delayedPlacement = createTypedObjectFromPrefab<GE_DelayedDeployment>(OTTTDAssets.instance.delayedTowerDeployment);
            delayedPlacement.transform.position = hq.transform.position;
            delayedPlacement.unit = hq;
            delayedPlacement.deployMSG = "mobile HQ inbound";
            delayedPlacement.shakeVel = 200f;
            
            delayedPlacement.landingSound = "hqThud";

            delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.hasInstall_customDeploy, 1f);
            delayedPlacement.initateDeployment();
        }

        if (hq != null)
        {
            // A defence turret is added only for a concrete tower type; NONE, _auto and rift skip
            // it.
            if (_lvl.hqDefenseType != GE_GameConst.towerArchType.NONE && _lvl.hqDefenseType != GE_GameConst.towerArchType._auto && _lvl.hqDefenseType != GE_GameConst.towerArchType.rift)
            {
                GE_BaseTower hqDef = GE_SubSys_UnitManager.instance.spawnTowerFromPrefab(OTTTDAssets.instance.tower_installPoint);
                hqDef.isHQTower = true;
                hq.hqTower = hqDef;
                hqDef.transform.position = hq.towerLoc.transform.position;
                // Parented to the HQ, so the turret moves and is destroyed with it.
                hqDef.transform.parent = hq.transform;                
                hqDef.installTurret(_lvl.hqDefenseType, false, _lvl.hqDefenseLevel);
                // The placement marker and base mesh are hidden so only the turret shows on the
                // HQ.
                hqDef.transform.FindChild("uiTowerPlacementMarker").renderer.enabled = false;

                hqDef.setCurrentWeaponRotation(Quaternion.Euler(new Vector3(0, 90f, 0)));

                hqDef.baseObj.renderer.enabled = false;
                
                
            }
        }

        // Placement marker removed after its position has been copied.
        Destroy(_lvl.hqPLacement);

        _shadowCameras = new List<Camera>();
        
        // Tiles run x-major, so _lvl.groundList must hold at least xx1 × zz1 renderers in that
        // order; iBakePos walks it.
        for (int ii = 0; ii < (int)xx1; ii++)
        {
            for (int jj = 0; jj < (int)zz1; jj++)
            {
                RenderTextureFormat rttFormat = RenderTextureFormat.Default;

                // Colour only, with no depth buffer; each tile is a plain texture the bake cameras
                // paint into.
                RenderTexture tex = new RenderTexture((int)texSize, (int)texSize, 0, rttFormat, RenderTextureReadWrite.Default);
                
                tex.useMipMap = false;
                tex.enableRandomWrite = false;
                tex.depth = 0;
                tex.anisoLevel = 1;
                tex.filterMode = FilterMode.Bilinear;
                // Marks that the texture will be restored after losing its contents, as happens
                // after StoreGroundTexturesInBmp discards them.
                tex.MarkRestoreExpected();
                tex.Create();
                tex.name = "groundTex_" + ii.ToString() + "/" + jj.ToString();
                _rttGroundTextures.Add(tex);



               Shader sh = Shader.Find("Custom/MGFastTexture");
                if (!sh)
                {
                    Debug.LogError("GE_GameMap > ground instance - can't find shader: Unlit/Texture");
                }
                
                Material mat = new Material(sh);

                mat.name = "rtt" + tex.name;
                mat.SetTexture("_MainTex", tex);
                _rttGroundMaterials.Add(mat);


                // The tile renderer shows its own render texture through this material.
                _lvl.groundList[iBakePos].renderer.material = mat;

                GameObject cm = new GameObject("rttCam");

                Camera camera = cm.AddComponent<Camera>();
                _rttCameras.Add(camera);

                // Disabled so it does not render every frame; bakes enable it, call Render once
                // and disable it again.
                cm.gameObject.SetActive(false);

                // Starting from 0, the XOR sets just the groundDecals and shrap layer bits. & 0x1f
                // keeps the shift in 0..31; a missing layer name, -1, becomes 31.
                camera.cullingMask = 0;
                camera.cullingMask ^= 1 << (LayerMask.NameToLayer("groundDecals") & 0x1f);
                camera.cullingMask ^= 1 << (LayerMask.NameToLayer("shrap") & 0x1f);

                camera.transparencySortMode = TransparencySortMode.Orthographic;
                camera.renderingPath = RenderingPath.Forward;

                camera.targetTexture = tex;
                // 1000 up and 1000 back at 45° pitch puts the tile centre on the view axis,
                // matching the main camera's angle.
                camera.transform.position = _lvl.groundList[iBakePos].gameObject.transform.position + new Vector3(0f, 1000f, -1000f);
                camera.transform.rotation = Quaternion.Euler(new Vector3(45f, 0f, 0f));


                camera.orthographic = true;
                camera.orthographicSize = 512f;
                camera.farClipPlane = 3000;
                camera.aspect = 1f;
                // Not clearing means each render draws over what is already there, which is how
                // bakes accumulate in the tile.
                camera.clearFlags = CameraClearFlags.Nothing;
                camera.backgroundColor = Color.cyan;


                // Parented to the tile, so the camera is removed with it.
                cm.transform.parent = _lvl.groundList[iBakePos].gameObject.transform;


                GameObject sm = new GameObject("shadowCam");

                Camera shadowCamera = sm.AddComponent<Camera>();

                sm.transform.parent = _lvl.groundList[iBakePos].gameObject.transform;
                _shadowCameras.Add(shadowCamera);

                sm.gameObject.SetActive(false);

                shadowCamera.cullingMask = 0;
                // Draws only the solidColliders layer, into the same texture as the decal camera.
                shadowCamera.cullingMask ^= 1 << (LayerMask.NameToLayer("solidColliders") & 0x1f);

                shadowCamera.targetTexture = tex;
                // Straight down from 2000 above. Size 512 × 1.41 ≈ 722 with aspect 0.709 frames
                // the tile from overhead.
                shadowCamera.transform.position = _lvl.groundList[iBakePos].gameObject.transform.position + new Vector3(0f, 2000f, 0f);
                shadowCamera.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));


                shadowCamera.orthographic = true;
                shadowCamera.orthographicSize = 512 + 512 * 0.41f;
                shadowCamera.farClipPlane = 10000;
                shadowCamera.aspect = 0.709f;
                shadowCamera.clearFlags = CameraClearFlags.Nothing;
                shadowCamera.backgroundColor = Color.cyan;
                
                // ---

                iBakePos++;
            }
        }

        
        // Decals first, then shadows on top. Both bakes finish before the mission loads.
        this.renderGroundDecals(); // an initial bake, this will feed back to loading
        this.renderEnvironmentalShadows();
        
        

        _missionManager.clearMissionData();

        // Endless and campaign missions load through different entry points of the mission
        // manager.
        if (GE_Main.instance.endlessMode)
        {
            _missionManager.loadEndlessMission(missionName);
        }
        else
        {
            _missionManager.loadMission(missionName);
            
        }

        // Tutorials start at once; other missions start elsewhere.
        if (tutorialMode) { GE_SubSys_MissionManager.instance.beginMission();}

        // Read after the mission loaded, since startingCash comes from the mission.
        _buildMoney = _missionManager.startingCash;

        // Combines the static solid colliders' meshes for batched drawing; this happens after the
        // shadow bake has put the scenery back.
        StaticBatchingUtility.Combine(_lvl.solidCollidersContainer);
        
        if (GE_Main.instance.endlessMode)
        {
            // Level number is one-based and zero-padded: level index 4 on map "x" is sent as "05 -
            // x".
            CALVAVEX_Tracking.Event("Game", "Endless Start", (GE_Main.instance.getLevelNum() + 1).ToString("D2") + " - " + mapName);
        }
        else
        {
            CALVAVEX_Tracking.Event("Game", "Start", (GE_Main.instance.getLevelNum() + 1).ToString("D2") + " - " + mapName);
        }

        MissionDuration = 0;


        
        
    }

    //these are functions for store and restore the ground textures when lost when switching apps.
    public void StoreGroundTexturesInBmp()
    {
        //we loop through the ground texture cameras from the last to the first because they are rendered from l-r, back-front
        //so at the end of this render process we have cam rendering the nearest floor texture for zero texture recovery.



        _unfocusTextures = new Texture2D[_rttCameras.Count];
        // Reads each tile back into a CPU texture through RenderTexture.active and then discards
        // the GPU contents. Indices match _rttGroundTextures, so the restore can blit them back
        // one for one.
        for (i = (_rttCameras.Count - 1); i >= 0; i--)
        {
            _unfocusTextures[i] = new Texture2D(_rttGroundTextures[i].width, _rttGroundTextures[i].height);
            _unfocusTextures[i].filterMode = FilterMode.Point;
            RenderTexture.active = _rttGroundTextures[i];
            _unfocusTextures[i].ReadPixels(new Rect(0, 0, (float)_rttGroundTextures[i].width, (float)_rttGroundTextures[i].height), 0, 0);
            _unfocusTextures[i].Apply();
            RenderTexture.active = null;
            // The active render texture is cleared before the discard, so later drawing is not
            // left targeting the tile.
            _rttGroundTextures[i].DiscardContents();
        }
    }

    public void RestoreGroundTexturesFromBmp()
    {
        Debug.Log("--------------------------------------------- restore");

        // Restores only when the copy count still matches the tile count, then frees each copy.
        // The copies are dropped in every case.
        if (_unfocusTextures != null)
        {
            if (_unfocusTextures.Length == _rttCameras.Count)
            {
                for (i = (_rttCameras.Count - 1); i >= 0; i--)
                {
                    Graphics.Blit(_unfocusTextures[i], _rttGroundTextures[i]);
                    Destroy(_unfocusTextures[i]);
                }
            }
        }
        _unfocusTextures = null;

    }


    
    public void initHeroBasics(GE_BaseHero heroUnit, Vector3 inStartPosition)
    {
        // Places the hero, sets scale 1.85, faces 135° and links hit-state materials.
        heroUnit.setPosition(inStartPosition);
        heroUnit.transform.localScale = Vector3.one * 1.85f;

        heroUnit.setCurrentTurnRotation(Quaternion.Euler(new Vector3(0f, 135f, 0f)));
        heroUnit.setCurrentTurnRotation(Quaternion.Euler(new Vector3(0f, 135f, 0f)));
        heroUnit.setCurrentWeaponRotation(Quaternion.Euler(new Vector3(0f, 135, 0f)));

        heroUnit.findAndLinkHitStateMaterials(null);
    }

    public void hideSpawnPlacements()
    {
        // Hides placements so they are not drawn; spawnHerocorp destroys them outright.
        foreach (Transform forwardPos in _lvl.heroPlacements.transform)
        {
            forwardPos.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// autoStart uses the level's recommended heroes A, B, C in order; otherwise the player's
    /// active slots are used. Every placement is destroyed, whether or not a hero landed on it.
    /// </summary>
    public void spawnHerocorp(bool autoStart = false)
    {
        List<GE_HeroDataFile> herolist = null;
        if (autoStart)
        {
            herolist = new List<GE_HeroDataFile>();

            if (_lvl.recommendedHeroA != GE_HeroDataFile.ENUM_HeroClass.UNUSED)
            {
                herolist.Add(GE_GameData.getHerobyClass(_lvl.recommendedHeroA));
            }

            if (_lvl.recommendedHeroB != GE_HeroDataFile.ENUM_HeroClass.UNUSED)
            {
                herolist.Add(GE_GameData.getHerobyClass(_lvl.recommendedHeroB));
            }

            if (_lvl.recommendedHeroC != GE_HeroDataFile.ENUM_HeroClass.UNUSED)
            {
                herolist.Add(GE_GameData.getHerobyClass(_lvl.recommendedHeroC));
            }
        }

        int heroIndexToTake = 0;

        bool activeHeroSlot1Placed = false;
        bool activeHeroSlot2Placed = false;
        bool activeHeroSlot3Placed = false;

        float heroLoadDelay = 0;

        foreach (Transform forwardPos in _lvl.heroPlacements.transform)
        {
            // Placement flattened to ground before the hero is positioned from it.
            forwardPos.position = new Vector3(forwardPos.position.x, 0f, forwardPos.position.z);
            GE_HeroDataFile hdf = null;

            if (autoStart && herolist != null)
            {
                // Once the recommended list runs out, the remaining placements get no hero.
                if (herolist.Count > heroIndexToTake)
                {
                    hdf = herolist[heroIndexToTake];
                    heroIndexToTake++;
                }
            }
            else
            {
                // The first slot with a hero that is present and not yet placed wins. The placed
                // flags persist across placements, so slots 1 = -1, 2 = 5, 3 = 7 give hero 5, then
                // hero 7, then none.
                for (int i = 0; i < 3; i++)
                {
                    switch (i + 1)
                    {
                        case 1:
                            if (GE_GameData.getActiveHeroSlot1() > -1 && !activeHeroSlot1Placed)
                            {
                                if (GE_GameData.getHeroTeam().ContainsKey(GE_GameData.getActiveHeroSlot1()))
                                {
                                    hdf = GE_GameData.getHeroTeam()[GE_GameData.getActiveHeroSlot1()];
                                    activeHeroSlot1Placed = true;
                                }
                            }
                            break;
                        case 2:
                            if (GE_GameData.getActiveHeroSlot2() > -1 && !activeHeroSlot2Placed)
                            {
                                if (GE_GameData.getHeroTeam().ContainsKey(GE_GameData.getActiveHeroSlot2()))
                                {
                                    hdf = GE_GameData.getHeroTeam()[GE_GameData.getActiveHeroSlot2()];
                                    activeHeroSlot2Placed = true;
                                }
                            }
                            break;
                        case 3:
                            if (GE_GameData.getActiveHeroSlot3() > -1 && !activeHeroSlot3Placed)
                            {
                                if (GE_GameData.getHeroTeam().ContainsKey(GE_GameData.getActiveHeroSlot3()))
                                {
                                    hdf = GE_GameData.getHeroTeam()[GE_GameData.getActiveHeroSlot3()];
                                    activeHeroSlot3Placed = true;
                                }
                            }
                            break;
                    }

                    if (hdf != null)
                    {
                        break;
                    }
                }
            }

            if (hdf != null)
            {
                // The died flag is reset per mission. A dead hero gets a premium revive attempt
                // and is skipped if still dead afterwards.
                hdf._diedDuringMission = false;

                if (hdf.IsDead)
                {
                    GE_GameData.TryPremiumReviveHero(hdf);
                }
            }

            if (hdf != null && !hdf.IsDead)
            {
                // The prefab is looked up by the hero class's enum name.
                GE_BaseHero heroUnit = _unitManager.spawnHeroFromPrefab(OTTTDAssets.instance.getHeroTransformByName(hdf.heroClass.ToString()));
                heroUnit.UnitName = hdf.heroName;

                // XP snapshot taken before the mission, so gains can be measured later.
                hdf.xpAtStartOfMission = hdf.xp;

                heroUnit.datafile = hdf;

                // Health is set first, then equipment and skills are initialised.
                heroUnit.setUnitHealth(heroUnit.datafile.getHeroHealth());
                heroUnit.initEquipment();
                heroUnit.initSkills();

                initHeroBasics(heroUnit, forwardPos.transform.position);

                string ability1name = string.Empty;
                string ability2name = string.Empty;

                string weaponTag = string.Empty;

                if (heroUnit.getActiveAbilities().Count > 0)
                {
                    ability1name = heroUnit.getActiveAbilities()[0].skillName;
                }

                if (heroUnit.getActiveAbilities().Count > 1)
                {
                    ability2name = heroUnit.getActiveAbilities()[1].skillName;
                }

                if (heroUnit.getWPN() != null)
                {
                    weaponTag = heroUnit.getWPN().weaponName;
                }

                // The two ability names are sorted so loadouts compare regardless of slot order.
                // Missing abilities are empty strings, which sort first.
                string[] abilityAndWeaponTagList = new string[] { ability1name, ability2name };
                System.Array.Sort(abilityAndWeaponTagList);
                string str = abilityAndWeaponTagList[0] + " / " + abilityAndWeaponTagList[1];

                if (GE_Main.instance.endlessMode)
                {
                    CALVAVEX_Tracking.Event("Game", "Endless Hero Skill Loadout " + heroUnit.datafile.heroClass.ToString(), str, -1);
                    CALVAVEX_Tracking.Event("Game", "Endless Hero Weapon Loadout " + heroUnit.datafile.heroClass.ToString(), weaponTag, -1);
                }
                else
                {
                    CALVAVEX_Tracking.Event("Game", "Hero Skill Loadout " + heroUnit.datafile.heroClass.ToString(), str, -1);
                    CALVAVEX_Tracking.Event("Game", "Hero Weapon Loadout " + heroUnit.datafile.heroClass.ToString(), weaponTag, -1);
                }

                GE_DelayedDeployment delayedPlacement = createTypedObjectFromPrefab<GE_DelayedDeployment>(OTTTDAssets.instance.delayedTowerDeployment);
                delayedPlacement.transform.position = forwardPos.transform.position;
                delayedPlacement.unit = heroUnit;
                delayedPlacement.dropBlurScale = 0.33f;
                delayedPlacement.motionLineOffsetWidth = 25f;
                delayedPlacement.landingSound = "heroThud";
                delayedPlacement.deployPosition = delayedPlacement.transform.position;
                // Parked far above the map until the drop lands at deployPosition.
                heroUnit.setPosition(new Vector3(0, 10000, 0));
                delayedPlacement.deployMSG = "hero inbound";
                delayedPlacement.shakeVel = 50f;
                delayedPlacement.markerScale = 2f;


                // Heroes drop 0.075 s apart: 2.75, 2.825, 2.9 s.
                delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.hasInstall_customDeploy, 2.75f + heroLoadDelay);
                delayedPlacement.initateDeployment();

                heroLoadDelay += 0.075f;
                

                _delayedTowerPlacements.Add(delayedPlacement);
            }

            Destroy(forwardPos.gameObject);
        }

        // ---  Build heroteam tag state for analytics

        string[] stuff = new string[] { string.Empty, string.Empty, string.Empty };

        // Each hero's class fills one of three slots, so getHeroes must hold no more than three
        // entries here.
        for (int bb = 0; bb < _unitManager.getHeroes().Count; bb++)
        {
            GE_BaseHero hhh = _unitManager.getHeroes()[bb] as GE_BaseHero;

            if (hhh != null)
            {
                stuff[bb] = hhh.datafile.heroClass.ToString();
            }

           
        }

        // Sorted so the team label is the same for any order; empty slots come first.
        System.Array.Sort(stuff);

        if (GE_Main.instance.endlessMode)
        {
            CALVAVEX_Tracking.Event("Game", "Endless Team Loadout", stuff[0] + " / " + stuff[1] + " / " + stuff[2]);
        }
        else
        {
            CALVAVEX_Tracking.Event("Game", "Team Loadout", stuff[0] + " / " + stuff[1] + " / " + stuff[2]);
        }

        // From level index 6 on, the loadout is also sent with the selected level.
        if (GE_Main.instance.getLevelNum() >= 6)
        {
            if (GE_Main.instance.endlessMode)
            {
                CALVAVEX_Tracking.Event("Game", "Endless Team Loadout" + GE_Main.instance.selectedLevel, stuff[0] + " / " + stuff[1] + " / " + stuff[2]);
            }
            else
            {
                CALVAVEX_Tracking.Event("Game", "Team Loadout " + GE_Main.instance.selectedLevel, stuff[0] + " / " + stuff[1] + " / " + stuff[2]);
            }
        }
    }

    public void handleEngineEvent(string inEventName, float inDuration)
    {
        

        switch (inEventName)
        {
            case ("spawnVillain"):

                // The villain uses the rocketeer class and prefab, with fresh hero data, and is
                // placed at the world origin.
                GE_HeroDataFile villainData = GE_GameData.createNewHero(GE_HeroDataFile.ENUM_HeroClass.rocketeer);
                GE_BaseHero villain = _unitManager.spawnVillainFromPrefab(OTTTDAssets.instance.hero_rocketeer);

                Debug.Log("villainData: " + villainData);

                villain.datafile = villainData;
                villain.setUnitHealth(villain.datafile.getHeroHealth());
                villain.initSkills();

                villain.setPosition(Vector3.zero);
                villain.transform.localScale = Vector3.one * 1.85f;                

                villain.setCurrentTurnRotation(Quaternion.Euler(new Vector3(0f, 135f, 0f)));
                villain.setCurrentTurnRotation(Quaternion.Euler(new Vector3(0f, 135f, 0f)));
                villain.setCurrentWeaponRotation(Quaternion.Euler(new Vector3(0f, 135, 0f)));

                Debug.Log("villain.datafile: " + villain.datafile);

                // initVillain runs after data, health and skills are set.
                villain.initVillain();

                break;

            case ("latentTechUnlock"):

                // Global tech level from world and level: world 2, level index 3 gives 3 + 1 + 10
                // = 14.
                int assignLevel = GE_Main.instance.getLevelNum() + 1 + (GE_Main.instance.getWorldNum() - 1) * 10;

                Debug.Log("newTechlevel: " + assignLevel);

                // The tip shows only when this raises the stored tech level; the new value is
                // written either way.
                bool drop = (GE_GameData.getTechLevel() < assignLevel);

                GE_GameData.setTechLevel(assignLevel);

                //get tech message, show
                if (drop)
                {
                    UI_Screen_Gameplay.instance.showTechTip(assignLevel, true);
                }

                break;

            case ("handHold_secondContact"):
                // These tags wait until Update sees the HQ below half health.
                _handHoldDeployments.Add("energyDeploy_handHold");
                _handHoldDeployments.Add("energyDeploy_handHoldB");
                break;

            case ("deselectHero"):

                if (_unitManager != null)
                {
                    // Deselects only when exactly one unit is selected and it is a hero.
                    if (_unitManager.getSelectedUnits().Count == 1)
                    {
                        GE_BaseHero hero = _unitManager.getSelectedUnits()[0] as GE_BaseHero;
                        if (hero != null)
                        {
                            _unitManager.deselectUnits();
                        }
                    }
                }

                break;

            // Starts the three tutorial build points by deployment ID.
            case ("tutorialEvent_revealBuildPoints"):
                this.handleCustomDeploy("deploy_B");
                this.handleCustomDeploy("deploy_C");
                this.handleCustomDeploy("deploy_D");
                break;

            case ("tutorialEvent_firstBuildPoint"):


                if (_identifiableTowers.ContainsKey("deploy_A"))
                {
                    targetCameraOnObject(_identifiableTowers["deploy_A"], 1f);

                    // The marker is 330 above the tower and has a ground marker directly below it.
                    UIO_HUDMapMarker UIO_HUDMapMarker = createLabelledMapMarker(_identifiableTowers["deploy_A"].transform.position + new Vector3(0f, 330, 0f), "build a gatling tower here");
                    UIO_HUDMapMarker.setGroundMarker(new Vector3(UIO_HUDMapMarker.transform.position.x, 0, UIO_HUDMapMarker.transform.position.z));
                }

                break;

            case ("tutorialEvent_dragHint"):

                // Laid flat by rotating 90° on x; Update flashes it blue and white until the pan
                // condition removes it.
                _panDragHint = createSpriteNamed("gPanDragHint");
                _panDragHint.transform.Rotate(90, 0, 0);
                _panDragHint.transform.position = new Vector3(-175, 10, 500);


                break;

            case ("tutorialEvent_HQInbound"):

                GE_HeroCorpHQ hq = _unitManager.spawnHQ(OTTTDAssets.instance.herocorp_hq);
                hq.setPosition(_hqPosition);
                hq.targetPosition = _hqPosition;


                // Zoom is capped at 0.33 so the HQ drop is visible.
                if (_cameraZoomLevel > 0.33f)
                {
                    _cameraZoomLevel = 0.33f;
                }

                // The tutorial HQ cannot die.
                hq.canDie = false;
                

                hq.gameObject.SetActive(false);

                GE_DelayedDeployment delayedPlacement = createTypedObjectFromPrefab<GE_DelayedDeployment>(OTTTDAssets.instance.delayedTowerDeployment);
                delayedPlacement.transform.position = hq.transform.position;
                delayedPlacement.unit = hq;
                delayedPlacement.deployMSG = "mobile HQ inbound";
                delayedPlacement.shakeVel = 200f;
                
                delayedPlacement.landingSound = "hqThud";

                delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.hasInstall_customDeploy, 1f);
                delayedPlacement.initateDeployment();
                
                
                // Same turret rules as in loadMapAndMission: no turret for NONE, _auto or rift.
                if (_lvl.hqDefenseType != GE_GameConst.towerArchType.NONE && _lvl.hqDefenseType != GE_GameConst.towerArchType._auto && _lvl.hqDefenseType != GE_GameConst.towerArchType.rift)
                {
                    GE_BaseTower hqDef = GE_SubSys_UnitManager.instance.spawnTowerFromPrefab(OTTTDAssets.instance.tower_installPoint);
                    hqDef.isHQTower = true;
                    hqDef.transform.position = hq.towerLoc.transform.position;
                    hqDef.transform.parent = hq.transform;                
                    hqDef.installTurret(_lvl.hqDefenseType, false, _lvl.hqDefenseLevel);

                    hqDef.transform.FindChild("uiTowerPlacementMarker").renderer.enabled = false;

                    hqDef.setCurrentWeaponRotation(Quaternion.Euler(new Vector3(0, 90f, 0)));
                }
                



                targetCameraOnObject(hq, 1f);


                break;

            case ("tutorialEvent_spawnHero"):

                // Heroes come from the player's slots, and the view goes to the HQ.
                spawnHerocorp(false);
                targetCameraOnObject(_unitManager.getHQ(), 1f);

                break;

            case ("tutorialEvent_spawnTowers"):

                // Both tutorial towers are started by ID; the camera focuses only if a hero
                // exists.
                if (_identifiableTowers.Count > 0)
                {
                    this.handleCustomDeploy("tutorialTower_A");
                    this.handleCustomDeploy("tutorialTower_B");

                    if (_unitManager.getHeroes().Count > 0)
                    {
                        targetCameraOnObject(_identifiableTowers["tutorialTower_A"], 1f);
                    }
                }

                break;

            case ("tutorialEvent_A"):

                if (_unitManager.getHeroes().Count > 0)
                {
                    // The first hero cannot die during the tutorial.
                    _unitManager.getHeroes()[0].canDie = false;

                    UIO_HUDMapMarker UIO_HUDMapMarker = createLabelledMapMarker(_unitManager.getHeroes()[0].transform.position + new Vector3(0f, 260, 0f), "tap unit to select");
                    UIO_HUDMapMarker.setGroundMarker(new Vector3(UIO_HUDMapMarker.transform.position.x, 0, UIO_HUDMapMarker.transform.position.z));
                }

                break;

            case ("tutorialEvent_B"):

                if (_namedPositionNodes.ContainsKey("A"))
                {
                    UIO_HUDMapMarker UIO_HUDMapMarker = createLabelledMapMarker(_namedPositionNodes["A"] + new Vector3(0f, 260, -50f), "move unit to this location");
                    UIO_HUDMapMarker.setGroundMarker(new Vector3(UIO_HUDMapMarker.transform.position.x, 0, UIO_HUDMapMarker.transform.position.z));

                    targetCameraOnObject(UIO_HUDMapMarker, 1f);

                    if (_cameraZoomLevel > 0.8f)
                    {
                        _cameraZoomLevel = 0.8f;
                    }

                }

                break;

            case ("tutorialEvent_E"):
                if (_namedPositionNodes.ContainsKey("B") && _identifiableTowers.ContainsKey("tutorialTower_B"))
                {
                    UIO_HUDMapMarker UIO_HUDMapMarker = createLabelledMapMarker(_namedPositionNodes["B"] + new Vector3(0f, 350, 0f), "stand near tower to repair it");
                    UIO_HUDMapMarker.setGroundMarker(new Vector3(UIO_HUDMapMarker.transform.position.x, 0, UIO_HUDMapMarker.transform.position.z));

                    targetCameraOnObject(_identifiableTowers["tutorialTower_B"], 1f);

                }

                break;

            case ("tutorialEvent_F"):

                // Stays true only when no hero has the ultratower ability.
                bool hasUlt = true;

                foreach (GE_BaseHero checker in _unitManager.getHeroes())
                {
                    foreach (GE_BaseActiveAbility checkChecker in checker.getActiveAbilities())
                    {
                        if (checkChecker.skillName == "ultratower")
                        {
                            hasUlt = false;
                        }
                    }
                }

                // Adds UI cards once per hero; hasAbilitiesInUI stops repeats on later events.
                if (tutorialMode)
                {
                    foreach (GE_BaseHero heroItem in _unitManager.getHeroes())
                    {
                        if (!heroItem.hasAbilitiesInUI)
                        {
                            UI_Screen_Gameplay.instance.addHeroCard(heroItem);
                            UI_Screen_Gameplay.instance.addHeroAbilityCards(heroItem);

                            heroItem.hasAbilitiesInUI = true;
                        }

                    }

                }

                if (_unitManager.getHeroes().Count > 0)
                {
                    if (!hasUlt)
                    {
                        // The tip is shown only when some hero has ultratower.
                        UIO_HUDMapMarker UIO_HUDMapMarker = createLabelledMapMarker(_identifiableTowers["tutorialTower_B"].transform.position + new Vector3(-130, 160, -50), "tap ability to ready it", -1,"gTutorialTipbox_B",35);
                        UIO_HUDMapMarker.z = -50f;
                        // Moved to the UI layer so it draws with the HUD, not the map.
                        MGTools.recursiveLayerChange(UIO_HUDMapMarker.transform, "UI");

                        GE_BaseHero heroTip = _unitManager.getHeroes()[0] as GE_BaseHero;
                        if (heroTip != null)
                        { 
                            if (heroTip.heroCard.abilityCardA != null)
                            {
                                // Sits the marker beside ability card A: offset from its x by half
                                // of each width, at the same y.
                                UIO_HUDMapMarker.x = heroTip.heroCard.abilityCardA.x + (heroTip.heroCard.abilityCardA.w / 2f) + (UIO_HUDMapMarker.w / 2f);
                                UIO_HUDMapMarker.y = heroTip.heroCard.abilityCardA.y;
                            }
                        }
                        
                    }
                }

                break;

            case ("tutorialEvent_G"):

                // Same check as tutorialEvent_F: stays true only if no hero has ultratower.
                bool hasUlt2 = true;

                foreach (GE_BaseHero checker in _unitManager.getHeroes())
                {
                    foreach (GE_BaseActiveAbility checkChecker in checker.getActiveAbilities())
                    {
                        if (checkChecker.skillName == "ultratower")
                        {
                            hasUlt2 = false;
                        }
                    }
                }

                if (!hasUlt2)
                {
                    if (_identifiableTowers.ContainsKey("tutorialTower_B"))
                    {
                        UIO_HUDMapMarker UIO_HUDMapMarker = createLabelledMapMarker(_identifiableTowers["tutorialTower_B"].transform.position + new Vector3(0f, 295f, 0f), "target the ability on this tower");
                        UIO_HUDMapMarker.setGroundMarker(new Vector3(UIO_HUDMapMarker.transform.position.x, 0, UIO_HUDMapMarker.transform.position.z));

                        targetCameraOnObject(_identifiableTowers["tutorialTower_B"], 1f);
                    }
                }

                break;

            case ("clearMarkers"):
                this.clearMarkers();
                break;

            case ("zoomout0"):
                // Full zoom-out, clamped later by updateCamera's rules.
                _cameraZoomLevel = 0f;
                break;

            case ("zoomout20"):
                // Caps zoom at 0.2 without zooming in.
                if (_cameraZoomLevel > 0.2f)
                {
                    _cameraZoomLevel = 0.2f;
                }
                break;


            case ("sharkBossDown"):

                // Multiple shark bosses may exist; the event acts only when none is left alive.
                bool sharkBossStillRemaining = false;
                
                //check that all shark bosses are really dead. There can be more than one!
                foreach (GE_BaseUnit unit in _unitManager.getEnemies())
                {
                    GE_SharkBoss sb = unit as GE_SharkBoss;
        
                    if (sb != null)
                    {
                        if (!sb.isDead)
                        {
                            sharkBossStillRemaining = true;
                        }
                    }
                }
                
                Debug.Log("#################### SHARK BOSS DOWN sharkBossStillRemaining: " + sharkBossStillRemaining);

                if (!sharkBossStillRemaining)
                {   
                    // Remaining waves are cleared; level index 19 reports zombie sharks, others
                    // the shark boss.
                    _missionManager.clearRemainingWaves();
                    
                    if (GE_Main.instance.getLevelNum() == 19)
                    {
                        UI_Screen_Gameplay.instance.setBossDefeated("ZOMBIE SHARKS");
                        
                        AchievementManager.AchievementZombieSharksDefeated();
                    }
                    else
                    {
                        UI_Screen_Gameplay.instance.setBossDefeated("SHARK BOSS");
                        
                        AchievementManager.AchievementSharkBossDefeated();
                    }
                    // Update now kills one random enemy per second.
                    _enemyApocalypseMode = true;
                }
                
                break;

            case ("krakenDown"):

                Debug.Log("kraken down");
                
                // The kraken has no survivor check: waves clear and apocalypse mode starts at
                // once.
                AchievementManager.AchievementKrakenDefeated();
                _missionManager.clearRemainingWaves();
                UI_Screen_Gameplay.instance.setBossDefeated("KRAKEN");
                _enemyApocalypseMode = true;

                break;

            default:
                Debug.LogWarning("unrecognized engine event: " + inEventName);
                break;
        }

        
    }

    /// <summary>
    /// Returns true when the named tutorial or mission condition holds. Unknown names log a warning
    /// and return false, so they never report met.
    /// </summary>
    public bool getWaitConditionMet(string inEventName)
    {
        switch (inEventName)
        {
            case ("tutorialCondition_camControl"):
                // Met after 800 world units of total pan; the drag hint is removed then.
                if (_panDiffTotalX + _panDiffTotalZ > 800)
                {
                    if (_panDragHint != null)
                    {
                        _panDragHint.destruct();
                        _panDragHint = null;
                    }
                    return true;
                }
                break;

            case ("tutorialCondition_A"):
                if (_unitManager.getHeroes().Count > 0)
                {
                    if (_unitManager.getHeroes()[0].isSelected)
                    {
                        return true;
                    }
                }
                else
                {
                    // With no heroes, the condition counts as met so the tutorial cannot stall.
                    return true;
                }
                break;

            case ("tutorialCondition_B"):
                if (_unitManager.getHeroes().Count > 0)
                {
                    if (_namedPositionNodes.ContainsKey("A"))
                    {
                        Vector3 d = _unitManager.getHeroes()[0].transform.position - _namedPositionNodes["A"];
                        float distance = d.sqrMagnitude;
                        // sqrMagnitude < 10000 means within 100 units of node A.
                        if (distance < 10000f)
                        {
                            return true;
                        }
                    }
                }
                break;

            case ("tutorialCondition_towerA_hasInstallation"):
                if (_identifiableTowers.ContainsKey("deploy_A"))
                {
                    if (_identifiableTowers["deploy_A"].hasInstallation())
                    {
                        return true;
                    }
                }
                break;


            case ("tutorialCondition_E"):

                if (_identifiableTowers.ContainsKey("tutorialTower_B"))
                {
                    // Met when the tower is above 96% health.
                    if (_identifiableTowers["tutorialTower_B"].getHealthP() > 0.96f)
                    {
                        return true;
                    }
                }

                break;

            case ("tutorialCondition_F"):

                bool hasUlt = true;

                foreach (GE_BaseHero checker in _unitManager.getHeroes())
                {
                    foreach (GE_BaseActiveAbility checkChecker in checker.getActiveAbilities())
                    {
                        if (checkChecker.skillName == "ultratower")
                        {
                            hasUlt = false;
                        }
                    }
                }

                // Met when no hero has ultratower, or when any ability is prepped.
                if (hasUlt)
                {
                    return true;
                }

                if (_unitManager.getPreppedAbility() != null)
                {
                    return true;
                }

                break;

            case ("tutorialCondition_G"):
                if (_identifiableTowers.ContainsKey("tutorialTower_B"))
                {
                    bool hasUult = true;

                    foreach (GE_BaseHero checker in _unitManager.getHeroes())
                    {
                        foreach (GE_BaseActiveAbility checkChecker in checker.getActiveAbilities())
                        {
                            if (checkChecker.skillName == "ultratower")
                            {
                                hasUult = false;
                            }
                        }
                    }

                    // Met when no hero has ultratower, or when dmgBoost is on tutorialTower_B or
                    // any tower.
                    if (hasUult)
                    {
                        return true;
                    }

                    if (_identifiableTowers["tutorialTower_B"].getAffectorNamed("dmgBoost") != null)
                    {
                        return true;
                    }

                    foreach (GE_BaseTower tower in _unitManager.getTowers())
                    {
                        if (tower.getAffectorNamed("dmgBoost") != null)
                        {
                            return true;
                        }
                    }
                    
                }

                break;

            case ("allEnemiesDead"):

                // Met when no enemies remain.
                if (_unitManager.getEnemies().Count < 1)
                {
                    return true;
                }

                break;

            default:
                Debug.LogWarning("unrecognized engine condition: " + inEventName);
                break;
        }

        return false;
    }

    /// <summary>
    /// Build, upgrade or transform a tower with a 2 s drop, started at once. The tower takes its
    /// new identity now, and pendingDeployment links it to the drop.
    /// </summary>
    public GE_DelayedDeployment setTowerInstallationInMotion(GE_BaseTower inTower, string inBuildName, bool isUpgrade = false, bool isTransform = false, int inTransformPath = 0)
    {
        GE_DelayedDeployment delayedPlacement = createTypedObjectFromPrefab<GE_DelayedDeployment>(OTTTDAssets.instance.delayedTowerDeployment);
        delayedPlacement.transform.position = inTower.transform.position;
        delayedPlacement.unit = inTower;
        delayedPlacement.dropBlurScale = 0.500f;
        delayedPlacement.motionLineOffsetWidth = 40f;
        delayedPlacement.setMode(GE_DelayedDeployment.ENUM_DelayMode.towerInstall, 2f);

        if (isUpgrade)
        {
            // Upgrade keeps the current type and goes one level higher.
            delayedPlacement.towerInstallationName = inTower.towerIDName;
            
            delayedPlacement.installationLevel = inTower.getCurrentLevel() + 1;

            inTower.setUpgradeNum();
        }
           

        if (isTransform)
        {
            // Transform takes the type from the chosen path, at the level already held in that
            // type, minimum 1. If both flags are set, this overwrites the upgrade's name and
            // level.
            delayedPlacement.towerInstallationName = inTower.getTransormationIDByPathNum(inTransformPath);
            delayedPlacement.installationLevel = inTower.getCurrentLevelByType(delayedPlacement.towerInstallationName);
            if (delayedPlacement.installationLevel < 1) { delayedPlacement.installationLevel = 1; }
        }
            
        if (!isTransform && !isUpgrade)
        {
            // A plain build uses the given name; installationLevel is not set here.
            delayedPlacement.towerInstallationName = inBuildName;
        }



        // Identity changes before landing, so the tower reports its new type while the drop is
        // pending.
        inTower.setTowerIdentity(null, delayedPlacement.towerInstallationName);

        inTower.pendingDeployment = delayedPlacement;

        delayedPlacement.shakeVel = 100f;
        delayedPlacement.deployMSG = "tower inbound";

        delayedPlacement.initateDeployment();
        _delayedTowerPlacements.Add(delayedPlacement);
        
        delayedPlacement.markerScale =  3f;

        // The placement marker is hidden while the drop is in motion.
        inTower.markerObj.SetActive(false);

        return delayedPlacement;
    }

    public void handleCustomDeploy(string inTag)
    {
        if (this._delayedTowerPlacements == null) { return; }

        Debug.Log("custom deploy > inTag: " + inTag);
        bool foundOne = false;

        // Starts every drop with a matching ID, not just the first; a miss is only logged.
        for (int i = 0; i < this._delayedTowerPlacements.Count; i++)
        {
            if (this._delayedTowerPlacements[i].deploymentID == inTag)
            {
                this._delayedTowerPlacements[i].initateDeployment();
                foundOne = true;
            }

        }

        if (!foundOne)
        {
            Debug.Log("handleCustomDeploy > tag not found: " + inTag);
        }
    }

    /// <summary>
    /// Marker with an uppercased label whose width is 50 less than the box. inTimer -1 means no
    /// timer; xOffset moves the label sideways.
    /// </summary>
    public UIO_HUDMapMarker createLabelledMapMarker(Vector3 inPosition, string inLabel, float inTimer = -1,string inBoxSprite = "gTutorialTipbox", float xOffset = 0)
    {

        UIO_HUDMapMarker hudObject = createObjectFromPrefab(OTTTDAssets.instance.mapHUD_labeledMarker) as UIO_HUDMapMarker;
        hudObject.transform.position = inPosition;

        hudObject.setBoxSprite(inBoxSprite);

        if (hudObject == null)
        {
            Debug.LogError("failed to make map marker");
            return null;
        }

        MGSpriteString txt = createCustomObject<MGSpriteString>("markerLabel");
        txt.lineWidth = hudObject.w - 50f;
        txt.transform.parent = hudObject.transform;
        txt.LPZ();

        txt.lx = xOffset;
        // Label sits at local z -1 from the box.
        txt.lz = -1;

        txt.alignment = MGSpriteString.stringAlignment.center;
        txt.vertAlignment = MGSpriteString.stringVerticalAlignment.center;

        txt.setString(inLabel.ToUpper(), "font_OTTTD_heading", Color.white, true);



        if (inTimer != -1)
        {
            hudObject.setTimer(inTimer);
        }

        // Tracked so clearMarkers can remove it.
        _mapMarkers.Add(hudObject);

        return hudObject;
    }

    public void clearMarkers()
    {
        foreach (UIO_HUDMapMarker marker in _mapMarkers)
        {
            // Markers already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (marker != null)
            {
                marker.destruct();
            }
        }

        _mapMarkers.Clear();
    }

    public void setDebrisForBake(GE_DynamicGroundRenderable inObj)
    {
        // renderGibs stamps it into a tile and destructs it once its render count runs out.
        this._debrisBakeArray.Add(inObj);
    }

    private void startGame(MGBaseObject obj)
    {
        // Resets the FX manager.
        this._fxManager.reset();    
    }

    /// <summary>
    /// Tears down the level: objects, FX, shake, mission state, lookups, bake cameras, textures,
    /// materials and baked objects. Lookups are cleared so the next load's Dictionary.Add calls do
    /// not collide.
    /// </summary>
    public void clearMap()
    {
        destructObjects();
        _fxManager.reset();
        shakeCamera(0f);
        
        // non-object based data

        _missionManager.clearMissionData();
        // Suspended so nothing in the mission advances while the map is empty.
        _missionManager.setMissionState(GE_SubSys_MissionManager.missionState.suspended);

        _solidScenery.Clear();
        _namedPositionNodes.Clear();
        _identifiableTowers.Clear();
        _delayedTowerPlacements.Clear();
        

        foreach (Camera cam in _rttCameras)
        {
            Destroy(cam.gameObject);
        }

        _rttCameras.Clear();

        // Null after a completed shadow bake, hence the check.
        if (_shadowCameras != null)
        {
            foreach (Camera cam in _shadowCameras)
            {
                Destroy(cam.gameObject);
            }
            _shadowCameras.Clear();
        }

        foreach (RenderTexture rttt in _rttGroundTextures)
        {
            // Release frees GPU memory; Destroy then removes the asset.
            rttt.Release();
            Destroy(rttt);
        }

        _rttGroundTextures.Clear();

        foreach (Material mat in _rttGroundMaterials)
        {
            Destroy(mat);
        }

        _rttGroundMaterials.Clear();

        foreach (MGBaseObject priorBakes in _debrisBakeArray)
        {
            priorBakes.destruct();
        }

        _debrisBakeArray.Clear();


        foreach (MGBaseObject mgo in _groundBakeArray)
        {
            mgo.destruct();
        }

        _groundBakeArray.Clear();

        foreach (GameObject gg in _prefabDecalArray)
        {
            Destroy(gg);
        }

        _prefabDecalArray.Clear();

        this._levelCheatGibNum = 0f;

        
    }

    public Vector2 getCamPosition()
    {
        // Adds 1000 to z, the same offset loadMapAndMission subtracts when it places the camera
        // behind an initial target.
        return new Vector2(mapCamera.transform.position.x, mapCamera.transform.position.z + 1000);
    }

    public bool getGroundCoordinateFromScreenInput(Vector3 inInput, out Vector3 wc)
    {

        Ray ray = mapCamera.ScreenPointToRay(inInput);
        RaycastHit groundHit;

        // Hits only the groundPlane layer within 10000 units. A miss sets wc to zero and returns
        // false.
        int groundMask = 1 << LayerMask.NameToLayer("groundPlane");
        if (Physics.Raycast(ray, out groundHit, 10000, groundMask))
        {
            wc = groundHit.point;
            return true;
        }

        wc = Vector3.zero;
        return false;
    }

    public void setSelectionRingScale(Vector3 inScale)
    {
        this._selectionRingScale = inScale;
    }

    public void disablePan()
    {
        _panMap = false;
    }

    protected override bool handleDown(int tID, Vector3 tPosition)
    {
        base.handleDown(tID, tPosition);

        // _activePanFingerID is inherited; only that finger's release ends the pan. A missed
        // raycast leaves _panFrom at zero.
        _activePanFingerID = tID;
        _panMap = true;
        this.getGroundCoordinateFromScreenInput(tPosition, out _panFrom);

        return false;
    }

    protected override bool handleMoved(Vector3 tVec, Vector3 tPosition)
    {

        // Only the base behaviour runs; panning is read in updateCamera from _lastInputPosition.
        base.handleMoved(tVec, tPosition);


        return false;
    }
    
    protected override bool handleUp(int tID, Vector3 tPosition)
    {
        base.handleUp(tID, tPosition);

        // On level 0, taps within 40 units of _levelCheatLoc are counted; the 20th unlocks levels
        // and starts 1000 s of gib bursts there.
        if (GE_Main.instance.getLevelNum() == 0)
        {
            Vector3 clickPosition;
            this.getGroundCoordinateFromScreenInput(tPosition, out clickPosition);
            if ((_levelCheatLoc - clickPosition).magnitude < 40f)
            {
                _levelUnlockCheatNum++;

                if (_levelUnlockCheatNum == 20f)
                {
                    string[] args = new string[1];
                    GE_Main.instance.handConsoleCommand_unlocklevels(args);
                    _levelCheatGibNum = 1000f;
                }
            }
        }

        // Only the finger that started the pan ends it.
        if (tID == _activePanFingerID)
        {

            _panMap = false;
            
        }

        return false;
    }

    private void approximateCameraCorrectionAfterZoomChange(float zoomDirection)
    {
        
    }

    protected override bool handlePinchClose(float mag, float ratio, Vector3 centroid)
    {
        // The pinch point is stored; updateCamera then keeps the ground under it fixed.
        _screenCentroid = (Vector2)centroid;
        this.getGroundCoordinateFromScreenInput(centroid, out _worldZoomCentroid);
        _applyCorrectionForZoomCentroid = true;

        // Zoom out by mag × 0.003 × ratio: mag 100 at ratio 1 lowers zoom by 0.3, floored at 0.
        _cameraZoomLevel -= mag * 0.003f * ratio;
        if (_cameraZoomLevel < 0)
        {
            _cameraZoomLevel = 0f;
        }

        if (_cameraZoomLevel > 0f)
        {
            approximateCameraCorrectionAfterZoomChange(-1f);
        }

		_mapScaleCurrent -= mag * 0.003f * ratio;
		if (_mapScaleCurrent < _mapScaleMin)
		{
			_mapScaleCurrent = _mapScaleMin;
		}

        return false;
    }

    protected override bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
    {
		// Opening is tripled, so mag 100 at ratio 1 raises zoom by 0.9, capped at 1.
		mag *= 3f;
        _screenCentroid = (Vector2)centroid;
        this.getGroundCoordinateFromScreenInput(centroid, out _worldZoomCentroid);
        _applyCorrectionForZoomCentroid = true;

        _cameraZoomLevel += mag * 0.003f * ratio;
        if (_cameraZoomLevel > 1f)
        {
            _cameraZoomLevel = 1f;
        }

        if (_cameraZoomLevel < 1f)
        {
            approximateCameraCorrectionAfterZoomChange(1f);
        }

		_mapScaleCurrent += mag * 0.003f * ratio;
		if (_mapScaleCurrent > _mapScaleMax)
		{
			_mapScaleCurrent = _mapScaleMax;
		}

        return false;
    }

    protected override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
    {
        // Each wheel notch moves zoom and map scale by 0.1; a zero delta only records the
        // centroid.
        _screenCentroid = (Vector2)mousePosition;
        this.getGroundCoordinateFromScreenInput(mousePosition, out _worldZoomCentroid);
        _applyCorrectionForZoomCentroid = true;

      
        if (wDelta > 0)
        {
            _mapScaleCurrent += 0.1f;
            if (_mapScaleCurrent > _mapScaleMax)
            {
                _mapScaleCurrent = _mapScaleMax;
            }

            if (_cameraZoomLevel < 1f)
            {
                approximateCameraCorrectionAfterZoomChange(1f);
            }

            _cameraZoomLevel += 0.1f;
            if (_cameraZoomLevel > 1f)
            {
                _cameraZoomLevel = 1f;
            }
        }

        if (wDelta < 0)
        {
            _mapScaleCurrent -= 0.1f;
            if (_mapScaleCurrent < _mapScaleMin)
            {
                _mapScaleCurrent = _mapScaleMin;
            }

            if (_cameraZoomLevel > 0f)
            {
                approximateCameraCorrectionAfterZoomChange(-1f);
            }

            _cameraZoomLevel -= 0.1f;
            if (_cameraZoomLevel < 0)
            {
                _cameraZoomLevel = 0f;
            }
        }

        return false;
    }

    public void targetCameraOnObject(MGBaseObject inObject, float inFocusVal)
    {
        // Focus lasts about inFocusVal seconds per axis, shortened once the target nears the
        // centre.
        _focusValX = inFocusVal;
        _focusValY = inFocusVal;
        _focusObj = inObject;

        // The first focus frame may cancel an axis outright; see updateCamera.
        _checkScreenDiffForInitialTargettingIgnore = true;
    }

    public void targetCameraOnUnit(GE_BaseUnit inUnit, float inFocusVal)
    {
        targetCameraOnObject(inUnit, inFocusVal);
    }

    /// <summary>
    /// Endless pays per wave completed; campaign pays by win or progress. Both add bonuses for a
    /// rating above the stored record.
    /// </summary>
    private void CalculateWinnings(bool won, int ratingDifference,int inRating)
    {
        // One-based wave reached, plus the remaining build money.
        WaveReached = _missionManager.currentWave + 1; // current wave is zero based
        BuildMoneyRemaining = _buildMoney;

        if (GE_Main.instance.endlessMode)
        {
            if (_missionManager.currentWave > 0)
            {

                // For endless level index 2 at wave 10: xpPerWave 200, coinsPerWave 3170, XP 2800,
                // coins 34200.
                float xpPerWave = ((GE_Main.instance.getLevelNum() * 0.1f) * 250f) + 150f;
                float coinsPerWave = ((GE_Main.instance.getLevelNum() * 0.15f) * 3900f) + 2000f;

                int wavesCompleted = _missionManager.currentWave;

                // Waves are capped at 99.
                if (wavesCompleted > 99)
                {
                    wavesCompleted = 99;
                }

                XpToGive = wavesCompleted * (int)xpPerWave + 800;
                CoinsToGive = wavesCompleted * (int)coinsPerWave + 2500;

                // Gems: (waves + 1) / 7 with integer division, then (level + 1) / 2 for each of
                // >0, >1, >2 base gems. Wave 10 at level index 2: base 1, plus 1, gives 2.
                GemsToGive = (wavesCompleted + 1) / 7;
                

                int baseGems = GemsToGive;

                if (baseGems > 2)
                {
                    GemsToGive += (GE_Main.instance.getLevelNum() + 1) / 2;
                }

                if (baseGems > 1)
                {
                    GemsToGive += (GE_Main.instance.getLevelNum() + 1) / 2;
                }


                if (baseGems > 0)
                {
                    GemsToGive += (GE_Main.instance.getLevelNum() + 1) / 2;
                }

                Debug.Log("GemsToGive: " + GemsToGive);
            }
            else
            {
                XpToGive = 0;
                CoinsToGive = 0;
                GemsToGive = 0;
            }
            
        }
        else
        {
            if (won)
            {
                // Campaign XP: a win at level index 3 gives 1100. A loss at wave 4 of 10 gives
                // 1100 × 3/10 = 330; no XP before wave 1.
                XpToGive = (GE_Main.instance.getLevelNum() * 100) + 800;
            }
            else if (_missionManager.currentWave < 1)
            {
                XpToGive = 0;
            }
            else
            {
                XpToGive = (int)(((GE_Main.instance.getLevelNum() * 100) + 800) * ((float)(_missionManager.currentWave - 1) / (float)_missionManager.totalWaves));
            }

            if (ratingDifference > 0)
            {
                // Each new star adds 250 + 25 × level: two stars at level 3 add 650.
                XpToGive += ratingDifference * (250 + GE_Main.instance.getLevelNum() * 25);
            }

            foreach (GE_BaseHero gebh in _unitManager.getHeroes())
            {
                if (!gebh.isDead)
                {
                    // Each living hero with fieldProfessor multiplies XP again, so two such heroes
                    // compound.
                    if (gebh.datafile.skillRanks.ContainsKey("fieldProfessor"))
                    {
                        GE_HeroSkill fieldProffesor = gebh.datafile.skillRanks["fieldProfessor"];
                        float passSkill = XpToGive * (1 + GE_GameConst.getSkillVal_fieldProfessorMultiplier() + fieldProffesor.skillRank * GE_GameConst.getSkillVal_fieldProfessorMultiplierInc());
                        XpToGive = (int)passSkill;
                    }
                }
            }

            // Coins: level index 3 gives base 5250. A loss at wave 4 of 10 gives 5250 × 4/11 →
            // 1909; nothing at wave 1 or below.
            int coinsBase = GE_Main.instance.getLevelNum() * 950 + 2400;
            Debug.Log("coinsBase: " + coinsBase);

            if (won)
            {
                CoinsToGive = coinsBase;
            }
            else if (_missionManager.currentWave > 1)
            {
                CoinsToGive = (int)(coinsBase * ((float)_missionManager.currentWave / (float)(_missionManager.totalWaves + 1)));
            }
            else
            {
                CoinsToGive = 0;
            }

            if (ratingDifference > 0)
            {
                // Per new star (1500 + 750 × level) × 0.75, truncated: level 3 gives 2812 each.
                CoinsToGive += ratingDifference * (int)((1500f + GE_Main.instance.getLevelNum() * 750f) * 0.75f);
            }

            // Gems only for three stars: (level + 1) / 3, so level index 3 gives 1.
            if (inRating == 3)
            {
                GemsToGive = (GE_Main.instance.getLevelNum() + 1) / 3;
            }
            else
            {
                GemsToGive = 0;
            }
        }

        
    }

    /// <summary>
    /// Detects win or loss and finalises rewards, records and end screen. A win needs zero enemies
    /// with all spawned; a loss needs a dead HQ. Loss is checked second, so it overrides a win
    /// found in the same call.
    /// </summary>
    public void checkMissionParameters()
    {
        bool hasEndMatchBeenTriggered = false;

        UI_Screen_Gameplay gameplayScreen = UI_Screen_Gameplay.instance;

        if (GE_Main.instance.missionRunning())
        {
            if (_unitManager.getEnemies().Count == 0)
            {
                if (_missionManager.hasSpawnedAllEnemies() == true)
                {
                    Debug.Log("### End of match: It appears that you won");
                    hasEndMatchBeenTriggered = true;
                    wonLevel = true;
                    MGLocalStorage.setInt("didShowMessagesOnLevel" + GE_Main.instance.getLevelNum(), 1);

                    // Both tests run: HQ above 0.9 gives 3, above 0.5 gives 2, else 1; no HQ gives
                    // 1.
                    Rating = 1;
                    if (_unitManager.getHQ() != null)
                    {
                        if (_unitManager.getHQ().getHealthP() > 0.5f)
                        {
                            Rating = 2;
                        }

                        if (_unitManager.getHQ().getHealthP() > 0.9f)
                        {
                            Rating = 3;
                        }
                    }
                }
                else if (_missionManager.currentWaveEnemiesKilled() && _missionManager.currentWaveLeadout > 0)
                {
                    // Skips the lead-out once this wave's enemies are dead but more waves remain.
                    _missionManager.skipWaveLeadout();
                }
            }
        }

        if (_unitManager.getHQ() != null)
        {
            if (_unitManager.getHQ().isDead)
            {
                Debug.Log("### End of match: You lost, sad for you");
                hasEndMatchBeenTriggered = true;

                targetCameraOnUnit(_unitManager.getHQ(), 1f);

                wonLevel = false;
                Rating = 0;

                if (GE_Main.instance.endlessMode)
                {
                    GE_EndlessLevelInfo cLevel = GE_GameData.getEndlessLevels()[GE_Main.instance.getLevelNum()];

                    Rating = 0;

                    // Endless stars: highest i whose threshold the reached wave meets. For
                    // thresholds {5,10,20}, wave 12 gives 2.
                    for (int i = cLevel.wavesForStars.Length - 1; i >= 0; i--)
                    {
                        
                        if (_missionManager.currentWave + 1 >= cLevel.wavesForStars[i])
                        {

                            Rating = i + 1;
                            break;
                        }
                    }


                }

            }
        }

        if (hasEndMatchBeenTriggered)
        {
            Debug.Log("### End of match: collecting reward data");
            bool desiredWinConditon = wonLevel;
            int ratingDifference = 0;

            if (GE_Main.instance.endlessMode)
            {
                ratingDifference = Rating - GE_GameData.getEndlessLevelRecord(GE_Main.instance.getCurrentMap());
            }
            else
            {
                ratingDifference = Rating - GE_GameData.getCampaignLevelRecord(GE_Main.instance.getCurrentMap());
            }

            // Only improvement counts, clamped to 0..3 stars.
            if (ratingDifference < 0) { ratingDifference = 0; }
            if (ratingDifference > 3) { ratingDifference = 3; }
            

            // Rewards go out once; the rest of this block repeats on every call that detects the
            // end.
            if (!rewardGivenThisLevel)
            {
                rewardGivenThisLevel = true;

                
                CalculateWinnings(desiredWinConditon, ratingDifference,Rating);

                GE_GameData.giveHeroCoins(CoinsToGive);
                GE_GameData.giveGems(GemsToGive);
            }

            Debug.Log("### End of match: collecting hero data");

            gameplayScreen.setEndMatch(wonLevel, Rating);

            foreach (GE_BaseUnit gebh in _unitManager.getHeroes())
            {
                if (gebh != null)
                {
                    if (!gebh.isDead)
                    {
                        // Survivors are protected once the match has ended.
                        gebh.canDie = false;
                    }
                }
            }

            // Stops any soldier-down slow motion and restores the time multiplier.
            _soldierDownSeq = 0f;
            GE_Main.instance.engineTimeScaleMultiplier = 1f;

            GE_GameData.dataSave_heroTeam();

            if (GE_Main.instance.endlessMode)
            {
                GE_GameData.setEndlessLevelRecord(GE_Main.instance.getCurrentMap(), this.Rating);
            }
            else
            {
                GE_GameData.setCampaignLevelRecord(GE_Main.instance.getCurrentMap(), this.Rating);
            }

            if (wonLevel)
            {
                GE_Main.instance.missionPass();
            }
            else
            {
                GE_Main.instance.missionFail();
            }

            // ---- analytics gathering

            if (wonLevel)
            {
                AchievementManager.AchievementLevelComplete(GE_Main.instance.getLevelNum());


                // From level index 2 on, the HQ, tower and safety achievements are checked.
                if (GE_Main.instance.getLevelNum() > 1)
                {
                    AchievementManager.AchievementHQHealth(_unitManager.getHQ().getHealthP());

                    AchievementManager.AchievementTowerAchievements(!_achievement_TowerBuilt, _achievement_OnlyRockets, _achievement_NoUpgrades);

                    AchievementManager.AchievementSafetyFirst(_unitManager.getTowers());
                }
            }

            
        }




    }


    public bool shieldHCAllyLocation(Vector3 inLocation, Vector3 inScreenPosition, GE_BaseHero inHero, int inRank, float inLifespan)
    {
        // The unit under the screen point is tried first, then the nearest ally within 250 units.
        GE_BaseUnit target = _unitManager.findUnitAtScreenPosition(inScreenPosition);
        if (target == null)
        {
            target = _unitManager.getClosestHCAllyToLocationWithMaxRadius(inLocation, 250, null);
        }

		if (target != null) {

			// don't shield a towerbase
			GE_BaseTower t = target as GE_BaseTower;
			// Empty tower bases are not shielded.
			if (t != null) {
				if (!t.hasInstallation()) {
					return false;
				}
			}



						GE_UnitAffector_HCIBasicShield shield = new GE_UnitAffector_HCIBasicShield ();
						shield.effectLifespan = inLifespan;
						shield.effectRank = inRank;
						target.addAffector (shield);
						return true;
				} else {
						return false;
				}
    }

    public void spawnClusterBombsAtLocation(Vector3 inLocation, int inNumBombs)
    {
        for (i = 0; i < inNumBombs; i++)
        {
           
        }
    }

	/// <summary>
	/// Each rocket picks a random enemy, so one enemy can be hit several times.
	/// </summary>
	public void createRockethell(int numRockets) {
		if (_unitManager.getEnemies().Count > 0) {
						for (int i = 0; i < numRockets; i++) {

								GE_BaseUnit closest = MGTools.getRandomElementFromList (_unitManager.getEnemies ());
								spawnHellRocketAtTarget (closest);
						
						}

				}
	}

   
    public GE_LandMine deployLandMine(Vector3 inLocation)
    {
        GE_LandMine mine = createTypedObjectFromPrefab<GE_LandMine>(OTTTDAssets.instance.projectile_landMine);
        // Raised a random 0–3 units above the given point.
        mine.transform.position = inLocation + new Vector3(0, Random.value * 3f, 0);
        return mine;
    }

	public GE_LandMine deployFireMine(Vector3 inLocation)
	{
		GE_LandMine mine = createTypedObjectFromPrefab<GE_LandMine>(OTTTDAssets.instance.projectile_fireMine);
		mine.transform.position = inLocation;
		return mine;
	}

	public void spawnHellRocketAtTarget(GE_BaseUnit inTarget)
	{
		GE_LongRangeMissile lrm = createTypedObjectFromPrefab<GE_LongRangeMissile>(OTTTDAssets.instance.projectile_LRM);
		lrm.dmgPhysical = 0;
		// Fire damage only, 3500, with half the blast radius and half the model size.
		lrm.dmgFire = 3500;
		lrm.dmgEnergy = 0;
		lrm.AOERadius *= 0.5f;
		lrm.transform.localScale = new Vector3(lrm.transform.localScale.x * 0.5f,lrm.transform.localScale.y * 0.5f,lrm.transform.localScale.z * 0.5f);
		

		// Starts 5000–7500 above the origin; LookAt the point below the origin aims it straight
		// down.
		lrm.transform.position = new Vector3(0, 5000 + Random.value * 2500f, 0);
		lrm.transform.LookAt(Vector3.down);

		lrm.launch(lrm.transform.position, lrm.transform.rotation, inTarget, 2.5f, 2.5f, null, Vector3.zero);
	}

    public GE_DynamicForce_ConstantField spawnConstantFieldAtLocation(Vector3 inLocation, GE_BaseUnit inUnit, GE_DynamicForce_ConstantField.ENUM_FieldType inType)
    {
        GE_DynamicForce_ConstantField field = null;
        
        switch (inType)
        {
            // cloak and enemyCloak share the 12-field cloaking pool.
            case (GE_DynamicForce_ConstantField.ENUM_FieldType.cloak):
                field = _objPool_cloakingFields.getAvailableObject<GE_DynamicForce_ConstantField>();
                break;

            case (GE_DynamicForce_ConstantField.ENUM_FieldType.enemyCloak):
                field = _objPool_cloakingFields.getAvailableObject<GE_DynamicForce_ConstantField>();
                break;

            case (GE_DynamicForce_ConstantField.ENUM_FieldType.disruption):
                field = _objPool_disruptionFields.getAvailableObject<GE_DynamicForce_ConstantField>();
                break;

            case (GE_DynamicForce_ConstantField.ENUM_FieldType.quantum):
                field = _objPool_quantumFields.getAvailableObject<GE_DynamicForce_ConstantField>();
                break;
        }

        if (field != null)
        {
            field.transform.position = inLocation;
            field.fieldType = inType;
            field.updateNearbyUnits();
        }
        else
        {
            // No pooled field for this type: logs and returns null.
            Debug.LogError("couldn't make GE_DynamicForce_ConstantField type: " + inType);
        }
        

        return field;
    }

    public GE_DynamicForce_BlastWave spawnBlastWave(Vector3 inLocation, GE_DynamicForce_BlastWave.ENUM_WaveType inType)
    {
        GE_DynamicForce_BlastWave wave = null;

        // Every listed type uses the same shockwave prefab; setWaveType distinguishes them.
        // Unlisted types return null.
        switch (inType)
        {
            case (GE_DynamicForce_BlastWave.ENUM_WaveType.cripple):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.heroBerserk):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.enemyBerserk):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.energy):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.healHeroes):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.repairTowers):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.shock):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.shield):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.antiReality):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.hack):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            case (GE_DynamicForce_BlastWave.ENUM_WaveType.fire):
                wave = createTypedObjectFromPrefab<GE_DynamicForce_BlastWave>(OTTTDAssets.instance.dynForce_fluxShockwave);
                break;

            default:
                Debug.LogError("spawnBlastWave > bad wave type: " + inType);
                break;
        }
        
        if (wave != null)
        {
            wave.setWaveType(inType);
            wave.transform.position = inLocation;
        }

        return wave;
    }
    
    public void genExplosiveGibs(Vector3 inPosition, int numGibs, float inDMG)
    {
        for (int i = 0; i < numGibs; i++)
        {
            float randomLaunchVelHeight = 0.8f + Random.value * 1.00f;
            // Index in 0..Count-1: for Count 4, 0.9999 × 3.9999 floors to 3.
            int gg = (int)Mathf.Floor(Random.value * ((float)OTTTDAssets.instance.shrap_horror_meaty.Count - 0.0001f));

            GE_ExplodedShrap shrap = createObjectFromPrefab(OTTTDAssets.instance.shrap_horror_meaty[gg]) as GE_ExplodedShrap;
            // On the nonRenderShrap layer, which the tile cameras do not cull in.
            shrap.gameObject.layer = LayerMask.NameToLayer("nonRenderShrap");
            shrap.isExplosive = true;
            shrap.explosiveFireDMG = inDMG;
            
            Vector3 force = new Vector3(MathLib.rsplit,randomLaunchVelHeight,MathLib.rsplit);
            bool randomizedGroundBounces = true;
            shrap.setForce(randomizedGroundBounces, force * 1.333f);
            shrap.transform.position = inPosition + new Vector3(MathLib.rsplit * 10,MathLib.rsplit * 20,MathLib.rsplit * 10);
            shrap.transform.rotation = Quaternion.Euler(new Vector3(Random.value * 360,Random.value * 360,Random.value * 360));
            
            GE_FX_ExplosionEntrail entrail = _fxManager.spawnExplosionEntrail(shrap.gameObject);
            // Entrail lasts 0.5–7.5 s; fade point is lifespan/8 moved halfway to 1, so a 4 s life
            // fades at 0.75.
            entrail.lifespan = 0.5f + Random.value * 7;
            entrail.entrailFadeBy = entrail.lifespan / 8;
            entrail.entrailFadeBy = entrail.entrailFadeBy + (1f - entrail.entrailFadeBy) * 0.5f;
            entrail.useSmokeyPuffs = true;
        }
    }
    
    public bool ruinEnemyAtLocation(Vector3 inLocation, Vector3 inScreenPosition, float inDuration, float inDMG)
    {
        GE_BaseUnit targetLocked = null;

        // The enemy under the screen point is tried first, then the nearest within 250 units.
        targetLocked = _unitManager.findEnemyByScreenPosition(inScreenPosition);
        if (targetLocked == null)
        {
            targetLocked = _unitManager.getClosestEnemyToLocationWithMaxRadius(inLocation, 250);
        }

        if (targetLocked != null)
        {
            targetLocked.ruin(inDuration, inDMG);
            return true;
        }

        return false;
    }

    public bool spawnLRMAtLocation(Vector3 inLocation, Vector3 inScreenPosition, GE_BaseHero inHero, float lrmDMG)
    {
        GE_BaseUnit targetLocked = null;

        targetLocked = _unitManager.findEnemyByScreenPosition(inScreenPosition);
        if (targetLocked == null)
        {
            targetLocked = _unitManager.getClosestEnemyToLocationWithMaxRadius(inLocation, 250);
        }

        if (targetLocked != null)
        {
            GE_LongRangeMissile lrm = createObjectFromPrefab(OTTTDAssets.instance.projectile_LRM) as GE_LongRangeMissile;
            lrm.dmgFire = lrmDMG;
            // Drops from 5000–6000 above the origin onto the locked target.
            lrm.transform.position = new Vector3(0, 5000 + Random.value * 1000f, 0);
            lrm.transform.LookAt(Vector3.down);

            lrm.launch(lrm.transform.position, lrm.transform.rotation, targetLocked, 2.50f, 2.50f, inHero, Vector3.zero);
            return true;
        }

        return false;
    }

    public bool initiateSatCannon(Vector3 inLocation, GE_BaseHero inHero, float inLifespan)
    {
        List<GE_BaseUnit> targets = new List<GE_BaseUnit>();

        for (int i = 0; i < _unitManager.getEnemies().Count; i++)
        {
            GE_BaseUnit u = _unitManager.getEnemies()[i];

            // Squared distance under 40000 means within 200 units; no cannon if none qualify.
            if ((u.groundPosition - inLocation).sqrMagnitude < 40000f)
            {
                targets.Add(u);
            }
        }
        
        if (targets.Count > 0)
        {
            GE_DynamicForce_SatCannon sat = createTypedObjectFromPrefab<GE_DynamicForce_SatCannon>(OTTTDAssets.instance.dynForce_satCannon);
            sat.lifeSpan = inLifespan;
            sat.transform.position = new Vector3(inLocation.x,0.1f,inLocation.z);
            sat.setTargetUnits(targets);
            return true;
        }

        return false;
    }

    
    public bool markEnemy(Vector3 inLocation, Vector3 inScreenPosition, GE_BaseHero inHero, float inLifespan)
    {
        GE_BaseUnit targetLocked = null;

        targetLocked = _unitManager.findEnemyByScreenPosition(inScreenPosition);
        if (targetLocked == null)
        {
            targetLocked = _unitManager.getClosestEnemyToLocationWithMaxRadius(inLocation, 250);
        }

        if (targetLocked != null)
        {
            // Mark lasts inLifespan on the chosen enemy.
            GE_UnitAffector_Mark mark = new GE_UnitAffector_Mark();
			mark.effectLifespan = inLifespan;
            targetLocked.addAffector(mark);
            return true;
        }

        return false;
    }

    public GE_groundTargetWarningBlip createGroundWarningBlipAtLocation(Vector3 inPosition, bool inUseTimer = true)
    {
        GE_groundTargetWarningBlip blip = createObjectFromPrefab(OTTTDAssets.instance.mapHUD_groundTargetWarningBlip) as GE_groundTargetWarningBlip;
        // Just above ground, at y 0.5.
        blip.transform.position = new Vector3(inPosition.x, 0.5f, inPosition.z);
        blip.useTimer = inUseTimer;
        return blip;
    }

    public void spawnBombStrikeAtLocation(Vector3 inLocation, string inType, int numBombs)
    {
        for (int i = 0; i < numBombs; i++)
        {
            
            float xVariance = MathLib.rsplit * 250;
            // Each bomb is scattered by rsplit × 250 on x and z; later bombs start 250 higher
            // each, plus 0–125.
            float yVariance = MathLib.rsplit * 250;
            GE_MortarShell newBomb = null;

            if (inType == "fire") { newBomb = createObjectFromPrefab(OTTTDAssets.instance.projectile_fireBomb) as GE_MortarShell; }
            if (inType == "electro") { newBomb = createObjectFromPrefab(OTTTDAssets.instance.projectile_electroBomb) as GE_MortarShell; }
            if (inType == "frag") { newBomb = createObjectFromPrefab(OTTTDAssets.instance.projectile_impactBomb) as GE_MortarShell; }

            //extra especial dmg!!!
            if (inType == "deathpocalypse")
			{
				// Fire about 1/3; electro takes a fresh roll, so about 0.67 × 0.33 ≈ 0.22; impact
				// the rest, about 0.45. Damage ×1.33.
				if (Random.value < 0.33f)
				{
					newBomb = createObjectFromPrefab(OTTTDAssets.instance.projectile_fireBomb) as GE_MortarShell;
				}
				else if (Random.value < 0.33f)
				{
					newBomb = createObjectFromPrefab(OTTTDAssets.instance.projectile_electroBomb) as GE_MortarShell;
				}
				else
				{
					newBomb = createObjectFromPrefab(OTTTDAssets.instance.projectile_impactBomb) as GE_MortarShell;
				}

                if (newBomb != null)
                {
                    newBomb.dmgEnergy *= 1.33f;
                    newBomb.dmgPhysical *= 1.33f;
                    newBomb.dmgFire *= 1.33f;
                }
            }

            // An unknown type logs and returns, and no further bombs spawn.
            if (newBomb == null)
            {
                Debug.LogError("spawnBombStrikeAtLocation > bad bomb type: " + inType);
                return;
            }

            newBomb.transform.position = inLocation + new Vector3(xVariance,2500 + i * 250 + Random.value * 125f,yVariance);
            // A warning blip is placed under each bomb.
            createGroundWarningBlipAtLocation(newBomb.transform.position);
        }
    }

    public void spawnAirSupportAtLocation(Vector3 inLocation, GE_BaseHero heroUnit, float duration)
    {
        float xSpawn = 0;

        // The chopper enters 250 beyond the zoomed-in x limit on the hero's side.
        if (heroUnit.transform.position.x < 0)
        {
            xSpawn = -this._xLimitZoomedIn - 250;
        }
        else
        {
            xSpawn = this._xLimitZoomedIn + 250;
        }

        GE_HCChopper baseObj = _unitManager.spawnHCIVehicle(OTTTDAssets.instance.herocorp_chopper, new Vector3(xSpawn, 0, 0)) as GE_HCChopper;
        baseObj.targetPosition = inLocation;
        baseObj.spawnerUnit = heroUnit;
        baseObj.supportTimer = duration;

        
    }

    public GE_DefenderMine spawnDefenderMineAtLocation(Vector3 inLocation, GE_BaseHero heroUnit, Vector3 inScreenPosition)
    {
        GE_BaseUnit target = _unitManager.findUnitAtScreenPosition(inScreenPosition);

        // The unit under the screen point is tried first, then the nearest ally within 250; empty
        // tower bases are rejected.
        if (target == null)
        {
            target = _unitManager.getClosestHCAllyToLocationWithMaxRadius(inLocation, 250, null);
        }

        if (target != null)
        {
            GE_BaseTower t = target as GE_BaseTower;
            if (t != null)
            {
                if (!t.hasInstallation())
                {
                    target = null;
                }
            }
        }

        if (target != null)
        {
            // Spawned 100 above the target, which owns it; a hero or tower is also told about the
            // mine.
            GE_DefenderMine defenderMine = _unitManager.spawnHCIVehicle(OTTTDAssets.instance.herocorp_defenderMine, target.transform.position + new Vector3(0f, 100f, 0)) as GE_DefenderMine;
            defenderMine.spawnerUnit = target;

            GE_BaseHero h = target as GE_BaseHero;

            if (h != null)
            {
                h.setDefenderMine(defenderMine);
            }

            GE_BaseTower t = target as GE_BaseTower;
            if (t != null)
            {
                t.setDefenderMine(defenderMine);
            }
            

            return defenderMine;
        }

        return null;
    }

    /// <summary>
    /// Every 0.5 s one tile's camera bakes current debris, then each debris loses one render count
    /// and is removed at zero. With 4 tiles the index cycles 0–3; count 4 lasts about 2 s.
    /// </summary>
    private void renderGibs()
    {
        if (this._debrisBakeArray.Count > 0)
        {
            _debrisBakeTimer -= MGTime.deltaTime;
            if (_debrisBakeTimer < 0)
            {
                _debrisBakeTimer = 0.5f;


                _rttCameras[_debrisBakeIndex].gameObject.SetActive(true);
                _rttCameras[_debrisBakeIndex].Render();
                _rttCameras[_debrisBakeIndex].gameObject.SetActive(false);

                for (i = _debrisBakeArray.Count - 1; i >= 0; i--)
                {
                    GE_DynamicGroundRenderable obj = _debrisBakeArray[i];
                    obj.groundRenderCount--;
                    if (obj.groundRenderCount < 1)
                    {
                        _debrisBakeArray.RemoveAt(i);
                        obj.destruct();
                    }
                }

                _debrisBakeIndex++;
                if (_debrisBakeIndex > _rttGroundTextures.Count - 1)
                {
                    _debrisBakeIndex = 0;
                }
            }
        }
    }

    /// <summary>
    /// One-time bake: decals are switched on, every tile camera renders from last to first, the
    /// bake objects are destroyed and the decals switched off again.
    /// </summary>
    private void renderGroundDecals()
    {
        if (_groundBakeArray.Count > 0 || _prefabDecalArray.Count > 0)
        {
            //bring environment decals into scene
            for (i = _prefabDecalArray.Count - 1; i >= 0; i--)
            {
                _prefabDecalArray[i].gameObject.SetActive(true);
            }

            for (i = _rttCameras.Count - 1; i >= 0; i--)
            {
                Camera c = _rttCameras[i];
                c.gameObject.SetActive(true);
                c.Render();
                c.gameObject.SetActive(false);
            }
            
            for (i = _groundBakeArray.Count - 1; i >= 0; i--)
            {
                MGBaseObject o = _groundBakeArray[i];
                o.destruct();
            }
            _groundBakeArray.Clear();

            //take decals out of the scene again
            for (i = _prefabDecalArray.Count - 1; i >= 0; i--)
            {
                _prefabDecalArray[i].gameObject.SetActive(false);
            }
            _prefabDecalArray.Clear();

            


        }
    }

    /// <summary>
    /// Bakes soft shadows: casting scenery is drawn with the shadow material in 25 passes, creeping
    /// towards +x, -z, and rendered into the tiles each pass. Scenery is then restored and the
    /// shadow cameras destroyed, so this runs once per load.
    /// </summary>
    private void renderEnvironmentalShadows()
    {
        

        if (_shadowCameras == null)
        {
            Debug.LogError("renderEnvironmentalShadows > _shadowCameras List is null");
            return;
        }

        for (i = _solidScenery.Count - 1; i >= 0; i--)
        {
            GE_BaseScenery bsc = _solidScenery[i];

            // Non-casting scenery is hidden so it stays out of the shadow.
            if (!bsc.castShadow)
            {
                bsc.gameObject.SetActive(false);
                continue;
            }

            // The original scale, position and material are stored for the restore pass.
            bsc.originalScale = bsc.transform.localScale;
            bsc.originalPosition = bsc.transform.localPosition;
            bsc.originalMaterial = bsc.renderer.sharedMaterial;

            bsc.renderer.sharedMaterial = shadowMaterial;
        }



        float xStart = -2.5f;
        float xEnd = 70f;

        float zStart = -2.5f;
        float zEnd = -70f;

        
        // Both are 1, so the scale term stays at the original; only the position offset changes.
        float restScale = 1f;
        float stretchScale = 1f;

        int n = 25;

        for (int nn = 0; nn < n; nn++)
        {
            float p1 = (float)nn / (float)n;


            for (i = _solidScenery.Count - 1; i >= 0; i--)
            {
                GE_BaseScenery bsc = _solidScenery[i];

                if (!bsc.castShadow)
                {
                    continue;
                }

                float sadjust = bsc.shadowLengthMultiplyer;

                if (bsc.autoAdjustShadow && bsc.renderer != null)
                {
                    // Auto shadow length is height/250, clamped 0.1..2.5: a 500-unit object gets
                    // 2. At pass 24 (p1 0.96) its offset is x 136.7, z -132.1.
                    sadjust = bsc.renderer.bounds.size.y / 250f;
                    if (sadjust < 0.1f) { sadjust = 0.1f; }
                    if (sadjust > 2.5f) { sadjust = 2.5f; }
                }


                bsc.transform.localScale = bsc.originalScale * (restScale + (stretchScale - restScale) * p1 * sadjust);
                bsc.transform.localPosition = bsc.originalPosition + new Vector3(xStart + (xEnd - xStart) * p1 * sadjust, 0, zStart + (zEnd - zStart) * p1 * sadjust);
            }

            for (i = _shadowCameras.Count - 1; i >= 0; i--)
            {
                Camera c = _shadowCameras[i];
                c.gameObject.SetActive(true);
                c.Render();
                c.gameObject.SetActive(false);
            }
        }


        for (i = _solidScenery.Count - 1; i >= 0; i--)
        {
            GE_BaseScenery bsc = _solidScenery[i];

            if (!bsc.castShadow)
            {
                bsc.gameObject.SetActive(true);
                continue;
            }

            bsc.renderer.sharedMaterial = bsc.originalMaterial;
            bsc.transform.localScale = bsc.originalScale;
            bsc.transform.localPosition = bsc.originalPosition;
            bsc.gameObject.SetActive(true);
        }

        for (i = _shadowCameras.Count - 1; i >= 0; i--)
        {
            Destroy(_shadowCameras[i].gameObject);
        }

        _shadowCameras.Clear();
        // Null afterwards; a second call would log an error.
        _shadowCameras = null;
    }

    /// <summary>
    /// Per-frame camera pipeline: performance caps, pan, focus pull, NaN guards, limits, easing,
    /// shake, projection and angle, zoom-centroid correction, and then the HUD camera copy.
    /// </summary>
    private void updateCamera(bool easeOverride = false)
    {

        // Zoom caps: low 0.6, medium 0.7, high 0.75; extreme is uncapped.
        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.low)
        {
            if (_cameraZoomLevel > 0.6f)
            {
                _cameraZoomLevel = 0.6f;
            }
        }

        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.medium)
        {
            if (_cameraZoomLevel > 0.7f)
            {
                _cameraZoomLevel = 0.7f;
            }
        }

        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.high)
        {
            if (_cameraZoomLevel > 0.75f)
            {
                _cameraZoomLevel = 0.75f;
            }
        }
        
        //cache mouse coordinate on plane for processing later
        if (_panMap)
        {
            Vector3 mouseAtPlaneLocation;
            // The target moves opposite to the drag on the ground; _panFrom is taken again after
            // the move, so each frame uses a fresh delta.
            getGroundCoordinateFromScreenInput(_lastInputPosition, out mouseAtPlaneLocation);
            

            //measure distance travelled for chitchat
            Vector3 distTraveled = mouseAtPlaneLocation - _panFrom;

            _panDiffTotalX += Mathf.Abs(distTraveled.x);
            _panDiffTotalZ += Mathf.Abs(distTraveled.z);

            // move as a function of currentTarget less drag based on original plane coordinates
            _targetCamPosition = new Vector3(
                _targetCamPosition.x - distTraveled.x,
                _targetCamPosition.y,
                _targetCamPosition.z - distTraveled.z);
        }


        
        //handle targetting

        if (this._focusValX > 0 || this._focusValY > 0)
        {
            // While focusing, the target is pulled towards the object by its ground offset from
            // the screen centre.
            _focusAdjustmentP = 0.75f;

            this._focusValX -= MGTime.deltaTime;
            this._focusValY -= MGTime.deltaTime;

            if (_focusObj)
            {
                Vector3 centerPoint = Vector3.zero;
                Vector3 screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

                //find where the middle of the screen is in world coordinates
                
                this.getGroundCoordinateFromScreenInput(screenCenter, out centerPoint);

                Vector3 convert = _focusObj.transform.position - centerPoint;
                Vector3 focusScreenPos = instance.mapCamera.WorldToScreenPoint(_focusObj.transform.position);

                Vector3 screenDif = screenCenter - focusScreenPos;

                float swapX = 0;
                if (Mathf.Abs(screenDif.x) > 0)
                {
                    // Offset as a fraction of half the screen: 0 at centre, 1 at the edge.
                    swapX = Mathf.Abs(screenDif.x / (Screen.width / 2f));
                }

                float swapY = 0;
                if (Mathf.Abs(screenDif.y) > 0)
                {
                    swapY = Mathf.Abs(screenDif.y / (Screen.height / 2f));
                }

                if (swapX < 1f)
                {
                    if (swapX < this._focusAdjustmentP)
                    {
                        // Within 0.75 the focus decays 10% per frame, or stops on the first frame.
                        // For example, 10% off-centre at start means no pull on that axis.
                        _focusValX *= 0.9f;

                        if (this._checkScreenDiffForInitialTargettingIgnore)
                        {
                            _focusValX = 0f;
                        }
                    }
                }

                if (swapY < 1f)
                {
                    if (swapY < this._focusAdjustmentP)
                    {
                        _focusValY *= 0.9f;

                        if (this._checkScreenDiffForInitialTargettingIgnore)
                        {
                            _focusValY = 0f;
                        }
                    }
                }

                this._checkScreenDiffForInitialTargettingIgnore = false;

                float swapValXX = _focusValX;
                if (swapValXX > 1f) { swapValXX = 1f; }

                float swapValYY = _focusValY;
                if (swapValYY > 1f) { swapValYY = 1f; }


                // The pull per axis is scaled by the screen fraction and by remaining focus time
                // (capped at 1), and eased by delta10.
                _targetCamPosition = Vector3.Lerp(_targetCamPosition,
                        new Vector3(_targetCamPosition.x + convert.x * swapX * swapValXX,
                            _targetCamPosition.y,
                            _targetCamPosition.z + convert.z * swapY * swapValYY), MGTime.delta10 );
            }

        }

        
        // safe guards against NaNs that can happen

        if (float.IsNaN(_targetCamPosition.x)) { _targetCamPosition.x = 0; }
        // NaN components are zeroed so one bad frame cannot lose the camera.
        if (float.IsNaN(_targetCamPosition.y)) { _targetCamPosition.y = 0; }
        if (float.IsNaN(_targetCamPosition.z)) { _targetCamPosition.z = 0; }

        if (float.IsNaN(_currentCamPosition.x)) { _currentCamPosition.x = 0; }
        if (float.IsNaN(_currentCamPosition.y)) { _currentCamPosition.y = 0; }
        if (float.IsNaN(_currentCamPosition.z)) { _currentCamPosition.z = 0; }
        
        //enforce height
        _targetCamPosition = new Vector3(
            _targetCamPosition.x,
           1000,
            _targetCamPosition.z);


        
        // camera movement limits
		_mapScaleDistanceRange = _mapZoomLevel;

        // x limit interpolates by zoom; the target is clamped to ±limit.
        float targetXlim = _xLimitZoomedOut + (_xLimitZoomedIn - _xLimitZoomedOut) * _cameraZoomLevel;

        if (_targetCamPosition.x > targetXlim)
        {
            _targetCamPosition.x = targetXlim;
        }

        if (_targetCamPosition.x < -targetXlim)
        {
            _targetCamPosition.x = -targetXlim;
        }

        // Triangle peaking at zoom 0.5: 0 at 0 and 1, 1 at 0.5.
        float expMechYafterZoom = 1f - (Mathf.Abs(_cameraZoomLevel - 0.5f) / 0.5f);

        // wide4x2 at zoom 0.5: -580 + 530 × 0.5 - 150 = -465.
        float targetZlimTop = _zTopLimitZoomedOut + (_zTopLimitZoomedIn - _zTopLimitZoomedOut) * _cameraZoomLevel - (expMechYafterZoom * _zTopLimitMidFactor);


        if (_targetCamPosition.z > targetZlimTop)
        {
            _targetCamPosition.z = targetZlimTop;
        }

        float targetZlimBottom = _zBottomLimitZoomedOut + (_zBottomLimitZoomedIn - _zBottomLimitZoomedOut) * _cameraZoomLevel;

        if (_targetCamPosition.z < targetZlimBottom)
        {
            _targetCamPosition.z = targetZlimBottom;
        }


        // Pulled back (1 - zoom) × range both up and back: zoom 0 with range 3170 lifts 3170 and
        // moves 3170 back; zoom 1 adds nothing.
        Vector3 upOffset = new Vector3(0f, -(1f - _cameraZoomLevel) * -_mapScaleDistanceRange, (1f - _cameraZoomLevel) * -_mapScaleDistanceRange);


        // Eases 15 × dt of the gap, capped at 1: at 60 fps about a quarter per frame.
        float modVal = MGTime.deltaTime * 15f;
        if (modVal > 1f) modVal = 1f;
        if (easeOverride) { modVal = 1f; }

        _currentCamPosition += (_targetCamPosition + upOffset - _currentCamPosition) * modVal;



        if (_camShakeAmp > 0.01f)
        {
            // Amplitude decays 10% per deltaP, and the sine phase advances; below 0.01 the shake
            // stops.
            _camShakeAmp -= 0.100f * _camShakeAmp * MGTime.deltaP;
            _camShakeSin += _camShakeFreq * MGTime.deltaP;
            _camShake = Mathf.Sin(_camShakeSin) * _camShakeAmp;


        }
        else
        {
            _camShake = 0;
        }

        mapCamera.transform.position = _currentCamPosition + new Vector3(0f, _camShake, 0f);



        if (_panMap)
        {
            //recache mouse coordinate, having adjusted world position for mouse drag.
            this.getGroundCoordinateFromScreenInput(_lastInputPosition, out _panFrom);
        }

        // Settled, this equals zoom after the inversion below; mid-ease it lags.
        float yCheck = (_currentCamPosition.y - _targetCamPosition.y) / _mapScaleDistanceRange;

        if (yCheck < 0) { yCheck = 0; }
        if (yCheck > 1f) { yCheck = 1f; }

        //adjust camera angle to face into the map, as it drags towards the edges
        yCheck = 1 - yCheck;
        float check = yCheck * yCheck;
        float check2 = yCheck * yCheck * yCheck;



        // At zoom 1: near 150, far 1.5 × range, FOV 17.5. At zoom 0: near 900, far 2.5 × range,
        // FOV 10.
        mapCamera.nearClipPlane = 900 - 750 * yCheck;
        mapCamera.farClipPlane = _mapScaleDistanceRange * 2.50f - _mapScaleDistanceRange * yCheck;
        mapCamera.fieldOfView = 10 + check2 * 7.5f;

        // Pitch and yaw follow position: at zoom 1 with z -376, pitch stays 45; at zoom 0, halfway
        // to the x limit gives yaw -5.25.
        float xzSigningP = (_currentCamPosition.z + 1400) / 1024f;
        float movingxSigningP = _currentCamPosition.x / this._xLimitForCamRotateY * 0.70f;
        float fixedxSigningP = _currentCamPosition.x / this._xLimitForCamRotateY * 1.1f;

        float addxSigningP = movingxSigningP + (fixedxSigningP - movingxSigningP) * check;
        

        mapCamera.transform.rotation = Quaternion.Euler(new Vector3(45f - check2 * 5f + (xzSigningP * 5f * check2), -15f * addxSigningP, 0f));

        if (_applyCorrectionForZoomCentroid)
        {
            // After the move, the ground under the pinch point is found again and the camera
            // shifted so that point stays put.
            Vector3 screenCentroidToPlaneBeforeZoom;
            this.getGroundCoordinateFromScreenInput(_screenCentroid, out screenCentroidToPlaneBeforeZoom);

            Vector3 centroidOffset = screenCentroidToPlaneBeforeZoom - _worldZoomCentroid;

            _targetCamPosition += new Vector3(-centroidOffset.x, 0, -centroidOffset.z) / modVal;
            _currentCamPosition += new Vector3(-centroidOffset.x, 0, -centroidOffset.z) * modVal;

            mapCamera.transform.position = _currentCamPosition + new Vector3(0f, _camShake, 0f);
            this._applyCorrectionForZoomCentroid = false;
        }

        // HUD overlay camera copies the final pose so overlays line up.
        HUDOLCamera.transform.position = mapCamera.transform.position;
        HUDOLCamera.transform.rotation = mapCamera.transform.rotation;
        HUDOLCamera.nearClipPlane = mapCamera.nearClipPlane;
        HUDOLCamera.farClipPlane = mapCamera.farClipPlane;
        HUDOLCamera.fieldOfView = mapCamera.fieldOfView;

    }

    public override void Update()
    {
        // Idle until init finishes.
        if (!this.initialised)
        {
            //waiting for init
            return;
        }
        
        if (this._groundRestoreNeeded)
        {
            // The restore runs 16 frames after a request.
            this._groundRestoreTimer += 1f;
            if (this._groundRestoreTimer > 15f)
            {
                this.RestoreGroundTexturesFromBmp();
                this._groundRestoreNeeded = false;
            }
        }

        if (GE_Main.instance.missionRunning())
        {
            // Counts only while the mission runs.
            this.MissionDuration += MGTime.deltaTime;
        }

        this.timeSig += MGTime.deltaTime;

        if (this.timeSig >= float.MaxValue)
        {
            this.timeSig = 0;
        }

        if (this._panDragHint != null)
        {
            // Flashes during the first quarter of each second, blue about half of each
            // quarter-second cycle, white otherwise.
            if ((int)((timeSig * 120f)) % 120 < 30)
            {
                if ((int)((timeSig * 80f)) % 20 > 10)
                {
                    MGMeshUtil.setMeshColorOnGameObject(this._panDragHint.gameObject, OTTTDAssets.gcol_btnBlue, false);
                }
                else
                {
                    MGMeshUtil.setMeshColorOnGameObject(this._panDragHint.gameObject, Color.white, false);
                }
            }
            else
            {
                MGMeshUtil.setMeshColorOnGameObject(this._panDragHint.gameObject, Color.white, false);
            }
        }

        if (this._enemyApocalypseMode)
        {
            this._enemyApocalypseTimer += MGTime.deltaTime;

            // Once a second a random enemy takes maximum fire, energy and physical damage.
            if (this._enemyApocalypseTimer > 1f)
            {
                this._enemyApocalypseTimer = 0;

                if (this._unitManager.getEnemies().Count > 0)
                {
                    GE_BaseUnit chosen = MGTools.getRandomElementFromList<GE_BaseUnit>(this._unitManager.getEnemies());
                    if (chosen != null) { chosen.dealDamage(float.MaxValue, GE_GameConst.dmgType.fire, null); }
                    if (chosen != null) { chosen.dealDamage(float.MaxValue, GE_GameConst.dmgType.energy, null); }
                    if (chosen != null) { chosen.dealDamage(float.MaxValue, GE_GameConst.dmgType.physical, null); }
                }
            }
        }

        if (_missionManager.missionIsRunning)
        {
            _levelIntroTime += MGTime.deltaTime;



            if (_handHoldDeployments.Count > 0)
            {
                if (_unitManager.getHQ() != null)
                {
                    // The queued help fires once when the HQ drops below half health.
                    if (_unitManager.getHQ().getHealthP() < 0.5f)
                    {

                        for (i = 0; i < _handHoldDeployments.Count; i++)
                        {
                            this.handleCustomDeploy(this._handHoldDeployments[i]);
                        }

                        _handHoldDeployments.Clear();

                        UI_Screen_Gameplay.instance.setCustomHUDMSG("Your HQ has taken heavy damage! we're helping you out, just this once.", 6.5f);
                    }
                }
            }
        }

        List<GE_BaseUnit> sel = _unitManager.getSelectedUnits();


        if (sel.Count > 0)
        {
            for (i = 0; i < sel.Count; i++)
            {

                if (sel[i] == null) { continue; }

                if (sel[i].showSelectionRing)
                {
                    // Rings are matched to selection by index and created as needed.
                    if (_selectionRings.Count < i + 1)
                    {
                        MGBaseObject mgo = createObjectFromPrefab(OTTTDAssets.instance.ui_selectionRingUnit);
                        _selectionRings.Add(mgo);
                    }

                    _selectionRings[i].transform.localScale = _selectionRingScale;
                    _selectionRings[i].transform.position = sel[i].transform.position + new Vector3(0f, 0.2f, 0f);
                }
            }

            // Extra rings beyond the selection are destroyed from the end.
            if (_selectionRings.Count > sel.Count)
            {
                for (i = _selectionRings.Count - 1; i >= sel.Count; i--)
                {
                    _selectionRings[i].destruct();
                    _selectionRings.RemoveAt(i);
                }
            }
        }
        else
        {

            for (i = 0; i < _selectionRings.Count; i++)
            {
                MGBaseObject delRing = _selectionRings[i];
                delRing.destruct();
            }
            _selectionRings.Clear();
        }

        if (this._unitRangeDisplay != null)
        {
            if (sel.Count == 1 && sel[0] != null)
            {
                // Ring radius from attack range: 300 gives a scale of 5.88.
                _unitRangeDisplay.transform.localScale = Vector3.one * (sel[0].attackRadius * 0.98f / 100f) * 2f;
                _unitRangeDisplay.transform.position = new Vector3(sel[0].transform.position.x, 1f, sel[0].transform.position.z);
                _unitRangeDisplay.transform.Translate(new Vector3(0f, 0.1f, 0f));

                // The flag avoids calling SetActive every frame; it starts true so the first frame
                // hides the ring.
                if (!this._unitRangeDisplayActive)
                {
                    this._unitRangeDisplay.gameObject.SetActive(true);
                    this._unitRangeDisplayActive = true;
                }
            }
            else
            {
                if (this._unitRangeDisplayActive)
                {
                    this._unitRangeDisplay.gameObject.SetActive(false);
                    this._unitRangeDisplayActive = false;
                }
            }
        }

        // The camera updates before the debris bake.
        updateCamera();
        renderGibs();

        if (this._soldierDownSeq > 0f)
        {
            // Unscaled time, so the slow motion does not slow its own countdown.
            this._soldierDownSeq -= MGTime.deltaTimeUnscaled;

            if (this._soldierDownSeq < 1.5f)
            {
                // The last 1.5 s ramp the multiplier back: at 0.75 s left it is 0.625; before that
                // it drops 0.05 per frame to 0.25.
                GE_Main.instance.engineTimeScaleMultiplier = 0.25f + ((1f - this._soldierDownSeq / 1.5f) * 0.75f);
            }
            else
            {
                if (GE_Main.instance.engineTimeScaleMultiplier > 0.25f)
                {
                    GE_Main.instance.engineTimeScaleMultiplier -= 0.05f;
                } 
            }

            if (this._soldierDownSeq <= 0f)
            {
                Debug.Log("_soldierDownSeq is done > _deadHero: " + this._deadHero);
                // Opens the death panel once the countdown ends.
                if (this._deadHero.datafile != null)
                {
                    UI_Screen_Gameplay.instance.OpenHeroDiedPanel(this._deadHero.datafile);
                }
                
            }
        }

        

        if (this._levelCheatGibNum > 0)
        {
            // One gib per frame at the tap spot while the timer lasts.
            this._fxManager.createShrapExplosionAt(this._levelCheatLoc + new Vector3(0, 40, 0), 1, Random.value * 5, ENUM_gibType.horror, Vector3.up * 5,false,false,false);
            this._levelCheatGibNum -= MGTime.deltaTime;
        }

        // Base update runs last, after map logic.
        base.Update();

    }

    public void TowerBuilt(GE_GameConst.towerArchType inTowerType)
    {
        // OnlyRockets turns on only if the first tower is rocket, AA or needler; any other type
        // clears it.
        if (inTowerType == GE_GameConst.towerArchType.rocket || inTowerType == GE_GameConst.towerArchType.AABattery || inTowerType == GE_GameConst.towerArchType.needler)
        {
            if (!this._achievement_TowerBuilt)
            {
                this._achievement_OnlyRockets = true;
            }
        }
        else
        {
            this._achievement_OnlyRockets = false;
        }

        // NoUpgrades turns on with the first build; TowerUpgraded clears it.
        if (!this._achievement_TowerBuilt)
        {
            this._achievement_NoUpgrades = true;
        }

        this._achievement_TowerBuilt = true;
    }

    public void TowerUpgraded()
    {
        this._achievement_NoUpgrades = false;
    }

    public void BigHeadMode()
    {
        // Each hero is cast with as, so a non-hero entry passes null on.
        foreach (GE_BaseUnit item in _unitManager.getHeroes())
        {
            BigHeadMode(item as GE_BaseHero);
        }
    }

    public void BigHeadMode(GE_BaseHero hero)
    {
        // Includes the root; any transform whose name contains "head" (case-sensitive) gets an
        // absolute scale of 3.
        Transform[] heroChildTransforms = hero.transform.GetComponentsInChildren<Transform>();

        foreach (Transform tt in heroChildTransforms)
        {
            if (tt.name.Contains("head"))
            {
                tt.localScale = Vector3.one * 3;
            }
        }
    }


  
}
