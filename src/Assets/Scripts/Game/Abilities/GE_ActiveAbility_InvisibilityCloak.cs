/*
 * Defines the Recon's invisibility ability. After the base step it makes the hero invisible for a
 * duration of base plus increment times rank, scaled by the duration modifier. The stat methods
 * preview the same duration without the modifier, and init sets a 45 cooloff after base.init.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_InvisibilityCloak : GE_BaseActiveAbility
{
    public GE_ActiveAbility_InvisibilityCloak() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Invisibility at the touch of a button. Perfect for spying, avoiding enemy damage and childish pranks.";
    }

    public override int getMaxRank()
    {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 2;
    }

    public override List<string> getStatsListCurrent()
    {
        float duration = GE_GameConst.getSkillVal_cloakDuration() + GE_GameConst.getSkillVal_cloakDurationInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_cloakDuration() + GE_GameConst.getSkillVal_cloakDurationInc() * (skillRank+1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        cooloffDuration = 45.0f;
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect( inLocation, screenPosition);

        // A hero that is not a GE_Hero_Recon gives null here, so the base step still runs but
        // goInvisible is skipped.
        GE_Hero_Recon returnMe = (heroUnit as GE_Hero_Recon);
        if (returnMe != null)
        {
            // For example, 5 + 1 * 2 = 7 at rank 2 doubles to 14 with a modifier of 2.
            returnMe.goInvisible( ((GE_GameConst.getSkillVal_cloakDuration() + GE_GameConst.getSkillVal_cloakDurationInc() * skillRank))  * heroUnit.skillDurationModifier);
        }
    }

    #endregion
}
