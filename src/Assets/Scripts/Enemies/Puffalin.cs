/*
 * Floating enemy that drifts its waypoint offset and bobs its body like a hover unit. On its first
 * kill it spawns numCod cods: "ultraCod" when isForte, otherwise "deathCod_small". Each is placed
 * near its hit location, joins its path and waypoints, and switches to HQ mode if it is destroying
 * the HQ.
 */
using UnityEngine;

public class GE_EnemySC_Puffalin : GE_BaseEnemy
{
	private float _oxSin;
	
	private float _ozSin;
	
	public GameObject puffalinBody;
	
	private float _bobSin;
	
	public bool isForte;
	
	public int numCod = 5;

	public override void init()
	{
		base.init();
		_oxSin = Random.value * ((float)Mathf.PI * 2f);
		_ozSin = Random.value * ((float)Mathf.PI * 2f);
		_healthBarOffset = new Vector3(0f, 140f, -90f);
	}

	protected override void setAttackDisplay(bool rewind)
	{
		base.setAttackDisplay(rewind);
	}

	public override void killUnit(GE_BaseUnit inKilledBy = null)
	{
		if (_isDead)
		{
			return;
		}
		// Zeroing numCod after spawning means a repeat call that gets past the checks spawns
		// nothing.
		if (!isDead)
		{
			for (int i = 0; i < numCod; i++)
			{
				GE_BaseEnemy gE_BaseEnemy;
				if (isForte)
				{
					gE_BaseEnemy = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(OTTTDAssets.instance.getEnemyTransformByLookup("ultraCod"), pathID);
				}
				else
				{
					gE_BaseEnemy = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(OTTTDAssets.instance.getEnemyTransformByLookup("deathCod_small"), pathID);
				}
				// Each spawn is offset by MathLib.rsplit × 120 on each axis from the hit location.
				gE_BaseEnemy.setPosition(hitLoc.transform.position + new Vector3(MathLib.rsplit * 120f, MathLib.rsplit * 120f, MathLib.rsplit * 120f));
				gE_BaseEnemy.waypoints = waypoints;
				// Spawns get the same waypoints and waypoint index, so they continue from this
				// unit's point on the path.
				gE_BaseEnemy.waypointIndex = waypointIndex;
				if (_objectiveMode == objectiveMode.destroyHQ)
				{
					gE_BaseEnemy.setHQMode();
				}
			}
			numCod = 0;
		}
		base.killUnit(inKilledBy);
	}

	protected override void setMovementDisplay()
	{
		base.setMovementDisplay();
	}

	public override void Update()
	{
		base.Update();
		_ozSin += MGTime.deltaTime * 2f;
		_oxSin += MGTime.deltaTime * 2f;
		_wpOffset.x += (Mathf.Sin(_oxSin) * 50f - _wpOffset.x) * MGTime.deltaTime * 3f;
		_wpOffset.z += (Mathf.Sin(_ozSin) * 50f - _wpOffset.z) * MGTime.deltaTime * 3f;
		_bobSin += 0.04f * MGTime.deltaP;
		// The body bobs 20 units around a height of 260, with the phase advancing 0.04 per deltaP.
		puffalinBody.transform.localPosition = new Vector3(0f, 260f + Mathf.Sin(_bobSin) * 20f, 0f);
	}
}
