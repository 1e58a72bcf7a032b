/*
 * Passive skill that scales the equipped weapon's critical chance once by a per-rank factor.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_SharpShooter : GE_BasePassiveSkill {

    public GE_PassiveSkill_SharpShooter() {

    }

    public override string getSkillDescription() {
        return "You've got even more chances to make 'em pay with a critical hit. Don't waste them.";
    }


    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 2;
    }

    public override List<string> getStatsListCurrent() {
        float val = GE_GameConst.getSkillVal_sharpShooter() * skillRank * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("critical +" + val + "%");
        return outRes;
    }

    public override List<string> getStatsListNext() {
        float val = GE_GameConst.getSkillVal_sharpShooter() * (skillRank + 1) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("critical +" + val + "%");
        return outRes;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // A hero without a weapon is unaffected.
        if (inHero.getWPN() != null) {
            // The chance is multiplied, not added to, so the shown percentage is relative: a 0.2
            // chance with 0.05 at rank 6 becomes 0.2 × 1.3 = 0.26.
            inHero.getWPN().criticlChance *= 1f + GE_GameConst.getSkillVal_sharpShooter() * skillRank;
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
        
    }

}
