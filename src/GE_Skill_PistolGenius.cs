/*
 * Pistol passive with up to 10 ranks at 3 points each, raising damage, critical chance and firing
 * rate per rank. The stat lists show the damage and crit totals as percents and the rate as rounds
 * per second. applyInitialEffect applies all three only when the equipped weapon's class is
 * pistol.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_PistolGenius : GE_BasePassiveSkill {

    public GE_PassiveSkill_PistolGenius() {
    }

    public override string getSkillDescription() {
        return "Your handgun skills will have your enemies asking \"Do we feel lucky?\"";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float curValD = GE_GameConst.getSkillVal_pistolGenius_DMG() * skillRank;
        float curValC = GE_GameConst.getSkillVal_pistolGenius_crit() * skillRank;
        float curValRPS = GE_GameConst.getSkillVal_pistolGenius_RPS() * skillRank;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curValD * 100 + "%");
        outList.Add("critical +" + curValC * 100 + "%");
        outList.Add("Rounds / Sec +" + curValRPS);
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curValD = GE_GameConst.getSkillVal_pistolGenius_DMG() * (skillRank + 1);
        float curValC = GE_GameConst.getSkillVal_pistolGenius_crit() * (skillRank + 1);
        float curValRPS = GE_GameConst.getSkillVal_pistolGenius_RPS() * (skillRank + 1);
        List<string> outList = new List<string>();
        outList.Add("damage +" + curValD * 100 + "%");
        outList.Add("critical +" + curValC * 100 + "%");
        outList.Add("Rounds / Sec +" + curValRPS);
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        if (inHero.getWPN().weaponClass == ENUM_weaponClass.pistol) {
            inHero.getWPN().criticlChance += GE_GameConst.getSkillVal_pistolGenius_crit() * skillRank;
            // One damage factor is applied to all three damage types. A weapon with 10 physical
            // and 4 fire damage, at 0.05 per rank and rank 2, ends with 11 and 4.4.
            inHero.getWPN().physicalDamage *= (1.0f + GE_GameConst.getSkillVal_pistolGenius_DMG() * skillRank);
            inHero.getWPN().energyDamage *= (1.0f + GE_GameConst.getSkillVal_pistolGenius_DMG() * skillRank);
            inHero.getWPN().fireDamage *= (1.0f + GE_GameConst.getSkillVal_pistolGenius_DMG() * skillRank);
            // The rate is added, not multiplied: 0.1 rounds per second per rank at rank 5 adds
            // 0.5.
            inHero.getWPN().roundsPerSec += GE_GameConst.getSkillVal_pistolGenius_RPS() * skillRank;
            // Reload time is raised to a floor of 0.1. Values already at or above it are left as
            // they are.
            if (inHero.getWPN().reloadTime < 0.1f) {
                inHero.getWPN().reloadTime = 0.1f;
            }
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
