/*
 * One-rank, 9-point passive that copies its rank into the hero's repair-gun blackhat level field
 * and offers no numeric preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_Blackhat : GE_BasePassiveSkill {

    public GE_PassiveSkill_Blackhat() {
    }

    public override string getSkillDescription() {
        return "Supercharge any mines you deploy, while also painting it a trendy matte black color.";
    }

    public override int getMaxRank() {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 9;
    }

    public override List<string> getStatsListCurrent() {
        return null;
    }

    public override List<string> getStatsListNext() {
        return null;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // The rank itself is stored, so an unranked skill writes 0 and rank 1 writes 1.
        inHero.repairGunBlackhatLevel = skillRank;
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
