/*
 * Explosive-gib passive with up to 5 ranks at 3 points each. The gib count is a base constant plus
 * a per-rank increment. The stat lists show it as a plain number, and applyInitialEffect writes it
 * onto the equipped weapon.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_IncendiaryGibs : GE_BasePassiveSkill {

    public GE_PassiveSkill_IncendiaryGibs() {
    }

    public override string getSkillDescription() {
        return "Your enemies explode into a shower of gibs. The gibs also deal explosive damage. It's like a deadly fireworks show!";
    }

    public override int getMaxRank() {
        return 5;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        // Even at rank 0 the count equals the base constant: base 2 plus 1 per rank at rank 3
        // shows "num gibs: 5".
        float curGibs = GE_GameConst.getSkillVal_numIncendiaryGibs() + GE_GameConst.getSkillVal_numIncendiaryGibsInc() * skillRank;
        List<string> outList = new List<string>();
        outList.Add("num gibs: " + curGibs);
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curGibs = GE_GameConst.getSkillVal_numIncendiaryGibs() + GE_GameConst.getSkillVal_numIncendiaryGibsInc() * (skillRank + 1);
        List<string> outList = new List<string>();
        outList.Add("num gibs: " + curGibs);
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        if (inHero.getWPN() != null) {
            // The assignment replaces any gib count the weapon already had, and a hero without a
            // weapon gets nothing.
            inHero.getWPN().explosiveGibs = GE_GameConst.getSkillVal_numIncendiaryGibs() + GE_GameConst.getSkillVal_numIncendiaryGibsInc() * skillRank;
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
