/*
 * Defines an untargeted ability that calls rocket hell on the map with a rocket count that grows
 * with rank. init clears the target requirement and prompt and sets a 120 cooloff.
 * executeActiveEffect then runs the base step and passes base plus increment times rank to
 * createRockethell.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class GE_ActiveAbility_RocketHell : GE_BaseActiveAbility
{
    //shortcut way to play rockethell without waiting between fires, on cooldown

    public GE_ActiveAbility_RocketHell() : base()
    {
    }
  
    #region override functions

    public override string getSkillDescription()
    {
        return "Cloudy with a high chance of raining rockets on random enemies";
    }

    public override int getMaxRank()
    {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 3;
    }

    public override List<string> getStatsListCurrent()
    {
        // The value is a rocket count, for example 6 + 2 * 3 = 12 rockets at rank 3.
        float duration = GE_GameConst.getAbilityVal_rocketHellNumRockets() + GE_GameConst.getAbilityVal_rocketHellNumRocketsInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add(duration + " rockets");
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getAbilityVal_rocketHellNumRockets() + GE_GameConst.getAbilityVal_rocketHellNumRocketsInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add(duration + " rockets");
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = false;
        cooloffDuration = 120.0f;
        preppedDescription = string.Empty;
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        //play rockethell here
        base.executeActiveEffect(inLocation, screenPosition);
        // No hero modifier is applied, so the count matches the current stat line exactly.
        GE_GameMap.instance.createRockethell(GE_GameConst.getAbilityVal_rocketHellNumRockets() + GE_GameConst.getAbilityVal_rocketHellNumRocketsInc() * skillRank);
    }

    #endregion
}
