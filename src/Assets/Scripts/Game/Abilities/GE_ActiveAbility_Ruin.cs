/*
 * Defines a targeted ability that applies Ruin to an enemy at the picked point. It computes two
 * rank-scaled values: a duration scaled by the hero's duration modifier and an extra-damage factor
 * left unscaled. Both go to ruinEnemyAtLocation. The base step runs only if that call succeeds;
 * otherwise a HUD message appears and prep is cancelled. init sets a 180 cooloff and the target
 * requirement after base.init.
 */
using UnityEngine;
using System.Collections.Generic;


public class GE_ActiveAbility_Ruin : GE_BaseActiveAbility
{
    public GE_ActiveAbility_Ruin() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Stop your targeted enemy in their tracks with Ruin and they'll start taking damage like it's going out of style!";
    }

    public override int getMaxRank()
    {
        return 5;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 5;
    }

    public override List<string> getStatsListCurrent()
    {
        float duration = GE_GameConst.getSkillVal_ruinDuration() + GE_GameConst.getSkillVal_ruinDurationInc() * (skillRank);
        float extraDMG = GE_GameConst.getSkillVal_ruinDamage() + GE_GameConst.getSkillVal_ruinDamageInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        // The damage line shows one plus the floor of the factor in percent. For example, a factor
        // of 0.25 reads "damage + 26%".
        outputStrings.Add("damage + " + (1f+Mathf.Floor(extraDMG*100f))+"%");
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_ruinDuration() + GE_GameConst.getSkillVal_ruinDurationInc() * (skillRank+1);
        // The next-rank preview uses skillRank + 1 for both the duration and the damage factor.
        float extraDMG = GE_GameConst.getSkillVal_ruinDamage() + GE_GameConst.getSkillVal_ruinDamageInc() * (skillRank+1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        outputStrings.Add("damage + " + (1f + Mathf.Floor(extraDMG * 100f)) + "%");
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        cooloffDuration = 180f;
        requiresTarget = true;
        preppedDescription = "Ruin --- select enemy";
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        // For example, duration base 5, increment 1, rank 2 and modifier 1.5 give 10.5. The damage
        // factor is passed as computed, without any modifier.
        if (GE_GameMap.instance.ruinEnemyAtLocation(inLocation, screenPosition, (GE_GameConst.getSkillVal_ruinDuration() + GE_GameConst.getSkillVal_ruinDurationInc() * skillRank) * heroUnit.skillDurationModifier, GE_GameConst.getSkillVal_ruinDamage() + GE_GameConst.getSkillVal_ruinDamageInc() * skillRank))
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
