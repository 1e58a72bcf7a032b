/*
 * Defines an untargeted ability that spawns a cripple-type blast wave centred on the hero. The
 * wave keeps its own spawned radius, scaled only by the hero's radius modifier. Its effect
 * duration follows the base-plus-increment-per-rank formula the stat methods display, then scaled
 * by the duration modifier.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_CripplingBlast : GE_BaseActiveAbility
{
    public GE_ActiveAbility_CripplingBlast() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "All enemies in range can't fire or flee. Sounds like easy pickings!";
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
        float duration = GE_GameConst.getSkillVal_cripplingBlastDuration() + GE_GameConst.getSkillVal_cripplingBlastDurationInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        // The next-rank preview uses skillRank + 1. For example, base 4 and increment 0.5 at rank
        // 2 show 5 now and 5.5 next.
        float duration = GE_GameConst.getSkillVal_cripplingBlastDuration() + GE_GameConst.getSkillVal_cripplingBlastDurationInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        cooloffDuration = 90.0f;
    }

    public override void executeActiveEffect( Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        GE_DynamicForce_BlastWave wave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.cripple);
        wave.effectDuration = (GE_GameConst.getSkillVal_cripplingBlastDuration() + GE_GameConst.getSkillVal_cripplingBlastDurationInc() * skillRank) * heroUnit.skillDurationModifier;
        // Multiplies the radius the wave was spawned with instead of assigning one, so the radius
        // does not grow with rank here.
        wave.blastRadiusMax *= heroUnit.skillRadiusModifier;
    }

    #endregion
}
