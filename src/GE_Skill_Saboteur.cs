/*
 * Sabotage passive with up to 5 ranks at 3 points each that applies only to saboteur heroes, by
 * handing the hero its rank. The stat lists compute a base plus per-rank weakening fraction and
 * show it as a percent, with a fixed 5-second duration in the text.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_Sabotage : GE_BasePassiveSkill {

    public GE_PassiveSkill_Sabotage() {
    }

    public override string getSkillDescription() {
        return "Some cheeky devil switched your target enemy's ammo for foam darts and now their weapon is temporarily weakened!";
    }

    public override int getMaxRank() {
        return 5;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        // Base 0.2 plus 0.05 per rank at rank 2 gives 0.3, shown as "weaken 30% for 5 seconds".
        // The duration here is only text.
        float curSabV = (GE_GameConst.getSkillVal_sabotageVal() + skillRank * GE_GameConst.getSkillVal_sabotageValInc()) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("weaken " + curSabV + "% for 5 seconds");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curSabV = (GE_GameConst.getSkillVal_sabotageVal() + (skillRank + 1) * GE_GameConst.getSkillVal_sabotageValInc()) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("weaken " + curSabV + "% for 5 seconds");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        GE_Hero_Saboteur thisHero = inHero as GE_Hero_Saboteur;
        if (thisHero != null) {
            thisHero.sabotageRank = skillRank;
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
