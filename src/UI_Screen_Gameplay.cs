/*
 * Runs the in-mission HUD: the wave and cash bar, the pause button, the HQ logo with its health
 * bar and warning, the hero portrait cards with their ability cards, and the radial build or
 * maintenance ring shown over a single selected tower. Update is the hub. Each frame it mirrors
 * the unit manager's selection into the ring and the unit info panel, fades the HUD message in and
 * out, shows or removes the wave-start button, and drives the end-of-match timeline. Pause, tip
 * and end panels are made on demand and torn down by destructObjects, which resetScreen,
 * closeScreen and the end panels call. The end flow runs setEndMatch, then createWinRatingPanel
 * once the timeline reaches 3 seconds, then createCharacterXPPanel when CONTINUE is released.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Screen_Gameplay : UI_Screen_BaseOTTTDMenuScreen 
{
	/// <summary>
	/// Set by init, so instance returns the screen that was initialized most recently.
	/// </summary>
	private static UI_Screen_Gameplay _instance;

    /// <summary>
    /// Objects built by the pause overlay; resuming destructs every entry and empties the list, so
    /// the overlay can be rebuilt on the next pause.
    /// </summary>
    List<MGBaseObject> _pauseStateItems;
    /// <summary>
    /// Pairs of a screen object (layoutTarget) and a map object (snapTarget). Each unpaused Update
    /// moves every layoutTarget over its snapTarget, and resetSelectionUI destructs the
    /// layoutTargets. Allocated in createCoreUI rather than init.
    /// </summary>
    List<MGUILayoutItem> _selectionItems;

    /// <summary>
    /// The unit the current selection UI was built for. Update rebuilds the UI only when the single
    /// selected unit differs from it, and the tower button handlers cast it to GE_BaseTower to find
    /// the tower they act on.
    /// </summary>
    MGBaseObject _unitTargetForSelectionUI;

    /// <summary>
    /// Hero cards in the order addHeroCard added them; each card's list index at add time is also
    /// passed to its interaction as intVal.
    /// </summary>
    List<UIO_HeroCard> _heroCards;
    List<UIO_ActiveAbilityCard> _abilityCards;
    List<UIO_HQInventoryCard> _hqInventoryCards;

    /// <summary>
    /// Counts hero cards added since the last createScreenArrangement, which resets it to 0.
    /// </summary>
    int _heroCardIndex;


    //SPRITES
    MGSpriteString _waveDisplay;
    public UIO_TipBox _tipBox;
    MGSpriteString _moneyDisplayObj;
    MGBaseObject _dollarIcon;
    /// <summary>
    /// Starts at -1 so that the first money comparison in Update differs, and the cash text gets
    /// drawn, unless build money is itself -1. createScreenArrangement resets it for the same
    /// reason.
    /// </summary>
    int _moneyDisplayVal = -1;
    public bool readUserInput;
    public UIO_SelectionRing _selRing;
    /// <summary>
    /// Radial items on the current ring, used for even layout and mirroring. The list only holds
    /// references: resetSelectionUI destructs the ring through _selectionItems and then clears this
    /// list.
    /// </summary>
    List<UIO_RadialMenuItem_Base> _towerCards;

    // HUD MESSAGES
    float _hudMGSBGFade;
    /// <summary>
    /// Background panel for HUD messages. Its alpha follows _hudMGSBGFade, which Update moves
    /// between 0 and 1 at 5 per second, and the panel is deactivated when the fade reaches 0.
    /// </summary>
    MGBaseObject _hudMSGBG;
    MeshFilter _hudMSGBG_mf;
    Color _hudMSG_Color;
    MGSpriteString _HUDMSGSSObj;
    /// <summary>
    /// _customHUDMSG is the text on screen. _queuedHUDMSG waits until the panel has fully faded
    /// out. _lastHUDMSG blocks the same text from being set twice in a row, and only resetScreen
    /// clears it.
    /// </summary>
    string _customHUDMSG = string.Empty;
    string _queuedHUDMSG = string.Empty;
    string _lastHUDMSG = string.Empty;
    /// <summary>
    /// Seconds left for the current message, and the duration the queued message receives when
    /// Update promotes it.
    /// </summary>
    float _customHUDMSGTimer;
    float _queuedHUDMSGTimer;

    /// <summary>
    /// Together with _timeSinceLastPortraitTap, detects a double tap: a second release on the same
    /// card within 0.5 seconds focuses the camera on that hero.
    /// </summary>
    MGBaseObject _lastTappedItem;
    float _timeSinceLastPortraitTap;

    /// <summary>
    /// Card currently held down. While it is set, handleMoved adds any hero whose card the finger
    /// drags over to the selection.
    /// </summary>
    UIO_HeroCard _portraitObjDown;

    UIO_UnitDisplayPanel _unitDisplayPanel;
    MGBaseObject _invalidLoc;
    UIO_NextWaveBtn _nextWaveBtn;

    /// <summary>
    /// Running vertical offset for stacking hero cards; each card adds its height plus 5.
    /// </summary>
    float _cardYStack;
    GameObject _heroUIContainer;
    /// <summary>
    /// Offset of half a card width right and half a card height down, used to place the hero
    /// container at the top-left corner.
    /// </summary>
    Vector3 _heroUIContainerCornerPin;
    public UIO_BaseDeadCell _deadHeroFrame;
    public UIO_SlicedPanel _panelMissionComplete;        // The Victory panel (win/lose)
    public UIO_SlicedPanel _panelExpierenceGained;       // The XP gaining panel

    /// <summary>
    /// Shows the health bar and the outer HQ logo, which createScreenArrangement leaves inactive.
    /// Before the arrangement has built the bar, the call does nothing.
    /// </summary>
    public void activateHQHealthBar()
    {
        if (_hqHealthBar == null)
        {
            return;
        }

        _hqHealthBar.gameObject.SetActive(true);
        _hqLogoOuter.gameObject.SetActive(true);
    }

    /// <summary>
    /// Panel colors for the end screens: blue when the level was won or the run is endless, red
    /// otherwise. _levelWon is set by setEndMatch and cleared by OpenHeroDiedPanel.
    /// </summary>
    private Color uiColor {get {return _levelWon || GE_Main.instance.endlessMode ? OTTTDAssets.gcol_btnBlue : OTTTDAssets.gcol_uiRed;}}
    private Color uiBgColor {get {return _levelWon || GE_Main.instance.endlessMode ? OTTTDAssets.gcol_deepBlue : OTTTDAssets.gcol_deepRed;}}


    MGBaseObject _cashWaveBG; 
    MGBaseObject _btnBringIt;
    MGSpriteString _nextWaveTimeDisplay;
    /// <summary>
    /// Toggled once per second while the wave-start button exists; Update tints the button whenever
    /// this flag changes.
    /// </summary>
    private bool _flash = false;
    
    MGBaseObject _youDefeatedBG;
    /// <summary>
    /// Seconds the boss banner keeps darkening. When it runs out, Update fades the banner and
    /// destructs it.
    /// </summary>
    float _youDefeatedTimer;
    Color _youDefeatedBGColor;

    /// <summary>
    /// Set by setEndMatch; Update then advances _winSequenceTimer to play a sting, then a hero
    /// voice line, then open the rating panel.
    /// </summary>
    bool _endSequenceMode;
    float _winSequenceTimer;

    UIO_SlicedPanel             _OLFrame;
    MGBaseObject                _endLevelContentHolder;          // Used to organize the victory panel content

    /// <summary>
    /// Compared against the saved tech level when the arrangement is built, and then saved as the
    /// new level.
    /// </summary>
    public int newTechlevel = 0;
    int _winRating = 0;
    bool _levelWon = false;
    float _prerollBringItFlashTimer = 0;
    bool _prerollFlash = false;

    MGBaseObject _hqLogoInner;
    MGBaseObject _hqLogoOuter;
    MGBaseObject _hqWarning;
    UIO_HQHealthBar _hqHealthBar;
    /// <summary>
    /// Damage flash strength, set to 1 by flashHQDamage and decayed toward 0 in Update, which
    /// blends the logo color from deep blue toward health red by this amount.
    /// </summary>
    float _hqDMGTimer;
    /// <summary>
    /// While this flag is set, the large HQ warning stays visible until Time.time passes
    /// timeHQDamageFlashAnimationUntil.
    /// </summary>
    bool isHQDamageFlashAnimation;
    UIO_HeroCard _lastHeroCardSelected;
    float timeHQDamageFlashAnimationUntil;



    /// <summary>
    /// Allocates the card and pause lists before base.init runs, so later arrangement and reset
    /// calls only need to clear them. Also records this screen as the static instance.
    /// </summary>
    public override void init (MGCoreSystem inParentSystem)
    {
        _instance = this;

        _heroCards = new List<UIO_HeroCard>();
        _abilityCards = new List<UIO_ActiveAbilityCard>();
        _hqInventoryCards = new List<UIO_HQInventoryCard>();
        _pauseStateItems = new List<MGBaseObject>();
        _towerCards = new List <UIO_RadialMenuItem_Base>();

		base.init(inParentSystem);
    }
    
    public static UI_Screen_Gameplay instance
    {
        get{return _instance;}
    }
    
    public override void openScreen ()
    {
        base.openScreen ();
    }

    /// <summary>
    /// Resets the screen first, so HUD state is cleared and objects are destructed, then unloads
    /// the mission textures, and only then lets the base class close the screen.
    /// </summary>
    public override void closeScreen ()
    {
        resetScreen ();
        OTTTDAssets.instance.UnloadMissionTextures ();
        base.closeScreen ();
    }

    /// <summary>
    /// Builds the whole HUD for a mission. It hides the menu background and mask layers, clears the
    /// card lists and counters so nothing from an earlier mission remains, then creates the core
    /// message UI, the top-right bar, the unit panel, the wave-start button and the HQ logo group.
    /// Last, it shows a tower tip if the tech level has risen.
    /// </summary>
    protected override void createScreenArrangement ()
    {
        UI_MenuSystem.instance.DestructBG (false);
        UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive (false);
        
        _zStack = -150;
        _cardYStack = 0;
        _heroCards.Clear ();
        _abilityCards.Clear ();
        _hqInventoryCards.Clear ();
        _heroCardIndex = 0;
        _towerCards.Clear ();
        _moneyDisplayVal = -1;
        
        createCoreUI ();
        
        MGBaseObject pauseBtn = createSpriteNamed ("gTRPause");
        // Top-right corner with a 10 unit inset. The half-width w2 is used for both axes.
        pauseBtn.x = rightBorder - pauseBtn.w2 - 10f;
        pauseBtn.y = topBorder - pauseBtn.w2 - 10f;
        setObjectInteraction (pauseBtn,MGUIInteraction.interactionPhase.up,pauseGame,OTTTDAssets.sfx.sfx_pause, 1.5f);

        _cashWaveBG = createSpriteNamed ("gTFFrameMain");
        // The cash and wave frame sits directly left of the pause button, with its right edge
        // meeting the button's left edge.
        _cashWaveBG.x = pauseBtn.x  - pauseBtn.w2 - _cashWaveBG.w2;
        _cashWaveBG.y = pauseBtn.y;
        MGBaseObject primaryIcon = createSpriteNamed ("gTFFrameSkull");
        primaryIcon.transform.parent = _cashWaveBG.transform;
        primaryIcon.x = _cashWaveBG.borderLeft + primaryIcon.w2 + 15;
        primaryIcon.ly = 0;
        primaryIcon.lz = -1;
        // The wave text and the money text are children of the frame, so they move with it. Their
        // local x values chain from the icon placed before each.
        _waveDisplay = createCustomObject <MGSpriteString>("wave display");
         
        _waveDisplay.transform.parent = _cashWaveBG.transform;
        _waveDisplay.x = primaryIcon.borderRight + 5;
        _waveDisplay.ly = 0;
        _waveDisplay.lz = -1;

        MGBaseObject secondaryIcon = createSpriteNamed ("gTFFrameDollar");
        secondaryIcon.transform.parent = _cashWaveBG.transform;
        secondaryIcon.lx = 35;
        secondaryIcon.ly = 0;
        secondaryIcon.lz = -1;
        _moneyDisplayObj = createCustomObject <MGSpriteString>("cashDisplay");
        
        _moneyDisplayObj.transform.parent = _cashWaveBG.transform;
        _moneyDisplayObj.lx = secondaryIcon.lBorderRight + 5;
        _moneyDisplayObj.ly = 0;
        _moneyDisplayObj.lz = -1;
        
        // Wave 0 is shown as wave 1 by updateWaveNum.
        updateWaveNum (0,GE_SubSys_MissionManager.instance.getWaves ().Count);
        
        // Hidden until Update finds a single selected unit, or a selected enemy, that has a weapon
        // and allows its info to be displayed.
        _unitDisplayPanel = createTypedObjectFromPrefab <UIO_UnitDisplayPanel> (OTTTDAssets.instance.ui_unitDisplayPanel);
        _unitDisplayPanel.z = -150;
        _unitDisplayPanel.createSubObjects ();
        _unitDisplayPanel.gameObject.SetActive (false); 
        _unitDisplayPanel.y = bottomBorder + _unitDisplayPanel.panelBG.h2 + 10;

        // The first wave-start button is centered in x. If it would overlap the cash frame, it is
        // moved left so that a 20 unit gap remains. Releasing it calls beginMission, while the
        // button that Update recreates later calls hurryWave.
        if (_btnBringIt == null)
        {
            _btnBringIt = createSpriteNamed("gBringIt");
            _btnBringIt.lx = 0;
            _btnBringIt.y = _cashWaveBG.y;
            if( _btnBringIt.borderRight > _cashWaveBG.borderLeft){
                _btnBringIt.x = _cashWaveBG.borderLeft - _btnBringIt.w2 - 20;
            }

            setObjectInteraction(_btnBringIt,MGUIInteraction.interactionPhase.up, beginMission, null,1.25f);

            UI_Transition_Item.TemplateButton(_btnBringIt.gameObject);
            UI_Transition_Item.Trigger(_btnBringIt.gameObject, UI_Transition_Item.eTriggerType.intro);
            
        }
        // The HQ logo group sits bottom-right at z -300 and stays inactive until
        // activateHQHealthBar runs.
        _hqLogoOuter = createSpriteNamed("gHQLogoOuter");
        _hqLogoOuter.x = rightBorder - _hqLogoOuter.w2 - 10;
        _hqLogoOuter.y = bottomBorder + _hqLogoOuter.h2 + 10;
        _hqLogoOuter.z = -300;
        MGMeshUtil.setMeshColorOnGameObject(_hqLogoOuter.gameObject, OTTTDAssets.gcol_deepBlue);

        _hqLogoInner = createSpriteNamed("gHQLogoInner");
        _hqLogoInner.transform.parent = _hqLogoOuter.transform;
        _hqLogoInner.LPZ();
        _hqLogoInner.x = _hqLogoOuter.x;
        _hqLogoInner.y = _hqLogoOuter.y;
        _hqLogoOuter.gameObject.SetActive (false);

        _hqHealthBar = createCustomObject<UIO_HQHealthBar>("HQ Health Bar");
        _hqHealthBar.transform.parent = _hqLogoOuter.transform;
        _hqHealthBar.LPZ();
        _hqHealthBar.x = _hqLogoOuter.x;
        _hqHealthBar.y = _hqLogoOuter.y;
        _hqHealthBar.gameObject.SetActive (false);
      
        // Registered for every interaction phase; hqTap ignores the phase and only checks for
        // pause.
        setObjectInteraction(_hqLogoOuter,MGUIInteraction.interactionPhase.all,hqTap, null,1.25f);
        _hqWarning = createSpriteNamed("gHQWarningLarge");
        _hqWarning.transform.parent = _hqLogoOuter.transform;
        _hqWarning.x = _hqLogoOuter.x;
        // The warning icon sits above the logo's top edge by 0.6 of its own width and starts
        // hidden; flashHQDamage reveals it.
        _hqWarning.y = _hqLogoOuter.borderTop + _hqWarning.w*0.6f;
        _hqWarning.visible = false;
        isHQDamageFlashAnimation = false;

        CALVAVEX_Ads.CacheInterstitial("pause_menu");

        // If a new tech is unlocked, show it here unless the mission has its own unlock event
        if ( GE_SubSys_MissionManager.instance != null ){
            if( !GE_SubSys_MissionManager.instance.currentMissionHasLatentTechUnlockEvent() )
            {
                // showPopup must be computed before setTechLevel overwrites the saved value.
                // Example: saved level 2 and newTechlevel 3 show the tip for level 3. The saved
                // level is set to newTechlevel whether it is higher or not.
                bool showPopup = GE_GameData.getTechLevel() < newTechlevel;
                GE_GameData.setTechLevel(newTechlevel);

                if(showPopup)
                    showTechTip(newTechlevel);
            }
        }
    }

    /// <summary>
    /// Creates the HUD message panel and its text. The selection list is allocated here, so it
    /// exists once any arrangement has been built.
    /// </summary>
    protected void createCoreUI ()
    {
        _selectionItems = new List<MGUILayoutItem> ();

        _hudMSGBG = createSpriteNamed("gHudMsgPanel");
        _hudMSGBG_mf = _hudMSGBG.GetComponent<MeshFilter>();
        _hudMSGBG.y = bottomBorder + _hudMSGBG.h2 + 10;
        _hudMSGBG.lz = -250;

        _hudMSG_Color = Color.white;
        // Alpha starts at 0, so the panel is invisible until Update fades a message in.
        _hudMSG_Color.a = 0;
        MGMeshUtil.setMeshColor(_hudMSGBG_mf,_hudMSG_Color);

        _HUDMSGSSObj = this.createCustomObject<MGSpriteString>("HUD msg");
        _HUDMSGSSObj.transform.parent = _hudMSGBG.transform;
        _HUDMSGSSObj.alignment = MGSpriteString.stringAlignment.left;
        _HUDMSGSSObj.vertAlignment = MGSpriteString.stringVerticalAlignment.center;

        // The text is left-aligned from local x -250 and wraps at the panel width minus 110.
        _HUDMSGSSObj.lx = -250;
        _HUDMSGSSObj.ly = 0;
        _HUDMSGSSObj.lz = -5;
        _HUDMSGSSObj.lineWidth = _hudMSGBG.w - 110;
    }
    
    /// <summary>
    /// Each hit sets the flash to full red. Below 35% HQ health it also shows the pulsing warning;
    /// the pulse component is added only once, and every such hit pushes the hide deadline to 5
    /// seconds ahead.
    /// </summary>
    public void flashHQDamage ()
    {
        if (_hqLogoOuter != null){
            _hqDMGTimer = 1;
            MGMeshUtil.setMeshColorOnGameObject(_hqLogoOuter.gameObject, Color.red );

            if ( GE_SubSys_UnitManager.instance.getHQ().getHealthP() < 0.35f  )
            {
                isHQDamageFlashAnimation = true;
                _hqWarning.visible = true;
                if( _hqWarning.gameObject.GetComponent<UI_Transition_Item>() == null )
                {
                    UI_Transition_Item UITransWarning = _hqWarning.gameObject.AddComponent<UI_Transition_Item>();
                    UITransWarning.SetPulse(0.0f, 1.5f, 0.1f, 0.35f, true);
                    UITransWarning.Trigger(UI_Transition_Item.eTriggerType.intro, null);
                }
                timeHQDamageFlashAnimationUntil = Time.time + 5.0f;
            }

        }
    }

	/// <summary>
	/// Pauses the game and disables map panning even when the screen is closed, and returns before
	/// building anything in that case. When the screen is open, it replaces any existing tip box
	/// and selection ring with a new tip at z -350, with the first body line in upper case.
	/// </summary>
	public void techUnlocked (string inTitle, string inBodyA, string inBodyB, string inIcon = "")
    {
        Debug.Log("SHOW TIP > _screenOpen: " + _screenOpen);
        resetSelectionUI ();
        GE_GameMap.instance.disablePan();
        GE_Main.instance.pauseGame ();
        
        if(!_screenOpen)
            return;
        
        if(_tipBox)
            _tipBox.destruct();
        
        if(_selRing)
            _selRing.destruct ();
        
        
        _tipBox = createCustomObject <UIO_TipBox>("tipBox");
        _tipBox.setTip (inTitle, inBodyA.ToUpper (), inBodyB, inIcon);
        _tipBox.z = -350;
        MGSoundManager.instance.playSoundByName ("installPointOpen",false,0.75f);
    }
    
    /// <summary>
    /// A tower whose techLevel value is N is announced at tech level N + 1, which matches the build
    /// ring's rule that a tower unlocks when the saved level is greater than its techLevel.
    /// Example: pulseCannon techLevel 2 shows its tip when techLevel is 3. Every matching tower
    /// calls techUnlocked, and each call destructs the previous tip, so only the last match stays
    /// on screen.
    /// </summary>
    public void showTechTip (int techLevel, bool newTech = true)
    {
        resetSelectionUI ();

        string prefix = "NEW TOWER";
        if(!newTech)
            prefix = "TOWER STATS";

        Debug.Log("techLevel: " + techLevel);

        if(techLevel == (int)GE_GameData.getFloatValForTower("gatling","techLevel")+1)
            techUnlocked (prefix, "Gatling Tower", GE_GameData.getStringValForTower ("gatling","description"), "gTowerBtnGatlingLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("pulseCannon","techLevel")+1)
            techUnlocked (prefix, "Pulse Cannon", GE_GameData.getStringValForTower ("pulseCannon","description"), "gTowerBtnCannonLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("shock","techLevel")+1)
            techUnlocked (prefix, "Shock Tower", GE_GameData.getStringValForTower ("shock","description"), "gTowerBtnShockLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("rocket","techLevel")+1)
            techUnlocked (prefix, "Rocket Tower",GE_GameData.getStringValForTower ("rocket","description") , "gTowerBtnRocketLVL1");
        
        if(techLevel == (int)GE_GameData.getFloatValForTower("blamwitzer","techLevel")+1)
            techUnlocked (prefix, "Blamwitzer",GE_GameData.getStringValForTower ("blamwitzer","description") , "gTowerBtnBlamwitzerLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("velocadrone","techLevel")+1)
            techUnlocked (prefix, "Velocadrone",GE_GameData.getStringValForTower ("velocadrone","description") , "gTowerBtnVelocadroneLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("omnicannon","techLevel")+1)
            techUnlocked (prefix, "Omnicannon",GE_GameData.getStringValForTower ("omnicannon","description") , "gTowerBtnOmnicannonLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("disruptorchet","techLevel")+1)
            techUnlocked (prefix, "Deathbeamer",GE_GameData.getStringValForTower ("disruptorchet","description") , "gTowerBtnDisruptorchetLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("needler","techLevel")+1)
            techUnlocked (prefix, "Needler",GE_GameData.getStringValForTower ("needler","description") , "gTowerBtnNeedlerLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("AABattery","techLevel")+1)
            techUnlocked (prefix, "Anti Air Battery",GE_GameData.getStringValForTower ("AABattery","description") , "gTowerBtnAABatteryLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("shieldEmitter","techLevel")+1)
            techUnlocked (prefix, "Shield Emitter",GE_GameData.getStringValForTower ("shieldEmitter","description") , "gTowerBtnShieldEmitterLVL1");

        if(techLevel == (int)GE_GameData.getFloatValForTower("healthGun","techLevel")+1)
            techUnlocked (prefix, "Healthenator",GE_GameData.getStringValForTower ("healthGun","description") , "gTowerBtnHealthGunLVL1");
    }
    
    /// <summary>
    /// Tears down the selection UI: it destructs the ring and any other layout targets, destructs
    /// the HQ inventory cards, and marks the hero cards deselected without removing them. It also
    /// forgets the selection target, so the next Update with one selected unit rebuilds the UI.
    /// </summary>
    public void resetSelectionUI ()
    {
        _portraitObjDown = null;

        if(_selectionItems != null){
            foreach(MGUILayoutItem item in _selectionItems)
                item.layoutTarget.destruct ();
            _selectionItems.Clear ();
        }
        
        foreach(MGBaseObject item in _hqInventoryCards)
            item.destruct ();
        _hqInventoryCards.Clear ();
        
        foreach(UIO_HeroCard item in _heroCards)
            item.setDeselected ();
        _towerCards.Clear ();
        _unitTargetForSelectionUI = null;
        purgeRedundantInteractions ();

        _selRing = null;
    }

    int _consecSelectionTimes = 0;
    float _bigHeadTimer = 0;
    
    /// <summary>
    /// Clears the consecutive-tap count and all HUD message state, writes a fully transparent color
    /// to the message panel when it exists, and then destructs the screen's objects.
    /// </summary>
    public void resetScreen ()
    {
        _consecSelectionTimes = 0;
        _hudMGSBGFade = 0;
        _customHUDMSGTimer = 0;
        _customHUDMSG = string.Empty;
        _queuedHUDMSG = string.Empty;
        _lastHUDMSG = string.Empty;

        _hudMSG_Color.a = _hudMGSBGFade;

        if(_hudMSGBG_mf != null)
            MGMeshUtil.setMeshColor(_hudMSGBG_mf,_hudMSG_Color);

        destructObjects ();
    }
    
    /// <summary>
    /// The base class destructs first. This method then deselects all units, empties every tracking
    /// list, destructs the tip box and ring, and destroys the hero card container, so the next
    /// addHeroCard starts a new container.
    /// </summary>
    override protected void destructObjects ()
    {
		base.destructObjects ();
        
        _unitTargetForSelectionUI = null;
        GE_SubSys_UnitManager.instance.deselectUnits ();
        
        
        if(_pauseStateItems != null ){
            _pauseStateItems.Clear ();
        }
        if(_selectionItems != null ){
            _selectionItems.Clear ();
        }
        if(_unitTargetForSelectionUI != null){
            _unitTargetForSelectionUI = null;
        }
        if(_heroCards != null ){
            _heroCards.Clear ();
        }
        if(_abilityCards != null ){
            _abilityCards.Clear ();
        }
        if(_hqInventoryCards != null ){
            _hqInventoryCards.Clear ();
        }
        if(_towerCards != null ){
            _towerCards.Clear ();
        }
        
        if(_tipBox != null )
            _tipBox.destruct ();
		
		if( _selRing != null )
			_selRing.destruct ();

        MonoBehaviour.Destroy(_heroUIContainer);
        _heroUIContainer = null;
        
        _selRing = null;

	}
    
    /// <summary>
    /// Pads both numbers to two digits. Example: wave 3 of 12 gives "Wave 03/12", and a total of 0
    /// gives "Wave 01/--". Nothing is drawn or tracked before the wave display exists.
    /// </summary>
    public void updateWaveNum (int inCurrentWave, int inTotalWaves)
    {
        if (inCurrentWave == 0)
            inCurrentWave = 1;
        
        if(_waveDisplay != null){
            string currentVal = inCurrentWave.ToString ();
            if(inCurrentWave < 10)
                currentVal = "0" + currentVal;

            string maxVal = inTotalWaves.ToString ();
            if(inTotalWaves < 10)
                maxVal = "0" + maxVal;

            if(inTotalWaves == 0 )
                maxVal = "--";
                    
            _waveDisplay.setString ("Wave " + currentVal + "/" + maxVal , "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue);

			// Sends the same wave count to tracking dimension 2, formatted with D2, for example
			// "Wave 03 / 12".
			CALVAVEX_Tracking.SetDimension(2,"Wave " + inCurrentWave.ToString("D2") + " / " + inTotalWaves.ToString("D2"));
        }
    }
    
    /// <summary>
    /// Shows a "DEFEATED" banner on a black plane, scaled to the screen width in UI units. Only one
    /// banner exists at a time: a later call resets the 5 second timer but keeps the first banner's
    /// text. Update darkens, fades and finally destructs it.
    /// </summary>
    public void setBossDefeated(string inBossName)
    {
        if(_selRing != null)
            _selRing.destruct();
        
        _youDefeatedTimer =5;
        if(_youDefeatedBG == null){
            _youDefeatedBG = createObjectFromPrefab (OTTTDAssets.instance.blackPlane);
            _youDefeatedBG.transform.parent = this.transform.parent;
            _youDefeatedBG.transform.localScale = new Vector3(Screen.width / _viewPortScale / _youDefeatedBG.w , 0.9f, 1f);
            MGMeshUtil.setMeshColorOnGameObject(_youDefeatedBG.gameObject, new Color(0f,0f,0f,0) );
            
            MGSpriteString youDefeated = this.createCustomObject <MGSpriteString>("youDefeated");
            youDefeated.transform.parent = _youDefeatedBG.transform;
            youDefeated.alignment = MGSpriteString.stringAlignment.center;
            youDefeated.lineWidth = MGDeviceData.ratioAdjustedBaseWidth() * 0.82f;
            youDefeated.y = _youDefeatedBG.y;
            youDefeated.setString( inBossName + " DEFEATED", "font_OTTTD_heading", OTTTDAssets.gcol_btnOrange);
            youDefeated.transform.localScale *= 1.33f;
            
        }
    }
    
    /// <summary>
    /// Ignores a text identical to the last one set. If the panel is visible (fade above 0), the
    /// current message's timer is zeroed so that it fades out, and the new text is queued until the
    /// fade reaches 0. Otherwise the text is shown at once. In both cases a fixed word in the text
    /// is followed by GE_GameData.TM.
    /// </summary>
    public void setCustomHUDMSG (string inMSG, float inMSGTime)
    {
		if(_lastHUDMSG == inMSG)
        {   
          return;  
        }

        _lastHUDMSG = inMSG;
        if (_hudMGSBGFade > 0 ){
            _customHUDMSGTimer = 0;
            _queuedHUDMSGTimer = inMSGTime;
            _queuedHUDMSG = inMSG.Replace("HEROCORP","HEROCORP"+GE_GameData.TM);
        }
        
        else{
            _customHUDMSG = inMSG.Replace("HEROCORP","HEROCORP"+GE_GameData.TM);
            _customHUDMSGTimer = inMSGTime;
        }
    }

    /// <summary>
    /// True while a message is being displayed; a message still in the queue does not count.
    /// </summary>
    public bool hasCustomHUDMSG ()
    {
        return _customHUDMSG.Length > 0;
    }

    /// <summary>
    /// Zeroes both timers, so the current message clears on the next unpaused frame. A queued
    /// message is still promoted after the fade-out, but with a zero timer it clears one frame
    /// later.
    /// </summary>
    public void clearMSGTimers()
    {
        _customHUDMSGTimer = 0;
        _queuedHUDMSGTimer = 0;
    }
    
    /// <summary>
    /// Toggles pause. It does nothing unless a mission is running, and it always drops the
    /// selection UI first. The tracking event is named after the state before the toggle. Pausing
    /// builds a panel with RESUME, QUIT and options controls, records each object for teardown, and
    /// shows an interstitial unless the premiumUnlock value is non-zero. Pausing again resumes the
    /// game and destructs the panel.
    /// </summary>
    public void pauseGame (MGUIInteraction uiInteraction)
    {
        if(!GE_Main.instance.missionRunning())
            return;
        
        resetSelectionUI ();

        if( GE_Main.instance.isPaused())
		{	
			CALVAVEX_Tracking.Event("Game","Resumed",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
		}
		else
		{
			CALVAVEX_Tracking.Event("Game","Paused",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
		}

        if( !GE_Main.instance.isPaused()){
            _pauseStateItems.Clear ();
            
                
            GE_Main.instance.pauseGame ();
            
            _OLFrame = createCustomObject <UIO_SlicedPanel>("Paused");
            _OLFrame.initObject("gFrame","GAME PAUSED", 410,125,OTTTDAssets.gcol_btnBlue, 0, -20, "font_OTTTD_heading");
            _OLFrame.centerTextHorizontally();
            _OLFrame.z = -500;
            _pauseStateItems.Add (_OLFrame);
            CreatePanelUnderlay(_OLFrame,OTTTDAssets.gcol_deepBlue, OTTTDAssets.gcol_btnBlue);

            MGBaseObject resumeBtn = createLabeledRectangularBtn ("RESUME", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue);
            resumeBtn.transform.parent = _OLFrame.transform;
            resumeBtn.LPZ ();
            // RESUME sits at the bottom-left and QUIT at the bottom-right of the frame, each inset
            // by 15 units.
            resumeBtn.x = -_OLFrame.w2 + resumeBtn.w2 + 15;
            resumeBtn.y = -_OLFrame.h2 + resumeBtn.h2 + 15;
			setObjectInteraction(resumeBtn, MGUIInteraction.interactionPhase.up,resumeGame,OTTTDAssets.sfx.sfx_pause, 1.1f);
            _pauseStateItems.Add (resumeBtn);
            
            MGBaseObject quitBtn = createLabeledRectangularBtn ("QUIT", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue);
            quitBtn.transform.parent = _OLFrame.transform;
            quitBtn.LPZ ();
            quitBtn.x = _OLFrame.w2 - quitBtn.w2 - 15;
            quitBtn.y = -_OLFrame.h2 + quitBtn.h2 + 15;
            setObjectInteraction (quitBtn, MGUIInteraction.interactionPhase.up, quit, OTTTDAssets.sfx.sfx_quit, 1.1f);
            _pauseStateItems.Add (quitBtn);

			MGBaseObject settingsIcon = createSpriteNamed ("gBtnOptions");
			settingsIcon.transform.parent = _OLFrame.transform;
			// Although the options icon is parented to the frame, it is placed from the screen
			// borders and padding, so it sits in the screen's bottom-left corner.
			settingsIcon.x = leftBorder + settingsIcon.w2 + _paddingSide -1f;
			settingsIcon.y = bottomBorder + settingsIcon.h2 + _paddingVertical -1f;
			settingsIcon.lz = -10f;
            _pauseStateItems.Add (settingsIcon);
			setObjectInteraction(settingsIcon, MGUIInteraction.interactionPhase.all,optionsMenu, null, 1f);
			UI_Transition_Item.TemplateButton(settingsIcon.gameObject, false, 0.6f);


			MGBaseObject tBtnBG2 = createSpriteNamed( "gWhiteOut");
			MGMeshUtil.setMeshColorOnGameObject(tBtnBG2.gameObject, OTTTDAssets.gcol_deepBlue);
			tBtnBG2.transform.parent = settingsIcon.transform;
			tBtnBG2.LPZ();
			tBtnBG2.lz = 10;
			// The backing plate is scaled to the icon size plus the padding on each side, turning
			// the sprite's own size into a scale factor.
			tBtnBG2.transform.localScale = new Vector3( (settingsIcon.w+_paddingSide*2)/tBtnBG2.w, (settingsIcon.h + _paddingVertical*2)/tBtnBG2.h , 1);

			_pauseStateItems.Add (tBtnBG2);

			settingsIcon.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove(0, Vector2.zero, 1f, 0.7f);


			UI_Transition_Item.TemplatePanelPopup( _OLFrame.gameObject);
			UI_Transition_Item.TemplateButton(resumeBtn.gameObject, false, 0.6f );
			UI_Transition_Item.TemplateButton(quitBtn.gameObject , false, 0.8f );
			UI_Transition_Item.TemplateTextSlide(_OLFrame.objTitle.transform);
			

			UI_Transition_Item.Trigger(_OLFrame.gameObject, UI_Transition_Item.eTriggerType.intro);
            if( MGLocalStorage.getGlobalFloat("premiumUnlock", 0) == 0){
                CALVAVEX_Ads.ShowInterstitial("pause_menu", GE_Main.adsShowInterstitialEverySec);
            }
        }
        else{
            // Resuming through the pause button mirrors resumeGame, but without sending a second
            // tracking event.
            GE_Main.instance.resumeGame ();
            foreach(MGBaseObject item in _pauseStateItems)
                item.destruct ();
            _pauseStateItems.Clear ();
        }
    }
    
    /// <summary>
    /// Resumes play, destructs the pause overlay, kills every current enemy, and then lets the
    /// mission manager skip the wave.
    /// </summary>
    private void waveSkip (MGUIInteraction uiInteraction)
    {
        GE_Main.instance.resumeGame ();
        foreach(MGBaseObject item in _pauseStateItems)
            item.destruct ();
        foreach(GE_BaseEnemy enemy in GE_SubSys_UnitManager.instance.getEnemies())
            enemy.killUnit (null);
        _pauseStateItems.Clear ();
        GE_SubSys_MissionManager.instance.waveSkip ();
    }
    
    /// <summary>
    /// Does nothing unless paused. Otherwise it resumes, destructs every pause overlay object, and
    /// sends a resume event.
    /// </summary>
    public void resumeGame (MGUIInteraction uiInteraction)
    {
        if( !GE_Main.instance.isPaused())
            return;
        
        GE_Main.instance.resumeGame ();
        foreach(MGBaseObject item in _pauseStateItems){
            item.destruct ();
        }
        _pauseStateItems.Clear ();

		CALVAVEX_Tracking.Event("Game","Resumed",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
    }
    
    /// <summary>
    /// Reports the quit together with the mission duration in milliseconds, for example 90.5
    /// seconds gives 90500. In endless mode it kills the HQ and resumes, so that the run ends
    /// through the normal loss path; otherwise it ends the level directly.
    /// </summary>
    public void quit (MGUIInteraction uiInteraction)
    {
        _pauseStateItems.Clear ();
		
		System.TimeSpan spanMissionDuration = System.TimeSpan.FromSeconds(GE_GameMap.instance.MissionDuration);
		
		CALVAVEX_Tracking.Event("Game","Quit",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
		CALVAVEX_Tracking.Timing("Game_Timing","Quit", (int)spanMissionDuration.TotalMilliseconds ,(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
        if(GE_Main.instance.endlessMode){
            GE_SubSys_UnitManager.instance.getHQ().killUnit(null);
            GE_Main.instance.resumeGame ();
        }
        else{
            GE_Main.instance.endLevel ();
        }

    }
    /// <summary>
    /// Acts only on release. It closes the running game and opens the loading screen with the
    /// "game_normal" argument.
    /// </summary>
    private void restartGame ( MGUIInteraction uiInteraction)
    {
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			CALVAVEX_Tracking.Event("Game","Retry",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
            GE_Main.instance.closeGame();
            UI_MenuSystem.instance.openUIScreen( "loading", "game_normal");
        }
    }

    /// <summary>
    /// Adds a button of type T to the current ring, returning null when no ring exists. With a
    /// manual radian, the button is placed on a circle of radius projectionDist with y negated and
    /// is not moved again. Otherwise every ring item is re-spaced evenly and re-mirrored.
    /// </summary>
    private T addCardToRadialSet <T>(string iconSprite, bool useManualRadian = false, float manualRadian = 0, float projectionDist = 150) where T : UIO_RadialMenuItem_Base
    {
        if(_selRing == null){
            Debug.LogError("can't add Tcard, _selRing == null");
            return (T)null;
        }
        
        T commandBtn = createCustomObject <T>("radialMenuItem");
        if(commandBtn != null )
        {
            commandBtn.transform.parent = _selRing.transform;
            
            MGBaseObject tBtnIcon = createSpriteNamed (iconSprite);
            commandBtn.btnIcon = tBtnIcon;
            tBtnIcon.transform.parent = commandBtn.transform;
            tBtnIcon.transform.localPosition = new Vector3(0,0,-1);
            
            _towerCards.Add (commandBtn);

            if(useManualRadian ){
                Vector2 cTP = MathLib.radiansToVector(manualRadian, projectionDist);
                commandBtn.transform.localPosition = new Vector3(cTP.x, -cTP.y, -2);                
            }
            else
            {
                reOrganizeRadialItems();
                flipRadialItems();
            }
            
            return commandBtn;
        }
        else
        {
            Debug.LogError("> addCardToRadialSet<T>(): couldn't cast type (" + typeof(T).ToString() + ") as input type");
        }
        
        return (T)null;
    }
    
    /// <summary>
    /// Mirrors each item's base graphic so that it faces outward: horizontally for items right of
    /// the center and vertically for items below it. Example: an item at local (100, -100) gets
    /// scale (-1, -1, 1), and one at (-100, 50) gets (1, 1, 1).
    /// </summary>
    private void flipRadialItems()
    {
        for (int i = 0; i < _towerCards.Count; i++){
            
            if(_towerCards[i].baseGraphic != null)
            {
                if (_towerCards[i].transform.localPosition.x > 0 ){
                    _towerCards[i].baseGraphic.transform.localScale =  new Vector3( -1,1,1);
                }
                else{
                    _towerCards[i].baseGraphic.transform.localScale =  new Vector3(1,1,1);
                }
                
                if (_towerCards[i].transform.localPosition.y < 0 ){
                    _towerCards[i].baseGraphic.transform.localScale = new Vector3(_towerCards[i].baseGraphic.transform.localScale.x,-1,1);
                }
            }
        }
    }
    
    /// <summary>
    /// Spreads all ring items evenly on a radius of 150, starting at R45, with a step of R360
    /// divided by the item count. Example: four items sit at R45, then R45 plus a quarter of R360,
    /// and so on. z is -20.
    /// </summary>
    private void reOrganizeRadialItems ()
    {
        for (int i = 0; i < _towerCards.Count; i++){
            float r = i * (MathLib.R360/_towerCards.Count) + MathLib.R45;
            Vector2 cTP = MathLib.radiansToVector(r, 150);
            _towerCards[i].transform.localPosition = new Vector3(cTP.x, -cTP.y, -20);
        }
    }
    
    /// <summary>
    /// Creates the ring and registers it in _selectionItems with the tower's turretloc as its snap
    /// target, so that Update keeps it over the turret.
    /// </summary>
    private void spawnRadialTowerSelectionFrame (GE_BaseTower targetObj)
    {
        _selRing = createTypedObjectFromPrefab <UIO_SelectionRing>(OTTTDAssets.instance.ui_selectionRing);
        _selRing.z = -20;
        MGUILayoutItem item = new MGUILayoutItem();
        item.layoutTarget = _selRing;
        item.snapTarget = targetObj.turretloc;
        _selectionItems.Add (item);
    }
    
    /// <summary>
    /// Ignored while paused. A tower that has an installation, or one already being deployed, gets
    /// the maintenance ring; an empty tower gets the build ring.
    /// </summary>
    public void setTowerSelection (GE_BaseTower inTower)
    {
        if(GE_Main.instance.isPaused()){
            return;
        }
        
        if( inTower.hasInstallation() || inTower.pendingDeployment != null){
            buildTowerMaintenanceUI(inTower);
        }
        else if( inTower.pendingDeployment == null )
        {
            buildTowerInstallationUI (inTower);
        }

    }

    /// <summary>
    /// Builds four build buttons. Gatling is always unlocked; each other tower needs a saved tech
    /// level greater than its techLevel value. A locked button shows the lock icon, has no cost
    /// set, and routes to btnLocked. The ring starts at scale 0.1 and Update grows it toward 1. The
    /// z stack is saved and restored so the ring does not shift later objects.
    /// </summary>
    private void buildTowerInstallationUI (GE_BaseTower inTower)
    {

		float cacheZStack = _zStack;

        MGSoundManager.instance.playSoundByName("installPointOpen",false,0.75f);
        spawnRadialTowerSelectionFrame (inTower);
        
        {
            UIO_TowerBuildBtn newBtn = addCardToRadialSet <UIO_TowerBuildBtn>("gTowerBtnGatlingLVL1");
            newBtn.setTower (inTower,GE_GameConst.towerArchType.gatling,"gatling");
            newBtn.setCost (inTower.getBuildCostForTowerName("gatling"));

            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.all, buildTower, OTTTDAssets.sfx.sfx_buildTower,1.2f,"gatling");
            newBtn.updateDisplay ();
        }
        
        bool techUnlocked = false;
        // Example: with a pulseCannon techLevel of 2, a saved level of 2 leaves it locked and a
        // saved level of 3 unlocks it.
        techUnlocked = GE_GameData.getTechLevel () > (int)GE_GameData.getFloatValForTower("pulseCannon","techLevel");
        {
            UIO_TowerBuildBtn newBtn = addCardToRadialSet <UIO_TowerBuildBtn>(
                techUnlocked ? "gTowerBtnCannonLVL1" : "gIconInGameLock");

            newBtn.setTower (inTower,GE_GameConst.towerArchType.pulseCannon,"pulseCannon");
            newBtn.techUnlocked = techUnlocked;
            if (techUnlocked){
                newBtn.setCost (inTower.getBuildCostForTowerName("pulseCannon"));
            }
            
            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.all,
                techUnlocked ? buildTower : btnLocked,
                OTTTDAssets.sfx.sfx_buildTower,1.2f,"pulseCannon");
            
            newBtn.updateDisplay ();
        }
        
        techUnlocked = GE_GameData.getTechLevel () > (int)GE_GameData.getFloatValForTower("rocket","techLevel");
        {
            UIO_TowerBuildBtn newBtn = addCardToRadialSet <UIO_TowerBuildBtn>(
                techUnlocked ? "gTowerBtnRocketLVL1" : "gIconInGameLock");
            
            newBtn.setTower (inTower,GE_GameConst.towerArchType.rocket,"rocket");
            newBtn.techUnlocked = techUnlocked;
            if (techUnlocked){
                newBtn.setCost (inTower.getBuildCostForTowerName("rocket"));            
            }

            
            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.all,
                techUnlocked ? buildTower : btnLocked,
                OTTTDAssets.sfx.sfx_buildTower,1.2f,"rocket");
            
            newBtn.updateDisplay ();
        }

        techUnlocked = GE_GameData.getTechLevel () > (int)GE_GameData.getFloatValForTower("shock","techLevel");
        {
            UIO_TowerBuildBtn newBtn = addCardToRadialSet <UIO_TowerBuildBtn>(
                techUnlocked ? "gTowerBtnShockLVL1" : "gIconInGameLock");
            
            newBtn.setTower (inTower,GE_GameConst.towerArchType.shock,"shock");
            newBtn.techUnlocked = techUnlocked;
            if (techUnlocked){
                newBtn.setCost (inTower.getBuildCostForTowerName("shock"));
            }
            
            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.all,
                techUnlocked ? buildTower : btnLocked,
                OTTTDAssets.sfx.sfx_buildTower,1.2f,"shock");
            
            newBtn.updateDisplay ();
        }
        
        reOrganizeRadialItems();
        flipRadialItems();
        
        _selRing.transform.localScale = Vector3.one * 0.1f;

		_zStack = cacheZStack;
    }
    
    /// <summary>
    /// Builds the maintenance ring at fixed angles: upgrade at -R45, sell at 1.23 radians and
    /// radius 115 (left out in tutorial mode), and repair at 0.29 radians and radius 115. The
    /// specialization slots follow. Items are placed by hand, so only the mirroring pass runs.
    /// </summary>
    private void buildTowerMaintenanceUI (GE_BaseTower inTower)
    {
		float cacheZStack = _zStack;
        spawnRadialTowerSelectionFrame (inTower);

        MGSoundManager.instance.playSoundByName("installPointOpen",false,0.75f);

        {       
            UIO_TowerUpgradeBtn newBtn = addCardToRadialSet <UIO_TowerUpgradeBtn>("gIconUpgrade", true, -MathLib.R45);
            newBtn.setTower (inTower, GE_GameConst.towerArchType._auto,string.Empty);
            newBtn.updateDisplay ();
            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.up,upgradeTower, OTTTDAssets.sfx.sfx_buildTower, 1.1f);
        }

        if(!GE_GameMap.instance.tutorialMode){
            UIO_TowerSellBtn newBtn = addCardToRadialSet <UIO_TowerSellBtn>("gTowerBuildSellIcon",true,1.23f, 115);
            newBtn.frameType = UIO_RadialMenuItem_Base.ENUM_FrameType.small;
            newBtn.capsuleYOffset = -38;
            newBtn.setTower (inTower, GE_GameConst.towerArchType._auto ,string.Empty);
            newBtn.updateDisplay ();
            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.up,sellTower, OTTTDAssets.sfx.sfx_uiCoins, 1f);
        }

        {       
            UIO_TowerRepairBtn newBtn = addCardToRadialSet <UIO_TowerRepairBtn>("gTowerBuildRepairIcon", true, 0.29f , 115);
            newBtn.frameType = UIO_RadialMenuItem_Base.ENUM_FrameType.small;
            newBtn.capsuleYOffset = -38;
            newBtn.setTower (inTower, GE_GameConst.towerArchType._auto,string.Empty);
            newBtn.updateDisplay ();
            setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.up,repairTower, OTTTDAssets.sfx.sfx_buildTower, 1f);
        }

        int numSlotsAdded = 0;
        // Runs for i = 1 and 2, reading transformLinkB and transformLinkC in turn.
        for (int i = 1; i < 3; i++)
        {
            string linkName = "transformLinkA";
            if (i == 1) linkName = "transformLinkB";
            if (i == 2) linkName = "transformLinkC";
            bool techUnlocked = false;
            // A slot appears only when the tower data names a link tower for it and the tower has
            // not been specialized yet.
            if (GE_GameData.getStringValForTower(inTower.towerIDName, linkName) !=
                    string.Empty && !inTower.hasSpecialization())
            {
                int testVal = (int)GE_GameData.getFloatValForTower(
                                    GE_GameData.getStringValForTower(inTower.towerIDName, linkName), "techLevel");

                string icon = GE_GameData.getTechLevel() > testVal ? 
                    GE_GameData.getStringValForTower(
                    GE_GameData.getStringValForTower(inTower.towerIDName,linkName),"icon")
                   : "gIconInGameLock";
                
                // numSlotsAdded, rather than i, sets the angle, so the slots stay adjacent: the
                // first added sits at -R135 and the second at -(R135 + R90), even when link B is
                // empty.
                UIO_TowerUpgradeBtn newBtn = addCardToRadialSet <UIO_TowerUpgradeBtn>(icon ,true,
                                                                                        -(MathLib.R135 + (numSlotsAdded * MathLib.R90)));
                newBtn.setTower (inTower, GE_GameConst.towerArchType._auto, string.Empty);
                
                techUnlocked = GE_GameData.getTechLevel () > 
                    (int)GE_GameData.getFloatValForTower(
                        GE_GameData.getStringValForTower(inTower.towerIDName,linkName),"techLevel");
                
                newBtn.techUnlocked = techUnlocked;
                if (techUnlocked){
                    newBtn.setCost (inTower.getBuildCostForTowerName("pulseCannon"));
                }
                
                // The slot number goes to the button and to the interaction's intVal, which
                // towerSpecialize passes on as the upgrade choice.
                newBtn.typeSlot = i;
                newBtn.updateDisplay ();
                setObjectInteraction (newBtn, MGUIInteraction.interactionPhase.all,
                    techUnlocked ? towerSpecialize : btnLocked,
                    OTTTDAssets.sfx.sfx_uiNotice, 1.5f  ,string.Empty, i);

                numSlotsAdded++;
                newBtn.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove(0,new Vector2(0,16),0.8f,0.15f);

            }
        }
        
        
        flipRadialItems();


		// The z stack is restored before the ring is set to its starting scale of 0.1, from which
		// Update eases it to 1.
		_zStack = cacheZStack;
        _selRing.transform.localScale = Vector3.one * 0.1f;

    }
    
    private void btnLocked(MGUIInteraction uiInteraction)
    {
    }
    
    /// <summary>
    /// Ignored while paused or when the button is disabled. On press it calls installTurretByName
    /// on the target. On release it starts a delayed deployment, records it as pendingDeployment,
    /// spends the build cost and deselects units. The pendingDeployment check keeps a second
    /// release from charging twice.
    /// </summary>
    private void buildTower (MGUIInteraction uiInteraction)
    {
        if(GE_Main.instance.isPaused()){
            return;
        }

        UIO_TowerBuildBtn btn = (UIO_TowerBuildBtn)uiInteraction.parentObj;
        if( !btn.btnEnabled )
            return;

        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
            GE_BaseTower targ = _unitTargetForSelectionUI as GE_BaseTower;
            targ.installTurretByName ( uiInteraction.stringVal );
            MGSoundManager.instance.playSoundByName("lockon2",false,0.5f);
        }
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
            GE_BaseTower targ = _unitTargetForSelectionUI as GE_BaseTower;
            
            if(targ != null){
                if(targ.pendingDeployment == null ){
                    // The cost is read before the deployment is started, so the amount spent
                    // matches the price the button showed.
                    float inCost = targ.getBuildCostForTowerName(uiInteraction.stringVal);
                    GE_DelayedDeployment target = GE_GameMap.instance.setTowerInstallationInMotion (targ,uiInteraction.stringVal );
                    targ.pendingDeployment = target;
                    GE_GameMap.instance.spendBuildMoney(	(int)inCost );
                    GE_SubSys_UnitManager.instance.deselectUnits ();               
                    MGSoundManager.instance.playSoundByName("complex2",false,0.5f);

                    GE_GameMap.instance.TowerBuilt(GE_GameData.getTowerType(uiInteraction.stringVal));
                }
                
                
            }
            else
                Debug.LogError ("buildTower > can't cast _unitTargetForSelectionUI as GE_BaseTower - _unitTargetForSelectionUI: " + _unitTargetForSelectionUI);
        }
    }

    /// <summary>
    /// Acts on release for an enabled button. It spends getUpgradeCost(-1), starts the upgrade
    /// through setTowerInstallationInMotion with the upgrade flag, reports achievements with the
    /// tower's current level, and deselects units, which closes the ring on the next Update.
    /// </summary>
    private void upgradeTower (MGUIInteraction uiInteraction)
    {
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up){
            UIO_TowerUpgradeBtn btn = (UIO_TowerUpgradeBtn)uiInteraction.parentObj;
            if( btn == null)
            {
                Debug.LogError("> upgradeTower(): btn is not type UIO_TowerUpgradeBtn");
                return;
            }
            
            if( !btn.btnEnabled )
                return;
            
            GE_BaseTower targ = _unitTargetForSelectionUI as GE_BaseTower;
            
            if( targ != null ){
                GE_GameMap.instance.spendBuildMoney((int)targ.getUpgradeCost(-1));
                GE_GameMap.instance.setTowerInstallationInMotion (targ,string.Empty ,true);
				AchievementManager.AchievementTowerUpgraded(targ.getCurrentLevel());
				if(targ.towerType == GE_GameConst.towerArchType.disruptorchet){
					AchievementManager.AchievementDeathbeamerUpgraded(targ.getCurrentLevel());
				}

                GE_GameMap.instance.TowerUpgraded();

            }
            else
                Debug.LogError("can't upgrade tower, selection target is not a tower");
            MGSoundManager.instance.playSoundByName("complex2",false,0.5f);
            GE_SubSys_UnitManager.instance.deselectUnits ();
        }
    }

    /// <summary>
    /// Works like upgradeTower, but the slot number from intVal picks both the cost and the
    /// specialization passed to setTowerInstallationInMotion.
    /// </summary>
    private void towerSpecialize (MGUIInteraction uiInteraction)
    {
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up){
            UIO_TowerUpgradeBtn btn = (UIO_TowerUpgradeBtn)uiInteraction.parentObj;
            if( btn == null)
            {
                Debug.LogError("> upgradeTower(): btn ("+ uiInteraction.parentObj + ")is not type UIO_TowerUpgradeBtn");
                return;
            }
            
            if( !btn.btnEnabled )
                return;
            
            GE_BaseTower targ = _unitTargetForSelectionUI as GE_BaseTower;
            
            if( targ != null ){
                GE_GameMap.instance.spendBuildMoney((int)targ.getUpgradeCost(uiInteraction.intVal));
                GE_GameMap.instance.setTowerInstallationInMotion (targ, string.Empty ,false,true , uiInteraction.intVal );
            }
            else
                Debug.LogError("can't upgrade tower, selection target is not a tower");
            MGSoundManager.instance.playSoundByName("complex2",false,0.5f);
            GE_SubSys_UnitManager.instance.deselectUnits ();
        }
    }
    
    /// <summary>
    /// Registered for release only. It credits getSellValue to build money, sells the tower and
    /// deselects units.
    /// </summary>
    private void sellTower (MGUIInteraction uiInteraction)
    {
        UIO_TowerSellBtn btn = (UIO_TowerSellBtn)uiInteraction.parentObj;
        if( btn == null)
        {
            Debug.LogError("> sellTower(): btn is not type UIO_TowerSellBtn");
            return;
        }
        
        if( !btn.btnEnabled )
            return;
        
        GE_BaseTower targ = _unitTargetForSelectionUI as GE_BaseTower;
        
        if( targ != null ){
            GE_GameMap.instance.giveBuildMoney((int)targ.getSellValue());
            targ.sell ();
        }
        else
            Debug.LogError("can't sell tower, selection target is not a tower");
        GE_SubSys_UnitManager.instance.deselectUnits ();
        
    }



    /// <summary>
    /// When the repair cost exceeds build money, it repairs the fraction that money covers and
    /// spends all of it. Example: a cost of 200 with 50 money repairs 0.25 and leaves 0. Otherwise
    /// it pays the cost truncated to an int (149.7 becomes 149) and repairs fully. Units stay
    /// selected, so the ring remains open.
    /// </summary>
    private void repairTower (MGUIInteraction uiInteraction){
        UIO_TowerRepairBtn btn = (UIO_TowerRepairBtn)uiInteraction.parentObj;
        if( btn == null)
        {
            Debug.LogError("> sellTower(): btn is not type UIO_TowerRepairBtn");
            return;
        }

        if( !btn.btnEnabled )
            return;

        GE_BaseTower targ = _unitTargetForSelectionUI as GE_BaseTower;

        if( targ != null ){
            float repairCost = targ.getRepairCost();

            if(repairCost > GE_GameMap.instance.buildMoney ){

                float RepaiPercentPerMoney = GE_GameMap.instance.buildMoney/targ.getRepairCost() ;
                GE_GameMap.instance.spendAllBuildMoney();
                targ.repair(RepaiPercentPerMoney,true);
                MGSoundManager.instance.playSoundByName("towerRepair",false,0.45f);
            }
            else{
                GE_GameMap.instance.spendBuildMoney((int)targ.getRepairCost());
                targ.repair(1,true);
                MGSoundManager.instance.playSoundByName("towerRepair",false,0.9f);
            } 
        }
        else
            Debug.LogError("can't repair tower, selection target is not a tower");
        

    }


    
    /// <summary>
    /// Creates a portrait card and links it to its hero in both directions. The first card also
    /// creates the container pinned to the top-left corner. Cards stack downward by _cardYStack.
    /// Example: the first card uses an offset of 0, and the second sits one card height plus 5
    /// lower.
    /// </summary>
    public void addHeroCard(GE_BaseHero inHero)
    {
        _zStack = -150;
        
        UIO_HeroCard newCard = createObjectFromPrefab(OTTTDAssets.instance.ui_heroPortrait) as UIO_HeroCard;
        if(_heroUIContainer == null){
            _heroUIContainer = new GameObject("heroUIContainer");
            _heroUIContainer.transform.parent = this.transform;
            _heroUIContainerCornerPin = new Vector3(newCard.w2,-newCard.h2,0);
            _heroUIContainer.transform.position = new Vector3(leftBorder + _heroUIContainerCornerPin.x,topBorder +_heroUIContainerCornerPin.y, -50);
        }
        
        inHero.heroCard = newCard;
        newCard.heroUnit = inHero;
        
        _heroCardIndex ++;
        
        newCard.heroPortraitsprite = createSpriteNamed (inHero.datafile.getPortraitSprite ());
        newCard.heroPortraitsprite.transform.parent = newCard.portraitGraphicContainer.transform;
        newCard.heroPortraitsprite.transform.localPosition = Vector3.zero;
        newCard.heroPortraitsprite.transform.localScale = Vector3.one * 0.8f;
        newCard.setFrame();
        
        newCard.x = leftBorder + newCard.w2 + 10;
        newCard.y = topBorder - 10 - newCard.h + newCard.heroPortraitsprite.h2 - _cardYStack +5;
        _cardYStack += newCard.h + 5;
        
        // The touch area is 75% of the side frame's size, centered at the card position plus 0.6
        // of the side frame's local offset, so it covers less than the full card.
        Rect BTNRect = default (Rect);
        BTNRect.width = newCard._sideFrame.w * 0.75f;
        BTNRect.height = newCard._sideFrame.h * 0.75f;
        BTNRect.center = newCard.transform.position + (Vector3)newCard._sideFrame.transform.localPosition * 0.6f;
        setObjectInteraction (newCard,MGUIInteraction.interactionPhase.all,selectHeroFromPortait,BTNRect,null,string.Empty,_heroCards.Count);
        
        _heroCards.Add (newCard);
    }
    
    /// <summary>
    /// Adds one card per active ability under the hero's portrait. The first card becomes
    /// abilityCardA, and the next is placed a card height plus 15 further down as abilityCardB.
    /// Abilities that need a target prepare on release; the others execute immediately.
    /// </summary>
    public void addHeroAbilityCards(GE_BaseHero inHero)
    {
        foreach(GE_BaseActiveAbility ability in inHero.getActiveAbilities())
        {
            UIO_ActiveAbilityCard newCard = (UIO_ActiveAbilityCard)createCustomObject <UIO_ActiveAbilityCard>("ability");
            newCard.setFrame ();
            
            newCard.ability = ability;
            newCard.cardOwner = inHero;
            newCard.transform.parent = inHero.heroCard.transform;
            newCard.lx = 0;
            if( inHero.heroCard.abilityCardA == null)
                newCard.ly = inHero.heroCard.heroPortraitsprite.ly + inHero.heroCard.heroPortraitsprite.h2 + newCard.h2 + 15;
            else
                newCard.ly = inHero.heroCard.heroPortraitsprite.ly + inHero.heroCard.heroPortraitsprite.h2 + newCard.h2 + newCard.h + 30;
            
            if( inHero.heroCard.abilityCardA == null)
                inHero.heroCard.abilityCardA = newCard;
            else
                inHero.heroCard.abilityCardB = newCard;
            
            
            MGBaseObject icon = createSpriteNamed (newCard.ability.getSkillIcon());
            icon.transform.parent = newCard.transform; ;
            newCard.effectIcon = icon;
            icon.transform.position = newCard.transform.position + new Vector3(0,0,-20);
            icon.transform.localScale = Vector3.one * 0.75f;
            
            MGBaseObject cancelIcon = createSpriteNamed ("gAbilityIconCancel");
            cancelIcon.transform.parent = newCard.transform;
            newCard.cancelIcon = cancelIcon;
            cancelIcon.transform.position = newCard.transform.position + new Vector3(0,0,-20);
            cancelIcon.visible = false;
            
            _abilityCards.Add (newCard);
            
            if( newCard.ability.requiresTarget )
            {
                setObjectInteraction (newCard,MGUIInteraction.interactionPhase.up,prepAbility, OTTTDAssets.sfx.sfx_useAbility, 1f);
            }
            else
            {
                setObjectInteraction (newCard,MGUIInteraction.interactionPhase.up,executeAbility, OTTTDAssets.sfx.sfx_uiNegative, 1f);
            }
            
        }
    }
    
    /// <summary>
    /// While a dead-hero panel exists, the drag rotates its hero model. While a portrait is held, a
    /// ray cast on the UI layer finds the card under the finger; if it is another hero card, both
    /// heroes are added to the selection, so dragging across portraits builds a group.
    /// </summary>
    override public bool handleMoved (Vector3 tVec, Vector3 tPosition)
    {
        if (_deadHeroFrame != null)
        {
            UIO_BaseDeadCell BaseDeadCell = (UIO_BaseDeadCell)_deadHeroFrame;
                
            if (BaseDeadCell != null)
            {
                BaseDeadCell.RotateHero(tVec);
            }
        }
        
        if (_portraitObjDown != null){
            Ray r = _parentSystem.currentCam.ScreenPointToRay(tPosition);
            RaycastHit h;
            // Bit mask with only the "UI" layer set, so the ray ignores map objects.
            int uiLayerMask = 1 << LayerMask.NameToLayer("UI");
            
            if( Physics.Raycast(r, out h, float.MaxValue, uiLayerMask)){
                
                if(_interactions.ContainsKey(h.collider.name)){
                    MGUIInteraction pUI = _interactions[h.collider.name];
                    UIO_HeroCard overObj = pUI.parentObj as UIO_HeroCard;
                    if(overObj != null){
                        if( overObj != _portraitObjDown ){
                            
                            if(!_portraitObjDown.heroUnit.isSelected)
                                GE_SubSys_UnitManager.instance.selectUnit(_portraitObjDown.heroUnit,false);

                            if(!overObj.heroUnit.isSelected)
                                GE_SubSys_UnitManager.instance.selectUnit(overObj.heroUnit,false);
                        }
                    }
                }
            }
            
        }
        
        return base.handleMoved (tVec, tPosition);
    }
    
    public void showInvalidPosition (Vector3 inPosition)
    {
    }
    
    /// <summary>
    /// Ignored while paused and for missing or dead heroes. Press marks the card as down. Release
    /// counts repeated taps, handles the double tap and toggles selection. Release outside the card
    /// cancels the press.
    /// </summary>
    private void selectHeroFromPortait (MGUIInteraction uiInteraction)
    {
        if(GE_Main.instance.isPaused()){
            return;
        }
        
        UIO_HeroCard card = uiInteraction.parentObj as UIO_HeroCard;
        if( card == null ){
            Debug.LogError ("selectHero failed > calling object is not UIO_HeroCard.");
            return;
        }
        
        if( card.heroUnit == null ){
            return;
        }
        
        if(card.heroUnit.isDead)
            return;
        
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
            card.isCurrentlyDown = true;
            _portraitObjDown = card;
        }
        
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
            // Taps on the same card keep counting while the 10 second window that started with the
            // first tap is open; exactly the tenth tap triggers BigHeadMode. Example: one tap sets
            // the count to 1, and nine more within 10 seconds reach 10. Any other card restarts
            // the count and the window.
            if((_lastHeroCardSelected != null) && (_lastHeroCardSelected == card) && (_bigHeadTimer > 0)){
                _consecSelectionTimes ++;
                if(_consecSelectionTimes == 10){
                    GE_GameMap.instance.BigHeadMode(card.heroUnit);
                }
            }
            else{
                _lastHeroCardSelected = card;
                _consecSelectionTimes = 1;
                _bigHeadTimer = 10;
            }
            _portraitObjDown = null;
            card.isCurrentlyDown = false;
            
            
            bool doTeleport = false;
            
            // A second release on the same card within 0.5 seconds of unpaused time focuses the
            // camera on the hero and sets doTeleport, which keeps the hero selected.
            if( _timeSinceLastPortraitTap < 0.5f && _lastTappedItem == card){
                GE_GameMap.instance.targetCameraOnUnit (card.heroUnit,1);
                doTeleport = true;
                
            }
            
            // If the hero is not selected, or is part of a group, the selection becomes this hero
            // alone. If the hero is the only one selected and the tap is not a double tap, the
            // hero is deselected.
            if(! card.heroUnit.isSelected || GE_SubSys_UnitManager.instance.getSelectedUnits().Count > 1)
            {
                GE_SubSys_UnitManager.instance.deselectUnits ();
                GE_SubSys_UnitManager.instance.selectUnit (card.heroUnit,false);
            }
            else if(GE_SubSys_UnitManager.instance.getSelectedUnits().Count == 1 && !doTeleport )
            {
                GE_SubSys_UnitManager.instance.deselectUnits ();
            }
            
            _timeSinceLastPortraitTap = 0;
            _lastTappedItem = card;
        }
        
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.upOutside) {
            _portraitObjDown = null;
            card.setDeselected ();
            card.isCurrentlyDown = false;
        }
    }
    
    /// <summary>
    /// Starts the mission, hurries the first wave at once, and removes the first wave-start button.
    /// </summary>
    private void beginMission (MGUIInteraction uiInteraction)
    {
        GE_SubSys_MissionManager.instance.beginMission ();
        GE_SubSys_MissionManager.instance.hurryWave ();
        _btnBringIt.destruct();
        _btnBringIt = null;
    }
    
    private void hqTap (MGUIInteraction uiInteraction)
    {
        if(GE_Main.instance.isPaused()){
            return;
        }
		
        GE_HeroCorpHQ HQ = GE_SubSys_UnitManager.instance.getHQ();
        GE_GameMap.instance.targetCameraOnUnit (HQ,1);
        
    }
    
    /// <summary>
    /// Converts a map position to UI coordinates (screen pixels divided by _viewPortScale, minus
    /// the right and top borders) and adds the offset. With keepInframe, it clamps to the screen
    /// edges, keeps an extra 100 times uiScale on the left, and marks any clamped position as not
    /// shown. The hide options then scale the object toward 0 or 1.
    /// </summary>
    public void updateHUDItemLocationOnMapItem (Vector3 mapPosition, MGBaseObject screenObj, Vector3 inOffset, bool keepInframe=true, bool hideIfInCenter=false, bool hideIfOutOfCenter=false)
    {
        if( screenObj == null )
            return;
        
        Vector3 screenPosition = GE_GameMap.instance.mapCamera.WorldToScreenPoint(mapPosition);
        Vector3 newScreenPos = new Vector3(screenPosition.x/_viewPortScale-rightBorder,
                                           screenPosition.y/_viewPortScale-topBorder,
                                           screenPosition.z);
        
        newScreenPos += inOffset;
        bool show = true;
        if(keepInframe){
            if( newScreenPos.x < leftBorder + screenObj.w + 100* MGDeviceData.uiScale){
                newScreenPos.x = leftBorder + screenObj.w + 100* MGDeviceData.uiScale;
                show = false;
            }
            
            if( newScreenPos.x > rightBorder - screenObj.w){
                newScreenPos.x = rightBorder - screenObj.w;
                show = false;
            }
            
            if( newScreenPos.y < bottomBorder + screenObj.h){
                newScreenPos.y = bottomBorder + screenObj.h;
                show = false;
            }
            
            if( newScreenPos.y > topBorder - screenObj.h){
                newScreenPos.y = topBorder - screenObj.h;
                show = false;
            }
        }

        if (hideIfInCenter) {
            if (show){
                screenObj.transform.localScale = new Vector3(screenObj.transform.localScale.x*0.9f,
                                                             screenObj.transform.localScale.y*0.9f,
                                                             screenObj.transform.localScale.z*0.9f);
                // Each call shrinks the scale by 10%, so starting from 1 it takes 29 calls to fall
                // below 0.05 (0.9^29 is about 0.047) and deactivate the object. Growing closes 10%
                // of the remaining gap to 1.
                if(screenObj.transform.localScale.x < 0.05f){
                    screenObj.gameObject.SetActive(false);
                }
            }
            else{
                screenObj.transform.localScale = Vector3.one 
                                    * (screenObj.transform.localScale.x + (1-screenObj.transform.localScale.x) * 0.1f);
                screenObj.gameObject.SetActive(true);
            }
        }
        
        if (hideIfOutOfCenter) {
            if (!show){
                screenObj.transform.localScale = new Vector3(screenObj.transform.localScale.x*0.9f,
                                                             screenObj.transform.localScale.y*0.9f,
                                                             screenObj.transform.localScale.z*0.9f);
                if(screenObj.transform.localScale.x < 0.05f){
                    screenObj.gameObject.SetActive(false);
                }
            }
            else{
                screenObj.transform.localScale = Vector3.one 
                                    * (screenObj.transform.localScale.x + (1-screenObj.transform.localScale.x) * 0.1f);
                screenObj.gameObject.SetActive(true);
            }
        }
        // z depends on x: for example, x = 200 gives z = -93. Objects at different x positions
        // therefore sit at different depths.
        screenObj.transform.position = new Vector3(  newScreenPos.x,
                                                   newScreenPos.y,
                                                   -95 + newScreenPos.x * 0.01f);
    }

    private void setHQInventoryDisplay ()
    {
    }
    
    /// <summary>
    /// Freezes the engine by setting the time scale multiplier to 0 and replaces any existing
    /// dead-hero panel with a red one. CONTINUE, or a revive, calls closeHeroDiedPopup, which
    /// restores the multiplier to 1.
    /// </summary>
    public void OpenHeroDiedPanel(GE_HeroDataFile inHeroData)
    {  
		_levelWon = false;
        GE_Main.instance.engineTimeScaleMultiplier = 0;
        if (_deadHeroFrame != null)
        {
            _deadHeroFrame.destruct();
        }
        _deadHeroFrame = createCustomObject <UIO_BaseDeadCell>("Dead hero");
        _deadHeroFrame.BuildDeadPanel( inHeroData, inHeroData.heroName.ToUpper() + " WAS KILLED", GE_GameData.GetRandomHeroDiedMessage(), OTTTDAssets.gcol_uiRed , OTTTDAssets.gcol_deepRed, closeHeroDiedPopup, "CONTINUE");
        _deadHeroFrame.lz = -400;
    }
    
    /// <summary>
    /// Stops the music and records the loss and endless flags for later screens. It reports timing
    /// and result: endless runs send an extra Endless pair, and a failure reports the current wave
    /// where the other events report the rating. It then destructs the HUD and starts the end
    /// timeline in Update.
    /// </summary>
    public void setEndMatch (bool won, int inRating)
    {
        MGSoundManager.instance.stopMusic ();
		ResetZStack(-1);
		
		_levelWon = won;
        GE_GameData.lastLevelLost = !_levelWon;
        GE_GameData.lastLevelEndless = GE_Main.instance.endlessMode;
		
		System.TimeSpan spanMissionDuration = System.TimeSpan.FromSeconds(GE_GameMap.instance.MissionDuration);

        if(GE_Main.instance.endlessMode)
		{
			CALVAVEX_Tracking.Timing("Game_Timing","Endless", (int)spanMissionDuration.TotalMilliseconds ,(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
			CALVAVEX_Tracking.Event("Game","Endless",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap(), inRating);
		}
		if(_levelWon)
		{
			CALVAVEX_Tracking.Timing("Game_Timing","Victory", (int)spanMissionDuration.TotalMilliseconds ,(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
			CALVAVEX_Tracking.Event("Game","Victory",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap(), inRating);
		}
		else
		{
			CALVAVEX_Tracking.Timing("Game_Timing","Fail", (int)spanMissionDuration.TotalMilliseconds ,(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
			CALVAVEX_Tracking.Event("Game","Fail",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap(), GE_SubSys_MissionManager.instance.currentWave);
		}
        
        destructObjects ();
        
        _endSequenceMode = true;
        _winSequenceTimer = 0;
        
        _winRating =  inRating;
    }
    
    /// <summary>
    /// Called by Update three seconds into the end timeline. It clears the HUD and builds the
    /// result panel: a title, a reward strip with coins and gems, a rating frame, and either the
    /// endless score block or a bulletin message, all above CONTINUE. It may also show an
    /// interstitial.
    /// </summary>
    public void createWinRatingPanel ()
    {
        _youDefeatedTimer = 0;
        GE_GameData.GenerateNewBulletinSeeds ();

        destructObjects ();
        
        ResetZStack (-1);
        
        string title = string.Empty;
        if(GE_Main.instance.endlessMode){
            title = "MISSION ENDED";
        }
        else{
            title = _levelWon ? "MISSION COMPLETE" : "MISSION FAILED";
        }
        
        // The Win/Lost panel (white/red)
        _panelMissionComplete = createCustomObject <UIO_SlicedPanel>("gEndLevelBG");
        _panelMissionComplete.initObject("gFrameWithTitle", title, 500, 500, uiColor, 0, 0, "font_OTTTD_heading");
        _panelMissionComplete.centerTextHorizontally();
        _panelMissionComplete.lz = -300;
        CreatePanelUnderlay(_panelMissionComplete, uiBgColor, uiColor);

        // Container for the panel conent. Used to organize the content
        _endLevelContentHolder = createCustomObject<MGBaseObject>("winContentFrame");
        _endLevelContentHolder.transform.parent = _panelMissionComplete.transform;
        _endLevelContentHolder.lz = -1;
        
        // Reward panel (blue) has the currency in  
        UIO_SlicedPanel panelReward = createCustomObject<UIO_SlicedPanel>("Rewared Frame");
        panelReward.transform.parent = _panelMissionComplete.transform;
        panelReward.initObject("gFrame", string.Empty, _panelMissionComplete.w - _innerPaddingSide * 2, 65, uiColor, 0, 0, string.Empty);
        panelReward.LPZ();
        panelReward.lx = 0;
        panelReward.y = _panelMissionComplete.borderTop - _panelMissionComplete.titleBarHeight - panelReward.h2 - _innerPaddingVertical;

        // Divider between currency icons
        UIO_StretchedPanel divRewards = createCustomObject<UIO_StretchedPanel>("Divider Reward");
        divRewards.initObject("gDividerHorThick", string.Empty, panelReward.h, uiColor, 0, 0, string.Empty);
        divRewards.transform.parent = panelReward.transform;
        divRewards.LPZ();
        divRewards.transform.rotation = Quaternion.Euler(0f, 0f, 90f);


        // COINS reward
        MGBaseObject coinsIcon = createSpriteNamed("gCoinGoldIcon");
        coinsIcon.transform.parent = panelReward.transform;
        coinsIcon.LPZ();
        MGSpriteString coinsAmt = createCustomObject <MGSpriteString>("CoinsAmount");
        coinsAmt.transform.parent = panelReward.transform;
        coinsAmt.LPZ();
        coinsAmt.alignment = MGSpriteString.stringAlignment.left;
        coinsAmt.setString("+" + GE_GameMap.instance.CoinsToGive.ToString("#,##0"), "font_OTTTD_heading", Color.white);
        // Center the Icon and label
        coinsIcon.lx = -(panelReward.w * 0.25f) - (coinsIcon.w2 + coinsAmt.stringWidth + 5) * 0.5f;
        coinsIcon.ly = 0;
        coinsAmt.lx = coinsIcon.lBorderRight + 5;
        coinsAmt.ly = 0;

        // GEMS reward
        MGBaseObject gemsIcon = createSpriteNamed("gGemIcon");
        gemsIcon.transform.parent = panelReward.transform;
        gemsIcon.LPZ();
        MGSpriteString gemsAmt = createCustomObject <MGSpriteString>("GemsAmount");
        gemsAmt.transform.parent = panelReward.transform;
        gemsAmt.LPZ();
        gemsAmt.alignment = MGSpriteString.stringAlignment.left;
        gemsAmt.setString("+" + GE_GameMap.instance.GemsToGive.ToString("#,##0"), "font_OTTTD_heading", Color.white);
         // Center the Icon and label
        gemsIcon.lx = (panelReward.w * 0.25f) - (gemsIcon.w2 + gemsAmt.stringWidth + 5) * 0.5f;
        gemsIcon.ly = 0;
        gemsAmt.lx = gemsIcon.lBorderRight + 5;
        gemsAmt.ly = 0;
        
        UIO_RatingFrame ratingFrame = createCustomObject<UIO_RatingFrame>("ratingFrame");
        // PlayEndLevelMusic is passed as a callback, which the rating frame can use to start the
        // aftermath music.
        ratingFrame.InitRatingFrame(panelReward.w, _winRating, uiColor, true, PlayEndLevelMusic);
        ratingFrame.transform.parent = _endLevelContentHolder.transform;
        ratingFrame.LPZ();
        ratingFrame.lx = 0;
        ratingFrame.ly = panelReward.borderBottom - ratingFrame.h2 - _innerPaddingVertical;
        if (GE_Main.instance.endlessMode) {
            GE_EndlessLevelInfo endtlessLevels = GE_GameData.getEndlessLevels()[GE_Main.instance.getLevelNum()];
            ratingFrame.SetRatingWaveRequirements(endtlessLevels, _winRating);
        }

        // Continue button
        MGBaseObject done = createFittedLabeledRectangularBtn ("CONTINUE", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _panelMissionComplete, false, 10f, 1f, string.Empty, string.Empty);
        done.transform.parent = _panelMissionComplete.transform;
        done.LPZ();
        done.lx = 0;
        done.ly = -_panelMissionComplete.h2 + done.h2 + 7.5f;
        
        // Bottom --------------

        // Endless highscores and score
        if(GE_Main.instance.endlessMode){
            // Endless score is 25000 for each wave beyond the first plus the remaining build
            // money. Example: wave 7 with 3,200 money gives 153,200. The stored highscore is
            // replaced only by a larger score, while the best wave is passed on every run.
            int defaultDiff = 25000;
            int waveReached = GE_GameMap.instance.WaveReached;
            int currentScore = defaultDiff*(waveReached-1) + GE_GameMap.instance.BuildMoneyRemaining;
            
            int highscore = GE_GameData.getEndlessLevelHighscore(GE_Main.instance.selectedLevel);
            if(currentScore > highscore){
                highscore = currentScore;
                GE_GameData.setEndlessLevelHighscore(GE_Main.instance.selectedLevel, highscore,false);
            }
            GE_GameData.setEndlessLevelBestWave (GE_Main.instance.selectedLevel, GE_GameMap.instance.WaveReached,false);

			CALVAVEX_Tracking.Event("Game","Endless Score",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap(), currentScore);
			CALVAVEX_Tracking.Event("Game","Endless Wave Reached",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap(), GE_GameMap.instance.WaveReached);
            CALVAVEX_ScoresAndAchievements.ScoreSubmit(currentScore, LeaderboardManager.GetLeaderboardID(GE_Main.instance.getLevelNum()));

            MGSpriteString scoreBoard = createCustomObject <MGSpriteString>("Endless Score");
            scoreBoard.transform.parent = _panelMissionComplete.transform;
            scoreBoard.LPZ();
            scoreBoard.alignment = MGSpriteString.stringAlignment.center;
            scoreBoard.vertAlignment = MGSpriteString.stringVerticalAlignment.bottom;
            scoreBoard.lineWidth = _panelMissionComplete.w - 50;
            scoreBoard.setString(   "SCORE: " + currentScore.ToString("#,##0") +
                                    "\nHIGHSCORE: " + highscore.ToString("#,##0") , "font_OTTTD_heading", uiColor);
                                    
            scoreBoard.x = 0;
            // The score block sits above CONTINUE's top edge by twice the vertical padding plus
            // one character height.
            scoreBoard.y = done.borderTop + _paddingVertical*2 + scoreBoard.characterHeight ;

            MGSpriteString scoreBoardTwo = createCustomObject <MGSpriteString>("Wave Reached");
            scoreBoardTwo.transform.parent = _panelMissionComplete.transform;
            scoreBoardTwo.LPZ();
            scoreBoardTwo.alignment = MGSpriteString.stringAlignment.center;
            scoreBoardTwo.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
            scoreBoardTwo.lineWidth = _panelMissionComplete.w - 50;
            scoreBoardTwo.setString(    "WAVE REACHED: " + GE_GameMap.instance.WaveReached, "font_OTTTD_subHeading", uiColor);
            scoreBoardTwo.x = 0;
            scoreBoardTwo.ly = scoreBoard.borderTop + scoreBoardTwo.h + _innerPaddingVertical ;
        }
        // Local bulletin
        else
        {
            MGSpriteString tipMessage = createCustomObject<MGSpriteString>("tipMessage");
            tipMessage.transform.parent = _panelMissionComplete.transform;
            tipMessage.LPZ();
            tipMessage.alignment = MGSpriteString.stringAlignment.center;
            tipMessage.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
            tipMessage.lineWidth = _panelMissionComplete.w - 50;
            tipMessage.setString(   _levelWon || GE_Main.instance.endlessMode ?
                                     GE_GameData.GetRandomBulletinPropaganda ()
                                    : GE_GameData.GetRandomBulletinLoss (), "font_OTTTD_body", uiColor);
            tipMessage.x = 0;
            // The bulletin text is centered vertically in the gap between the rating frame's
            // bottom and CONTINUE's top, minus padding.
            tipMessage.ly = done.borderTop + _innerPaddingVertical + (ratingFrame.borderBottom - _innerPaddingVertical - done.borderTop) * 0.5f;
        }

        // No interstitial after an endless run
        if(!GE_Main.instance.endlessMode){
            if(_levelWon){
                if(MGLocalStorage.getGlobalFloat("premiumUnlock", 0) == 0){
                    CALVAVEX_Ads.ShowInterstitial("level_complete", GE_Main.adsShowInterstitialEverySec);
                }
            }
            else{
                if(MGLocalStorage.getGlobalFloat("premiumUnlock", 0) == 0){
                    CALVAVEX_Ads.ShowInterstitial("level_failed", GE_Main.adsShowInterstitialEverySec);
                }
                
            }
        }
        // Caches the interstitial that setCharactersGainXP may show on the next panel.
        CALVAVEX_Ads.CacheInterstitial("level_up");

		setObjectInteraction (done,MGUIInteraction.interactionPhase.all,setCharactersGainXP, OTTTDAssets.sfx.sfx_uiPositive, 1.1f);
        
        
        UI_Transition_Item.TemplatePanelPopup(_panelMissionComplete.gameObject);
        UI_Transition_Item.TemplateTextSlide(_panelMissionComplete.objTitle.transform);
        UI_Transition_Item.TemplateButton (done.gameObject);
        UI_Transition_Item.TemplatePanelContent(
                    UI_Transition_Item.eDir.up, 
                        _endLevelContentHolder.gameObject
                    );

        UI_Transition_Item.Trigger(_panelMissionComplete.gameObject, UI_Transition_Item.eTriggerType.intro);
    }
    
    /// <summary>
    /// Plays the aftermath music; the argument is ignored.
    /// </summary>
    void PlayEndLevelMusic (int nothing)
    {
        MGSoundManager.instance.setMusic("music_aftermath");
    }
    
    /// <summary>
    /// Builds the XP panel with one row per active hero slot (only slot 1 in tutorial mode, and
    /// empty slots of -1 are skipped). A hero is listed if alive or if it died during this mission,
    /// but only living heroes receive XP. The team and all storage are saved before the buttons are
    /// built.
    /// </summary>
    private void createCharacterXPPanel ()
    {
        destructObjects ();

        _panelExpierenceGained = createCustomObject <UIO_SlicedPanel>("gEndLevelBG");
        _panelExpierenceGained.initObject("gFrameWithTitle", "EXPERIENCE GAINED", 500, 500, uiColor, 0, 0, "font_OTTTD_heading");
        _panelExpierenceGained.centerTextHorizontally();
        _panelExpierenceGained.lz = -300;
        CreatePanelUnderlay(_panelExpierenceGained, uiBgColor, uiColor);

        // Container for the panel conent. Used to organize the content
        _endLevelContentHolder = createCustomObject<MGBaseObject>("winContentFrame");
        _endLevelContentHolder.transform.parent = _panelExpierenceGained.transform;
        _endLevelContentHolder.lz = -1;
        
        List<GameObject> cells = new List<GameObject> ();

        GE_HeroDataFile tHero = null;
        int tIndex = -1;
        for(int i=0;i<3;i++){
            
            if (GE_GameMap.instance.tutorialMode && i != 0){
                continue;
            }
            
            switch (i) {
                case 0:
                tIndex = GE_GameData.getActiveHeroSlot1 ();
                break;
            case 1:
                tIndex = GE_GameData.getActiveHeroSlot2 ();
                break;
            case 2:
                tIndex = GE_GameData.getActiveHeroSlot3 ();
                break;
            }
            if (tIndex == -1)
                continue;
            
            tHero = GE_GameData.getHeroTeam ()[tIndex];
            if(tHero != null){
                if(!tHero.IsDead || tHero._diedDuringMission)
                {
					UIO_HeroXpGainCell commandBtn = createCustomObject <UIO_HeroXpGainCell>("Hero XP Cell");
					commandBtn.initGridCell(tHero, uiColor, _panelExpierenceGained.w - _innerPaddingSide * 2 , GE_GameMap.instance.XpToGive);
					commandBtn.transform.parent = _endLevelContentHolder.transform;
					commandBtn.LPZ();
                    // Rows are placed by slot index i, not by rows added, so an empty slot leaves
                    // a gap. Example: slot 3 sits two row heights, plus half the padding each,
                    // below slot 1.
                    commandBtn.y = _panelExpierenceGained.borderTop - _panelExpierenceGained.titleBarHeight - _innerPaddingVertical - commandBtn.h2 - i * (commandBtn.h + _innerPaddingVertical * 0.5f);
                    cells.Add (commandBtn.gameObject);
                    
                    if (!tHero.IsDead){
                        tHero.giveXP (GE_GameMap.instance.XpToGive);
                    }
                }
            }
            
        }
        
        GE_GameData.dataSave_heroTeam ();
        MGLocalStorage.saveAll ();



        UI_Transition_Item.TemplatePanelContent(UI_Transition_Item.eDir.up, cells.ToArray ()); 

        
        // "Continue" Button
        MGBaseObject done = createFittedLabeledRectangularBtn ("CONTINUE", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue,_panelExpierenceGained, true, _innerPaddingSide, 1f, string.Empty, string.Empty);
        done.LPZ();
        done.lx = _panelExpierenceGained.w2 - done.w2 - _innerPaddingSide * 0.5f;
        done.ly = -_panelExpierenceGained.h2 + done.h2 + _innerPaddingVertical;
        
        // "Retry" Button
        MGBaseObject retry = createFittedLabeledRectangularBtn ("RETRY", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue,_panelExpierenceGained, true, _innerPaddingSide, 1f, string.Empty, string.Empty);
        retry.LPZ();
        // RETRY mirrors CONTINUE across the panel center.
        retry.lx = -done.lx;
        retry.ly = done.ly;
        
        setObjectInteraction (done,MGUIInteraction.interactionPhase.all,endScreenContinue, OTTTDAssets.sfx.sfx_uiPositive, 1.1f);
        setObjectInteraction (retry,MGUIInteraction.interactionPhase.all,restartGame, OTTTDAssets.sfx.sfx_uiPositive, 1.1f);

        
        UI_Transition_Item.TemplatePanelPopup(_panelExpierenceGained.gameObject);
        UI_Transition_Item.TemplateTextSlide(_panelExpierenceGained.objTitle.transform);
        UI_Transition_Item.TemplateButton (done.gameObject);
        UI_Transition_Item.TemplateButton (retry.gameObject, false, 0.6f);

        UI_Transition_Item.Trigger(_panelExpierenceGained.gameObject, UI_Transition_Item.eTriggerType.intro);
    }

    public void setSelectedHeroUI (GE_BaseHero inHero)
    {
        if( inHero.heroCard != null ){
            inHero.heroCard.setSelected ();
        }
    }
    
    /// <summary>
    /// On release, replaces the result panel with the XP panel and shows the level_up interstitial
    /// unless premiumUnlock is non-zero.
    /// </summary>
    public void setCharactersGainXP (MGUIInteraction uiInteraction)
    {
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
            createCharacterXPPanel ();
            if(MGLocalStorage.getGlobalFloat("premiumUnlock", 0) == 0){
                CALVAVEX_Ads.ShowInterstitial("level_up", GE_Main.adsShowInterstitialEverySec);
            }
        }
    }
    /// <summary>
    /// On release, looks up the hero named in stringVal. If the gem count covers the revive cost,
    /// it spends the gems, revives the hero and closes the popup; otherwise nothing happens.
    /// </summary>
    public override void reviveHero (MGUIInteraction uiInteraction)
    {
        {
            if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
                GE_HeroDataFile target = GE_GameData.getHeroByName(uiInteraction.stringVal);
                if( target == null)
                    return;
                
                if( GE_GameData.getNumGems() >= target.GetReviveCost())
                {
                    MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_uiSkillUp);
                    GE_GameData.spendGems(target.GetReviveCost());
                    target.ReviveHero();
                    
                    closeHeroDiedPopup(uiInteraction);
                }
            }
        }
    }
    /// <summary>
    /// On release, restores the engine time scale multiplier to 1 and destructs the dead-hero
    /// panel.
    /// </summary>
    public void closeHeroDiedPopup(MGUIInteraction uiInteraction)
    {
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
            GE_Main.instance.engineTimeScaleMultiplier = 1;
            _deadHeroFrame.destruct();
        }
    }
    /// <summary>
    /// After a win on level index 4 (reported as level 05), asks once for a review and stores that
    /// it asked. It then closes the game and opens level select.
    /// </summary>
    public void endScreenContinue (MGUIInteraction uiInteraction)
    {
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			if(_levelWon && GE_Main.instance.getLevelNum() == 4 && !GE_GameData.getAskedToReview()){

				CALVAVEX_Etc.AskForReview("GREAT VICTORY!", "Heroes love ratings (especially good ones), please take a moment to share your opinion and rate us. We value your contribution Soldier.");
				GE_GameData.setAskedToReview(true);
			}

			CALVAVEX_Tracking.Event("Game","Continue",(GE_Main.instance.getLevelNum()+1).ToString("D2")+ " - "+GE_Main.instance.getCurrentMap());
            GE_Main.instance.closeGame ();
            UI_MenuSystem.instance.openUIScreen( "levelSelect");
        }
    }
    
    private void executeAbility (MGUIInteraction uiInteraction)
    {   
        UIO_ActiveAbilityCard card = uiInteraction.parentObj as UIO_ActiveAbilityCard;
        if( card != null ){
            // Fires only when the card's timerP is exactly 1, using the hero's position and the
            // tap's screen position.
            if(card.timerP == 1){
                if( card.ability != null )
                    if( card.ability.heroUnit != null )
                        card.ability.executeActiveEffect (card.ability.heroUnit.transform.position, uiInteraction.screenPosition);
            }
            return;
        }
    }
    
    /// <summary>
    /// Sends the next wave early and removes the button; Update recreates it if another wave delay
    /// begins.
    /// </summary>
    private void hurryWave (MGUIInteraction uiInteraction)
    {
        GE_SubSys_MissionManager.instance.hurryWave ();
        _btnBringIt.destruct();
        _btnBringIt = null;
    }
    
    /// <summary>
    /// Drops the current selection if its first unit is not this card's owner, then arms the card's
    /// ability in the unit manager. HQ inventory cards take the second path.
    /// </summary>
    private void prepAbility (MGUIInteraction uiInteraction)
    {
        UIO_ActiveAbilityCard nCard = uiInteraction.parentObj as UIO_ActiveAbilityCard;
        if( GE_SubSys_UnitManager.instance.getSelectedUnits().Count > 0 && nCard.cardOwner != GE_SubSys_UnitManager.instance.getSelectedUnits()[0] )
        {
            GE_SubSys_UnitManager.instance.deselectUnits ();
        }
        if( nCard != null){
            GE_SubSys_UnitManager.instance.prepAbility (nCard.ability );
            return;
        }
        
        UIO_HQInventoryCard hqCard = uiInteraction.parentObj as UIO_HQInventoryCard;
        if( hqCard != null){
            GE_SubSys_UnitManager.instance.prepAbility (hqCard.ability );
            return;
        }
    }
    
    /// <summary>
    /// The tap-streak timer runs even when the screen is closed; everything else needs an open
    /// screen. Order each frame: ring growth, boss banner, HQ flash, wave-start button flashing,
    /// end timeline, wave button lifetime, and then, only when unpaused, HUD message, unit panel,
    /// cards, money, selection sync and snapping. The HQ warning timeout is checked last.
    /// </summary>
    public override void Update ()
    {        
        
        base.Update ();
        
        if(_bigHeadTimer >= 0){

            _bigHeadTimer -= MGTime.deltaTime;

        }

        
        if (!_screenOpen)
            return;
        
        if(_selRing != null){
            // Eases the ring's scale toward 1 from its starting 0.1 by a delta25 fraction of the
            // gap each frame.
            _selRing.transform.localScale += (Vector3.one - _selRing.transform.localScale) * MGTime.delta25;
        }
        if(_youDefeatedBG != null ){
            if(_youDefeatedTimer > 0 ){
                _youDefeatedTimer -= MGTime.deltaTime;
                // While the timer runs, the banner's color eases toward black at alpha 0.33;
                // afterwards it eases toward alpha 0, and the banner is destructed once alpha
                // falls below 0.01.
                _youDefeatedBGColor += (new Color(0,0,0,1)*0.33f - _youDefeatedBGColor) * MGTime.delta10;
                MGMeshUtil.setMeshColorOnGameObject(_youDefeatedBG.gameObject , _youDefeatedBGColor);
            }
            else{
                _youDefeatedBGColor += (new Color(0,0,0,0) - _youDefeatedBGColor) * MGTime.delta10;
                MGMeshUtil.setMeshColorOnGameObject(_youDefeatedBG.gameObject , _youDefeatedBGColor);
                if(_youDefeatedBGColor.a < 0.01f){
                    _youDefeatedBG.destruct();
                    _youDefeatedBG = null;
                }
            }
            
            
            
        }
        
        if(_hqLogoOuter != null ){
            
            _hqDMGTimer -= MGTime.deltaP*0.1f;
            if(_hqDMGTimer < 0 )
                _hqDMGTimer = 0;
        
            // With the timer at 0 the logo is deep blue, at 1 it is health red, and values in
            // between blend linearly. This replaces the pure red that flashHQDamage set on the
            // frame after a hit.
            MGMeshUtil.setMeshColorOnGameObject(  _hqLogoOuter.gameObject , OTTTDAssets.gcol_deepBlue + (OTTTDAssets.gcol_healthRed - OTTTDAssets.gcol_deepBlue)*_hqDMGTimer );
        }

        if(_btnBringIt != null)
        {
            // Button "BRING IT" flash + update seconds timer below "bring it"button
            _prerollBringItFlashTimer += MGTime.deltaTime;

            // Update preroll time remaining
            if(_prerollBringItFlashTimer > 1)// every second
            {
                // Each toggle also refreshes the countdown text with the wave delay rounded to
                // whole seconds.
                _prerollBringItFlashTimer = 0;
                _flash = !_flash;
                if(_nextWaveTimeDisplay != null)
                    _nextWaveTimeDisplay.setString(((int)Mathf.Round(GE_SubSys_MissionManager.instance.currentWaveDelay)).ToString(), "font_OTTTD_subHeading", OTTTDAssets.gcol_btnTextLabelDarkBlue);

            }
            // Flash preroll button
            if(_flash)
            {
                // _prerollFlash records which tint is applied, so each tint is written only once
                // per toggle instead of every frame.
                if(_prerollFlash == false)
                {
                    MGMeshUtil.setMeshColorOnGameObject(_btnBringIt.gameObject, OTTTDAssets.gcol_btnBlue + Color.white * 0.4f);
                    _prerollFlash = true;
                }
            }
            else if(_prerollFlash == true)
            {
                MGMeshUtil.setMeshColorOnGameObject(_btnBringIt.gameObject, OTTTDAssets.gcol_btnBlue);
                _prerollFlash = false;
            }
        }

        // Timeline: at 0.5 seconds, a win or fail sting (endless counts as a win); at 2 seconds, a
        // victory or defeat line from a random hero; at 3 seconds, the rating panel. Each stage
        // fires once, as the timer crosses its mark.
        if(_endSequenceMode){
            if(_winSequenceTimer < 0.5f){
                _winSequenceTimer += MGTime.deltaTime;
                if(_winSequenceTimer >= 0.5f){
                    if(_levelWon || GE_Main.instance.endlessMode){
                        MGSoundManager.instance.playSoundByName("music_win",false);
                    }
                    else{
                        MGSoundManager.instance.playSoundByName("music_fail",false);
                    }
                }
            }
            else if( _winSequenceTimer < 2){
                _winSequenceTimer += MGTime.deltaTime;
                if(_winSequenceTimer >= 2){
                    
                    if(GE_SubSys_UnitManager.instance.getHeroes().Count > 0){

                        // get random hero
                        
                        GE_BaseHero target =  MGTools.getRandomElementFromList<GE_BaseUnit>(GE_SubSys_UnitManager.instance.getHeroes()) as GE_BaseHero;
                        // Falls back to the first hero when the random pick is not a GE_BaseHero
                        // or is dead; the first hero may also be dead.
                        if(target == null || target.isDead){

                            target = GE_SubSys_UnitManager.instance.getHeroes()[0] as GE_BaseHero;
                        }

                        if(target != null){
                            if(_levelWon){
                                target.triggerVictorySound();
                            }
                            else{
                                target.triggerDefeatSound();
                            }
                        }
                    }
                    
                }
            }
            else if( _winSequenceTimer < 3){
                _winSequenceTimer += MGTime.deltaTime;
                if(_winSequenceTimer >= 3){
                    createWinRatingPanel ();
                }
            }
        }
        
        GE_GameMap targ = GE_GameMap.instance;
        
        if(GE_SubSys_MissionManager.instance.getWaves().Count > - 1 ) 
        {
            // While the mission is running with a positive wave delay and at least one wave, the
            // button and its countdown exist. When the delay ends, both are destructed.
            if(GE_SubSys_MissionManager.instance.getMissionState () == GE_SubSys_MissionManager.missionState.running )
            {
                if(GE_SubSys_MissionManager.instance.currentWaveDelay > 0 && GE_SubSys_MissionManager.instance.getWaves().Count > 0)
                {
                    if( _btnBringIt == null ){
                        _btnBringIt = createSpriteNamed("gBringIt");
                        if(_cashWaveBG != null)
                        {
                            _btnBringIt.lx = 0;
                            _btnBringIt.y = _cashWaveBG.y;
                            if( _btnBringIt.borderRight > _cashWaveBG.borderLeft){
                                _btnBringIt.x = _cashWaveBG.borderLeft - _btnBringIt.w2 - 20;
                            }
                        }
                        
                        setObjectInteraction(_btnBringIt,MGUIInteraction.interactionPhase.up, hurryWave, null, 1.25f);
                    }

                    if(_nextWaveTimeDisplay == null)
                    {
                        _nextWaveTimeDisplay = createCustomObject <MGSpriteString>("time display");
                        _nextWaveTimeDisplay.alignment = MGSpriteString.stringAlignment.right;
                        // The countdown is right-aligned 50 units inside the button's left edge
                        // and parented to the button.
                        _nextWaveTimeDisplay.x = _btnBringIt.borderLeft + 50;
                        _nextWaveTimeDisplay.y = _btnBringIt.y;
                        _nextWaveTimeDisplay.transform.parent = _btnBringIt.transform;

                        _nextWaveTimeDisplay.setString(((int)Mathf.Round(GE_SubSys_MissionManager.instance.currentWaveDelay)).ToString(), "font_OTTTD_subHeading", OTTTDAssets.gcol_btnTextLabelDarkBlue);
                    }
                    
                    
                }
                else{
                    if( _nextWaveTimeDisplay != null ){
                        _nextWaveTimeDisplay.destruct();
                        _nextWaveTimeDisplay = null;
                    }
                    
                    
                    if( _btnBringIt != null ){
                        _btnBringIt.destruct();
                        _btnBringIt = null;
                    }
                }
            }
        }
        else
        { // zero wave
            if( _nextWaveTimeDisplay != null ){
                _nextWaveTimeDisplay.destruct();
                _nextWaveTimeDisplay = null;
            }
            
            
            if( _btnBringIt != null ){
                _btnBringIt.destruct();
                _btnBringIt = null;
            }
        }
        
        
        
        // Everything below runs only when unpaused, so the double-tap clock also stops during
        // pause.
        if(!GE_Main.instance.isPaused()){
            _timeSinceLastPortraitTap += MGTime.deltaTime;
            if( _HUDMSGSSObj != null && _hudMSGBG != null ){
                
                bool showHUD = false;
                
                // A custom message takes priority over the description of a prepared ability.
                if(_customHUDMSG != string.Empty){
                    showHUD = true;
                    _HUDMSGSSObj.setString (_customHUDMSG,OTTTDAssets.font_subHeading,Color.white);
                }
                else {
                    GE_BaseActiveAbility pAbility = GE_SubSys_UnitManager.instance.getPreppedAbility ();
                    if(pAbility != null){
                        showHUD = true;
                        _HUDMSGSSObj.setString(pAbility.preppedDescription,OTTTDAssets.font_subHeading,Color.white);
                    }
                }
                
                // The message timer counts down every unpaused frame, even while a prepared
                // ability's text is shown.
                _customHUDMSGTimer -= MGTime.deltaTime;
                if(_customHUDMSGTimer < 0 )
                    _customHUDMSG = string.Empty;
                
                if(showHUD){
                    _hudMSGBG.gameObject.SetActive (true);
                    
                    _hudMGSBGFade += MGTime.deltaTime*5;
                    if(_hudMGSBGFade > 1){
                        _hudMGSBGFade = 1;
                    }
                }
                else{
                    _hudMGSBGFade -= MGTime.deltaTime*5;
                    
                    if( _hudMGSBGFade < 0 ){
                        _hudMGSBGFade = 0;
                        _hudMSGBG.gameObject.SetActive (false);
                        
                        // A queued message is promoted only after the panel has fully faded out
                        // and no current message remains, so two messages never overlap.
                        if(_customHUDMSG.Length < 1 && _queuedHUDMSG.Length > 0 ){
                            _customHUDMSG = _queuedHUDMSG;
                            _customHUDMSGTimer = _queuedHUDMSGTimer;
                            _queuedHUDMSG = string.Empty;
                        }
                    }
                }
                // The alpha is written only when it has changed and is above 0; at 0 the panel is
                // already inactive.
                if(_hudMGSBGFade > 0 && _hudMSG_Color.a != _hudMGSBGFade){
                    _hudMSG_Color.a = _hudMGSBGFade;
                    MGMeshUtil.setMeshColor(_hudMSGBG_mf,_hudMSG_Color);
                }
            }
            
            
            if(_unitDisplayPanel != null ){
                GE_BaseUnit tUnit = null;
                // The unit panel shows only while no HUD message is visible. It prefers a single
                // selected unit, falls back to the selected enemy, and requires a weapon and
                // displayUnitInfo.
                if(_hudMGSBGFade <= 0){
                    if( GE_SubSys_UnitManager.instance.getSelectedUnits().Count == 1 ){
                        tUnit = GE_SubSys_UnitManager.instance.getSelectedUnits()[0];
                    }
                    if( tUnit == null){
                        tUnit = GE_SubSys_UnitManager.instance.getSelectedEnemy ();   
                    }
                    if(tUnit != null){
                        if(tUnit.getWPN() == null || !tUnit.displayUnitInfo)
                        {
                            tUnit = null;
                        }
                    }
                }
                if(tUnit != null ){
                    _unitDisplayPanel.gameObject.SetActive(true);
                    _unitDisplayPanel.setUnit (tUnit);
                }
                else{
                    _unitDisplayPanel.gameObject.SetActive (false);
                }
            }
            // Card visuals have a priority order: selected hero, then held down, then deselected.
            for (int i = 0; i < _heroCards.Count; i++) {
                UIO_HeroCard pc = _heroCards[i];
                
                if(pc.heroUnit.isSelected){
                    pc.setSelected ();
                    continue;
                }
                
                if(pc.isCurrentlyDown){
                    pc.setDownState ();
                    continue;
                }
                
                pc.setDeselected (); 
                
            }
            
            foreach (UIO_HQInventoryCard item in _hqInventoryCards)
            {
                Transform t = item.transform;
                // Slides each HQ inventory card toward the right edge by a delta25UI fraction of
                // the remaining distance each frame.
                t.position = t.position + (new Vector3(rightBorder-item.w2, item.transform.position.y, item.transform.position.z) - item.transform.position)*MGTime.delta25UI;
            }
            
            if( _moneyDisplayVal != GE_GameMap.instance.buildMoney &&
                    _moneyDisplayObj != null &&
                     GE_Main.instance.missionRunning())
            {
                _moneyDisplayVal = GE_GameMap.instance.buildMoney;
                
                // Clamps the displayed money to 0–999,999 and adds thousands separators. Example:
                // 1,234,567 is shown as "999,999".
                _moneyDisplayObj.setString (Mathf.Clamp (_moneyDisplayVal,0,999999).ToString ("#,##0") , "font_OTTTD_subHeading", Color.white);
            }
            
            List<GE_BaseUnit> selected =  GE_SubSys_UnitManager.instance.getSelectedUnits();
            // The UI is rebuilt only when exactly one unit is selected and it differs from the
            // last target. Selecting none or several units tears the selection UI down once.
            if(selected.Count == 1 )
            {
                if( _unitTargetForSelectionUI != selected[0] ){
                    resetSelectionUI ();
                    _unitTargetForSelectionUI = selected[0];
                    
                    if( _unitTargetForSelectionUI is GE_BaseTower )
                        setTowerSelection (_unitTargetForSelectionUI as GE_BaseTower);
                    if( _unitTargetForSelectionUI is GE_BaseHero ){
                        setSelectedHeroUI (_unitTargetForSelectionUI as GE_BaseHero);
                    }
                    if( _unitTargetForSelectionUI is GE_HeroCorpHQ ){
                        setHQInventoryDisplay ();
                    }
                }
            }
            else if(_unitTargetForSelectionUI != null ){
                _unitTargetForSelectionUI = null;
                resetSelectionUI ();
            }
            
            foreach(MGUILayoutItem item in _selectionItems)
            {
                if(item != null && item.snapTarget != null && item.layoutTarget != null){
                    // Snaps each layout target, such as the tower ring, to its map object's screen
                    // position at z -50, using the same conversion as
                    // updateHUDItemLocationOnMapItem.
                    Vector3 screenPosition = targ.mapCamera.WorldToScreenPoint(item.snapTarget.transform.position);
                    item.layoutTarget.transform.position = new Vector3(screenPosition.x/_viewPortScale-rightBorder,
                                                                       screenPosition.y/_viewPortScale-topBorder,
                                                                       -50);
                }
            }
        }

        // Uses Time.time rather than MGTime, so the warning hides 5 seconds after the last
        // low-health hit even while paused.
        if( isHQDamageFlashAnimation 
                && _hqWarning != null
                    && Time.time > timeHQDamageFlashAnimationUntil)
        {
            isHQDamageFlashAnimation = false;
            _hqWarning.visible = false;
        }
        
    }
} 
