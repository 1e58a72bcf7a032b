/*
 * Adds a repeating cloak to a thrower-type enemy: every 16 seconds it ends its previous field and
 * spawns a new enemy-cloak field of radius 250 that lasts 5 seconds, and each frame it keeps that
 * field centred on itself.
 */
using UnityEngine;

/// <summary>
/// Main class for GE_Cultist. 
/// </summary>
public class GE_Cultist:GE_Thrower{
	

	//----------------------------------------------------------

	//----------------------------------------------------------

	private GE_DynamicForce_ConstantField _cloakingField;
	float _invisibilityTimer = 0.0f;
	
	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	public GE_Cultist(){}
	//----------------------------------------------------------
	
	public override void init()
	{
		
		base.init();
	}
	
	//----------------------------------------------------------
	
	public override void Update(){
	
		base.Update();
		
		_invisibilityTimer += MGTime.deltaTime;
		if (_invisibilityTimer > 16.0f){
			_invisibilityTimer = 0.0f;
			
			if (_cloakingField != null){
				
				// A lifespan of 0 ends the old field before the replacement is spawned, so only
				// one field follows the cultist.
				_cloakingField.lifeSpan = 0.0f;
			}
			
			_cloakingField = GE_GameMap.instance.spawnConstantFieldAtLocation(transform.position, this, GE_DynamicForce_ConstantField.ENUM_FieldType.enemyCloak);
			_cloakingField.lifeSpan = 5.0f;
			_cloakingField.radius = 250.0f;
		}
		
		if (_cloakingField != null){
			
			
			// The field follows the cultist every frame; the reference is kept after the field's
			// lifespan runs out and is replaced 16 seconds after the last spawn.
			_cloakingField.transform.position = transform.position;
			
		}
		
	}
	
	//----------------------------------------------------------
	

}
