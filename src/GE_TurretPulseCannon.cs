/*
 * Changes only the boosted effect, drawing an energy discharge line from the barrel to the
 * target's hit point.
 */
using UnityEngine;

public class GE_TurretPulseCannon : GE_BaseWeapon 
{
	public GE_TurretPulseCannon()
	{

	}
	
	public override void init()
	{
		base.init();
	}
	
	protected override void doWeaponFXBoosted( GE_BaseUnit target )
	{
		GE_SubSys_FXManager.instance.setEnergyDischargeLine(_barrelExitPosition,target.hitLoc.transform.position, 2f);
	}	
	
	public override void Update ()
	{
		base.Update();		
	}
}
