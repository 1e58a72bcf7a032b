/*
 * A homing missile that aims 60 units above its target's hit location. It starts at zero turn
 * speed and ramps both speed and turning each frame. While the target lives, it drives a flashing
 * HUD marker at the target's position, and the marker is removed once the target is gone. Within
 * 50 units of the aim point, or below y 0, it deals a third of each damage type directly to the
 * target, then splash damage and an explosion, and destroys itself. A helper GameObject serves as
 * the LookAt point and is destroyed with the missile.
 */
using UnityEngine;

public class GE_LongRangeMissile : GE_BaseProjectile {

    MGBaseObject _screenMarker; 
    Color _cA;
    Color _cB;
    Vector3 _targetPosition;
    Color _markerColor;
    float _colorFlashTimer;

    /// <summary>
    /// Lifts the aim point 60 units above the target's hit location.
    /// </summary>
    Vector3 _heightVec = new Vector3(0, 60, 0);

    public float trailWidth = 5;
    public float trailLinger = 30;
    public float fadeBy = 0.9f;
    float _baseOpacity = 0.5f;
    float turnSpeedIncreaseBy = 1.0f;

    override public void init() {
        base.init();
        // The trail fades from _cA, a warm tint at base opacity, to _cB, the same colour scaled by
        // fadeBy. With the defaults, alpha goes from 0.5 to 0.45.
        _cA = new Color(_baseOpacity, _baseOpacity*0.85f, _baseOpacity*0.7f, _baseOpacity);
        _cB = new Color(_baseOpacity*fadeBy, _baseOpacity*0.85f*fadeBy, _baseOpacity*0.7f*fadeBy, _baseOpacity*fadeBy);

        _targetProxy = new GameObject();
        _targetProxy.name = "projectile_targetProxy";
		
        // A random per-missile amount between 0.011 and 0.033, added to turnSpeedCurrent each
        // Update while it is below turnSpeedTarget.
        turnSpeedIncreaseBy = 0.011f + Random.value * 0.022f;

        _screenMarker = UI_Screen_Gameplay.instance.createObjectFromPrefab( OTTTDAssets.instance.mapHUD_enemySeekerMarker);
        _screenMarker.transform.localScale = Vector3.one * 0.01f;
        MeshFilter mf = _screenMarker.gameObject.GetComponent<MeshFilter>();
        // Keeps the marker's first vertex colour as the base for flashing. If the mesh has no
        // colours, _markerColor keeps its default value.
        if(mf != null && mf.mesh != null && mf.mesh.colors.Length > 0) {
            _markerColor = mf.mesh.colors[0];
        }
    }

    override public void destruct() {
        base.destruct();
        if(_targetProxy!=null)
            GameObject.Destroy(_targetProxy);
        _targetProxy = null;

        if(_screenMarker != null) {
            _screenMarker.destruct();
            _screenMarker = null;
        }
    }

    override public void launch(Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead ) {
        base.launch(inInitialPosition, inInitialRotation, inTarget, inSpeedModifyer, inTurnSpeedModifyer, inOwner, Vector3.zero );
        // Starts at speed 2000 with no turning. Update adds 10 per frame while the speed is below
        // _moveSpeedTarget.
        _moveSpeedCurrent = 2000;
        turnSpeedCurrent = 0.00f;
    }


    override public void Update() {
        base.Update();
        if(_targetUnit!=null) {
            _targetPosition = _targetUnit.hitLoc.transform.position;
            UI_Screen_Gameplay.instance.updateHUDItemLocationOnMapItem(_targetUnit.hitLoc.transform.position, _screenMarker, Vector3.zero, false);
            // The marker scale eases from its initial 0.01 toward 1 by a delta10 fraction each
            // frame.
            _screenMarker.transform.localScale += (Vector3.one - _screenMarker.transform.localScale) * MGTime.delta10;
            float colorModifyer = 1.0f;
            _colorFlashTimer +=MGTime.deltaTime;
            // The timer is scaled to 60 ticks per second. In each 26-tick cycle, ticks 14 to 25
            // dim the marker to 10%, roughly 0.2 seconds off in every 0.43 seconds.
            if((int)(_colorFlashTimer*60)%26 > 13) {
				// flash off the screenMarker
				
				colorModifyer = 0.1f;
            }

            MGMeshUtil.setMeshColorOnGameObject(_screenMarker.gameObject, _markerColor*colorModifyer, false);

        } else {
            if(_screenMarker != null) {
                _screenMarker.destruct();
                _screenMarker = null;
            }
        }


        // Paused frames skip movement and the impact check, but the marker update above still
        // runs.
        if (MGTime.deltaTime == 0) {
            return;
        }
        if(turnSpeedCurrent < turnSpeedTarget) {
            turnSpeedCurrent += turnSpeedIncreaseBy;
        }
        Vector3 dest = (_targetPosition+_heightVec);
        Vector3 distanceThing = dest - transform.position;

        // 5625 is 75 squared. Inside 75 units, the turn speed gains a further 0.05 per frame.
        if(distanceThing.sqrMagnitude < 5625) { // 75
            turnSpeedCurrent += 0.05f; // early burst upon approach
        }

        // 2500 is 50 squared. Dropping below ground level also detonates the missile.
        if(distanceThing.sqrMagnitude < 2500 || transform.position.y < 0) { // 50
            base.impact();
            if(_targetUnit != null) {
                if(dmgPhysical > 0) {
                    _targetUnit.dealDamage(dmgPhysical * 0.33f, GE_GameConst.dmgType.physical, projectileOwner);
                }
                if(dmgEnergy > 0) {
                    _targetUnit.dealDamage(dmgEnergy * 0.33f, GE_GameConst.dmgType.energy, projectileOwner);
                }
                if(dmgFire > 0) {
                    _targetUnit.dealDamage(dmgFire * 0.33f, GE_GameConst.dmgType.fire, projectileOwner);
                }
            }
            // The splash flags follow the target: an airborne target sets the second flag, and a
            // ground or missing target sets the first.
            bool targetAirBourne = _targetUnit != null && _targetUnit.airBourne;
            GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(transform.position, dmgPhysical, dmgEnergy, dmgFire, AOERadius, projectileOwner
                    , !targetAirBourne, targetAirBourne== true
                );
			  GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, AOERadius/50.0f, customExplosionMaterial, customParticleExplosionPrefab);
            destruct();
            return;
        } else {
            if(_moveSpeedCurrent < _moveSpeedTarget) {
                _moveSpeedCurrent += 10;
            }
			
			GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, transform.position, _lastPosition, trailWidth, _cA, _cB, trailLinger, fadeBy);
			
			_lastPosition = transform.position;
            _targetProxy.transform.position = _targetPosition;
            _targetProxy.transform.position += _heightVec ;

            Quaternion prevRotation = transform.rotation;
            transform.LookAt(_targetProxy.transform );
            // LookAt gives the full facing, then RotateTowards limits the change to
            // turnSpeedCurrent degrees per 1/60 second of frame time. At 30 fps, a turn speed of
            // 0.5 allows 1 degree per frame.
            transform.rotation = Quaternion.RotateTowards( prevRotation, transform.rotation, turnSpeedCurrent * (MGTime.deltaTime * 60f ) );
            // Forward speed is in units per second, so movement is independent of frame rate.
            transform.Translate(Vector3.forward * _moveSpeedCurrent * MGTime.deltaTime );
        }
	
    } // end update
} // end class
