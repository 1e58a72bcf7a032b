/*
 * Defines a targeted ability that places a disruption-type constant field, owned by the hero, at a
 * chosen location. init flags it as needing a target and sets the prompt and an 80 cooloff after
 * base.init. executeActiveEffect runs the base step, spawns the field and sets its lifespan from
 * the base-plus-increment formula the stat methods show, scaled by the hero's duration modifier.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class GE_ActiveAbility_DisruptionField : GE_BaseActiveAbility
{
    public GE_ActiveAbility_DisruptionField() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Enemies in range get slowed right down and can't attack. It's your basic 'fish in a barrel' situation.";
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
        float duration = GE_GameConst.getSkillVal_disruptionFieldLifespan() + GE_GameConst.getSkillVal_disruptionFieldLifespanInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        // Next-rank preview: with base 6 and increment 2, rank 1 shows 8 and this line shows 10.
        float duration = GE_GameConst.getSkillVal_disruptionFieldLifespan() + GE_GameConst.getSkillVal_disruptionFieldLifespanInc() * (skillRank +1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        preppedDescription = "DisruptionField --- select location";
        requiresTarget = true;
        cooloffDuration = 80f;
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        GE_DynamicForce_ConstantField field = GE_GameMap.instance.spawnConstantFieldAtLocation(inLocation, heroUnit, GE_DynamicForce_ConstantField.ENUM_FieldType.disruption);
        // No fieldRank is set here, so rank only affects the lifespan. For example, a 10 lifespan
        // becomes 15 with a 1.5 modifier.
        field.lifeSpan = (GE_GameConst.getSkillVal_disruptionFieldLifespan() + GE_GameConst.getSkillVal_disruptionFieldLifespanInc() * skillRank) * heroUnit.skillDurationModifier;
    }

    #endregion
}
