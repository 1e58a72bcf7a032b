/*
 * An enemy with no behaviour of its own; init and Update only forward to the base enemy, and the
 * gizmo hook draws nothing.
 */
using UnityEngine;

/// <summary>
/// Main class for GE_GhostTrain. 
/// </summary>
public class GE_GhostTrain:GE_BaseEnemy{

	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	public GE_GhostTrain(){}
	
	//----------------------------------------------------------
	
    public override void init()
    {
        base.init();
    }
	
	//----------------------------------------------------------
	
	void OnDrawGizmos(){
	
	
	}
	
	//----------------------------------------------------------
	
	public override void Update(){
		
		base.Update();
		
	}
	
	//----------------------------------------------------------
}
