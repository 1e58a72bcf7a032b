/*
 * Animates claws, legs and body from one phase that advances 5 radians per second from a random
 * start; fixed phase offsets keep the parts swinging out of step.
 */
using UnityEngine;

public class GE_KaiserCrab : GE_BaseEnemy
{
	public Transform clawL;
	
	public Transform clawR;
	
	public Transform legQuad;
	
	public Transform legmiddle;
	
	public Transform body;
	
	private float _rot;
	
	private bool _useSeperateObjects = true;

	public override void init()
	{
		base.init();
		_rot = Random.value * (float)Mathf.PI * 2f;
	}

	public override void Update()
	{
		base.Update();
		_rot += MGTime.deltaTime * 5f;
		if (_useSeperateObjects)
		{
			clawL.localRotation = Quaternion.Euler(0f, Mathf.Sin(_rot) * 8f, 0f);
			// The right claw leads the left by a quarter cycle; π offsets below make parts swing
			// in opposition.
			clawR.localRotation = Quaternion.Euler(0f, Mathf.Sin(_rot + (float)Mathf.PI / 2f) * 8f, 0f);
			legQuad.localRotation = Quaternion.Euler(0f, Mathf.Sin(_rot) * -11f, Mathf.Sin(_rot + (float)Mathf.PI) * 8f);
			legmiddle.localRotation = Quaternion.Euler(0f, Mathf.Sin(_rot + (float)Mathf.PI) * -11f, 0f);
			body.localRotation = Quaternion.Euler(Mathf.Sin(_rot) * 4f, (0f - Mathf.Sin(_rot)) * 3f, Mathf.Sin(_rot + (float)Mathf.PI) * 3f);
		}
	}
}
