/*
 * Movement target marker whose outer and inner rings spin opposite ways each frame; a sub-node
 * hides the outer ring and shows only the inner.
 */
using UnityEngine;

public class GE_MovementLocatorNode : MGBaseObject 
{
	public Transform outer;
	public Transform inner;

	public override void init()
	{
		base.init();
	}

	public void setPrimary()
	{
		outer.gameObject.SetActive(true);
		inner.gameObject.SetActive(true);
	}
	
	public void setAsSubNode()
	{
		outer.gameObject.SetActive(false);
	}

	public override void Update()
	{
		base.Update();

		outer.Rotate(0, 3f, 0);
		inner.Rotate(0, -1f, 0);
	}
}
