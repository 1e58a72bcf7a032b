/*
 * Support tank enemy. While alive and armed, it rescans every second for death cods within 350
 * units (squared 122500). Each update it heals every damaged cod in that list by 0.01 and draws a
 * green ray from its weapon barrel. It also scrolls its tread texture, and runs base.Update
 * afterward.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_EnemySC_FishTank : GE_BaseEnemy
{
	private List<GE_BaseUnit> _nearbyCod;
	
	public MeshFilter mf_treads;
	
	private float _seekTimer;
	
	private float _shieldTimer;

	public override void init()
	{
		base.init();
		_nearbyCod = new List<GE_BaseUnit>();
		// Marked dynamic because Update rewrites the tread UVs on every pass.
		mf_treads.mesh.MarkDynamic();
	}

	public override void destruct()
	{
		if (mf_treads != null)
		{
			mf_treads.mesh.Clear();
		}
		base.destruct();
	}

	public override void Update()
	{
		if (!isDead && !(_wpn == null))
		{
			_shieldTimer += MGTime.deltaTime;
			_seekTimer += MGTime.deltaTime;
			if (_seekTimer > 1f)
			{
				_seekTimer = 0f;
				_nearbyCod.Clear();
				for (int i = 0; i < GE_SubSys_UnitManager.instance.getEnemies().Count; i++)
				{
					GE_DeathCod gE_DeathCod = GE_SubSys_UnitManager.instance.getEnemies()[i] as GE_DeathCod;
					if (gE_DeathCod != null)
					{
						float sqrMagnitude = (gE_DeathCod.transform.position - base.transform.position).sqrMagnitude;
						if (sqrMagnitude < 122500f)
						{
							_nearbyCod.Add(gE_DeathCod);
						}
					}
				}
			}
			for (int j = 0; j < _nearbyCod.Count; j++)
			{
				if (!(_nearbyCod[j] == null))
				{
					if (_nearbyCod[j].getHealthP() < 1f)
					{
						_nearbyCod[j].heal(0.01f);
						GE_SubSys_FXManager.instance.createXZLightningRay(_wpn.barrelExitPosition, _nearbyCod[j].hitLoc.transform.position, OTTTDAssets.gcol_healthGreen, 1, 10, 8f, MathLib.R22);
					}
					// The timer resets on the first cod that gets a shield, so each 3-second cycle
					// shields only one cod: the first non-null one in the list.
					if (_shieldTimer > 3f)
					{
						_shieldTimer = 0f;
						GE_UnitAffector_HCIBasicShield gE_UnitAffector_HCIBasicShield = new GE_UnitAffector_HCIBasicShield();
						gE_UnitAffector_HCIBasicShield.effectLifespan = 10f;
						gE_UnitAffector_HCIBasicShield.effectRank = 1;
						GE_SubSys_FXManager.instance.createXZLightningRay(_wpn.barrelExitPosition, _nearbyCod[j].hitLoc.transform.position, Color.white, 3, 10, 8f, MathLib.R22);
						_nearbyCod[j].addAffector(gE_UnitAffector_HCIBasicShield);
					}
				}
			}
			// Mesh.uv returns an array that must be assigned back for the 0.003 scroll to take
			// effect.
			Vector2[] uv = mf_treads.mesh.uv;
			for (int k = 0; k < uv.Length; k++)
			{
				uv[k].x += 0.003f;
			}
			mf_treads.mesh.uv = uv;
		}
		base.Update();
	}
}
