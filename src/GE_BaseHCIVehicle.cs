/*
 * Base class for vehicles whose target pool is the unit manager's enemy list; it sets
 * quarter-second target refresh intervals and a large hit-selection radius.
 */
using UnityEngine;
using OT;

public class GE_BaseHCIVehicle : GE_BaseUnit
{
	public override void init ()
	{
		base.init ();
		_seekTargetInterval = 0.25f;
		_nearTargetsUpdateInterval = 0.25f;
		
		selectionRingScale = 2.0f;
	
		_pickFirstAggressionTargetInSortedList = true;
		hitSelectionRadius = 1600.0f;
		hitSelectionOffset = new Vector3(0, 0, -30);
	}
	
	protected override void updateTotalTargets ()
	{
		_totalTargetUnitsArray = GE_SubSys_UnitManager.instance.getEnemies();
	}
	
	public override void Update ()
	{
		base.Update();
	}
}
