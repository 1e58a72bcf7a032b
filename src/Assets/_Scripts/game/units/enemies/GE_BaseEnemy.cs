/*
 * Drives an enemy through three modes: following its waypoint path, circling and attacking the HQ
 * once the path runs out, and wandering at random when there is no path or no HQ. Update picks the
 * mode's movement each frame, and dealDamage can briefly pull an HQ attacker onto a hero that hurt
 * it. killUnit spawns gore and, when the dissolve effect is on, defers the real death. In that
 * case StartDying swaps every child material to a dissolve shader, Update advances the dissolve,
 * and once it completes Update calls killUnit again to pay the reward and hand off to the base
 * unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base class for GE_Enemies. 
/// </summary>
public class GE_BaseEnemy:GE_BaseUnit{

	/// <summary>
	/// runPath is 0, so an enemy whose _objectiveMode was never assigned starts out following its
	/// path.
	/// </summary>
	protected enum objectiveMode{
	
		runPath = 0,
		destroyHQ,
		goFeral
	
	}
	
	public static bool DisolveDeadEnemies=false;
	
	public bool useDissolveEffectOnDeath=false;
	/// <summary>
	/// Resolved by init from the performance setting, the dissolve flag and _dyingEffectSpeed; when
	/// false, killUnit dies at once with no dissolve.
	/// </summary>
	bool _playDyingEffect = true;
	protected bool _isDying = false;
	/// <summary>
	/// Killer saved from the first killUnit call so the deferred call from Update can pass it on.
	/// </summary>
	private GE_BaseUnit _killedBy;
	public float _dyingEffectSpeed = 3.0f;
	private Renderer[] _dyingrenderers;
	/// <summary>
	/// Dissolve progress, raised by Update from 0 until it passes 1, which finishes the death.
	/// </summary>
	protected float _sliceAmount;
	
	/// <summary> Mode of this Enemy's aggression </summary>
	protected objectiveMode _objectiveMode;
	
	/// <summary> Warning marker shown while this enemy threatens HQ </summary>
	[HideInInspector]
	public MGBaseObject hqWarning;
	
	[HideInInspector]
	public int pathID;
	
	/// <summary> A list of GE_PathWayPoint that this Enemy will follow through the level </summary>
	[HideInInspector]
	public List<GE_PathWayPoint> waypoints;
	
	/// <summary> Index for the waypoint currently being advanced to </summary>
	[HideInInspector]
	public int waypointIndex = 0;
	
	/// <summary> How much money is awarded as per killing this enemy </summary>
	public int killMoney = 0;
	
	/// <summary> A metric to decribe how aggressive towers are considered for attack, set at spawn </summary>
	[HideInInspector]
	public float towerAggression;
	
	/// <summary> A metric to decribe how aggressive heroes are considered for attack, set at spawn </summary>
	[HideInInspector]
	public float heroAggression;
	
	
	
	/// <summary> A metric to describe how likely an enemy is to get distract'ed by heroes in the range of attack </summary>
	[HideInInspector]
	public float temper;
	
	/// <summary> A timer for tracking distractions </summary>
	float _distractionTimer;
	
	/// <summary> A base modifier for XP </summary>
	public float baseXPModifier = 1.0f;
	

	/// <summary> Movement interrupt duration and settings for the orbit around HQ if mode==destroyHQ </summary>
	protected float _interuptVal = 1.0f;
	/// <summary>
	/// Upper bound on the radius of the orbit around the HQ; the orbit uses attackRadius minus 10,
	/// capped at this value.
	/// </summary>
	protected float _maxHQCircleDist = 230.0f;
	/// <summary>
	/// Countdown that runs only while the enemy sits at its orbit point; when it expires the orbit
	/// angle moves on.
	/// </summary>
	float _hqMoveTimer = 0.0f;
	
	/// <summary> Track the damage type that killed this enemy </summary>
	[HideInInspector]
	public int killingBlowPayload;
	
	/// <summary> Track the damage type that killed this enemy </summary>
	[HideInInspector]
	public int killingBlowType;
	

	/// <summary>
	/// Ensures money, XP and death sounds are given at most once, even though killUnit can run
	/// twice for a dissolving enemy.
	/// </summary>
	bool _hasGivenKillMoney = false;

	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	public GE_BaseEnemy(){}

	
	//----------------------------------------------------------
	
	protected float _wpDistThresh = 50.0f;
	
	//----------------------------------------------------------
	
	public void updateGibListFromPrefab(){
	
	}
	
	//----------------------------------------------------------
	
	int _attackSwitchTimer = 0;
	
	/// <summary>
	/// Angle in radians from the HQ to this enemy's current orbit point, stepped along in
	/// _hqLeftRight's direction.
	/// </summary>
	float _currentRadianFromHQ;
	/// <summary>
	/// Orbit direction around the HQ, either 1 or -1, chosen by MathLib.maybe in setHQMode.
	/// </summary>
	float _hqLeftRight;
	/// <summary>
	/// Delay before waypoint steering resumes; set by movementProgressionInterupt and reduced each
	/// frame by MGTime.deltaTime times moveSpeedMultiplyer.
	/// </summary>
	protected float _advancementInterupt = 0.0f;
	
	/// <summary>
	/// Random offset added to every waypoint so enemies on the same path spread out; scaled by 60
	/// on X and 75 on Z and re-rolled at each new waypoint.
	/// </summary>
	protected Vector3 _wpOffset = new Vector3();
	
	protected float _wpDistX;
	protected float _wpDistZ;
	
	bool _markedForSnipe = false;
	
	/// <summary> Number of outward-firing smokey cloud emitters </summary>
	public int numSmokeyPuffEmitters = 0;
	
	/// <summary> Type of gibs spawned on death </summary>
	public ENUM_gibType gibType;
	
	public string unitInfo = string.Empty;
	
	/// <summary>
	/// Total gib budget; killUnit subtracts each entrail and puff count, and any remainder spawns
	/// as plain shrapnel.
	/// </summary>
	public int shrapNum = 10;
	
	public float splatterScale = 1.0f;
	
	public int numSmokeEntrails = 1;
	
	public int numLineEntrails = 3;
	
	/// <summary>
	/// Base force for death gibs, added to the killer's explosive bonus before each emitter's
	/// factor is applied.
	/// </summary>
	public float baseExplosiveMultiplier = 0.25f;
	
	//----------------------------------------------------------

    //Disables the dissolve effect on lower performance settings
    public override void init()
    {
        // Medium allows a dissolve speed up to 2, low up to 1; the check after these also forces
        // the effect off above 1.5 or when useDissolveEffectOnDeath is false.
        if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.medium)
        {
            if (_dyingEffectSpeed > 2.0f)
            {
                _playDyingEffect = false;
            }
        }
        else if (GE_Main.currentPerformanceSetting == GE_Main.performanceSetting.low)
        {
            if (_dyingEffectSpeed > 1.0f)
            {
                _playDyingEffect = false;
            }
        }

        // With the default _dyingEffectSpeed of 3.0 this condition always holds, so the dissolve
        // only plays if the inspector lowers the speed to 1.5 or less.
        if (_dyingEffectSpeed > 1.5f || !useDissolveEffectOnDeath)
        {
            _playDyingEffect = false;
        }
		
		// Clamps the death splatter to a minimum scale of 1.25.
		if (splatterScale < 1.25f){
			
			splatterScale = 1.25f;
		}
        
        base.init();
    }

	private float _pathProgress;
	/// <summary>
	/// Returns the path progress.
	/// </summary>
	/// <value>
	/// The path progress.
	/// </value>
	public float pathProgress{
	
		get{ return _pathProgress; }
	}
	
	//----------------------------------------------------------
	
	/// <summary> Returns if this enemy is in destroyHQ mode </summary>
	public bool isThreateningHQ{
	
		// Stays true while a dealDamage distraction has pointed the target at a hero, because it
		// only checks the mode.
		get{ return (_objectiveMode == objectiveMode.destroyHQ); }
	}

	//----------------------------------------------------------
					  
	/// <summary> Returns if this enemy is targeting a hero </summary>		
	public bool isThreateningHero{
	
		// True whenever the current target is a hero, including during a distraction in HQ mode.
		get{ return ((_aggressionTarget as GE_BaseHero) != null); }
	}
	
	//----------------------------------------------------------

	/// <summary> Returns the waypoint inNumNodesAdvance ahead of this enemies current waypoint </summary>	
	public GE_PathWayPoint getFutureWaypoint(int inNumNodesAdvance){
	
		// Returns null when the requested node is past the end; with 10 waypoints and
		// waypointIndex 8, an advance of 1 gives waypoints[9] and an advance of 2 gives null.
		if ((waypointIndex+inNumNodesAdvance) <= (waypoints.Count-1)){
		
			return waypoints[waypointIndex+inNumNodesAdvance];
		}
		
		return null;
	}
	
	//----------------------------------------------------------
	
	/// <summary>
    /// Jumps this enemy to the prescribed inWP waypoint
    /// </summary>
    public void jumptoWP(int wpIndex){

		// Indices past the last waypoint are ignored, and the enemy stays where it is.
		if (wpIndex <= (waypoints.Count-1)){
			
			
			waypointIndex = wpIndex;
			
	
			
			// The offset is re-rolled so the jumped enemy does not land exactly on the node.
			_wpOffset = new Vector3(
									MathLib.rsplit*60.0f,
									0.0f,
									MathLib.rsplit*75.0f);
			
			GE_PathWayPoint _wp = waypoints[waypointIndex];
			
			// The target is set to the bare node and the position to the node plus offset, so the
			// enemy may first drift back toward the node centre.
			targetPosition = _wp.nodePosition;
			transform.position = _wp.nodePosition + _wpOffset;
			
			// Ground position is the flattened XZ position at y = 0, kept in step with the new
			// transform position.
			groundPosition = new Vector3(transform.position.x, 0.0f, transform.position.z);
		}
	}
	
	
	//----------------------------------------------------------

	/// <summary>
    /// Referances HQ in order to begin an aggressive attack on HQ.
    /// </summary>
	public virtual void setHQMode(){

		
		// The mode is set before the HQ lookup, so the warning marker appears even if the enemy
		// then goes feral.
		_objectiveMode = objectiveMode.destroyHQ;
		
		// The marker is created only once per enemy; destruct, killUnit and Update remove it.
		if (hqWarning == null){
		
			hqWarning = UI_Screen_Gameplay.instance.createSpriteNamed("gHQWarning");
			UI_Screen_Gameplay.instance.updateHUDItemLocationOnMapItem(hitLoc.transform.position, hqWarning, new Vector3(0.0f, 30.0f, 0.0f), true, true, false);
			hqWarning.transform.localScale = Vector3.one*0.33f;
		
		}
		
		GE_HeroCorpHQ _hq = GE_SubSys_UnitManager.instance.getHQ();
		
		if (_hq){
			
			_aggressionTarget = _hq;
			
			if (MathLib.maybe) { _hqLeftRight = 1.0f; } else {_hqLeftRight = -1.0f; } 
			
			// The orbit starts at the enemy's current bearing from the HQ, pushed one MathLib.R11
			// step further in the chosen direction.
			_currentRadianFromHQ = MathLib.getXZVec3DiffRadians(_hq.transform.position, transform.position);
			
			_currentRadianFromHQ += (MathLib.R11 * _hqLeftRight);
			
		}else{
			
			// Without an HQ there is nothing to circle, so the enemy wanders instead.
			goFeral();

		}
		
	}
	
	//----------------------------------------------------------
	
	/// <summary>
    /// Sets objective mode to feral
    /// </summary>
	public void goFeral(){
	
		_objectiveMode = objectiveMode.goFeral;
	
	}
	
	//----------------------------------------------------------
	
	/// <summary>
    /// Destructor
    /// </summary>
	public override void destruct(){
		
		// The HUD marker is owned by this enemy and must be destroyed with it.
		if (hqWarning != null){
			hqWarning.destruct();
			hqWarning = null;
		}

		base.destruct();
	
	}

	//----------------------------------------------------------

	/// <summary>
    /// Kills the unit
    /// </summary>
	public override void killUnit(GE_BaseUnit inKilledBy = null){
		
		
		// Already dead: skip, so gore and rewards cannot be produced twice.
		if (_isDead){
			return;
		}
		
		if (hqWarning != null){
			hqWarning.destruct();
			hqWarning = null;
		}
		
		if (_healthBar != null){
			_healthBar.destruct();
			_healthBar = null;
		}
		
		Vector3 _diffBiasToKiller = Vector3.zero;
		float _gibExploMulti = 0.0f;
		
		if (inKilledBy != null){
					
			_diffBiasToKiller = inKilledBy.getGibForceBias(this);
			_gibExploMulti = inKilledBy.getGibExplosiveBonus();
			
		}
		
		
		// Gore is spawned only on the first call; the deferred call from a finished dissolve has
		// _isDying set and skips straight to the reward.
		if (!_isDying){
		
		// Each emitter kind uses its own force factor; with the defaults and no killer bonus,
		// lines get 4*0.25=1.0, smoke 5*0.25=1.25 and puffs 0.75.
		if (numLineEntrails > 0){
			
			GE_SubSys_FXManager.instance.createShrapExplosionAt(hitLoc.transform.position,
												numLineEntrails, 
												4.0f*(baseExplosiveMultiplier+_gibExploMulti),
												gibType, 
												_diffBiasToKiller,
												false,
												true, false, false);
										
			// With defaults shrapNum 10, 3 line entrails, 1 smoke entrail and no puffs, 6 plain
			// shrapnel pieces remain for the block below.
			shrapNum -= numLineEntrails;
			
		}
		
		if (numSmokeEntrails > 0){
			
			GE_SubSys_FXManager.instance.createShrapExplosionAt(hitLoc.transform.position,
												numSmokeEntrails, 
												5.0f*(baseExplosiveMultiplier+_gibExploMulti),
												gibType, 
												_diffBiasToKiller,
												true,
												false,
												false, false);
										
			shrapNum -= numSmokeEntrails;
			
			GE_GameMap.instance.shakeCamera(10.0f);
			
		}
		
		if (numSmokeyPuffEmitters > 0){
		
		
			GE_SubSys_FXManager.instance.createShrapExplosionAt(	hitLoc.transform.position, 
																numSmokeyPuffEmitters,
																3.0f*(baseExplosiveMultiplier+_gibExploMulti),
																gibType,
																_diffBiasToKiller,
																false,
																false,
																true, false);

			shrapNum -= numSmokeyPuffEmitters;
		}
		
		if (shrapNum > 0){
		
			GE_SubSys_FXManager.instance.createShrapExplosionAt(	hitLoc.transform.position, 
																shrapNum,
																3.0f*(baseExplosiveMultiplier+_gibExploMulti),
																gibType,
																_diffBiasToKiller,
																false,
																false,
																false, false);
		}
		
		// Self-sourced gibs are split into small and large lists; the last argument to
		// createSelfSourcedGibsFrom selects the large set.
		if ((selfSourcedGibs_small.Count > 0) && GE_SubSys_FXManager.useSelfSourcedGibs){
		
			GE_SubSys_FXManager.instance.createSelfSourcedGibsFrom(this,
															 4.0f*(baseExplosiveMultiplier+_gibExploMulti), 
															gibType,
															_diffBiasToKiller,
															false,
															false,
															false, false);
		}
		
		if ((selfSourcedGibs_large.Count > 0) && GE_SubSys_FXManager.useSelfSourcedGibs){
		
			GE_SubSys_FXManager.instance.createSelfSourcedGibsFrom(this,
															 4.0f*(baseExplosiveMultiplier+_gibExploMulti), 
															gibType,
															_diffBiasToKiller,
															false,
															false,
															false, true);
		}
		
		// A killer's weapon with explosiveGibs above 0 adds that many explosive gibs, scaled by
		// the killer's DPS.
		if ((inKilledBy != null) && (inKilledBy.getWPN() != null) &&
			(inKilledBy.getWPN().explosiveGibs > 0.0f)){

			GE_GameMap.instance.genExplosiveGibs(hitLoc.transform.position,
												(int)(inKilledBy.getWPN().explosiveGibs),
												inKilledBy.unitDPS*1.0f);
		}
		
		GE_SubSys_FXManager.instance.createSplatterAtLocation(hitLoc.transform.position, splatterScale);
		
		}
		

		// First death with the dissolve enabled: remember the killer, start dissolving and return;
		// Update calls killUnit again when _sliceAmount passes 1.
		if (_playDyingEffect && !_isDying && _sliceAmount < 1.0f)
		{
			_killedBy = inKilledBy;
			StartDying();
			return;
		}

		if (!_hasGivenKillMoney){
			
			// Uses the last unit that dealt damage, not inKilledBy, to choose who plays the
			// after-kill sound.
			if (_lastSourceUnit != null){
				
				GE_BaseHero _h = _lastSourceUnit as GE_BaseHero;
				
				if (_h != null){
					
					_h.triggerAfterKillingSound();
				}
			}
				
			if (MathLib.maybe){
				
				MGSoundManager.instance.playSoundByName("splat",false);
			}else{
				
				MGSoundManager.instance.playSoundByName("splat2",false);
			}
			
			GE_GameMap.instance.giveKillMoney(killMoney);
			
			
			// XP is half the kill money times baseXPModifier; killMoney 30 with modifier 1 gives
			// 15, and killMoney 5 gives 2.5, which Mathf.Round rounds to 2.
			float _xpToGive = ((float)killMoney)*baseXPModifier*0.5f;
			
			GE_GameMap.instance.giveXP((int)Mathf.Round(_xpToGive));
			
			if (explodeOnDeath){

				GE_SubSys_FXManager.instance.createExplosionAtLocation(hitLoc.transform.position, 1.0f, OTTTDAssets.instance.mat_impact, OTTTDAssets.instance.fx_particleExplosionImpact);
			}
			
			_hasGivenKillMoney = true;
		}

        AchievementManager.AchievementKillEnemy();
		
		// inKilledBy is not passed to the base call.
		base.killUnit();
		
		
		
		
	}
	
	//----------------------------------------------------------
	

	
	//----------------------------------------------------------
	
	public override void dealDamage(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit){
		
		// Recorded before the base handles damage, so killUnit can credit the hero who landed the
		// final hit.
		_lastSourceUnit = inSourceUnit;
		
		base.dealDamage(dmg, dType, inSourceUnit);
		
		if (!isDead){
		
			// Distraction only applies to HQ attackers hurt by a hero; with temper 30 it starts
			// once health falls below 70 percent.
			if (((getHealthP()*100.0f) < ((100.0f) - temper)) && 
				(_objectiveMode == objectiveMode.destroyHQ) && 
				(inSourceUnit != null) &&
				((inSourceUnit as GE_BaseHero) != null)){
			
				if (_wpn != null){

					// The hero must also pass validateAggressionTarget, the enemy must not be able
					// to fire at any angle, and the hero must be inside attackRadius (compared
					// squared on the ground plane).
					if ((validateAggressionTarget(inSourceUnit)) && (!canFireAtAnyAngle)){

					
						if ((inSourceUnit.groundPosition - groundPosition).sqrMagnitude < (attackRadius*attackRadius)){
					
							_aggressionTarget = inSourceUnit;
							// For 5 seconds Update keeps the hero as the target and holds the
							// enemy in place instead of circling the HQ.
							_distractionTimer = 5.0f;
					
						}
					}
				}
			}
			
			// A negative temper adds a second trigger: health percent at or below the absolute
			// temper, for example temper -40 at 40 percent health.
			if ((temper < 0) &&
						((Math.Abs(temper)) >= (getHealthP()*100.0f)) && 
						(_objectiveMode == objectiveMode.destroyHQ) && 
						((inSourceUnit as GE_BaseHero) != null)){

				if (_wpn != null){

					if ((validateAggressionTarget(inSourceUnit)) && (!canFireAtAnyAngle)){

					
						if ((inSourceUnit.groundPosition - groundPosition).sqrMagnitude < (attackRadius*attackRadius)){
					
							_aggressionTarget = inSourceUnit;
							_distractionTimer = 5.0f;
					
						}
					}
				}
					
			}
		}
	}
	
	//----------------------------------------------------------
	
	public virtual void movementProgressionInterupt(){
	
		// Only units that can neither move while shooting nor move other than forwards stop; other
		// units keep walking while they fight.
		if (!canMoveAndShoot && canOnlyMoveForwards){
	
			// Update skips waypoint steering until this delay has counted down below zero.
			_advancementInterupt = _interuptVal;
			
			// Pins the move target to the current spot so the unit halts at once.
			_targetPosition = transform.position;
			
			_isAtTargetPosition = true;
		}
	}
	
	//----------------------------------------------------------

	protected override void updateNearTargets(){
		
		// The target is cleared before every near-target refresh, so the base search starts from
		// scratch.
		_aggressionTarget = null;
		
		base.updateNearTargets();
	}
	
	//----------------------------------------------------------
	
	protected override void updateTotalTargets(){
	
		// Enemies consider only heroes and towers as candidates; the HQ is assigned directly in HQ
		// mode.
		_totalTargetUnitsArray.Clear();
		_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
		_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getTowers());
		
	}
	
	//----------------------------------------------------------
	
	protected override void findAggressionTarget(){
		
		// In HQ mode the normal search is skipped, so the target stays on the HQ unless dealDamage
		// distracts the enemy.
		if (_objectiveMode == objectiveMode.destroyHQ){
			return;
		}
		
		base.findAggressionTarget();
	}
	
	//----------------------------------------------------------
	
	/// <summary>
	/// Toe entertainment... random behaviours when feral.
	/// </summary>
	protected virtual void doFeralBehaviour(){
	
		// About 0.5 percent of frames choose a new wander point, spread by MathLib.rsplit times
		// 2000 on X and 1500 on Z.
		if (UnityEngine.Random.value > 0.995f){
			
			_targetPosition = new Vector3(MathLib.rsplit*2000.0f, 0.0f, MathLib.rsplit*1500.0f);
		}
	}
	
	//----------------------------------------------------------
	
	GE_BaseUnit _lastSourceUnit;
	
	//----------------------------------------------------------
	
	public override void Update(){
		

		
		// While dissolving, this branch replaces the whole update, so a dying enemy neither moves
		// nor fights.
		if ((_playDyingEffect) && (_isDying) && (_sliceAmount < 1.0f))
        {
            _sliceAmount += Time.deltaTime * _dyingEffectSpeed;
            
			
			for (int __i = 0; __i < _dyingrenderers.Length; __i++){
				
				foreach (Material _m in _dyingrenderers[__i].materials){
                
					// The dissolve power falls linearly from 1 to 1 - sin(0.9), about 0.22, as
					// _sliceAmount goes from 0 to 1; at speed 1.0 this takes roughly one second.
					_m.SetFloat("_DissolvePower", 1f - Mathf.Sin(0.9f) * _sliceAmount);
				}
			}
			
			if (_sliceAmount > 1){
				// Second killUnit call, which skips the gore and pays the reward.
				killUnit(_killedBy);
			}
			return;
        }
		
		if (_hasDestructed){
			
			Debug.LogError("BaseEnemy has destructed but is Updating anyway: "+unitName+" this: "+this);
		}
		
		base.Update();
		
		if (_isDead){
			return;
		}
		
		if (isInUI){
		
			return;
		}
		
		// Scaled by moveSpeedMultiplyer, so faster enemies recover from an interrupt sooner.
		_advancementInterupt -= MGTime.deltaTime*moveSpeedMultiplyer;
		
		if (_objectiveMode == objectiveMode.runPath){
			
			
			// Progress is the share of waypoints passed; waypoint 3 of 10 gives 0.3, and the value
			// stays below 1 while running the path.
			if (waypointIndex <= 0){
				
				_pathProgress = 0.0f;
				
			}else{
			
				_pathProgress = (float)waypointIndex/(float)waypoints.Count;
			}	
			
			// The sorting metric follows path progress here and is set to 100 in HQ mode, so HQ
			// attackers rank above any enemy still on its path.
			genericSortingMetric = _pathProgress;
			
		
			if (_aggressionTarget != null){
			
				// heroAggression and towerAggression are budgets in seconds; each frame spent on
				// that kind of target drains its budget and stalls advancement until the budget is
				// used up.
				if (((_aggressionTarget as GE_BaseHero) != null) && (heroAggression > 0.0f)){
			
					heroAggression -= MGTime.deltaTime;
				
					movementProgressionInterupt();
				}
			
				if (((_aggressionTarget as GE_BaseTower) != null) &&	(towerAggression > 0.0f)){
			
					towerAggression -= MGTime.deltaTime;
			
					movementProgressionInterupt();
					
				}
			}
		
		
			if (waypoints != null){
			
				// Indexing assumes a non-empty list; null waypoints are handled in the else
				// branch.
				GE_PathWayPoint _wp = waypoints[waypointIndex];
			
				Vector3 _wpDiff = (_wp.nodePosition + _wpOffset) - transform.position;
			
				_wpDistX = Mathf.Abs(_wpDiff.x);
				_wpDistZ = Mathf.Abs(_wpDiff.z);

				// Arrival is a square test, within 50 units on both X and Z after the offset is
				// applied, not a radius.
				if ((_wpDistX < _wpDistThresh) && (_wpDistZ < _wpDistThresh)){
				
					if (waypointIndex < (waypoints.Count-1)){
		
						waypointIndex++;
						_wpOffset.x = MathLib.rsplit*60.0f;
						_wpOffset.z = MathLib.rsplit*75.0f;
					}else{
					
						// Reaching the last waypoint switches the enemy to circling and attacking
						// the HQ.
						setHQMode();
					}
		
				}else{
				
					if (_advancementInterupt < 0){
					
						GE_PathWayPoint _p = waypoints[waypointIndex];
				
						// Eases the move target 10 percent per frame toward the offset waypoint
						// rather than snapping to it.
						_targetPosition = Vector3.Lerp(_targetPosition, _p.nodePosition+_wpOffset, 0.1f);
					
					}
				}
			
			}else{
			
				goFeral();

			}
		}
		
		if (_objectiveMode == objectiveMode.goFeral){
				
			doFeralBehaviour();
		}
		
		
		
		
		if (this.hqWarning != null){
		
			// Follows the enemy each frame with a 25 unit height offset; setHQMode places the
			// marker at 30.
			UI_Screen_Gameplay.instance.updateHUDItemLocationOnMapItem(hitLoc.transform.position, hqWarning, new Vector3(0.0f, 25.0f, 0.0f), true, true, false);
			
			// The marker is removed once the HQ no longer exists.
			if (GE_SubSys_UnitManager.instance.getHQ() == null){
			
				hqWarning.destruct();
				hqWarning = null;

			}
		}
		
		if (_objectiveMode == objectiveMode.destroyHQ){
			
			genericSortingMetric = 100.0f;
		
			
			
			// The HQ is reacquired when the target is lost or the distraction timer has run out.
			if ((_aggressionTarget == null) || (_distractionTimer < 0)){
				
				_aggressionTarget = GE_SubSys_UnitManager.instance.getHQ();
			}
			
			
			if (_aggressionTarget != null){
				
				if (_distractionTimer < 0.0f){
				
					// Orbit radius is attackRadius minus 10, capped at _maxHQCircleDist;
					// attackRadius 300 gives 230, and 150 gives 140.
					float _rMax = attackRadius-10.0f;
					
					if (_rMax > _maxHQCircleDist){
						
						_rMax = _maxHQCircleDist;
					}
					
					Vector2 _mpoff = MathLib.radiansToVector(_currentRadianFromHQ, _rMax);
					
					_targetPosition = Vector3.Lerp(_targetPosition, _aggressionTarget.transform.position + new Vector3(_mpoff.x, 0.0f, _mpoff.y), 0.1f);
				
					// The orbit angle advances only after the enemy has spent 3 to 6 seconds at
					// its current orbit point.
					if (_isAtTargetPosition){
					
						_hqMoveTimer -= MGTime.deltaTime;
				
					}
				
					if (_hqMoveTimer < 0.0f){
					
						_hqMoveTimer = 3.0f+UnityEngine.Random.value*3.0f;
						_currentRadianFromHQ += (UnityEngine.Random.value*MathLib.R11*_hqLeftRight);
				
					}
					
				}else{
					
					if (validateAggressionTarget(_aggressionTarget)){
					
						// While distracted by a valid hero the enemy stands still to attack it.
						_targetPosition = transform.position;
						
					}else{
					
						// An invalid hero ends the distraction; this frame's decrement makes the
						// timer negative, so the HQ is retaken on the next frame.
						_distractionTimer = 0.0f;
					}
					
				}
				
			}else{
			
				goFeral();
	
			}//_aggressionTarget != null
		}
		
		// Runs every frame in every mode, so the timer stays negative outside a distraction.
		_distractionTimer -= MGTime.deltaTime;
		
	}

	//----------------------------------------------------------

	public override bool isDead{

		// Reports dead during the dissolve as well, so other code stops treating a dissolving
		// enemy as alive.
		get { return (_isDead || _isDying); }
    }

    private void StartDying()
    {
        if (!_playDyingEffect)
            return;

        _isDying = true;
        // Renderer.materials returns per-renderer material instances, so the shader swaps below
        // affect only this enemy.
        _dyingrenderers = GetComponentsInChildren<Renderer>();
        
		for (int __i = 0; __i < _dyingrenderers.Length; __i++){
			
			foreach (Material _m in _dyingrenderers[__i].materials)
            {
				
                // Materials in a render queue above 2750 get the transparent dissolve shader; all
                // others get the diffuse one.
                if (_m.renderQueue > 2750) {
    				_m.shader = OTTTDAssets.instance.deadUnitDisolveShaderTransparent;
                } else {
                    _m.shader = OTTTDAssets.instance.deadUnitDisolveShaderDiffuse;
                }

                _m.SetFloat("_DissolveEmissionThickness", -0.05f);
                _m.SetTexture("_DissolveTex", OTTTDAssets.instance.deadUnitDisolveTexture);
                // A random texture offset of 1 to 10 on each axis keeps dissolve patterns from
                // matching between enemies.
                _m.SetTextureOffset("_DissolveTex", new Vector2(UnityEngine.Random.Range(1f, 10f), UnityEngine.Random.Range(1f, 10f)));
            }
        }
    }
}
