/*
 * Weapon with several spinning cannon layers. While the owning tower is enabled, Update turns the
 * layers in alternating directions. canFire allows a shot only when some layer faces the target
 * within MathLib.R11, and that layer sets the barrel exit point the lightning-ray effect starts
 * from.
 */
using UnityEngine;
using System.Collections.Generic;


public class GE_TurretOmnicannon : GE_BaseWeapon 
{
	public List<GameObject> cannonLayers;
	
	public GE_TurretOmnicannon()
	{

	}
	
	public override void init()
	{
		base.init();
	}
	
	public override bool canFire( GE_BaseUnit inTargetUnit )
	{
		// Check
		for(int i = 0; i < cannonLayers.Count; i++)
		{
			// The layer's yaw is negated and shifted by 90 degrees before it is compared with the
			// XZ angle to the target.
			float layerAngleRadians = MathLib.degreesToRadians(-cannonLayers[i].transform.eulerAngles.y+90f);
			float angleToTargetRadians = MathLib.getXZVec3DiffRadians( transform.position, inTargetUnit.transform.position );
			
			if(Mathf.Abs(MathLib.getShortestAngleDiff( layerAngleRadians, angleToTargetRadians ))<MathLib.R11)
			{
				// The first layer that lines up wins, and the shot leaves 40 units ahead of it.
				_barrelExitPosition = cannonLayers[i].transform.position+cannonLayers[i].transform.forward*40f;
				return true;
			}
		}
		
		return false;
	}
	
	protected override void doWeaponFX( GE_BaseUnit target )
	{
		GE_SubSys_FXManager.instance.createXZLightningRay(_barrelExitPosition, target.hitLoc.transform.position, trailColorA, 1, 10, 50f*0.5f, MathLib.R11*0.5f, 0f, 0f);
	}	
	
	public override void Update ()
	{
		_reloading = false;
		if(_timeSig<_rateOfFire)
		{
			_timeSig+=MGTime.deltaTime;
		}
		
		GE_BaseTower tower = weaponOwner as GE_BaseTower;
		if(tower != null && !tower.isDisabled())
		{
			// Spin
			float algnVal = 1f;
			for(int i = 0; i< cannonLayers.Count; i++)
			{
				// algnVal flips sign on each layer, so layer 0 turns at -3.1, layer 1 at 3.6 and
				// layer 2 at -2.1 times deltaP.
				cannonLayers[i].transform.Rotate(0f,(3.1f*(algnVal*=-1)+i*0.5f)*MGTime.deltaP,0f);
			}
		}
		
		base.Update();
	}
		
}
