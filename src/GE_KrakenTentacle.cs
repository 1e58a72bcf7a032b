/*
 * Runs a tentacle spawned by GE_KrakenHead that cycles full to attack to hiding to full on a
 * 15-second timer, or hides early once 15000 damage has built up. Hits only feed that buffer: the
 * base class receives 1 damage followed by heal(1), and canDie stays false until hideAndKill. Each
 * frame Update bends nine segments with sine wobble scaled by 1 - straightenP, curls them by
 * attackP and eases the base toward the surface or the hiding depth. The head polls isHidden to
 * free the spawn point; after hideAndKill the tentacle sinks and kills itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_KrakenTentacle : GE_BaseEnemy
{
	public enum ENUM_krakenTentacleState
	{
		hiding,
		full,
		attack
	}
	
	private ENUM_krakenTentacleState currentState;
	public GameObject parentA; // closest to kraken
	public GameObject parentB;
	public GameObject parentC;
	public GameObject parentD;
	public GameObject parentE;
	public GameObject parentF;
	public GameObject parentG;
	public GameObject parentH;
	public GameObject tip;
	private float _dmgBufferPartialStateToFullState;
	private float _dmgBufferFullStateToHiddenState;
	private float _modeSwitchDuration = 15;
	private float _modeSwitchTimer;
	
	public GE_KrakenHead parentKrakenHead;
	
	public string currentSpawnPoint = string.Empty;
	
	/// <summary>
	/// Target depth for parentA while hiding; isHidden and the self-kill check compare against
	/// offsets from this value.
	/// </summary>
	private float _hidingY = -1600;
	
	public override void init()
	{
		_healthBarScale = 2.0f;

		base.init();
		
		_healthBarOffset = new Vector3(30, 140, -90);
		
		
		// Starts below the hiding depth, so the tentacle rises out of the ground while full.
		parentA.transform.position = new Vector3(0, -1700, 0);
		
		switchState(ENUM_krakenTentacleState.full);
		
		
		_segments = new List<GameObject>();
		
		_segments.Add(parentA);
		_segments.Add(parentB);
		_segments.Add(parentC);
		_segments.Add(parentD);
		_segments.Add(parentE);
		_segments.Add(parentF);
		_segments.Add(parentG);
		_segments.Add(parentH);
		_segments.Add(tip);
		
		
		// Nine parallel per-segment lists, base first and tip last: X and Z wobble amplitudes grow
		// from 11 and 14 degrees at the base to 39 and 46 at the tip (i=8).
		_segSinX = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinX.Add(UnityEngine.Random.value*MathLib.R360);
		}
		_segSinXF = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinXF.Add(0.0025f + UnityEngine.Random.value*0.01f);
		}
		_segSinXA = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinXA.Add(11+i*3.5f);
		}		
		
		// z
		_segSinZ = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinZ.Add(UnityEngine.Random.value*MathLib.R360);
		}
		_segSinZF = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinZF.Add(0.0025f + UnityEngine.Random.value*0.01f);
		}
		_segSinZA = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinZA.Add(14+i*4);
		}		
		
		
		
		_currentTurnRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.value*360, 0));
		_currentWeaponRotation = Quaternion.Euler(new Vector3(0, UnityEngine.Random.value*360, 0));
		
		// Keeps the tentacle alive until hideAndKill or the sink-and-kill step sets canDie.
		canDie = false;
	}
	
	private bool _dieOnHide;
	
	public bool isHidden()
	{
		// True once hiding and the base is below -1500, within 100 units of _hidingY; the head
		// then frees the spawn point and destroys the tentacle.
		return currentState == ENUM_krakenTentacleState.hiding && parentA.transform.localPosition.y < _hidingY+100.0f;
	}
	
	public void hideAndKill()
	{
		canDie = true;
		_dieOnHide = true;
		switchState(ENUM_krakenTentacleState.hiding);
	}
	
	protected override bool canAttack()
	{
		if(currentState != ENUM_krakenTentacleState.attack)
			return false;
		
		// Fires only in attack state and only at targets under 500 units from weaponParent, using
		// the squared distance.
		if((_aggressionTarget.transform.position - weaponParent.transform.position).sqrMagnitude >= 500*500)
			return false;
		
		return base.canAttack();
	}
	
	protected override void attackTarget(GE_BaseUnit inTarget)
	{
		// Always attacks the current aggression target, whatever unit is passed in.
		base.attackTarget(_aggressionTarget);
	}

	protected override void sortNearbyTargetsList()
	{
		base.sortNearbyTargetsList();
	}
	
	public override bool isValidAggressionTarget ()
	{
		if(currentState == ENUM_krakenTentacleState.hiding)
			return false;
		return base.isValidAggressionTarget();
	}
	protected virtual void shiftFirstUnitNearByTargetsToLast()
	{
		if( _nearbyTargetUnitsArray.Count > 0 )
		{
			GE_BaseUnit firstUnit = _nearbyTargetUnitsArray[0];
			_nearbyTargetUnitsArray.Remove(firstUnit);
			_nearbyTargetUnitsArray.Add(firstUnit);
			if( validateAggressionTarget(_nearbyTargetUnitsArray[0]) )
			{
				_aggressionTarget = _nearbyTargetUnitsArray[0];
			}
		}
	}

	public override void dealDamage (float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
	{
		// Takes no damage while hiding.
		if(currentState == ENUM_krakenTentacleState.hiding)
		{
			return;
		}
		
		_dmgBufferFullStateToHiddenState += dmg;
		
		if(currentState == ENUM_krakenTentacleState.full || currentState == ENUM_krakenTentacleState.attack)
		{
			float p = 15000;
			
			// Checked after adding this hit, so the hit that passes 15000 sends the tentacle into
			// hiding.
			if(_dmgBufferFullStateToHiddenState > p)
			{
				switchState(ENUM_krakenTentacleState.hiding);
			}
		}
		
		// The incoming amount goes only to the buffers; the base class receives 1, then heal(1)
		// follows, and the health bar is hidden on every hit.
		base.dealDamage(1, dType, inSourceUnit);
		heal(1);
		
		_dmgBufferPartialStateToFullState += dmg;
		if(_healthBar != null)
			_healthBar.gameObject.SetActive(false);
		
	}
	
	private void switchState(ENUM_krakenTentacleState inState)
	{
		if(inState == currentState)
			return;
		
		// Every change clears the buffers and restarts the timer.
		_dmgBufferPartialStateToFullState = 0;
		_dmgBufferFullStateToHiddenState = 0;
		_modeSwitchTimer = 0;
		
		switch(currentState)
		{
		case ENUM_krakenTentacleState.hiding:
			break;
		case ENUM_krakenTentacleState.full:
			break;
		}
		
		currentState = inState;
		
		switch(currentState)
		{
		case ENUM_krakenTentacleState.hiding:
			break;
		case ENUM_krakenTentacleState.full:
			break;
		}
	}
	
	private List<GameObject> _segments;
	private List<float> _segSinX;
	private List<float> _segSinXF;
	private List<float> _segSinXA;
	private List<float> _segSinZ;
	private List<float> _segSinZF;
	private List<float> _segSinZA;
	
	
	private float attackP;
	private float straightenP = 1;
	
	public override void Update ()
	{
		base.Update();
		
		if(_shadow != null)
			_shadow.SetActive(false);
		
		if(isDead)
			return;
		
		canFireAtAnyAngle = true;
		
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinX[i] += _segSinXF[i]*MGTime.deltaP;
			_segSinZ[i] += _segSinZF[i]*MGTime.deltaP;
			
			// Wobble fades as straightenP nears 1. The curl aX at full attackP and zero
			// straightening is -4.8 degrees at the base and (-24+264)*0.2 = 48 degrees at the tip.
			float x =Mathf.Sin(_segSinX[i])*_segSinXA[i]*(1-straightenP);
			float aX = (-24+i*33)*attackP*0.2f*(1-straightenP);
			
			_segments[i].transform.localRotation = Quaternion.Euler(new Vector3(	x+aX, 
					0, 
					Mathf.Sin(_segSinZ[i])*_segSinZA[i]*(1-straightenP)));
			
			if(_segments[i] == tip)
			{
				// While attacking, the tip is pulled up to half-way back toward no rotation; then
				// every segment is pulled 20% toward it.
				_segments[i].transform.localRotation = Quaternion.Slerp(_segments[i].transform.localRotation, Quaternion.identity, 0.5f*attackP);
			}
			_segments[i].transform.localRotation = Quaternion.Slerp(_segments[i].transform.localRotation, Quaternion.identity, 0.2f);
			
		}
		
		
		ENUM_krakenTentacleState y = ENUM_krakenTentacleState.full;
		
		///[HACK]
		if(_dieOnHide)
		{
			// Once hideAndKill has been called, hiding is forced every frame, so the timer can't
			// bring the tentacle back up.
			currentState = ENUM_krakenTentacleState.hiding;
		}
		
		if(isInUI)
		{
			straightenP -= MGTime.deltaTime;
			if(straightenP < 0)
				straightenP = 0;
			
			attackP -= MGTime.deltaTime;
			if(attackP < 0)
				attackP = 0;
			return;	
		}
		// Timer rates: full adds 2.5 extra per second with a target (about 4.3 s instead of 15 s),
		// hiding doubles its rate (7.5 s), and attack runs the plain 15 s.
		switch(currentState)
		{
		case ENUM_krakenTentacleState.hiding:
			y = ENUM_krakenTentacleState.full;
			_modeSwitchTimer += MGTime.deltaTime;
			
			if(_dieOnHide)
			{
				y = ENUM_krakenTentacleState.hiding;
				if(parentA.transform.localPosition.y < _hidingY + 50)
				{
					// The kill happens only once the base is within 50 units of the hiding depth.
					canDie = true;
					base.killUnit(null);
				}
			}
			
			// The fourth power holds the sinking back until the tentacle has straightened: at
			// straightenP 0.5 it closes only 0.05*0.0625 ≈ 0.3% of the gap per frame.
			float straightenStrength = straightenP*straightenP*straightenP*straightenP;
			
			parentA.transform.localPosition += ((new Vector3(0, 	_hidingY, 0))-parentA.transform.localPosition)*0.05f*straightenStrength;
			
			straightenP += MGTime.deltaTime;
			if(straightenP > 1)
				straightenP = 1;
			
			attackP -= MGTime.deltaTime;
			if(attackP < 0)
				attackP = 0;
			
			break;
		case ENUM_krakenTentacleState.full:
			y = ENUM_krakenTentacleState.attack;
			parentA.transform.localPosition += ((new Vector3(0, 	0, 0))-parentA.transform.localPosition)*0.05f;
			
			if(_aggressionTarget != null)
			{
				_modeSwitchTimer += MGTime.deltaTime*2.5f;
			}
			
			straightenP -= MGTime.deltaTime;
			if(straightenP < 0)
				straightenP = 0;
			
			attackP -= MGTime.deltaTime;
			if(attackP < 0)
				attackP = 0;
			
			break;
		case ENUM_krakenTentacleState.attack:
			parentA.transform.localPosition += ((new Vector3(0, 	0, 0))-parentA.transform.localPosition)*0.05f;
			
			straightenP -= MGTime.deltaTime;
			if(straightenP < 0)
				straightenP = 0;
			
			
			y = ENUM_krakenTentacleState.hiding;
			
			if(_aggressionTarget != null)
			{
				attackP += MGTime.deltaTime*0.5f;
				if(attackP > 1)
					attackP = 1;
				
				// Aiming is limited only while a target is being attacked; in every other case the
				// tentacle may fire at any angle.
				canFireAtAnyAngle = false;
			}
			else
			{
				attackP -= MGTime.deltaTime;
				if(attackP < 0)
					attackP = 0;
				
				canFireAtAnyAngle = true;
			}
			
			break;
		}
		_modeSwitchTimer += MGTime.deltaTime;
		if(_modeSwitchTimer > _modeSwitchDuration)
		{
			switchState(y);
			_modeSwitchTimer = 0;
		}
	}
}
