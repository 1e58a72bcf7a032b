/*
 * A flying enemy that fires grenades from its eyes. Every 6 seconds with a target it enters a
 * launch phase: movement and turning stop, the eyes slide toward their local origin, the body
 * turns toward the target, and after 1.5 seconds two grenades fire from the eye positions. It then
 * resets the eyes and timers, and movement and turning speed creep back once 0.66 seconds have
 * passed since the last launch frame.
 */
using UnityEngine;

/// <summary>
/// Main class for GE_FlyingSkull. 
/// </summary>
public class GE_FlyingSkull:GE_BaseEnemy{
	/**
	 * Variables
	 */
	
	public GameObject eye_l;
	public GameObject eye_r;
	
	float _eyeLaunchInterval = 6.0f;
	float _eyeLaunchTimer = 0.0f;
	
	public Transform projectilePrefab;
	
	public GameObject offset;
	
	// eye launch defines
	bool _launching = false;
	float _eyeLaunchSubInterval = 1.5f;
	float _eyeLaunchSubTimer = 0.0f;
	float _returnToPathTimer = 0.0f;

	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	public GE_FlyingSkull(){}
	
	
	//----------------------------------------------------------
	
	public override void init(){
	
		base.init();

	}
	
	//----------------------------------------------------------
	
	
	public override void Update(){
		
		base.Update();
		
		_eyeLaunchTimer += MGTime.deltaTime;
		
		// The interval timer is reset only after a shot, so if the target is lost mid-launch, the
		// next launch starts as soon as a target reappears.
		if ((_eyeLaunchTimer > _eyeLaunchInterval) && (_aggressionTarget != null)){
			
			_launching = true;
		
		}
		
		_returnToPathTimer += MGTime.deltaTime;
		
		if (_returnToPathTimer > 0.66f){
		
			// Per-frame, not time-scaled, increments bring moveSpeed back up to its normal value
			// and turnSpeed back up to 0.06 after a launch.
			if (moveSpeed < moveSpeedBase*moveSpeedMultiplyer){
				
				moveSpeed += 0.001f;
			}
			if (turnSpeed < 0.06f){
				
				turnSpeed += 0.005f;
			}
			
		}
		
		if (_launching){
			
			// Moves each eye 10 percent of the way toward its local origin every frame.
			eye_l.transform.localPosition += (Vector3.zero - eye_l.transform.localPosition)*0.1f;
			eye_r.transform.localPosition += (Vector3.zero - eye_r.transform.localPosition)*0.1f;
			
			if (_aggressionTarget != null){
				
				moveSpeed = 0.0f;
				turnSpeed = 0.0f;
				
				_returnToPathTimer = 0.0f;
				
				
				Quaternion _lookRot = Quaternion.LookRotation(_aggressionTarget.transform.position - transform.position);
				
				
				
				// The body and the offset child both ease toward facing the target.
				_currentTurnRotation = Quaternion.Slerp(_currentTurnRotation, _lookRot, 0.1f*MGTime.deltaP);
				offset.transform.rotation = Quaternion.Slerp(_currentTurnRotation, _lookRot, 0.1f*MGTime.deltaP);
		
				// Only the yaw is kept for the body turn, so the body stays level while the offset
				// child can tilt toward the target.
				_currentTurnRotation = Quaternion.Euler(new Vector3(0.0f, _currentTurnRotation.eulerAngles.y, 0.0f));
				
				
				_eyeLaunchSubTimer += MGTime.deltaTime;
				if (_eyeLaunchSubTimer > _eyeLaunchSubInterval){
				
					for (int __i = 0; __i < 2; __i++){

						GE_Grenade _go = _parentSystem.createObjectFromPrefab(projectilePrefab) as GE_Grenade;
						if (_go != null){
						
							if (__i == 0){
								
								_go.launchDirect(eye_l.transform.position, 25.0f, _aggressionTarget, 1.0f, 1.0f, this);
							}else{
								_go.launchDirect(eye_r.transform.position, 25.0f, _aggressionTarget, 1.0f, 1.0f, this);
							}

						}
						
					}
					
					// Eyes are put back at local z -12 after firing, ready for the next slide-in.
					eye_l.transform.localPosition = new Vector3(0.0f, 0.0f, -12.0f);
					eye_r.transform.localPosition = new Vector3(0.0f, 0.0f, -12.0f);
					_launching = false;
					
					
					_eyeLaunchTimer = 0.0f;
				}
			}else{
				
				_launching = false;
			}
		}else{
		
			_eyeLaunchSubTimer = 0.0f;
		}
		
		
	}
	
	//----------------------------------------------------------
	
}
