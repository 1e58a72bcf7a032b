/*
 * A mortar shell that falls straight down while spinning. It explodes when it drops below the hit
 * height of a cached airborne enemy within its AOE radius on the ground plane, or when it reaches
 * y 0. On its first Update it caches the airborne enemies within 600 units horizontally, and only
 * these are checked afterwards. Both detonations deal splash damage with opposite ground and air
 * flags and spawn an explosion 25 units above the shell.
 */
using UnityEngine;

using System.Collections.Generic;

public class GE_MortarShell : GE_BaseProjectile {

    Vector3 rvec;

    List<GE_BaseEnemy> _nearEnemies;

    bool _gotNearTargets;

    override public void init() {
        base.init();
        // The spin vector is built once from MathLib.rsplit times 15 on each axis and is applied
        // every Update.
        rvec = new Vector3(MathLib.rsplit * 15, MathLib.rsplit * 15, MathLib.rsplit *15);
        _nearEnemies = new List<GE_BaseEnemy>();
    }

    // Update is called once per frame
    override public void Update() {
        base.Update();

        if(!_gotNearTargets) {
            for (int i=0; i<GE_SubSys_UnitManager.instance.getEnemies().Count; i++) {
                GE_BaseEnemy en = GE_SubSys_UnitManager.instance.getEnemies()[i] as GE_BaseEnemy;
                if(en!=null && en.airBourne) {
                    // Distances are compared on the x/z plane only. 360000 is 600 squared.
                    if( (new Vector3(en.transform.position.x, 0, en.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z) ).sqrMagnitude < 360000 ) { // 600 600
                        _nearEnemies.Add(en);
                    }
                }
            }
            _gotNearTargets = true;
        }

        transform.Rotate(rvec);
        // The shell only falls, by 25 units per MGTime.deltaP, with no horizontal motion.
        transform.position = new Vector3(transform.position.x, transform.position.y - 25 * MGTime.deltaP, transform.position.z);
        for (int i=0; i<_nearEnemies.Count; i++ ) {
            GE_BaseEnemy en = _nearEnemies[i];

            if(en.hitLoc != null) {

				
                if( (new Vector3(en.transform.position.x, 0, en.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z) ).sqrMagnitude < AOERadius * AOERadius ) {
                    // Inside the enemy's horizontal radius and below its hit height, the shell
                    // counts as striking that airborne enemy.
                    if(transform.position.y < en.hitLoc.transform.position.y) { // it will impact

                        base.impact();
                        GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, dmgPhysical, dmgEnergy, dmgFire, AOERadius, projectileOwner, false, true );

                        GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position + new Vector3(0, 25, 0), AOERadius/50.0f, customExplosionMaterial, customParticleExplosionPrefab);

                        destruct();
                        return;
                    }
                }
            }
        }
        if(transform.position.y < 0) {

            base.impact();

            // The position is clamped to ground level before the splash damage and the effect.
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, dmgPhysical, dmgEnergy, dmgFire, AOERadius, projectileOwner, true, false );

            GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position + new Vector3(0, 25, 0), AOERadius/50.0f, customExplosionMaterial, customParticleExplosionPrefab);

            destruct();
        }
    }
} // end class
