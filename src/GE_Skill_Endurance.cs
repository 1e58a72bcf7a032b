/*
 * Health passive with up to 25 ranks at 1 point each. The stat lists show the summed per-rank
 * bonus as a percent, and applyInitialEffect sets the hero's health from base health scaled by
 * that bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_Endurance : GE_BasePassiveSkill {

    public GE_PassiveSkill_Endurance() {
    }

    public override string getSkillDescription() {
        return "Is that an increased health bar or are you just happy to see me?";
    }

    public override int getMaxRank() {
        return 25;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 1;
    }

    public override List<string> getStatsListCurrent() {
        float cur = GE_GameConst.getSkillVal_endurance() * skillRank * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("health +" + cur + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float cur = GE_GameConst.getSkillVal_endurance() * (skillRank + 1) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("health +" + cur + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // Works from healthBase and rounds to the nearest int: 200 base with 0.02 per rank at rank
        // 5 gives 200 × 1.1 = 220.
        inHero.setUnitHealth((int)Mathf.Round(inHero.healthBase * (1 + skillRank * GE_GameConst.getSkillVal_endurance())));
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
