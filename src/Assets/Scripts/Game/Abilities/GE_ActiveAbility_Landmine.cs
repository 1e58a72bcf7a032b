/*
 * Defines a targeted ability that deploys a physical-damage land mine. The chosen point must pass
 * the unit manager's move-position check. If it does, the base step runs, the map deploys the
 * mine, its physical damage is set from the rank, and the hero becomes its owner and keeps it in
 * its mine list. An invalid point shows a HUD message for 2 and cancels prep instead.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_Landmine : GE_BaseActiveAbility
{
    public GE_ActiveAbility_Landmine() : base()
    {
    }
    #region override functions

    public override string getSkillDescription()
    {
        return "This mine deals so much impact damage your enemies will wish they joined the air force instead.";
    }

    public override int getMaxRank()
    {
        return 5;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 1;
    }

    public override List<string> getStatsListCurrent()
    {
        // Damage preview is base plus increment times rank. For example, 100 + 25 * 2 = 150, and
        // the next-rank line would show 175.
        float duration = GE_GameConst.getSkillVal_landMineDMG() + GE_GameConst.getSkillVal_landMineDMGInc() * (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("damage: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_landMineDMG() + GE_GameConst.getSkillVal_landMineDMGInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("damage: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        preppedDescription = "Landmine --- select location";
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        if (GE_SubSys_UnitManager.instance.validateTargetMovePosition(inLocation))
        {
            base.executeActiveEffect( inLocation, screenPosition);
            GE_LandMine mine = GE_GameMap.instance.deployLandMine(inLocation);
            // This matches the preview exactly, since no hero modifier applies to mine damage.
            mine.dmgPhysical = GE_GameConst.getSkillVal_landMineDMG() + GE_GameConst.getSkillVal_landMineDMGInc() * skillRank;
            mine.projectileOwner = heroUnit;
            heroUnit.addLandMineToList(mine);
        }
        else
        {
            UI_Screen_Gameplay.instance.setCustomHUDMSG("invalid location", 2f);
            base.canclePrep();
        }

    }

    #endregion
}
