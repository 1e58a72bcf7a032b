/*
 * Builds a weapon-unlock cell on the shared unlock panel. It adds a burst and the weapon model
 * above the mid title, the description beside the class divider, and a damage row of label, type
 * icon and dps value in the strip below the bottom divider. The upper layout matches the armour
 * cell, but the weapon model is posed as it is, without merging meshes. The damage icon and text
 * colour come from the positive damage types, checked in a fixed order where the last positive one
 * wins.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents this object in the scene.
/// Extend MGBaseObject for simple objects, use MGSpriteSheetObject where complex UV animations are needed.
/// </summary>
public class UIO_UnlockWeaponCell : UIO_BaseUnlockCell
{
	public UIO_UnlockWeaponCell ()
	{
	}
	
	#region Constructor and initialisation.
	#endregion
	
	// PRE: Public
	// POST: Creates a new weapon unlock UI cell
	public void initGridCell(GE_HeroDataFile inHeroData, GE_BaseWeapon inWeapon, float inWidth, Action<MGUIInteraction> inCallbackYes, Action<MGUIInteraction> inCallbackNo = null)
	{
		// A null data file returns before anything is created.
		if ( inHeroData == null ) { return; }
		
		// Creates the base panel
		BuildUnlockPanel(inHeroData, string.Empty, inWeapon.weaponName.ToUpper() + " - AVAILABLE!", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_deepBlue, inCallbackYes, inWeapon.weaponName, (int)inHeroData.heroClass, inCallbackNo);
		
		// Burst
		MGBaseObject burst = _uiScreen.createSpriteNamed("gCellBurst");
		burst.transform.parent = _frame.transform;
		// Centred in the area above the mid title and stretched to fill it.
		burst.ly = _midSectionTitle.borderTop + (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.5f;		
		burst.lz = 1f;
		burst.transform.localScale = new Vector3(_frame.w / burst.w, (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) / burst.h, 1f);
		
		// Projectile
		MGTools.recursiveLayerChange(inWeapon.transform, "UI");
		inWeapon.transform.parent = _frame.transform;
		// A fixed pose is set before fitting, so the fitted size follows this orientation.
		inWeapon.transform.rotation = Quaternion.Euler(270f, 90f, 10f);
		inWeapon.LPZ();
		// Fits the model into 80% of the frame width and 70% of the area's height, then offsets it
		// by the returned vector.
		Vector3 dimensions = MGTools.Fit3DModelToFrame(inWeapon.transform, (_frame.w * 0.8f), (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.7f);
		inWeapon.lx = -dimensions.x;
		inWeapon.ly = _midSectionTitle.borderTop + (_frame.borderTop - _frame.titleBarHeight - _midSectionTitle.borderTop) * 0.5f - dimensions.y;
		inWeapon.lz = -50f;
		
		// Weapon description string.
		MGSpriteString weaponDescription = _uiScreen.createCustomObject<MGSpriteString>("weaponDescription");
		weaponDescription.transform.parent = _frame.transform;
		// The description wraps in the space right of the class divider, less 20, and is centred
		// in that space.
		weaponDescription.lineWidth = _frame.borderRight - _dividerClass.x - 20f;
		weaponDescription.alignment = MGSpriteString.stringAlignment.center;
		weaponDescription.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
		weaponDescription.setString(inWeapon.weaponDescription, "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true);
		weaponDescription.LPZ();
		weaponDescription.lx = _dividerClass.x + (_frame.borderRight - _dividerClass.x) * 0.5f;
		weaponDescription.ly = _dividerClass.ly;

		// Weapon Damage string.
		MGSpriteString weaponDamage = _uiScreen.createCustomObject<MGSpriteString>("weaponDescription");
		weaponDamage.transform.parent = _frame.transform;
		weaponDamage.setString("DAMAGE:", "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true);
		weaponDamage.LPZ();
		weaponDamage.x = _frame.borderLeft + 10f;
		// The DAMAGE label starts 10 units in from the frame's left border, midway between the
		// frame bottom and the bottom divider.
		weaponDamage.ly = _frame.borderBottom + (_dividerBottom.y - _frame.borderBottom) * 0.5f;

		// Starts empty and white, and each positive damage type overwrites the previous choice, so
		// fire beats energy and energy beats impact; for example, physical 5 and fire 3 give the
		// fire icon and colour.
		string frameString = string.Empty;
		Color dmgColor = Color.white;
		if ( inWeapon.physicalDamage > 0f)
        {
            frameString = "gIconImpact";
            dmgColor = OTTTDAssets.gcol_dmgImpact;
        }
		if ( inWeapon.energyDamage > 0f )
        {
            frameString = "gIconEnergy";
            dmgColor = OTTTDAssets.gcol_dmgEnergy;
        }
		if ( inWeapon.fireDamage > 0f )
        {
            frameString = "gIconFire";
            dmgColor = OTTTDAssets.gcol_dmgFire;
        }
		
		MGBaseObject dmgIcon = _uiScreen.createSpriteNamed(frameString);
		dmgIcon.transform.parent = _frame.transform;
		dmgIcon.LPZ();
		// The icon sits 10 units right of the label's right edge and is scaled by 1.33 only after
		// it is placed.
		dmgIcon.x = weaponDamage.borderRight + dmgIcon.w2 + 10f;
		dmgIcon.ly = weaponDamage.ly;
		dmgIcon.transform.localScale = Vector3.one * 1.33f;
		
		MGSpriteString dmgText = _uiScreen.createCustomObject<MGSpriteString>("weaponDamage");
		dmgText.transform.parent = _frame.transform;
		dmgText.LPZ();
		// The dps value sits 5 units right of the icon's local right edge, in the colour chosen
		// for the damage type.
		dmgText.lx = dmgIcon.lBorderRight + 5f;
		dmgText.ly = weaponDamage.ly;
		dmgText.setString(inWeapon.dps.ToString(), "font_OTTTD_heading", dmgColor, true);
	}
}
