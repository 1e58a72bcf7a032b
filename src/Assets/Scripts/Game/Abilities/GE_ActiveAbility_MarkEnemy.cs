/*
 * Defines a targeted ability that marks an enemy the player picks. The game map resolves the
 * target from inLocation and screenPosition and applies a mark lasting base plus increment times
 * rank, scaled by the hero's duration modifier. Only a successful mark runs the base step; a miss
 * shows a HUD message and cancels prep.
 */
using UnityEngine;
using System.Collections.Generic;


public class GE_ActiveAbility_MarkEnemy : GE_BaseActiveAbility
{
    public GE_ActiveAbility_MarkEnemy() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Sharing is caring, so marked can be attacked by rocketeers and rocket towers from anywhere on the map.";
    }

    public override int getMaxRank()
    {
        return 20;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 1;
    }

    public override List<string> getStatsListCurrent()
    {
        float duration = (GE_GameConst.getSkillVal_markDuration() + (skillRank) * GE_GameConst.getSkillVal_markDurationInc());
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        // The next-rank preview uses skillRank + 1, which gives 12.5 in the example below.
        float duration = (GE_GameConst.getSkillVal_markDuration() + (skillRank + 1) * GE_GameConst.getSkillVal_markDurationInc());
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        preppedDescription = "Mark Enemy --- select enemy";
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        // Duration example: base 10, increment 0.5, rank 4 and modifier 1 give 12. A false result
        // from markEnemy leads to the no-target path.
        if (GE_GameMap.instance.markEnemy(inLocation, screenPosition, heroUnit, (GE_GameConst.getSkillVal_markDuration() + skillRank * GE_GameConst.getSkillVal_markDurationInc()) * heroUnit.skillDurationModifier))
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
