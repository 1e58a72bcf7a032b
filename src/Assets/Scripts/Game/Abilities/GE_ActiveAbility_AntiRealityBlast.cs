/*
 * Defines an untargeted ability that spawns an anti-reality blast wave at the hero's position and
 * configures it from the skill rank and the hero's modifiers. The radius formula, base plus
 * increment times rank, is shared by the stat lines and the wave. executeActiveEffect runs the
 * base step first and then sets the wave's fields.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_AntiRealityBlast : GE_BaseActiveAbility
{
    public GE_ActiveAbility_AntiRealityBlast() : base()
    {
    }

    #region override functions

    public override string getSkillDescription()
    {
        return "They won't know what hit them, and neither will you! Random negative effects for all enemies in range.";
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
        float blastRadius = GE_GameConst.getSkillVal_antiRealityRadius()+ GE_GameConst.getSkillVal_antiRealityRadiusInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("Blast Radius: " + blastRadius);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        // Previews the next rank with skillRank + 1. The shown radius leaves out the doubling and
        // the hero's radius modifier that execution applies.
        float blastRadius = GE_GameConst.getSkillVal_antiRealityRadius() + GE_GameConst.getSkillVal_antiRealityRadiusInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("Blast Radius: " + blastRadius);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
       GE_DynamicForce_BlastWave wave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.antiReality);
       // The rank radius is doubled and then scaled by the hero modifier. For example, base 3,
       // increment 0.5, rank 2 and modifier 1 give (3 + 1) * 2 = 8.
       wave.blastRadiusMax = (GE_GameConst.getSkillVal_antiRealityRadius() + GE_GameConst.getSkillVal_antiRealityRadiusInc() * skillRank) *2f * heroUnit.skillRadiusModifier;
       // Duration does not depend on rank: a fixed 20 is scaled only by the hero's duration
       // modifier, while rank reaches the wave through effectRank.
       wave.effectDuration = 20f * heroUnit.skillDurationModifier;
       wave.effectRank = skillRank;
    }

    #endregion
}
