/*
 * Implements a homing rocket. It launches at a quarter of its target speed with no turning speed,
 * then speeds up and turns faster each frame. It steers by looking at a proxy object placed above
 * the target, whose position wanders randomly. When the target falls behind it horizontally, the
 * aim point rises so the rocket arcs over. Within 55 units it impacts, dealing quarter-strength
 * direct damage plus splash damage and an explosion effect, then destructs. The proxy is created
 * in init and destroyed in destruct.
 */
using UnityEngine;

public class GE_ProjectileRocket : GE_BaseProjectile {

	private Vector3 _targetPosition;
	/// <summary>
	/// Offset added above the target, with y eased between 5 and 100 in Update.
	/// </summary>
	private Vector3 _heightVec = new Vector3(0,5,0);
	private Vector3 _targetWander;
	private Vector3 _currentWander;
	public float wanderAmount = 0; 
	private float _wanderTimer;

	public float trailWidth = 5f;
	public float trailLinger = 30;
	public float fadeBy = .9f;

	/// <summary>
	/// Per-frame turn speed gain, randomized per rocket in init to between 0.011 and 0.033.
	/// </summary>
	private float turnSpeedIncreaseBy = 1;


	public override void init(){
		// The proxy gives LookAt a transform to aim at.
		_targetProxy = new GameObject();
		_targetProxy.name = "projectile_targetProxy";
		turnSpeedIncreaseBy = .011f + Random.value * .022f;

		base.init();
	}

	public override void destruct(){
		base.destruct();

		if(_targetProxy != null){
			Destroy(_targetProxy);
			_targetProxy = null;
		}
	}
	
	public override void launch (Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, 
		float inSpeedModifyer, float inTurnSpeedModifyer, 
		GE_BaseUnit inOwner, Vector3 inLead
	){
		base.launch(inInitialPosition,inInitialRotation,inTarget,inSpeedModifyer,inTurnSpeedModifyer,inOwner,Vector3.zero);
		// Speed then rises by 5 per deltaP in Update until it reaches the target speed.
		_moveSpeedCurrent = _moveSpeedTarget * .25f;
		turnSpeedCurrent = 0;
	}
	
	protected override void impact(){
		bool avoidFireDamage = true;

		base.impact();

		// The direct hit adds a quarter of each damage type to the target, on top of the splash
		// damage below.
		if(_targetUnit != null){
			if(dmgPhysical > 0){
				_targetUnit.dealDamage(dmgPhysical * .25f, GE_GameConst.dmgType.physical, projectileOwner);
			}
			
			if(dmgEnergy > 0){
				_targetUnit.dealDamage(dmgEnergy * .25f, GE_GameConst.dmgType.energy, projectileOwner);
			}
			
			if(dmgFire > 0){
				_targetUnit.dealDamage(dmgFire * .25f, GE_GameConst.dmgType.fire, projectileOwner);
			}
		}

		// Because avoidFireDamage is true, the last argument is true only when a target exists and
		// is airborne. The one before it is true when there is no target or the target is
		// grounded.
		GE_SubSys_UnitManager.instance.dealEnemySplashDamageAtLocation(this.transform.position,dmgPhysical,dmgEnergy,dmgFire,AOERadius, 
			projectileOwner,_targetUnit == null || !_targetUnit.airBourne,(_targetUnit != null && _targetUnit.airBourne) == avoidFireDamage
			);
		
		// Explosion scale is AOERadius / 50, so a radius of 100 gives 2.
		GE_SubSys_FXManager.instance.createExplosionAtLocation(this.transform.position, this.AOERadius / 50, customExplosionMaterial, customParticleExplosionPrefab);
	}



	public override void Update ()
	{
		base.Update();

		if(_targetUnit != null){
			// If the target is lost, _targetPosition keeps its last value, so the rocket flies to
			// the last known spot.
			_targetPosition = _targetUnit.hitLoc.transform.position;            

			_wanderTimer += MGTime.deltaTime;

			// Wander is re-rolled once per second of accumulated time, on the horizontal x and z
			// axes only.
			if(_wanderTimer > 1){
				_wanderTimer = 0;
				_targetWander.x = MathLib.rsplit * wanderAmount;
				_targetWander.z = MathLib.rsplit * wanderAmount;
			}

			_currentWander += (_targetWander - _currentWander) * MGTime.delta10;
			_targetPosition += _currentWander * MGTime.deltaP;
		}

		// A zero deltaTime skips steering and movement, while the target tracking above still
		// runs.
		if(MGTime.deltaTime == 0){
			return;
		}

		if(turnSpeedCurrent < turnSpeedTarget){
			turnSpeedCurrent += turnSpeedIncreaseBy * MGTime.deltaP; 
		}

		Vector3 dist = _targetPosition + _heightVec - this.transform.position;

		// Inside 150 units, turn speed grows by an extra step each frame, even past
		// turnSpeedTarget, tightening the final approach.
		if(dist.sqrMagnitude < (150*150)){
			turnSpeedCurrent += .05f * MGTime.deltaP;
		}
		
		// Squared distances avoid a square root: 55 units compares against 3025. The return
		// ensures the destroyed proxy is never used afterwards.
		if(dist.sqrMagnitude < (55*55)){
			impact();
			destruct();
			return;
		}
		
		
		if(_moveSpeedCurrent < this._moveSpeedTarget){
			_moveSpeedCurrent += ((float)5) * MGTime.deltaP;
		}
		
		_lastPosition = this.transform.position;

		
		_targetProxy.transform.position = _targetPosition;
		_targetProxy.transform.position += _heightVec * MGTime.deltaP;

		Quaternion oldQ = this.transform.rotation;

		this.transform.LookAt(_targetProxy.transform);

		// The rotation is limited to turnSpeedCurrent degrees per 1/60 s. For example, a turn
		// speed of 2 at a deltaTime of 1/30 allows 4 degrees.
		this.transform.rotation = Quaternion.RotateTowards(oldQ, this.transform.rotation, this.turnSpeedCurrent * (MGTime.deltaTime * 60f));

		// A negative horizontal dot product means the target is behind the rocket, so the aim
		// point eases up toward 100. Otherwise it eases back to 5.
		float dot = MathLib.dotprod(this.transform.forward.x,this.transform.forward.z,dist.x,dist.z);

		if(dot < 0){
			_heightVec.y += (100-_heightVec.y) * MGTime.delta20;
		}else{
			_heightVec.y += (5-_heightVec.y) * MGTime.delta20;
		}
		
		this.transform.Translate(Vector3.forward * _moveSpeedCurrent * MGTime.deltaTime);


	}

}
