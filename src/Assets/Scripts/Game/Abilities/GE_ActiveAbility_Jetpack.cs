/*
 * Defines the Rocketeer jetpack, a single-rank targeted ability that asks the hero to fly to the
 * chosen location. The base step runs only when useJetpack reports success. A false result shows a
 * HUD message and cancels prep.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class GE_ActiveAbility_Jetpack : GE_BaseActiveAbility
{
    //target a location and have this unit move there instantly (cooloff timer)

    public GE_ActiveAbility_Jetpack() : base()
    {

    }

    #region override functions

    public override string getSkillDescription()
    {
        return "Thanks to the HEROCORP" + GE_GameData.TM + " Personal Jetpack, walking is now officially for 'suckers'!";
    }

    public override int getMaxRank()
    {
        return 1;
    }

    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    {
        return 1;
    }

    /// <summary>
    /// Nothing scales with rank, so both stat methods return null and callers must cope with that.
    /// </summary>
    public override List<string> getStatsListCurrent()
    {
        return null;
    }
    public override List<string> getStatsListNext()
    {
        return null;
    }

    public override void init()
    {
        base.init();
        requiresTarget = true;
        cooloffDuration = 10.0f;
        preppedDescription = "Jetpack --- select destination";
        requiresTarget = true;
    }

    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        // For a hero that is not a GE_Hero_Rocketeer the cast is null, and the method returns
        // without running the base step or cancelling prep.
        GE_Hero_Rocketeer returnMe = (heroUnit as GE_Hero_Rocketeer);
        if (returnMe != null)
        {
            if (returnMe.useJetpack(inLocation))
            {
                base.executeActiveEffect(inLocation, screenPosition);
            }
            else
            {
                UI_Screen_Gameplay.instance.setCustomHUDMSG("invalid location", 2f);
                base.canclePrep();
            }
        }
    }

    #endregion
}
