/*
 * Runs the menu UI: init sets up two orthographic cameras and registers each named screen. Screen
 * changes are deferred: openUIScreen hides the current screen and records the target. Update then
 * opens that screen through the base class two frames later and clears Loading. trackUIScreen
 * reports page views to CALVAVEX_Tracking, and CreateBG and DestructBG manage one shared, darkened
 * background sprite.
 */
using UnityEngine;

public class UI_MenuSystem : MGCoreSystem {
	
	
	
	public Camera uiCam;
	public Camera uiCam_maskLayers;
	
	
	
	
   
	private MGBaseObject testSprite;
	
	private bool showCursorTest = false;
	
	/// <summary>
	/// Holds the pending screen request. A later openUIScreen call before it fires replaces it, so
	/// only the last request opens.
	/// </summary>
	private string _delayedScreenOpenDest;
	private string _delayedScreenInputVal;
	private int _delayedScreenCounter = 0;
    private MGBaseObject _bg;
    private bool _loading = false;
    private static UI_MenuSystem _instance = null;


    public bool Loading
    {
        get { return _loading; }
        set { _loading = value; }
    }
    public static UI_MenuSystem instance
    {
        get { return _instance; }
    }


    /// <summary>
    /// _instance is set before base.init and before the enabled check, so instance is available
    /// even when the component is disabled.
    /// </summary>
    public override void init()
    {
        _instance = this;
		
		
		base.init();
		currentCam = uiCam;
	
		if(enabled == false) {
			return;
		}
		
		uiCam.transform.position = new Vector3(0, 0, -uiCam.farClipPlane);
		
		
		
		// The orthographic size is half the view height, so the UI view spans 768 units
		// vertically. The mask camera copies this position and size so both layers line up.
		float ph = 384.0f;
		
		
		uiCam.orthographicSize = ph;
		uiCam_maskLayers.transform.position = uiCam.transform.position;
		uiCam_maskLayers.orthographicSize = uiCam.orthographicSize;
		
				
		addUIScreen<UI_Screen_PreGameLoading>("preGameLoading");
		addUIScreen<UI_Screen_MainMenu>("mainMenu");
		addUIScreen<UI_Screen_SaveSlot>("saveSlot");
		addUIScreen<UI_Screen_NewTeamMember>("newTeamMember");
		addUIScreen<UI_Screen_LoadingInterstitial>("loading");
		addUIScreen<UI_Screen_StoryIntro>("storyIntro");
		
		addUIScreen<UI_Screen_ManageTeam>("manageTeam");
		addUIScreen<UI_Screen_LevelSelect>("levelSelect");
		
		addUIScreen<UI_Screen_MissionView>("missionView");
	
		
		addUIScreen<UI_Screen_Credits>("credits");
		
		addUIScreen<UI_Screen_Gameplay>("gameplay");
		
		addUIScreen<UI_Screen_IAP>("iAP");
		
		addUIScreen<UI_Screen_Encyclopedia>("encyclopedia");
		
		if(showCursorTest) {
		}
		
    }
	
	/// <summary>
	/// With the counter at 2, Update opens the screen on its second call after this one. Meanwhile
	/// the current screen is hidden and Loading reads true.
	/// </summary>
	public override void openUIScreen(string dKey, string customInputVal = "") {
		
		_delayedScreenOpenDest = dKey;
		_delayedScreenInputVal = customInputVal;			
		_delayedScreenCounter = 2;

        if (_currentScreen != null)
        {
            _loading = true;
            _currentScreen.gameObject.SetActive(false);
        }
    }

    protected override void trackUIScreen(string screenName)
    {
        if (screenName == "gameplay")
        {
            // The level number is shown plus one with two digits; for example, a getLevelNum of 4
            // gives "Game - 05 - " followed by the map name.
            CALVAVEX_Tracking.Page("Game - " + (GE_Main.instance.getLevelNum() + 1).ToString("D2") + " - " + GE_Main.instance.getCurrentMap());
        }
        else
        {
            CALVAVEX_Tracking.SetDimension(2, string.Empty);
            CALVAVEX_Tracking.Page("UI " + screenName);
        }
    }
    public void CreateBG()
    {
        if (_bg == null)
        {
            _bg = createSpriteNamed("gBG");
            _bg.transform.parent = this.transform;
            _bg.z = -1.0f;
            // Scales the sprite so its width becomes 1.1 times the ratio-adjusted base width; for
            // example, a 100-unit sprite with a base width of 1024 gets a scale of 11.264.
            _bg.transform.localScale = Vector3.one * MGDeviceData.ratioAdjustedBaseWidth() / _bg.w * 1.1f;
            MGMeshUtil.setMeshColorOnGameObject(_bg.gameObject, OTTTDAssets.gcol_bgDarken, false);
        }
        else if (!_bg.visible)
            _bg.visible = true;
    }

    /// <summary>
    /// With justHide, the default, only visibility is switched off, so CreateBG can show the sprite
    /// again; passing false destroys the sprite instead.
    /// </summary>
    public void DestructBG(bool justHide = true)
    {
        if (!justHide)
        {
            if (_bg != null)
                _bg.destruct();
        }
        else if (_bg != null && _bg.visible == true)
            _bg.visible = false;
    }

	public override void Update(){
		
		if(enabled == false) {
			return;
		}
        
		if(_delayedScreenCounter > 0) {
			_delayedScreenCounter--;
            if (_delayedScreenCounter <= 0)
            {
                _loading = false;
                base.openUIScreen(_delayedScreenOpenDest, _delayedScreenInputVal);
            }
		}
		
		
		if(showCursorTest) {
		}
		
		fDown = false;
		rDown = false;
		for(int i = 0; i < 2; i++) {
			if(touchActive[i]) {
				
			}
		}		
		
		
		base.Update();
	}
	
	
	
	
	
		
		
	/// <summary>
	/// These static flags are shared by the whole class and cleared to false on every Update.
	/// </summary>
	public static bool fDown = false;
	public static bool rDown = false;
	
	
	
}
