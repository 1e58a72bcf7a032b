/*
 * An exploder that drains nearby heroes: each live frame, every hero in its near-target list
 * within sapRange takes energy damage, which heals the entrails, with a red lightning ray drawn
 * between them. It also spins its body model about Y at a random per-instance rate.
 */
using UnityEngine;

/// <summary>
/// Main class for GE_SentientEntrails. 
/// </summary>
public class GE_SentientEntrails:GE_Exploder{

	//----------------------------------------------------------
	// FUNCTIONS
	//----------------------------------------------------------
	
	private Vector3 _rr;
	
	public GameObject body;
	
	public float sapRange = 370.0f;
	
	public GE_SentientEntrails(){}
	//----------------------------------------------------------
	
    public override void init()
    {

        base.init();
		// Random per-instance Y spin axis from MathLib.rsplit, used by the body rotation each
		// frame.
		_rr = new Vector3(0.0f, MathLib.rsplit,0.0f);
    }
	
	//----------------------------------------------------------
	
	public override void Update(){
		
		base.Update();
		
		if (isDead){
			
			return;
		}
		if (isInUI){
		
			return;
		}

		for (int i = 0; i < _nearbyTargetUnitsArray.Count; i++){

			if (_nearbyTargetUnitsArray[i] == null){
				continue;
			}
			// The range test compares squared distances, 370 squared by default, against the full
			// 3D offset.
			if ((_nearbyTargetUnitsArray[i].transform.position-transform.position).sqrMagnitude < (sapRange*sapRange)){
				GE_BaseHero _h = _nearbyTargetUnitsArray[i] as GE_BaseHero;
				if (_h != null){
					
					GE_SubSys_FXManager.instance.createXZLightningRay(hitLoc.transform.position, _h.hitLoc.transform.position, Color.red, 2, 10, 12.0f, MathLib.R22, 0.0f, 0.0f);
					
					_h.dealDamage(1.0f*MGTime.deltaP, GE_GameConst.dmgType.energy, this);
					// Heals 0.0005 per deltaP for each hero it drains, so draining two heroes at
					// once doubles the healing.
					heal(0.0005f*MGTime.deltaP);
				}
			}
		}
		
		// Rotation is per frame rather than time-scaled, so the spin rate follows the frame rate.
		body.transform.Rotate(_rr*5.0f);
		
	}
	
	//----------------------------------------------------------
}
