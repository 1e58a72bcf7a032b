/*
 * A stationary mine that triggers on ground enemies. Every Update it scans a near list of
 * non-airborne enemies within 300 units. On the first whose position at hit-location height is
 * within 150 units, it deals half its summed damage directly to that unit, then supercharge-scaled
 * splash damage, and destroys itself. supercharge fills superchargeLevel by a delta-time step per
 * call up to a cap and rescales a cylinder to show the charge. On destruct, an owning hero is told
 * to remove the mine from its list.
 */
using UnityEngine;

using System.Collections.Generic;

public class GE_LandMine : GE_BaseProjectile {

    public GE_GameConst.dmgType dmgType;

    List<GE_BaseUnit> _targetUnitsTotal;
    List<GE_BaseUnit> _targetUnitsNear;

    public float superchargeLevel = 0;

    public float superchargeMax = 1.0f;

    public GameObject superChargeCylinder;

    override public void init() {
        base.init();
        _targetUnitsTotal = new List<GE_BaseUnit>();
        _targetUnitsNear = new List<GE_BaseUnit>();
    }

    override public void destruct() {

        // tells the owning hero to drop its reference to this object so its
        // function calls on a loose reference won't kill the game :)
        GE_BaseHero hero = projectileOwner as GE_BaseHero;
        if(hero!=null) {
            hero.removeLandMineFromList(this);
        }

        base.destruct();
    }

    public void supercharge(float inBlackhatLevel) {

        // The cap rises to boost * (1 + level) but never drops. With a boost value of 0.5 and
        // level 2, the cap becomes 1.5.
        if(superchargeMax < GE_GameConst.getSkillVal_blackHatMaxBoost() + GE_GameConst.getSkillVal_blackHatMaxBoost() * inBlackhatLevel) {
            superchargeMax = GE_GameConst.getSkillVal_blackHatMaxBoost() + GE_GameConst.getSkillVal_blackHatMaxBoost() * inBlackhatLevel;
        }

        // The charge rate per second is 0.1 plus 0.05 per level, so level 2 fills 0.2 per second.
        superchargeLevel += MGTime.deltaTime * (0.1f + inBlackhatLevel * 0.05f);
        if(superchargeLevel > superchargeMax) {
            superchargeLevel = superchargeMax;
        }

        if(superchargeLevel > 0) {
            // The cylinder height runs from 0.1 when empty to 0.75 when fully charged.
            superChargeCylinder.transform.localScale = new Vector3(0.05f, (0.1f + (superchargeLevel/(superchargeMax)) * 0.65f), 0.05f);
        }
    }

    private float _totalTargetsTimer = 2; // so the first loop starts with the big forEach

    /// <summary>
    /// Also starts past its 0.3 second threshold. Neither timer is reset, so both lists are
    /// refreshed on every non-paused Update.
    /// </summary>
    private float _nearTargetsTimer = 2;

    protected override void impact() {
        // Returns early if _didImpact is already set.
        if(_didImpact) return;

        base.impact();

        // Each damage type is multiplied by 1 + superchargeLevel, so a level of 0.5 deals 1.5
        // times the base damage.
        GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, dmgPhysical * (1.0f + superchargeLevel), dmgEnergy  * (1.0f + superchargeLevel), dmgFire  * (1.0f + superchargeLevel), AOERadius, projectileOwner,
            true, false
        );

        GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, AOERadius/50.0f, customExplosionMaterial, customParticleExplosionPrefab);
    }

    void updateNearTargets() {
        _targetUnitsNear.Clear();
        for (int i=0; i< _targetUnitsTotal.Count; i++) {

            if(_targetUnitsTotal[i] == null) continue;

            // Airborne units never trigger the mine. 90000 is 300 squared.
            if(_targetUnitsTotal[i].airBourne) continue;

            if( (_targetUnitsTotal[i].transform.position - transform.position ).sqrMagnitude < 90000) {
                _targetUnitsNear.Add(_targetUnitsTotal[i]);
            }
        }
    }

    // Update is called once per frame
    override public void Update() {
        base.Update();

        _totalTargetsTimer += MGTime.deltaTime;
        if(_totalTargetsTimer > 2) {
            // Replaces the list allocated in init with the enemy list returned by the manager.
            _targetUnitsTotal = GE_SubSys_UnitManager.instance.getEnemies();
        }

        _nearTargetsTimer += MGTime.deltaTime;
        if(_nearTargetsTimer > 0.3f) {
            updateNearTargets();
        }
        for (int i=0; i < _targetUnitsNear.Count; i++) {

            if(_targetUnitsNear[i] == null) continue;

            Vector3 target_pos = _targetUnitsNear[i].transform.position;
            target_pos.y = _targetUnitsNear[i].hitLoc.transform.position.y;
            Vector3 my_pos = transform.position;
            // 22500 is 150 squared. The direct hit passes null as its damage source.
            if( (target_pos - my_pos).sqrMagnitude < 22500 ) {
                _targetUnitsNear[i].dealDamage((dmgPhysical + dmgEnergy + dmgFire) * 0.5f, dmgType, null);
                impact();
                destruct();
                break;
            }
        }
    }
} // end class
