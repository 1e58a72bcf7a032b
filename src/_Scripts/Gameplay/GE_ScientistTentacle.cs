/*
 * Animated tentacle unit on a vehicle base. init lists the eight parent segments and the tip, then
 * gives each one two sine waves with random phase and speed, amplitude growing down the chain,
 * plus a random facing. Update advances the waves and rotates each segment, pulling all of them,
 * and the tip most, toward rest. It is never a valid aggression target, ignores damage, and
 * attacks only within 500 units.
 */
using System.Collections.Generic;
using UnityEngine;

public class GE_ScientistTentacle : GE_BaseHCIVehicle
{
	public GameObject parentA;
	public GameObject parentB;
	public GameObject parentC;
	public GameObject parentD;
	public GameObject parentE;
	public GameObject parentF;
	public GameObject parentG;
	public GameObject parentH;
	public GameObject tip;

	private List<GameObject> _segments;
	private List<float> _segSinX;
	private List<float> _segSinXF;
	private List<float> _segSinXA;
	
	private List<float> _segSinZ;
	private List<float> _segSinZF;
	private List<float> _segSinZA;
	public GE_KrakenHead parentKrakenHead;

    public string currentSpawnPoint = string.Empty;
	
	public override void init()
	{
		base.init();
		
		_segments = new List<GameObject>();
		// List order matters: index i sets each segment's amplitude and base pitch, so the tip,
		// added last, swings most.
		_segments.Add(parentA);
		_segments.Add(parentB);
		_segments.Add(parentC);
		_segments.Add(parentD);
		_segments.Add(parentE);
		_segments.Add(parentF);
		_segments.Add(parentG);
		_segments.Add(parentH);
		_segments.Add(tip);
		
		_segSinX = new List<float>();
		for(int i = 0; i < _segments.Count; i++)
		{
			_segSinX.Add(Random.value*MathLib.R360);
		}
		
		_segSinXF = new List<float>();
		for(int i = 0; i < _segments.Count; i++)
		{
			_segSinXF.Add(.0025f+Random.value*.01f);
		}
		
		_segSinXA = new List<float>();
		for(int i = 0; i < _segments.Count; i++)
		{
			// X amplitude in degrees: 11 at the root, rising 3.5 per segment to 39 at the tip.
			_segSinXA.Add(11+i*3.5f);
		}

		_segSinZ = new List<float>();
		for(int i = 0; i < _segments.Count; i++)
		{
			_segSinZ.Add(Random.value*MathLib.R360);
		}
		
		_segSinZF = new List<float>();
		for(int i = 0; i < _segments.Count; i++)
		{
			_segSinZF.Add(.0025f+Random.value*.01f);
		}
		
		_segSinZA = new List<float>();
		for(int i = 0; i < _segments.Count; i++)
		{
			_segSinZA.Add(14+i*4.0f);
		}
		
		_currentTurnRotation = Quaternion.Euler( new Vector3(0, Random.value*360, 0) );
		_currentWeaponRotation = Quaternion.Euler( new Vector3(0, Random.value*360, 0) );
		
		
	}
	
	protected override bool canAttack()
	{
		if((_aggressionTarget.transform.position - weaponParent.transform.position).sqrMagnitude < 500*500) return base.canAttack();
		return false;
	}
	
	protected override void attackTarget(GE_BaseUnit inTarget)
	{
		// Ignores inTarget and always attacks the current aggression target.
		base.attackTarget(_aggressionTarget);
	}
	
	protected override void sortNearbyTargetsList()
	{
		base.sortNearbyTargetsList();
	}
	
	public override bool isValidAggressionTarget()
	{
		return false;
	}
	
	protected virtual void shiftFirstUnitNearByTargetsToLast()
	{
		if(_nearbyTargetUnitsArray.Count  > 0)
		{
			GE_BaseUnit bunit = _nearbyTargetUnitsArray[0];
			_nearbyTargetUnitsArray.Remove(bunit);
			_nearbyTargetUnitsArray.Add(bunit);
			if(validateAggressionTarget(_nearbyTargetUnitsArray[0]))
			{
				_aggressionTarget = _nearbyTargetUnitsArray[0];
			}	
		}
	}
	

	public override void dealDamage(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
	{
	}
	
	public override void Update()
	{
		base.Update();
		
		canFireAtAnyAngle = true;
		
		for(int i = 0; i < _segments.Count; i++)
		{
			_segSinX[i] += _segSinXF[i];
			_segSinZ[i] += _segSinZF[i];
			float sinX = Mathf.Sin(_segSinX[i])*_segSinXA[i];
			// Base pitch is (-24 + 33i) × 0.2, so -4.8 degrees at the root up to 48 at the tip.
			float lrotX = (-24+i*33)*.2f;
			// The whole Euler vector scales with localScale.y / 0.115, so at the 0.115 scale the
			// scientist sets, the motion is full, and a flattened tentacle barely bends.
			_segments[i].transform.localRotation = Quaternion.Euler( new Vector3(sinX+lrotX, 0, 
				Mathf.Sin(_segSinZ[i])*_segSinZA[i])*(transform.localScale.y/.115f) );
				
			if(_segments[i] == tip)
			{
				// The tip gets an extra half-way pull toward rest, then every segment is pulled
				// 20% further. The tip keeps 40% of its rotation angle and the others keep 80%.
				_segments[i].transform.localRotation = Quaternion.Slerp(_segments[i].transform.localRotation, Quaternion.identity, .5f);
			}
				
			_segments[i].transform.localRotation = Quaternion.Slerp(_segments[i].transform.localRotation, 
			 Quaternion.identity, .2f);
		}
	}
}
