/*
 * Fire-damage passive with up to 15 ranks at 2 points each, built like the energy adept skill. The
 * stat lists show the per-rank total as a percent, and applyInitialEffect scales the weapon's fire
 * damage by it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_FireAdept : GE_BasePassiveSkill {

    public GE_PassiveSkill_FireAdept() {
    }

    public override string getSkillDescription() {
        return "Increased fire damage - now with a free pack of marshmallows!";
    }

    public override int getMaxRank() {
        return 15;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 2;
    }

    public override List<string> getStatsListCurrent() {
        float cur = GE_GameConst.getSkillVal_fireAdept() * skillRank * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("damage +" + cur + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float cur = GE_GameConst.getSkillVal_fireAdept() * (skillRank + 1) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("damage +" + cur + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // Skips heroes without a weapon and weapons with no fire damage. Otherwise, 8 fire damage
        // with 0.05 per rank at rank 4 becomes 9.6.
        if (inHero.getWPN() != null && inHero.getWPN().fireDamage > 0) {
            inHero.getWPN().fireDamage *= (1.0f + GE_GameConst.getSkillVal_fireAdept() * skillRank);
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
