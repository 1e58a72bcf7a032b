/*
 * Defines concrete weapons by overriding the hooks that GE_BaseWeapon calls while firing. The base
 * fire() decides when rounds go off, then calls doWeaponFX or doWeaponFXBoosted, then
 * dischargeRound. Each subclass replaces one or more of these steps: what is drawn, what is
 * spawned, where damage lands, or where aiming starts. The anti-air battery keeps an offset
 * between its FX step and its damage step, and this depends on the base class always drawing
 * before it discharges.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GE_Weapon_EmptyHanded : GE_BaseWeapon {

    /// <summary>
    /// Returning false tells any caller that checks canFire not to shoot. fire() and
    /// manualDischarge do not consult it themselves.
    /// </summary>
    public override bool canFire(GE_BaseUnit inTargetUnit) {
        //obviously misses all target
        return false;
    }


    /// <summary>
    /// Skips base.Update entirely, so there is no hit-material decay, reload progress, recoil
    /// easing or sound-loop handling. It also avoids base.Update reading barrelExit.transform,
    /// which may be unset because base init returns early when isEmptyHands is true.
    /// </summary>
    public override void Update() {//i.e. don't update dmgDisplay.
        
    }
}



/// <summary>
/// A plain MonoBehaviour, not a GE_BaseWeapon, so none of the firing, damage or cost logic applies
/// to it.
/// </summary>
public class GE_Weapon_GrenadeLauncher : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/// <summary>
/// Derives from MGBaseObject rather than GE_BaseWeapon and only holds a rayExit reference.
/// </summary>
public class GE_RepairGun : MGBaseObject {
    public GameObject rayExit;

    public GE_RepairGun() {
        
    }

}

/// <summary>
/// Replaces the base discharge so that every round throws a grenade with launchDirect and an extra
/// upward push, regardless of weaponType. Timing, magazine and FX still come from the base fire().
/// </summary>
public class GE_DirectForceGrenadeLauncher : GE_BaseWeapon {
    public float projectileVel = 15;
    public float projectileVelRand = 15;
    public float yVel;
    public float yVelRand = 5;
    /// <summary>
    /// When the list is empty, the single projectilePrefab is used instead. Otherwise each round
    /// picks one entry from the list.
    /// </summary>
    public List<Transform> projectileList; 

    protected override void dischargeRound(GE_BaseUnit inTarget) {
        // The crit check mirrors the base class: a hit triples the current bonus multiplier, for
        // example 1.2 becomes 3.6.
        float finalM = _dmgBonusMultiplier;
        if (UnityEngine.Random.value < criticlChance + criticlChanceBonus) {
            finalM = finalM * 3.0f;
        }
        GE_Grenade launchedGrenade;
        if (projectileList.Count > 0) {
            // The `as` cast yields null if the spawned object is not a GE_Grenade, and then
            // nothing is launched.
            launchedGrenade = _parentSystem.createObjectFromPrefab(MGTools.getRandomElementFromList(projectileList)) as GE_Grenade;
        } else {
            launchedGrenade = _parentSystem.createObjectFromPrefab(projectilePrefab) as GE_Grenade;
        }

        if (launchedGrenade != null) {
            // With the defaults, speed is 15 + 15 × Random.value, so it falls between 15 and 30.
            launchedGrenade.launchDirect(_barrelExitPosition, projectileVel + projectileVelRand * UnityEngine.Random.value, inTarget, 1, 1, weaponOwner, weaponLead);
            // This force points straight up in world space. It is scaled by the grenade's mass so
            // the lift does not depend on how heavy the prefab is. With yVel 0 and yVelRand 5, the
            // force is up to 5000 × mass.
            launchedGrenade.rb.AddForce(new Vector3(0, yVel + yVelRand * UnityEngine.Random.value) * launchedGrenade.rb.mass * 1000);
            // Example: physicalDamage 10, _dmgBonusAdditional 5 and multiplier 1.2 give 18, or 54
            // on a crit. The additional bonus is added to each damage type separately.
            launchedGrenade.dmgPhysical = (physicalDamage + _dmgBonusAdditional) * finalM;
            launchedGrenade.dmgEnergy   = (energyDamage   + _dmgBonusAdditional) * finalM;
            launchedGrenade.dmgFire     = (fireDamage     + _dmgBonusAdditional) * finalM;
            launchedGrenade.AOERadius   *= (1 + AOEBonus);
        }
        // The flat bonus is used up by one round. It is cleared even when no grenade was created.
        _dmgBonusAdditional = 0;
    }
}

public class GE_WeaponGeneric_ElectroRay : GE_BaseWeapon {

    public override void init() {
        base.init();
    }

    /// <summary>
    /// One ray is always drawn. Four more are rolled independently at 50%, 20%, 10% and 10%, which
    /// averages about 1.9 rays per shot.
    /// </summary>
    protected override void doWeaponFX(GE_BaseUnit target) {
        GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition,
                                                                          target.hitLoc.transform.position,
                                                                          trailColorA, 1, 7, 10, MathLib.R45, 0, 0);

        if (UnityEngine.Random.value > 0.5f) {
            GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition,
                                                              target.hitLoc.transform.position,
                                                              trailColorA, 1, 7, 10, MathLib.R45, 0, 0);
        }
        if (UnityEngine.Random.value > 0.8f) {
            GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition,
                                                              target.hitLoc.transform.position,
                                                              trailColorA, 1, 7, 10, MathLib.R45, 0, 0);
        }
        if (UnityEngine.Random.value > 0.9f) {
            GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition,
                                                              target.hitLoc.transform.position,
                                                              trailColorA, 1, 7, 10, MathLib.R45, 0, 0);
        }
        if (UnityEngine.Random.value > 0.9f) {
            GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition,
                                                              target.hitLoc.transform.position,
                                                              trailColorA, 1, 7, 10, MathLib.R45, 0, 0);
        }
    }

}

public class GE_WeaponGeneric_SingleCannon : GE_BaseWeapon {

    public override void init() {
        base.init();
    }
}

public class GE_TurretAABAttery : GE_BaseWeapon {
    
    public override void init() {
        base.init();
    }

    /// <summary>
    /// Runs the base re-derivation of rate and magazine, then stops an owning tower from hitting
    /// ground units. Owners that are not GE_BaseTower are left unchanged.
    /// </summary>
    public override void updateInternalVales() {
        base.updateInternalVales();
        GE_BaseTower gbt = weaponOwner as GE_BaseTower;
        if (gbt != null) {
            gbt.canHitGroundUnits = false;
        }
    }

    /// <summary>
    /// Written by doWeaponFX and read by dischargeRound. fire() and manualDischarge always draw
    /// before they discharge, so the damage lands where the burst was shown. Extra rounds in the
    /// same frame reuse the same offset.
    /// </summary>
    Vector3 _airOffset;

    protected override void doWeaponFX(GE_BaseUnit target) {
        // A new offset is built each shot from MathLib.rsplit, scaled by 100, 50 and 100 on x, y
        // and z.
        _airOffset = new Vector3(MathLib.rsplit * 100, MathLib.rsplit * 50, MathLib.rsplit * 100);

        //launch streak towards units in the air
        float cP = ((UnityEngine.Random.value) * 0.5f) + 0.5f;
        // cP dims both colours to between 50% and 100%. The width is trailThickness minus up to
        // lineFXWidthVariance of itself, so thickness 1.0 with variance 0.3 gives 0.7 to 1.0.
        GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, _barrelExitPosition,
            target.hitLoc.transform.position + _airOffset,
            trailThickness - ((UnityEngine.Random.value) * lineFXWidthVariance * trailThickness),
            trailColorA * cP,
            trailColorB * cP,
            trailLinger, trailFadeBy, true
        );

        GE_SubSys_FXManager.instance.createAntiAirBurstAtLocation(target.hitLoc.transform.position + _airOffset);
    }

    /// <summary>
    /// Damage comes only from fireDamage at the offset point. _dmgBonusMultiplier,
    /// _dmgBonusAdditional and crits are not applied, and the additional bonus is not cleared here.
    /// </summary>
    protected override void dischargeRound(GE_BaseUnit inTarget) {
        //damage units in this little area
        GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(inTarget.hitLoc.transform.position + _airOffset, 0, 0, fireDamage, 250, weaponOwner, false, true);
    }

    public override void Update() {
        base.Update();
    }

}

public class GE_TurretBlamwitzer : GE_BaseWeapon {

    public GE_TurretBlamwitzer() {
        
    }

    public override void init() {
        base.init();
    }

    public override void Update() {
        base.Update();
    }

}

public class GE_TurretDisruptorchet : GE_BaseWeapon {

    public GE_TurretDisruptorchet() {
    }

    public override void init() {
        base.init();
    }

    protected override void doWeaponFX(GE_BaseUnit target) {
        // Draws three rays, each starting from the barrel shifted on XZ by MathLib.rsplit × 25.
        // Later rays use smaller numeric arguments and the angles R45, R22 and R11.
        GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition + new Vector3(MathLib.rsplit * 25, 0, MathLib.rsplit * 25),
                                                                          target.hitLoc.transform.position, 
                                                                          trailColorA, 1, 8, 16, MathLib.R45);
        GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition + new Vector3(MathLib.rsplit * 25, 0, MathLib.rsplit * 25),
                                                                          target.hitLoc.transform.position, 
                                                                          trailColorA, 1, 6, 8, MathLib.R22);
        GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition + new Vector3(MathLib.rsplit * 25, 0, MathLib.rsplit * 25),
                                                                          target.hitLoc.transform.position, 
                                                                          trailColorA, 1, 4, 4, MathLib.R11);
    }

    public override void Update() {
        base.Update();
    }
}

public class GE_TurretGatling : GE_BaseWeapon {
    public GameObject aimFromOverride;

    public GE_TurretGatling() {
        
    }

    public override void init() {
        base.init();
    }

    /// <summary>
    /// Lets an assigned object replace the rotating barrel exit as the aim origin. Without it,
    /// aiming follows the base barrelExit.
    /// </summary>
    public override GameObject aimFrom {
        get {
            if (aimFromOverride != null) {
                return aimFromOverride;
            }
            return base.aimFrom;
        }
    }

    /// <summary>
    /// The boosted trail starts white and lingers three times longer. Its fade value moves 75% of
    /// the way toward 1, so 0.5 becomes 0.875. Width can shrink by up to three times the variance
    /// but gains up to 6.
    /// </summary>
    protected override void doWeaponFXBoosted(GE_BaseUnit target) {
        float cP = ((UnityEngine.Random.value) * 0.5f) + 0.5f;
        GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, _barrelExitPosition,
            target.hitLoc.transform.position + new Vector3((MathLib.rsplit) * trailSpread, 0, (MathLib.rsplit) * trailSpread),
            trailThickness - ((UnityEngine.Random.value) * lineFXWidthVariance * trailThickness * 3.0f) + UnityEngine.Random.value*6,
            Color.white,
            trailColorB * cP,
            trailLinger * 3.0f,
            trailFadeBy + ((1 - trailFadeBy) * 0.75f),
            true
            );
    }

    public override void Update() {
        base.Update();
    }

}
