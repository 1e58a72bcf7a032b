/*
 * Shows the hero class just unlocked and lets the player shuffle a name, then saves the hero on
 * confirm. The static _pendingClass is set through SetPendingUnlock before this screen opens, and
 * proceed resets it to UNUSED. createScreenArrangement lays out a seven-slot class row, the class
 * description and the class's first ability. Update animates the name shuffle and greeting, and
 * proceed creates, promotes and saves the hero before routing to the tutorial or back to the
 * briefing.
 */
using UnityEngine;
using System;


public class UI_Screen_NewTeamMember : UI_Screen_BaseOTTTDMenuScreen
{
	/// <summary>
	/// Static so the caller can set it before this screen instance builds. UNUSED marks that no
	/// unlock is pending.
	/// </summary>
	static GE_HeroDataFile.ENUM_HeroClass _pendingClass = GE_HeroDataFile.ENUM_HeroClass.engineer;
	MGSpriteString	_heroNameObj;
	string			_heroName = string.Empty;
	float 			_sequenceTime = 0.0f;
	/// <summary>
	/// Counts down in Update. While it is positive the displayed name is re-rolled every frame, and
	/// it starts at 1.0 so the screen opens with a one-second shuffle.
	/// </summary>
	float 			_nameRandomizeTimer = 1.0f;
	
	MGBaseObject	_btnRandomize;
	bool			_nameResting = false;
	bool			_didGreeting = false;
	bool			_heroConfirmed = false;

	public UI_Screen_NewTeamMember() 
	{
	}

	public override void openScreen()
	{
		//// Make sure hero view textures are loaded.
		OTTTDAssets.instance.LoadHeroViewTextures();
		base.openScreen();

	}

	public override void closeScreen()
	{
		OTTTDAssets.instance.UnloadHeroViewTextures();
		if(_btnRandomize != null)
		{
			_btnRandomize.destruct();
			_btnRandomize = null;
		}
		base.closeScreen();
	}
	
	protected override void createScreenArrangement()
	{
		createBaseElementsWithScreenTitle("NEW HERO", true, false );
		// Back and add-money are hidden, and the back path runs proceed through goBackHandler, so
		// leaving this screen always confirms the hero.
		_btnAddMoney.visible = false;
		_btnBack.visible = false;
		_heroConfirmed = false;
		_nameRandomizeTimer = 1.0f;
		_didGreeting = false;

		UIO_SlicedPanel	screenFrame	= createCustomObject<UIO_SlicedPanel>( "ScreenFrame" );
		screenFrame.initObject("gFrameWithTitle", "A NEW HERO HAS BEEN UNLOCKED", (width - (_paddingSide * 2.0f)), GetFullPanelHeight(), OTTTDAssets.gcol_btnBlue, 0.0f, 0.0f, string.Empty);
		screenFrame.transform.parent	= this.transform;
		screenFrame.ly = bottomBorder + screenFrame.h2 + _paddingVertical;


		float customWidthOffset = 75.0f;
		// When no unlock is pending, only the title and empty frame are built.
		if(_pendingClass == GE_HeroDataFile.ENUM_HeroClass.UNUSED) return;


		string[] portraits = {"gHeroCellPortraitEngineer","gHeroCellPortraitAssault","gHeroCellPortraitRecon",
							  "gHeroCellPortraitRocketeer","gHeroCellPortraitSaboteur","gHeroCellPortraitBombardier",
							  "gHeroCellPortraitScientist"};

		for( int i = 0; i < 7; ++i ) 
		{
			MGBaseObject heroPortrait = createSpriteNamed("gNewHeroLockBox");
			heroPortrait.transform.parent = screenFrame.transform;
			// This spaces seven boxes at w+10 apart around the frame centre. i=0 sits at
			// -3.5(w+10)+w/2 and i=6 at 2.5(w+10)+w/2, so the row's midpoint is at -5.
			heroPortrait.lx = (-3.5f + i) * (heroPortrait.w + 10.0f) + heroPortrait.w2;
			heroPortrait.ly = 180.0f;

			// The cast ties index i to enum value i, so portraits[] has to list the classes in the
			// enum's order. Classes up to and including the pending one show their portrait, and
			// later ones show only the lock box.
			if( _pendingClass >= (GE_HeroDataFile.ENUM_HeroClass)i)
			{
				MGBaseObject heroPortraitImage = createSpriteNamed(portraits[i]);
				heroPortraitImage.transform.parent = heroPortrait.transform;
				heroPortraitImage.lx = 0.0f;
				heroPortraitImage.ly = 0.0f;
				heroPortraitImage.lz = -1.0f;
			}

			if(_pendingClass == (GE_HeroDataFile.ENUM_HeroClass)i)
			{
				MGMeshUtil.setMeshColorOnGameObject( heroPortrait.gameObject, OTTTDAssets.gcol_btnOrange, false );
				MGBaseObject	_portraitSquadIndicationBar = createSpriteNamed( "gDividerVertThick" );
				_portraitSquadIndicationBar.transform.parent	= heroPortrait.transform;
				// The y scale of 56/h stretches the bar to 56 units tall, whatever the sprite's
				// native height.
				_portraitSquadIndicationBar.transform.localScale = new Vector3(2.0f,56f / _portraitSquadIndicationBar.h,1.0f);
				_portraitSquadIndicationBar.lx = 0.0f;
				_portraitSquadIndicationBar.ly = -90.0f;
				MGMeshUtil.setMeshColorOnGameObject( _portraitSquadIndicationBar.gameObject, OTTTDAssets.gcol_btnOrange, false );
			}else
			{
				MGMeshUtil.setMeshColorOnGameObject( heroPortrait.gameObject, OTTTDAssets.gcol_btnBlue * OTTTDAssets.gcol_transparency50, false );
			}
		}

		_heroNameObj = createCustomObject<MGSpriteString>( "heroName" );
		_heroNameObj.transform.parent	= screenFrame.transform;
		_heroNameObj.x			= screenFrame.w2 * 0.5f + customWidthOffset * 0.5f;
		_heroNameObj.y			= - screenFrame.h2 * 0.3f;
		_heroNameObj.alignment	= MGSpriteString.stringAlignment.center;
		_heroNameObj.setString( "HERO NAME", "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true );

		//// Class Label
		UIO_StretchedPanel	_classLabel		= createCustomObject<UIO_StretchedPanel>( "classLabel" );
		_classLabel.transform.parent		= screenFrame.transform;
		_classLabel.initObject( "gTitleBar", _pendingClass.ToString().ToUpper(), screenFrame.w, OTTTDAssets.gcol_btnBlue, 0.0f, 0.0f, string.Empty );
		_classLabel.centerTextVertically();
		_classLabel.x					= 0.0f;
		_classLabel.ly					= screenFrame.h2 * 0.115f;	// The little extra is to account for preset placements.

		UIO_StretchedPanel divider =	createCustomObject<UIO_StretchedPanel>( "Class Divider" );
		divider.initObject( "gDividerHorThick", string.Empty, _classLabel.w, OTTTDAssets.gcol_btnBlue, 0.0f, 0.0f, string.Empty );
		divider.transform.parent = screenFrame.transform;
		divider.lx = 0.0f;
		divider.y = _classLabel.borderTop;


		MGSpriteString	classDescriptionTitle = createCustomObject<MGSpriteString>( "classDescriptionTitle" );
		classDescriptionTitle.transform.parent	= screenFrame.transform;
		classDescriptionTitle.x			= screenFrame.borderLeft + 10.0f;
		classDescriptionTitle.ly		= -screenFrame.h2 * 0.05f;
		classDescriptionTitle.lineWidth	= screenFrame.w2 - 40.0f + customWidthOffset;
		classDescriptionTitle.setString(  GE_GameData.getClassDescription(_pendingClass), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true );


		
		//Rename
		MGBaseObject	_btnRandomize = createLabeledRectangularBtn( "SHUFFLE NAME", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1.5f, 1.0f, string.Empty, string.Empty );
		_btnRandomize.transform.parent	= screenFrame.transform;
		_btnRandomize.lx = _heroNameObj.lx;
		_btnRandomize.y = _heroNameObj.ly - _heroNameObj.stringHeight - _btnRandomize.h - 15;
		setObjectInteraction( _btnRandomize, MGUIInteraction.interactionPhase.all, randomizeName, OTTTDAssets.sfx.sfx_uiShuffle, 1.0f, string.Empty, -1 );

		
		
		//Continue
		MGBaseObject	_btnContinue = createLabeledRectangularBtn( "CONTINUE", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 2.0f, 1.5f, "font_OTTTD_heading", string.Empty );
		_btnContinue.transform.parent	= screenFrame.transform;
		_btnContinue.lx = _heroNameObj.lx;
		_btnContinue.y = screenFrame.borderBottom + _btnContinue.h2 + 15;
		setObjectInteraction( _btnContinue, MGUIInteraction.interactionPhase.all, proceed, OTTTDAssets.sfx.sfx_uiPositive, 1.0f, string.Empty, -1 );

		UIO_StretchedPanel vertDivider =	createCustomObject<UIO_StretchedPanel>( "Vert Divider" );
		// The divider is a horizontal sprite rotated 90 degrees. Its length runs from the class
		// label's bottom to the frame's bottom, and it is placed at customWidthOffset, which
		// divides the description side from the name side.
		vertDivider.initObject( "gDividerHorThick", string.Empty, _classLabel.borderBottom - screenFrame.borderBottom, OTTTDAssets.gcol_btnBlue, 0.0f, 0.0f, string.Empty );
		vertDivider.transform.parent = screenFrame.transform;
		vertDivider.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 90.0f);
		vertDivider.lx = customWidthOffset;
		vertDivider.y = screenFrame.borderBottom + vertDivider.w2;

		UIO_StretchedPanel crossDivider =	createCustomObject<UIO_StretchedPanel>( "crossDivider" );
		crossDivider.initObject( "gDividerHorThick", string.Empty, screenFrame.w, OTTTDAssets.gcol_btnBlue, 0.0f, 0.0f, string.Empty );
		crossDivider.transform.parent = screenFrame.transform;
		crossDivider.lx = 0.0f;
		crossDivider.ly = _btnContinue.lBorderTop + 15.0f;


		//Show first skill
		GE_BaseActiveAbility	ability = GE_GameData.getActiveAbilityByName( GE_GameData.GetFirstAbilityName(_pendingClass), false );
		MGBaseObject _skillIcon = createSpriteNamed(ability.getSkillIcon());
		_skillIcon.transform.parent	= screenFrame.transform;
		_skillIcon.transform.localScale = Vector3.one * 0.75f;

		_skillIcon.lx = classDescriptionTitle.lx + _skillIcon.w2;
		_skillIcon.y = crossDivider.borderBottom - _skillIcon.h2 - 10.0f;

		MGSpriteString skillTitle = createCustomObject<MGSpriteString>( "classDescriptionTitle" );
		skillTitle.transform.parent	= screenFrame.transform;
		skillTitle.alignment = MGSpriteString.stringAlignment.left;
		skillTitle.setString(  MGTools.ToSpaceSeparatedStringFromCamelCase(ability.skillName).ToUpper(), "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true );
		skillTitle.x = _skillIcon.borderRight + 10.0f;
		skillTitle.y = _skillIcon.y;

		MGSpriteString skillDescription = createCustomObject<MGSpriteString>( "classDescriptionTitle" );
		skillDescription.transform.parent	= screenFrame.transform;
		skillDescription.vertAlignment = MGSpriteString.stringVerticalAlignment.top;
		skillDescription.lineWidth	= screenFrame.w2 - 40.0f + customWidthOffset;
		skillDescription.setString(  ability.getSkillDescription(), "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true );
		skillDescription.x = classDescriptionTitle.lx;
		skillDescription.ly = _skillIcon.lBorderBottom - skillDescription.characterHeight*0.5f - 15.0f;


		UI_Transition_Item._triggerTransitions	= true;

	}
	
	private void randomizeName(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
		}
		else if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			// Presses during a running shuffle are ignored. Otherwise the timer restarts at 0.5,
			// so Update re-rolls the name for half a second and then settles it.
			if(_nameRandomizeTimer > 0.0f) return;
			_nameRandomizeTimer = 0.5f;
		}
	}

	/// <summary>
	/// Must be called before the screen opens, because createScreenArrangement and Update both read
	/// this value.
	/// </summary>
	public static void SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass pendingUnlock)
	{
		_pendingClass = pendingUnlock;
	}

	private void proceed(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
		}
		else if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			_heroConfirmed = true;
		
			// The hero is created with whatever name Update last displayed, and it gets default
			// weapon and armour.
			GE_HeroDataFile createdHero = GE_GameData.createNewHero(_pendingClass,_heroName);
			GE_GameData.createDefaultWeaponForHero(createdHero, true);
			GE_GameData.createDefaultArmourForHero(createdHero);

			//// Give them a promotion.
			switch(_pendingClass)
			{
				case GE_HeroDataFile.ENUM_HeroClass.assault:
					break;
				case GE_HeroDataFile.ENUM_HeroClass.bombardier:
					createdHero.giveXP(4000);
					break;
				case GE_HeroDataFile.ENUM_HeroClass.engineer:
					break;
				case GE_HeroDataFile.ENUM_HeroClass.recon:
					break;
				case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
					createdHero.giveXP(3000);
					break;
				case GE_HeroDataFile.ENUM_HeroClass.saboteur:
					createdHero.giveXP(3000);
					break;
				case GE_HeroDataFile.ENUM_HeroClass.scientist:
					createdHero.giveXP(6100);
					break;
				default:
					break;
			}

			GE_GameData. addHeroToTeam(createdHero);
			GE_GameData.dataSave_heroTeam();

			// The slot and achievement count is the class's enum value plus one, so the class at
			// enum value 2 gives 3.
			GE_GameData.setHeroSlotsUnlocked((int)_pendingClass + 1, false);
			AchievementManager.AchievementUnlockAllClasses((int)_pendingClass+1);

			MGLocalStorage.saveAll();
			// The engineer unlock leads straight into the tutorial map at level 0. Any other class
			// returns to missionView with transitions off, and that screen runs its unlock chain
			// again.
			if(_pendingClass == GE_HeroDataFile.ENUM_HeroClass.engineer)
			{
				GE_Main.instance.setCurrentMap("tutorial");
				GE_Main.instance.setLevelNum(0);
				UI_MenuSystem.instance.openUIScreen("loading","game_normal");
			}else
			{
				UI_Transition_Item._triggerTransitions = false;
				UI_MenuSystem.instance.openUIScreen("missionView",string.Empty);
			}
			// Clearing the class after routing means a rebuild with no new SetPendingUnlock shows
			// only the empty frame.
			_pendingClass = GE_HeroDataFile.ENUM_HeroClass.UNUSED;
		}
	}
	
	public override void Update()
	{
		base.Update();
		// Once the hero is confirmed, the name stops changing, so the saved name matches the one
		// last shown.
		if(_heroConfirmed) return;

		_sequenceTime += MGTime.deltaTime;
		_nameRandomizeTimer -= MGTime.deltaTime;
		if(_nameRandomizeTimer > 0.0f)
		{
			// While the timer runs, a name is generated with false every frame. When the timer
			// runs out, one name is generated with true and kept, and _nameResting stops further
			// rolls until the next shuffle.
			_heroName = GE_GameData.generateHeroName(_pendingClass,false);
			_nameResting = false;
			_heroNameObj.setString(_heroName.ToUpper(), "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true );
		}else if(!_nameResting)
		{
			_heroName = GE_GameData.generateHeroName(_pendingClass,true);
			_heroNameObj.setString(_heroName.ToUpper(), "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true );
			_nameResting = true;
			if(!_didGreeting)
			{
				_didGreeting = true;
				// The greeting plays once per screen build, and only if the chatter table has this
				// class, a "greeting" key and at least one clip. The first clip is used.
				if(OTTTDAssets.instance.heroChatter.ContainsKey(_pendingClass.ToString()) && OTTTDAssets.instance.heroChatter[_pendingClass.ToString()].ContainsKey("greeting") && OTTTDAssets.instance.heroChatter[_pendingClass.ToString()]["greeting"].Count > 0)
				{
					MGSoundManager.instance.playSoundByName(OTTTDAssets.instance.heroChatter[_pendingClass.ToString()]["greeting"][0],false, 1.0f, false);
				}
			}
		}

	}


	public override void goBackHandler()
	{
		// Back is treated as a CONTINUE release, which confirms the hero with the current name.
		MGUIInteraction temp = new MGUIInteraction();
		temp.currentPhase = MGUIInteraction.interactionPhase.up;
		proceed(temp);
	}
}
