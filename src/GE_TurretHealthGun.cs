/*
 * Turns a tower weapon into a healer that switches the owning tower to target heroes and fires
 * only at units below full health, healing them instead of damaging them. Each frame it also moves
 * the owner's target to a nearby injured unit that is clearly worse off.
 */
using UnityEngine;


public class GE_TurretHealthGun : GE_BaseWeapon 
{
	public GE_TurretHealthGun()
	{

	}
	
	public override void init()
	{
		base.init();
	}
	
	public override void updateInternalVales()
	{
		base.updateInternalVales();
		
		healsInsteadOfDamaging = true;
		
		GE_BaseTower tower = weaponOwner as GE_BaseTower;
		if(tower != null)
		{
			tower.switchTargettingType(GE_GameConst.towerTargettingType.heroes);
			tower.selfTargetCheck = true;
		}
	}
	
	public override bool canFire( GE_BaseUnit inTargetUnit )
	{
		if(inTargetUnit.getHealthP()<1f)
		{
			return true;	
		}
		
		return false;
	}
	
	protected override void dischargeRound( GE_BaseUnit inTarget )
	{
		// The heal is physicalDamage divided by 100, so a physicalDamage of 500 heals 5.
		inTarget.heal(physicalDamage/100);
	}
	
	public override void Update ()
	{
		base.Update();
		
		if(weaponOwner!=null && weaponOwner.getAggressionTarget()!=null)
		{
			for(int x=0;x<weaponOwner.getNearTargets().Count;x++)
			{
				GE_BaseUnit inspectNearTarget = weaponOwner.getNearTargets()[x];
				if(inspectNearTarget != null && inspectNearTarget.getHealthP()<1f)
				{
					float distanceCheck = (inspectNearTarget.transform.position - transform.position).sqrMagnitude;
					// Squared distances avoid a square root. For example, with the current target
					// at 0.9 health, a unit at 0.6 takes over because 0.6 < 0.7, but one at 0.75
					// does not.
					if(distanceCheck < sqrRange && inspectNearTarget.getHealthP()<weaponOwner.getAggressionTarget().getHealthP()-0.2f)
					{
						weaponOwner.setAggressionTarget(inspectNearTarget);
					}
				}
			}
		}
	}
}
