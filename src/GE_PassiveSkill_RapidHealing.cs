/*
 * Passive skill that increases the hero's heal speed once by the per-rank value times the rank; it
 * costs 3 for every hero class.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_RapidHealing : GE_BasePassiveSkill {

    public GE_PassiveSkill_RapidHealing() {

    }

    public override string getSkillDescription() {
        return "Increases the soldier's rate of healing. Note: Cannot mend a broken heart.";
    }


    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float val = GE_GameConst.getSkillVal_rapidHealing() * skillRank * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("healing +" + val + "%");
        return outRes;
    }

    public override List<string> getStatsListNext() {
        // Uses rank + 1, so comparing this list with the current one shows what one more rank
        // adds.
        float val = GE_GameConst.getSkillVal_rapidHealing() * (skillRank + 1) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("healing +" + val + "%");
        return outRes;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // healSpeed is multiplied by 1 + value × rank, e.g. 0.1 at rank 3 gives ×1.3.
        inHero.healSpeed *= 1f + GE_GameConst.getSkillVal_rapidHealing() * (float)skillRank;
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
        
    }
}
