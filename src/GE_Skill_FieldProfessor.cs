/*
 * XP-share passive with up to 10 ranks at 5 points each. Its stat lists compute a base multiplier
 * plus a per-rank increment and show it as a percent of XP given. Both apply hooks are empty, so
 * applying the skill leaves the hero unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_FieldProfessor : GE_BasePassiveSkill {

    public GE_PassiveSkill_FieldProfessor() {
    }

    public override string getSkillDescription() {
        return "When the scientist is in your squad, everyone gets more XP. Hooray!";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 5;
    }

    public override List<string> getStatsListCurrent() {
        float val = GE_GameConst.getSkillVal_fieldProfessorMultiplier() + GE_GameConst.getSkillVal_fieldProfessorMultiplierInc() * skillRank;
        // Scaled to a percent for display: base 0.1 plus 0.02 per rank at rank 5 gives 0.2, shown
        // as "+20% XP given".
        float val2 = val * 100;
        List<string> outList = new List<string>();
        outList.Add("+" + val2 + "% XP given");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float val = GE_GameConst.getSkillVal_fieldProfessorMultiplier() + GE_GameConst.getSkillVal_fieldProfessorMultiplierInc() * (skillRank + 1);
        float val2 = val * 100;
        List<string> outList = new List<string>();
        outList.Add("+" + val2 + "% XP given");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
