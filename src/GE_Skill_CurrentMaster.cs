/*
 * Energy-weapon passive with up to 10 ranks at 6 points each, giving both a damage bonus and a
 * critical-chance bonus per rank. The stat lists show both, flooring the crit percent but not the
 * damage percent. applyInitialEffect applies them only when the equipped weapon deals some energy
 * damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_CurrentMaster : GE_BasePassiveSkill {

    public GE_PassiveSkill_CurrentMaster() {
    }

    public override string getSkillDescription() {
        return "Set phasers to 'KILL'! You deal extra damage with equipped energy weapons";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 6;
    }

    public override List<string> getStatsListCurrent() {
        float curValD = GE_GameConst.getSkillVal_currentMasterDMG() * skillRank;
        float curValC = GE_GameConst.getSkillVal_currentMasterCrit() * skillRank;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curValD * 100 + "%");
        // Floor drops the fraction, so a crit total of 0.075 shows as 7%, not 7.5%.
        outList.Add("critical chance +" + Mathf.Floor(curValC * 100) + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curValD = GE_GameConst.getSkillVal_currentMasterDMG() * (skillRank + 1);
        float curValC = GE_GameConst.getSkillVal_currentMasterCrit() * (skillRank + 1);
        List<string> outList = new List<string>();
        outList.Add("damage +" + curValD * 100 + "%");
        outList.Add("critical chance +" + Mathf.Floor(curValC * 100) + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // The null check comes first, so a hero without a weapon skips the bonus instead of
        // throwing.
        if (inHero.getWPN() != null && inHero.getWPN().energyDamage > 0) {
            inHero.augmentWpnDamage(1.0f + GE_GameConst.getSkillVal_currentMasterDMG() * skillRank);
            inHero.getWPN().criticlChance += GE_GameConst.getSkillVal_currentMasterCrit() * skillRank;
        }
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
