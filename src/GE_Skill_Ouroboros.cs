/*
 * Damage-to-attack conversion passive with up to 10 ranks at 5 points each. Instead of changing
 * stats directly, applyInitialEffect attaches a non-expiring affector to the hero, carrying the
 * absorb fraction and the rank. The stat lists also show a max boost made of a base plus a
 * per-rank increment. That boost is not passed to the affector; only the rank is.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_Ouroboros : GE_BasePassiveSkill {

    public GE_PassiveSkill_Ouroboros() {
    }

    public override string getSkillDescription() {
        return "A portion of your damage taken is added to your next attack. Best served cold.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 5;
    }

    public override List<string> getStatsListCurrent() {
        float ap = (GE_GameConst.getSkillVal_ouroborosAbsorbP() * skillRank);
        // The max boost grows linearly: base 20 plus 5 per rank at rank 2 gives 30. Both values
        // are rounded only for display.
        float max = (GE_GameConst.getSkillVal_ouroborosMaxBoost() + (skillRank * GE_GameConst.getSkillVal_ouroborosMaxBoostInc()));
        List<string> outList = new List<string>();
        outList.Add("convert " + Mathf.Round((ap * 100f)) + "% damage");
        outList.Add("max boost: " + Mathf.Round(max));
        return outList;
    }

    public override List<string> getStatsListNext() {
        float ap = (GE_GameConst.getSkillVal_ouroborosAbsorbP() * (skillRank + 1));
        float max = (GE_GameConst.getSkillVal_ouroborosMaxBoost() + ((skillRank + 1) * GE_GameConst.getSkillVal_ouroborosMaxBoostInc()));
        List<string> outList = new List<string>();
        outList.Add("convert " + Mathf.Round((ap * 100f)) + "% damage");
        outList.Add("max boost: " + Mathf.Round(max));
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        GE_UnitAffector_Ouroboros newAffector = new GE_UnitAffector_Ouroboros();
        newAffector.dmgAbsorbP = (GE_GameConst.getSkillVal_ouroborosAbsorbP() * skillRank);
        newAffector.autoExpire = false;
        newAffector.effectRank = skillRank;
        // The affector is created fresh on each call and handed to the hero, which takes it over
        // from here.
        inHero.addAffector(newAffector);
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
