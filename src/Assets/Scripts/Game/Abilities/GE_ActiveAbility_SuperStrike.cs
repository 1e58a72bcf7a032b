/*
 * Defines a targeted ability that fires a powerful rocket at an enemy the player picks.
 * spawnLRMAtLocation takes the pick point, the screen position, the hero as owner and a damage of
 * base plus increment times rank. Success runs the base step; failure shows a HUD message and
 * cancels prep. init leaves cooloffDuration at whatever base.init sets.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_SuperStrike : GE_BaseActiveAbility
{
    public GE_ActiveAbility_SuperStrike() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Your Rocketeer has been saving this one for a special occasion. Launch a super powerful rocket at targeted enemy.";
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
        // Damage grows linearly, for example 200 + 4 * 50 = 400 at rank 4, and the next-rank line
        // adds one more increment.
        float duration = GE_GameConst.getSkillVal_LRMDMG() + (skillRank) * GE_GameConst.getSkillVal_LRMDMGInc();
        List<string> outputStrings = new List<string>();
        outputStrings.Add("damage: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_LRMDMG() + (skillRank + 1) * GE_GameConst.getSkillVal_LRMDMGInc();
        List<string> outputStrings = new List<string>();
        outputStrings.Add("damage: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        preppedDescription = "Superstrike --- select enemy";
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        // The damage passed matches the preview exactly, since no hero modifier is applied.
        if (GE_GameMap.instance.spawnLRMAtLocation(inLocation, screenPosition, heroUnit, GE_GameConst.getSkillVal_LRMDMG() + skillRank * GE_GameConst.getSkillVal_LRMDMGInc()))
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
