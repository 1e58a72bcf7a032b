/*
 * A physics-driven grenade. launch throws its rigidbody in a lobbed arc toward the target plus
 * lead, and launchDirect pushes it straight at the target. Both give it a lifespan of 3 to 4
 * seconds and gather the units of its target faction within 600 units. It starts on the
 * projectileFreeClip layer and moves to the projectiles layer after half a second. Each Update it
 * explodes on the first near unit within 75 units, measured at that unit's hit height, dealing
 * faction splash damage and spawning the configured explosion effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_Grenade : GE_BaseProjectile {

    public enum grenadeType {
		    incendiery,
		    frag,
		    stun,
		    shield,
		    time
	};

    public Rigidbody rb;

    List<GE_BaseUnit> _targetUnitsTotal;
    List<GE_BaseUnit> _targetUnitsNear;

    float _totalTargetsTimer;
    float _nearTargetsTimer;

    /// <summary>
    /// Holds the layer index from NameToLayer, which Update assigns to gameObject.layer after 0.5
    /// seconds.
    /// </summary>
    LayerMask _finalLayer;
    float _layerSwitchTimer;
    bool _finalLayerSwitch;

    override public void init() {
        base.init();
        _targetUnitsTotal = new List<GE_BaseUnit>();
        _targetUnitsNear = new List<GE_BaseUnit>();

        _finalLayer = LayerMask.NameToLayer("projectiles");
        this.gameObject.layer = LayerMask.NameToLayer("projectileFreeClip");
    }

    override public void launch(Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead ) {
        base.launch(inInitialPosition, inInitialRotation, inTarget, inSpeedModifyer, inTurnSpeedModifyer, inOwner, Vector3.zero);

        Vector3 dir = (inTarget.transform.position + inLead - inInitialPosition);
        Vector3 normal = dir.normalized;
        float dist = dir.magnitude;

        float horizontalVelocity = 13.5f;

        float verticalVelocity = 13.5f;

        // Shapes the arc. yBias shrinks and xBias grows with distance; both are clamped to 0.5 to
        // 1.5 and equal 1 at 400 units. At 200 units yBias is 1.5 and xBias 0.5, a steep short
        // lob; at 800 units they are 0.5 and 1.5, a flat long throw.
        float yBias = 400f/dist;
		if(yBias > 1.5f) {
			yBias = 1.5f;
		} else if(yBias < 0.5f) {
			yBias = 0.5f;
		}

        float xBias = dist/400f;
		if(xBias > 1.5f) {
			xBias = 1.5f;
		} else if(xBias < 0.5f) {
			xBias = 0.5f;
		}
	
		// The horizontal part follows the target direction, 10.8 at 400 units. The y component of
		// normal is then overwritten with 13.5 * yBias * 1.2, which is 16.2 at 400 units.
		Vector3 outVec = normal * horizontalVelocity * xBias * 0.8f; // 0.8 shorten
		
		outVec.y = verticalVelocity * yBias * 1.2f; // 1.2 extend backwards
		
		// Scaling the force by mass makes the resulting velocity change independent of the
		// rigidbody's mass.
		float force = rb.mass * 1000f;

        rb.AddForce(outVec*force  );
        // A large impulse torque about the local x axis makes the grenade tumble in flight.
        rb.AddRelativeTorque(new Vector3(800000*100,0,0), ForceMode.Impulse );


        _hasFiniteLifespan = true;
        // Random.value is between 0 and 1, so the lifespan falls between 3 and 4 seconds.
        _lifespan = 4.0f - Random.value;
        updateTotalTargets();
        updateNearTargets();
    }

    public void launchDirect(Vector3 inInitialPosition, float vel, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead = default) {
        Quaternion newRot = Quaternion.identity;
        base.launch(inInitialPosition, newRot, inTarget, inSpeedModifyer, inTurnSpeedModifyer, inOwner, Vector3.zero);

        // Ignores inLead and rotation, aiming straight from the start point at the target's
        // transform; vel sets the force magnitude.
        Vector3 dir = (inTarget.transform.position - inInitialPosition);
        Vector3 normal = dir.normalized * vel;

        rb.AddForce(normal * rb.mass * 1000f );
        _hasFiniteLifespan = true;
        _lifespan = 4.0f - Random.value;
        updateTotalTargets();
        updateNearTargets();
    }

    protected override void impact() {

        // With airIsUnder true, the last splash flag equals the target's airborne state, so
        // exactly one of the two flags is set. Both calls read _targetUnit directly, so impact
        // relies on a target being set.
        bool airIsUnder = true;

        base.impact();

        switch(targetFaction) {
            case ENUM_targetFaction.enemies:



                GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, dmgPhysical, dmgEnergy, dmgFire, AOERadius, projectileOwner, !_targetUnit.airBourne,_targetUnit.airBourne == airIsUnder);
			
		
                break;
            case ENUM_targetFaction.herocorp:

                GE_SubSys_UnitManager.instance.dealHeroCorpSplashDamageAtLocation(transform.position, dmgPhysical, dmgEnergy, dmgFire, AOERadius, projectileOwner, !_targetUnit.airBourne,_targetUnit.airBourne == airIsUnder);
			

                break;
			
        }

        // Only the fire and gibSplat explosion types produce an effect here.
        switch(explosionType) {
            case ENUM_explosionType.fire:
                GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, AOERadius/50.0f, customExplosionMaterial, customParticleExplosionPrefab);
                break;
            case ENUM_explosionType.gibSplat:
                GE_SubSys_FXManager.instance.createSplatterAtLocation(transform.position, 1f);
                break;
        }
    }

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

            // 360000 is 600 squared. Only units within 600 units at refresh time are tested for
            // detonation.
            if( (_targetUnitsTotal[i].transform.position - transform.position).sqrMagnitude < 360000) {
                _targetUnitsNear.Add(_targetUnitsTotal[i]);
            }
        }
    }

    // Update is called once per frame
    override public void Update() {
        base.Update();

        if(!_finalLayerSwitch) {
            _layerSwitchTimer += MGTime.deltaTime;

            if(_layerSwitchTimer > 0.5f) {
                this.gameObject.layer = _finalLayer;
                _finalLayerSwitch = true;
            }
        }

        // The timers are never reset, so once past their thresholds the refreshes run every
        // Update: the total list after 2 seconds and the near list after 1 second.
        _totalTargetsTimer += MGTime.deltaTime;
        if(_totalTargetsTimer > 2) {
            updateTotalTargets();
        }

        _nearTargetsTimer += MGTime.deltaTime;
        if(_nearTargetsTimer > 1) {
            updateNearTargets();
        }
        for (int i=0; i < _targetUnitsNear.Count; i++) {

            if(_targetUnitsNear[i] == null) continue;

            Vector3 target_pos = _targetUnitsNear[i].transform.position;
            // Uses the unit's x and z with its hit location height. 5625 is 75 squared.
            target_pos.y = _targetUnitsNear[i].hitLoc.transform.position.y;
            Vector3 my_pos = transform.position;
            if( (target_pos - my_pos).sqrMagnitude < 5625 ) {
                impact();
                destruct();
                // Stops at the first trigger so impact and destruct run only once.
                break;
            }
        }
    }

}
