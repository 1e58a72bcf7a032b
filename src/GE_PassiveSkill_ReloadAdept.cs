/*
 * Passive skill that shortens the equipped weapon's reload time once, in proportion to rank, with
 * a floor of 0.1.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_ReloadAdept : GE_BasePassiveSkill {

    public GE_PassiveSkill_ReloadAdept() {

    }


    public override string getSkillDescription() {
        return "Increases reload speed and typing skills. Important for post-war reports.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 1;
    }

    public override List<string> getStatsListCurrent() {
        float val = GE_GameConst.getSkillVal_reloadAdept() * skillRank * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("reload speed +" + val + "%");
        return outRes;
    }

    public override List<string> getStatsListNext() {
        float val = GE_GameConst.getSkillVal_reloadAdept() * (skillRank + 1) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("reload speed +" + val + "%");
        return outRes;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // A hero without a weapon is unaffected.
        if (inHero.getWPN() != null) {
            // The factor is 1 - value × rank, e.g. 0.05 at rank 4 gives 0.8, so a 2.0 reload
            // becomes 1.6.
            inHero.getWPN().reloadTime *= 1f - GE_GameConst.getSkillVal_reloadAdept() *(float)skillRank;
            // The floor stops high ranks from driving reload time to 0 or below, which happens
            // when the factor reaches 0 or goes negative.
            if (inHero.getWPN().reloadTime < 0.1f) {
                inHero.getWPN().reloadTime = 0.1f;
            }
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
        
    }
}
