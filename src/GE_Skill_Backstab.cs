/*
 * Backstab passive with up to 10 ranks at 3 points each. Its bonus is a base part plus a per-rank
 * increment, so the rank-0 preview is not zero when the base constant isn't. The stat lists and
 * applyInitialEffect use the same formula.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_Backstab : GE_BasePassiveSkill {

    public GE_PassiveSkill_Backstab() {
    }

    public override string getSkillDescription() {
        return "With all this extra damage while attacking from behind, we're gonna promote you to Rear Admiral!";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float curBSB = (GE_GameConst.getSkillVal_backstab() + GE_GameConst.getSkillVal_backstabInc() * skillRank) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curBSB + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curBSB = (GE_GameConst.getSkillVal_backstab() + GE_GameConst.getSkillVal_backstabInc() * (skillRank + 1)) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curBSB + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // Overwrites the hero's backstab multiplier: base 0.5 and increment 0.1 at rank 3 give
        // 0.8, which is displayed as 80%.
        inHero.backstabDMGBonusMultipier = GE_GameConst.getSkillVal_backstab() + GE_GameConst.getSkillVal_backstabInc() * skillRank;
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
