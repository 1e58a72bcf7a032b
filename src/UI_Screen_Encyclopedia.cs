/*
 * Hosts an Encyclopedia object inside the menu screen. Its textures are loaded on open and
 * unloaded on close, and drag, mouse-wheel and per-frame updates are forwarded to it.
 */
using UnityEngine;

public class UI_Screen_Encyclopedia : UI_Screen_BaseOTTTDMenuScreen {

	Encyclopedia _encyclopedia;
	
	#region Base Arrangement
	protected override void createScreenArrangement()
	{
		createBaseElementsWithScreenTitle( "ENCYCLOPEDIA", false,false );

		// Created once and kept, so later arrangements reuse the same instance.
		if ( _encyclopedia == null )
		{
			_encyclopedia = createCustomObject<Encyclopedia>( "Encyclopedia" );
			_encyclopedia.InitEncyclopedia( this );
		}
	}

	public override void openScreen ()
	{
		OTTTDAssets.instance.LoadEncyclopediaTextures();
		base.openScreen ();
	}

	public override void closeScreen ()
	{
		OTTTDAssets.instance.UnloadEncyclopediaTextures();
		base.closeScreen ();
	}

	public override bool handleMoved (Vector3 tVec, Vector3 tPosition)
	{
		if ( _encyclopedia != null )
		{
			_encyclopedia.handleMoved( tVec, tPosition );
		}
	  	// Returns false without calling the base handler, unlike the mouse-wheel override.
	  	return false;
	}

	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
	{
		if ( _encyclopedia != null )	
		{
			_encyclopedia.handleMouseWheel( wDelta, mousePosition );	
		}
		return base.handleMouseWheel(wDelta, mousePosition);
	}
	
	public override void Update ()
	{
		if ( _encyclopedia != null )
		{
			_encyclopedia.Update();
		}
		base.Update ();
	}
	#endregion
	#region Button Handlers
	public override void goBackHandler ()
	{
		UI_MenuSystem.instance.openUIScreen( "levelSelect", string.Empty );
	}
	#endregion
}
