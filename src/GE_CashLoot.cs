/*
 * Loot pickup that spawns a collect effect when collected; after 20 seconds it shrinks by 10% each
 * frame and removes itself once its x scale drops below 0.1 (22 frames from a scale of 1).
 */
using UnityEngine;

public class GE_CashLoot : MGBaseObject 
{
	private float _lootTimer = 20f;
	public Rigidbody rb;

	public override void init()
	{
		base.init();
	}

	public void collect()
	{
		GE_SubSys_FXManager.instance.spawnLootCollectFX(this.transform.position);
		this.destruct();
	}

	public override void Update()
	{
		base.Update();

		_lootTimer -= MGTime.deltaTime;

		if(_lootTimer<0f)
		{
			this.transform.localScale = transform.localScale * 0.9f;

			if(transform.localScale.x < 0.1f)
			{
				this.destruct();
			}
		}
	}
}
