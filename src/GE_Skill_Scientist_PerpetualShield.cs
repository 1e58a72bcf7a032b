/*
 * One-rank, 5-point passive whose apply hooks are both empty and whose stat lists return null. The
 * class itself only supplies the description, rank cap and cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_PerpetualShield : GE_BasePassiveSkill {

    public GE_PassiveSkill_PerpetualShield() {
    }

    public override string getSkillDescription() {
        return "The scientist's repair gun can keep a shield active indefinitely.";
    }

    public override int getMaxRank() {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 5;
    }

    public override List<string> getStatsListCurrent() {
        // Null here means there are no stat lines to show.
        return null;
    }

    public override List<string> getStatsListNext() {
        return null;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
