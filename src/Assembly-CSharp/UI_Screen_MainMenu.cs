/*
 * Builds the title screen: background art, a logo, a version label, a start button, options and
 * credits buttons and three link buttons. Each button is wired through setObjectInteraction to a
 * handler that acts only on the up phase. Title textures are held only between openScreen and
 * closeScreen. On first launch the arrangement caches an ad, and startGame records the first start
 * and shows that ad unless the premium flag is set. The back handler first asks for confirmation
 * and quits on a second back press.
 */
using UnityEngine;

public class UI_Screen_MainMenu : UI_Screen_BaseOTTTDMenuScreen
{
	/// <summary>
	/// Counted on each logo release while _debugEnabled is false.
	/// </summary>
	private int _devMenuTap;

	private MGSpriteString _vnum;

	private bool _debugEnabled;

	private MGBaseObject _debugScientist;

	/// <summary>
	/// Static, so the load-timing event is sent once per process however often the menu is rebuilt.
	/// </summary>
	private static bool tracking_tracked_startTime;

	public override void openScreen()
	{
		// Paired with the unload in closeScreen.
		OTTTDAssets.instance.LoadTitleTextures();
		base.openScreen();
	}

	public override void closeScreen()
	{
		OTTTDAssets.instance.UnloadTitleTextures();
		base.closeScreen();
	}

	protected override void createScreenArrangement()
	{
		UI_MenuSystem.instance.DestructBG(true);
		base.isOpenOptionsMenu = false;
		MGBaseObject mGBaseObject = createSpriteNamed("gBG");
		// Scales the background so its width matches the ratio-adjusted base width plus 10%; e.g.
		// a base width of 1136 and a sprite width of 1024 give 1136/1024 × 1.1 ≈ 1.22.
		mGBaseObject.transform.localScale = Vector3.one * (MGDeviceData.ratioAdjustedBaseWidth() / mGBaseObject.w) * 1.1f;
		MGBaseObject mGBaseObject2 = createSpriteNamed("gLogo");
		// Adding the half width and half height offsets from the borders, so the logo's edges sit
		// 100 in from the left and 50 down from the top.
		mGBaseObject2.x = leftBorder + mGBaseObject2.w2 + 100f;
		mGBaseObject2.y = topBorder - mGBaseObject2.h2 - 50f;
		setObjectInteraction(mGBaseObject2, MGUIInteraction.interactionPhase.all, showDevMenu, null, 1.1f);
		MGBaseObject mGBaseObject3 = createSpriteNamed("gHorde");
		mGBaseObject3.transform.localScale = Vector3.one * 1.3f;
		mGBaseObject3.x = rightBorder - mGBaseObject3.w2 + 2f;
		mGBaseObject3.y = topBorder - mGBaseObject3.h2;
		MGBaseObject mGBaseObject4 = createSpriteNamed("gHero");
		mGBaseObject4.x = leftBorder + mGBaseObject4.w2 - 3f;
		// Drops the hero so its bottom lines up with the bottom of the horde art.
		mGBaseObject4.y = mGBaseObject3.y - mGBaseObject3.h2 + mGBaseObject4.h2;
		MGBaseObject mGBaseObject5 = createSpriteNamed("gGroundA");
		// Places the ground piece just right of the hero with its bottom on the hero's bottom.
		mGBaseObject5.x = mGBaseObject4.x + mGBaseObject4.w2 + mGBaseObject5.w2;
		mGBaseObject5.y = mGBaseObject4.y - mGBaseObject4.h2 + mGBaseObject5.h2;
		UIO_SlicedPanel uIO_SlicedPanel = createCustomObject<UIO_SlicedPanel>("Ground Stretch");
		// Sized 10% larger than the full width and the gap from the hero's bottom to the screen's
		// bottom, so the fill overlaps the edges.
		uIO_SlicedPanel.initObject("gGroundStretch", string.Empty, width * 1.1f, (mGBaseObject4.borderBottom - bottomBorder) * 1.1f, Color.black);
		uIO_SlicedPanel.x = 0f;
		// Puts the panel's top 1 unit above the hero's bottom so no seam shows between them.
		uIO_SlicedPanel.y = mGBaseObject4.borderBottom - uIO_SlicedPanel.h2 + 1f;
		_vnum = createCustomObject<MGSpriteString>("vnum");
		_vnum.alignment = MGSpriteString.stringAlignment.center;
		_vnum.x = mGBaseObject2.x;
		_vnum.y = topBorder - 20f;
		_vnum.z = -5f;
		string empty = string.Empty;
		// The platform prefix is fixed, whatever the initial value.
		empty = "Android ";
		_vnum.setString(empty + "v " + GE_GameData.game_version, "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
		// Stays hidden until the logo is released in showDevMenu.
		_vnum.visible = false;
		MGBaseObject mGBaseObject6 = createLabeledRectangularBtn("START GAME", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1.4f, 1.4f, "font_OTTTD_heading");
		mGBaseObject6.y = bottomBorder + mGBaseObject6.h2 + 100f;
		setObjectInteraction(mGBaseObject6, MGUIInteraction.interactionPhase.all, startGame, OTTTDAssets.sfx.sfx_uiPositive, 1.5f);
		MGBaseObject mGBaseObject7 = createSpriteNamed("gBtnOptions");
		mGBaseObject7.x = leftBorder + mGBaseObject7.w2 + _paddingSide;
		mGBaseObject7.y = bottomBorder + mGBaseObject7.h2 + _paddingVertical;
		setObjectInteraction(mGBaseObject7, MGUIInteraction.interactionPhase.all, optionsMenu, OTTTDAssets.sfx.sfx_uiPositive, 2f);
		MGBaseObject mGBaseObject8 = createSpriteNamed("gBtnCredits");
		mGBaseObject8.x = rightBorder - mGBaseObject8.w2 - _paddingSide;
		mGBaseObject8.y = bottomBorder + mGBaseObject8.h2 + _paddingVertical;
		setObjectInteraction(mGBaseObject8, MGUIInteraction.interactionPhase.all, creditsMenu, OTTTDAssets.sfx.sfx_uiPositive, 2f);
		MGBaseObject mGBaseObject9 = createSpriteNamed("gBtnForum");
		mGBaseObject9.x = mGBaseObject8.x;
		// Negating the credits button's y mirrors it about y = 0, putting the forum button at the
		// top right.
		mGBaseObject9.y = 0f - mGBaseObject8.y;
		// The trailing string comes back to followLink as uiInteraction.stringVal.
		setObjectInteraction(mGBaseObject9, MGUIInteraction.interactionPhase.all, followLink, OTTTDAssets.sfx.sfx_uiNegative, 1.25f, "http://www.studio.example/forum/");
		MGBaseObject mGBaseObject10 = createSpriteNamed("gBtnFacebook");
		// The social buttons chain leftward from the forum button, each spaced by the inner
		// padding.
		mGBaseObject10.x = mGBaseObject9.borderLeft - mGBaseObject10.w2 - _innerPaddingSide;
		mGBaseObject10.y = mGBaseObject9.y;
		setObjectInteraction(mGBaseObject10, MGUIInteraction.interactionPhase.all, followLink, OTTTDAssets.sfx.sfx_uiNegative, 1.25f, "http://www.facebook.com/ExampleStudio");
		MGBaseObject mGBaseObject11 = createSpriteNamed("gBtnTwitter");
		mGBaseObject11.x = mGBaseObject10.borderLeft - mGBaseObject11.w2 - _innerPaddingSide;
		mGBaseObject11.y = mGBaseObject9.y;
		setObjectInteraction(mGBaseObject11, MGUIInteraction.interactionPhase.all, followLink, OTTTDAssets.sfx.sfx_uiNegative, 1.25f, "http://twitter.com/examplestudio");
		mGBaseObject6.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		// The start button is templated with true and the other buttons with false.
		UI_Transition_Item.TemplateButton(mGBaseObject6.gameObject, true);
		mGBaseObject9.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		mGBaseObject10.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		mGBaseObject11.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		mGBaseObject8.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		mGBaseObject7.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		UI_Transition_Item.TemplateButton(mGBaseObject9.gameObject, false);
		UI_Transition_Item.TemplateButton(mGBaseObject10.gameObject, false);
		UI_Transition_Item.TemplateButton(mGBaseObject11.gameObject, false);
		UI_Transition_Item.TemplateButton(mGBaseObject8.gameObject, false);
		UI_Transition_Item.TemplateButton(mGBaseObject7.gameObject, false);
		if (!tracking_tracked_startTime)
		{
			tracking_tracked_startTime = true;
			// Seconds since startup, converted to whole milliseconds.
			CALVAVEX_Tracking.Timing("Game_Timing", "Loaded", Mathf.RoundToInt(Time.realtimeSinceStartup * 1000f));
		}
		// The launch ad is cached only until startGame writes the first-start flag.
		if (MGLocalStorage.getGlobalFloat("gameStartedFirstTime", 0f) == 0f)
		{
			CALVAVEX_Ads.CacheInterstitial("game_launch");
		}
	}

	/// <summary>
	/// Each release shows the version label.
	/// </summary>
	private void showDevMenu(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			_vnum.visible = true;
			if (!_debugEnabled)
			{
				_devMenuTap++;
			}
		}
	}

	/// <summary>
	/// The save-slot screen opens before the ad is shown. Writing the flag to 1 limits the ad to
	/// the first start, and any non-zero premiumUnlock skips it.
	/// </summary>
	private void startGame(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			UI_MenuSystem.instance.openUIScreen("saveSlot", string.Empty);
			if (MGLocalStorage.getGlobalFloat("gameStartedFirstTime", 0f) == 0f)
			{
				MGLocalStorage.setGlobalFloat("gameStartedFirstTime", 1f);
				if (MGLocalStorage.getGlobalFloat("premiumUnlock", 0f) == 0f)
				{
					CALVAVEX_Ads.ShowInterstitial("game_launch", 0f);
				}
			}
		}
	}

	/// <summary>
	/// Acts only on the up phase, as the other handlers do.
	/// </summary>
	private void RestorePurchases(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			CALVAVEX_Iap.RestorePurchases();
		}
	}

	private void creditsMenu(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			UI_MenuSystem.instance.openUIScreen("credits", string.Empty);
		}
	}

	private void manageTeam(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			UI_MenuSystem.instance.openUIScreen("manageTeam", string.Empty);
		}
	}

	private void followLink(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			// The event is logged before the URL is opened.
			CALVAVEX_Tracking.Event("UI", "Social Media", uiInteraction.stringVal, -1);
			Application.OpenURL(uiInteraction.stringVal);
		}
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// With no confirmation box open, back opens the quit prompt; pressing back while it is open
	/// quits directly.
	/// </summary>
	public override void goBackHandler()
	{
		if (_confirmationBox == null)
		{
			createConfirmationPopup("QUIT GAME", "Really quit playing OTTTD?", "QUIT", confirmQuit, "CANCEL", null, true, false);
		}
		else
		{
			confirmQuit();
		}
	}

	/// <summary>
	/// The parameter is ignored; its default lets goBackHandler call this without an argument.
	/// </summary>
	private void confirmQuit(int val = -1)
	{
		Application.Quit();
	}
}
