/*
 * Defines the Scientist's transformation ability, which passes the current rank and a rank-scaled
 * lifespan to the hero's badPotionTransform. The stat preview methods and executeActiveEffect
 * share the same lifespan formula. init sets cooloffDuration to 440 after base.init, so the value
 * the base assigns is replaced.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_BadPotion : GE_BaseActiveAbility
{
    public GE_ActiveAbility_BadPotion() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "You mistook a beaker of serum for your cup of coffee, now you've got hideous laser tentacles for a head. Whoops!";
    }

    public override int getMaxRank()
    {
        return 5;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 12;
    }

    public override List<string> getStatsListCurrent()
    {
        float duration = GE_GameConst.getSkillVal_badPotionLifespan() + GE_GameConst.getSkillVal_badPotionLifespanInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_badPotionLifespan() + GE_GameConst.getSkillVal_badPotionLifespanInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        cooloffDuration = 440.0f;
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        // The cast yields null for any hero that is not a GE_Hero_Scientist. In that case only the
        // base step runs and no transformation happens.
        GE_Hero_Scientist returnMe = (heroUnit as GE_Hero_Scientist);
        if (returnMe != null)
        {
            // Lifespan example: base 30, increment 5, rank 2 and duration modifier 1.5 give (30 +
            // 10) * 1.5 = 60.
            returnMe.badPotionTransform(skillRank, (GE_GameConst.getSkillVal_badPotionLifespan() + GE_GameConst.getSkillVal_badPotionLifespanInc() * skillRank)* heroUnit.skillDurationModifier);
        }
    }

    #endregion
}
