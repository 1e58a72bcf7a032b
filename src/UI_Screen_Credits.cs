/*
 * Builds a credits roll inside a framed panel and moves it every frame. createScreenArrangement
 * stacks headings, logos and name lists downward through AddLogo, AddCreditsContent and AddSpace,
 * which all move the shared _yStack cursor, so _yStack ends at the lowest point of the roll.
 * Update places the container from _scrollPos. That value auto-scrolls after a delay, takes
 * momentum from drags reported by SlideCredits and handleMoved, and is clamped between _yStack and
 * 250. Once the end is reached and a pause runs out, the screen returns to the main menu.
 */
using UnityEngine;

public class UI_Screen_Credits : UI_Screen_BaseOTTTDMenuScreen
{

	/// <summary>
	/// Gaps taken off _yStack above each new item. AddLogo leaves 150 above its heading, 40 above
	/// its first logo and 100 above later logos. AddCreditsContent leaves 60 above its heading, 30
	/// above its first line and 10 above later lines.
	/// </summary>
	const float _logoAfterHeadingHeight = 40f;
	const float _logoAfterLogoHeight = 100f;
	const float _headingAfterLogoHeight = 150f;
	const float _headingAfterTextHeight = 60f;
	const float _textAfterHeadingHeight = 30f;
	const float _textAfterTextHeight = 10f;

	MGBaseObject _creditsContainer;
	/// <summary>
	/// Layout cursor that starts at 250 and moves down past each item; after layout it is the
	/// lowest scroll position Update allows.
	/// </summary>
	float _yStack;
	/// <summary>
	/// Seconds to wait before auto-scroll starts or resumes; drags reset it to 0.5 and opening a
	/// link resets it to 1.
	/// </summary>
	float _scrollStartDelay;
	/// <summary>
	/// The container sits at y = -_scrollPos, so lowering this value moves the credits up.
	/// </summary>
	float _scrollPos;
	float _scrollSpeed;
	float _scrollEndDelay;
	bool _dragPending;
	/// <summary>
	/// Vertical drag distance since the press. Over 20 counts as a scroll; under 20 at release
	/// counts as a tap for links.
	/// </summary>
	float _dragBuffer;
	float _dragSpeed;
	/// <summary>
	/// Set by a drag over 20 units or at the end of the roll; the end-of-roll achievement call only
	/// happens while it is false.
	/// </summary>
	bool _creditsScrolled;

	#region BaseScreen set up and tear down

	public override void openScreen()
	{
		OTTTDAssets.instance.LoadCreditsTextures();
		base.openScreen();
	}
	public override void closeScreen()
	{
		OTTTDAssets.instance.UnloadCreditsTextures();
		base.closeScreen();
	}
	#endregion

	#region Base Arrangement
	protected override void createScreenArrangement()
	{
		// Turns on the mask-layer camera; the content and fade strips are put on the UIMask layer
		// further down.
		UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive( true );

		// Each build resets the cursor and timers, so the roll starts from the top with a 1.5 s
		// start delay and a 5 s end delay.
		_yStack = 250f;
		_scrollStartDelay = 1.5f;
		_scrollPos = 0f;
		_scrollSpeed = 100f;
		_scrollEndDelay = 5f;

		createBaseElementsWithScreenTitle( "CREDITS", false, false );
		UI_Transition_Item.TemplateTextSlide( GetComponentInChildren<MGSpriteString>().transform );
		UIO_SlicedPanel creditsFrame = createCustomObject <UIO_SlicedPanel>( "credsFrame" );
		creditsFrame.initObject( "gFrame", string.Empty, width - _paddingSide * 2, GetFullPanelHeight(), OTTTDAssets.gcol_btnBlue );
		creditsFrame.transform.parent = transform;
		creditsFrame.LPZ();
		creditsFrame.y = bottomBorder + creditsFrame.h2 + _paddingVertical;
		creditsFrame.lz = -25f;
		setObjectInteraction( creditsFrame, MGUIInteraction.interactionPhase.all, SlideCredits, null, 1f, string.Empty, -1 );

		_creditsContainer = createCustomObject<MGBaseObject>( "credsContentContainer" );
		_creditsContainer.transform.parent = creditsFrame.transform;
		_creditsContainer.z = -50f;

		AddLogo( "GAME BY", new CreditsLogo( "gLogoCALVAVEX", "http://www.studio.example" ) );
		AddLogo( "IN PARTNERSHIP WITH", new CreditsLogo( "gLogoSoap", "http://partner.example" ) );
		AddLogo( "SUPPORTED BY", new CreditsLogo( "gLogoScreenAus", "www.screenaustralia.gov.au" ), new CreditsLogo( "gLogoScreenNsw", "www.screen.nsw.gov.au" ) );
		AddLogo( "MUSIC BY", new CreditsLogo( "gLogoBatterie", "http://music.example/" ) );
		AddLogo( "VOICES", new CreditsLogo( "gLogoLantaVia", "http://voices.example" ) );

		AddSpace( _headingAfterLogoHeight );

		AddCreditsContent( "EXECUTIVE PRODUCERS", "DANA HOLT", "CHRIS PAYNE" );
		AddSpace( 50f );
		AddCreditsContent( "GAME DESIGN & BUILD", "SAM FORD" );
		AddCreditsContent( "ART, IDEAS (& SIDEBURNS)", "NIKO BRANDT" );
		AddCreditsContent( "3D / TECHNICAL ASSISTANCE", "PIETER VOSS" );
		AddCreditsContent( "DESIGN", "KARL HUBER", "OWEN MARSH", "RYAN COLE" );
		AddCreditsContent( "LEVEL DESIGN", "SAM FORD", "CLARA BENNET", "NIKO BRANDT", "NORA SZABO" );
		AddCreditsContent( "WRITING", "DIEGO MORALES" );
		AddCreditsContent( "ANIMATION", "KEVIN HO", "DEREK TAN WEI");
		AddCreditsContent( "TESTING / QA", "CLARA BENNET", "VICTOR GRAY" );
		AddCreditsContent( "3D ASSISTANCE", "JASPER QUINN" );
		AddCreditsContent( "UI ASSISTANCE", "PAUL HARDY" );

		AddSpace( _headingAfterLogoHeight );

		AddCreditsContent( "SPECIAL THANKS TO", "OSCAR FINCH", "GLEN PARKER", "TODD BARNES", "MAREK KOWALSKI", "HUGO LANE", "IVAN PETROV", "HENRY LIU", "FELIX RAUDA", "NORA SZABO", "DEAN PRICE", "LUKE STONE", "NEIL FOSTER", "THAT OTHER GUY");
		

		// Drops the cursor by half the screen height before the closing logo, then raises the
		// final _yStack by 150 above where AddLogo left it, which moves Update's scroll limit.
		_yStack -= height * 0.5f;
		AddLogo( "", new CreditsLogo( "gLogoCALVAVEX", "http://www.studio.example" ) );
		_yStack += _headingAfterLogoHeight;

		// Runs after all content is added, so every child of the container moves to UIMask; the
		// fade strips made afterwards set their own layer.
		MGTools.recursiveLayerChange( _creditsContainer.transform, "UIMask" );
	
		// Strip across the frame's top edge: scaled to the screen width and five times its height,
		// overlapping the border by 3 units, with the mask occluder material. It is positioned
		// while under the container, then reparented to the frame so it does not scroll with the
		// content.
		MGBaseObject topFade = createSpriteNamed("gWhiteSquare");
		topFade.transform.parent = _creditsContainer.transform;
		topFade.transform.localPosition = new Vector3 (0, 0, 0);
		topFade.transform.localScale = new Vector3 (width / topFade.w, 5f, 1f);
		topFade.y = creditsFrame.borderTop + topFade.h2 - 3f;
		topFade.z = -100f;
		topFade.transform.parent = creditsFrame.transform;
		MeshRenderer tf_mr = topFade.GetComponent<MeshRenderer> ();
		if ( tf_mr != null ) 
		{	    
			tf_mr.material = OTTTDAssets.instance.mat_maskOccluder;
		}
		topFade.gameObject.layer = LayerMask.NameToLayer ("UIMask");
		topFade.transform.parent = creditsFrame.transform;

		MGBaseObject bottomFade = createSpriteNamed ("gWhiteSquare");
		bottomFade.transform.parent = _creditsContainer.transform;
		bottomFade.transform.localPosition = new Vector3 (0, 0, 0);
		bottomFade.transform.localScale = new Vector3 (width / bottomFade.w, 5f, 1f);
		bottomFade.y = creditsFrame.borderBottom - bottomFade.h2 + 3f;
		bottomFade.z = -100f;
		bottomFade.transform.parent = creditsFrame.transform;
		MeshRenderer bf_mr = bottomFade.GetComponent<MeshRenderer> ();
		if (bf_mr != null) 
		{	    
			bf_mr.material = OTTTDAssets.instance.mat_maskOccluder;
		}
		bottomFade.gameObject.layer = LayerMask.NameToLayer ("UIMask");
		bottomFade.transform.parent = creditsFrame.transform;


		UI_Transition_Item.TemplatePanelPopup( creditsFrame.gameObject );
	}


	/// <summary>
	/// Each item is placed below the cursor, and _yStack then moves to that item's lBorderBottom.
	/// For example, from 250 a heading with h2 of 15 gets ly 250 - 15 - 150 = 85. An empty title
	/// adds only logos, and the first one then sits 40 below the cursor.
	/// </summary>
	private void AddLogo( string title, params CreditsLogo[] logos )
	{
		if ( title != string.Empty )
		{
			MGSpriteString musicLogoMsg = createCustomObject<MGSpriteString>( "musicByMsg" );
			musicLogoMsg.transform.parent = _creditsContainer.transform;
			musicLogoMsg.alignment = MGSpriteString.stringAlignment.center;
			musicLogoMsg.lineWidth = width - _paddingSide * 2;
			musicLogoMsg.setString( title, "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true );
			musicLogoMsg.LPZ();
			musicLogoMsg.ly = _yStack - musicLogoMsg.h2 - _headingAfterLogoHeight;
			_yStack = musicLogoMsg.lBorderBottom;
		}

		for ( int i = 0; i < logos.Length; i ++ )
		{
			MGBaseObject musicLogo = createSpriteNamed( logos[ i ].name );
			musicLogo.transform.parent = _creditsContainer.transform;
			musicLogo.LPZ();
			musicLogo.ly = _yStack - musicLogo.h2 - ( i == 0 ? _logoAfterHeadingHeight : _logoAfterLogoHeight );
			_yStack = musicLogo.lBorderBottom;

			// Only logos with a url get a tap handler; ExternalLink opens the interaction's
			// stringVal.
			if ( logos[ i ].url != string.Empty )
			{
				setObjectInteraction( musicLogo, MGUIInteraction.interactionPhase.all, ExternalLink, OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, logos[ i ].url, -1 );
			}
		}
	}

	/// <summary>
	/// Empty entries are skipped, but the gap is chosen by index, so if entry 0 is empty the next
	/// shown line gets the 10 gap.
	/// </summary>
	private void AddCreditsContent( string title, params string[] contents )
	{
		if ( title != string.Empty )
		{
			MGSpriteString titleMsg = createCustomObject<MGSpriteString>( "title" );
			titleMsg.transform.parent = _creditsContainer.transform;
			titleMsg.alignment = MGSpriteString.stringAlignment.center;
			titleMsg.lineWidth = width - _paddingSide * 2;
			titleMsg.setString( title, "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true );
			titleMsg.LPZ();
			titleMsg.ly = _yStack - titleMsg.h2 - _headingAfterTextHeight;
			_yStack = titleMsg.lBorderBottom;
		}
		
		for ( int i = 0; i < contents.Length; i ++ )
		{
			if ( contents[ i ] != string.Empty )
			{
				MGSpriteString contentMsg = createCustomObject<MGSpriteString>( "contents " + i );
				contentMsg.transform.parent = _creditsContainer.transform;
				contentMsg.alignment = MGSpriteString.stringAlignment.center;
				contentMsg.lineWidth = width - _paddingSide * 2;
				contentMsg.setString( contents[ i ], "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true );
				contentMsg.LPZ();
				contentMsg.ly = _yStack - contentMsg.h2 - ( i == 0 ? _textAfterHeadingHeight : _textAfterTextHeight );
				_yStack = contentMsg.lBorderBottom;
			}
		}
	}

	private void AddSpace( float amount )
	{
		_yStack -= amount;
	}

	/// <summary>
	/// Calls SlideCredits first, so pressing a logo also drags the roll. Only a release after less
	/// than 20 units of movement opens the link, and auto-scroll then waits 1 second.
	/// </summary>
	private void ExternalLink( MGUIInteraction uiInteraction )
	{
		SlideCredits( uiInteraction );
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up && _dragBuffer < 20 )
		{
			Application.OpenURL( uiInteraction.stringVal );
			_scrollStartDelay = 1f;
		}
	}

	/// <summary>
	/// Down starts a drag and clears the buffer and speed. Up and upOutside both end it, leaving
	/// _dragSpeed for Update to decay as momentum.
	/// </summary>
	private void SlideCredits( MGUIInteraction uiInteraction )
	{	
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
			_dragPending = true;
			_dragBuffer = 0f;
			_dragSpeed = 0f;
		}
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			_dragPending = false;
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.upOutside )
		{
			_dragPending = false;
		}
	}

	#endregion

	public override bool handleMoved( Vector3 tVec, Vector3 tPosition )
	{
		if ( _dragPending )
		{
			_dragBuffer += Mathf.Abs( tVec.y );

			if ( _dragBuffer > 20f )
			{
				_creditsScrolled = true;
			}

			_dragSpeed = tVec.y;
		}

		return base.handleMoved( tVec, tPosition );
	}
	
	/// <summary>
	/// Speed decays by x0.75 while held and x0.9 after release. The timers only run once the roll
	/// is released and the speed is under 0.01. For example, released at 10, the roll coasts 9 +
	/// 8.1 + ... ≈ 90 units and goes idle after 66 frames.
	/// </summary>
	public override void Update ()
	{
		base.Update();
				
		if ( _dragPending )
		{
			_scrollStartDelay = 0.5f;
			_dragSpeed *= 0.75f;
		}
		else
		{
			_dragSpeed *= 0.9f;
		}
		
		_scrollPos -= _dragSpeed;

		if ( !_dragPending && Mathf.Abs( _dragSpeed ) < 0.01f )
		{
			if ( _scrollStartDelay > 0 )
			{
				_scrollStartDelay -= MGTime.deltaTime;
			}
			else
			{
				// Scrolls at 100 units per second down to _yStack, then counts down the end delay
				// before goBackHandler.
				if ( _scrollPos > _yStack )
				{
					_scrollPos -= _scrollSpeed * MGTime.deltaTime;
				}
				else if ( _scrollEndDelay > 0 )
				{
					if ( !_creditsScrolled )
					{
						//Notify that player has scrolled credits
						AchievementManager.AchievementWatchedCredits();
						_creditsScrolled = true;
					}

					_scrollEndDelay -= MGTime.deltaTime;
				}
				else
				{
					goBackHandler();
				}
			}
		}

		// The clamp holds the roll between its last item and 250, the cursor's start value, for
		// drags as well as auto-scroll.
		if ( _scrollPos < _yStack )
		{
			_scrollPos = _yStack;
		}
		if ( _scrollPos > 250f )
		{
			_scrollPos = 250f;
		}

		_creditsContainer.transform.position = ( -Vector3.up * _scrollPos + Vector3.back * 50f);
	}

	#region Button Handlers
	public override void goBackHandler()
	{
		UI_MenuSystem.instance.openUIScreen( "mainMenu", string.Empty );
	}
	#endregion

}

/// <summary>
/// Sprite name for a credits logo plus an optional link; an empty url leaves the logo without a tap
/// handler.
/// </summary>
internal class CreditsLogo
{
	public string name;
	public string url;

	public CreditsLogo( string inName, string inUrl )
	{
		name = inName;
		url = inUrl;
	}
}
