/*
 * Passive skill that scales the equipped weapon's physical damage once by a per-rank percentage;
 * it has no ongoing effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_ImpactAdept : GE_BasePassiveSkill {

    public GE_PassiveSkill_ImpactAdept() {

    }

    public override string getSkillDescription() {
        return "All that time at the shooting range has paid off! Equipped impact weapons do extra damage.";
    }


    public override int getMaxRank() {
        return 15;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 2;
    }

    public override List<string> getStatsListCurrent() {
        // The shown percentage is the per-rank value times the rank, e.g. 0.02 at rank 5 gives
        // 10%.
        float val = GE_GameConst.getSkillVal_impactAdept() * skillRank * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("damage +" + val + "%");
        return outRes;
    }

    public override List<string> getStatsListNext() {
        float val = GE_GameConst.getSkillVal_impactAdept() * (skillRank+1) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("damage +" + val + "%");
        return outRes;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // Weapons with no physical damage are left alone. Otherwise damage is multiplied, e.g. 40
        // becomes 44 with 0.02 at rank 5.
        if (inHero.getWPN() != null && inHero.getWPN().physicalDamage > 0f) {
            inHero.getWPN().physicalDamage *= 1f + GE_GameConst.getSkillVal_impactAdept() * (float)skillRank;

        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
        
    }


}
