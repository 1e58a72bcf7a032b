/*
 * Base class for menu screens: it builds the header row all screens share and the modal popups
 * they open, then handles the touch callbacks those popups register. The header (back button,
 * title, and optionally the currency clip, add-money button and skill-points circle) exists only
 * after createBaseElementsWithScreenTitle, so showCurrency, setSkillPoints and reviveHero need it
 * to have run with the matching flags. Callbacks get an MGUIInteraction and most act only on its
 * up phase. State passes between calls through fields: the confirmation callbacks set at creation
 * and read on close, the single unlock-popup slot, the revive queue, and the slider drag flag read
 * by handleMoved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Screen_BaseOTTTDMenuScreen : MGUIScreenBase
{
	/// <summary>
	/// Parent of every header object. Destroying it on rebuild removes the whole previous header at
	/// once.
	/// </summary>
	protected MGBaseObject baseElementContainer;
	protected MGSpriteString _screenTitle;
	protected MGBaseObject _btnBack;
	
	/// <summary>
	/// Set only when the header is built with showMoneyObjects, and stays null otherwise.
	/// </summary>
	protected UIO_CurrencyClip _currencyClip;
	protected MGBaseObject _btnAddMoney;

	/// <summary>
	/// Set only when the header is built with showSkillPoints. The points and label strings are
	/// children of it, so hiding the circle hides them too.
	/// </summary>
	protected MGBaseObject _skillCircle;
	protected MGSpriteString _skillPoints;
	protected MGSpriteString _skillTitle;

	/// <summary>
	/// Held between createConfirmationPopup and closeConfirmation. Each new popup overwrites both,
	/// so only the most recent popup's callbacks can fire.
	/// </summary>
	protected System.Action<int> _confirmationCallbackNo = null;
	protected System.Action<int> _confirmationCallbackYes = null;

	//Confirmation
	protected UIO_SlicedPanel _confirmationBox;

	//UnlockBox
	private MGBaseObject _newUnlockBox;
	
	//Blackout
	private MGBaseObject _blackOut;
	
	//Options
	private UIO_SlicedPanel _optionsBox;

	/// <summary>
	/// Paired toggle buttons. The selected one is tinted btnBlue and moved forward in z, and the
	/// other is tinted deepBlue.
	/// </summary>
	private MGBaseObject _btnSoundOn;
	private MGBaseObject _btnSoundOff;

	/// <summary>
	/// Four gore-level buttons. The index of each one is also its interaction intVal and the value
	/// passed to GE_Main.SetGibsAmount.
	/// </summary>
	private MGBaseObject[] _btnGibs;
	
	/// <summary>
	/// Half the travel of the music slider knob, measured from the centre of the bar. Knob lx runs
	/// from -_musicSliderOffset to +_musicSliderOffset as volume runs from 0 to 1.
	/// </summary>
	private float _musicSliderOffset;
	private MGBaseObject _btnMusicSlider;
	
	/// <summary>
	/// Dead heroes already revived by CheckHeroFreeRevive whose popups have not yet been shown.
	/// closeFreeRevivePopup consumes it from the front.
	/// </summary>
	private List<GE_HeroDataFile> heroesToRevive;
	
	/// <summary>
	/// True between a down and an up/upOutside on the slider knob. While it is set, handleMoved
	/// drags the knob.
	/// </summary>
	private bool _dragPending = false;
	
	/// <summary>
	/// True from CreateOptionsPopup until CloseOptions runs.
	/// </summary>
	public bool isOpenOptionsMenu = false;

	public UI_Screen_BaseOTTTDMenuScreen()
	{
	}
	
	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();
	}

	/// <summary>
	/// Height left for a full panel below the header. It returns 0 before the header exists.
	/// Example: height 640, back button h 80, _paddingVertical 20, _innerPaddingVertical 10 gives
	/// 640 - 80 - 40 - 10 = 510.
	/// </summary>
	public float GetFullPanelHeight()
	{
		if (_btnBack == null)
		{
			return 0;
		}
		return this.height - _btnBack.h - _paddingVertical * 2 -_innerPaddingVertical;
	}
	
	/// <summary>
	/// Width of one of two side-by-side panels. Example: width 960, _paddingSide 20,
	/// _innerPaddingSide 10 gives 480 - 20 - 5 = 455, and 2*455 + 40 + 10 = 960 fills the screen.
	/// </summary>
	public float GetPanelHalfWidth()
	{
		return (this.width * 0.5f - _paddingSide - _innerPaddingSide * 0.5f);
	}

	/// <summary>
	/// Width of one of three panels. It subtracts both side paddings and a single inner padding,
	/// then scales by 0.333. Example: width 960, paddings 20 and 10 gives (960 - 40 - 10) * 0.333 =
	/// 303.03.
	/// </summary>
	public float GetPanelThirdWidth()
	{
		return (this.width - _paddingSide * 2 - _innerPaddingSide) * 0.333f;
	}

	/// <summary>
	/// Builds or rebuilds the header. Any earlier header container is destroyed first, so calling
	/// this again replaces the header rather than adding a second one.
	/// </summary>
	protected void createBaseElementsWithScreenTitle(string inScreenTitle, bool showMoneyObjects = false, bool showSkillPoints = false)
	{
		if(baseElementContainer != null)
			baseElementContainer.destruct();

		UI_MenuSystem.instance.CreateBG();

		baseElementContainer = createCustomObject<MGBaseObject>("BaseEelementContainer");
		baseElementContainer.LPZ();
		
		_btnBack = createSpriteNamed("gBtnBack");
		_btnBack.transform.parent = baseElementContainer.transform;
		// Places the back button in the top-left corner, inset by the paddings. The title starts
		// 20 units to the right of the button's right edge.
		_btnBack.x = leftBorder + _btnBack.w2 + _paddingSide;
		_btnBack.y = topBorder - _btnBack.h2 - _paddingVertical;

		_screenTitle = createCustomObject<MGSpriteString>("screenTitle");
		_screenTitle.transform.parent = baseElementContainer.transform;
		_screenTitle.x = _btnBack.x + _btnBack.w2 + 20;
		_screenTitle.y = _btnBack.y;
		_screenTitle.alignment = MGSpriteString.stringAlignment.left;
		_screenTitle.setString(inScreenTitle, "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true);

		// Set after the title has been laid out from the button's x and y, so the button draws at
		// z -200 regardless of the container.
		_btnBack.z = -200f;
		
		Rect tempTapArea;
		tempTapArea = new Rect();
		// The tap area starts at the back button's left edge and spans 1.8 times the distance to
		// the title's right edge, so tapping the title also triggers goBack. Example: back left
		// -470 and title right -200 give width 486, so the area runs from -470 to 16 and is 1.8
		// times the button height, centred on its y.
		tempTapArea.width = (_screenTitle.borderRight - _btnBack.borderLeft) * 1.8f;
		tempTapArea.height = _btnBack.h * 1.8f;
		tempTapArea.center = new Vector2(_btnBack.borderLeft + tempTapArea.width * 0.5f, _btnBack.y);
		
		setObjectInteraction(_btnBack, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(goBack), tempTapArea, OTTTDAssets.sfx.sfx_uiNegative, string.Empty, -1); //x1.8 for tap area
		
		UI_Transition_Item.TemplateTextSlide(_screenTitle.transform);

		_btnBack.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		UI_Transition_Item.TemplateButton(_btnBack.gameObject, false, 0.6f);

		if(showMoneyObjects == true)
		{
			_btnAddMoney = createSpriteNamed("gBtnMoreMoney");
			_btnAddMoney.transform.parent = baseElementContainer.transform;
			// The add-money button is placed top-right. The currency clip sits one button width to
			// its left, on the same row as the back button.
			_btnAddMoney.x = rightBorder - _btnAddMoney.w2 - _paddingSide;
			_btnAddMoney.y = topBorder - _btnBack.h2 - _paddingVertical;
			_btnAddMoney.z = -200f;
			
			_currencyClip = createCustomObject<UIO_CurrencyClip>("currencyClip");
			_currencyClip.transform.parent = baseElementContainer.transform;
			_currencyClip.x = _btnAddMoney.x - _btnAddMoney.w;
			_currencyClip.y = _btnBack.y;
			_currencyClip.z = -25f;
			_currencyClip.setCurrencyDisplay(GE_GameData.getNumHeroCoins(), GE_GameData.getNumGems(), false);
	
			// Same 1.8 scaling as the back button, but anchored to the add-money button's right
			// edge and extending left across the currency clip.
			tempTapArea.width = (_btnAddMoney.borderRight - _currencyClip.borderLeft) * 1.8f; //x1.8 for tap area
			tempTapArea.height = _btnAddMoney.h * 1.8f;
			tempTapArea.center = new Vector2(_btnAddMoney.borderRight - tempTapArea.width * 0.5f, _currencyClip.y);

			setObjectInteraction(_btnAddMoney, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(addMoney), tempTapArea, OTTTDAssets.sfx.sfx_uiCoins, string.Empty, -1); 

			UI_Transition_Item.TemplatePanelContent(UI_Transition_Item.eDir.rt, _currencyClip.gameObject);

			_btnAddMoney.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
			UI_Transition_Item.TemplateButton(_btnAddMoney.gameObject, false, 0.6f);

			// On the screen with this name the add-money button is destroyed after setup, while
			// the currency clip stays.
			if(this.name == "UI SCREEN iAP")
			{
				_btnAddMoney.destruct();
			}
		}

		if(showSkillPoints == true)
		{
			_skillCircle = createSpriteNamed("gSkillPointsCircle");
			_skillCircle.transform.parent = baseElementContainer.transform;
			// Shares the top-right slot used by the add-money button, so a screen showing both has
			// them in the same position.
			_skillCircle.x = rightBorder - _skillCircle.w2 - _paddingSide;
			_skillCircle.y = _btnBack.y;

			_skillPoints = createCustomObject<MGSpriteString>("skillPoints");
			_skillPoints.transform.parent = _skillCircle.transform;
			_skillPoints.LPZ();
			_skillPoints.alignment = MGSpriteString.stringAlignment.center;
			
			_skillTitle = createCustomObject<MGSpriteString>("skillLabel");
			_skillTitle.transform.parent = _skillCircle.transform;
			_skillTitle.LPZ();
			// The label is a child of the circle and right-aligned 5 units left of the circle's
			// left edge. The number is centred on the circle by LPZ.
			_skillTitle.x = _skillCircle.borderLeft - 5;
			_skillTitle.alignment = MGSpriteString.stringAlignment.right;

			UI_Transition_Item.TemplatePanelContent(UI_Transition_Item.eDir.rt, _skillCircle.gameObject);

			_skillCircle.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		}
	}

	/// <summary>
	/// These four methods only toggle active state. They dereference fields that exist only if the
	/// header was built with the matching flag.
	/// </summary>
	public void showCurrency()
	{
		_currencyClip.gameObject.SetActive(true);
		_btnAddMoney.gameObject.SetActive(true);
	}

	public void hideCurrency()
	{
		_currencyClip.gameObject.SetActive(false);
		_btnAddMoney.gameObject.SetActive(false);
	}

	public void showSkillPoints()
	{
		_skillCircle.gameObject.SetActive(true);
	}

	public void hideSkillPoints()
	{
		_skillCircle.gameObject.SetActive(false);
	}

	public void UpdateCurrency(int inCoins, int inGems)
	{
		_currencyClip.UpdateCurrency(inCoins, inGems);
	}

	/// <summary>
	/// Values of 100 or more use the subheading font instead of the heading font. The label text is
	/// reset on every call.
	/// </summary>
	public void setSkillPoints(int inSkillPoints)
	{
		if (inSkillPoints >= 100)
			_skillPoints.setString(inSkillPoints.ToString(), "font_OTTTD_subHeading", Color.white, true);
		else
			_skillPoints.setString(inSkillPoints.ToString(), "font_OTTTD_heading", Color.white, true);
		_skillTitle.setString("SKILL POINTS: ", "font_OTTTD_heading", Color.white, true);
	}
	
	/// <summary>
	/// Wraps a labeled button in a new object of type T and copies the button's size onto it, so
	/// layout code that reads w and h of the wrapper sees the button's dimensions.
	/// </summary>
	public T createTypedLabeledRectangularBtn<T>(string inLabel, Color inBaseColor, Color inLabelColor, bool inContractBtnFrameToLabelBounds = false, float btnScaleX = 1f, float btnScaleY = 1f) where T : MGBaseObject
	{
		T tObject = createCustomObject<T>("LabelButton" + inLabel);
		MGBaseObject baseObj = createLabeledRectangularBtn(inLabel, inBaseColor, inLabelColor, inContractBtnFrameToLabelBounds, btnScaleX, btnScaleY);
		baseObj.transform.parent = tObject.transform;
		baseObj.LPZ();
		tObject.w = baseObj.w;
		tObject.h = baseObj.h;
		return tObject;
	}

	/// <summary>
	/// The popup is centred at 0,0, at z -600, in front of the options box at -550 and the unlock
	/// popups at -300. Any existing confirmation box is destroyed first.
	/// </summary>
	public void createConfirmationPopup(string inHeader, string inMessage, string yesText, Action<int> inCallbackYes, string noText = "", Action<int> inCallbackNo = null, bool focusNo = false, bool uiMaskLayer = false)
	{
		if(_confirmationBox != null)
			_confirmationBox.destruct();

		_confirmationCallbackYes 		= inCallbackYes;
		_confirmationCallbackNo 		= inCallbackNo;

		_confirmationBox = createCustomObject<UIO_SlicedPanel>("confirmationBox");
		_confirmationBox.initObject("gFrameWithTitle", inHeader, 450f, 250f, OTTTDAssets.gcol_btnBlue,0f,0f, "font_OTTTD_heading");//450x250
		_confirmationBox.centerTextHorizontally();
		_confirmationBox.x = 0;
		_confirmationBox.y = 0;
		_confirmationBox.z = -600f;
		CreatePanelUnderlay(_confirmationBox, OTTTDAssets.gcol_deepBlue, OTTTDAssets.gcol_btnBlue);

		UIO_StretchedPanel dividerObj = createCustomObject<UIO_StretchedPanel>("Divider Bottom");
		dividerObj.transform.parent = _confirmationBox.transform;
		dividerObj.initObject("gDividerHorThick", string.Empty, _confirmationBox.w, OTTTDAssets.gcol_btnBlue, 0f, 0f, string.Empty);
		dividerObj.lx = 0;
		// Divider sits one sixth of the box height below centre. At height 250 that is about
		// -41.7.
		dividerObj.ly = -_confirmationBox.h / 6f;
		dividerObj.lz = -25;
		
		MGSpriteString message = createCustomObject<MGSpriteString>("message");
		message.transform.parent = _confirmationBox.transform;
		message.lx = 0f;
		message.ly = 14f;
		message.lz = -10;
		message.alignment = MGSpriteString.stringAlignment.center;
		message.vertAlignment = MGSpriteString.stringVerticalAlignment.center;

		// Message wraps at 90 percent of the box width, which is 405 for the 450-wide box.
		message.lineWidth = (_confirmationBox.w * 0.9f);
		message.setString(inMessage, "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true);
		
		MGBaseObject yesObj = null; 
		MGBaseObject noObj = null; 
		// An empty noText gives a single centred yes button. Otherwise yes and no sit side by
		// side. In both cases focusNo swaps which button gets the orange colour, and orange marks
		// the focused choice.
		if (noText == string.Empty)
		{
			if(focusNo == true)
			{
				yesObj = createFittedLabeledRectangularBtn(yesText.ToUpper(), OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, _confirmationBox, false, _innerPaddingSide * 2f, 1f, "font_OTTTD_heading", string.Empty);
			}
			else
			{
				yesObj = createFittedLabeledRectangularBtn(yesText.ToUpper(), OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _confirmationBox, false, _innerPaddingSide * 2f, 1f, "font_OTTTD_heading", string.Empty);
			}
			
			yesObj.transform.parent = _confirmationBox.transform;
			yesObj.lx = 0.0f;
			// Puts the button's bottom edge 10 units above the bottom edge of the box.
			yesObj.ly = -_confirmationBox.h2 + yesObj.h2 + 10f;
			yesObj.lz = -50f;
			
			// The last argument, 1, becomes intVal. closeConfirmation reads it to tell yes (1)
			// from no (0).
			setObjectInteraction(yesObj, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(closeConfirmation), OTTTDAssets.sfx.sfx_uiPositive, 1.1f, string.Empty, 1); 
		}
		else
		{
			if(focusNo == true)
			{
				yesObj = createFittedLabeledRectangularBtn(yesText.ToUpper(), OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, _confirmationBox, true, _innerPaddingSide * 2f, 1f, "font_OTTTD_heading", string.Empty);
			}
			else
			{
				yesObj = createFittedLabeledRectangularBtn(yesText.ToUpper(), OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _confirmationBox, true, _innerPaddingSide * 2f, 1f, "font_OTTTD_heading", string.Empty);
			}
			
			yesObj.transform.parent = _confirmationBox.transform;
			// Yes is placed left of centre with half an inner padding of gap. The no button
			// mirrors it by negating lx, so the pair is symmetric about the box centre.
			yesObj.lx = -yesObj.w2 - _innerPaddingSide/2f;
			yesObj.ly = -_confirmationBox.h2 + yesObj.h2 + 10f;
			yesObj.lz = -50f;

			setObjectInteraction(yesObj, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(closeConfirmation), OTTTDAssets.sfx.sfx_uiPositive, 1.1f, string.Empty, 1); 
			
			if(focusNo == true)
			{
				noObj = createFittedLabeledRectangularBtn(noText.ToUpper(), OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _confirmationBox, true, _innerPaddingSide * 2f, 1f, "font_OTTTD_heading", string.Empty);
			}
			else
			{
				noObj = createFittedLabeledRectangularBtn(noText.ToUpper(), OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, _confirmationBox, true, _innerPaddingSide * 2f, 1f, "font_OTTTD_heading", string.Empty);
			}
			
			noObj.transform.parent = _confirmationBox.transform;
			noObj.lx = -yesObj.lx;
			noObj.ly = yesObj.ly;
			noObj.lz = -50f;
			
			setObjectInteraction(noObj, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(closeConfirmation), OTTTDAssets.sfx.sfx_uiNegative, 1.1f, string.Empty, 0);
		}

		UI_Transition_Item.TemplatePanelPopup(_confirmationBox.gameObject);
		// yesObj is non-null on both branches. noObj exists only in the two-button case, hence the
		// check before its transition.
		UI_Transition_Item.TemplateButton(yesObj.gameObject, true, 0.3f);

		if(noObj != null)
		{
			UI_Transition_Item.TemplateButton(noObj.gameObject, true, 0.4f);
		}

		UI_Transition_Item.TemplateTextSlide(_confirmationBox.objTitle.transform);

		UI_Transition_Item.Trigger(_confirmationBox.gameObject, UI_Transition_Item.eTriggerType.intro);

		// Moves the whole popup onto the UIMask layer. This is needed when it must show above
		// content drawn by the mask camera.
		if(uiMaskLayer == true)
		{
			MGTools.recursiveLayerChange(_confirmationBox.transform, "UIMask");
		}
	}
	
	/// <summary>
	/// Builds the settings panel and fills every control from current sound, music and gore
	/// settings. The panel is forced onto the UIMask layer, so optionsMenu switches the mask camera
	/// on before calling this.
	/// </summary>
	protected void CreateOptionsPopup(bool allowRestorePurchases = false)
	{
		if(_optionsBox != null)
			_optionsBox.destruct();
		
		CALVAVEX_Tracking.Event("UI", "Open", "Settings");
		
		// Set before building. CloseOptions is what clears it.
		isOpenOptionsMenu = true;
		_optionsBox = createCustomObject<UIO_SlicedPanel>("optionsBox");
		_optionsBox.initObject("gFrameWithTitle", "OPTIONS", 450, 560, OTTTDAssets.gcol_btnBlue, 0f, 0f, "font_OTTTD_heading");
		_optionsBox.x = 0f;
		_optionsBox.y = 0f;
		_optionsBox.z = -550f;
		CreatePanelUnderlay(_optionsBox, OTTTDAssets.gcol_deepBlue, OTTTDAssets.gcol_btnBlue);

		MGBaseObject closeButton = createSpriteNamed("gBtnClose");
		closeButton.transform.parent = _optionsBox.transform;
		// Close button is aligned into the top-right corner of the box, with a 2x tap scale.
		closeButton.x = _optionsBox.borderRight - closeButton.w2;
		closeButton.y = _optionsBox.borderTop - closeButton.h2;
		closeButton.lz = -10;
		setObjectInteraction(closeButton, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(CloseOptions), OTTTDAssets.sfx.sfx_uiNegative, 2f, string.Empty, 1); 
		
		UIO_StretchedPanel soundHeading = createCustomObject<UIO_StretchedPanel>("soundHeading");
		soundHeading.transform.parent = _optionsBox.transform;
		soundHeading.initObject("gTitleBarThin", "SOUND EFFECTS", _optionsBox.w,  OTTTDAssets.gcol_btnBlue ,0f,0f, string.Empty);
		soundHeading.lx = 0f;
		soundHeading.ly = 202f;
		soundHeading.lz = -5f;

		_btnSoundOn = createSpriteNamed("gOptionsHollowButton");
		_btnSoundOn.transform.parent = _optionsBox.transform;
		_btnSoundOn.lx = -_btnSoundOn.w2 + 2f;
		_btnSoundOn.ly = 139.5f;
		setObjectInteraction(_btnSoundOn, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(SetSoundEffects), OTTTDAssets.sfx.sfx_uiSkillUp, 1.2f, string.Empty, 1); 
		
		_btnSoundOff = createSpriteNamed("gOptionsHollowButton");
		_btnSoundOff.transform.parent = _optionsBox.transform;
		_btnSoundOff.lx = _btnSoundOff.w2 - 2f;
		_btnSoundOff.ly = 139.5f;
		// The off button plays no sound on tap, and its intVal 0 tells SetSoundEffects to turn
		// sound off. The on button uses intVal 1.
		setObjectInteraction(_btnSoundOff, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(SetSoundEffects), null, 1.2f, string.Empty, 0); 
		
		MGSpriteString onLabel = createCustomObject<MGSpriteString>("soundOnLabel");
		onLabel.alignment = MGSpriteString.stringAlignment.center;
		onLabel.transform.parent = _btnSoundOn.transform;
		onLabel.setString("ON", "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true);
		onLabel.LPZ();
		MGSpriteString offLabel = createCustomObject<MGSpriteString>("soundOffLabel");
		offLabel.alignment = MGSpriteString.stringAlignment.center;
		offLabel.transform.parent = _btnSoundOff.transform;
		offLabel.setString("OFF", "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true);
		offLabel.LPZ();

		// Initial highlight follows the sound manager's current setting. The active button is
		// tinted btnBlue and pushed forward to lz -20, and the inactive one goes to lz 10.
		MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnSoundOn.gameObject, MGSoundManager.instance._audioSoundOn == true ? OTTTDAssets.gcol_btnBlue : OTTTDAssets.gcol_deepBlue);
		MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnSoundOff.gameObject, MGSoundManager.instance._audioSoundOn == true ? OTTTDAssets.gcol_deepBlue : OTTTDAssets.gcol_btnBlue);
		
		if(MGSoundManager.instance._audioSoundOn == true)
		{
			_btnSoundOn.lz = -20;
			_btnSoundOff.lz = 10;
		}
		else
		{
			_btnSoundOn.lz = 10;
			_btnSoundOff.lz = -20;			
		}

		UIO_StretchedPanel musicHeading = createCustomObject<UIO_StretchedPanel>("musicHeading");
		musicHeading.transform.parent = _optionsBox.transform;
		musicHeading.initObject("gTitleBarThin", "MUSIC", _optionsBox.w, OTTTDAssets.gcol_btnBlue,0f,0f, string.Empty);
		musicHeading.lx = 0f;
		musicHeading.ly = 78f;
		musicHeading.lz = -5f;

		UIO_StretchedPanel musicSliderBack = createCustomObject<UIO_StretchedPanel>("musicSliderBack");
		// The bar is as wide as the two sound buttons together minus 4, so it lines up with them.
		musicSliderBack.initObject("gOptionsMusicSliderBar", string.Empty,_btnSoundOn.w * 2f - 4,  OTTTDAssets.gcol_btnBlue ,0f,0f, string.Empty);
		musicSliderBack.transform.parent = _optionsBox.transform;
		musicSliderBack.lx = 0f;
		musicSliderBack.ly = 20.5f;
		musicSliderBack.lz = -5f;
		MGMeshUtil.setMeshColorOnGameObject(musicSliderBack.gameObject, OTTTDAssets.gcol_btnBlue);
		
		// Keeps the knob 10 units inside each end of the bar. Example: bar w2 150 gives offset
		// 140, so the knob travels from -140 to 140.
		_musicSliderOffset = musicSliderBack.w2 - 10f;

		_btnMusicSlider = createSpriteNamed("gOptionsMusicSlider");
		_btnMusicSlider.transform.parent = _optionsBox.transform;
		// Maps volume 0..1 to -offset..+offset. Example: volume 0.25 and offset 140 give 0.25 *
		// 280 - 140 = -70.
		_btnMusicSlider.lx = MGSoundManager.instance._audioMusicVolume * _musicSliderOffset * 2 - _musicSliderOffset;
		_btnMusicSlider.ly = musicSliderBack.ly;
		_btnMusicSlider.lz = -10;
		setObjectInteraction(_btnMusicSlider, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(ChangeMusicSlider), null, 2f, string.Empty, 0); 
		
		UIO_StretchedPanel gibsHeading = createCustomObject<UIO_StretchedPanel>("gibsHeading");
		gibsHeading.transform.parent = _optionsBox.transform;
		gibsHeading.initObject("gTitleBarThin", "GORE AMOUNT", _optionsBox.w, OTTTDAssets.gcol_btnBlue ,0f,0f, string.Empty);
		gibsHeading.lx = 0f;
		gibsHeading.ly = -37f;
		gibsHeading.lz = -5f;

		string gibName = string.Empty;
		int currentGibSetting = GE_GameData.getGibAmount();
		
		// All four gore buttons are scaled to 0.625 width, so four of them fit in the space of two
		// full buttons.
		Vector3 tempScale =  new Vector3(0.625f, 0.75f, 1);
		
		_btnGibs = new MGBaseObject[4];
		for(int i = 0; i < _btnGibs.Length; i++)
		{
			switch(i)
			{
			case 0:
				gibName = "OFF";
				break;
			case 1:
				gibName = "LOW";
				break;
			case 2:
				gibName = "MED";
				break;
			case 3:
				gibName = "HIGH";
				break;
			}
			_btnGibs[i] = createSpriteNamed("gOptionsHollowButton");
			_btnGibs[i].transform.parent = _optionsBox.transform;
			// The spacing equals the scaled width, so the buttons touch. Example: w 160 gives -150
			// + 100*i, which places them at -150, -50, 50 and 150.
			_btnGibs[i].lx = -_btnGibs[i].w2 * 1.875f + _btnGibs[i].w * 0.625f * i;
			_btnGibs[i].ly = -95f;
			// The button matching the stored gore amount is brought forward and tinted btnBlue.
			// The others sit at lz 10 in deepBlue.
			_btnGibs[i].lz = currentGibSetting == i ? -20 : 10;
			_btnGibs[i].transform.localScale = tempScale; 
			setObjectInteraction(_btnGibs[i], MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(SetGibs), OTTTDAssets.sfx.sfx_uiSubtleClick, 1.2f, string.Empty, i); 
			
			MGSpriteString gibLabel = createCustomObject<MGSpriteString>("gibsLabel" + gibName);
			gibLabel.alignment = MGSpriteString.stringAlignment.center;
			gibLabel.transform.parent = _btnGibs[i].transform;
			gibLabel.setString(gibName, "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true);
			gibLabel.LPZ();

			MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnGibs[i].gameObject, currentGibSetting == i ? OTTTDAssets.gcol_btnBlue : OTTTDAssets.gcol_deepBlue);
		}

		string achievementsFootnoteDescription = string.Empty;
		achievementsFootnoteDescription = "PLAY SERVICES";

		UIO_StretchedPanel achievementsHeading = createCustomObject<UIO_StretchedPanel>("Achievements Heading");
		achievementsHeading.transform.parent = _optionsBox.transform;
		achievementsHeading.initObject("gTitleBarThin", achievementsFootnoteDescription, _optionsBox.w, OTTTDAssets.gcol_btnBlue, 0f, 0f, string.Empty);
		achievementsHeading.lx = 0f;
		achievementsHeading.ly = -152f;
		achievementsHeading.lz = -10f;
		
		// The achievement and leaderboard buttons are created only when the heading text is
		// non-empty.
		if(achievementsFootnoteDescription != string.Empty)
		{

			MGBaseObject openAchievements = createFittedLabeledRectangularBtn("ACHIEVEMENTS", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _optionsBox, true, _innerPaddingSide * 2f, 1f, string.Empty, string.Empty);
			openAchievements.transform.parent = _optionsBox.transform;
			// Achievements button is aligned to the left edge of the box plus one inner padding.
			// The leaderboard button mirrors its lx to the right.
			openAchievements.x = -_optionsBox.w2 + openAchievements.w2 + _innerPaddingSide;
			openAchievements.y = -224f;
			openAchievements.lz = -10f;
			setObjectInteraction(openAchievements, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(OpenGameCenter), null, 1.25f, string.Empty, 0);

			MGBaseObject openLeaderboard = createFittedLabeledRectangularBtn("LEADERBOARDS", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _optionsBox, true, _innerPaddingSide * 2f, 1f, string.Empty, string.Empty);
			openLeaderboard.transform.parent = _optionsBox.transform;
			openLeaderboard.lx = -openAchievements.lx;
			openLeaderboard.y = -224f;
			openLeaderboard.lz = -10f;
			setObjectInteraction(openLeaderboard, MGUIInteraction.interactionPhase.all, new Action<MGUIInteraction>(OpenLeaderboard), null, 1.25f, string.Empty, 0);

			UI_Transition_Item.TemplateButton(openAchievements.gameObject, true, 0.5f);
			UI_Transition_Item.TemplateButton(openLeaderboard.gameObject, true, 0.5f);
		}
		
		// Applied after all children exist, so every control built above also moves to the UIMask
		// layer.
		MGTools.recursiveLayerChange(_optionsBox.transform, "UIMask");
		
		UI_Transition_Item.TemplatePanelPopup(_optionsBox.gameObject);
		UI_Transition_Item.TemplateButton(closeButton.gameObject, false, 0.2f);

		UI_Transition_Item.TemplateButton(_btnMusicSlider.gameObject, false, 0.2f);

		// Only the currently selected sound button gets a transition.
		if(MGSoundManager.instance._audioSoundOn == true)
		{
			UI_Transition_Item.TemplateButton(_btnSoundOn.gameObject, false, 0.3f);
		}
		else
		{
			UI_Transition_Item.TemplateButton(_btnSoundOff.gameObject, false, 0.4f);
		}

		UI_Transition_Item.Trigger(_optionsBox.gameObject, UI_Transition_Item.eTriggerType.intro);
	}

	/// <summary>
	/// Revives dead heroes for free while free revives remain. Each revival happens and is saved at
	/// once; the popups follow one at a time afterwards. Setting the used count to 999 pushes it
	/// past the limit of 3, so every later call returns at the first check.
	/// </summary>
	public void CheckHeroFreeRevive()
	{
		if(GE_GameData.getFreeRevivesUsed() >= 3)
			return;

		// Once level 10 or later is completed, free revives are switched off for good.
		if(GE_GameData.GetLastLevelCompleted() >= 10)
		{
			GE_GameData.setFreeRevivesUsed(999);
			return;
		}

		// Walks hero classes 0 to 6 in order and stops at the first class with no hero.
		for(int i = 0; i < 7; i++)
		{
			if(GE_GameData.getFreeRevivesUsed() >= 3 && GE_GameData.getNumGems() > 0)
				break;

			GE_HeroDataFile _heroData = GE_GameData.getHerobyClass((GE_HeroDataFile.ENUM_HeroClass)i);
			if(_heroData == null)
				break;
			
			// If the player has any gems, or at least 3 heroes are alive, free revives are
			// switched off. The revive queue is also cleared, which drops any popups queued
			// earlier in this call.
			if(GE_GameData.getNumGems() > 0 || GE_GameData.getNumHeroesAlive() >= 3)
			{
				GE_GameData.setFreeRevivesUsed(999);
				heroesToRevive = null;
				break;
			}
			else if(_heroData.IsDead == true)
			{
				if(heroesToRevive == null)
					heroesToRevive = new List<GE_HeroDataFile>();

				heroesToRevive.Add(_heroData);
				// Each dead hero found is queued, counted as one free revive, revived and saved
				// before the loop moves on.
				GE_GameData.setFreeRevivesUsed(GE_GameData.getFreeRevivesUsed() + 1);
				_heroData.ReviveHero();
				GE_GameData.dataSave_heroTeam();
			}
		}

		if(heroesToRevive != null && heroesToRevive.Count > 0)
		{
			// Only the first queued hero's popup is shown here. Closing it through
			// closeFreeRevivePopup shows the next one.
			createFreeRevivePopup(heroesToRevive[0], true);
			heroesToRevive.RemoveAt(0);
		}
	}

	/// <summary>
	/// The four unlock popups share this pattern. Each replaces the single _newUnlockBox, is
	/// parented to the screen itself rather than the header container, is placed at ly 5 and lz
	/// -300, and plays its popup intro.
	/// </summary>
	protected MGBaseObject createFreeRevivePopup(GE_HeroDataFile inHeroData, bool isMaskLayer)
	{
		if(_newUnlockBox != null)
			_newUnlockBox.destruct();

		// Its close callback is closeFreeRevivePopup, which is what advances through
		// heroesToRevive.
		_newUnlockBox = createCustomObject<UIO_UnlockReviveCell>("freeRevive");	
		(_newUnlockBox as UIO_UnlockReviveCell).initGridCell(inHeroData, 700, closeFreeRevivePopup); 	
		
		_newUnlockBox.transform.parent = this.transform;
		_newUnlockBox.LPZ();
		
		_newUnlockBox.ly = 5f;
		_newUnlockBox.lz = -300f;		
		
		if(isMaskLayer == true)
		{
			MGTools.recursiveLayerChange(_newUnlockBox.transform, "UIMask");
		}
		
		UI_Transition_Item.TemplatePanelPopup(_newUnlockBox.gameObject);
		
		UI_Transition_Item.Trigger(_newUnlockBox.gameObject, UI_Transition_Item.eTriggerType.intro);
		
		return _newUnlockBox;
	}
	
	/// <summary>
	/// Yes and no callbacks go straight to the cell. Closing it is up to the caller, for example
	/// through closeUnlockPopup.
	/// </summary>
	protected MGBaseObject createWeaponUnlockPopup(GE_HeroDataFile inHeroData, GE_BaseWeapon inWeapon, bool isMaskLayer, Action<MGUIInteraction> inCallbackYes, Action<MGUIInteraction> inCallbackNo = null)
	{
		if(_newUnlockBox != null)
			_newUnlockBox.destruct();
		
		_newUnlockBox = createCustomObject<UIO_UnlockWeaponCell>("unlockWeapon");	
		(_newUnlockBox as UIO_UnlockWeaponCell).initGridCell(inHeroData, inWeapon, 700, inCallbackYes, inCallbackNo); 	
		
		_newUnlockBox.transform.parent = this.transform;
		_newUnlockBox.LPZ();
		
		_newUnlockBox.ly = 5f;
		_newUnlockBox.lz = -300f;		
		
		if(isMaskLayer == true)
		{
			MGTools.recursiveLayerChange(_newUnlockBox.transform, "UIMask");
		}
		
		UI_Transition_Item.TemplatePanelPopup(_newUnlockBox.gameObject);
		
		UI_Transition_Item.Trigger(_newUnlockBox.gameObject, UI_Transition_Item.eTriggerType.intro);
		
		return _newUnlockBox;
	}

	protected MGBaseObject createArmourUnlockPopup(GE_HeroDataFile inHeroData, GE_BaseArmour inArmour, bool isMaskLayer, Action<MGUIInteraction> inCallbackYes, Action<MGUIInteraction> inCallbackNo = null)
	{
		if(_newUnlockBox != null)
			_newUnlockBox.destruct();
		
		_newUnlockBox = createCustomObject<UIO_UnlockArmourCell>("unlockArmour");	
		(_newUnlockBox as UIO_UnlockArmourCell).initGridCell(inHeroData, inArmour, 700, inCallbackYes, inCallbackNo); 	

		_newUnlockBox.transform.parent = this.transform;
		_newUnlockBox.LPZ();
		
		_newUnlockBox.ly = 5;
		_newUnlockBox.lz = -300f;
		
		if(isMaskLayer == true)
		{
			MGTools.recursiveLayerChange(_newUnlockBox.transform, "UIMask");
		}
		
		UI_Transition_Item.TemplatePanelPopup(_newUnlockBox.gameObject);
		
		UI_Transition_Item.Trigger(_newUnlockBox.gameObject, UI_Transition_Item.eTriggerType.intro);
		
		return _newUnlockBox;
	}

	protected MGBaseObject createSkillUnlockPopup(GE_HeroDataFile inHeroData, bool isMaskLayer, Action<MGUIInteraction> inCallbackYes, Action<MGUIInteraction> inCallbackNo = null)
	{
		if(_newUnlockBox != null)
			_newUnlockBox.destruct();
		
		_newUnlockBox = createCustomObject<UIO_UnlockSkillCell>("unlockSkill");	
		(_newUnlockBox as UIO_UnlockSkillCell).initGridCell(inHeroData, inCallbackYes, inCallbackNo); 	
		
		_newUnlockBox.transform.parent = this.transform;
		_newUnlockBox.LPZ();
		
		_newUnlockBox.ly = 5;
		_newUnlockBox.lz = -300f;		
		
		if(isMaskLayer == true)
		{
			MGTools.recursiveLayerChange(_newUnlockBox.transform, "UIMask");
		}
		
		UI_Transition_Item.TemplatePanelPopup(_newUnlockBox.gameObject);
		
		UI_Transition_Item.Trigger(_newUnlockBox.gameObject, UI_Transition_Item.eTriggerType.intro);
		
		return _newUnlockBox;
	}
	
	/// <summary>
	/// On release it shows the next queued revive popup, which replaces this one through
	/// _newUnlockBox. When the queue is empty it clears the queue and destroys the popup.
	/// </summary>
	protected void closeFreeRevivePopup(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.up:
		{
			if(heroesToRevive != null && heroesToRevive.Count > 0)
			{
				createFreeRevivePopup(heroesToRevive[0], true);
				heroesToRevive.RemoveAt(0);
			}
			else
			{
				heroesToRevive = null;
				closeUnlockPopup(uiInteraction);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Destroys the current unlock popup on release but leaves the field pointing at it.
	/// </summary>
	protected void closeUnlockPopup(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.up:
			_newUnlockBox.destruct();
			break;
		}
	}

	/// <summary>
	/// Acts only on release. intVal 1 runs the yes callback and 0 the no callback, each passed -1.
	/// After the callback, whatever box _confirmationBox holds at that moment is destroyed and the
	/// field cleared.
	/// </summary>
	public void closeConfirmation(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down:
			break;
		case MGUIInteraction.interactionPhase.up:
			if(uiInteraction.intVal == 1 && _confirmationCallbackYes != null)
				_confirmationCallbackYes(-1);
			
			if(uiInteraction.intVal == 0 && _confirmationCallbackNo != null)
				_confirmationCallbackNo(-1);
				
			_confirmationBox.destruct();
			_confirmationBox = null;
			break;
		}
	}
	
	/// <summary>
	/// On release it records this screen's key in GE_Main.iapBackScreen, logs a tracking event and
	/// opens the "iAP" screen.
	/// </summary>
	public virtual void addMoney(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down: 
			break;
		case MGUIInteraction.interactionPhase.up:
			GE_Main.instance.iapBackScreen = this.screenKey;
			CALVAVEX_Tracking.Event("UI", "Open", "iAP screen");
			UI_MenuSystem.instance.openUIScreen("iAP", string.Empty);
			break;
		}
	}
	
	/// <summary>
	/// goBackHandler is called only on release. The down phase does nothing, so pressing and
	/// dragging off the button has no effect.
	/// </summary>
	protected void goBack(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down: 
			break;
		case MGUIInteraction.interactionPhase.up:
			goBackHandler();
			break;
		}
	}
	
	/// <summary>
	/// Opens the platform achievements view on release. OpenLeaderboard does the same for scores,
	/// passing an empty board name.
	/// </summary>
	private void OpenGameCenter(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down: 
			break;
		case MGUIInteraction.interactionPhase.up:
			CALVAVEX_ScoresAndAchievements.AchievementsShowAll();
			break;
		}	
	}
	
	private void OpenLeaderboard(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down: 
			break;
		case MGUIInteraction.interactionPhase.up:
			CALVAVEX_ScoresAndAchievements.ScoresShow(string.Empty);
			break;
		}
	}
	
	private void RestorePurchases(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down: 
			break;
		case MGUIInteraction.interactionPhase.up:
			break;
		}
	}

	/// <summary>
	/// Revives the hero whose name is in the interaction's stringVal. Nothing happens when no hero
	/// matches or the gem balance is below the revive cost.
	/// </summary>
	public virtual void reviveHero(MGUIInteraction uiInteraction)
	{
		GE_HeroDataFile _heroData = GE_GameData.getHeroByName(uiInteraction.stringVal);
		if(_heroData == null)
			return;

		if(GE_GameData.getNumGems() >= _heroData.GetReviveCost())
		{
			MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_uiSkillUp);
			
			GE_GameData.spendGems(_heroData.GetReviveCost());
			_heroData.ReviveHero();
			AchievementManager.AchievementHeroRevived();
			
			// Needs _currencyClip, so it works only on screens whose header was built with
			// showMoneyObjects.
			_currencyClip.setCurrencyDisplay(GE_GameData.getNumHeroCoins(), GE_GameData.getNumGems(), false);
			GE_GameData.dataSave_heroTeam();
			
			// Intro transitions are switched off before the screen rebuilds, so the revived state
			// appears without replaying the entry animations.
			UI_Transition_Item._triggerTransitions = false;
			destructObjects();
			createScreenArrangement();
		}
	}

	protected void optionsMenu(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.up: 

			// The mask camera is enabled first, because CreateOptionsPopup puts the whole panel on
			// the UIMask layer.
			UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive(true);
			CreateOptionsPopup(true);
			break;
		}
	}
	
	/// <summary>
	/// On release it saves the sound settings, reapplies music volume, and destroys the panel.
	/// "settingsStored" is set to 1 along with the values; the sound flag is saved as 1 or 0 and
	/// the volume as the 0..1 slider value.
	/// </summary>
	public void CloseOptions(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.up:
			UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive(false);

			isOpenOptionsMenu = false;

			MGLocalStorage.setGlobalFloat("settingsStored", 1.0f);
			MGLocalStorage.setGlobalFloat("soundOn", MGSoundManager.instance._audioSoundOn == true ? 1 : 0);
			MGLocalStorage.setGlobalFloat("musicVolume", MGSoundManager.instance._audioMusicVolume);
			
			MGSoundManager.instance.ChangeMusicVolume();
			
			_optionsBox.destruct();
			_optionsBox = null;
			break;
		}
	}

	/// <summary>
	/// intVal 1 turns sound on and intVal 0 turns it off. Each branch re-tints both buttons and
	/// swaps their z so the selected one is in front, then writes the flag to the sound manager.
	/// Nothing is saved until CloseOptions.
	/// </summary>
	private void SetSoundEffects(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.up:
			if(uiInteraction.intVal == 1)
			{
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnSoundOn.gameObject, OTTTDAssets.gcol_btnBlue);
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnSoundOff.gameObject, OTTTDAssets.gcol_deepBlue);
				
				_btnSoundOn.lz = -20;
				_btnSoundOff.lz = -10;
				
				MGSoundManager.instance._audioSoundOn = true;
			}
			
			if(uiInteraction.intVal == 0)
			{
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnSoundOn.gameObject, OTTTDAssets.gcol_deepBlue);
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnSoundOff.gameObject, OTTTDAssets.gcol_btnBlue);
					
				_btnSoundOn.lz = -10;
				_btnSoundOff.lz = -20;
					
				MGSoundManager.instance._audioSoundOn = false;
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Passes the tapped index to GE_Main.SetGibsAmount, then highlights only that button and moves
	/// it to lz -20 with the rest at -10.
	/// </summary>
	private void SetGibs(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.up:
			GE_Main.SetGibsAmount(uiInteraction.intVal);

			for(int i = 0; i < _btnGibs.Length; i++)
			{
				_btnGibs[i].lz = uiInteraction.intVal == i ? -20 : -10;
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_btnGibs[i].gameObject, uiInteraction.intVal == i ? OTTTDAssets.gcol_btnBlue : OTTTDAssets.gcol_deepBlue);
			}
			break;
		}
	}

	/// <summary>
	/// Only tracks whether the knob is held. The knob itself moves in handleMoved, and releasing
	/// outside the knob also ends the drag.
	/// </summary>
	private void ChangeMusicSlider(MGUIInteraction uiInteraction)
	{
		switch(uiInteraction.currentPhase)
		{
		case MGUIInteraction.interactionPhase.down: 
			_dragPending = true;
			break;
		case MGUIInteraction.interactionPhase.up: 
			_dragPending = false;
			break;
		case MGUIInteraction.interactionPhase.upOutside: 
			_dragPending = false;
			break;
		}
	}

	/// <summary>
	/// While dragging, the knob follows the pointer's x relative to screen centre, clamped to plus
	/// or minus _musicSliderOffset. Volume comes from the inverse of the mapping used at creation.
	/// Example: offset 140 and lx -70 give (-70 + 140) / 280 = 0.25. Any move also rotates the hero
	/// in an open unlock popup if that popup is a UIO_BaseDeadCell. The method always returns
	/// false.
	/// </summary>
	public override bool handleMoved(Vector3 tVec, Vector3 tPosition) 
	{
		if (_dragPending == true && _optionsBox != null)
		{
			_btnMusicSlider.lx = Mathf.Clamp(tPosition.x - (Screen.width * 0.5f), -_musicSliderOffset, _musicSliderOffset);
			MGSoundManager.instance._audioMusicVolume = (_btnMusicSlider.lx + _musicSliderOffset) / (_musicSliderOffset * 2);

			MGSoundManager.instance.ChangeMusicVolume();
		}

		if(_newUnlockBox != null)
		{
			UIO_BaseDeadCell _popUp = _newUnlockBox as UIO_BaseDeadCell;
			if (_popUp != null)
				_popUp.RotateHero(tVec);
		}

		return false;
	}

	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		return base.handleMouseWheel(wDelta, mousePosition);
	}

	public override void Update()
	{
		base.Update();
	}

}
