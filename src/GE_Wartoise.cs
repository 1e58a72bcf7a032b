/*
 * An enemy that holds the animator's moving flag on and its speed at animSpeed every frame, and
 * sets its health bar offset on init.
 */
using UnityEngine;
using OT;
using Holoville.HOTween;

public class GE_Wartoise : GE_BaseEnemy 
{
	public Animator anim;
	public float animSpeed			= 0.58f;
	
	public override void init() 
	{
		base.init();
		_healthBarOffset = new Vector3(30, 140, -90);
	}
	
	public override void Update ()
	{
		base.Update();
		if(anim != null)
		{
			anim.SetBool("moving", true);
			anim.speed = animSpeed;
		}
	}
}
