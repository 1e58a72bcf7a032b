/*
 * Configurable weapon component: init caches derived values, and the owning unit then drives it
 * with fire(target) while engaging, idle() otherwise, and Update every frame. fire, idle and
 * reload advance timers by MGTime.deltaTime. fire turns the accumulated time into rounds, plays
 * muzzle flash, recoil and FX, then calls dischargeRound, which either deals instant damage or
 * spawns a projectile. Damage bonuses are set from outside before firing: the multiplier persists
 * until it is reset, while the flat bonus is consumed by one round. The dps property feeds the
 * coin-cost formula.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GE_BaseWeapon : MGBaseObject {
    [HideInInspector]
    public float explosiveGibs;
    public enum eWeaponType                       { instant, launcher }
    public enum ENUM_FXType                       { custom, autoGeo, fxPooledEnergyLine, lightning }

    /// <summary>
    /// A value of -1 or lower means the cost is computed. Any value of 0 or more is returned as is,
    /// so 0 makes the weapon free.
    /// </summary>
    public int      coinCostOverride = -1;
    public int      gemCostOverride = -1;
    protected bool  _logValues;
    public bool     isTube;
    public bool     isMortar;
    public bool     isPistol;
    public bool     isSniper;
    public bool     isEmptyHands;
    public bool     isHoming;
    public int      qualityTier;

    public float    airUnitBonus;
    public float    pointBlankBonus;
    public float    AOEBonus;

    [HideInInspector] public GE_BaseUnit weaponOwner; //who owns "my" weapons ?

    public string   dischargeSoundName = string.Empty;
    public bool     soundIsLoop;
    public float    soundVol    =   0.5f;
    /// <summary>
    /// True while this weapon is attached to the looping discharge sound. It prevents fire() from
    /// starting the loop again.
    /// </summary>
    bool            _soundLoopIsActive;
    public MGSoundObj dischargeSoundObj;

    [HideInInspector] public bool discharging; //actively firing
    [HideInInspector] public bool isInFiringSequence; //in the firing sequence, may or may not be firing constantly

    /// <summary>
    /// Reset to 5 on every firing frame and counted down in Update when not firing. The loop
    /// detaches once it drops below 0, which is six Updates after firing stops.
    /// </summary>
    int _soundLoopDisengageBuffer;

    public bool hasVisibleMuzzleFlash;
    public List<GameObject> muzzleFlashes;
    /// <summary>
    /// Index of the muzzle flash currently used as the barrel exit. It also indexes recoilObjects,
    /// which is why init requires at least as many recoil objects as flashes.
    /// </summary>
    int _mfIndex;
    public GameObject barrelExit;
    protected Vector3 _barrelExitPosition;

    public float recoilAmount;
    public List<GameObject> recoilObjects;
    /// <summary>
    /// Local rest positions captured in init, in the same order as recoilObjects. Update eases each
    /// object back to its entry.
    /// </summary>
    protected List<Vector3> recoilRestPosition;
    /// <summary>
    /// Set to 1 by recoil() and decayed toward 0 in Update, at the same rate as the recoil objects.
    /// </summary>
    float _recoilP;
    public float recoilRecover  =   0.2f;
    protected Vector3 _localRestPosition;
    protected bool _doRecoil;

    public bool healsInsteadOfDamaging;

    public GameObject wpnRotationYObject;
    public GameObject wpnRotationXObject;
    /// <summary>
    /// Copied into recoilTurnStiffnessCurrent on each shot, which Update counts down by
    /// MGTime.deltaTime to 0.
    /// </summary>
    public float recoilTurnStiffness; //frames
    [HideInInspector] public float recoilTurnStiffnessCurrent; //frames
    public bool hasIndependantRotation;

    public string  weaponName           = "unnamed_weapon";
    public string  weaponIconName       = string.Empty;
    public string  weaponDescription    = "it kills things.";
    public float   roundsPerSec         = 1.0f;
    /// <summary>
    /// Seconds between rounds. init and updateInternalVales overwrite it with 1 / roundsPerSec.
    /// </summary>
    protected float _rateOfFire         = 0.033333335f;
    public float   magSize              = 1.0f;
    public float   reloadTime           = 1.0f;
    public float   energyLineWidthMultiplier = 1.0f;

    /// <summary>
    /// Time banked toward the next round. fire spends it in _rateOfFire steps, and idle caps it at
    /// one step.
    /// </summary>
    protected float _timeSig;
    protected float _magRemaining;
    protected float _reloadProgress;
    protected bool  _reloading;
    /// <summary>
    /// Idle time that builds up toward a trickle reload. Any firing frame clears it.
    /// </summary>
    float  _passiveReloadBuffer;

    public eWeaponType weaponType;
    public ENUM_FXType fxType;
    public ENUM_weaponClass weaponClass;
    public Transform projectilePrefab;
    public float           range                = 100;
    /// <summary>
    /// Kept equal to range squared by init and setWpnRange. Assigning range directly leaves it
    /// stale.
    /// </summary>
    [HideInInspector] public float sqrRange     = 10000;

    public float          physicalDamage       = 0;
    public float          energyDamage         = 0;
    public float          fireDamage           = 0;

    /// <summary>
    /// Compared against Random.value each round. A crit triples the damage multiplier.
    /// </summary>
    public float          criticlChance        = 0.001f;
    public float          criticlChanceBonus   = 0;

    public Color          trailColorA;
    public Color          trailColorB;
    public float          trailSpread          = 10;
    public float          trailThickness       = 1.0f;
    public float          trailLinger          = 1.0f;
    public float          trailFadeBy          = 0.5f;

    /// <summary>
    /// Starts at 1. Changed by setDMGBonusMultiplierBase and the aggression bonus, and read each
    /// round.
    /// </summary>
    protected float _dmgBonusMultiplier                 = 1.0f;
    /// <summary>
    /// A flat amount added to every damage type of the next round only, then cleared.
    /// </summary>
    protected float _dmgBonusAdditional                 = 0;

    /// <summary>
    /// Passed unchanged to launched projectiles.
    /// </summary>
    [HideInInspector] public Vector3 weaponLead         = Vector3.zero;

    /// <summary>
    /// Hit-flash timer set by showDamage. Update drains it at 60 per second and restores the base
    /// materials once it drops below 0.
    /// </summary>
    [HideInInspector] public float dmgDisplay;
    bool                                   _hasHitStateMaterials;
    bool                                   _isCurrentlyUsingHitStateMaterials;
    List<GE_DMGNode>                       _dmgNodes;
    public float                           lineFXWidthVariance;

    MeshRenderer[]                         _mrArray;

    /// <summary>
    /// The p from the last timeBoost call. It stays until it is reset and speeds up the dps
    /// estimate.
    /// </summary>
    float                                  _lastBoostedTimePForDPSCalc;
    public float                           dpsDisplayCalculationAdjust  = 1.0f;
    public float                           costAdjustment               = 1.0f;
    public float                           gemCostFactor                = 6.0f;

    public bool deferredManualDischarge;
    public float directionalGibForce;
    public float explosiveGibForce;
    public BulletCasings bulletCasings;

    public virtual string getWeaponIcon() {
        return "hc_weapon_icon_" + weaponIconName;
    }

    /// <summary>
    /// Must run before fire or Update: it derives sqrRange and the fire rate, fills the magazine,
    /// and picks the first barrel exit. Empty-hands weapons return before any of this, so those
    /// values keep their defaults.
    /// </summary>
    public override void init() {
        base.init();

        if (isEmptyHands) {
            return;
        }

        if (dischargeSoundName != string.Empty) {
            dischargeSoundObj = MGSoundManager.instance.getSoundObjByName(dischargeSoundName);
        }
        sqrRange = range * range;

        // Rest positions are recorded in order so that Update can ease each recoil object back to
        // its slot.
        if (recoilObjects.Count > 0) {
            if (recoilRestPosition == null) {
                recoilRestPosition = new List<Vector3>();
            }
            for (int i = 0; i < recoilObjects.Count; ++i) {
                recoilRestPosition.Add(recoilObjects[i].transform.localPosition);
            }
            _doRecoil = true;
        }

        _rateOfFire = 1.0f / roundsPerSec;
        _magRemaining = magSize;
        // The first flash becomes the starting barrel exit. All flashes start hidden and are shown
        // one at a time by showFlash.
        if (muzzleFlashes.Count > 0) {
            barrelExit = muzzleFlashes[0];
            _barrelExitPosition = muzzleFlashes[0].transform.position;
            foreach(GameObject g in muzzleFlashes) {
                g.SetActive(false);
            }
        } else {
            Debug.LogError("weapon has no barrel exit: " + this + " muzzleFlashes.Count: " + muzzleFlashes.Count + " (" + weaponName + ")");
            hasVisibleMuzzleFlash = false;
        }

        // Recoil objects are looked up by _mfIndex, so having fewer of them than flashes would run
        // past the list. Recoil is turned off in that case.
        if (recoilObjects.Count > 0 && recoilObjects.Count < muzzleFlashes.Count) {
            Debug.Log("###ERROR: if recoil list used it must be equal to mf to list count (disabling)");
            _doRecoil = false;
        }
        if (barrelExit == null) {
            Debug.Log("###ERROR: weapon must have a barrel exit: " + this);
        }
    }

    /// <summary>
    /// Returns a push of directionalGibForce pointing from this weapon to the unit's hit location.
    /// It is zero for a null unit or a non-positive force.
    /// </summary>
    public Vector3 getGibForceBias(GE_BaseUnit gibUnit) {
        Vector3 gibForce = Vector3.zero;
        if (gibUnit != null && directionalGibForce > 0) {
            Vector3    forceVector  = (gibUnit.hitLoc.transform.position - transform.position).normalized;
            gibForce               += forceVector * directionalGibForce;
        }
        return gibForce;
    }

    public float getGibExplosiveBonus() {
        return explosiveGibForce;
    }

    /// <returns>The coin cost.</returns>
    public int calculateCoinCost() {
        // Example: with dps 500, qualityTier 2 and costAdjustment 1, dpsAdjust is 100 and the tier
        // factor is 20 × 0.62 × 0.5 = 6.2, truncated to 6. That gives 3500 + 600 × 6 = 7100, which
        // is pulled halfway toward 10000 to reach 8550. Results above 50000 are then pulled
        // halfway back toward 50000.
        if (coinCostOverride > -1) {
            return coinCostOverride;
        }
        float dpsAdjust = dps - 400;
        if (dpsAdjust < 0) {
            dpsAdjust = 0f;
        }
        int val = (3500 + (int)(dps + dpsAdjust) * (int)(20.0f * (qualityTier * 0.31f) * (qualityTier * 0.25f) * costAdjustment));
        float f = (10000 - val) * (0.5f);
        val += (int)f;
        if (val > 50000) {
            float f2 = (val + (50000 - val) * (0.5f));
            val = (int)f2;
        }
        return val;
    }

    public int calculateGemCost() {
        if (gemCostOverride > -1) {
            return gemCostOverride;
        }
        // qualityTier × 3 is an integer divided by the float factor. Tier 4 with factor 6 gives
        // floor(2 − 0.5) = 1, tier 1 gives 0, and tier 0 gives −1, which is clamped to 0.
        int val = (int)(Mathf.Floor(qualityTier * 3 / gemCostFactor - 0.5f));
        if (val < 0) {
            val = 0;
        }
        return val;
    }

    public float AOERadius {
        get {
            // Reads the prefab's GE_BaseProjectile radius plus AOEBonus. It returns 0 without a
            // prefab or that component, so AOE adds nothing to dps for those weapons.
            if(projectilePrefab != null) {
                GE_BaseProjectile bP = projectilePrefab.GetComponent<GE_BaseProjectile>();
                if(bP != null) {
                    return bP.AOERadius + AOEBonus;
                }
            }
            return 0;
        }
    }

    //damage per sec
    public float dps {
        get {
            // The owner's additionalDamage is added here but not in dischargeRound, so it only
            // affects the estimate.
            float dmgCalc = physicalDamage + energyDamage + fireDamage;
            if (weaponOwner != null) {
                dmgCalc += weaponOwner.additionalDamage;
            }
            dmgCalc *= getCurrentDMGBonusMultiplier();
            // Example: damage 10, magSize 5, roundsPerSec 2, reloadTime 1, no boost and
            // multipliers of 1. The magazine deals 50 and takes 5 / 2 = 2.5 s to empty plus 1 s to
            // reload; 50 / 3.5 floors to 14, and adding 10% of 10 gives 15. A boost p divides both
            // the emptying time and the reload time by 1 + p.
            float rL = reloadTime / (1 + getLastBoostedTimePForDPSCalc());
            float dmgPerMag = magSize * dmgCalc;
            float roundsPerMag = magSize / (roundsPerSec * (1 + getLastBoostedTimePForDPSCalc()));

            // With magSize below 1, emptying time becomes negligible, so only the reload time
            // divides the damage.
            if (magSize < 1) {
                roundsPerMag = 0.001f;
            }
            float val = Mathf.Floor(dmgPerMag / (roundsPerMag + rL) * dpsDisplayCalculationAdjust);
            
            val += dmgCalc * 0.1f;
            val *= (1 + AOERadius * 0.001f);
            val = Mathf.Round(val);
            return val;
        }
    }

    public void setWpnRange(float inRange) {
        range       =   inRange;
        sqrRange    =   inRange* inRange;
    }

    public float getLastBoostedTimePForDPSCalc() {
        return _lastBoostedTimePForDPSCalc;
    }

    public void resetLastBoostedTimePForDPSCalc() {
        _lastBoostedTimePForDPSCalc = 0;
    }

    public Vector3 barrelExitPosition {
        get {
            return _barrelExitPosition;
        }
    }

    public GameObject recoilObj {
        get {
            // Null when init disabled recoil, which makes recoil() do nothing.
            if (!_doRecoil) {
                return null;
            }
            return recoilObjects[_mfIndex];
        }
    }

    public virtual void updateInternalVales() {
        // Re-derives the timing after roundsPerSec or magSize change, and refills the magazine as
        // a side effect.
        _rateOfFire = 1.0f / roundsPerSec;
        _magRemaining = magSize;
    }

    public float yAxisRadian {
        get { return MathLib.degreesToRadians(this.transform.rotation.eulerAngles.y); }
    }

    public float recoilP {
        get {
            return _recoilP;
        }
    }

    public virtual bool canFire(GE_BaseUnit inTargetUnit) {
        return true;
    }

    public virtual void findAndLinkHitStateMaterials() {
        // Rebuilds the node list from every MeshRenderer below this object, including inactive
        // ones.
        if (_dmgNodes == null) { _dmgNodes = new List<GE_DMGNode>(); }
        _dmgNodes.Clear();
        //find and link materials for hit state changes - this gets called by the child class load method as the targeting of materials is class dependant
        _mrArray = this.GetComponentsInChildren<MeshRenderer>(true);

        foreach(MeshRenderer mR in _mrArray) {
            linkHitMaterial(mR);
        }
    }

    protected virtual void linkHitMaterial(MeshRenderer mr) {
        Material baseMat = mr.sharedMaterial;
        Material hitMat = null;
        if(baseMat != null) {
            // Only materials using the "Unlit/Texture" shader get a hit variant. It is looked up
            // by the name plus "_hit", or created and cached by addHitMaterialToLookup on a miss.
            if (baseMat.shader.name == ("Unlit/Texture")) {
                if (OTTTDAssets.instance.hitMaterialLookup.ContainsKey(baseMat.name + "_hit")) { 
                    hitMat = OTTTDAssets.instance.hitMaterialLookup[baseMat.name + "_hit"];
                } else {
                    hitMat = OTTTDAssets.instance.addHitMaterialToLookup(baseMat);
                }
            }
        } else {
            Debug.LogError("base material is missing on " + mr.gameObject.name);
        }

        if (hitMat != null) {
            GE_DMGNode dmgNode = new GE_DMGNode();
            dmgNode.mr = mr;
            dmgNode.mat_base = baseMat;
            dmgNode.mat_hit = hitMat;
            _dmgNodes.Add(dmgNode);
            _hasHitStateMaterials = true;
        }
    }

    /// <summary>
    /// tower has taken damage, temp change color to red (hit state)
    /// </summary>
    public void showDamage() {
        // With MGTime.deltaTime at 1/60, the timer drops by 1 per Update, so the red materials
        // last about three frames. Calling this again while red only refreshes the timer.
        dmgDisplay = 2;
        if (!_isCurrentlyUsingHitStateMaterials && _hasHitStateMaterials) {
            //hurt state commence, use hitmat
            if (!_isCurrentlyUsingHitStateMaterials) {
                foreach (GE_DMGNode node in _dmgNodes) {
                    node.mr.sharedMaterial = node.mat_hit;
                }
                _isCurrentlyUsingHitStateMaterials = true;
            }
        }
    }

    protected virtual void showFlash() {
        if (!hasVisibleMuzzleFlash) {
            return;
        }
        // Only the flash at the current index is shown. hideFlash hides every flash at once.
        muzzleFlashes[_mfIndex].SetActive(true);
    }

    public void hideFlash() {
        if (!hasVisibleMuzzleFlash) {
            return;
        }
        if (muzzleFlashes.Count > 0) {
            for(int i = 0; i < muzzleFlashes.Count; ++i) {
                muzzleFlashes[i].SetActive(false);
            }
        } else {
            return;
        }
    }

    protected virtual void setWeaponReloading() {
        _reloading = true;
    }

    public void timeBoost(float p) {
        // Adds p times the frame time on top of the normal per-frame advance, so p = 1 roughly
        // doubles both firing and reloading speed.
        _timeSig += MGTime.deltaTime * p;
        _reloadProgress += MGTime.deltaTime * p;
        _lastBoostedTimePForDPSCalc = p;

    }

    public void resetAndReload() {
        _magRemaining = magSize;
        _timeSig = 0;
        _reloadProgress = 0;
        _reloading = false;
    }

    /// <summary>
    /// this is the primary method used to activate the weapon in Idle states
    /// </summary>
    /// <param name="target">Target.</param>
    public void fire(GE_BaseUnit target) {
        // A null target does nothing at all, not even hiding the flash.
        if (target == null) {return;}

        discharging = false;
        int totalRoundsFired = 0;
        if (!_reloading) {
            //increment firing sequence
            _timeSig += MGTime.deltaTime;
            _passiveReloadBuffer = 0;
            if (_timeSig >= _rateOfFire) {
                discharging = true;
                totalRoundsFired = 1;
                _magRemaining -= 1;
                // The round that empties the magazine still fires this frame. Only one round is
                // taken from the magazine per frame, even when extra rounds are counted.
                if (_magRemaining <= 0) {
                    setWeaponReloading();
                }
                _timeSig -= _rateOfFire;

                // Counts up to five extra rounds for frames longer than the fire interval.
                // Example: rate 0.03 and a frame of 0.1 leave 0.07 after the first round, then
                // 0.04 and 0.01, for 3 rounds in total.
                for(int i = 0; i < 5; ++i) {
                    if (_timeSig > _rateOfFire) {
                        totalRoundsFired += 1;
                        _timeSig -= _rateOfFire;
                    }
                }
            }
            isInFiringSequence = true;
            _soundLoopDisengageBuffer = 5;
        }

        if (discharging) {
            if (recoilAmount > 0) {
                recoil();
            }
            recoilTurnStiffnessCurrent = recoilTurnStiffness;
            if (hasVisibleMuzzleFlash) {
                showFlash();
            }

            // showFlash and recoil above use the index before it advances. The FX and projectile
            // below start from the newly selected barrel.
            if (muzzleFlashes.Count > 1) {
                // deal with multiple muzzle flashes here
                _mfIndex += 1;
                if (_mfIndex > muzzleFlashes.Count - 1) {
                    _mfIndex = 0;
                }
                barrelExit = muzzleFlashes[_mfIndex];
                _barrelExitPosition = muzzleFlashes[_mfIndex].transform.position;
            }
            if (_dmgBonusMultiplier > 1.0f || _dmgBonusAdditional > 0) {
                //visual change for active damage bonus
                doWeaponFXBoosted(target);
            } else {
                doWeaponFX(target);
            }
            // With deferredManualDischarge, only the visuals play. Damage and sound are left to
            // manualDischarge.
            if (!deferredManualDischarge) {
                dischargeRound(target);
                totalRoundsFired -= 1;
                // At most three dischargeRound calls happen per frame, and any further counted
                // rounds are dropped.
                if (totalRoundsFired > 0) {
                    dischargeRound(target);
                    totalRoundsFired -= 1;
                }
                if (totalRoundsFired > 0) {
                    dischargeRound(target);
                    totalRoundsFired -= 1;
                }
                // A looping sound is attached once and is only stopped by Update after firing
                // ceases. One-shot sounds play on every discharging frame.
                if (soundIsLoop) {
                    if (dischargeSoundObj != null && !_soundLoopIsActive) {
                        MGSoundManager.instance.startAttachedLoop(this, dischargeSoundObj, soundVol);
                        _soundLoopIsActive = true;
                    }
                } else {
                    if (dischargeSoundObj != null) {
                        MGSoundManager.instance.playSoundObj(dischargeSoundObj, true, soundVol, false);
                    }
                }
            }

        } else {
            if (hasVisibleMuzzleFlash) {
                hideFlash();
            }
        }
    }

    public virtual GameObject aimFrom {
        get { 
            return barrelExit;
        }
    }

    /// <summary>
    /// ready to fire, but with boosted damage
    /// </summary>
    /// <param name="target">Target.</param>
    protected virtual void doWeaponFXBoosted(GE_BaseUnit target) {
        doWeaponFX(target); // - default
    }

    /// <summary>
    /// ready to fire, normal damage
    /// </summary>
    /// <param name="target">Target.</param>
    protected virtual void doWeaponFX(GE_BaseUnit target) {
        if (target == null) { return; }

        // The custom FX type draws nothing here and relies on a subclass override.
        switch (fxType) {
            case ENUM_FXType.autoGeo:
                float cP = ((UnityEngine.Random.value) * 0.5f) + 0.5f;
                GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, _barrelExitPosition,
                    target.hitLoc.transform.position + new Vector3((MathLib.rsplit) * trailSpread, 0, (MathLib.rsplit) * trailSpread),
                    trailThickness - ((UnityEngine.Random.value) * lineFXWidthVariance * trailThickness),
                    trailColorA * cP,
                    trailColorB * cP,
                    trailLinger, trailFadeBy, true);

                break;

            case ENUM_FXType.fxPooledEnergyLine:
                GE_SubSys_FXManager.instance.setEnergyDischargeLine(_barrelExitPosition, target.hitLoc.transform.position,energyLineWidthMultiplier);
                break;

            case ENUM_FXType.lightning:
                GE_SubSys_FXManager.instance.createXZLightningRay(barrelExitPosition, target.hitLoc.transform.position, trailColorA, 2, 10, 10, MathLib.R45, 0, 0);
                break;
        }
    }

    public void resetDMGAugments() {
        _dmgBonusMultiplier = 1.0f;
        _dmgBonusAdditional = 0;
    }

    /// <summary>
    /// Sets the multiplier to 1 plus the given value, discarding earlier bonuses. The aggression
    /// bonus must therefore be added after this call.
    /// </summary>
    public void setDMGBonusMultiplierBase(float inArbitaryDMGBonusMultiplier) {
        _dmgBonusMultiplier = 1.0f;
        _dmgBonusMultiplier += inArbitaryDMGBonusMultiplier;
    }

    public void addDMGBonusMultiplierByAggressionTarget(GE_BaseUnit inTarget, float inSqrProximity) {
        if (inTarget == null) { return; }

        if (inTarget.airBourne) {
            _dmgBonusMultiplier += airUnitBonus;
        }
        if (pointBlankBonus > 0) {
            // Example: a squared distance of 2500 within a squared range of 10000 adds 0.75 ×
            // pointBlankBonus. Targets beyond range would subtract from the multiplier.
            _dmgBonusMultiplier += (1 - (inSqrProximity / sqrRange)) * pointBlankBonus;
        }
    }

    public float getCurrentDMGBonusMultiplier() {
        return _dmgBonusMultiplier;
    }

    public void addBonusDMG(float inBonusDMG) {
        // Replaces rather than adds to any pending flat bonus. The next dischargeRound consumes
        // it.
        _dmgBonusAdditional = inBonusDMG;
    }

    /// <summary>
    /// this is used only sometimes by outside systems to cause a weapon to immediately discharge
    /// </summary>
    public void manualDischarge(GE_BaseUnit inTarget)
    {
        // Bypasses timers, magazine and the deferred flag. It always uses the unboosted FX and
        // plays a one-shot sound even for looping weapons.
        if (recoilAmount > 0)
        {
            recoil();
        }
        if (hasVisibleMuzzleFlash)
        {
            showFlash();
        }

        if (muzzleFlashes.Count > 1)
        {
            // deal with multiple muzzle flashes here
            _mfIndex += 1;
            if (_mfIndex > muzzleFlashes.Count - 1)
            {
                _mfIndex = 0;
            }
            barrelExit = muzzleFlashes[_mfIndex];
            _barrelExitPosition = muzzleFlashes[_mfIndex].transform.position;
        }
        doWeaponFX(inTarget);
        if (dischargeSoundObj != null)
        {
            MGSoundManager.instance.playSoundObj(dischargeSoundObj, true, soundVol, false);
        }
        dischargeRound(inTarget);
    }

    protected virtual void dischargeRound(GE_BaseUnit inTarget) {
        // The crit only affects this round: a hit multiplies the current bonus by 3.
        float finalM = _dmgBonusMultiplier;
        //may crit
        if (UnityEngine.Random.value < criticlChance + criticlChanceBonus) {
            finalM = finalM * 3.0f;
        }

        //launch a fake casing
        if (bulletCasings.bulletCasingNumber > 0 && weaponOwner != null) {
            if (bulletCasings.bulletCasingEjectBackwards) {
                GE_SubSys_FXManager.instance.createBulletCasingAt(transform.position, 
                    bulletCasings.bulletCasingNumber, bulletCasings.bulletCasingChance, bulletCasings.casingType, (-(transform.forward * 2.0f) + transform.up)
                    );
            } else {
                GE_SubSys_FXManager.instance.createBulletCasingAt(transform.position, 
                    bulletCasings.bulletCasingNumber, bulletCasings.bulletCasingChance, bulletCasings.casingType, ((transform.forward * 2.0f) + transform.up)
                );
            }
        }

        // Example: physical 10, energy 5, flat bonus 2 and multiplier 1.5 deal 18 physical and
        // 10.5 energy as separate hits. Zero-damage types are skipped along with their bonus.
        if (weaponType == eWeaponType.instant) {

            if (physicalDamage > 0) {
                inTarget.dealDamage((physicalDamage + _dmgBonusAdditional) * finalM, GE_GameConst.dmgType.physical, weaponOwner);
            }
            if (energyDamage > 0) {
                inTarget.dealDamage((energyDamage + _dmgBonusAdditional) * finalM, GE_GameConst.dmgType.energy, weaponOwner);
            }
            if (fireDamage > 0) {
                inTarget.dealDamage((fireDamage + _dmgBonusAdditional) * finalM, GE_GameConst.dmgType.fire, weaponOwner);
            }
            _dmgBonusAdditional = 0;
        } else if (weaponType == eWeaponType.launcher) {
            GE_BaseProjectile gBP = _parentSystem.createObjectFromPrefab(projectilePrefab) as GE_BaseProjectile;
            if(gBP != null) {
                // The projectile is aimed along barrelExit's right axis, the same axis that recoil
                // pushes against.
                gBP.launch(_barrelExitPosition, Quaternion.LookRotation(barrelExit.transform.right), inTarget, 1, 1, weaponOwner, weaponLead);
                gBP.dmgPhysical = (physicalDamage + _dmgBonusAdditional) * finalM;
                gBP.dmgEnergy   = (energyDamage   + _dmgBonusAdditional) * finalM;
                gBP.dmgFire     = (fireDamage     + _dmgBonusAdditional) * finalM;
                gBP.AOERadius   *= (1 + AOEBonus);
            }
            // Clearing the flat bonus here means extra rounds fired in the same frame do not
            // receive it.
            _dmgBonusAdditional = 0;

        }
    }

    public void recoil() {
        if (recoilObj == null) {
            return;
        }
        // Pushes the current barrel's recoil object backward along its right axis. Update then
        // eases it back to its rest position.
        recoilObj.transform.position -= recoilObj.transform.right * recoilAmount;
        _recoilP = 1.0f;
    }

    public void idle() {
        discharging = false;
        isInFiringSequence = false;
        _timeSig += MGTime.deltaTime;
        // Caps banked time at one interval, so the first fire() after idling shoots immediately
        // without bursting.
        if (_timeSig >= _rateOfFire) {
            _timeSig = _rateOfFire;
            if (!_reloading) {
                _passiveReloadBuffer += MGTime.deltaTime;
                // After reloadTime of idle time has built up, one round is restored and the buffer
                // drops by one fire interval. Restores then continue about every _rateOfFire
                // seconds, at most one per frame, until the magazine is full.
                if (_passiveReloadBuffer >= reloadTime) {
                    if (_magRemaining < magSize) {
                        _passiveReloadBuffer -= _rateOfFire;
                        _magRemaining += 1;
                    }
                }
            }
        }
        hideFlash();
    }

    public virtual void reload() {
        discharging = false;
        isInFiringSequence = false;
        _reloadProgress += MGTime.deltaTime;
        // A full magazine is restored only once progress strictly exceeds reloadTime.
        if (_reloadProgress > reloadTime) {
            _reloading = false;
            _reloadProgress = 0;
            _magRemaining = magSize;
        }
    }

    public override void Update() {
        base.Update();

        if (soundIsLoop && _soundLoopIsActive) {
            if (!isInFiringSequence) {
                _soundLoopDisengageBuffer--;
                if (_soundLoopDisengageBuffer < 0) {
                    if (dischargeSoundObj.loopAttachments.Contains(this)) {
                        dischargeSoundObj.loopAttachments.Remove(this);
                        _soundLoopIsActive = false;

                    }
                }
            }
        }

        if (recoilTurnStiffness > 0) {
            recoilTurnStiffnessCurrent -= MGTime.deltaTime;
            if (recoilTurnStiffnessCurrent < 0) {
                recoilTurnStiffnessCurrent = 0;
            }
        }

        // Refreshed every frame because the barrel moves with the turret. fire and manualDischarge
        // only update it when switching barrels.
        _barrelExitPosition = barrelExit.transform.position;
        if (_isCurrentlyUsingHitStateMaterials) {
            dmgDisplay -= MGTime.deltaTime * 60;
            if (dmgDisplay < 0) {
                //return to regular materials
                foreach(GE_DMGNode node in _dmgNodes) {
                    node.mr.sharedMaterial = node.mat_base;
                }
                _isCurrentlyUsingHitStateMaterials = false;
            }
        }

        if (_reloading) {
            reload();
        }

        if (recoilAmount > 0 && _doRecoil) {
            // Each frame closes a recoilRecover share of the remaining gap: 0.2 at 60 fps moves
            // 20% of the way back. The share is capped at 1 so long frames snap to the rest
            // position.
            float ani_k = MGTime.deltaTime * 60.0f * recoilRecover;
            if (ani_k > 1.0f) {
                ani_k = 1.0f;
            }
            for (int i = 0; i < recoilObjects.Count; ++i) {
                recoilObjects[i].transform.localPosition += (((recoilRestPosition[i]) - recoilObjects[i].transform.localPosition) * ani_k);
            }
            _recoilP += ((0.0f - _recoilP) * ani_k);
        }
    }
}

/// <summary>
/// Casing settings read by dischargeRound. A bulletCasingNumber of 0 or less turns ejection off.
/// </summary>
[System.Serializable]
public class BulletCasings {
    public ENUM_bulletCasingType casingType;
    public int bulletCasingNumber;
    public bool bulletCasingEjectBackwards;
    public float bulletCasingChance = 1.0f;
}
