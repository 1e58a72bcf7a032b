/*
 * One-rank, 16-point passive for rocketeer heroes that sets their HQ guide assist flag when
 * applied. It has no numeric values, so both stat lists return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_HQGuideAssist : GE_BasePassiveSkill {

    public GE_PassiveSkill_HQGuideAssist() {
    }

    public override string getSkillDescription() {
        return "You can see your house from here! Target enemies attacking your HQ from anywhere.";
    }

    public override int getMaxRank() {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 16;
    }

    public override List<string> getStatsListCurrent() {
        return null;
    }

    public override List<string> getStatsListNext() {
        return null;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // Other hero classes fail the cast and are left untouched, so for them this method has no
        // effect.
        GE_Hero_Rocketeer thisHero = inHero as GE_Hero_Rocketeer;
        if (thisHero != null) {
            thisHero.hasHQGuideAssist = true;
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
