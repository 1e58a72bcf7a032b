/*
 * A projectile that flies toward its target's hit location at a fixed 40 units per Update. On the
 * way it zaps nearby units with energy damage, and on arrival it bursts with splash damage. At
 * launch it gathers every unit of the target faction, then keeps only those whose hit location
 * lies within about 1.22 AOE radii of the target point. Each Update strikes one of those near
 * units in turn with a tenth of the remaining peripheral damage pool. What is left of the pool is
 * added to the impact damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_DisruptorBall : GE_BaseProjectile {

    /// <summary>
    /// The point the ball flies to. Update refreshes it from the target's hit location while the
    /// target exists; otherwise the last known point is kept.
    /// </summary>
    Vector3 _targetLoc;
    float _dist;

    List<GE_BaseUnit> _targetUnitsTotal;
    List<GE_BaseUnit> _targetUnitsNear;

    override public void init() {
        base.init();
        _targetUnitsTotal = new List<GE_BaseUnit>();
        _targetUnitsNear = new List<GE_BaseUnit>();

    }

    /// <summary>
    /// Rebuilds the candidate list from the unit manager according to targetFaction; any other
    /// faction value leaves it empty. For herocorp the HQ is added as one entry, and a null entry
    /// is skipped by updateNearTargets.
    /// </summary>
    void updateTotalTargets() {
        _targetUnitsTotal.Clear();

        switch(targetFaction) {
            case ENUM_targetFaction.enemies:
                _targetUnitsTotal.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
                break;
            case ENUM_targetFaction.herocorp:
                _targetUnitsTotal.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
                _targetUnitsTotal.AddRange(GE_SubSys_UnitManager.instance.getTowers());
                _targetUnitsTotal.AddRange(GE_SubSys_UnitManager.instance.getHCIVehicles());
                _targetUnitsTotal.Add(GE_SubSys_UnitManager.instance.getHQ());
                break;
			
        }
    }

    void updateNearTargets() {
        _targetUnitsNear.Clear();
        for (int i=0; i< _targetUnitsTotal.Count; i++) {

            if(_targetUnitsTotal[i] == null) continue;

            // Compares squared distances. The 1.5 factor on the squared radius widens the radius
            // by about 22%, so AOERadius 100 admits units within about 122 units of the target
            // point.
            if( (_targetUnitsTotal[i].hitLoc.transform.position - _targetLoc).sqrMagnitude < AOERadius * AOERadius * 1.5f) {
                _targetUnitsNear.Add(_targetUnitsTotal[i]);
            }
        }
    }

    override public void launch(Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead) {
        // The lead is discarded, because the ball steers at the target's live position rather than
        // a predicted point.
        base.launch(inInitialPosition, inInitialRotation, inTarget, inSpeedModifyer, inTurnSpeedModifyer, inOwner, Vector3.zero);
        _targetLoc = inTarget.hitLoc.transform.position;
        updateTotalTargets();
        updateNearTargets();
    }

    public float peripheralDMG;
    int _peripheralDMGIndex;

    private bool _hasSetPeripheralDamage = false;

    // Update is called once per frame
    override public void Update() {
        base.Update();


        // The pool is computed once, on the first Update, from the damage values at that moment:
        // 10% each of physical, energy and fire. For example, 50, 100 and 0 give 15.
        if(!_hasSetPeripheralDamage) {
            _hasSetPeripheralDamage = true;
            peripheralDMG = 0;
            peripheralDMG += dmgPhysical * 0.1f;
            peripheralDMG += dmgEnergy * 0.1f;
            peripheralDMG += dmgFire * 0.1f;
        }

        if(peripheralDMG > 0) {
            if(_targetUnitsNear.Count > 0) {
                // Wraps the round-robin index back to the first near unit.
                if(_peripheralDMGIndex > _targetUnitsNear.Count - 1) {
                    _peripheralDMGIndex = 0;
                }
                if(_targetUnitsNear[_peripheralDMGIndex] != null) {
                    // The lightning effect is drawn only when the unit is within AOERadius of the
                    // ball itself, while the damage below is dealt at any distance.
                    if( ( _targetUnitsNear[  _peripheralDMGIndex ].transform.position - transform.position ).sqrMagnitude < AOERadius * AOERadius) {
						GE_SubSys_FXManager.instance.createXZLightningRay(transform.position, _targetUnitsNear[_peripheralDMGIndex].hitLoc.transform.position, OTTTDAssets.gcol_dmgEnergy, 2, 10, 10, MathLib.R45, 30, 0.96f) ;
                    }
                    _targetUnitsNear[_peripheralDMGIndex].dealDamage(peripheralDMG * 0.1f, GE_GameConst.dmgType.energy, projectileOwner);
                    // Each hit takes 10% of what remains, so the pool decays geometrically. A pool
                    // of 15 deals 1.5, then 1.35, and leaves 12.15 after two hits.
                    peripheralDMG -= peripheralDMG * 0.1f;
                }
                // The index also advances past null entries, so a destroyed unit does not stall
                // the rotation.
                _peripheralDMGIndex ++;
            }
        }

        if(_targetUnit != null) {
            _targetLoc = _targetUnit.hitLoc.transform.position;
        }
        Vector3 move = _targetLoc - transform.position ;
        float dist = move.magnitude;
        Vector3 dir = move.normalized;

        float speed = 40.0f;

        // The step is not scaled by delta time. Within 40 units the ball snaps onto the point,
        // impacts and is destroyed in the same frame.
        if(dist > speed) {
            transform.position += dir * speed;


        } else {
            transform.position += move;
            impact();

            destruct();
        }
    } // end update

    protected override void impact() {

		base.impact();
        if(_targetUnit != null) {
            // The direct hit and the splash both deal the leftover pool plus half the energy
            // damage. A pool of 12.15 with energy 100 gives 62.15.
            _targetUnit.dealDamage(peripheralDMG + dmgEnergy * 0.5f, GE_GameConst.dmgType.energy, projectileOwner);

        }

        GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(_targetLoc, 0.0f, peripheralDMG + dmgEnergy * 0.5f, 0.0f, AOERadius, projectileOwner, true, false);

        GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, AOERadius/50.0f, OTTTDAssets.instance.mat_electro, OTTTDAssets.instance.fx_particleExplosionElectro);

    }
} // end class
