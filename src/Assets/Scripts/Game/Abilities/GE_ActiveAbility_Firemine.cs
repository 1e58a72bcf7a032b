/*
 * Defines a targeted ability that deploys a fire mine at a chosen ground position. The unit
 * manager's move-position validation checks the position first. A valid spot runs the base step,
 * deploys the mine, sets its fire damage from the rank and registers it with the hero. An invalid
 * spot shows a HUD message and cancels prep.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_Firemine : GE_BaseActiveAbility
{
    public GE_ActiveAbility_Firemine() : base()
    {
    }
   
    #region override functions

    public override string getSkillDescription()
    {
        return "Your enemies will be hotfooting it if they step on this explosive fire mine!";
    }

    public override int getMaxRank()
    {
        return 5;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 3;
    }

    public override List<string> getStatsListCurrent()
    {
        // The local named duration holds fire damage here: base plus increment times rank, for
        // example 50 + 10 * 2 = 70.
        float duration = GE_GameConst.getSkillVal_fireMineDMG() + GE_GameConst.getSkillVal_fireMineDMGInc()* (skillRank);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("damage: " + duration);
        return outputStrings;
    }
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_fireMineDMG() + GE_GameConst.getSkillVal_fireMineDMGInc() * (skillRank + 1);
        List<string> outputStrings = new List<string>();
        outputStrings.Add("damage: " + duration);
        return outputStrings;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        preppedDescription = "Firemine --- select location";
    }

    public override void executeActiveEffect( Vector3 inLocation, Vector3 screenPosition)
    {
        if (GE_SubSys_UnitManager.instance.validateTargetMovePosition(inLocation))
        {
            base.executeActiveEffect( inLocation, screenPosition);
            GE_LandMine mine = GE_GameMap.instance.deployFireMine(inLocation);
            // No hero modifier scales this damage, so it always equals the current stat line.
            mine.dmgFire = GE_GameConst.getSkillVal_fireMineDMG() + GE_GameConst.getSkillVal_fireMineDMGInc() * skillRank;
            mine.projectileOwner = heroUnit;
            // Setting the owner and adding the mine to the hero's list ties the deployed mine to
            // this hero.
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
