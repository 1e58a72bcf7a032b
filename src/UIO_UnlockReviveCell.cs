using System;
using UnityEngine;

/// <summary>
/// Represents this object in the scene.
/// Extend MGBaseObject for simple objects, use MGSpriteSheetObject where complex UV animations are needed.
/// </summary>
public class UIO_UnlockReviveCell : UIO_BaseDeadCell
{
	public UIO_UnlockReviveCell ()
	{
	}
	
	#region Constructor and initialisation.
	public override void init()
	{
		base.init();
	}
	
	/// <summary>
	/// Both sizes read the stored backing values directly.
	/// </summary>
	public override float w
	{
		get {return _w;}
	}

	public override float h
	{
		get {return _h;}
	}
	#endregion
	
	// PRE: Public
	// POST: Creates a new free revive UI cell
	public void initGridCell(GE_HeroDataFile inHeroData, float inWidth, Action<MGUIInteraction> inCallbackYes)
	{
		if ( inHeroData == null ) { return; }
		
		// Provides some new text
		GE_GameData.GenerateNewBulletinSeeds();
		
		// Creates the base panel
		BuildDeadPanel(inHeroData, inHeroData.heroName.ToUpper() + " IS DEAD", GE_GameData.GetRandomFreeReviveMessage(), OTTTDAssets.gcol_uiRed, OTTTDAssets.gcol_deepRed, inCallbackYes, string.Empty);
		
		MGSpriteString cost = _uiScreen.createCustomObject<MGSpriteString>("gemCost");
		cost.transform.parent = _btnYes.transform;
		cost.alignment = MGSpriteString.stringAlignment.left;
		cost.setString("FREE REVIVE", "font_OTTTD_subHeading", OTTTDAssets.gcol_btnTextLabelDarkBlue, true);
		cost.LPZ();
		cost.lz = -1f;
		
		MGBaseObject gemIcon = _uiScreen.createSpriteNamed("gGemIcon");
		gemIcon.transform.parent = _btnYes.transform;
		gemIcon.LPZ();
		gemIcon.lz = -1f;
		
		MGSpriteString gemCost = _uiScreen.createCustomObject<MGSpriteString>("gemCost");
		gemCost.transform.parent = _btnYes.transform;
		gemCost.alignment = MGSpriteString.stringAlignment.right;
		gemCost.setString("x" + 0, "font_OTTTD_heading", OTTTDAssets.gcol_btnTextLabelDarkBlue, true);
		gemCost.LPZ();
		gemCost.lz = -1f;
		
		// This is the label's total width, centred on the button. With a 100 text, 30 icon and 20
		// cost: 160 total, text starts at -80, cost right edge at 75, icon just left of the cost.
		float testLength = cost.stringWidth + 10f + gemIcon.w + gemCost.stringWidth;
		cost.lx = -testLength * 0.5f;
		gemCost.lx = testLength * 0.5f - 5f;
		gemIcon.x = gemCost.borderLeft - gemIcon.w2 + 5f;
	}
}
