/*
 * An enemy that can split into other units on death and that charges the HQ instead of circling
 * it. killUnit spawns each transformation prefab at the same path position and passes HQ mode on
 * to it. Update forces HQ mode into feral mode, and doFeralBehaviour then runs at the HQ and
 * explodes within 120 units, damaging the HQ and killing itself. setMovementDisplay ties movement
 * speed to the animator, ramping up during transitions into the move state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Main class for GE_Exploder. 
/// </summary>
public class GE_Exploder:GE_BaseEnemy{

	//----------------------------------------------------------

	public Animator anim;
	
	public float moveAnimSpeed = 1.0f;
	
	//animator state hashes
	private int idleHash = -1;
	private int moveHash = -1;
	private int moveAltHash = -1;
	
	public float postThrowAnimationRecoverDuration = 3.0f;
	
	public float launchDelay = 0.5f;
	
	public bool useAltMove = false;
	
	public string moveAltName = string.Empty;
	
	public float explosionDMG = 100.0f;
	
	private bool _launchedArmed;
	
	private float _launchTimer = 0.0f;
	
	public List<Transform> transformationUnits;
	
	//----------------------------------------------------------
	// SETUP FUNCTIONS
	//----------------------------------------------------------

	public GE_Exploder(){}
	
	public override void init(){

		base.init();
		
		if (anim != null){
		
			idleHash = Animator.StringToHash("base.idle");
			moveHash = Animator.StringToHash("base.move");
			
			// The alternate move state's hash is built from moveAltName, so it also matches the
			// current state when altmove is set.
			moveAltHash = Animator.StringToHash("base."+moveAltName);
			
			if (useAltMove){
				anim.SetBool("altmove", true);
			
			}

			if (idleHash != 0){}
		}
	}
	
	protected override void conformAimToTurn(){

		// Aim follows the body's turning only when there is no target.
		if (_aggressionTarget == null){
			
			base.conformAimToTurn();
		}
	}
	
	public override void killUnit(GE_BaseUnit inKilledBy = null){
	
		
		
		if (_isDead){
			return;
		}
		
		// isDead also covers the dissolve, so the deferred killUnit call at the end of a dissolve
		// does not spawn the transformations a second time.
		if ((!isDead)&&(transformationUnits.Count > 0)){
			
			for (int i = 0; i < transformationUnits.Count; i ++){
				
				if (transformationUnits[i] != null){
					
					GE_BaseEnemy _inf = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(transformationUnits[i], pathID);
					if (_inf != null){
						
						// Spawned units pick up the path at this enemy's current waypoint.
						_inf.waypointIndex = waypointIndex;
						
						_inf.setPosition(transform.position);
						
						// Units split off an HQ attacker go straight into HQ mode.
						if (isThreateningHQ){
							
							_inf.setHQMode();
						}
						
						
					}
				}
				
			}
		}

		
		base.killUnit(inKilledBy);
		
		
	}
	//----------------------------------------------------------
	
	protected override void setMovementDisplay(){
		
		base.setMovementDisplay();
		
		if (anim == null){return;}
		
		
		AnimatorStateInfo _asi = anim.GetCurrentAnimatorStateInfo(0);
		

		
		if (_asi.nameHash != moveHash && _asi.nameHash != moveAltHash){
			
			
			AnimatorTransitionInfo _ati = anim.GetAnimatorTransitionInfo(0);
			
			
			// Outside the move states, speed follows the transition's normalized time, from 33
			// percent of full speed at 0 to 110 percent at 1.
			moveSpeed = (0.33f+(_ati.normalizedTime * 0.77f)) * moveSpeedBase*moveSpeedMultiplyer;
			
		}else{
		
			moveSpeed = moveSpeedBase*moveSpeedMultiplyer;
		}
		
		anim.SetBool("moving", true);
		
		// Animation speed changes at half the rate of movement; a multiplier of 2 gives 1.5 and
		// 0.5 gives 0.75.
		float _moveSpeedAdj = 1.0f + ((moveSpeedMultiplyer-1.0f)*0.5f);
		
		anim.speed = moveAnimSpeed*_moveSpeedAdj;
		
	}

	
	protected override void doFeralBehaviour(){
	
		if (GE_SubSys_UnitManager.instance.getHQ() != null){
		
			_targetPosition = GE_SubSys_UnitManager.instance.getHQ().transform.position;
		
			float _d = (GE_SubSys_UnitManager.instance.getHQ().transform.position - transform.position).sqrMagnitude;
			
			// Detonates within 120 units of the HQ, using a squared distance compare against
			// 14400.
			if (_d < (120.0f*120.0f)){
				
				GE_SubSys_UnitManager.instance.getHQ().dealDamage(explosionDMG, GE_GameConst.dmgType.fire, this);
				
				GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position, 2.0f, OTTTDAssets.instance.mat_horrorExplosion, OTTTDAssets.instance.fx_particleExplosionHorror);
				// Self-inflicted lethal damage with no source unit, so no hero is recorded as the
				// killer.
				this.dealDamage(float.MaxValue, GE_GameConst.dmgType.fire, null);
				
				
				
			}
		
		}
	
	
	}
	
	//----------------------------------------------------------
	
	public override void Update(){

		base.Update();
		
		// Any switch to HQ mode, including the end of the path, turns into feral mode within the
		// same frame, so exploders charge the HQ instead of orbiting it.
		if (_objectiveMode == objectiveMode.destroyHQ){
			goFeral();
		}

		if (_launchedArmed && _aggressionTarget != null){
		
			_launchTimer += MGTime.deltaTime;
		
			if (_launchTimer > launchDelay){
				
				_wpn.manualDischarge(_aggressionTarget);
				_launchedArmed = false;
			}
		
		}
	}
	
	//----------------------------------------------------------
}
