/*
 * Defines a targeted ability that drops a cloak-type constant field at a chosen location. init
 * marks it as needing a target and sets the prompt text, so the caller supplies inLocation.
 * executeActiveEffect then spawns the field owned by the hero and gives it the rank and a lifespan
 * matching the duration the stat methods show, scaled by the hero's duration modifier.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_CloakingField : GE_BaseActiveAbility
{
    //target a location to drop a cloak field
    public GE_ActiveAbility_CloakingField() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "When you apply this cloaking field to any allies in range, the enemy won't know what hit them";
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
        float duration = GE_GameConst.getSkillVal_cloakingFieldDuration() + GE_GameConst.getSkillVal_cloakingFieldDurationInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        // The next-rank preview uses the same formula with skillRank + 1, so with increment 2 it
        // reads 2 higher than the current line.
        float duration = GE_GameConst.getSkillVal_cloakingFieldDuration() + GE_GameConst.getSkillVal_cloakingFieldDurationInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        preppedDescription = "Cloaking Field --- select location";
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        GE_DynamicForce_ConstantField field = GE_GameMap.instance.spawnConstantFieldAtLocation(inLocation, heroUnit, GE_DynamicForce_ConstantField.ENUM_FieldType.cloak);
        field.fieldRank = skillRank;
        // lifeSpan applies the hero's duration modifier on top of the displayed duration. For
        // example, 10 + 1 * 3 = 13 at rank 3 becomes 19.5 with modifier 1.5.
        field.lifeSpan = (GE_GameConst.getSkillVal_cloakingFieldDuration() + GE_GameConst.getSkillVal_cloakingFieldDurationInc() * skillRank) * heroUnit.skillDurationModifier;
    }

    #endregion
}
