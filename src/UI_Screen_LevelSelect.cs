/*
 * Builds and runs the mission select screen: a scrollable list of campaign or endless levels on
 * the right, and campaign star progress, a story bulletin and team, intro and encyclopedia buttons
 * on the left. createScreenArrangement lays out the static panels and then, in order, counts
 * stars, builds the level list and queues weapon and skill unlock popups. Touch, drag and
 * mouse-wheel handlers only set _dragSpeed and _dragPending; Update turns that speed into the top
 * item's anchorY, clamps it to the scroll range and stacks every other item below it. Update also
 * shows queued unlock popups one at a time, and each popup's close handler shows the next one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_Screen_LevelSelect : UI_Screen_BaseOTTTDMenuScreen
{
	/// <summary>
	/// Set by init, so instance returns the most recently initialised screen, or null before any
	/// init.
	/// </summary>
	private static UI_Screen_LevelSelect _instance;
	/// <summary>
	/// Index of the level last picked in selectLevel, or -1 if none. It is static, so it survives
	/// closing the screen and is used by BuildLevelList to scroll back to that level.
	/// </summary>
	public static int lastLevelSelected = -1;

	/// <summary>
	/// When false, no level starts out locked in createLevelSelectButton; the other unlock rules
	/// are still checked but cannot lock anything.
	/// </summary>
	public bool useLevelLocks = true;


	#region LEVEL MENU VARIABLES

	private UIO_SlicedPanel _levelFrame;
	private UIO_SlicedPanel _campaignProgressFrame;
	private UIO_SlicedPanel _bulletinFrame;
	/// <summary>
	/// Sum of all campaign level records, written by CheckStarsAchievements and compared with each
	/// endless level's starsToUnlock.
	/// </summary>
	private int _totalStars = 0;

	private UIO_SlicedPanel _tabCampaign;
	private UIO_SlicedPanel _tabEndless;

	/// <summary>
	/// Set by handleMoved once a press has moved more than 10 units, and cleared at the end of
	/// every listItemInteraction call.
	/// </summary>
	private bool _listWasDragged = false;

	/// <summary>
	/// True between a press and its release on a list item; it lets handleMoved drive the list and
	/// selects the stronger 0.75 speed decay in Update.
	/// </summary>
	private bool _dragPending = false;
	/// <summary>
	/// Total absolute vertical movement since the last press; selectLevel only counts a release as
	/// a tap while this is under 20.
	/// </summary>
	private float _dragBuffer = 0.0f;
	/// <summary>
	/// Vertical scroll step added to the top item's anchorY on every Update call, then decayed.
	/// </summary>
	private float _dragSpeed = 0.0f;
	/// <summary>
	/// First list item. Its anchorY is the scroll position; Update places every other item relative
	/// to it.
	/// </summary>
	private UIO_ListItem _topListItem;
	private float _itemVSpacing = 7;
	private List< UIO_ListItem > _itemList;
	/// <summary>
	/// Scroll limits for the top item's anchorY, worked out in BuildLevelList and applied in
	/// Update.
	/// </summary>
	private float _itemListScrollMaxY = 0.0f;
	private float _itemListScrollMinY = 0.0f;

	private MGSpriteString _bulletinBody;
	private MGSpriteString _bulletinPropaganda;
	private UIO_StretchedPanel _bulletinDivider;
	/// <summary>
	/// Counter passed to getDebugBulletinCopy; only RandomBulletinMessage changes it.
	/// </summary>
	private int bulletinIncrement = 0;

	/// <summary>
	/// The open unlock popup, or null. Update only shows a queued unlock while this is null, and
	/// goBackHandler checks its type to pick the close handler.
	/// </summary>
	private MGBaseObject _unlockpopup;
	/// <summary>
	/// Queues of pending unlock notices. Entry 0 is shown next and removed once its popup is
	/// created.
	/// </summary>
	private List< string > _weaponUnlockRegister;
	private List<string> _armourUnlockRegister;
	private List< int > _skillUnlockRegister;
	private GE_HeroDataFile _heroData;
	/// <summary>
	/// Temporary prefab instances made to read a weapon or armour's name, class and cost; they are
	/// destructed after each check or when the popup is left.
	/// </summary>
	private GE_BaseWeapon _weapon;
	private GE_BaseArmour _armour;



	#endregion
	
	public override void init( MGCoreSystem inParentSystem )
	{
		base.init( inParentSystem );
		// Kept so outside code can reach this screen through the static instance property.
		_instance = this;
	}
	
	public static UI_Screen_LevelSelect instance {
		get {
			return _instance;
		}
	}

	
	public override void closeScreen()
	{
		// Clears the lost-level flag, empties the list and nulls _topListItem so Update stops
		// scrolling and positioning items before the base class closes the screen.
		GE_GameData.lastLevelLost = false;
		_itemList.Clear();
		_topListItem = null;
		base.closeScreen();
	}
	
	//This is how we differentiate between different UI Menus!
	
	protected override void createScreenArrangement()
	{
		// Switches on the camera that holds the mask layers; the strips made below and every list
		// item are put on the UIMask layer.
		UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive( true );

		// Screen title
		createBaseElementsWithScreenTitle( "SELECT MISSION" );

		#region LEVEL PREVIEW CONTROLS
		// "Team" button
		MGBaseObject btn_team = createSpriteNamed( "gBtnCornerTeamSelect" );
		// The team button sits one button height plus inner padding above the bottom padding, so
		// the bottom row stays free for the tabs and the encyclopedia button.
		btn_team.x = leftBorder + btn_team.w2 + _paddingSide;
		btn_team.y = bottomBorder + btn_team.h2 + _paddingVertical + btn_team.h + _innerPaddingVertical;
		btn_team.lz = -50;
		//"Team" label
		MGSpriteString label_team = createCustomObject<MGSpriteString>( "teamLabel" );
		// The label starts 10 units right of the button's right edge, at the same height.
		label_team.x = btn_team.x + btn_team.w2 + 10.0f;
		label_team.y = btn_team.y;
		label_team.setString( "TEAM", "font_OTTTD_subHeading", Color.white );

		Rect touchArea = new Rect();
	    // The touch rectangle runs from the screen's left border to 20 units past the label's
	    // right edge and is 20 units taller than the button, so tapping the label also triggers
	    // goTeamManagement.
	    touchArea.width = ( label_team.borderRight - leftBorder ) + 20.0f;
	    touchArea.height = btn_team.h + 20.0f;
	    touchArea.center = new Vector2( leftBorder + ( touchArea.width * 0.5f ), btn_team.y );

	    setObjectInteraction( btn_team, MGUIInteraction.interactionPhase.all, goTeamManagement, touchArea, OTTTDAssets.sfx.sfx_uiPositive );
	    #endregion

		#region LEVEL PREVIEW FRAME

		// The level frame takes half the panel width. Its height is the full panel height minus
		// the team button row, which leaves room under it for the tabs.
		float maxFrameWidth = GetPanelHalfWidth();
		float maxFrameHeight = GetFullPanelHeight() - btn_team.h - _innerPaddingVertical * 0.5f;

		// Panel that holds all level previews
	    this._levelFrame = createCustomObject< UIO_SlicedPanel >( "Level Frame" );
		this._levelFrame.initObject( "gFrame", string.Empty, maxFrameWidth, maxFrameHeight, OTTTDAssets.gcol_btnBlue );
	    // Placed against the right border and just under the back button.
	    this._levelFrame.lx = rightBorder - this._levelFrame.w2 - _paddingSide;
		this._levelFrame.y = _btnBack.borderBottom - this._levelFrame.h2 - _innerPaddingVertical;

	    #endregion


		// CAMPAIGN TAB
	    this._tabCampaign = createCustomObject< UIO_SlicedPanel >( "campaignTab" );
		// Each tab is half the frame width and they sit side by side under the frame, centred on
		// it. The tab for the current mode is orange and the other blue.
		this._tabCampaign.initObject( "gFrameFilled", "CAMPAIGN", _levelFrame.w2, 60, (GE_Main.instance.endlessMode) ? (OTTTDAssets.gcol_btnBlue):(OTTTDAssets.gcol_btnOrange) );
		this._tabCampaign.centerTextHorizontally();
		this._tabCampaign.centerTextVertically();
	    this._tabCampaign.x = this._levelFrame.x - this._tabCampaign.w2;
		this._tabCampaign.y = bottomBorder + this._tabCampaign.h2 + _paddingVertical;
		this._tabCampaign.z = -300.0f;
		// The last argument becomes uiInteraction.intVal: 0 for the campaign tab, 1 for the
		// endless tab, which ToggleEndlessMode compares with the current mode.
		setObjectInteraction( this._tabCampaign, MGUIInteraction.interactionPhase.up, ToggleEndlessMode, OTTTDAssets.sfx.sfx_uiSubtleClick, 1, string.Empty, 0 );



		// ENDLESS TAB
	    this._tabEndless = createCustomObject< UIO_SlicedPanel >( "endlessTab" );
		// Same size as the campaign tab and placed to the right of the frame centre; its colour is
		// the reverse of the campaign tab's.
		this._tabEndless.initObject( "gFrameFilled", "ENDLESS", _levelFrame.w2, 60, (GE_Main.instance.endlessMode) ? (OTTTDAssets.gcol_btnOrange):(OTTTDAssets.gcol_btnBlue) );
		this._tabEndless.centerTextHorizontally();
		this._tabEndless.centerTextVertically();
	    this._tabEndless.x = this._levelFrame.x + this._tabEndless.w2;
		this._tabEndless.y = _tabCampaign.y;
		this._tabEndless.z = -300.0f;
		setObjectInteraction( this._tabEndless, MGUIInteraction.interactionPhase.up, ToggleEndlessMode, OTTTDAssets.sfx.sfx_uiSubtleClick, 1, string.Empty, 1 );



		#region CAMPAIGN PROGRESS
		this._campaignProgressFrame = createCustomObject<UIO_SlicedPanel>("Campaign Frame");
		this._campaignProgressFrame.initObject("gFrameWithTitle", "CAMPAIGN PROGRESS", _levelFrame.w, 120.0f, OTTTDAssets.gcol_btnBlue);
		// Mirrors the level frame's local x so this column sits on the opposite side of the
		// screen, level with the frame's top edge.
		this._campaignProgressFrame.lx = -_levelFrame.lx;
		this._campaignProgressFrame.ly = _levelFrame.borderTop - _campaignProgressFrame.h2;
		
		// Each campaign level can give at most 3 stars, so 10 levels give a total of 30.
		int totalCampaignLevels = GE_GameData.getCampaignLevels().Count;
		int totalStars = totalCampaignLevels * 3;
		int starsCollected = 0;
		
		foreach (GE_LevelInfo li in GE_GameData.getCampaignLevels())
		{
			// A record below 0 counts as 0 and one above 3 counts as 3 here, so the label never
			// shows more than the total. For records 3, 2 and 5 the sum is 3 + 2 + 3 = 8.
			int stars = GE_GameData.getCampaignLevelRecord(li.prefabName);

			if (stars < 0)
				stars = 0;
			
			if (stars > 3)
				stars = 3;
			
			starsCollected += stars;
		}

		MGBaseObject g_rateStars = createSpriteNamed("gRatingStar");
		g_rateStars.transform.parent = this._campaignProgressFrame.transform;
		g_rateStars.lx = -_campaignProgressFrame.w2 + g_rateStars.w2 + _paddingSide + 3.0f;
		// Vertically centred in the part of the frame below its title bar.
		g_rateStars.y = _campaignProgressFrame.borderBottom + (_campaignProgressFrame.h - this._campaignProgressFrame.titleBarHeight) * 0.5f;
		// Frame 1 of this sprite is the one used for an earned star in the level list too.
		g_rateStars.setCurrentFrame(1);
		

		MGSpriteString numStars = createCustomObject<MGSpriteString>("numStars");
		numStars.transform.parent = this._campaignProgressFrame.transform;
		numStars.lx = g_rateStars.lx + g_rateStars.w2 +_paddingSide + 12.0f;
		numStars.ly = g_rateStars.ly;
		numStars.setString(starsCollected + " / " + totalStars, "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue);
		
		#endregion



		#region STORY BULLETIN
		this._bulletinFrame = createCustomObject< UIO_SlicedPanel >( "Bulletin Frame" );
		// Fills the height between the progress frame and the top of the team button, with inner
		// padding on both sides.
		this._bulletinFrame.initObject( "gFrameWithTitle", "HEROCORP" + GE_GameData.TM + " BULLETIN", _levelFrame.w, _campaignProgressFrame.borderBottom - btn_team.borderTop - (_innerPaddingVertical * 2.0f), OTTTDAssets.gcol_btnBlue );
		this._bulletinFrame.lx = this._campaignProgressFrame.lx;
		this._bulletinFrame.y = _campaignProgressFrame.borderBottom - this._bulletinFrame.h2 - _innerPaddingVertical;

		this._bulletinBody = createCustomObject<MGSpriteString>("bulletinBody");
		this._bulletinBody.transform.parent = _bulletinFrame.transform;
		this._bulletinBody.lx = -this._bulletinFrame.w2 + _paddingSide;
		// The body text starts 80 units below the frame's top, under its title bar, and wraps to
		// the frame width minus side padding.
		this._bulletinBody.ly = _bulletinFrame.h2 - 80.0f;
		this._bulletinBody.lineWidth = this._bulletinFrame.w - (_paddingSide * 2.0f);
		this._bulletinBody.setString(GE_GameData.getBulletinCopy(), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);

		this._bulletinPropaganda = createCustomObject<MGSpriteString>("bulletinPropaganda");
		this._bulletinPropaganda.transform.parent = _bulletinFrame.transform;
		this._bulletinPropaganda.lineWidth = this._bulletinFrame.w - (_paddingSide * 2.0f);
		// Aligned to the bottom and placed 20 units above the frame's bottom edge, so longer text
		// grows upward toward the body.
		this._bulletinPropaganda.vertAlignment = MGSpriteString.stringVerticalAlignment.bottom;
		this._bulletinPropaganda.setString(GE_GameData.GetRandomBulletinExtra(), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
		this._bulletinPropaganda.lx = -this._bulletinFrame.w2 + _paddingSide;
		this._bulletinPropaganda.y = _bulletinFrame.borderBottom + 20.0f;

		this._bulletinDivider = createCustomObject<UIO_StretchedPanel >( "Bulletin Divider" );
		this._bulletinDivider.initObject( "gDividerHorThick", string.Empty, _bulletinFrame.w, OTTTDAssets.gcol_btnBlue );
		this._bulletinDivider.transform.parent = _bulletinFrame.transform;
		this._bulletinDivider.lx = 0.0f;
		// The divider is kept 10 units above the extra text's top edge; the bulletin methods at
		// the end set it again whenever that text changes.
		this._bulletinDivider.y = _bulletinPropaganda.borderTop + 10.0f;
		#endregion STORY BULLETIN

		#region INTRO BUTTON
		// "Intro" button
		MGBaseObject btn_intro = createSpriteNamed( "gBtnReplay" );
		// Right edge lines up with the progress frame's right edge, at the same height as the team
		// button.
		btn_intro.x = _campaignProgressFrame.borderRight - btn_intro.w2;
		btn_intro.y = btn_team.y;
		btn_intro.lz = -50;
		//"Intro" label
		MGSpriteString label_intro = createCustomObject< MGSpriteString >( "introLabel" );
		// The label is right-aligned and ends 10 units left of the button, so it grows leftward
		// away from the button.
		label_intro.x = btn_intro.x - btn_intro.w2 - 10.0f;
		label_intro.y = btn_intro.y;
		label_intro.alignment = MGSpriteString.stringAlignment.right;
		label_intro.setString( "INTRO", "font_OTTTD_subHeading", Color.white );
		
	    // Reuses the same Rect. It spans from the label's left edge to the button's right edge
	    // plus 20 and is anchored on the button's right edge.
	    touchArea.width = ( btn_intro.borderRight - label_intro.borderLeft ) + 20.0f;
	    touchArea.height = btn_intro.h + 20.0f;
	    touchArea.center = new Vector2( btn_intro.borderRight - ( touchArea.width * 0.5f ), btn_intro.y );

	    setObjectInteraction( btn_intro, MGUIInteraction.interactionPhase.all, replayIntro, touchArea, OTTTDAssets.sfx.sfx_uiPositive );
	    #endregion
		#region ENCYCLOPEDIA BUTTON
		// "Encyclopedia" button
		MGBaseObject btn_encyc = createSpriteNamed( "gBtnEncyc" );
		// Sits in the bottom row, level with the tabs, right-aligned to the progress frame.
		btn_encyc.x = _campaignProgressFrame.borderRight - btn_encyc.w2;
		btn_encyc.y = bottomBorder + btn_encyc.h2 + _paddingVertical;
		btn_encyc.lz = -50;
		//"Encyclopedia" label
		MGSpriteString label_encyc = createCustomObject< MGSpriteString >( "Encyclopedia label" );
		label_encyc.x = btn_encyc.x - btn_encyc.w2 - 10.0f;
		label_encyc.y = btn_encyc.y;
		label_encyc.alignment = MGSpriteString.stringAlignment.right;
		label_encyc.setString( "ENCYCLOPEDIA", "font_OTTTD_subHeading", Color.white );
		
	    // Sized and anchored the same way as the intro touch area.
	    touchArea.width = ( btn_encyc.borderRight - label_encyc.borderLeft ) + 20.0f;
	    touchArea.height = btn_encyc.h + 20.0f;
	    touchArea.center = new Vector2( btn_encyc.borderRight - ( touchArea.width * 0.5f ), btn_encyc.y );

	    setObjectInteraction( btn_encyc, MGUIInteraction.interactionPhase.all, openEncyclopedia, touchArea, OTTTDAssets.sfx.sfx_uiPositive );
	    #endregion

	    // TRANSITIONS

	    UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, new GameObject[] {
	    	g_rateStars.gameObject,
	    	numStars.gameObject
	    	} );

	    // Body and extra bulletin text each get their own transition call.
	    UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, new GameObject[] {
	    	_bulletinBody.gameObject
	    	} );

	    UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, new GameObject[] {
	    	_bulletinPropaganda.gameObject
	    	} );

	    // Draggable mask layer
	    var objMask1 = createSpriteNamed( "gWhiteSquare" );
		// Two white squares, scaled to the frame width and 5 times their height, are placed just
		// above and below the level frame. They use the occluder material and the UIMask layer
		// that the list items also use.
		objMask1.transform.parent = this._levelFrame.transform;
		objMask1.LPZ();
		objMask1.z = -100.0f;
		// The x scale makes the strip exactly the frame width, whatever the sprite's own width.
		objMask1.transform.localScale = new Vector3( this._levelFrame.w / objMask1.w, 5.0f, 1.0f );
		// The strip's bottom edge is placed 5 units below the frame's top edge, so it overlaps the
		// frame slightly.
		objMask1.ly = _levelFrame.h2 + ( objMask1.h2 - 5.0f );
		MeshRenderer mr1 = objMask1.GetComponent<MeshRenderer>();
		if ( mr1 != null )
			mr1.material = OTTTDAssets.instance.mat_maskOccluder;
		// Given a do-nothing handler, so the strips take part in interaction without doing
		// anything.
		setObjectInteraction( objMask1, MGUIInteraction.interactionPhase.all, doNothing );
		objMask1.gameObject.layer = LayerMask.NameToLayer("UIMask");

		var objMask2 = createSpriteNamed( "gWhiteSquare" );
		objMask2.transform.parent = this._levelFrame.transform;
		objMask2.LPZ();
		objMask2.z = -100.0f;
		objMask2.transform.localScale = new Vector3( this._levelFrame.w / objMask2.w, 5.0f, 1.0f );
		// Mirror of the top strip: its top edge is 5 units above the frame's bottom edge.
		objMask2.ly = -_levelFrame.h2 - ( objMask2.h2 - 5.0f );
		MeshRenderer mr2 = objMask2.GetComponent<MeshRenderer>();
		if ( mr2 != null )
			mr2.material = OTTTDAssets.instance.mat_maskOccluder;
		setObjectInteraction( objMask2, MGUIInteraction.interactionPhase.all, doNothing );
		objMask2.gameObject.layer = LayerMask.NameToLayer("UIMask");

		UI_Transition_Item.TemplatePanel( new GameObject[] {
	    	this._campaignProgressFrame.gameObject,
	    	this._bulletinFrame.gameObject
	    	} );
	    
		// The left-hand button gets true in TemplateButton; the two right-hand buttons get false.
		btn_team.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		btn_intro.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		btn_encyc.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		
		UI_Transition_Item.TemplateButton( btn_team.gameObject, true, 0.6f );
		UI_Transition_Item.TemplateButton( btn_intro.gameObject, false, 0.6f );
		UI_Transition_Item.TemplateButton( btn_encyc.gameObject, false, 0.6f );


		// Banner ads!
		if (MGLocalStorage.getGlobalFloat("premiumUnlock", 0.0f) == 0.0f)
	    {
	       // Shown only while the global premiumUnlock value is still 0.
	       CALVAVEX_Ads.ShowInterstitial("main_menu", GE_Main.adsShowInterstitialEverySec);
	    }

	    // The order matters: CheckStarsAchievements fills _totalStars, which BuildLevelList reads
	    // to lock endless levels, and the weapon check runs before the skill check so a weapon
	    // popup, if any, is shown first.
	    CheckStarsAchievements();
	    BuildLevelList(GE_Main.instance.endlessMode);
	    CheckWeaponUnlocks();
	    CheckSkillUnlocks();
	}


	private void BuildLevelList(bool endless)
	{
		// Destroys the items of any earlier list, going backwards, then clears the list so a mode
		// switch starts from empty.
		if (_itemList != null)
		{
			for(int i = _itemList.Count - 1; i >=0; i--)
			{
				_itemList[i].destruct();
			}
		}
		else
		{
			_itemList = new List<UIO_ListItem>();
		}
		_itemList.Clear();

		if (endless) {

			var endlessLevels = GE_GameData.getEndlessLevels();

			for( int i = 0; i < endlessLevels.Count; i++ )
			{
				// Endless levels pass alwaysUnlock false, so they unlock by star count,
				// useLevelLocks or the unlockOverride value.
				createLevelSelectButton(i, endlessLevels[i], false, true);
			}

		}
		else
		{

		    List< GE_LevelInfo > campaignLevels = GE_GameData.getCampaignLevels();

		    for( int i = 0; i < campaignLevels.Count; i++ )
		    {
		        // The first campaign level is always unlocked.
		        createLevelSelectButton( i, campaignLevels[i], (i == 0) );
		    }
		}

		// Align to the top of the list
		_topListItem = _itemList[ 0 ];
		// The top item's build position becomes its starting anchor; Update copies anchorY back
		// into ly each frame.
		_topListItem.anchorY = _topListItem.ly;
		// Min scroll puts the top item's centre half an item below the frame's top.
		_itemListScrollMinY = _levelFrame.h2 - ( _topListItem.listItemH * 0.5f );
		// Max scroll is the list's full height less one frame height. With listItemH 113, 10
		// items, spacing 7 and a frame 600 tall: 113 × 10.5 + 7 × 7.5 − 600 = 639. If the list is
		// shorter than the frame, the result falls below min and is raised to min, so it cannot
		// scroll.
		_itemListScrollMaxY = _topListItem.listItemH * ( _itemList.Count + 0.5f) + _itemVSpacing * ( _itemList.Count - 2.5f) - _levelFrame.h;
		if (_itemListScrollMaxY < _itemListScrollMinY)
			_itemListScrollMaxY = _itemListScrollMinY;

		// Scrolls to the level picked last, or if none was picked this run, to the last completed
		// level. A value below 0 means no progress, so the list starts at the top.
		int lastLevelCompleted = lastLevelSelected;
		if (lastLevelSelected == -1)
			lastLevelCompleted = GE_GameData.GetLastLevelCompleted();
		if (lastLevelCompleted < 0)
		{
			_topListItem.anchorY = _itemListScrollMinY;
		}
		else
		{
			// Aims five rows past that level, less a frame height. If that passes max scroll, it
			// stops 100 short of max. The speed of 10 then moves it a little further, within the
			// clamp in Update.
			_topListItem.anchorY = _topListItem.listItemH * (lastLevelCompleted+5 ) + _itemVSpacing * (lastLevelCompleted+5) - _levelFrame.h;
			if (_topListItem.anchorY > _itemListScrollMaxY)
				_topListItem.anchorY = _itemListScrollMaxY - 100.0f;
			_dragSpeed = 10.0f;
		}
	}

    public void unlockLevels()
    {
        // Turns on, in each list item, the first level button and the first sprite string found
        // under it, including inactive ones.
        if (this._itemList != null)
        {
            foreach (MGBaseObject listItem in this._itemList)
            {
                UIO_LevelSelectBtn[] buttons = listItem.GetComponentsInChildren<UIO_LevelSelectBtn>(true);
                if(buttons.Length > 0)
                    buttons[0].gameObject.SetActive(true);
            }
            
            foreach (MGBaseObject listItem in this._itemList)
            {
                MGSpriteString[] labels = listItem.GetComponentsInChildren<MGSpriteString>(true);
                if(labels.Length > 0)
                    labels[0].gameObject.SetActive(true);
            }
        }
    }


	private UIO_ListItem createLevelSelectButton( int levelNum, GE_LevelInfo levelInfo, bool alwaysUnlock = false, bool endless = false )
	{
		// The z stack is saved here and set back after the item is added to the list, so every
		// item starts from the same value.
		float zst = _zStack;
		GE_EndlessLevelInfo endLevelInfo = levelInfo as GE_EndlessLevelInfo;

		// A stored unlockOverride above 0 unlocks every level, like alwaysUnlock.
		if (MGLocalStorage.getInt("unlockOverride", 0) > 0)
		{
			alwaysUnlock = true;
		}

		UIO_ListItem newObj = createCustomObject< UIO_ListItem >( "listItem_" + levelInfo.prefabName );
		newObj.transform.parent = _levelFrame.transform;
		newObj.lx = 0.0f;
		// First layout position, 88.5 plus the spacing apart. Index 2 sits 2 × 95.5 = 191 below
		// index 0. Once the screen is open, Update sets it again from the top item.
		newObj.ly = _levelFrame.h2 - newObj.h2 - _itemVSpacing - ((88.5f + _itemVSpacing) * (float)levelNum );
		newObj.lz = -10.0f;



		Color lvlColor = OTTTDAssets.gcol_btnBlue;
		int lvlRecord = 0;
		// Starts locked. Any one of the checks that follow can unlock the level.
		bool lvlIsLocked = true;

		if (!useLevelLocks) {
			lvlIsLocked = false;
		}

		if (alwaysUnlock) {
			lvlIsLocked = false;
		}

		if ( endless )
		{
			lvlRecord = GE_GameData.getEndlessLevelRecord( levelInfo.prefabName );

			// Endless levels unlock once the campaign star sum reaches their starsToUnlock.
			if (endLevelInfo.starsToUnlock <= _totalStars)
			{
				lvlIsLocked = false;
			}
		}
		else
		{
			lvlRecord = GE_GameData.getCampaignLevelRecord( levelInfo.prefabName );

			// A campaign level unlocks when the level before it is completed or when it has a
			// record. If the last completed is 3, levels 0 to 4 pass this check.
			if (GE_GameData.GetLastLevelCompleted() >= (levelNum - 1 ))
			{
				lvlIsLocked = false;
			}

			if (lvlRecord > 0)
			{
				lvlIsLocked = false;
			}
		}

		// Unlocked levels read REPLAY in blue unless they have no record yet, or are endless with
		// best wave 0, which gives PLAY in orange.
		string btntxt = "REPLAY";
		if (! lvlIsLocked)
		{
			if (lvlRecord == 0 || (endless && GE_GameData.getEndlessLevelBestWave( levelInfo.prefabName ) == 0))
			{
				lvlColor = OTTTDAssets.gcol_btnOrange;
				btntxt = "PLAY";
			}
		}

	    // Level panel
	    var btnFrame = this.createCustomObject< UIO_SlicedPanel >( "levelSelectFrame" );
		btnFrame.transform.parent = newObj.transform;

		string levelTitle = string.Empty;
		if (endless)
				levelTitle += "E";

		// Title is the one-based number, with an E in front for endless, followed by the level
		// name or LOCKED: index 0 locked in endless shows "E1 - LOCKED".
		levelTitle += (levelNum + 1) + " -" + (lvlIsLocked ? " LOCKED" : levelInfo.levelDisplayName.ToUpper());
	    btnFrame.initObject( "gFrameWithThinTitle",
                                levelTitle,
								_levelFrame.w - 10.0f,
                                88.5f + 24.5f,
	    						lvlColor );
	    UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, new GameObject[] { btnFrame.objTitle.gameObject	});

		btnFrame.lx = 0.0f;
	    btnFrame.ly = 0.0f;

	    newObj.headerObj = btnFrame;

		newObj.setColor(lvlColor);
		
		if( ! lvlIsLocked )
		{
			// World Avatar
			MGBaseObject g_worldAvatar = null;
			// An icon is picked only for the steamCrust and horror ground textures. Any other
			// level gets no icon and no stars, and its button is centred on the item.
			var levelc = OTTTDAssets.instance.getLevelByName(levelInfo.prefabName);
			if (levelc != null)
			{
				var la = levelc.GetComponent<GE_LevelArrangement>();
				if (la != null)
				{
					if (la.groundTexture == GE_GameMap.GROUND_TEXTURE.steamCrust)
					{
						g_worldAvatar = createSpriteNamed("gWorldIconSC");
						MGMeshUtil.setMeshColorOnGameObject( g_worldAvatar.gameObject, lvlColor );
					}
					if (la.groundTexture == GE_GameMap.GROUND_TEXTURE.horror)
					{
						g_worldAvatar = createSpriteNamed("gWorldIconHL");
						MGMeshUtil.setMeshColorOnGameObject( g_worldAvatar.gameObject, lvlColor );
					}
				}
			}
			if (g_worldAvatar != null)
			{
				float starPadding = _paddingSide * 0.75f;
				// Padding is scaled by the device ratio, so icon and star spacing change with the
				// screen.
				starPadding *= MGDeviceData.ratioMultier();
				g_worldAvatar.transform.parent = btnFrame.transform;
				g_worldAvatar.transform.localScale = Vector3.one * 0.5f;
				g_worldAvatar.lx = -btnFrame.w2 + (g_worldAvatar.w2 + starPadding );
				g_worldAvatar.ly = -15.5f;


				string locStarStr = "gRatingStar";
				// Star sprite is chosen from the global endless mode, not from this method's
				// endless argument.
				if (GE_Main.instance.endlessMode)
					locStarStr = "gEndlessStar";


				// Star 1
				MGBaseObject g_star1 = createSpriteNamed(locStarStr);
				g_star1.transform.parent = newObj.transform;
				// Each star is placed after the previous element's right edge plus padding. Stars
				// 1 to 3 show the earned frame for records above 0, 1 and 2, so a record of 2
				// lights two stars.
				g_star1.lx = (g_worldAvatar.lx + g_worldAvatar.w2) + (g_star1.w2 + starPadding);
				g_star1.ly = -10;
				if (lvlRecord > 0)
					g_star1.setCurrentFrame(1);
				
				
				// Star 2
				MGBaseObject g_star2 = createSpriteNamed(locStarStr);
				g_star2.transform.parent = newObj.transform;
				g_star2.lx = (g_star1.lx + g_star1.w2) + (g_star2.w2 + starPadding );
				g_star2.ly = -10;
				if (lvlRecord > 1)
					g_star2.setCurrentFrame(1);
				
				// Star 3
				MGBaseObject g_star3 = createSpriteNamed(locStarStr);
				g_star3.transform.parent = newObj.transform;
				g_star3.lx = (g_star2.lx + g_star2.w2) + (g_star3.w2 + starPadding);
				g_star3.ly = -10;
				if (lvlRecord > 2)
					g_star3.setCurrentFrame(1);
			}



			UIO_LevelSelectBtn button = createTypedLabeledRectangularBtn< UIO_LevelSelectBtn >( btntxt,
			                                                                                    lvlColor,
		                                                                                        OTTTDAssets.gcol_btnTextLabelDarkBlue,
		                                                                                        false,
		                                                                                        1.0f,
		                                                                                        1.0f );
			button.transform.parent = newObj.transform;
			// Right-aligned 10 units inside the item and level with the world icon if there is
			// one.
			button.x = newObj.borderRight - button.w2 - 10.0f;
			button.y = (g_worldAvatar != null) ? g_worldAvatar.y : newObj.y;
			button.lz = -1.0f;
			button.levelInfo = levelInfo;
			// _itemList.Count is this item's index, because the item is added only after this.
			// This writes into the shared GE_LevelInfo object, so selectLevel reads it back from
			// the button.
			button.levelInfo.levelNum = _itemList.Count;


			// Presses on the item body only drive scrolling; selection goes through the button
			// below.
			setObjectInteraction( newObj, MGUIInteraction.interactionPhase.all, listItemInteraction );


			// The button's touch area covers the whole list item, centred on its world position,
			// so tapping anywhere on an unlocked item can select it.
			Rect tArea = new Rect();
			tArea.width = newObj.w;
	        tArea.height = newObj.h;
	        tArea.center = newObj.transform.position;

			// The prefab name and level index come back as stringVal and intVal in selectLevel.
			setObjectInteraction( button, MGUIInteraction.interactionPhase.all, selectLevel, tArea, OTTTDAssets.sfx.sfx_uiPositive, levelInfo.prefabName, levelNum );

        	UI_Transition_Item.TemplateButton( button.gameObject, (lvlColor == OTTTDAssets.gcol_btnOrange), 0.6f );
		}
		else
		{
			setObjectInteraction( newObj, MGUIInteraction.interactionPhase.all, listItemInteraction );
		}

		// Every part of the item moves to the UIMask layer. Parts created after this, such as the
		// lock icon and star, are moved separately below.
		MGTools.recursiveLayerChange(newObj.transform, "UIMask");


	    _itemList.Add( newObj );
		_zStack = zst;


		if( lvlIsLocked )
		{
			// A locked item is tinted blue at 50 percent transparency, and a lock icon is centred
			// on it.
			MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn( newObj.gameObject, OTTTDAssets.gcol_btnBlue * OTTTDAssets.gcol_transparency50 );


			MGBaseObject g_lockIcon = createSpriteNamed("gIconLevelLock");
			g_lockIcon.transform.parent = newObj.transform;
			g_lockIcon.lx = 0;
			g_lockIcon.ly = -10;
			g_lockIcon.lz = -1;
			MGTools.recursiveLayerChange(g_lockIcon.transform, "UIMask");


			if (endless)
			{
				// For a locked endless level, a star plus a ": N" label gives the stars needed.
				// The lock icon moves to the left of the star, and the label goes 5 units right of
				// it.
				MGBaseObject g_star = createSpriteNamed("gRatingStar_f0002");
				g_star.transform.parent = newObj.transform;


				MGSpriteString ratingLabel = createCustomObject<MGSpriteString>("Required Stars Label");
				ratingLabel.transform.parent = g_star.transform;
				ratingLabel.alignment = MGSpriteString.stringAlignment.left;
				ratingLabel.setString(": " + endLevelInfo.starsToUnlock, "font_OTTTD_subHeading", OTTTDAssets.HUD_Blue);


				g_star.lx = 0;
				g_star.ly = -10;
				g_star.lz = -1;


				g_lockIcon.lx = g_star.lBorderLeft - g_lockIcon.w2 - 5.0f;
				ratingLabel.x = g_star.borderRight + 5.0f;
				ratingLabel.y = g_star.y;
				ratingLabel.z = g_star.z;

				
	
				MGTools.recursiveLayerChange(g_star.transform, "UIMask");

				// The endless lock icon is tinted at 75 percent transparency, the campaign one at
				// 50.
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn( g_lockIcon.gameObject, OTTTDAssets.gcol_btnBlue * OTTTDAssets.gcol_transparency75 );
			}
			else
			{
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn( g_lockIcon.gameObject, OTTTDAssets.gcol_btnBlue * OTTTDAssets.gcol_transparency50 );
			}

		}

	    return( newObj );
	}

	public override void goBackHandler()
	{
        // With a popup open, back closes it by handing a made-up "up" interaction to the close
        // handler that matches the popup's type, so a queued popup can open next. Only with no
        // popup does back go to the saveSlot screen.
        if( _unlockpopup != null )
        {
            MGUIInteraction ui = new MGUIInteraction ();
            ui.currentPhase = MGUIInteraction.interactionPhase.up;

            if( _unlockpopup is UIO_UnlockWeaponCell )
                CloseWeaponUnlockPopup( ui );
            else if( _unlockpopup is UIO_UnlockArmourCell )
                CloseArmourUnlockPopup( ui );
            else if( _unlockpopup is UIO_UnlockSkillCell )
                CloseSkillUnlockPopup( ui );
            else if( _unlockpopup is UIO_UnlockReviveCell )
                closeFreeRevivePopup( ui );
            else
                closeUnlockPopup( ui );
        }
        else
        {
            UI_MenuSystem.instance.openUIScreen( "saveSlot" );
        }
	}

	
	
	#region EVENT HANDLERS

	private void ToggleEndlessMode(MGUIInteraction uiInteraction)
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// Acts only when the tapped tab's mode differs from the current one. In campaign mode
			// (false), tapping campaign (intVal 0) gives false != false, nothing happens. Tapping
			// endless (intVal 1) switches mode, recolours both tabs and rebuilds the list.
			if (GE_Main.instance.endlessMode != (uiInteraction.intVal == 1))
			{
				GE_Main.instance.SetEndless(!GE_Main.instance.endlessMode);
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn( _tabCampaign.gameObject, (GE_Main.instance.endlessMode) ? (OTTTDAssets.gcol_btnBlue):(OTTTDAssets.gcol_btnOrange) );
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn( _tabEndless.gameObject, (GE_Main.instance.endlessMode) ? (OTTTDAssets.gcol_btnOrange):(OTTTDAssets.gcol_btnBlue) );
				BuildLevelList(GE_Main.instance.endlessMode);
			}
		}
	}


	private void listItemInteraction( MGUIInteraction uiInteraction )
	{
		// A press arms dragging and clears the buffer and speed, so a new touch stops any coasting
		// scroll.
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
			_dragPending = true;
			_dragBuffer = 0.0f;
			_dragSpeed = 0.0f;
		}

		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			_dragPending = false;
			if( ! _listWasDragged )
			{
			}
		}

		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.upOutside )
		{
			_dragPending = false;
		}

		// Runs for every phase, so a drag flag set by handleMoved is cleared by the next call.
		_listWasDragged = false;
	}
	
	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		// Sloppy custom code for mousewheel
		if (_itemList.Count > 0)
		{
			// The wheel scrolls the list only when the pointer is on the right half of the screen,
			// where the level frame is. One notch of 1 gives a speed of −32. It always returns
			// false.
			if (mousePosition.x > (Screen.width / 2))
			{
				_dragSpeed = -wDelta * 32;
			}
		}
		return false;
	}

	public override bool handleMoved( Vector3 tVec, Vector3 tPosition )
	{
		if( _dragPending )
		{
			// Small moves add up: two moves of 6 pass the 10-unit drag limit even though neither
			// does alone.
			_dragBuffer += Mathf.Abs( tVec.y );
			if( _dragBuffer > 10.0f )
			{
				_listWasDragged = true;
			}
			
			// While pressed, the speed is the latest vertical move, so the list follows the
			// finger.
			_dragSpeed = tVec.y;
		}
		
		return base.handleMoved( tVec, tPosition );
	}
	
	
	
	
	private void goTeamManagement( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{	
		}
		
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// The button handlers act only on release.
			UI_MenuSystem.instance.openUIScreen( "manageTeam" );
		}
	}

	private void replayIntro( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{	
		}
		
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// Sets the replay flag before opening the intro screen.
			UI_Screen_StoryIntro.isReplay = true;
			UI_MenuSystem.instance.openUIScreen( "storyIntro" );
		}
	}

	private void openEncyclopedia( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{	
		}
		
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			UI_MenuSystem.instance.openUIScreen( "encyclopedia" );
		}
	}

	private void selectLevel( MGUIInteraction uiInteraction )
	{
		// Passes the event on first so drag state is kept even when the press started on the
		// button.
		listItemInteraction(uiInteraction);

		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// A release after 20 or more units of movement counts as a scroll, not a selection.
			if (_dragBuffer < 20.0f  )
			{

				// stringVal and intVal are the prefab name and list index given in
				// createLevelSelectButton. The index is stored so the list scrolls back to this
				// level next time.
				GE_Main.instance.selectedLevel = uiInteraction.stringVal;
				lastLevelSelected = uiInteraction.intVal;

				UIO_LevelSelectBtn lvlBtn = uiInteraction.parentObj as UIO_LevelSelectBtn;

				if( lvlBtn != null )
				{
					// The map and level number come from the level info on the button itself.
					GE_Main.instance.setCurrentMap( lvlBtn.levelInfo.prefabName );
					GE_Main.instance.setLevelNum( lvlBtn.levelInfo.levelNum );
					UI_MenuSystem.instance.openUIScreen( "missionView" );
				}
				else
				{
					Debug.LogError( "couldn't cast obj as UIO_LevelSelectBtn" );
				}
			}
		}
	}
	
	#endregion EVENT HANDLERS
	
	
	
	
	public override void Update()
	{		
		base.Update();
	    
		// Update scroll speed
		if ( _topListItem != null )
		{
			// The top item's anchor moves by the current speed and is then clamped to the scroll
			// range, so coasting stops at either end.
			_topListItem.anchorY += _dragSpeed;
			if ( _topListItem.anchorY < _itemListScrollMinY )
				_topListItem.anchorY = _itemListScrollMinY;
			if ( _topListItem.anchorY > _itemListScrollMaxY )
				_topListItem.anchorY = _itemListScrollMaxY;
		}

		if( _dragPending )
		{
			// Speed decays by 25 percent a frame while pressed and 10 percent once released, so a
			// flick coasts: 10 becomes 9, then 8.1.
			_dragSpeed *= 0.75f;
		}
		else
		{
			_dragSpeed *= 0.9f;
		}



		// Update list items
		if( _screenOpen && _itemList != null && _topListItem != null )
		{
			// Only the top item follows the scroll; each later item goes one item height plus
			// spacing below the one before it.
			_topListItem.ly = _topListItem.anchorY;
			for( int i = 0; i < _itemList.Count; i++ )
			{
				if( i > 0 )
				{
                    _itemList[ i ].ly = _itemList[ i - 1 ].ly - _itemList[ i - 1 ].h - _itemVSpacing;
				}
			}
		}

        // Weapon notices come first. Skill notices are shown only when the weapon queue is empty,
        // and never while a popup is open.
        if (_weaponUnlockRegister != null && _weaponUnlockRegister.Count > 0)
        {
            if (_unlockpopup == null)
            {
                CreateWeaponUnlockPopup(_weaponUnlockRegister[0]);
                _weaponUnlockRegister.RemoveAt(0);
            }
        }
        else if (_skillUnlockRegister != null && _skillUnlockRegister.Count > 0)
        {
            if (_unlockpopup == null)
            {
                CreateSkillUnlockPopup(_skillUnlockRegister[0]);
                _skillUnlockRegister.RemoveAt(0);
            }
        }
	}


	private void CheckStarsAchievements()
	{
		// Sums raw level records, with no clamp here, into _totalStars. Every level with 3 or more
		// calls the first-3-star achievement.
		int stars = 0;
		int current = -1;

		for (int i = 0; i < GE_GameData.getCampaignLevels().Count; i++)
		{
			current = GE_GameData.getCampaignLevelRecord( GE_GameData.getCampaignLevels()[i].prefabName );
			stars += current;

			if (current >= 3)
			{
				AchievementManager.AchievementFirst3StarRating();
			}
		}

		_totalStars = stars;

		AchievementManager.AchievementCheckStarRatings(stars);
	}

    private void CheckWeaponUnlocks()
    {
        // Init weapon lists
        if (_weaponUnlockRegister == null)
        {
            // The queue is cleared each time, so a screen rebuild does not add the same weapons
            // twice.
            _weaponUnlockRegister = new List<string>();
        }
        _weaponUnlockRegister.Clear();
		
		List<string> wpnList = null;

		// Loop through current weapons for each class
		for (int h = 0; h < 6; h++)
        {
			// Checks hero classes 0 to 5, skipping any class with no hero or a dead hero.
			GE_HeroDataFile hd = GE_GameData.getHerobyClass((GE_HeroDataFile.ENUM_HeroClass)h);
            if (hd == null || hd.IsDead)
            {
                continue;
            }
			wpnList = GE_GameData.GetWeaponList((GE_HeroDataFile.ENUM_HeroClass)h);



			// loop backwards on weapons so new weapons take precedence over old ones

            for (int w = wpnList.Count - 1; w > 0; w--)
            {
				// Walks the weapon list from the end down to index 1. It stops at the first weapon
				// already notified, skips weapons the player cannot afford in coins or gems, and
				// queues the first affordable one. At most one weapon per class is queued.
				if (wpnList[w] == null)
					continue;

                // The prefab is created only to read its name and cost, and is destructed on every
                // path below.
                _weapon = createTypedObjectFromPrefab< GE_BaseWeapon >( OTTTDAssets.instance.getHeroWeaponByName(wpnList[w]) );
                
                // IMPORTANT there is no weapon name check, so you can only own one weapon in the game at a time! It's a delux edition.

                // Has player seen notification for this weapon?
                if (GE_GameData.getWeaponNotified(_weapon.weaponName))
                {
                    _weapon.destruct();
                    break; // there's no saved notification for any older weapons
                }


                // Is player able to unlock this weapon?
                if (_weapon.calculateCoinCost() > GE_GameData.getNumHeroCoins() || _weapon.calculateGemCost() > GE_GameData.getNumGems())
                {
                    _weapon.destruct();
                    continue;
                }


                // If we have reached this point, this weapon is unlockable
                _weaponUnlockRegister.Add(wpnList[w]);
                _weapon.destruct();
				break; // Limit it to one per class, the highest one!
            }
        }

        if (_weaponUnlockRegister != null && _weaponUnlockRegister.Count > 0)
        {
            // The first queued weapon is shown right away; the rest wait for the close handler or
            // Update.
            CreateWeaponUnlockPopup(_weaponUnlockRegister[0]);
            _weaponUnlockRegister.RemoveAt(0);
        }
    }

	private void CheckArmourUnlocks()
	{
		// Init armour lists
		if ( _armourUnlockRegister == null )
		{
			_armourUnlockRegister = new List< string >();
		}
		_armourUnlockRegister.Clear();
		
		List< string > armList = null;
		
		// Loop through current armour for each class
		for ( int h = 0; h <= 6; h++ )
		{
			// Same checks as the weapon scan, but for classes 0 to 6 and from index 1 upward.
			// Notified or unaffordable armour is skipped, and every affordable armour is queued,
			// not just one per class.
			GE_HeroDataFile hd = GE_GameData.getHerobyClass( (GE_HeroDataFile.ENUM_HeroClass)h );
			if ( hd == null || hd.IsDead )
			{
				continue;
			}
			
			armList = GE_GameData.GetArmourList( (GE_HeroDataFile.ENUM_HeroClass)h );
			
			// start at 1 since we don't need to look at the tier 0 armour, we should always have that already.
			
			for ( int w = 1; w < armList.Count; w++ )
			{
				if ( armList[ w ] == null )
					continue;
				
				_armour = createTypedObjectFromPrefab< GE_BaseArmour >( OTTTDAssets.instance.getHeroArmourByName( armList[ w ] ) );
				
				// IMPORTANT there is no armour name check, so you can only own one armour in the game per class!
				
				// Has player seen notification for this armour?
				if ( GE_GameData.getArmourNotified( _armour.armourName ) )
				{
					_armour.destruct();
					continue; // is there a saved notification for any older armours? If so, we'll still need to loop
				}
				
				
				// Is player able to unlock this armour?
				if ( _armour.calculateCoinCost() > GE_GameData.getNumHeroCoins() || _armour.calculateGemCost() > GE_GameData.getNumGems() )
				{
					_armour.destruct();
					continue;
				}
				
				
				// If we have reached this point, this armour is unlockable
				_armourUnlockRegister.Add( armList[ w ] );
				_armour.destruct();
			}
		}
		
		if ( _armourUnlockRegister != null && _armourUnlockRegister.Count > 0 )
		{
			// Shows the first queued armour right away.
			CreateArmourUnlockPopup( _armourUnlockRegister[ 0 ] );
			_armourUnlockRegister.RemoveAt( 0 );
		}
	}

    private void CheckSkillUnlocks()
    {
        // Init skill lists
        if (_skillUnlockRegister == null)
        {
            // Queues each class 0 to 5 that has a living hero, spare skill points and no skill
            // notice yet.
            _skillUnlockRegister = new List<int>();
        }
        _skillUnlockRegister.Clear();
		
        // Loop through each class
        for (int h = 0; h < 6; h++)
        {
            // NOTE We're now using skill points to trigger this popup, NOT skill unlock pairs.
            // Skill unlocks are given out at levels 5, 10, and 15, however skill points are given after instances when you are given new levels!

            // Have we seen the unlock notifications for this class yet?
            if (GE_GameData.getSkillNotified(h))
                continue;

            GE_HeroDataFile hd = GE_GameData.getHerobyClass((GE_HeroDataFile.ENUM_HeroClass)h);
            if (hd == null || hd.IsDead)
            {
                continue;
            }

            if (hd.getNumUnspentSkillPoints() > 0)
            {
                _skillUnlockRegister.Add((int)hd.heroClass);
            }
        }

        // A weapon popup may already be open from CheckWeaponUnlocks, so the first skill notice is
        // shown only if none is; otherwise Update shows it later.
        if (_unlockpopup == null && _skillUnlockRegister != null && _skillUnlockRegister.Count > 0)
        {
            CreateSkillUnlockPopup(_skillUnlockRegister[0]);
            _skillUnlockRegister.RemoveAt(0);
        }
    }

	private bool CreateWeaponUnlockPopup( string s )
	{
		// Maps the weapon class to its hero class. For any other weapon class, the prefab is
		// destructed and false is returned, which the close handler uses to drop that entry.
		GE_HeroDataFile.ENUM_HeroClass heroClass = GE_HeroDataFile.ENUM_HeroClass.UNUSED;
		
		_weapon = createTypedObjectFromPrefab< GE_BaseWeapon >( OTTTDAssets.instance.getHeroWeaponByName( s ) );
		
		switch (_weapon.weaponClass)
		{
		case ENUM_weaponClass.machineGun:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.engineer;
			break;
		case ENUM_weaponClass.heavy:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.assault;
			break;
		case ENUM_weaponClass.sniper:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.recon;
			break;
		case ENUM_weaponClass.rocketLauncher:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.rocketeer;
			break;
		case ENUM_weaponClass.mortar:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.bombardier;
			break;
		case ENUM_weaponClass.pistol:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.saboteur;
			break;
		default:
			_weapon.destruct();
			return false;
		}
		
		// Hero data is fetched again only when the class changes.
		if (_heroData == null || _heroData.heroClass != heroClass)
		{
			_heroData = GE_GameData.getHerobyClass(heroClass);
		}

		// Marked notified before the popup opens, so the next scan stops at this weapon.
		GE_GameData.setWeaponNotified(_weapon.weaponName, true);

		_unlockpopup = createWeaponUnlockPopup( _heroData, _weapon, true, GoToWeaponUnlock, CloseWeaponUnlockPopup );
		return true;
	}
	
	private bool CreateArmourUnlockPopup( string s )
	{
		GE_HeroDataFile.ENUM_HeroClass heroClass = GE_HeroDataFile.ENUM_HeroClass.UNUSED;
		
		// Same flow as the weapon popup, but with seven armour classes, including scientist.
		_armour = createTypedObjectFromPrefab< GE_BaseArmour >( OTTTDAssets.instance.getHeroArmourByName( s ) );
		
		switch( _armour.armourClass )
		{
		case ENUM_armourClass.engineer:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.engineer;
			break;
		case ENUM_armourClass.assault:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.assault;
			break;
		case ENUM_armourClass.recon:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.recon;
			break;
		case ENUM_armourClass.rocketeer:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.rocketeer;
			break;
		case ENUM_armourClass.bombardier:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.bombardier;
			break;
		case ENUM_armourClass.saboteur:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.saboteur;
			break;
		case ENUM_armourClass.scientist:
			heroClass = GE_HeroDataFile.ENUM_HeroClass.scientist;
			break;
		default:
			_armour.destruct();
			return false;
		}
		
		if (_heroData == null || _heroData.heroClass != heroClass)
		{
			_heroData = GE_GameData.getHerobyClass(heroClass);
		}
		
		GE_GameData.setArmourNotified(_armour.armourName, true);
		
		_unlockpopup = createArmourUnlockPopup( _heroData, _armour, true, GoToArmourUnlock, CloseArmourUnlockPopup );
		return true;
	}

    private bool CreateSkillUnlockPopup(int inHeroClass)
    {
        // Marks the class notified so CheckSkillUnlocks skips it next time. This method always
        // returns true.
        _heroData = GE_GameData.getHerobyClass((GE_HeroDataFile.ENUM_HeroClass)inHeroClass);
        GE_GameData.setSkillNotified(inHeroClass, true);

        _unlockpopup = createSkillUnlockPopup(_heroData, true, GoToSkillUnlock, CloseSkillUnlockPopup);
        return true;
    }
	
	private void GoToWeaponUnlock( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
            if (_weapon != null)
                _weapon.destruct();

			// The weapon name and class from the popup go to ManageTeam through its static fields,
			// then that screen opens in weapon notification mode.
			UI_Screen_ManageTeam._notificationWeapon = uiInteraction.stringVal;
			UI_Screen_ManageTeam._notificationClass = (GE_HeroDataFile.ENUM_HeroClass)uiInteraction.intVal;
            
			UI_MenuSystem.instance.openUIScreen( "manageTeam", "weaponNotification" );
		}
	}
	
	private void GoToArmourUnlock( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			if (_armour != null)
				_armour.destruct();
			
			UI_Screen_ManageTeam._notificationArmour = uiInteraction.stringVal;
			UI_Screen_ManageTeam._notificationClass = (GE_HeroDataFile.ENUM_HeroClass)uiInteraction.intVal;
			
			UI_MenuSystem.instance.openUIScreen( "manageTeam", "armourNotification" );
		}
	}
	
	private void CloseWeaponUnlockPopup( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// Shows the next queued weapon. If it cannot be made, the entry is removed and the
			// handler calls itself, so bad entries are skipped until one opens or the queue is
			// empty, and then the popup closes. Skill entries stay for Update.
			if (_weapon != null)
				_weapon.destruct();
			
			if( _weaponUnlockRegister != null && _weaponUnlockRegister.Count > 0 )
			{
				if( ! CreateWeaponUnlockPopup( _weaponUnlockRegister[ 0 ] ) )
				{
					_weaponUnlockRegister.RemoveAt( 0 );
					CloseWeaponUnlockPopup(uiInteraction);
					return;
				}
				_weaponUnlockRegister.RemoveAt( 0 );
			}
			else
			{
				closeUnlockPopup( uiInteraction );
			}
		}
	}
	
	private void CloseArmourUnlockPopup( MGUIInteraction uiInteraction )
	{
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// Same queue handling as the weapon close handler, for armour.
			if (_armour != null)
				_armour.destruct();
			
			if( _armourUnlockRegister != null && _armourUnlockRegister.Count > 0 )
			{
				if( ! CreateArmourUnlockPopup( _armourUnlockRegister[ 0 ] ) )
				{
					_armourUnlockRegister.RemoveAt( 0 );
					CloseArmourUnlockPopup(uiInteraction);
					return;
				}
			
				_armourUnlockRegister.RemoveAt( 0 );
			}
			else
			{
				closeUnlockPopup( uiInteraction );
			}
		}
	}

    private void GoToSkillUnlock(MGUIInteraction uiInteraction)
    {
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
        {
            // Only the class is passed on; ManageTeam opens in skill notification mode.
            UI_Screen_ManageTeam._notificationClass = (GE_HeroDataFile.ENUM_HeroClass)uiInteraction.intVal;

            UI_MenuSystem.instance.openUIScreen("manageTeam", "skillNotification");
        }
    }

    private void CloseSkillUnlockPopup(MGUIInteraction uiInteraction)
    {
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
        {
            // Shows the next class with spare points, or closes the popup when none are left.
            if (_skillUnlockRegister != null && _skillUnlockRegister.Count > 0)
            {
                if (!CreateSkillUnlockPopup(_skillUnlockRegister[0]))
                {
                    _skillUnlockRegister.RemoveAt(0);
                    CloseSkillUnlockPopup(uiInteraction);
                    return;
                }
                _skillUnlockRegister.RemoveAt(0);
            }
            else
            {
                closeUnlockPopup(uiInteraction);
            }
        }
    }


    public void RandomBulletinMessage()
    {
        Debug.Log("Bulletin body changed");

        // Each call moves to the next debug bulletin copy.
        bulletinIncrement++;
        this._bulletinBody.setString(GE_GameData.getDebugBulletinCopy(bulletinIncrement), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
    }

    public void RandomBulletinNews()
    {
        Debug.Log("Bulletin extra changed (random News)");

        // New seeds first, so the extra text differs. The divider is then placed again because the
        // text's height, and so its top edge, has changed.
        GE_GameData.GenerateNewBulletinSeeds();
        this._bulletinPropaganda.setString(GE_GameData.GetRandomBulletinExtra(), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
        this._bulletinDivider.y = _bulletinPropaganda.borderTop + 10.0f;
    }

    public void RandomBulletinPropaganda()
    {
        Debug.Log("Bulletin extra changed (random Propaganda)");

        // Same as RandomBulletinNews, but with propaganda text.
        GE_GameData.GenerateNewBulletinSeeds();
        this._bulletinPropaganda.setString(GE_GameData.GetRandomBulletinPropaganda(), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
        this._bulletinDivider.y = _bulletinPropaganda.borderTop + 10.0f;
    }

    public void RandomDeadHeroBuletin()
    {
        Debug.Log("Bulletin extra changed (random dead hero message)");

        // Does not make new seeds, but still places the divider 10 units above the new text.
        this._bulletinPropaganda.setString(GE_GameData.GetRandomHeroDiedMessage(), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
        this._bulletinDivider.y = _bulletinPropaganda.borderTop + 10.0f;
    }
}
