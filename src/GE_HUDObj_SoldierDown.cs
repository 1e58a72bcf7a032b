/*
 * Looping "soldier down" marker, animated at a framerate of 1, that removes itself after 4 seconds
 * of unscaled-engine time.
 */
using UnityEngine;

public class GE_HUDObj_SoldierDown : MGBaseObject 
{
	private float lifespan = 4f;

	public override void init()
	{
		base.init();
		framerate = 1.0f;
		loopAnimation = true;
	}
	
	public override void Update()
	{
		base.Update();

		lifespan -= Time.deltaTime;

		if(lifespan<0f)
		{
			destruct();
		}
	}
}
