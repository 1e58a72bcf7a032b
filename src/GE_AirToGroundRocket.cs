/*
 * Flies a homing rocket at a fixed ground point near its target unit and deals splash damage when
 * it gets close. `launch` picks the aim point by offsetting the target's hit location sideways,
 * and shows a ground warning blip there. Each `Update` steers the rocket toward a proxy object
 * held 5 units above that point, with turn rate and speed building up frame by frame. `destruct`
 * releases the proxy created in `init` and the blip created in `launch`, so `init` must run before
 * `launch`.
 */
using UnityEngine;

public class GE_AirToGroundRocket : GE_BaseProjectile
{
	Vector3 _targetPosition;
	Vector3 _targetWander;
	Vector3 _currentWander;
	
	/// <summary>
	/// Lifts the aim point 5 units above the ground point; both steering and the hit test use this
	/// raised point.
	/// </summary>
	Vector3 _heightVec = new Vector3(0, 5, 0);
	
	public float wanderAmount = 50f;
	
	public float trailWidth = 5;
	public float trailLinger = 30;
	
	public float fadeBy = 0.9f;
	float turnSpeedIncreaseBy = 1f;

	GE_groundTargetWarningBlip _warningBlip;

	public override void init()
	{
		
		_targetProxy = new GameObject();
		_targetProxy.name = "projectile_targetProxy";

		// Each rocket gets its own turn-rate ramp of 0.011 to just under 0.033 per frame, so a
		// salvo fans out on different curves.
		turnSpeedIncreaseBy = 0.011f + Random.value * 0.022f;

		base.init();
	}
	
	public override void destruct()
	{
		// The base teardown runs first; the proxy and blip are released only if they still exist,
		// so a second call does nothing to them.
		base.destruct();
		
		if(_targetProxy!=null)
		{
			GameObject.Destroy(_targetProxy);
			_targetProxy = null;
		}

		if(_warningBlip!=null)
		{
			_warningBlip.destruct();
			_warningBlip = null;
		}
	}
	
	public override void launch(Vector3 inInitialPosition, 
	                            Quaternion inInitialRotation, 
	                            GE_BaseUnit inTarget, 
	                            float inSpeedModifyer, 
	                            float inTurnSpeedModifyer, 
	                            GE_BaseUnit inOwner, 
	                            Vector3 inLead)
	{
		// Any lead passed in is ignored, because the rocket aims at a fixed ground point rather
		// than a moving unit.
		base.launch(inInitialPosition, 
		            inInitialRotation, 
		            inTarget, 
		            inSpeedModifyer, 
		            inTurnSpeedModifyer, 
		            inOwner, 
		            Vector3.zero);

		// Overrides the speeds the base just set: the rocket starts at 300 with no turning, then
		// `Update` ramps both toward their targets.
		_moveSpeedCurrent = 300f;
		turnSpeedCurrent = 0f;
		
		_targetPosition = _targetUnit.hitLoc.transform.position;
		// Scatters the aim point on the ground plane by `MathLib.rsplit` times `wanderAmount` on
		// each of x and z; y is left unchanged.
		_targetPosition += new Vector3(MathLib.rsplit * wanderAmount, 0, MathLib.rsplit * wanderAmount);

		_warningBlip = GE_GameMap.instance.createGroundWarningBlipAtLocation(this._targetPosition, false);
		_warningBlip.maxScale = 1.2f;
	}
	
	protected override void impact()
	{
		// With this always true, the last splash argument is true exactly when the target unit is
		// airborne.
		bool bIsAirBourne = true;

		base.impact();
		
		if(targetFaction==ENUM_targetFaction.enemies)
		{
			GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(this.transform.position,
			                                                     dmgPhysical,
			                                                     dmgEnergy,
			                                                     dmgFire,
			                                                     this.AOERadius,
			                                                     projectileOwner,
			                                                     !_targetUnit.airBourne,
			                                              		 _targetUnit.airBourne == bIsAirBourne);
		}
		if(targetFaction==ENUM_targetFaction.herocorp)
		{
			GE_SubSys_UnitManager.instance.dealHeroCorpSplashDamageAtLocation(this.transform.position,
			                                                   dmgPhysical,
			                                                   dmgEnergy,
			                                                   dmgFire,
			                                                   this.AOERadius,
			                                                   projectileOwner,
			                                                   !_targetUnit.airBourne,
			                                                   _targetUnit.airBourne == bIsAirBourne);
		}

        // Explosion size scales with the blast radius; the default radius of 250 gives a scale of
        // 5.
        GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, AOERadius / 50f, customExplosionMaterial, customParticleExplosionPrefab);
	}
	
	public override void Update()
	{
		base.Update();

		// Skips steering while game time is stopped, so paused frames build up no turn or speed.
		if(MGTime.deltaTime == 0f)
		{
            return;
        }

		if(turnSpeedCurrent < turnSpeedTarget)
		{
			turnSpeedCurrent += turnSpeedIncreaseBy;
		}

		Vector3 distV = (_targetPosition + _heightVec) - this.transform.position;

		// Inside 75 units an extra 0.05 is added every frame with no cap, so the rocket can
		// tighten its final approach beyond `turnSpeedTarget`.
		if(distV.sqrMagnitude<75f*75f)
		{
			turnSpeedCurrent += 0.05f;
		}

		// Hitting within 50 units of the raised aim point counts as a hit, so the rocket never has
		// to touch the ground.
		if(distV.sqrMagnitude < 50f * 50f)
		{
			impact();
			destruct();
		}
		else
		{
			if(_moveSpeedCurrent < _moveSpeedTarget)
			{
				_moveSpeedCurrent += 10f;
			}

			_lastPosition = this.transform.position;
			
			_targetProxy.transform.position = _targetPosition + _heightVec;

			Quaternion preRot = this.transform.rotation;

			// `LookAt` is only used to work out the full-facing rotation; the next line limits the
			// actual turn from the saved `preRot`.
			transform.LookAt(_targetProxy.transform);

			// Scales the turn so the rate per second stays the same at any frame rate: a turn
			// speed of 2 at 1/30 s per frame allows 4 degrees this frame.
			this.transform.rotation = Quaternion.RotateTowards(preRot, transform.rotation, turnSpeedCurrent * (MGTime.deltaTime * 60f));

			transform.Translate(Vector3.forward * _moveSpeedCurrent * MGTime.deltaTime);
		}
	}
}
