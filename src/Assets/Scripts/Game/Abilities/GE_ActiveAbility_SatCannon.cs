/*
 * Defines a targeted ability that starts a satellite cannon strike for the hero at a chosen ground
 * point. initiateSatCannon receives the rank-based duration scaled by the hero's duration
 * modifier. When it returns true the base step runs; when false a HUD message appears for 2 and
 * prep is cancelled. The stat methods show the same duration without the modifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_ActiveAbility_SatCannon : GE_BaseActiveAbility
{
    public GE_ActiveAbility_SatCannon() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Unleash a hailstorm of satellite-guided bombs - hope your enemies brought an umbrella!";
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
        float duration = GE_GameConst.getSkillVal_satCannonDuration() + (skillRank) * GE_GameConst.getSkillVal_satCannonDurationInc();
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        // Next-rank preview: base 8 with increment 1 shows 11 at rank 3 and 12 here.
        float duration = GE_GameConst.getSkillVal_satCannonDuration() + (skillRank + 1) * GE_GameConst.getSkillVal_satCannonDurationInc();
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        cooloffDuration = 90f;
        preppedDescription = "Select ground location to strike";
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        // Example: (8 + 3 * 1) * 1.2 = 13.2 is passed as the strike duration.
        if (GE_GameMap.instance.initiateSatCannon(inLocation, heroUnit, (GE_GameConst.getSkillVal_satCannonDuration() + skillRank * GE_GameConst.getSkillVal_satCannonDurationInc()) * heroUnit.skillDurationModifier))
        {
            base.executeActiveEffect(inLocation, screenPosition);
        }
        else
        {
            UI_Screen_Gameplay.instance.setCustomHUDMSG("NO TARGET FOUND", 2f);
            base.canclePrep();
        }
    }

    #endregion
}
