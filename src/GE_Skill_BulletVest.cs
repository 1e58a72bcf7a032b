/*
 * Impact-damage reduction passive with up to 10 ranks at 3 points each. It reads the same per-rank
 * constant as the fire and shock vests and subtracts the total from the hero's physical damage
 * multiplier. The stat lists show that total as a percent reduction.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_BulletVest : GE_BasePassiveSkill {

    public GE_PassiveSkill_BulletVest() {
    }

    public override string getSkillDescription() {
        return "Reduces the amount of impact damage taken without making your labcoat look lumpy.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float cur = GE_GameConst.getSkillVal_experimentalist() * skillRank * 100.0f;
        List<string> outList = new List<string>();
        outList.Add(cur + "% reduction");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float cur = GE_GameConst.getSkillVal_experimentalist() * (skillRank + 1) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add(cur + "% reduction");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        inHero.phys_dmg_multiplyer -= GE_GameConst.getSkillVal_experimentalist() * skillRank;
        // The clamp keeps the multiplier at 0.01 or above, so damage is never fully cancelled or
        // inverted. For example, 0.1 per rank at rank 10 from 1.0 would give 0, which is clamped
        // to 0.01. The stat lists still show the unclamped percent.
        if (inHero.phys_dmg_multiplyer < 0.01f) { inHero.phys_dmg_multiplyer = 0.01f; }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
