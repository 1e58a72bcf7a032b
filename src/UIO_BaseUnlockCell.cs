/*
 * Lays out the shared unlock dialog that the armour, weapon and skill cells build on. The dialog
 * is a 700 by 500 frame with underlay, a VIEW button at the bottom right, a close sprite at the
 * top right, and a band holding a class portrait, the class name and vertical dividers.
 * BuildUnlockPanel is protected and is called by those subclasses, which then place their own
 * content relative to _frame, _midSectionTitle, _dividerBottom and _dividerClass. Each element is
 * positioned from the borders of elements created before it, so the creation order matters.
 * topTitle only chooses whether a titled frame is used; the title text shown comes from the hero
 * name.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents this object in the scene.
/// Extend MGBaseObject for simple objects, use MGSpriteSheetObject where complex UV animations are needed.
/// </summary>
public class UIO_BaseUnlockCell : MGBaseObject
{
	#region Constructor and initialisation.
	
	// used to store hero data, sent to this object when the panel is built.
	public GE_HeroDataFile	heroData;
	public int heroIndex;

	protected UIO_SlicedPanel		_frame;
	protected UIO_StretchedPanel 	_midSectionTitle;
	protected UIO_StretchedPanel	_dividerView;
	protected UIO_StretchedPanel	_dividerBottom;
	protected UIO_StretchedPanel	_dividerTop;
	protected UIO_StretchedPanel	_dividerPortrait;
	protected UIO_StretchedPanel	_dividerClass;
	protected MGBaseObject			_btnYes;
	protected MGBaseObject			_btnNo;
	
	public UIO_BaseUnlockCell()
	{
	}
	
	public override void init()
	{
		base.init();
	}
	#endregion

	// PRE: All
	// POST: Creates a generic header panel with a mid-section title and a dialog
	// NOTE: Changed from a private acces to allow for sub-classes to work. It can still be accesed only from inherited classes, not other internal nor external classes
	protected void BuildUnlockPanel(GE_HeroDataFile inHeroData, string topTitle, string midTitle, Color baseColor, Color underlayColor, 
		Action<MGUIInteraction> inCallbackYes, string stringReturnVal = "", int intReturnVal = -1, Action<MGUIInteraction> inCallbackNo = null)
	{
		// A null data file returns before anything is created, leaving every layout field null.
		if ( inHeroData == null ) { return; }
		
		heroData = inHeroData;
		
		// Background.
		_frame = _uiScreen.createCustomObject<UIO_SlicedPanel>("Unlock Frame");
		// An empty topTitle picks the plain frame with no text; any other value picks the titled
		// frame and shows the upper-cased hero name, whatever topTitle says.
		_frame.initObject(topTitle == string.Empty ? "gFrame" : "gFrameWithTitle", topTitle == string.Empty ? string.Empty : inHeroData.heroName.ToUpper(), 700f, 500f, baseColor, 0f, 0f, "font_OTTTD_heading");
		if ( topTitle != string.Empty ) { _frame.centerTextHorizontally(); }
		_frame.transform.parent = this.transform;
		_frame.LPZ();
		// The cell takes the frame's size as its own.
		w = _frame.w;
		h = _frame.h;
		
		// Underlay.
		_uiScreen.CreatePanelUnderlay(_frame, underlayColor, baseColor);
		
		// Confirm Btn.
		_btnYes	= _uiScreen.createLabeledRectangularBtn("VIEW", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f, "font_OTTTD_heading");
		_btnYes.transform.parent	= _frame.transform;
		_btnYes.LPZ();
		_btnYes.x	= _frame.borderRight - _btnYes.w2 - _uiScreen._innerPaddingSide;
		_btnYes.y	= _frame.borderBottom + _btnYes.h2 + _uiScreen._innerPaddingVertical;
		_btnYes.lz = -10f;
		// The button label is always VIEW; every phase goes to inCallbackYes together with the
		// return values.
		_uiScreen.setObjectInteraction(_btnYes, MGUIInteraction.interactionPhase.all, inCallbackYes, OTTTDAssets.sfx.sfx_uiPositive, 1.5f, stringReturnVal, intReturnVal);
		
		// Cancel Btn
		_btnNo = _uiScreen.createSpriteNamed("gBtnClose");
		_btnNo.transform.parent = _frame.transform;
		// The close sprite is aligned to the frame's top-right corner using local half sizes, and
		// it shares the button's depth.
		_btnNo.lx = _frame.w2 - _btnNo.w2;
		_btnNo.ly = _frame.h2 - _btnNo.h2;
		_btnNo.lz = _btnYes.lz;
		// inCallbackNo defaults to null and is passed through unchanged.
		_uiScreen.setObjectInteraction(_btnNo, MGUIInteraction.interactionPhase.all, inCallbackNo, OTTTDAssets.sfx.sfx_uiNegative, 2f, string.Empty, -1);
		
		// View divider.
		_dividerView	= _uiScreen.createCustomObject<UIO_StretchedPanel>("View Divider");
		// Its length is the button height plus two vertical paddings; the 90 degree rotation below
		// turns it into a vertical bar one side padding left of the button.
		_dividerView.initObject("gDividerHorThick", string.Empty, _btnYes.h + _uiScreen._innerPaddingVertical * 2f, baseColor, 0f, 0f, string.Empty);
		_dividerView.transform.parent	= _frame.transform;
		_dividerView.LPZ();
		_dividerView.x = _btnYes.borderLeft - _uiScreen._innerPaddingSide;
		_dividerView.ly = _btnYes.ly;
		_dividerView.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		
		// Horizontal divider.
		_dividerBottom	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Bottom Divider");
		_dividerBottom.initObject("gDividerHorThick", string.Empty, _frame.w, baseColor, 0f, 0f, string.Empty);
		_dividerBottom.transform.parent	= _frame.transform;
		_dividerBottom.LPZ();
		_dividerBottom.lx = 0f;
		// The bottom divider sits one vertical padding above the button's top edge.
		_dividerBottom.y = _btnYes.borderTop + _uiScreen._innerPaddingVertical;
		
		// Build the hero portrait images.
		MGBaseObject heroPortrait = null;
		// Each of the seven listed hero classes maps to its own portrait sprite.
		switch (heroData.heroClass)
		{
		case GE_HeroDataFile.ENUM_HeroClass.assault:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitAssault");
			break;
		case GE_HeroDataFile.ENUM_HeroClass.bombardier:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitBombardier");
			break;
		case GE_HeroDataFile.ENUM_HeroClass.engineer:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitEngineer");
			break;
		case GE_HeroDataFile.ENUM_HeroClass.recon:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitRecon");
			break;
		case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitRocketeer");
			break;
		case GE_HeroDataFile.ENUM_HeroClass.saboteur:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitSaboteur");
			break;
		case GE_HeroDataFile.ENUM_HeroClass.scientist:
			heroPortrait = _uiScreen.createSpriteNamed("gHeroCellPortraitScientist");
			break;
		default:
			Debug.Log("#### ERROR: bad hero class type");
			break;
		}
		
		heroPortrait.transform.parent	= _frame.transform;
		heroPortrait.LPZ();
		// Scaled to 0.8, then placed 5 units in from the frame's left border and 5 units above the
		// bottom divider.
		heroPortrait.transform.localScale = Vector3.one * 0.8f;
		heroPortrait.x = _frame.borderLeft + heroPortrait.w2 + 5f;
		heroPortrait.y = _dividerBottom.borderTop + heroPortrait.h2 + 5f;
		// The badge on the portrait shows the count of unspent skill points.
		_uiScreen.setNotificationOnObject(heroPortrait, heroData.getNumUnspentSkillPoints(), false, true);
		
		_dividerTop	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Top Divider");
		_dividerTop.initObject("gDividerHorThick", string.Empty, _frame.w, baseColor, 0f, 0f, string.Empty);
		_dividerTop.transform.parent	= _frame.transform;
		_dividerTop.LPZ();
		_dividerTop.lx = 0f;
		// The top divider sits 5 units above the portrait's top, so the band's height follows the
		// portrait.
		_dividerTop.y = heroPortrait.borderTop + 5f;
		
		// Mid section.
		if ( midTitle != string.Empty )
		{
			_midSectionTitle	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Mid Title");
			_midSectionTitle.initObject("gTitleBar", midTitle, _frame.w, baseColor, 0f, 0f, "font_OTTTD_heading");
			_midSectionTitle.centerTextHorizontally();
			_midSectionTitle.centerTextVertically();
			_midSectionTitle.transform.parent = this.transform;
			_midSectionTitle.LPZ();
			// The mid title bar rests directly on the top divider; subclasses place their upper
			// content above its top border.
			_midSectionTitle.y = _dividerTop.borderTop + _midSectionTitle.h2;
		}
		
		// Portrait/Class Type divider.
		_dividerPortrait = _uiScreen.createCustomObject<UIO_StretchedPanel>("Portrait Divider");
		// Its length is the gap between the top and bottom dividers; for example, y = 300 and y =
		// 180 give 120.
		_dividerPortrait.initObject("gDividerHorThick", string.Empty, _dividerTop.y - _dividerBottom.y, baseColor, 0f, 0f, string.Empty);
		_dividerPortrait.transform.parent	= _frame.transform;
		_dividerPortrait.LPZ();
		// Placed 5 units right of the portrait and centred on it vertically.
		_dividerPortrait.x = heroPortrait.borderRight + 5f;
		_dividerPortrait.ly = heroPortrait.ly;
		_dividerPortrait.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		
		// Hero class divider.
		_dividerClass	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Class Divider");
		// Takes _dividerPortrait.w as its length and sits 150 units further right, leaving a slot
		// for the class name.
		_dividerClass.initObject("gDividerHorThick", string.Empty, _dividerPortrait.w, baseColor, 0f, 0f, string.Empty);
		_dividerClass.transform.parent	= _frame.transform;
		_dividerClass.LPZ();
		_dividerClass.x = _dividerPortrait.borderRight + 150f;
		_dividerClass.ly = _dividerPortrait.ly;
		_dividerClass.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		
		// Hero class.
		MGSpriteString heroClass = _uiScreen.createCustomObject<MGSpriteString>("HeroClass");
		heroClass.transform.parent = _frame.transform;
		heroClass.alignment = MGSpriteString.stringAlignment.center;
		heroClass.setString(inHeroData.heroClass.ToString().ToUpper(), "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true);
		heroClass.LPZ();
		// The class name is centred between the two vertical dividers; for example, lx = -200 and
		// lx = -50 give -125.
		heroClass.lx = _dividerClass.lx + (_dividerPortrait.lx - _dividerClass.lx) * 0.5f;
		heroClass.ly = heroPortrait.ly;
		
		UI_Transition_Item.TemplateButton(_btnYes.gameObject, true, 0.3f);
		UI_Transition_Item.TemplateButton(_btnNo.gameObject, true, 0.4f);
		
		// A title slide is added only when the frame has a title object, which depends on the
		// frame type chosen above.
		if (_frame.objTitle != null)
		{ UI_Transition_Item.TemplateTextSlide(_frame.objTitle.transform); }
		if (midTitle != string.Empty)
		{ UI_Transition_Item.TemplateTextSlide(_midSectionTitle.objTitle.transform); }
	}
	
	// PRE: Update
	public override void Update()
	{
		base.Update();
	}
}
