/*
 * A support helicopter that hovers at a fixed height and, while supporting, chases nearby enemies
 * or circles its spawner. Every 2 seconds Update picks a new random 150-unit offset and rebuilds
 * _chaseTargets from the enemies within patrolRadius, with the highest genericSortingMetric first.
 * The target position then accelerates toward the head of that list, or toward the spawner if the
 * list is empty. Once support ends, or with no spawner, it heads for x 2300 and destructs past x
 * 2200. With secondary rockets it fires a five-missile volley at a random nearby target every 5
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using OT;

public class GE_HCChopper : GE_BaseHCIVehicle
{
	public GameObject turretloc;
	public GE_BaseUnit spawnerUnit;
	
	public float elevate;
	
	private float _hoverOffsetTimer;
	private Vector3 _hoverOffset 		= Vector3.zero;
	private Vector3 _hoverVel 			= Vector3.zero;
	
	public bool useSupportTimer = true;
	public float supportTimer 		= 55.0f;
	public bool isActivelySupporting = true;
	
	public float patrolRadius		= 1000;
	
	private float _rocketVolleyTimer;
	public Transform missilePrefab;
	private List<GE_BaseUnit> _chaseTargets;
	public bool hasSecondaryRockets;
	public GameObject secondaryRocketExit;
	
	public override void init ()
	{
		base.init ();
		_movementEaseThreshhold = 0;
		_pickFirstAggressionTargetInSortedList = true;
		_seekTargetInterval = 0.25f;
		
		_chaseTargets = new List<GE_BaseUnit>();
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(targetPosition, 25.0f);
	}
	
	public override void findAndLinkHitStateMaterials (Material baseMaterialOverride = null)
	{
	}
	
	public override bool isValidAggressionTarget ()
	{
		return false;
	}
	
	public override void dealDamage (float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
	{
		base.dealDamage (dmg, dType, inSourceUnit);
		
		if(_wpn != null)
		{
			_wpn.showDamage();
		}
	}
	
	protected override void setBaseDisplay ()
	{
		base.setBaseDisplay();
	}
	
	public override void Update ()
	{
		
		
		base.Update ();
		
		if(isInUI) return;
		
		_hoverOffsetTimer += MGTime.deltaTime;
		if(_hoverOffsetTimer > 2.0f)
		{
			_hoverOffsetTimer = 0;

			_hoverOffset 		= MathLib.radiansToXZVector3(UnityEngine.Random.value * MathLib.R360, 150);
			
			_chaseTargets.Clear();
			for(int i = 0; i < GE_SubSys_UnitManager.instance.getEnemies().Count; i++)
			{
				GE_BaseUnit u = GE_SubSys_UnitManager.instance.getEnemies()[i];
				// Compares squared distances to avoid a square root; with patrolRadius 1000 an
				// enemy must be under 1000 units away.
				if((u.transform.position - transform.position).sqrMagnitude < patrolRadius * patrolRadius)
				{
					_chaseTargets.Add (u);
				}
			}
			
			_chaseTargets.Sort
			(
				delegate (GE_BaseUnit e1, GE_BaseUnit e2) 
				{
					return e1.genericSortingMetric.CompareTo(e2.genericSortingMetric);
				}
			);
			
			// An ascending sort followed by Reverse puts the highest metric at index 0, which is
			// the unit chased.
			_chaseTargets.Reverse();
		}
		
		float maxHoverOffsetVelocity = 4;
		
		if(spawnerUnit != null && isActivelySupporting)
		{
			if(_chaseTargets.Count > 0)
			{
				if(_chaseTargets[0] != null)
				{
					_hoverVel += ((_hoverOffset + _chaseTargets[0].transform.position) - targetPosition) * (MGTime.delta10 * 0.5f);
				}
				else 
				{
					// A null or destroyed head entry is dropped so the next frame chases the
					// following one; this frame adds no velocity.
					_chaseTargets.Remove(_chaseTargets[0]);
				}
			}
			else
			{
				_hoverVel += ((_hoverOffset + spawnerUnit.transform.position) - targetPosition) * (MGTime.delta10 * 0.5f);
			}
			
			// _hoverVel accumulates with no damping except this cap of 4 per frame, so the chopper
			// swings around its goal rather than settling on it.
			if(_hoverVel.sqrMagnitude > (maxHoverOffsetVelocity * maxHoverOffsetVelocity) )
			{
				_hoverVel = _hoverVel.normalized * 4;
			}
			
			targetPosition			+= _hoverVel;
			
			// Keeps the target on the ground plane; height comes only from elevate.
			targetPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
		}
		else
		{
			targetPosition = new Vector3(2300, 0, 0);
			if(transform.position.x > 2200)
			{
				destruct();
			}
		}
		
		if(hasSecondaryRockets && secondaryRocketExit != null)
		{
			_rocketVolleyTimer += MGTime.deltaTime;
			
			if(_rocketVolleyTimer > 5)
			{
				_rocketVolleyTimer = 0;
				
				GE_BaseUnit target = null;
				if(_nearbyTargetUnitsArray.Count > 0)
				{
					target = MGTools.getRandomElementFromList<GE_BaseUnit>(_nearbyTargetUnitsArray);
				}
				if(target != null)
				{
					for(int i = 0; i < 5; i++)
					{
						// All five missiles go at the same unit, and each gets dmgFire 800 after
						// launch.
						GE_BaseProjectile p = _parentSystem.createObjectFromPrefab((Object)missilePrefab) as GE_BaseProjectile;
						if(p != null)
						{
							p.launch(secondaryRocketExit.transform.position, Quaternion.LookRotation(transform.up), target, 1.0f, 1.0f, this, Vector3.zero);
							p.dmgFire = 800;
						}
					}
				}
			}
		}
		
		if(useSupportTimer)
		{
			supportTimer -= MGTime.deltaTime;
			if(supportTimer < 0)
			{
				isActivelySupporting = false;
			}
		}
		
		// Moves elevate 13% of the remaining way to 175 each frame, e.g. 0 to 22.75 to about 42.5.
		elevate += (175 - elevate) * 0.13f;
		transform.position = new Vector3(transform.position.x, elevate, transform.position.z);
	}
}
