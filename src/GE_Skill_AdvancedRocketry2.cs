/*
 * Rocket-range passive skill with up to 10 ranks at 3 points each, built like the rocket-damage
 * skill but on the range constant. Both stat lists show the summed per-rank bonus as a percent,
 * and applyInitialEffect hands the hero a range multiplier built from the same value.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_AdvancedRocketry2 : GE_BasePassiveSkill {

    public GE_PassiveSkill_AdvancedRocketry2() {
    }

    public override string getSkillDescription() {
        return "After tinkering with the fuel mixture, your rocket launcher now has increased range.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float curVal = GE_GameConst.getSkillVal_advRocketryRange() * skillRank;
        List<string> outList = new List<string>();
        outList.Add("range +" + curVal * 100 + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        // The next-rank preview uses skillRank + 1 and is computed even at the maximum rank,
        // because this method applies no cap.
        float curVal = GE_GameConst.getSkillVal_advRocketryRange() * (skillRank + 1);
        List<string> outList = new List<string>();
        outList.Add("range +" + curVal * 100 + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        inHero.augmentWpnRange(1.0f + (skillRank * GE_GameConst.getSkillVal_advRocketryRange()));
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
