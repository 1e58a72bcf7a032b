/*
 * Builds the skill-points notice on the shared unlock panel, with the hero name as frame title and
 * a fixed mid title. Below those it adds a fixed description, a label with a skill circle showing
 * the unspent point count, and a hint about the portrait badge in the strip under the bottom
 * divider. Every placement reads fields set by BuildUnlockPanel, so that call must run first. The
 * label must also be placed before the circle, because the circle's x is taken from the label's
 * right edge.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents this object in the scene.
/// Extend MGBaseObject for simple objects, use MGSpriteSheetObject where complex UV animations are needed.
/// </summary>
public class UIO_UnlockSkillCell : UIO_BaseUnlockCell
{
	public UIO_UnlockSkillCell ()
	{
	}
	
	#region Constructor and initialisation.
	#endregion
	
	// PRE: Public
	// POST: Creates a new skill points UI cell
	public void initGridCell(GE_HeroDataFile inHeroData, Action<MGUIInteraction> inCallbackYes, Action<MGUIInteraction> inCallbackNo = null)
	{
		// A null data file returns before anything is created.
		if ( inHeroData == null ) { return; }
		
		// Creates the base panel
		BuildUnlockPanel(inHeroData, inHeroData.heroName.ToUpper(), "NEW SKILL POINTS AVAILABLE", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_deepBlue, inCallbackYes, 
			string.Empty, (int)inHeroData.heroClass, inCallbackNo);

		// Skill description string.
		MGSpriteString skillDescription = _uiScreen.createCustomObject<MGSpriteString>("skillDescription");
		skillDescription.transform.parent = _frame.transform;
		skillDescription.lineWidth = _frame.w - 20f;
		skillDescription.alignment = MGSpriteString.stringAlignment.center;
		skillDescription.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		skillDescription.setString("Has earned some skill points!\n\nThey can be used to improve his power ups and abilities, turning him into an unstoppable killing machine and potential 'Employee of the Month'!", "font_OTTTD_subHeading", OTTTDAssets.gcol_btnBlue, true);
		skillDescription.LPZ();
		// The description is centred vertically in the area between the mid title's top and the
		// frame top less its title bar.
		skillDescription.ly = _midSectionTitle.borderTop + (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.5f;
		
		// The circle shows the same unspent point count as the portrait badge.
		MGBaseObject skillCircle = _uiScreen.createSkillCircle(heroData.getNumUnspentSkillPoints());
		skillCircle.transform.parent = _frame.transform;
		skillCircle.LPZ();
		
		MGSpriteString skillPointsText = _uiScreen.createCustomObject<MGSpriteString>("SkillText");
		skillPointsText.transform.parent = _frame.transform;
		skillPointsText.lineWidth = _frame.w - 60f;
		skillPointsText.alignment = MGSpriteString.stringAlignment.center;
		skillPointsText.setString("SKILL POINTS: ", "font_OTTTD_heading", Color.white, true);
		skillPointsText.LPZ();
		// The label's centre is shifted left of the slot's centre by half of the circle width plus
		// 25, leaving room for the circle; for example, slot centre 200 and circle width 50 give
		// 162.5.
		skillPointsText.x = _dividerClass.x + (_frame.borderRight - _dividerClass.x)*0.5f - ((skillCircle.w + 25f) * 0.5f);
		skillPointsText.y = _dividerClass.y;
		
		// The circle sits 50 units right of the label's right edge, at the same height.
		skillCircle.x = skillPointsText.borderRight + 50f;
		skillCircle.ly = skillPointsText.ly;
		
		MGSpriteString redCircleDescription = _uiScreen.createCustomObject<MGSpriteString>("redCircleDescription");
		redCircleDescription.transform.parent = _frame.transform;
		redCircleDescription.lineWidth = _frame.w * 0.7f;
		redCircleDescription.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		redCircleDescription.setString("[See the number on the portrait? That means your hero has skill points to spend]", "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true);
		redCircleDescription.LPZ();
		// The hint starts 10 units in from the frame's left border, midway between the frame
		// bottom and the bottom divider.
		redCircleDescription.x = _frame.borderLeft + 10f;
		redCircleDescription.ly = _frame.borderBottom + (_dividerBottom.y - _frame.borderBottom) * 0.5f;
	}
}
