/*
 * Anti-air passive skill with up to 10 ranks at 3 points each. Unlike the weapon-multiplier
 * skills, it stores a bonus fraction on the hero instead of scaling the weapon, and the stat lists
 * show that fraction times 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PassiveSkill_AntiAir : GE_BasePassiveSkill {

    public GE_PassiveSkill_AntiAir() {
    }

    public override string getSkillDescription() {
        return "Make flying enemies wish they were never airborne with increased attack damage.";
    }

    public override int getMaxRank() {
        return 10;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass) {
        return 3;
    }

    public override List<string> getStatsListCurrent() {
        float curVal = GE_GameConst.getSkillVal_antiAirBonus() * skillRank * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curVal + "%");
        return outList;
    }

    public override List<string> getStatsListNext() {
        float curVal = GE_GameConst.getSkillVal_antiAirBonus() * (skillRank + 1) * 100.0f;
        List<string> outList = new List<string>();
        outList.Add("damage +" + curVal + "%");
        return outList;
    }

    public override void applyInitialEffect(GE_BaseHero inHero) {
        // This is an assignment, not an addition, so it replaces any earlier value: 0.1 per rank
        // at rank 3 stores 0.3, and the list shows about "damage +30%".
        inHero.airDamageBonus = GE_GameConst.getSkillVal_antiAirBonus() * skillRank;
    }

    public override void applyOngoingEffect(GE_BaseHero inHero) {
    }

}
