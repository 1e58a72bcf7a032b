/*
 * Defines a ten-rank targeted active ability that spawns a tank near the headquarters when
 * executed. Its description and stat lists hold placeholder text with a zero damage value. init
 * marks it as needing a target and sets the label shown while it is prepped.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_ActiveAbility_SpawnTank : GE_BaseActiveAbility
{
	public override string getSkillDescription ()
	{
		return "XXXXXXXXXX";
	}

	public override int getMaxRank ()
	{
		return 10;
	}

	public override int getSkillCost (GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 1;
	}

	public override List<string> getStatsListCurrent ()
	{
		//this skill effects: damageBoost

		float damageBoost = 0f;

		List<string> retList = new List<string> ();
		retList.Add ("X% XXXXX");
		// damageBoost is fixed at 0, so this line always reads "0% XXXXX".
		retList.Add (damageBoost * 100f + "% XXXXX");
		return retList;
	}

	public override List<string> getStatsListNext ()
	{
		//this skill effects: damageBoost

		float damageBoost = 0f;

		List<string> retList = new List<string> ();
		retList.Add ("X% XXXXX");
		retList.Add (damageBoost * 100f + "% XXXXX");
		return retList;
	}

	public override void init ()
	{
		base.init ();
		requiresTarget = true;
		preppedDescription = "Spawn Tank"; 
	}

	public override void executeActiveEffect (Vector3 inLocation, Vector3 screenPosition)
	{
		base.executeActiveEffect (inLocation, screenPosition);

		// The spawn point is 200 units toward negative x from the HQ; the targeted inLocation and
		// screenPosition are passed to the base class only and do not move the tank. setPosition
		// is then given the same point after spawning.
		GE_BaseHCIVehicle tTank = GE_SubSys_UnitManager.instance.spawnHCIVehicle (OTTTDAssets.instance.herocorp_tank, GE_SubSys_UnitManager.instance.getHQ ().transform.position + new Vector3 (-200f, 0f, 0f));
		tTank.setPosition (GE_SubSys_UnitManager.instance.getHQ ().transform.position + new Vector3 (-200f, 0f, 0f));
	}
}
