/*
 * Defines the Scientist clone ability, a single-rank untargeted skill that asks the unit manager
 * to clone the hero and passes the hero's duration modifier. Both stat methods return null, so
 * callers must handle a missing stat list.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_Clone : GE_BaseActiveAbility
{
    public GE_ActiveAbility_Clone() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "You never told us you had a twin! Create a highly agressive clone of your Scientist.";
    }

    public override int getMaxRank()
    {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 1;
    }

    public override List<string> getStatsListCurrent()
    {
        return null;
    }
    public override List<string> getStatsListNext()
    {
        return null;
    }

    public override void init()
    {
        base.init();
        // Set after base.init, so this 240 replaces any cooloff the base assigns.
        cooloffDuration = 240.0f;
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        // With a max rank of 1 there is no rank scaling; the duration modifier is the only tuning
        // value passed.
        GE_SubSys_UnitManager.instance.createScientistCloneOf(heroUnit, true, heroUnit.skillDurationModifier);
    }

    #endregion
}
