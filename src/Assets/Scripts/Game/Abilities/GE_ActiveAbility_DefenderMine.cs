/*
 * Defines a targeted ability that attaches a defender drone to an ally the player picks.
 * executeActiveEffect asks the game map to spawn the drone from inLocation and screenPosition.
 * Only when a drone comes back does it run the base step and set the drone's support timer.
 * Otherwise it shows a HUD message for 2 and cancels the prepared state through canclePrep.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_ActiveAbility_DefenderMine : GE_BaseActiveAbility
{
    public GE_ActiveAbility_DefenderMine()
        : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Deploy this drone on an ally and it will unleash rocket-flavoured hell against attackers. Thanks, lil buddy!";
    }

    public override int getMaxRank()
    {
        return 8;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 5;
    }

    public override List<string> getStatsListCurrent()
    {
        // Duration grows linearly as base plus rank times increment. For example, 20 + 3 * 5 = 35
        // at rank 3.
        float duration = GE_GameConst.getSkillVal_defenderDroneDuration() + (skillRank) * GE_GameConst.getSkillVal_defenderDroneDurationInc() ;       
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_defenderDroneDuration() + (skillRank+1) * GE_GameConst.getSkillVal_defenderDroneDurationInc();
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        cooloffDuration = 160.0f;
        preppedDescription = "Defender Drone --- select ally";
    }

    public override void executeActiveEffect( Vector3 inLocation, Vector3 screenPosition)
    {
        GE_DefenderMine mine = GE_GameMap.instance.spawnDefenderMineAtLocation(inLocation, heroUnit, screenPosition);
        if (mine != null)
        {
            base.executeActiveEffect(inLocation, screenPosition);
            // Uses the same formula as the stat preview, then multiplies by the hero's duration
            // modifier, so 35 becomes 42 with a modifier of 1.2.
            mine.supportTimer = (GE_GameConst.getSkillVal_defenderDroneDuration() + skillRank * GE_GameConst.getSkillVal_defenderDroneDurationInc()) *heroUnit.skillDurationModifier;
        }
        else
        {
            UI_Screen_Gameplay.instance.setCustomHUDMSG("no target found", 2f);
            base.canclePrep();
        }
    }

    #endregion
}
