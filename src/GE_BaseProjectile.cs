/*
 * Holds the state and behaviour shared by all projectiles: owner, target, speeds, damage values,
 * trails, impact sound and explosion assets. `launch` places and aims the projectile and attaches
 * any trails the flags ask for. `impact` marks the hit and plays the sound, and subclasses extend
 * it with damage and effects. `Update` applies an optional lifespan, impacting and destroying the
 * projectile when time runs out.
 */
using UnityEngine;

public class GE_BaseProjectile : MGBaseObject
{
	public enum ENUM_targetFaction
	{
		enemies,
		herocorp
	};

	public enum ENUM_explosionType
	{
		fire,
		impact,
		energy,
		gibSplat
	};

	protected float turnSpeedCurrent;
	protected float turnSpeedTarget;
	
	public ENUM_targetFaction targetFaction;
	public ENUM_explosionType explosionType;

	public bool hasNowhereToRunEffect;
	
	public Material customExplosionMaterial;
	public Transform customParticleExplosionPrefab;
	
	public GE_BaseUnit projectileOwner;
	protected float _moveSpeedCurrent;
	protected float _moveSpeedTarget;
	
	public float moveSpeed;
	public float turnSpeed;
	
	public float dmgPhysical;
	public float dmgEnergy;
	public float dmgFire;
	
	protected GE_BaseUnit _targetUnit;
	protected GameObject _targetProxy;
	
	protected MGSoundObj _impactSound;

	public float AOERadius = 250f;
	public string impactSoundName = string.Empty;

	protected Vector3 _lastPosition = Vector3.zero;

	public bool useSmokeTrail;
	public bool usePuffTrail;
	
	public bool useLineTrail;
	public Color trailColor;
	
	protected bool _hasFiniteLifespan;
	protected float _lifespan;

	protected bool _didImpact;

    public float explosionScale = 1.0f;

	public override void init()
	{
		base.init();
		
		// The impact sound is looked up only when a name is set; otherwise `impact` plays nothing.
		if(impactSoundName!=string.Empty)
		{
			_impactSound = MGSoundManager.instance.getSoundObjByName(impactSoundName);
		}
		
		GetExplosionAssets();
	}
	
	public virtual void launch(Vector3 inInitialPosition, Quaternion inInitialRotation, GE_BaseUnit inTarget, float inSpeedModifyer, float inTurnSpeedModifyer, GE_BaseUnit inOwner, Vector3 inLead)
	{	
		projectileOwner = inOwner;

		transform.position = inInitialPosition;
		// Only the yaw of the given rotation is kept, so the projectile always starts level.
		transform.rotation = Quaternion.Euler(new Vector3(0, inInitialRotation.eulerAngles.y, 0));

		_lastPosition = transform.position;
		_targetUnit = inTarget;

		// Current and target speed start equal, so a subclass that wants to ramp up must lower the
		// current value after this call.
		_moveSpeedCurrent = this._moveSpeedTarget = this.moveSpeed * inSpeedModifyer;
		turnSpeedCurrent = this.turnSpeedTarget = this.turnSpeed * inSpeedModifyer;
		
		if(useSmokeTrail)
		{
			GE_SubSys_FXManager.instance.attachedSmokeEntrailToObject(this.gameObject);
		}
		
		if(usePuffTrail)
		{
			GE_SubSys_FXManager.instance.attachedPuffEntrailToObject(this.gameObject);
		}

		if(useLineTrail)
		{
			GE_SubSys_FXManager.instance.attachedLineTrailToObject(this.gameObject, trailColor);
		}
	}
	
	protected virtual void impact()
	{
		_didImpact = true;

		if(_impactSound!=null)
		{
			MGSoundManager.instance.playSoundObj(_impactSound, true, 0.45f, false);
		}
	}

	protected void GetExplosionAssets()
	{
		// When both assets are already assigned nothing changes; otherwise only the missing one is
		// filled in.
		if(customExplosionMaterial != null && customParticleExplosionPrefab != null)
		{
			return;
		}
		
		Material meToUse = customExplosionMaterial;
		Transform pe = customParticleExplosionPrefab;
		
		if(meToUse == null || pe == null)
		{	
			// Damage type picks the defaults: physical first, then energy, and fire for everything
			// else, including when every damage value is zero.
			if(dmgPhysical>0)
			{
				if(meToUse==null)
				{
					meToUse = OTTTDAssets.instance.mat_impact;
				}
				if(pe == null)
				{
					pe = OTTTDAssets.instance.fx_particleExplosionImpact;
				}
			}
			else if(dmgEnergy>0)
			{
				if(meToUse==null)
				{
					meToUse = OTTTDAssets.instance.mat_electro;
				}
				if(pe == null)
				{
					pe = OTTTDAssets.instance.fx_particleExplosionElectro;
				}
			}
			else
			{
				if(meToUse==null)
				{
					meToUse = OTTTDAssets.instance.mat_fire;
				}
				
				if(pe == null)
				{
					pe = OTTTDAssets.instance.fx_particleExplosionFire;
				}
			}
		}
		
		customExplosionMaterial = meToUse;
		customParticleExplosionPrefab = pe;
	}

	public override void Update()
	{
		base.Update();

		// Only subclasses that set `_hasFiniteLifespan` and `_lifespan` time out; on expiry the
		// projectile impacts before it is destroyed.
		if(_hasFiniteLifespan)
		{
			_lifespan -= MGTime.deltaTime;

			if(_lifespan<0)
			{
				this.impact();
				destruct();
			}
		}
	}
}
