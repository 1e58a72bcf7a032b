/*
 * A short-lived mine that hovers over its spawner and attacks the unit handed to activateDefense.
 * Update runs the base update first, then overwrites _aggressionTarget with that unit every frame,
 * so the updateTotalTargets and findAggressionTarget overrides search only while it is null. The
 * mine drifts toward a point 50 units above its spawner plus a random 80-unit horizontal offset
 * that changes every 3 seconds. It explodes and destructs once supportTimer runs out.
 */
using UnityEngine;
using OT;

public class GE_DefenderMine : GE_BaseHCIVehicle
{
	public GameObject innerTransform;
	public GE_BaseUnit spawnerUnit;
	
	private GE_BaseUnit _targetUnit;
	
	private float _hoverOffsetTimer;
	private Vector3 _hoverOffset 		= Vector3.zero;
	
	public float supportTimer = 30.0f;
	
	public override void init ()
	{
		base.init ();
		_movementEaseThreshhold = 0;
		_pickFirstAggressionTargetInSortedList = true;
		_seekTargetInterval = 0.25f;
		
	}
	
	public override void findAndLinkHitStateMaterials (Material baseMaterialOverride = null)
	{
	}
	
	public override bool isValidAggressionTarget ()
	{
		return false;
	}
	
	protected override void updateTotalTargets ()
	{
		if(_aggressionTarget == null)
		{
			base.updateTotalTargets();
		}
	}
	
	protected override void findAggressionTarget ()
	{
		if(_aggressionTarget == null)
		{
			base.findAggressionTarget();
		}
	}
	
	protected override void setBaseDisplay ()
	{
		base.setBaseDisplay();
	}
	
	public void activateDefense(GE_BaseUnit targetUnit)
	{
		_targetUnit = targetUnit;
	}
	
	protected override void setAttackDisplay (bool rewind)
	{
		base.setAttackDisplay (rewind);
		
	}
	
	public override void Update ()
	{
		base.Update ();
		
		_aggressionTarget = _targetUnit;
		
		_hoverOffsetTimer += MGTime.deltaTime;
		if(_hoverOffsetTimer > 3.0f)
		{
			_hoverOffsetTimer = 0;

			_hoverOffset 		= MathLib.radiansToXZVector3(UnityEngine.Random.value * MathLib.R360, 80);
		}
		
		if(spawnerUnit != null)
		{
			// Eases targetPosition a fraction of the remaining distance each frame; with no
			// spawner the mine stops following.
			targetPosition			+= ((_hoverOffset + spawnerUnit.transform.position + new Vector3(0, 50, 0)) - targetPosition) * (MGTime.delta10 * 1.2f);
		}
		
		supportTimer -= MGTime.deltaTime;
		if(supportTimer < 0)
		{
			GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, 0.25f, OTTTDAssets.instance.mat_impact, OTTTDAssets.instance.fx_particleExplosionImpact);
			destruct();
		}
		
		innerTransform.transform.Rotate(0, 5, 0);
	}
}
