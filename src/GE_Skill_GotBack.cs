/*
 * One-rank, 12-point passive that only affects rocketeer heroes, by setting their got-back flag.
 * It has no numeric preview, so both stat lists return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_GotBack : GE_BasePassiveSkill {

    public GE_PassiveSkill_GotBack() {
    }

    public override string getSkillDescription() {
        return "I got your back, bro! If your buddies are getting attacked, you can target that enemy from anywhere.";
    }

    public override int getMaxRank() {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 12;
    }

    public override List<string> getStatsListCurrent() {
        return null;
    }

    public override List<string> getStatsListNext() {
        return null;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // The as-cast yields null for any other hero class, so the skill is ignored for them
        // instead of throwing.
        GE_Hero_Rocketeer thisHero = inHero as GE_Hero_Rocketeer;
        if (thisHero != null) {
            thisHero.hasGotBack = true;
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
