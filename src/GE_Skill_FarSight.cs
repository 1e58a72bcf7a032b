/*
 * General attack-range passive with up to 10 ranks at 3 points each. It builds the same kind of
 * range multiplier as the rocket-range skill, but from its own per-rank constant, and the stat
 * lists show that bonus as a percent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_FarSight : GE_BasePassiveSkill {

    public GE_PassiveSkill_FarSight() {
    }

    public override string getSkillDescription() {
        return "Are those new glasses? Increased attack range.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float cur = GE_GameConst.getSkillVal_farSight() * skillRank * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("range +" + cur + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float cur = GE_GameConst.getSkillVal_farSight() * (skillRank + 1) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("range +" + cur + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // The multiplier is 1 plus the bonus: 0.05 per rank at rank 2 gives 1.1, a 10% range
        // increase.
        inHero.augmentWpnRange(1.0f + GE_GameConst.getSkillVal_farSight() * skillRank);
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
