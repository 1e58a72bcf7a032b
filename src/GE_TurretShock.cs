/*
 * Shock weapon where each round slows the target and applies whichever of the physical, energy and
 * fire damages are positive. The turret model spins at 30 degrees per second.
 */
using UnityEngine;

public class GE_TurretShock : GE_BaseWeapon 
{
	
	private int targetCycle;
	
	public GameObject turret;
	
	public GE_TurretShock()
	{

	}
	
	public override void init()
	{
		base.init();
	}
	
	protected override void dischargeRound( GE_BaseUnit inTarget )
	{
		if(inTarget!=null)
		{
			inTarget.applySlow(0.1f, 5f);
			
			if(physicalDamage>0)
			{
				inTarget.dealDamage( physicalDamage, GE_GameConst.dmgType.physical, weaponOwner );
			}
			
			if(energyDamage>0)
			{
				inTarget.dealDamage( energyDamage, GE_GameConst.dmgType.energy, weaponOwner );
			}
			
			if(fireDamage>0)
			{
				inTarget.dealDamage( fireDamage, GE_GameConst.dmgType.fire, weaponOwner );
			}
		}
		
		// On the 21st round without a reload, the owner drops its target and must pick again;
		// setWeaponReloading also resets this count.
		targetCycle++;
		if(targetCycle>20)
		{
			weaponOwner.setAggressionTargetNull();
			targetCycle = 0;
		}
		
	}
	
	protected override void doWeaponFX( GE_BaseUnit target )
	{
		GE_SubSys_FXManager.instance.createXZLightningRay( _barrelExitPosition, target.hitLoc.transform.position, trailColorA, 1, 10, 16f, MathLib.R45, 0f, 0f );
	}
	
	protected override void setWeaponReloading()
	{
		base.setWeaponReloading();
		targetCycle=0;
	}
	
	public override void Update ()
	{
		base.Update();
		
		turret.transform.Rotate( 0f, 30f*MGTime.deltaTime, 0f );
		
	}
}
