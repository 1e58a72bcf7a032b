/*
 * Weapon that works through a spawned drone. updateInternalVales spawns the drone and copies this
 * weapon's damage, rate, magazine, reload time and range into the drone's weapon. Update keeps the
 * owner's damage multiplier in sync, and destruct destroys the drone.
 */
using UnityEngine;

public class GE_TurretVelocadrone : GE_BaseWeapon 
{
	private GE_Velocadrone _drone;
	public int velocadroneLevel;
	
	public GE_TurretVelocadrone()
	{
		
	}
	
	public GE_Velocadrone Drone
	{
		get{ return _drone;	}
	}
	
	public override void init()
	{
		base.init();
	}
	
	public override void destruct()
	{
		if(_drone!=null)
		{
			_drone.destruct();
			// Clearing the field makes Update skip the multiplier copy afterwards.
			_drone = null;
		}
		
		base.destruct();
		
	}
	
	
	public override void updateInternalVales()
	{
		base.updateInternalVales();
		
		Debug.Log("velocadroneLevel - 1: "+(velocadroneLevel-1));
		
		// velocadroneLevel is 1-based, so level 1 picks the first drone asset.
		_drone = GE_SubSys_UnitManager.instance.spawnHCIVehicle( OTTTDAssets.instance.herocorp_velocadrones[velocadroneLevel-1], transform.position) as GE_Velocadrone;
		_drone.spawnerUnit = weaponOwner;
		_drone.getWPN().physicalDamage = physicalDamage;
		_drone.getWPN().roundsPerSec = roundsPerSec;
		
		_drone.getWPN().magSize = magSize;
		_drone.getWPN().reloadTime = reloadTime;
		// The drone's reload time is floored at 0.1.
		if(_drone.getWPN().reloadTime<0.1f)
		{
			_drone.getWPN().reloadTime=0.1f;
		}
		
		_drone.getWPN().setWpnRange( range );
		_drone.getWPN().updateInternalVales();
		
	}	
	
	
	public override void Update ()
	{
		if(_drone != null && weaponOwner != null && _drone.getWPN() != null)
		{
			_drone.arbitraryDynamicDMGBonusMultipier = weaponOwner.arbitraryDynamicDMGBonusMultipier;
		}
		base.Update();
	}
}
