/*
 * Tower weapon that never fires normally and hands out shields instead. Every _shieldInterval
 * seconds it refills a charge count equal to the tower level. Each frame it spends one charge on
 * the nearest injured unit in range that has no "hci basicShield" affector. The time left until
 * the next refill drives a smoothed scale and ring speed that animate the base, the rings and the
 * ball.
 */
using UnityEngine;

public class GE_TurretShieldEmitter : GE_BaseWeapon 
{
	public GameObject baseObj;
	
	public GameObject ringA;
	public GameObject ringB;
	public GameObject ringC;
	public GameObject ball;

	private float _ringSpeed;
	private float _scaleP;
	
	
	private float _shieldTimer;
	private float _shieldInterval = 10f;
	
	private int _numCharges;
	
	public GE_TurretShieldEmitter()
	{

	}
	
	public override void init()
	{
		base.init();
		_reloading = true;
		
	}
	
	public override void updateInternalVales()
	{
		base.updateInternalVales();
		
		GE_BaseTower tower = weaponOwner as GE_BaseTower;
		if(tower != null)
		{
			tower.switchTargettingType(GE_GameConst.towerTargettingType.herocorp);
			tower.selfTargetCheck = true;
		}
	}
	
	
	protected override void doWeaponFX( GE_BaseUnit target )
	{
		
	}
	
	public override bool canFire( GE_BaseUnit inTargetUnit )
	{
		return false;
	}
	
	
	public override void Update ()
	{
		if(weaponOwner != null)
		{
			GE_BaseTower tower = weaponOwner as GE_BaseTower;
			if(tower != null)
			{
				int tutLevel = tower.getCurrentLevel();
				_shieldTimer-=MGTime.deltaTime;
				// The timer starts at zero, so charges are granted on the first frame with a
				// positive deltaTime.
				if(_shieldTimer<0f)
				{
					// Unspent charges are replaced, not added to.
					_numCharges = tutLevel;
					_shieldTimer = _shieldInterval;
				}
				
				if(_numCharges > 0)
				{
					GE_BaseUnit inspectNearTarget = null;
					float lowDistCheck = float.MaxValue;
					for(int x=0;x<weaponOwner.getNearTargets().Count;x++)
					{
						GE_BaseUnit inspectTarget = weaponOwner.getNearTargets()[x];
						if(inspectTarget != null && inspectTarget.getHealthP()<1f && inspectTarget.getAffectorNamed("hci basicShield")==null)
						{
							float distanceCheck = (inspectTarget.transform.position - transform.position).sqrMagnitude;
							if(distanceCheck<lowDistCheck && distanceCheck<sqrRange)
							{
								lowDistCheck = distanceCheck;
								inspectNearTarget = inspectTarget;
							}	
						}
					}
					
					if(inspectNearTarget != null)
					{
						GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition, inspectNearTarget.hitLoc.transform.position, trailColorA*1f, 2, 10, 8f, MathLib.R22, 60f, 0.98f);
						
						_numCharges--;
						GE_UnitAffector_HCIBasicShield shield = new GE_UnitAffector_HCIBasicShield();
						// The shield lasts one second longer than the interval, so it outlives the
						// next refill.
						shield.effectLifespan = _shieldInterval+1f;
						shield.effectRank = 1;
						inspectNearTarget.addAffector(shield);
					}
				}
				
			}
		}
		
		
		// A paused frame stops here, which skips the animation and base.Update while the shield
		// logic above has still run.
		if(MGTime.deltaTime==0)
		{
			return;	
		}
		
		float scaleCheck = 1f;
		// With 4 of 10 seconds left, scaleCheck is 0.6; it is forced to 1 while charges remain.
		scaleCheck = 1f - (_shieldTimer/_shieldInterval);
		
		if(_numCharges>0)
		{
			scaleCheck=1f;	
		}
		
		_scaleP += (scaleCheck - _scaleP)*MGTime.delta10;
		
		// Speed follows the fifth power of the scale: at 0.6 it is about 1.09, which is clamped up
		// to 2, and at 1 it is 14.
		float targetSpeed = 14f*(_scaleP*_scaleP*_scaleP*_scaleP*_scaleP);
		if(targetSpeed<2f){
			targetSpeed = 2f;
		}
		_ringSpeed += (targetSpeed-_ringSpeed)*MGTime.delta25;

		GE_BaseTower ownerTower = weaponOwner as GE_BaseTower;
		if(ownerTower != null && !ownerTower.isDisabled())
		{
			baseObj.transform.Rotate( 0f, _ringSpeed*0.25f, 0f);
			
			if(ringA != null)
			{
				ringA.transform.Rotate( 0f, 0f, _ringSpeed );
				ringA.transform.localScale = Vector3.one*_scaleP*(Random.value*0.1f+0.9f);
			}
			
			if(ringB != null)
			{
				ringB.transform.Rotate( _ringSpeed*0.75f, 0f, 0f );
				ringB.transform.localScale = Vector3.one*_scaleP*(Random.value*0.1f+0.9f);
			}
			
			if(ringC != null)
			{
				ringC.transform.Rotate( 0f, -_ringSpeed*0.5f, 0f );
				ringC.transform.localScale = Vector3.one*_scaleP*(Random.value*0.1f+0.9f);
			}
			ball.transform.localScale = Vector3.one*_scaleP*(Random.value);
		}
		
		
		
		base.Update();
	}
}
