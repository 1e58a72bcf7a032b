/*
 * Defines an untargeted ability that spawns a hack-type blast wave at the hero's position. After
 * the base step, the wave's effect duration is set to base plus increment times rank, scaled by
 * the hero's duration modifier. Its spawned radius is multiplied by the radius modifier. The stat
 * methods show the unscaled duration for the current and next rank.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class GE_ActiveAbility_HackWave : GE_BaseActiveAbility
{
    public GE_ActiveAbility_HackWave() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "No not the name of a music festival. Enemies within range attack each other in confusionn.";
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
        float duration = GE_GameConst.getSkillVal_hackDuration() + GE_GameConst.getSkillVal_hackDurationInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_hackDuration() + GE_GameConst.getSkillVal_hackDurationInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("duration: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        GE_DynamicForce_BlastWave wave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.hack);

        // Example: base 3, increment 1, rank 4 and modifier 1.25 give (3 + 4) * 1.25 = 8.75.
        wave.effectDuration = (GE_GameConst.getSkillVal_hackDuration() + GE_GameConst.getSkillVal_hackDurationInc() * skillRank) * heroUnit.skillDurationModifier;
        // The radius is the wave's spawned default times the modifier, so rank never changes it.
        wave.blastRadiusMax *= heroUnit.skillRadiusModifier;
    }

    #endregion
}
