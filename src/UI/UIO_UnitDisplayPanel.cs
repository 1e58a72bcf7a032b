/*
 * Shows a selected unit's name, health, three resistances and damage per second. createSubObjects
 * builds the background, labels and icons once, laying the resistance row out from right to left
 * starting at the panel's right edge. setUnit then fills in the text from a unit and moves the
 * items whose place depends on the name or the weapon. setUnit reads those fields without checks,
 * so createSubObjects must run first.
 */
using System;
using UnityEngine;

public class UIO_UnitDisplayPanel : MGBaseObject
{
    public MGBaseObject panelBG;
    
    private MGSpriteString _unitName;
    
    private MGBaseObject _healthIcon;
    private MGSpriteString _unitHealth;
    
    private MGBaseObject _resImpactIcon;
    private MGBaseObject _resFireIcon;
    private MGBaseObject _resEnergyIcon;

    private MGSpriteString _resImpactAmount;
    private MGSpriteString _resEnergyAmount;
    private MGSpriteString _resFireAmount;

    private MGSpriteString _DMG;
    private MGSpriteString _DPS;
    private MGBaseObject _wpnIcon;
    
    private bool _hasSubObjects = false;
	
	public override void init()
	{
		base.init();
	}
	
	public void createSubObjects()
	{
	    // The flag makes repeat calls do nothing, so the child objects are created only once.
	    if(_hasSubObjects) return;
	    
	    _hasSubObjects = true;
	    
	    panelBG = _uiScreen.createSpriteNamed("gUnitDisplayBG");
        panelBG.transform.parent = transform;
        panelBG.LPZ();
        panelBG.lz = +1; // Object BG behind text and icons
        
        // Name
        _unitName = _parentSystem.createCustomObject<MGSpriteString>("unit name");
        _unitName.transform.parent = transform;
        _unitName.LPZ();
        // The name starts 10 units inside the panel's left edge.
        _unitName.lx = -panelBG.w2 + 10;
        
        _healthIcon = _uiScreen.createSpriteNamed("gHealthIcon");
        _healthIcon.transform.parent = transform;
        _healthIcon.LPZ();
        
        _unitHealth = _uiScreen.createCustomObject<MGSpriteString>("healthBase");
        _unitHealth.transform.parent = transform;
        _unitHealth.LPZ();
        
        _resFireAmount = _uiScreen.createCustomObject<MGSpriteString>("resFireAmount");
        _resFireAmount.transform.parent = transform;
        _resFireAmount.alignment = MGSpriteString.stringAlignment.right;
        // The label is given "99" before it is placed, so it has a width for the icon to sit
        // against.
        _resFireAmount.setString("99", "font_OTTTD_subHeading", Color.white);
        _resFireAmount.LPZ();
        // The row is built as a chain from the right: each icon sits 3 units left of its number,
        // and each next number sits 13 units left of the previous icon. Each position reads the
        // previous item's left border, so the order of these blocks matters.
        _resFireAmount.x = panelBG.borderRight - 10;
        
        _resFireIcon = _uiScreen.createSpriteNamed("gIconFireResist");
        _resFireIcon.transform.parent = transform;
        _resFireIcon.LPZ();
        _resFireIcon.x = _resFireAmount.borderLeft - _resFireIcon.w2 - 3;
        _resFireIcon.ly = 2;

        _resEnergyAmount = _uiScreen.createCustomObject<MGSpriteString>("resEnergyAmount");
        _resEnergyAmount.transform.parent = transform;
        _resEnergyAmount.alignment = MGSpriteString.stringAlignment.right;
        _resEnergyAmount.setString("99", "font_OTTTD_subHeading", Color.white);
        _resEnergyAmount.LPZ();
        _resEnergyAmount.x = _resFireIcon.borderLeft - 13;
        
        _resEnergyIcon = _uiScreen.createSpriteNamed("gIconEnergyResist");
        _resEnergyIcon.transform.parent = transform;
        _resEnergyIcon.LPZ();
        _resEnergyIcon.x = _resEnergyAmount.borderLeft - _resEnergyIcon.w2 - 3;
        _resEnergyIcon.ly = 2;

        _resImpactAmount = _uiScreen.createCustomObject<MGSpriteString>("resImpactAmount");
        _resImpactAmount.transform.parent = transform;
        _resImpactAmount.alignment = MGSpriteString.stringAlignment.right;
        _resImpactAmount.setString("99", "font_OTTTD_subHeading", Color.white);
        _resImpactAmount.LPZ();
        _resImpactAmount.x = _resEnergyIcon.borderLeft - 13;
        
        _resImpactIcon = _uiScreen.createSpriteNamed("gIconImpactResist");
        _resImpactIcon.transform.parent = transform;
        _resImpactIcon.LPZ();
        _resImpactIcon.x = _resImpactAmount.borderLeft - _resImpactIcon.w2 - 3;
        _resImpactIcon.ly = 2;

        // DPS
        _DPS = _parentSystem.createCustomObject<MGSpriteString>("DPS display");
        _DPS.transform.parent = transform;
        _DPS.alignment = MGSpriteString.stringAlignment.left;
        _DPS.setString("9999", "font_OTTTD_heading", Color.white);
        _DPS.LPZ();
        // The DPS label is first sized with "9999" and placed 18 units left of the impact icon;
        // setUnit places it again.
        _DPS.x = _resImpactIcon.borderLeft - _DPS.stringWidth - 18;

        _wpnIcon = _parentSystem.createSpriteNamed("gIconImpact");
        _wpnIcon.transform.parent = transform;
        _wpnIcon.LPZ();
        _wpnIcon.x = _DPS.borderLeft - 20;
        // Lowering lz moves the icon one step nearer, the opposite of the +1 that puts the
        // background behind.
        _wpnIcon.lz--;

        _hasSubObjects = true;
	}
	
	/// <summary>
	/// Fills every label from the unit and moves the health items to follow the new name's width.
	/// </summary>
	public void setUnit(GE_BaseUnit unit)
	{
        // The name is set at full scale and then shown at 65%; the health icon is then placed 10
        // units right of the name's right border.
        _unitName.transform.localScale = Vector3.one;
        _unitName.setString(unit.UnitName.ToUpper(), "font_OTTTD_heading", Color.white);
        _unitName.transform.localScale = Vector3.one * 0.65f;
        
        _healthIcon.x = _unitName.borderRight + _healthIcon.w2 + 10;
        
        _unitHealth.lx = _healthIcon.lBorderRight + 8;
        // Health and maximum health are truncated to ints and clamped to 0 to 999999, so 123.7 of
        // 500 reads "123/500" and negative health reads 0.
        _unitHealth.setString(Mathf.Clamp((int)unit.getHealth(), 0, 999999) + ("/"  + Mathf.Clamp((int)unit.healthBase, 0, 999999)), "font_OTTTD_subHeading", Color.white);

        // Resistance is floor((1 - multiplier) × 100) capped at 99: a multiplier of 0.75 gives 25,
        // a multiplier of 0 gives 100 shown as 99, and any multiplier above 1 gives a negative
        // number.
        float val1 = Mathf.Floor((1 - unit.phys_dmg_multiplyer)*100);
        if(val1 > 99) val1 = 99;
        _resImpactAmount.setString(val1.ToString(), "font_OTTTD_subHeading", Color.white);

        float val2 = Mathf.Floor((1 - unit.energy_dmg_multiplyer)*100);
        if(val2 > 99) val2 = 99;
        _resEnergyAmount.setString(val2.ToString(), "font_OTTTD_subHeading", Color.white);

        float val3 = Mathf.Floor((1 - unit.fire_dmg_multiplyer)*100);
        if(val3 > 99) val3 = 99;
        _resFireAmount.setString(val3.ToString(), "font_OTTTD_subHeading", Color.white);

        GE_BaseWeapon wpn = unit.getWPN();

        // When the unit has no weapon, the icon and DPS text keep their previous values and
        // positions.
        if (wpn != null)
        {
            float weaponTotal = wpn.physicalDamage + wpn.energyDamage + wpn.fireDamage;
            weaponTotal += unit.additionalDamage;
            weaponTotal *= wpn.getCurrentDMGBonusMultiplier();

            // The checks run impact, energy, fire, and the last positive kind wins; a weapon with
            // both physical and fire damage shows the fire icon.
            if(wpn.physicalDamage > 0) { _wpnIcon.swapSpriteDataByName("gIconImpact"); }
            if(wpn.energyDamage > 0) { _wpnIcon.swapSpriteDataByName("gIconEnergy"); }
            if(wpn.fireDamage > 0) { _wpnIcon.swapSpriteDataByName("gIconFire"); }

            _DPS.transform.localScale = Vector3.one;
            _DPS.setString(unit.unitDPS.ToString(), "font_OTTTD_heading", Color.white);
            wpn.resetLastBoostedTimePForDPSCalc();
            
            // The weapon icon sits 110 units left of the impact icon, and the DPS text starts 5
            // units right of the weapon icon.
            _wpnIcon.lx = _resImpactIcon.lx - 110;
            _DPS.lx = _wpnIcon.lBorderRight + 5;
        }
	}

    public override void Update()
    {
        base.Update();
    }
}
