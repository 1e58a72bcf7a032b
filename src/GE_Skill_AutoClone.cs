/*
 * Single-rank, 15-point passive whose applyInitialEffect only sets the hero's clone-on-death flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_AutoClone : GE_BasePassiveSkill {

    public GE_PassiveSkill_AutoClone() {
    }

    public override string getSkillDescription() {
        return "If the scientest is killed, he is replaced by an autonomous clone for the duration of the mission.";
    }

    public override int getMaxRank() {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 15;
    }

    public override List<string> getStatsListCurrent() {
        // There are no per-rank numbers, so both stat lists return null rather than an empty list,
        // and callers must handle null.
        return null;
    }

    public override List<string> getStatsListNext() {
        return null;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        inHero.cloneOnDeath = true;
    }

}
