/*
 * An enemy with no behaviour of its own; init and Update only pass through to the base enemy.
 */
using UnityEngine;

/// <summary>
/// Main class for GE_GenericHorrorUnit. 
/// </summary>
public class GE_GenericHorrorUnit:GE_BaseEnemy{


	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	public GE_GenericHorrorUnit(){}
	//----------------------------------------------------------
	
    public override void init()
    {

        base.init();
    }
	
	//----------------------------------------------------------
	
	public override void Update(){
		
		base.Update();
		
	}
	
	//----------------------------------------------------------
}
