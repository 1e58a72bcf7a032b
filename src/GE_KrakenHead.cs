/*
 * Runs a boss enemy that cycles between hiding, partial and full states. Update's mode-switch
 * timer moves it from hiding to partial to full. Damage collected in dealDamage pushes it from
 * partial to full and from full back to hiding. Each frame Update also eases the main body toward
 * a height set by the state, wobbles the gun belts and spins the cores. It grows the weapon's
 * magazine with elapsed time and keeps up to three tentacles alive at named spawn points. The head
 * and its tentacles share one occupancy dictionary: a point is marked taken when used and freed
 * when the head leaves it or a tentacle reports hidden. init must run before Update, since it
 * builds the lists and the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_KrakenHead : GE_BaseEnemy
{
    public enum ENUM_krakenState
	{
		hiding,
		partial,
		full
    }

	/// <summary>
	/// Starts as hiding, the enum's first value, so the first switchState call relocates the head
	/// and shows it.
	/// </summary>
	private ENUM_krakenState currentState;
	public GameObject main, gunBeltA, gunBeltB, gunBeltC, coreA, coreB, coreC, head;
	/// <summary>
	/// Damage totals since the last switchState call, checked against health-scaled thresholds in
	/// dealDamage; only switchState clears them.
	/// </summary>
	private float _dmgBufferPartialStateToFullState;
	private float _dmgBufferFullStateToHiddenState;
	/// <summary>
	/// Seconds between timed state changes; hiding advances the timer twice per frame, so it lasts
	/// about half as long as partial.
	/// </summary>
	private float _modeSwitchDuration = 20;
	private float _modeSwitchTimer;
	
	private List<GE_KrakenTentacle> _activeTentacles;
	
	/// <summary>
	/// Spawn node name mapped to whether the head or a tentacle currently stands on it; k_F and k_G
	/// are added after 240 seconds.
	/// </summary>
	private Dictionary<string, bool> _occupiedSpawnPoints;
	private string _currentSpawnPoint = string.Empty;
	private float _spawnTentacleTimer;
	private float _spawnTentacleThreshhold = 8;
	
	private float _hidingY = -900;
	
	private bool _finalForm;
	
	public override void init()
	{
		_healthBarScale = 2.0f;
		
		base.init();
		
		_activeTentacles = new List<GE_KrakenTentacle>();
		_occupiedSpawnPoints = new Dictionary<string, bool>();
		
		// Every point starts free; Update and switchState mark points taken and free them again.
		_occupiedSpawnPoints.Add("k_A", false);
		_occupiedSpawnPoints.Add("k_B", false);
		_occupiedSpawnPoints.Add("k_C", false);
		_occupiedSpawnPoints.Add("k_D", false);
		_occupiedSpawnPoints.Add("k_E", false);
		
		_segments = new List<GameObject>();
		
		_segments.Add(gunBeltA);
		_segments.Add(gunBeltB);
		_segments.Add(gunBeltC);
		
		// Six parallel lists with one entry per belt: X and Z phase (random start), frequency
		// (0.025 to 0.125 per deltaP step) and amplitude (0.75*i, so gunBeltA at i=0 never tilts).
		_segSinX = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinX.Add(UnityEngine.Random.value*MathLib.R360);
		}
		_segSinXF = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinXF.Add(0.025f + UnityEngine.Random.value*0.1f);
		}
		_segSinXA = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinXA.Add(0.75f*i);
		}
		_segSinZ = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinZ.Add(UnityEngine.Random.value*MathLib.R360);
		}
		_segSinZF = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinZF.Add(0.025f + UnityEngine.Random.value*0.1f);
		}
		_segSinZA = new List<float>();
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinZA.Add(0.75f*i);
		}	
		
		_healthBarOffset = new Vector3(30, 140, -90);
		
		// Starts the body below ground; Update eases it toward the height of its current state.
		main.transform.position = new Vector3(0, -650, 0);
		
		// Primes the timer one second short of the duration; hiding adds delta time twice per
		// frame, so the first switch to partial comes after about half a second.
		_modeSwitchTimer = _modeSwitchDuration-1;
	}
	
	protected override bool canAttack()
	{
		// Only the fully surfaced head may fire.
		if(currentState != ENUM_krakenState.full)
			return false;
		return base.canAttack();
	}
	protected override void setAttackDisplay(bool rewind)
		{
		base.setAttackDisplay(rewind);
		// On rewind the target is dropped and the nearby list rotated, so the next unit in the
		// list can take over.
		if(rewind)
		{
			_aggressionTarget = null;
				shiftFirstUnitNearByTargetsToLast();
			}
		}

	protected override void sortNearbyTargetsList()
	{
		base.sortNearbyTargetsList();
	}
	
	public override bool isValidAggressionTarget ()
	{
		if(currentState == ENUM_krakenState.hiding)
			return false;
		return base.isValidAggressionTarget();
	}
	/// <summary>
	/// Moves the first nearby unit to the end and targets the new first entry if it validates. With
	/// a single entry the same unit returns to the front.
	/// </summary>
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
		if(getHealth() <= 0)
			return;
		
		// Thresholds are checked before this hit is added, so the change shows on the hit after
		// the buffer passes them. Partial at full health needs 10000 (10000*1*1); at half health
		// 2500 is clamped up to 5000.
		if(currentState == ENUM_krakenState.partial)
		{
			float p = 10000*getHealthP()*getHealthP();
			if(p < 5000)
				p = 5000;
				
			if(_dmgBufferPartialStateToFullState > p)
			{
				currentState = ENUM_krakenState.full;
			}
		}
		
		// Runs after the partial check, so one call can go from partial to full to hiding. At 60%
		// health the limit is 50000*0.6 = 30000; below 40% it stays at 20000. These direct
		// assignments skip switchState, so the buffers stay as they are and no spawn point is
		// chosen.
		if(currentState == ENUM_krakenState.full)
		{
			float p = 50000*getHealthP();
			if(p < 20000)
				p = 20000;
			
			if(_dmgBufferFullStateToHiddenState > p)
			{
				currentState = ENUM_krakenState.hiding;
			}
		}
		
		_dmgBufferPartialStateToFullState += dmg;
		_dmgBufferFullStateToHiddenState += dmg;
		
		// Scaling uses the state after the checks above: hiding takes 10%, partial 50% and full
		// the whole amount.
		if(currentState == ENUM_krakenState.hiding)
			dmg *= 0.1f;
		if(currentState == ENUM_krakenState.partial)
			dmg *= 0.5f;
		
		base.dealDamage(dmg, dType, inSourceUnit);
	}
	
	
	
	public override void killUnit (GE_BaseUnit inKilledBy = null)
	{
		if(_isDead)
			return;
		
		// Before the base kill runs, announces the kraken's defeat, points the camera at the head
		// and sends every live tentacle into its sink-and-die routine.
		if(!isDead)
		{
			GE_GameMap.instance.handleEngineEvent("krakenDown", 0);
			GE_GameMap.instance.targetCameraOnUnit(this, 1.0f);
			for(int i=0;i<_activeTentacles.Count; i++)
			{
				_activeTentacles[i].hideAndKill();
			}
		}
		
		base.killUnit(inKilledBy);
	}
	
	/// <summary>
	/// Clears both damage buffers and acts on the state being left. Leaving hiding frees the old
	/// point first, then needs at least two free points. For example, five points with three
	/// tentacles leave two free, so the head moves to a random one and claims it.
	/// </summary>
	private void switchState(ENUM_krakenState inState)
	{
		if(inState == currentState)
			return;
		
		_dmgBufferPartialStateToFullState = 0;
		_dmgBufferFullStateToHiddenState = 0;
		
		switch(currentState)
		{
		case ENUM_krakenState.hiding:
			if(_occupiedSpawnPoints.ContainsKey(_currentSpawnPoint) == true)
			{
				_occupiedSpawnPoints[_currentSpawnPoint] = false;
				_currentSpawnPoint = string.Empty;
			}
			
			main.SetActive(true);
			List<string> notOccupied = new List<string>();
			foreach (var pair in _occupiedSpawnPoints)
			{
				if(pair.Value == false)
				{
					notOccupied.Add(pair.Key);
				}
			}
			
			if(notOccupied.Count > 1)
			{
				string newSpawnPoint = MGTools.getRandomElementFromList(notOccupied);
				
				setPosition(GE_GameMap.instance.getPositionOfNamedNode(newSpawnPoint));
				_occupiedSpawnPoints[newSpawnPoint] = true;
				_currentSpawnPoint = newSpawnPoint;
				
				//new spawnpoint
			}
			else
			{
				Debug.LogError("spawn slots were not correctly freed");
			}
			
			
			
			
			break;
		case ENUM_krakenState.partial:
				
				
			break;
		case ENUM_krakenState.full:
			
			break;
			

		}
		
		currentState = inState;
	}
	
	private List<GameObject> _segments;
	private List<float> _segSinX;
	private List<float> _segSinXF;
	private List<float> _segSinXA;
	private List<float> _segSinZ;
	private List<float> _segSinZF;
	private List<float> _segSinZA;
	private float rA, rB, rC;
	
	/// <summary>
	/// Seconds of gameplay outside the UI; drives the final-form spawn points and the weapon's
	/// magazine size.
	/// </summary>
	private float _overallTimer;
	
	public override void Update ()
	{
		base.Update();
		
		if(isDead)
			return;
		
		if(_shadow != null)
			_shadow.SetActive(false);
		
		// Wobble gain for the belts: 1.66 normally, 0.66 while partly surfaced. Belt C (i=2)
		// swings up to 0.75*2*1.66 ≈ 2.5 degrees.
		float p = 1.66f;
		if(currentState == ENUM_krakenState.partial)
		{
			p = 0.66f;
		}
		
		for(int i=0; i<_segments.Count; i++)
		{
			_segSinX[i] += _segSinXF[i]*MGTime.deltaP;
			_segSinZ[i] += _segSinZF[i]*MGTime.deltaP;
			
			_segments[i].transform.localRotation = Quaternion.Euler(new Vector3(Mathf.Sin(_segSinX[i])*_segSinXA[i]*p, 0, Mathf.Sin(_segSinZ[i])*_segSinZA[i]*p));
		}
		
		// The three cores spin at 0.5, -0.75 and 1 radian per second and wrap by MathLib.R360
		// before the radians are turned into degrees.
		rA += MGTime.deltaTime*0.5f;
		rB -= MGTime.deltaTime*0.75f;
		rC += MGTime.deltaTime;
		
		if(rA > MathLib.R360)
			rA -= MathLib.R360;
		if(rB < -MathLib.R360)
			rB += MathLib.R360;
		if(rC > MathLib.R360)
			rC -= MathLib.R360;
		
		coreA.transform.localRotation = Quaternion.Euler(new Vector3(0, MathLib.radiansToDegrees(rA), 0));
		coreB.transform.localRotation = Quaternion.Euler(new Vector3(0, MathLib.radiansToDegrees(rB), 0));
		coreC.transform.localRotation = Quaternion.Euler(new Vector3(0, MathLib.radiansToDegrees(rC), 0));
		
		
		// In the UI the animation keeps running, but timers, spawning and state logic are skipped.
		if(isInUI)
		{
			return;	
		}
		
		_overallTimer += MGTime.deltaTime;
		
		if(_overallTimer > 240 && _finalForm == false)
		{
			_finalForm = true;
			_occupiedSpawnPoints.Add("k_F", false);
			_occupiedSpawnPoints.Add("k_G", false);
		}
		
		if(_wpn != null)
		{
			// Magazine size is elapsed seconds over 80, rounded and clamped to 3..10: 400 s gives
			// 5, and 800 s or more gives 10.
			_wpn.magSize = Mathf.RoundToInt(_overallTimer/80.0f);
			if(_wpn.magSize < 3)
				_wpn.magSize = 3;
			if(_wpn.magSize > 10)
				_wpn.magSize = 10;
		}
		
		// y is the state the timer moves to next: hiding goes to partial, partial to full and full
		// to hiding.
		ENUM_krakenState y = ENUM_krakenState.full;
		switch(currentState)
		{
		case ENUM_krakenState.hiding:
			if(_healthBar != null)
				_healthBar.gameObject.SetActive(false);
			
			y = ENUM_krakenState.partial;
			
			_modeSwitchTimer += MGTime.deltaTime;
			
			// Closes 5% of the gap to the target height each frame, so the speed depends on frame
			// rate. Once within 50 units of -900 the body is deactivated.
			main.transform.localPosition += ((new Vector3(0, _hidingY, 0))-main.transform.localPosition)*0.05f;
			if(main.transform.localPosition.y < _hidingY+50.0f)
			{
				main.SetActive(false);
			}
			break;
		case ENUM_krakenState.partial:
			if(_healthBar != null)
				_healthBar.gameObject.SetActive(true);
			
			y = ENUM_krakenState.full;
			
			main.transform.localPosition += ((new Vector3(0, -250, 0))-main.transform.localPosition)*0.05f;
			
			break;
		case ENUM_krakenState.full:
			if(_healthBar != null)
				_healthBar.gameObject.SetActive(true);
			
			y = ENUM_krakenState.hiding;
			
			main.transform.localPosition += ((new Vector3(0, 0, 0))-main.transform.localPosition)*0.05f;
			
			break;

		}
		
		// Full is never left by the timer, only by the damage check in dealDamage.
		if(currentState != ENUM_krakenState.full)
		{
			_modeSwitchTimer += MGTime.deltaTime;
			if(_modeSwitchTimer > _modeSwitchDuration)
			{
				switchState(y);
				_modeSwitchTimer = 0;
			}
		}
		
		
		// spawn tentacles
		
		if(_activeTentacles.Count < 3)
		{
			_spawnTentacleTimer += MGTime.deltaTime;
			if(_spawnTentacleTimer > _spawnTentacleThreshhold)
			{
				
				_spawnTentacleTimer = 0;
				
				List<string> notOccupied = new List<string>();
				foreach (var pair in _occupiedSpawnPoints)
				{
					if(pair.Value == false)
					{
						notOccupied.Add(pair.Key);
					}
				}
				
				string newSpawnPoint = MGTools.getRandomElementFromList(notOccupied);
				
				GE_KrakenTentacle ta = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(OTTTDAssets.instance.getEnemyTransformByLookup("krakenTentacleTesla"), 0) as GE_KrakenTentacle;
				if(ta != null)
				{
					ta.setPosition(GE_GameMap.instance.getPositionOfNamedNode(newSpawnPoint));
					
					ta.parentKrakenHead = this;
					ta.currentSpawnPoint = newSpawnPoint;
					_occupiedSpawnPoints[newSpawnPoint] = true;
					
					_activeTentacles.Add(ta);
				}
			}
		}
		// hide tentacles that needs hiding
		for(int i=_activeTentacles.Count-1; i>=0; i--)
		{
			
			if(_activeTentacles[i].isHidden())
			{
				// kind of a dirty dirty bug fix
				if(_occupiedSpawnPoints.ContainsKey(_activeTentacles[i].currentSpawnPoint) == true)
				{
					_occupiedSpawnPoints[_activeTentacles[i].currentSpawnPoint] = false;
				}
				else
				{
					Debug.LogError("the tentacle spawn point could not be freed: " + _activeTentacles[i].currentSpawnPoint);
				}
				
				_activeTentacles[i].destruct();
				_activeTentacles.Remove(_activeTentacles[i]);
			}
		}
	}
	
	
	
}
