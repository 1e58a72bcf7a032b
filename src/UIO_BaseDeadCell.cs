/*
 * Builds a fixed-size dialog panel for a dead hero: a sliced frame with underlay, a posed 3D hero
 * model, a confirm button, two dividers with a message between them, and an optional mid-section
 * title. BuildDeadPanel creates the children in a set order, because each later element is
 * positioned from the borders of elements placed before it. An invisible sprite laid over the
 * model area reports press and release to heroDrag, which sets a shared flag. RotateHero turns the
 * model only while that flag is set, so calls made between a press and a release spin the hero.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents this object in the scene.
/// Extend MGBaseObject for simple objects, use MGSpriteSheetObject where complex UV animations are needed.
/// </summary>
public class UIO_BaseDeadCell : MGBaseObject
{
	#region Constructor and initialisation.
	
	// used to store hero data, sent to this object when the panel is built.
	public GE_HeroDataFile heroData;
	public int heroIndex;

	/// <summary>
	/// Model spawned by BuildDeadPanel; it stays null until then, and RotateHero checks for that.
	/// </summary>
	protected GE_BaseHero _deadHero;
	/// <summary>
	/// True from a down phase to an up phase on the invisible overlay; RotateHero reads it as its
	/// gate.
	/// </summary>
	private bool _heroDrag;

	protected UIO_SlicedPanel		_frame;
	protected UIO_StretchedPanel 	_midSectionTitle;
	protected UIO_StretchedPanel	_dividerBottom;
	protected UIO_StretchedPanel	_dividerTop;
	protected MGBaseObject			_btnYes;
	
	public UIO_BaseDeadCell()
	{
	}
	
	public override void init()
	{
		base.init();
	}
	#endregion
	
	// PRE: All
	// POST: Creates a generic header panel with a mid-section title and a dialog
	// NOTE: Changed to accept a base and underlay color
	public void BuildDeadPanel(GE_HeroDataFile inHeroData, string midTitle, string message, Color baseColor, Color underlayColor, 
		Action<MGUIInteraction> inCallbackYes, string yesBtnText, string stringReturnVal = "", int intReturnVal = -1)
	{
		// A null data file leaves the cell unbuilt and every field unset, so RotateHero stays a
		// no-op.
		if ( inHeroData == null ) { return; }
		
		heroData = inHeroData;
		
		// Background.
		_frame = _uiScreen.createCustomObject<UIO_SlicedPanel>("Unlock Frame");
		// The frame is 700 by 500, and its size is copied into the cell's own w and h below, so
		// the cell's size does not depend on the caller.
		_frame.initObject("gFrame", string.Empty, 700f, 500f, baseColor, 0f, 0f, "font_OTTTD_heading");
		_frame.transform.parent = this.transform;
		_frame.LPZ();
		w = _frame.w;
		h = _frame.h;
		
		// Underlay.
		_uiScreen.CreatePanelUnderlay(_frame, underlayColor, baseColor);
		
		// Spin around 3D model.
		_deadHero = _uiScreen.createTypedObjectFromPrefab<GE_BaseHero>(OTTTDAssets.instance.getHeroTransformByName(inHeroData.heroClass.ToString()));
		// The model is flagged for UI and given the data file before initEquipment runs.
		_deadHero.isInUI = true;
		_deadHero.datafile = inHeroData;
		_deadHero.initEquipment();
		_deadHero.transform.parent = _frame.transform;
		// Placed in world space 5 units above and 150 units along negative z from the frame
		// centre, then scaled by 4.
		_deadHero.transform.position = _frame.transform.position + new Vector3(0f, 5f, -150f);
		_deadHero.transform.localScale = Vector3.one * 4f;
		// Rotate works about local axes in sequence: a half turn about up, a 15 degree tilt about
		// x, then 35 degrees back about up, giving an angled pose.
		_deadHero.transform.Rotate(Vector3.up, 180f);
		_deadHero.transform.Rotate(Vector3.right, 15f);
		_deadHero.transform.Rotate(Vector3.up, -35f);
		// The model's hit box is turned off; input for spinning goes through the invisible overlay
		// instead.
		_deadHero.hitBox.enabled = false;
		// Moves the whole model hierarchy onto the UI layer.
		MGTools.recursiveLayerChange(_deadHero.transform, "UI");
		_deadHero.Update();

		// Confirm Btn.
		_btnYes	= _uiScreen.createFittedLabeledRectangularBtn(yesBtnText, OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _frame, false, _uiScreen._innerPaddingSide * 2f, 1f, "font_OTTTD_heading");
		_btnYes.transform.parent	= _frame.transform;
		_btnYes.LPZ();
		// Anchored to the frame's bottom-right corner, offset by the button's w2 and h2 and inset
		// by the screen's side and vertical padding.
		_btnYes.x	= _frame.borderRight - _btnYes.w2 - _uiScreen._innerPaddingSide;
		_btnYes.y	= _frame.borderBottom + _btnYes.h2 + _uiScreen._innerPaddingVertical;
		_btnYes.lz = -10f;
		// Every interaction phase is routed to the caller's callback, carrying stringReturnVal and
		// intReturnVal.
		_uiScreen.setObjectInteraction(_btnYes, MGUIInteraction.interactionPhase.all, inCallbackYes, OTTTDAssets.sfx.sfx_uiPositive, 1.1f, stringReturnVal, intReturnVal);

		// Horizontal divider.
		_dividerBottom	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Bottom Divider");
		_dividerBottom.initObject("gDividerHorThick", string.Empty, _frame.w, baseColor, 0f, 0f, string.Empty);
		_dividerBottom.transform.parent	= _frame.transform;
		_dividerBottom.LPZ();
		_dividerBottom.lx = 0f;
		// The bottom divider sits one vertical padding above the button's top edge.
		_dividerBottom.y = _btnYes.borderTop + _uiScreen._innerPaddingVertical;
		
		_dividerTop	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Top Divider");
		_dividerTop.initObject("gDividerHorThick", string.Empty, _frame.w, baseColor, 0f, 0f, string.Empty);
		_dividerTop.transform.parent	= _frame.transform;
		_dividerTop.LPZ();
		_dividerTop.lx = 0f;
		// The top divider is a fixed 100 units above the bottom one, making the band that holds
		// the message.
		_dividerTop.y = _dividerBottom.borderTop + 100f;
		
		MGSpriteString descriptionString = _uiScreen.createCustomObject<MGSpriteString>("heroDeadMessage");
		descriptionString.transform.parent = _frame.transform;
		descriptionString.alignment = MGSpriteString.stringAlignment.center;
		descriptionString.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		// The message wraps at the frame width minus 20.
		descriptionString.lineWidth = _frame.w - 20f;
		descriptionString.setString(message, "font_OTTTD_body", OTTTDAssets.gcol_uiRed, true);
		descriptionString.LPZ();
		// Centred midway between the dividers; for example, bottom at y = -150 and top at y = -50
		// give y = -100.
		descriptionString.y = _dividerBottom.y + (_dividerTop.y - _dividerBottom.y) * 0.5f;
		
		// Mid section.
		if ( midTitle != string.Empty )
		{
			// Only a non-empty midTitle creates the bar; otherwise _midSectionTitle keeps its
			// value, which is null on a fresh cell.
			_midSectionTitle	= _uiScreen.createCustomObject<UIO_StretchedPanel>("Mid Title");
			_midSectionTitle.initObject("gTitleBar", midTitle, _frame.w, baseColor, 0f, 0f, "font_OTTTD_heading");
			_midSectionTitle.centerTextHorizontally();
			_midSectionTitle.centerTextVertically();
			// Parented to the cell itself rather than to the frame, unlike the other children.
			_midSectionTitle.transform.parent = this.transform;
			_midSectionTitle.LPZ();
			_midSectionTitle.y = _dividerTop.borderTop + _midSectionTitle.h2;
		}
		
		// The drag area starts at the title bar's top when a bar exists, otherwise at the top
		// divider's top.
		float overHeroBottom = _midSectionTitle != null ? _midSectionTitle.borderTop : _dividerTop.borderTop;
		MGBaseObject overHero = _uiScreen.createSpriteNamed("gWhiteSquare");
		overHero.transform.parent = _frame.transform;
		overHero.transform.localScale = new Vector3(_frame.w / overHero.w, 
			(overHeroBottom + _frame.borderTop - _frame.titleBarHeight - overHeroBottom) / overHero.h, 1f);
		overHero.LPZ();
		// Centred between that bottom and the frame top less its title bar height; for example,
		// bottom 0, frame top 250 and title bar 50 give ly = 100.
		overHero.ly = overHeroBottom + (_frame.borderTop - _frame.titleBarHeight - overHeroBottom) * 0.5f;
		overHero.lz = -25f;
		// Every phase goes to heroDrag, with no sound.
		_uiScreen.setObjectInteraction(overHero, MGUIInteraction.interactionPhase.all, heroDrag, null, 1f, string.Empty, -1);
		// Disabling the renderer hides the square while its interaction registration stays in
		// place.
		overHero.GetComponent<MeshRenderer>().enabled = false;
		
		UI_Transition_Item.TemplateButton(_btnYes.gameObject, true, 0.3f);
		
		if ( _midSectionTitle != null )
		{
			// Only run when the title bar was built, since it reads the bar's title object.
			UI_Transition_Item.TemplateTextSlide(_midSectionTitle.objTitle.transform);
		}
	}
	
	// PRE: Update
	public override void Update()
	{
		base.Update();
	}
	
	private void heroDrag(MGUIInteraction uiInteraction)
	{
		// Down sets the flag and up clears it; any other phase leaves it unchanged, so the drag
		// stays active across the events between them.
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
			_heroDrag = true;
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			_heroDrag = false;
		}
	}
	
	// POST: Turns the 3D model
	public void RotateHero(Vector3 tVec)
	{
		// Does nothing before BuildDeadPanel has spawned the model, or when no press is held on
		// the overlay.
		if ( _heroDrag && _deadHero != null )
		{
			// The horizontal delta turns the model about its local up axis with the sign flipped;
			// for example, tVec.x = 10 turns it by -10 degrees.
			_deadHero.transform.Rotate(Vector3.up, -tVec.x);
		}
	}
}
