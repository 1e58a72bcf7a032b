/*
 * Adds no behaviour: init and Update only defer to GE_BaseWeapon.
 */
using UnityEngine;

public class GE_TurretNeedler : GE_BaseWeapon 
{
	public GE_TurretNeedler()
	{

	}
	
	public override void init()
	{
		base.init();
	}
	
	
	public override void Update ()
	{
		base.Update();
	}
}
