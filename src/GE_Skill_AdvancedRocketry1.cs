/*
 * Rocket-damage passive skill with up to 10 ranks at 3 points each. The two stat-list methods
 * preview the bonus at the current and next rank, and applyInitialEffect passes the same per-rank
 * value to the hero as a damage multiplier, so what is shown matches what is applied.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_AdvancedRocketry1 : GE_BasePassiveSkill {

    public GE_PassiveSkill_AdvancedRocketry1() {
    }

    public override string getSkillDescription() {
        return "Increased rocket damage will turn your BOOM into a KA-BOOM!!!";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float curVal = GE_GameConst.getSkillVal_advRocketryDMG() * skillRank;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curVal * 100 + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curVal = GE_GameConst.getSkillVal_advRocketryDMG() * (skillRank + 1);
        List<string> outList = new List<string>();
        outList.Add("damage +" + curVal * 100 + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // The multiplier is 1 plus the total bonus: a per-rank value of 0.05 at rank 4 gives 1.2.
        inHero.augmentWpnDamage(1.0f + (skillRank * GE_GameConst.getSkillVal_advRocketryDMG()));
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
