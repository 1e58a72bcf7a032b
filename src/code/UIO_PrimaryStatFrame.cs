/*
 * Builds a unit's primary stat panel. A left banner shows the weapon's damage type, icon and DPS.
 * A stretched right panel lists impact, energy and fire resistances as percentages. InitFrame
 * sizes the right panel so the pair fills the parent frame's width minus side padding on both
 * sides. It then lays out every label, icon and value relative to the two frames. When the unit is
 * undiscovered, the values read "???" and the damage readout stays white.
 */
using UnityEngine;
													
public class UIO_PrimaryStatFrame : MGBaseObject
{	
    //////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_PrimaryStatFrame() : base()
	{
	}

    /// <summary>
    /// parentFrame supplies only the available width. unit must be non-null even when undiscovered,
    /// because the resist multipliers are read unconditionally.
    /// </summary>
    public void InitFrame(MGBaseObject parentFrame, GE_BaseUnit unit, bool unitDiscovered = true)
    {
        // Frame + banner

        // Banner frame
        MGBaseObject frameLeft = _uiScreen.createSpriteNamed("gPrimaryStatFrameLeft");
		frameLeft.transform.parent = this.transform;

        // Stretch big triangle
        UIO_StretchedPanel frameRight = _uiScreen.createCustomObject<UIO_StretchedPanel>("primaryStatsRight");
		frameRight.transform.parent = this.transform;
        // The right panel gets whatever width is left after the left banner and two side paddings
        // are taken from the parent frame's width.
        frameRight.initObject("gPrimaryStatFrameRight", string.Empty, (parentFrame.w - frameLeft.w - (_uiScreen._innerPaddingSide*2)), Color.white);

        // Arrange
        frameLeft.lx = -frameRight.w2;
        // Shifting the left frame by minus half the right panel's width, then butting the right
        // panel against its right border, keeps the combined pair roughly centred on this object.
        frameLeft.ly = 0.0f;

        frameRight.lx = frameLeft.borderRight + frameRight.w2;
        frameRight.ly = frameLeft.ly;

        // Records the combined size so parents can lay this frame out; the height follows the left
        // banner.
        this.w = frameLeft.w + frameRight.w;
        this.h = frameLeft.h;


        // LEFT - Damage

        string damageIcon = string.Empty;
        // White is kept unless a damage type applies below.
        Color damageColor = Color.white;

        // The checks run in order and later ones overwrite earlier ones. Fire wins over energy,
        // and energy wins over impact. A physical weapon that heals shows the health icon in
        // green.
        if (unitDiscovered)
        {
            if(unit.getWPN().physicalDamage > 0.0f)
            {
                if (unit.getWPN().healsInsteadOfDamaging)
                {
                    damageIcon = "gHealthIcon";
                    damageColor = OTTTDAssets.gcol_healthGreen;
                }
                else
                {
                    damageIcon = "gIconImpact";
                    damageColor = OTTTDAssets.gcol_dmgImpact;
                }
            }
            if (unit.getWPN().energyDamage > 0.0f)
            {
                damageIcon = "gIconEnergy";
                damageColor = OTTTDAssets.gcol_dmgEnergy;
            }
            if (unit.getWPN().fireDamage > 0.0f)
            {
                damageIcon = "gIconFire";
                damageColor = OTTTDAssets.gcol_dmgFire;
            }
        }
        
        // Label
		MGSpriteString dmgLabel = _uiScreen.createCustomObject<MGSpriteString>("dmgLabel");
		dmgLabel.transform.parent = frameLeft.transform;
		dmgLabel.lx = 0.0f;
		// Places the DAMAGE heading 22 units below the top edge of the left banner.
		dmgLabel.ly = frameLeft.h2 - 22;
        dmgLabel.alignment = MGSpriteString.stringAlignment.center;
		dmgLabel.setString("DAMAGE", "font_OTTTD_subHeading", damageColor);

        // Icon
        MGBaseObject dmgIcon = _uiScreen.createSpriteNamed(damageIcon);
		dmgIcon.transform.parent = frameLeft.transform;
        // Enlarges the damage icon to 1.33 times its size.
        dmgIcon.transform.localScale = Vector3.one * 1.33f;

        // Value
		MGSpriteString dmgVal = _uiScreen.createCustomObject<MGSpriteString>("dmgVal");
		dmgVal.transform.parent = frameLeft.transform;
        dmgVal.alignment = MGSpriteString.stringAlignment.center;
        // Shows the weapon's DPS in the damage colour, or "???" if the unit is undiscovered.
        dmgVal.setString(unitDiscovered ? unit.getWPN().dps.ToString() : "???", "font_OTTTD_heading", damageColor);

        // Arrange those
        dmgVal.lx = ((dmgIcon.w2 + 5.0f) * 0.5f);
        // Shifting the value right by half of (icon half-width plus 5) makes room for the icon.
        // The icon is then set 5 units left of the value's left border, so the pair reads as one
        // centred group.
        dmgVal.ly = -17;

        dmgIcon.x = dmgVal.borderLeft - dmgIcon.w2 - 5.0f;
        dmgIcon.ly = dmgVal.ly;




        // RIGHT - resists

        float resistPhys = Mathf.Round((1.0f - unit.phys_dmg_multiplyer) * 100.0f);
        // The resistance is (1 - multiplier) × 100, rounded and capped at 99. Example: multiplier
        // 0.75 gives 25%, 0 gives 100 which is capped to 99, and 1.5 gives -50%.
        if (resistPhys > 99.0f)
        {
            resistPhys = 99.0f;
        }
        float resistEnergy = Mathf.Round((1.0f - unit.energy_dmg_multiplyer) * 100.0f);
        if (resistEnergy > 99.0f)
        {
            resistEnergy = 99.0f;
        }
        float resistFire = Mathf.Round((1.0f - unit.fire_dmg_multiplyer) * 100.0f);
        if (resistFire > 99.0f)
        {
            resistFire = 99.0f;
        }


        // Phys
        MGBaseObject resistICO = _uiScreen.createSpriteNamed("gIconImpactResist");
        resistICO.transform.parent = frameRight.transform;
        // The three resist rows share this x, 15 units inside the right panel's left border, and
        // sit at ly 30, 0 and -30.
        resistICO.x = frameRight.borderLeft + 15.0f;
        resistICO.ly = 30;
        // Label
        MGSpriteString resistIcoLabel = _uiScreen.createCustomObject<MGSpriteString>("resistImpactLabel");
        resistIcoLabel.transform.parent = frameRight.transform;
        resistIcoLabel.setString("RESIST IMPACT", "font_OTTTD_body", OTTTDAssets.gcol_dmgImpact);
        // Labels start 10 units to the right of the icon's half-width; the energy and fire rows
        // reuse this lx.
        resistIcoLabel.lx = resistICO.lx + resistICO.w2 + 10;
        resistIcoLabel.ly = resistICO.ly;
        // Val
        MGSpriteString resistIcoVal = _uiScreen.createCustomObject<MGSpriteString>("resistImpactVal");
        resistIcoVal.transform.parent = frameRight.transform;
        resistIcoVal.alignment = MGSpriteString.stringAlignment.right;
        // Right-aligned 10 units inside the panel's right edge, so all three percentages line up.
        // The "%" sign is appended even to "???".
        resistIcoVal.setString((unitDiscovered ? resistPhys.ToString() : "???") + "%", "font_OTTTD_body", OTTTDAssets.gcol_dmgImpact);
        resistIcoVal.lx = frameRight.w2 - 10;
        resistIcoVal.ly = resistICO.ly;


        // energy
        MGBaseObject resistEICO = _uiScreen.createSpriteNamed("gIconEnergyResist");
        resistEICO.transform.parent = frameRight.transform;
        resistEICO.x = resistICO.x;
        resistEICO.ly = 0;
        // Label
        MGSpriteString resistEIcoLabel = _uiScreen.createCustomObject<MGSpriteString>("resistEnergyLabel");
        resistEIcoLabel.transform.parent = frameRight.transform;
        resistEIcoLabel.setString("RESIST ENERGY", "font_OTTTD_body", OTTTDAssets.gcol_dmgEnergy);
        resistEIcoLabel.lx = resistIcoLabel.lx;
        resistEIcoLabel.ly = resistEICO.ly;
        // Val
        MGSpriteString resistEIcoVal = _uiScreen.createCustomObject<MGSpriteString>("resistEnergyVal");
        resistEIcoVal.transform.parent = frameRight.transform;
        resistEIcoVal.alignment = MGSpriteString.stringAlignment.right;
        resistEIcoVal.setString((unitDiscovered ? resistEnergy.ToString() : "???") + "%", "font_OTTTD_body", OTTTDAssets.gcol_dmgEnergy);
        resistEIcoVal.lx = resistIcoVal.lx;
        resistEIcoVal.ly = resistEICO.ly;

        // fire
        MGBaseObject resistFICO = _uiScreen.createSpriteNamed("gIconFireResist");
        resistFICO.transform.parent = frameRight.transform;
        resistFICO.x = resistICO.x;
        resistFICO.ly = -30;
        // Label
        MGSpriteString resistFIcoLabel = _uiScreen.createCustomObject<MGSpriteString>("resistFireLabel");
        resistFIcoLabel.transform.parent = frameRight.transform;
        resistFIcoLabel.setString("RESIST FIRE", "font_OTTTD_body", OTTTDAssets.gcol_dmgFire);
        resistFIcoLabel.lx = resistIcoLabel.lx;
        resistFIcoLabel.ly = resistFICO.ly;
        // Val
        MGSpriteString resistFIcoVal = _uiScreen.createCustomObject<MGSpriteString>("resistFireVal");
        resistFIcoVal.transform.parent = frameRight.transform;
        resistFIcoVal.alignment = MGSpriteString.stringAlignment.right;
        resistFIcoVal.setString((unitDiscovered ? resistFire.ToString() : "???") + "%", "font_OTTTD_body", OTTTDAssets.gcol_dmgFire);
        resistFIcoVal.lx = resistIcoVal.lx;
        resistFIcoVal.ly = resistFICO.ly;
	}


}
