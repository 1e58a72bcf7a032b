/*
 * Physics-driven cluster bomb carrier. `launch` turns the distance to the target into a single
 * impulse on the rigidbody and sets a 4-second lifespan. `Update` adds up horizontal travel and,
 * once it passes the launch distance, spawns 10 cluster bombs in its place. A strong spin torque
 * is applied during the first 0.8 seconds. If the lifespan runs out first, the base `Update` calls
 * `impact`, which deals enemy splash damage.
 */
using UnityEngine;

public class GE_ClusterBombMain : GE_BaseProjectile 
{
	public enum grenadeType
	{
		incendiery,
		frag,
		stun,
		shield,
		time
	};

	public Rigidbody rb;
	
	private float _targetDist;
	private float _xzDistanceTravelled;

	private float _extraTorque = 0.8f;
	
	public override void init()
	{
		base.init();

		gameObject.layer = LayerMask.NameToLayer("projectiles");
	}

	public override void launch(Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead)
	{
		base.launch(inInitialPosition, inInitialRotation, inTarget, inSpeedModifyer, inTurnSpeedModifyer, inOwner, Vector3.zero);

		//whats the distance to dest?
		Vector3 vecToDest = (inTarget.transform.position - inInitialPosition);

		Vector3 nVecToDest = vecToDest.normalized;

		float d = vecToDest.magnitude;

		float g = 13.5f;

		float v = 400f;

		// Both flight factors are clamped to 0.5–1.5. A far target (d=800) gives t=1.5 and s=0.5,
		// a flatter throw. A near one (d=200) gives t=0.5 and s=1.5, a higher lob.
		float t = d / v;

		if(t>1.5f)
		{
			t = 1.5f;
		}
		if(t<0.5f)
		{
			t = 0.5f;
		}

		// At zero distance this division gives infinity, which the clamp below turns into 1.5.
		float s = v/d;

		if(s>1.5f)
		{
			s = 1.5f;
		}
		if(s<0.5f)
		{
			s = 0.5f;
		}

		// For d=800 this gives a horizontal push of 13.5×1.5×0.8 = 16.2, doubled below to 32.4,
		// and an upward push of 13.5×0.5×1.2 = 8.1. The direction's own y part is replaced.
		Vector3 impVec = nVecToDest * (g * t) * 0.8f;
		impVec.y = (g * s) * 1.2f;
		
		impVec.x = impVec.x * 2.0f;
		impVec.z = impVec.z * 2.0f;

		// The split check compares horizontal travel with this full 3D distance.
		_targetDist = (inTarget.transform.position - inInitialPosition).magnitude;

		rb.AddForce(impVec * rb.mass * 1000f);

		_hasFiniteLifespan = true;
		_lifespan = 4f;
	}

	protected override void impact()
	{
		bool bIsAirBourne = true;

		base.impact();
		

		// Always damages enemies, whatever `targetFaction` is set to.
		GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(this.transform.position,
		                                                               dmgPhysical,
		                                                               dmgEnergy,
		                                                               dmgFire,
		                                                               this.AOERadius,
		                                                               projectileOwner,
		                                                               !this._targetUnit.airBourne,
		                                                               this._targetUnit.airBourne == bIsAirBourne);

    	GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, AOERadius / 50f, customExplosionMaterial, customParticleExplosionPrefab);
	}

	public override void Update()
	{
		base.Update();

		// Positions are flattened to y=0, so only ground-plane movement counts toward the split
		// distance.
		_xzDistanceTravelled += (new Vector3(transform.position.x, 0, transform.position.z) - _lastPosition).magnitude;

		_lastPosition = new Vector3(transform.position.x, 0, transform.position.z);

		if(_xzDistanceTravelled > _targetDist)
		{
			GE_GameMap.instance.spawnClusterBombsAtLocation(this.transform.position, 10);
			destruct();
		}

		// Spin is applied only while this countdown, starting at 0.8 seconds, is still positive.
		if(_extraTorque>0f)
		{
			rb.AddRelativeTorque(80000000f, 0, 0);
		}

		_extraTorque -= MGTime.deltaTime;
	}
}
