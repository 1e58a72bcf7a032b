/*
 * Defines a five-rank active ability that, when executed, attaches a timed berserk affector to the
 * owning hero. It also reports the fire-rate and move-speed bonuses for the current and the next
 * rank. Both stat lists add a per-rank increment from GE_GameConst to a base value. Execution
 * first runs the base class step, which resets the cooldown and logs the use, and then builds the
 * affector from the hero's duration modifier and the skill rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_ActiveAbility_Berserk : GE_BaseActiveAbility
{
	public override string getSkillDescription ()
	{
		return "Gives you 30 seconds of increased speed and fire rate. Make them count.";
	}

	public override int getMaxRank ()
	{
		return 5;
	}

	public override int getSkillCost (GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 3;
	}

	public override List<string> getStatsListCurrent ()
	{
		// The fire-rate value is already a bonus fraction, so it is only scaled to a percentage
		// and rounded when shown.
		float wpnTimeBonus = (GE_GameConst.getSkillVal_berserkWPNTimeBoost () + (GE_GameConst.getSkillVal_berserkWPNTimeBoostInc () * skillRank)) * 100f;

		// Move speed is a multiplier, so 1 is subtracted before scaling: a total of 1.25 shows as
		// "+25%".
		float berserkMoveSpeed = ((GE_GameConst.getSkillVal_berserkMoveSpeed () + (GE_GameConst.getSkillVal_berserkMoveSpeedInc () * skillRank)) - 1f) * 100f;

		List<string> retList = new List<string> ();
		retList.Add ("fire rate +" + Mathf.Round (wpnTimeBonus) + "%");
		retList.Add ("move speed +" + Mathf.Round (berserkMoveSpeed) + "%");
		return retList;
	}

	public override List<string> getStatsListNext ()
	{
		// Uses skillRank+1 without checking getMaxRank, so at rank 5 this still shows a rank-6
		// value.
		float wpnTimeBonus = (GE_GameConst.getSkillVal_berserkWPNTimeBoost () + (GE_GameConst.getSkillVal_berserkWPNTimeBoostInc () * (skillRank+1))) * 100f;

		float berserkMoveSpeed = ((GE_GameConst.getSkillVal_berserkMoveSpeed () + (GE_GameConst.getSkillVal_berserkMoveSpeedInc () * (skillRank+1))) - 1f) * 100f;

		List<string> retList = new List<string> ();
		retList.Add ("fire rate +" + Mathf.Round (wpnTimeBonus) + "%");
		retList.Add ("move speed +" + Mathf.Round (berserkMoveSpeed) + "%");
		return retList;
	}

	public override void init ()
	{
		base.init ();
		// Assigning through the property also fills cooloffTimer, so the ability starts ready; the
		// hero's cooldown modifier applies only if heroUnit is already set.
		cooloffDuration = 55f;
	}

	public override void executeActiveEffect (Vector3 inLocation, Vector3 screenPosition)
	{
		base.executeActiveEffect (inLocation, screenPosition);

		GE_UnitAffector_Berserk tEffect = new GE_UnitAffector_Berserk ();
		// The lifespan is 30 seconds scaled by the hero's duration modifier; a modifier of 1.2
		// gives 36 seconds.
		tEffect.effectLifespan = (30f * heroUnit.skillDurationModifier);
		tEffect.effectRank = skillRank;
		heroUnit.addAffector (tEffect);
	}
}
