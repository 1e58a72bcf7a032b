/*
 * Passive skill that, once its ongoing effect is active, raises a hero's damage multiplier
 * whenever the hero's current target is an enemy threatening the HQ. The display strings show the
 * bonus as a percentage for the current rank and for the next rank.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_HQDefender : GE_BasePassiveSkill {

    public GE_PassiveSkill_HQDefender() {

    }

    public override string getSkillDescription() {
        return "Bad guys at your door? Not for long! Deal extra damage to anyone attacking your base.";
    }


    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 2;
    }

    public override List<string> getStatsListCurrent() {
        // The bonus is a base value plus a per-rank increment, e.g. a base of 0.1 and an increment
        // of 0.02 at rank 3 give (0.1 + 0.06) × 100 = 16%; it is nonzero even at rank 0.
        float val = (GE_GameConst.getSkillVal_hqDefenderBoost() + skillRank * GE_GameConst.getSkillVal_hqDefenderBoostInc()) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("damage +" + val + "%");
        return outRes;
    }

    public override List<string> getStatsListNext() {
        float val = (GE_GameConst.getSkillVal_hqDefenderBoost() + (skillRank + 1) * GE_GameConst.getSkillVal_hqDefenderBoostInc()) * 100f;
        List<string> outRes = new List<string>();
        outRes.Add("damage +" + val + "%");
        return outRes;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // Changes no stats; it only sets the flag that marks this skill as having an ongoing
        // effect.
        hasOnGoingEffect = true;
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
        if (inHero.getAggressionTarget() != null) {
            GE_BaseEnemy beTarg = inHero.getAggressionTarget() as GE_BaseEnemy;
            if (beTarg != null) {
                // Targets that are not GE_BaseEnemy, or are not threatening the HQ, give no bonus.
                if(beTarg.isThreateningHQ) {
                    inHero.arbitraryDynamicDMGBonusMultipier += GE_GameConst.getSkillVal_hqDefenderBoost() + skillRank * GE_GameConst.getSkillVal_hqDefenderBoostInc();
                }
            }
        }
    }


}
