/*
 * An enemy that uses the base behaviour unchanged apart from moving its health bar to a fixed
 * offset of 25, 100, -75 after the base init.
 */
using UnityEngine;

/// <summary>
/// Main class for GE_MobilityButcher. 
/// </summary>
public class GE_MobilityButcher:GE_BaseEnemy{
	
	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	public GE_MobilityButcher(){}
	
	//----------------------------------------------------------
	
	public override void init(){
	
		base.init();
		
		// Set after base.init so this offset is the value init leaves in place.
		_healthBarOffset = (new Vector3(25.0f, 100.0f, -75.0f));
	}
	
	//----------------------------------------------------------
	
	public override void Update(){
		
		base.Update();
	}
	
	//----------------------------------------------------------
}
