/*
 * Defines status effects that attach to game units: a base class that owns an optional icon and
 * visual effect, plus subclasses that buff, debuff, shield or react to events. A unit is handed in
 * through onAffectorAdded, and this must happen before any icon is created because icon placement
 * reads affectedUnit. After that, updateAffector runs repeatedly; when autoExpire is set it counts
 * effectLifespan down and keeps the icon on the unit. Incoming damage passes through interceptDMG,
 * which a subclass may scale, absorb or reflect, and interceptEvent lets an affector react to
 * notifications such as death. removeAffector destroys the visual effect and the icon.
 */
using UnityEngine;

public class GE_BaseUnitAffector
{
    /// <summary>
    /// Notifications delivered through interceptEvent; of the subclasses below, only
    /// GE_UnitAffector_Unstable acts on one (death).
    /// </summary>
    public enum ENUM_AffectorEventType
    {
        death,
        updateTotalTargets,
        findAbnormalAggressionTarget
    }


    public GE_BaseUnit affectedUnit;
    public string affectorName = "unnamed_affector";

    /// <summary>
    /// Destructed and cleared by removeAffector; subclasses that assign it also keep moving it onto
    /// the unit in updateAffector.
    /// </summary>
    public MGBaseObject visualEffect;

    /// <summary>
    /// Null until setAffectorIcon runs; updateAffector moves it only when set, and _spriteBack is
    /// parented under it.
    /// </summary>
    protected MGBaseObject _spriteIcon;
    private MGBaseObject _spriteBack;
    /// <summary>
    /// When true, updateAffector projects the unit's map position into the HUD instead of moving
    /// the icon in world space.
    /// </summary>
    protected bool _iconIsOnUILayer;
    private Vector3 _circleRotation= Vector3.zero;

    /// <summary>
    /// Reduced by MGTime.deltaTime on each updateAffector call while autoExpire is set; the base
    /// class never initialises it, so subclasses or callers supply it (Slow uses 3, AutoMark gives
    /// its marks 0.5).
    /// </summary>
    public float effectLifespan;

    /// <summary>
    /// Multiplies the per-rank increments in the skill formulas below, e.g. base + inc *
    /// effectRank.
    /// </summary>
    public int effectRank = 1;

    public bool autoExpire;


    //=========================
    public virtual void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        // Subclasses call this before setAffectorIcon, which reads affectedUnit's position and
        // icon height.
        affectedUnit = inAffectedUnit;
    }
    //=========================
    protected void setAffectorIcon(string inSpriteName, bool isUILayer = false, bool negative=false)
    {
        // The icon and its background come from the HUD screen or the game map; the background is
        // the negative or positive variant depending on the negative flag.
        if (isUILayer)
        {
            _iconIsOnUILayer = true;
            _spriteIcon = UI_Screen_Gameplay.instance.createSpriteNamed(inSpriteName);
            _spriteBack = UI_Screen_Gameplay.instance.createSpriteNamed(negative ? "gAffectorNeg" : "gAffectorPos");
        }
        else
        {
            _spriteIcon = GE_GameMap.instance.createSpriteNamed(inSpriteName);
            _spriteBack = GE_GameMap.instance.createSpriteNamed(negative ? "gAffectorNeg" : "gAffectorPos");
        }

        _spriteIcon.transform.localScale = Vector3.one * 0.68f;
        // Places the icon above the unit, using the unit's icon-height offset; updateAffector
        // repeats this for map-layer icons.
        _spriteIcon.transform.position = affectedUnit.transform.position + affectedUnit.GetAffectorIconHeight();
        _spriteIcon.transform.Rotate(45, 0, 0);

        // Parenting makes the background follow the icon, so the rotation in updateAffector is
        // applied in the icon's local space.
        _spriteBack.transform.parent = _spriteIcon.transform;
        _spriteBack.LPZ();
        _spriteBack.lz = 5;
        _spriteBack.transform.localScale = Vector3.one * 1f;
    }

    /// <summary>
    /// This prefab overload creates no background, so _spriteBack stays null and the spinning step
    /// in updateAffector is skipped.
    /// </summary>
    protected void setAffectorIcon(Transform inObject, bool isUILayer = false)
    {
        if (isUILayer)
        {
            _iconIsOnUILayer = true;
            _spriteIcon = UI_Screen_Gameplay.instance.createObjectFromPrefab(inObject);
        }
        else
        {
            _spriteIcon = GE_GameMap.instance.createObjectFromPrefab(inObject);
        }

        _spriteIcon.transform.position = affectedUnit.transform.position + affectedUnit.GetAffectorIconHeight();
    }
    //=========================
    public virtual void updateAffector()
    {
        if(autoExpire)
            effectLifespan -= MGTime.deltaTime;


        if(_spriteIcon != null)
        {
            if (_iconIsOnUILayer)
            {
				// The hit location is preferred as the HUD anchor, and the unit's root position is
				// used when the unit has none.
				if(affectedUnit.hitLoc != null)
                	UI_Screen_Gameplay.instance.updateHUDItemLocationOnMapItem(affectedUnit.hitLoc.transform.position, _spriteIcon, Vector3.zero, false, false, false);
				else
                	UI_Screen_Gameplay.instance.updateHUDItemLocationOnMapItem(affectedUnit.transform.position, _spriteIcon, Vector3.zero, false, false, false);
			}
            else
            {
                _spriteIcon.transform.position = affectedUnit.transform.position+ affectedUnit.GetAffectorIconHeight();
            }
        }

        if (_spriteBack != null)
        {
            // The angle grows by 25 per unit of MGTime.deltaTime; at a delta of 0.02 it rises by
            // 0.5 each call, and it is negated before the local rotation is built.
            _circleRotation.z += MGTime.deltaTime * 25;
            _spriteBack.transform.localRotation = Quaternion.Euler(-_circleRotation);
        }
    }
    //=========================
    public virtual void removeAffector()
    {
        // Each field is nulled after destruct, so a second call skips it.
        if(visualEffect != null)
        {
            visualEffect.destruct();
            visualEffect = null;
        }

        if (_spriteIcon != null)
        {
            _spriteIcon.destruct();
            _spriteIcon = null;
        }
    }
    //=========================
    public virtual float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // The default passes damage through unchanged; subclasses return a scaled or replaced
        // amount.
        return dmg;
    }
    //=========================
    public virtual void interceptEvent(ENUM_AffectorEventType inType)
    {
        
    }
}


public class GE_UnitAffector_AutoMark : GE_BaseUnitAffector
{
    private GE_BaseUnit target;
    private GE_UnitAffector_Mark mark;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        setAffectorIcon("gSkillIconAutomark");
        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        

        // The mark on the current aggression target is refreshed to 0.5 each update. When the
        // target changes, a new mark is created and added, and the old target's mark is no longer
        // refreshed.
        if(affectedUnit.getAggressionTarget() != null)
        {
            if (target == affectedUnit.getAggressionTarget()) 
            {
                // Works on the first call only because target starts null, which forces the else
                // branch to create mark before this branch can run.
                mark.effectLifespan = 0.5f;
            }
            else
            {
                mark = new GE_UnitAffector_Mark();
                mark.effectLifespan = 0.5f;
                affectedUnit.getAggressionTarget().addAffector(mark);
                target = affectedUnit.getAggressionTarget();

            }
        }

    }
}

public class GE_UnitAffector_Berserk : GE_BaseUnitAffector
{
    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        setAffectorIcon("gSkillIconBerserk");
        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        GE_BaseWeapon wpn = affectedUnit.getWPN();

        if(wpn != null)
        {
            // The boost is the base value plus a per-rank increment. It is applied on each update,
            // so it lasts only while the affector keeps updating.
            wpn.timeBoost(GE_GameConst.getSkillVal_berserkWPNTimeBoost() + GE_GameConst.getSkillVal_berserkWPNTimeBoostInc() * effectRank);
        }

        // Assigned rather than combined, so it replaces whatever move speed multiplier the unit
        // had at this point.
        affectedUnit.moveSpeedMultiplyer = GE_GameConst.getSkillVal_berserkMoveSpeed() + GE_GameConst.getSkillVal_berserkMoveSpeedInc() * effectRank;
    }
}




public class GE_UnitAffector_Cripple : GE_BaseUnitAffector
{
    public float crippleAmount = 0.1f;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "cripple";
        setAffectorIcon("gSkillIconCripplingBlast",false, true);
        autoExpire = true;
    }
    //=========================
    public override float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // The damage is scaled up by crippleAmount; at the default 0.1, a 100-point hit becomes
        // 110.
        return dmg = dmg * (1 + crippleAmount);
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        affectedUnit.applySlow(0.001f, 0.5f);
        affectedUnit.disrupt();
    }
}




public class GE_UnitAffector_DMGBoost : GE_BaseUnitAffector
{
    public float boostAmount;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "dmgBoost";
        setAffectorIcon("gSkillIconUltratower");
        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        // Adds boostAmount to the unit's multiplier on every call, not once when the affector is
        // added.
        affectedUnit.arbitraryDynamicDMGBonusMultipier += boostAmount;
    }
}




public class GE_UnitAffector_FluxReversalShield : GE_BaseUnitAffector
{
    private float _chargePhys;
    private float _chargeEnergy;
    private float _chargeFire;
    private GE_FX_FluxReverser _fxFluxReverser;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "flux reverser";
        // The prefab object is cast to GE_FX_FluxReverser and kept twice: as visualEffect for
        // cleanup and for repositioning, and as _fxFluxReverser for flashShield.
        _fxFluxReverser = GE_GameMap.instance.createObjectFromPrefab(OTTTDAssets.instance.fx_fluxReverser) as GE_FX_FluxReverser;
        visualEffect = _fxFluxReverser;

        visualEffect.transform.position = affectedUnit.transform.position;

        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        visualEffect.transform.position = affectedUnit.transform.position;
    }
    //=========================
    public override float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // Half of each physical, energy or fire hit is banked into its matching charge; any other
        // damage type banks nothing.
        switch(dType)
        {
            case GE_GameConst.dmgType.physical:
                _chargePhys += dmg * 0.5f;
                break;

            case GE_GameConst.dmgType.energy:
                _chargeEnergy += dmg * 0.5f;
                break;

            case GE_GameConst.dmgType.fire:
                _chargeFire += dmg * 0.5f;
                break;
        }

        _fxFluxReverser.flashShield(dmg);

        if(inSourceUnit != null)
        {
            // With a source, the reflected fraction is the base percent plus rank times the
            // increment times 0.33. It is dealt once per damage type, so the attacker takes three
            // times dmg * rebound in all.
            float rebound = GE_GameConst.getSkillVal_rebounderPercent() + effectRank * GE_GameConst.getSkillVal_rebounderPercentInc() * 0.33f;

            inSourceUnit.dealDamage(dmg * rebound, GE_GameConst.dmgType.physical, inSourceUnit);
            inSourceUnit.dealDamage(dmg * rebound, GE_GameConst.dmgType.energy, inSourceUnit);
            inSourceUnit.dealDamage(dmg * rebound, GE_GameConst.dmgType.fire, inSourceUnit);

            // Reads hitLoc on both units, so both need one whenever a source is present.
            GE_SubSys_FXManager.instance.createXZLightningRay(affectedUnit.hitLoc.transform.position, inSourceUnit.hitLoc.transform.position, OTTTDAssets.instance.color_fx_flux, 1, 6, 10, MathLib.R45, 0, 0);
        }

        // The shielded unit takes half: a 100-point hit returns 50, after 50 has gone into the
        // matching charge.
        return dmg * 0.5f;
    }
}

public class GE_UnitAffector_FrontLine : GE_BaseUnitAffector
{
    /// <summary>
    /// 1 is full reduction; 0.25 turns a 100-point hit from the unit's aggression target into 75.
    /// </summary>
    public float dmgReduction=1f;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();
    }
    //=========================
    public override float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {

        // Only damage whose source equals the unit's current aggression target is reduced; a null
        // source also matches when the unit has no target.
        if (affectedUnit.getAggressionTarget() == inSourceUnit)
        {
            dmg *= 1f-dmgReduction;
        }

        return dmg;
    }
}



public class GE_UnitAffector_HCIBasicShield : GE_BaseUnitAffector
{
    public float shieldIntegrity = 500;
    private GE_FX_BasicShield _fxBasicShield;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "hci basicShield";
        // The effect object comes from the shield pool, not a fresh prefab instance, and it is
        // scaled by the unit's shieldScale.
        _fxBasicShield = GE_SubSys_FXManager.instance.getShieldPool().getAvailableObject<GE_FX_BasicShield>();
        visualEffect = _fxBasicShield;

        visualEffect.transform.position = affectedUnit.hitLoc.transform.position;
        visualEffect.transform.localScale = Vector3.one * inAffectedUnit.shieldScale;

        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();
        
        visualEffect.transform.position = affectedUnit.hitLoc.transform.position;
    }
    //=========================
    public override float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // The whole hit is taken from shieldIntegrity and the unit receives none, so integrity can
        // fall below zero here.
        shieldIntegrity -= dmg;
        dmg= 0;

        _fxBasicShield.flashShield(dmg);

        return 0;
    }
}

public class GE_UnitAffector_Hacked : GE_BaseUnitAffector
{
    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "hacked";

        // Asks the unit to refresh its near targets at the moment the hack begins.
        affectedUnit.forceNearTargetsRefresh();

        setAffectorIcon("gSkillIconHackWave");
        autoExpire = true;
    }
}

public class GE_UnitAffector_Mark : GE_BaseUnitAffector
{
    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        // Uses the prefab overload on the UI layer, so the mark has no spinning background and
        // follows the unit through the HUD projection.
        setAffectorIcon(OTTTDAssets.instance.screenHUD_enemyMark,true);

        // Starts almost invisible; updateAffector then eases the scale toward 1.
        _spriteIcon.transform.localScale = Vector3.one * 0.01f;
        affectorName = "mark";
        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        if (visualEffect != null)
        {
			if(affectedUnit.hitLoc != null)
            {
                visualEffect.transform.position = affectedUnit.hitLoc.transform.position;
            }
            else
            {
                visualEffect.transform.position = affectedUnit.transform.position;
            }
        }

        if(_spriteIcon != null)
        {
            // Each call closes part of the remaining gap to full size, with MGTime.delta10 as that
            // part; from 0.01 a fraction of 0.1 gives about 0.109.
            _spriteIcon.transform.localScale += (Vector3.one - _spriteIcon.transform.localScale) * MGTime.delta10;
        }
    }

}

public class GE_UnitAffector_Ouroboros : GE_BaseUnitAffector
{
    public float dmgAbsorbP;
    public float dmgAbsorbed;
    private float _dmgBuffer;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);

        _dmgBuffer = 0;
    }

    public override float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // Absorption runs only while the unit has no shield, and damage is still returned
        // unchanged.
        if (affectedUnit.hasShield() == false)
        {
            float mult = GE_GameConst.getSkillVal_ouroborosMaxBoost() + GE_GameConst.getSkillVal_ouroborosMaxBoostInc() * effectRank;
            // Stops absorbing once _dmgBuffer reaches the rank-based cap; the hit that crosses the
            // cap is still counted in full.
            if (_dmgBuffer < mult)
            {
                _dmgBuffer += dmg * dmgAbsorbP;

                if (affectedUnit.getWPN())
                {
                    // Scales the gain by 5 / roundsPerSec; at 2 rounds per second, dmg 100 and
                    // dmgAbsorbP 0.1, each damage type that is already non-zero gains 25.
                    float time = 5 / affectedUnit.getWPN().roundsPerSec;

                    if (affectedUnit.getWPN().physicalDamage > 0)
                    {
                        affectedUnit.getWPN().physicalDamage += dmg * dmgAbsorbP * time;
                    }

                    if (affectedUnit.getWPN().energyDamage > 0)
                    {
                        affectedUnit.getWPN().energyDamage += dmg * dmgAbsorbP * time;
                    }

                    if (affectedUnit.getWPN().fireDamage > 0)
                    {
                        affectedUnit.getWPN().fireDamage += dmg * dmgAbsorbP * time;
                    }
                }
            }
        }
        return dmg;
    }

    //=========================
    public override void updateAffector()
    {
        base.updateAffector();
    }
}

public class GE_UnitAffector_Ruin : GE_BaseUnitAffector
{
    public float crippleAmount = 0.1f;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "ruin";
        setAffectorIcon("gSkillIconRuin", false, true);
        autoExpire = true;
    }
    //=========================
    public override float interceptDMG(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // Same scaling as Cripple: a 100-point hit becomes 110 at the default crippleAmount.
        return dmg = dmg * (1 + crippleAmount);
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        affectedUnit.applySlow(0.001f, 0.5f);
        affectedUnit.disrupt();
    }
}

public class GE_UnitAffector_Sabotage : GE_BaseUnitAffector
{
    public float boostAmount;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        // Subtracts the rank-based sabotage value on every call.
        affectedUnit.arbitraryDynamicDMGBonusMultipier -= GE_GameConst.getSkillVal_sabotageVal() + effectRank * GE_GameConst.getSkillVal_sabotageValInc();

        // Keeps the multiplier at 0.5 or above, e.g. 0.6 minus 0.2 ends at 0.5.
        if (affectedUnit.arbitraryDynamicDMGBonusMultipier < 0.5f)
        {
            affectedUnit.arbitraryDynamicDMGBonusMultipier = 0.5f;
        }
    }
}



public class GE_UnitAffector_Slow : GE_BaseUnitAffector
{
    public float slowAmount=1;

    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
        affectorName = "slow";
        
        // Set here, so it overrides any lifespan a caller assigned before adding the affector.
        effectLifespan = 3;
        autoExpire = true;
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();

        if(affectedUnit != null)
        {
            // Only lowers speed: with slowAmount 0.4, a multiplier of 1 drops to 0.4 and a
            // multiplier of 0.3 stays. The default of 1 changes nothing unless the multiplier is
            // above 1.
            if (affectedUnit.moveSpeedMultiplyer > slowAmount)
            {
                affectedUnit.moveSpeedMultiplyer = slowAmount;
            }
        }
    }
}



public class GE_UnitAffector_Unstable : GE_BaseUnitAffector
{
    //=========================
    public override void onAffectorAdded(GE_BaseUnit inAffectedUnit)
    {
        base.onAffectorAdded(inAffectedUnit);
    }
    //=========================
    public override void updateAffector()
    {
        base.updateAffector();
    }

    public override void interceptEvent(ENUM_AffectorEventType inType)
    {
        switch(inType)
        {
            // On death, the rank-based damage feeds a splash hit at the unit's position, an
            // explosion effect, a camera shake and a fire blast wave.
            case ENUM_AffectorEventType.death:
                float dmg = GE_GameConst.getSkillVal_unstable() + GE_GameConst.getSkillVal_unstableInc() * effectRank;
                GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(affectedUnit.transform.position, 0, 0, dmg, 750, affectedUnit, true, true);
                GE_SubSys_FXManager.instance.createExplosionAtLocation(affectedUnit.transform.position, 3.5f, OTTTDAssets.instance.mat_fire, OTTTDAssets.instance.fx_particleExplosionFire);
                GE_GameMap.instance.shakeCamera(35);
                GE_DynamicForce_BlastWave w = GE_GameMap.instance.spawnBlastWave(affectedUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.fire);
                w.blastRadiusMax = 2000;
                // The wave carries a quarter of the splash value, e.g. 200 becomes 50.
                w.fireDMG= dmg * 0.25f;
                break;
        }
    }
}
