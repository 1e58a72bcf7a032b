/*
 * A chopper whose support timer is disabled, so support never times out.
 */
using UnityEngine;
using OT;

public class GE_Velocadrone : GE_HCChopper
{
	public override void init ()
	{
		base.init ();
		useSupportTimer = false;
	}
	
	public override void Update ()
	{
		base.Update();

	}
}
