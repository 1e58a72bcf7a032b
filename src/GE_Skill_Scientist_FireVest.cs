/*
 * Burn-damage reduction passive with up to 10 ranks at 3 points each. It subtracts the shared vest
 * constant times rank from the hero's fire damage multiplier, and the stat lists show that amount
 * as a percent reduction. The description appends the GE_GameData trademark string.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_FlameVest : GE_BasePassiveSkill {

    public GE_PassiveSkill_FlameVest() {
    }

    public override string getSkillDescription() {
        return "You've got reduced damage from burning, thanks to HEROCORP" + GE_GameData.TM + "'s SPF 8000+ Sunscreen.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float cur = GE_GameConst.getSkillVal_experimentalist() * skillRank * 100.0f;
        List<string> outList = new List<string>();
        outList.Add(cur + "% reduction");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float cur = GE_GameConst.getSkillVal_experimentalist() * (skillRank + 1) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add(cur + "% reduction");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        inHero.fire_dmg_multiplyer -= GE_GameConst.getSkillVal_experimentalist() * skillRank;
        // The floor of 0.01 stops the multiplier from reaching zero or going negative once rank
        // times the constant reaches its starting value.
        if (inHero.fire_dmg_multiplyer < 0.01f) { inHero.fire_dmg_multiplyer = 0.01f; }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
