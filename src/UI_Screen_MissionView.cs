/*
 * Builds the pre-mission briefing screen. createScreenArrangement first checks whether the current
 * level unlocks a hero class the player doesn't have yet; if so, it hands that class to the
 * new-team-member screen and builds nothing. Otherwise it lays out a left squad panel and a
 * mirrored mission-details panel. The squad panel holds one cell per active squad slot, built by
 * createHeroSquadCell, and the details panel shows the rating, endless stats and a start button.
 * The edit and swap buttons store the chosen slot in the static pendingHeroSwapSlot before they
 * open the team management screen, which lets that screen read the slot.
 */
using System;
using UnityEngine;


public class UI_Screen_MissionView : UI_Screen_BaseOTTTDMenuScreen
{
	/// <summary>
	/// Set in init so other screens can reach the live briefing screen through the static instance
	/// property.
	/// </summary>
	private static UI_Screen_MissionView	_instance;

	//// Sliced Frame
	UIO_SlicedPanel			_missionSquadFrame;

	// Random Event Icons
	MGBaseObject			worldIcon;
	/// <summary>
	/// Squad slot (1 to 3) that an EDIT or SWAP press came from, kept static so the manageTeam
	/// screen can read it after this screen hands over. -1 means no pending slot.
	/// </summary>
	public static int pendingHeroSwapSlot = -1;
	public static int pendingHero = -1;

	public UI_Screen_MissionView()
	{
	}

	public override void init( MGCoreSystem inParentSystem )
	{
		// base.init runs before _instance is set, so the singleton is only published once the base
		// screen setup has finished.
		base.init( inParentSystem );

		_instance	= this;
	}

	public static UI_Screen_MissionView instance
	{
		get
		{
			return _instance;
		}
	}

	protected override void createScreenArrangement()
	{
		//// Check for first recruit or new recruits.
		if(GE_Main.instance.getLevelNum() >= 0 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.engineer) == null) 
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.engineer);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}
		else if (GE_Main.instance.getLevelNum() >= 2 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.assault) == null) 
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.assault);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}
		else if(GE_Main.instance.getLevelNum() >= 4 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.recon) == null) 
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.recon);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}
		else if (GE_Main.instance.getLevelNum() >= 6 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.rocketeer) == null)
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.rocketeer);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}
		else if(GE_Main.instance.getLevelNum() >= 8 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.saboteur) == null) 
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.saboteur);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}
		else if (GE_Main.instance.getLevelNum() >= 10 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.bombardier) == null) 
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.bombardier);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}

		else if (GE_Main.instance.getLevelNum() >= 12 && GE_GameData.getHerobyClass(GE_HeroDataFile.ENUM_HeroClass.scientist) == null)
		{
			UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.scientist);
			UI_MenuSystem.instance.openUIScreen("newTeamMember","");  
			return;
		}
		//// Create Elements
		GE_LevelInfo	levelInfo = (GE_Main.instance.endlessMode) ? GE_GameData.getEndlessLevels()[GE_Main.instance.getLevelNum()] : GE_GameData.getCampaignLevels()[GE_Main.instance.getLevelNum()];

		ResetZStack( -1.0f );

		createBaseElementsWithScreenTitle( levelInfo.levelDisplayName.ToUpper(), true, false );
		CheckHeroFreeRevive();

		// Hero Squad Box
		_missionSquadFrame = createCustomObject<UIO_SlicedPanel>( "heroFrame" );
		_missionSquadFrame.initObject( "gFrameWithTitle", "CURRENT SQUAD", GetPanelHalfWidth(), GetFullPanelHeight(), OTTTDAssets.gcol_btnBlue, 0.0f, 0.0f, string.Empty );
		// This anchors the squad frame to the left border by its half-width. The mission frame
		// below copies its size and negates lx, so the two panels mirror each other around the
		// centre.
		_missionSquadFrame.lx	= leftBorder + _missionSquadFrame.w2 + _paddingSide;
		_missionSquadFrame.ly	= bottomBorder + _missionSquadFrame.h2 + _paddingVertical;

		//// Heroes
		UIO_HeroGridCell[] herocells = new UIO_HeroGridCell[3];
		// Slots are numbered 1 to 3 to match getActiveHeroSlot1..3, so cell i lands at array index
		// i-1.
		for(int i = 1; i < 4; i++)
		{
			herocells[i-1] = createHeroSquadCell( i );
		}

		// Right Panel
		UIO_SlicedPanel			_missionFrame = createCustomObject<UIO_SlicedPanel>( "loadoutFrame" );
		_missionFrame.initObject( "gFrameWithTitle", "MISSION DETAILS", _missionSquadFrame.w, _missionSquadFrame.h, OTTTDAssets.gcol_uiTeal, 0.0f, 0.0f, string.Empty );
		_missionFrame.lx = -_missionSquadFrame.lx;
		_missionFrame.ly = _missionSquadFrame.ly;


		//// DETAILS

		//// Get Record && Rating
		int		levelRecord		= 0;
		// The record and the endless stats are looked up by selectedLevel, not by the level number
		// used for levelInfo.
		if(GE_Main.instance.endlessMode)
		{
			levelRecord = GE_GameData.getEndlessLevelRecord( GE_Main.instance.selectedLevel );
		}
		else
		{
			levelRecord = GE_GameData.getCampaignLevelRecord( GE_Main.instance.selectedLevel );
		}

		//// Rating
		UIO_RatingFrame	_ratingFrame = createCustomObject<UIO_RatingFrame>( "ratingFrame" );
		_ratingFrame.InitRatingFrame( _missionFrame.w - _innerPaddingSide * 2.0f, levelRecord, OTTTDAssets.gcol_uiTeal, false, null );
		_ratingFrame.transform.parent = _missionFrame.transform;
		_ratingFrame.lx = 0.0f;
		// The rating frame is parented to the mission frame and placed just under that frame's
		// title bar, with one inner padding gap.
		_ratingFrame.y = _missionFrame.borderTop - _missionFrame.titleBarHeight - _ratingFrame.h2 - _innerPaddingVertical;
	

		MGSpriteString	_bestWaveString = null;
		if(GE_Main.instance.endlessMode)
		{
			// In endless mode levelInfo is cast with 'as', so SetRatingWaveRequirements receives
			// the endless-specific data. The two stat lines stack downward, each 0.75 of its own
			// string height below the previous element's bottom edge.
			GE_EndlessLevelInfo	endlessLevel = levelInfo as GE_EndlessLevelInfo;
			_ratingFrame.SetRatingWaveRequirements( endlessLevel, levelRecord );

			MGSpriteString	_highScoreString = createCustomObject<MGSpriteString>( "highscore" );
			_highScoreString.transform.parent = _missionFrame.transform;
			_highScoreString.lineWidth = _missionFrame.w - 20.0f;
			_highScoreString.alignment = MGSpriteString.stringAlignment.center;
			// "#,##0" adds thousands separators, so a highscore of 12345 shows as "12,345".
			_highScoreString.setString( "HIGHSCORE: " + GE_GameData.getEndlessLevelHighscore(GE_Main.instance.selectedLevel).ToString("#,##0"), "font_OTTTD_heading", OTTTDAssets.gcol_uiTeal,true );
			_highScoreString.lx = 0.0f;
			_highScoreString.y = _ratingFrame.borderBottom - _highScoreString.stringHeight * 0.75f;

			_bestWaveString = createCustomObject<MGSpriteString>( "bestwave" );
			_bestWaveString.transform.parent = _missionFrame.transform;
			_bestWaveString.lineWidth = _missionFrame.w - 20.0f;
			_bestWaveString.alignment = MGSpriteString.stringAlignment.center;
			_bestWaveString.setString( "HIGHEST WAVE: " + GE_GameData.getEndlessLevelBestWave( GE_Main.instance.selectedLevel ), "font_OTTTD_subHeading", OTTTDAssets.gcol_uiTeal, true );
			_bestWaveString.lx = 0.0f;
			_bestWaveString.y = _highScoreString.borderBottom - _bestWaveString.stringHeight * 0.75f;
		}

		//// Level Description
		MGSpriteString	skillDescription = createCustomObject<MGSpriteString>( "skillDescription" );
		skillDescription.transform.parent = _missionFrame.transform;
		skillDescription.lineWidth = _missionFrame.w - 20.0f;
		skillDescription.setString( levelInfo.levelDescription, "font_OTTTD_body", OTTTDAssets.gcol_uiTeal, true );
		skillDescription.lx = -_missionFrame.w2 + 10.0f;
		// _bestWaveString is only created in endless mode, and this expression only reads it under
		// the same endlessMode condition.
		skillDescription.y = (GE_Main.instance.endlessMode) ? _bestWaveString.borderBottom - skillDescription.stringHeight : _ratingFrame.borderBottom - skillDescription.stringHeight;

		//// START BTN
		MGBaseObject	beginBtn = createFittedLabeledRectangularBtn( (GE_Main.instance.endlessMode) ? "BEGIN ENDLESS" : "BEGIN", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _missionFrame, false, 10.0f, 1.5f, "font_OTTTD_heading", string.Empty );
		beginBtn.lx	= 0.0f;		
		// The button sits at the bottom of the mission frame, 5 units above its lower edge. Its
		// handler, rollout, starts the game on release.
		beginBtn.ly	= -_missionFrame.h2 + beginBtn.h2 + 5.0f;		
		setObjectInteraction( beginBtn, MGUIInteraction.interactionPhase.all, rollout, OTTTDAssets.sfx.sfx_uiPositive, 1.1f, string.Empty, -1 );

		MGSpriteString	_bulletinPrpopaganda = createCustomObject<MGSpriteString>( "numStars" );
		_bulletinPrpopaganda.transform.parent = _missionFrame.transform;
		_bulletinPrpopaganda.lineWidth = skillDescription.lineWidth;
		_bulletinPrpopaganda.alignment = MGSpriteString.stringAlignment.left;
		_bulletinPrpopaganda.vertAlignment = MGSpriteString.stringVerticalAlignment.top;
		_bulletinPrpopaganda.setString( GE_GameData.GetRandomBulletinPropaganda(), "font_OTTTD_body", OTTTDAssets.gcol_uiTeal, true );
		_bulletinPrpopaganda.lx = skillDescription.lx;		
		// The random bulletin line is left-aligned with the description and hangs two string
		// heights below it.
		_bulletinPrpopaganda.y = skillDescription.borderBottom - _bulletinPrpopaganda.stringHeight * 2.0f;

		Transform	mapTransform = OTTTDAssets.instance.getLevelByName(levelInfo.prefabName);
		if(mapTransform != null)
		{
			GE_LevelArrangement	levelArrangement = mapTransform.GetComponent<GE_LevelArrangement>();
			if(levelArrangement != null)
			{
				// A world icon sprite is chosen only for the steamCrust and horror ground
				// textures. The icon is then centred in the mission frame, pushed to z -25, scaled
				// 4.5x and tinted a translucent blue.
				if(levelArrangement.groundTexture == GE_GameMap.GROUND_TEXTURE.steamCrust)
				{
					worldIcon = createSpriteNamed("gWorldIconSC");
				}
				if(levelArrangement.groundTexture == GE_GameMap.GROUND_TEXTURE.horror)
				{
					worldIcon = createSpriteNamed("gWorldIconHL");
				}
				worldIcon.transform.parent	= _missionFrame.transform;
				worldIcon.lx = 0.0f;
				worldIcon.ly = 0.0f;
				worldIcon.z = -25.0f;
				worldIcon.transform.localScale = Vector3.one * 4.5f;

				MGMeshUtil.setMeshColorOnGameObject(worldIcon.gameObject, OTTTDAssets.gcol_btnBlue * OTTTDAssets.gcol_transparency25, false);
			}
		}

		// Clear drops items from an earlier build. The panels, hero cells and start button are
		// then registered in order, and setting _triggerTransitions starts them.
		UI_Transition_Item.Clear();
		UI_Transition_Item.SetGroupFadeMove(0.3f, 0.2f, new Vector2(0, 32.0f) , 0.8f, 0.2f );
		UI_Transition_Item.TemplatePanel( new GameObject[]{_missionSquadFrame.gameObject, _missionFrame.gameObject} );
		UI_Transition_Item.TemplatePanel( new GameObject[]{herocells[0].gameObject, herocells[1].gameObject, herocells[2].gameObject} );
		UI_Transition_Item.TemplateButton(beginBtn.gameObject, true, 0.6f );
		
		
		UI_Transition_Item._triggerTransitions	= true;
	}




	/// <summary>
	/// Builds the grid cell for squad slot inSlot (1 to 3). The slot is resolved to a hero-team
	/// key, and the hero, if one exists, is spawned as a UI-only unit. Any other inSlot value
	/// leaves the key at -1.
	/// </summary>
	private UIO_HeroGridCell createHeroSquadCell( int inSlot )
	{
		//// Create Hero
		GE_HeroDataFile		heroData = null;

		int heroActiveHeroSlot = -1;

		if(inSlot == 1) heroActiveHeroSlot = GE_GameData.getActiveHeroSlot1();
		if(inSlot == 2) heroActiveHeroSlot = GE_GameData.getActiveHeroSlot2();
		if(inSlot == 3) heroActiveHeroSlot = GE_GameData.getActiveHeroSlot3();

		// An empty or unknown slot leaves heroData null, and the cell is then drawn locked.
		if ( GE_GameData.getHeroTeam().ContainsKey( heroActiveHeroSlot ) )
		{
			heroData = GE_GameData.getHeroTeam()[ heroActiveHeroSlot ];
		}

		GE_BaseHero	hero	= null;

		if ( heroData != null )
		{
			Transform	heroPrefab	= OTTTDAssets.instance.getHeroTransformByName( heroData.heroClass.ToString() );

			// The hero is spawned from the prefab named after its class. Health, equipment and
			// skills are loaded from the data file, and the hero is parked at y -1000, out of the
			// scene view, while the cell presents it.
			hero = createTypedObjectFromPrefab<GE_BaseHero>(heroPrefab);
			hero.isInUI = true;
			hero.datafile		= heroData;
			hero.setUnitHealth( heroData.getHeroHealth() );
			hero.initEquipment();
			hero.initSkills();
			hero.transform.position	= Vector3.up * -1000.0f;
			MGTools.recursiveLayerChange( hero.transform, string.Empty );
		}

		UIO_HeroGridCell heroCell	= createCustomObject<UIO_HeroGridCell>( "heroGridCell" );
		heroCell.transform.parent	= _missionSquadFrame.transform;
		heroCell.initGridCell( hero, _missionSquadFrame.w - _paddingSide * 0.75f, UIO_HeroGridCell.ENUM_GridCellType.grid3x3, reviveHero );
		heroCell.lx	= 0.0f;
		// Cells stack down from the top of the squad frame, each one step lower by its own height
		// plus half the inner padding, plus a fixed 57-unit offset. Slot 1 has no step offset, and
		// slot 3 sits 2*(h + pad/2) lower.
		heroCell.ly = _missionSquadFrame.h2 - heroCell.h2 - (heroCell.h + _innerPaddingVertical*0.5f) * (inSlot-1) - _innerPaddingVertical - 57;

		heroCell.heroData = heroData;
		if(heroData != null)
		{
			// Dead heroes get no EDIT button. The EDIT hit rect covers the right half of the cell,
			// centred at x + w/4, and its intVal carries the slot number.
			if(!heroData.IsDead)
			{
				MGBaseObject	editBtn = createFittedLabeledRectangularBtn( "EDIT", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, heroCell, true, _innerPaddingSide, 0.75f, string.Empty, string.Empty );
				editBtn.lx	= heroCell.w2 - editBtn.w2 - 5.0f;
				editBtn.y	= heroCell.borderBottom + editBtn.h2 + 5.0f;
				Rect r = new Rect();
				r.width = heroCell.w2;
				r.height = heroCell.h;
				r.center = new Vector2(heroCell.x + heroCell.w*0.25f, heroCell.y);
				setObjectInteraction( editBtn, MGUIInteraction.interactionPhase.all, editHero, r, OTTTDAssets.sfx.sfx_uiPositive, string.Empty, inSlot );

				UI_Transition_Item.TemplateButton(editBtn.gameObject, true, 0.6f );
				editBtn.GetComponent<UI_Transition_Item>().SetFadeMove(0.2f,new Vector2(64,0),0.9f,0.5f);
			}
			// SWAP is only offered when the team has more heroes than the three squad slots. Its
			// hit rect covers the left half of the cell.
			if(GE_GameData.getHeroTeam().Count > 3)
			{
				MGBaseObject	SwapBtn = createFittedLabeledRectangularBtn( "SWAP", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, heroCell, true, _innerPaddingSide, 0.75f, string.Empty, string.Empty );
				SwapBtn.lx	= -heroCell.w2 + SwapBtn.w2 + 5.0f;
				SwapBtn.y	= heroCell.borderBottom + SwapBtn.h2 + 5.0f;
				Rect r = new Rect();
				r.width = heroCell.w2;
				r.height = heroCell.h;
				r.center = new Vector2(heroCell.x - heroCell.w*0.25f, heroCell.y);
				setObjectInteraction( SwapBtn, MGUIInteraction.interactionPhase.all, openHeroSelector, r, OTTTDAssets.sfx.sfx_uiPositive, string.Empty, inSlot );

				UI_Transition_Item.TemplateButton(SwapBtn.gameObject, false, 0.6f );
				SwapBtn.GetComponent<UI_Transition_Item>().SetFadeMove(0.2f,new Vector2(64,0),0.9f,0.5f);
			}
		}else
		{
			MGBaseObject lockIcon = createSpriteNamed("gIconLevelLock");
			lockIcon.transform.parent = heroCell.transform;
			lockIcon.lx	= 0.0f;
			lockIcon.ly	= 0.0f;
			// Empty slots get a lock icon, and the whole cell is tinted blue at one-third
			// transparency.
			MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(heroCell.gameObject, OTTTDAssets.gcol_btnBlue * OTTTDAssets.gcol_transparencyThird, false );
		}
		return heroCell;
	}

	private void editHero(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
			
		}
		else if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			// intVal is the slot number given to setObjectInteraction in createHeroSquadCell. The
			// screen argument tells manageTeam which briefing action opened it.
			pendingHeroSwapSlot = uiInteraction.intVal;
			UI_MenuSystem.instance.openUIScreen("manageTeam","editingFromBriefingScreen");
		}
	}

	private void openHeroSelector(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
			
		}
		else if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			pendingHeroSwapSlot = uiInteraction.intVal;
			UI_MenuSystem.instance.openUIScreen("manageTeam","selectingFromBriefingScreen");
		}
	}

	public override void goBackHandler()
	{
		// Back always returns to level select, whatever screen opened this one.
		UI_MenuSystem.instance.openUIScreen("levelSelect",string.Empty);
	}

	public override void closeScreen()
	{
		base.closeScreen();
	}

	private void manageTeam( MGUIInteraction uiInteraction )
	{
		// Opens team management on release with no mode string, unlike the slot-specific editHero
		// and openHeroSelector.
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
			UI_MenuSystem.instance.openUIScreen( "manageTeam", string.Empty );
	}

	private void rollout( MGUIInteraction uiInteraction )
	{
		// On release, opens the loading screen in "game_normal" mode, which starts the mission.
		if( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
			UI_MenuSystem.instance.openUIScreen( "loading", "game_normal" );
	}

	public override void Update ()
	{
		base.Update ();
	}
}
