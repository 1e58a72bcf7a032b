/*
 * Passive skill that raises the hero's base move speed once by the per-rank value times the rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_QuickFoot : GE_BasePassiveSkill {

    public GE_PassiveSkill_QuickFoot() {

    }


    public override string getSkillDescription() {
        return "Your soldier runs faster now. We will not be administering a urine test.";
    }




    public override int getMaxRank() {
        return 20;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 1;
    }

    public override List<string> getStatsListCurrent() {
        // For example, a per-rank value of 0.05 at rank 2 shows "movement +10%".
        float val = GE_GameConst.getSkillVal_quickFoot() * skillRank * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("movement +" + val + "%");
        return outRes;
    }

    public override List<string> getStatsListNext() {
        float val = GE_GameConst.getSkillVal_quickFoot() * (skillRank+1) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("movement +" + val + "%");
        return outRes;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // The change is multiplicative, so at rank 0 speed is unchanged; with 0.05 at rank 2, a
        // speed of 4 becomes 4.4.
        inHero.moveSpeedBase *= 1f + GE_GameConst.getSkillVal_quickFoot() * (float)skillRank;
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
        
    }

}
