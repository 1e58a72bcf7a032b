/*
 * Defines the hero's active abilities as subclasses of GE_BaseActiveAbility, each overriding the
 * same set of methods. Every stat is a base constant from GE_GameConst plus a per-rank increment
 * times skillRank. The current-stats list uses skillRank, the next-stats list uses skillRank + 1,
 * and executeActiveEffect recomputes the same formula when the ability fires. init always runs the
 * base init first and then sets per-ability fields such as cooloffDuration, requiresTarget and
 * preppedDescription. The wave, bomb, drone and self-affector abilities run the base
 * executeActiveEffect first and then spawn their effect, while InstaRepair, ShieldDeploy and
 * Ultratower run it only after a valid target is found, and otherwise show a HUD message and call
 * canclePrep.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Generic;

/// <summary>
/// Sends a berserk blast wave out from the hero. The wave is given only the rank and its radius and
/// duration, not the percentages computed for the stat lines.
/// </summary>
public class GE_ActiveAbility_BerserkWave : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_BerserkWave()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "You drive the boys crazy! All allies within range enter beserk mode for 15 seconds."; }
    
    // unique to the ability
    public override int getMaxRank()
    { return 5; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 5; }
    
    public override List<string> getStatsListCurrent()
    {
        // Fire-rate bonus is base plus increment times rank, shown as a percentage and rounded
        // when added to the list; e.g. a base of 0.2 and an increment of 0.05 at rank 2 give 0.3,
        // shown as "fire rate +30%".
        float fireRatePerc = (GE_GameConst.getSkillVal_berserkWPNTimeBoost() + GE_GameConst.getSkillVal_berserkWPNTimeBoostInc() * skillRank) * 100.0f;
        // The 1 is subtracted after the rank term is added, so the total is treated as a
        // multiplier and shown as an increase; e.g. a total of 1.25 becomes 0.25 and reads "move
        // speed +25%".
        float moveSpeedPerc = (GE_GameConst.getSkillVal_berserkMoveSpeed() + GE_GameConst.getSkillVal_berserkMoveSpeedInc() * skillRank - 1) * 100.0f;
        
        List<string> lines = new List<string>();
        lines.Add("fire rate +" + Mathf.Round(fireRatePerc) + "%");
        lines.Add("move speed +" + Mathf.Round(moveSpeedPerc) + "%");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        // Same two formulas as the current list, evaluated one rank higher so the UI can preview
        // the next upgrade.
        float fireRatePerc = (GE_GameConst.getSkillVal_berserkWPNTimeBoost() + GE_GameConst.getSkillVal_berserkWPNTimeBoostInc() * (skillRank + 1)) * 100.0f;
        float moveSpeedPerc = (GE_GameConst.getSkillVal_berserkMoveSpeed() + GE_GameConst.getSkillVal_berserkMoveSpeedInc() * (skillRank + 1) - 1) * 100.0f;
        
        List<string> lines = new List<string>();
        lines.Add("fire rate +" + Mathf.Round(fireRatePerc) + "%");
        lines.Add("move speed +" + Mathf.Round(moveSpeedPerc) + "%");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // Set after base.init so this 100-second value replaces whatever the base assigned.
        cooloffDuration = 100.0f;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);

        // The wave is centred on the hero's own position; inLocation is not used by this ability.
        GE_DynamicForce_BlastWave blastWave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.heroBerserk);
        
        blastWave.effectRank = skillRank;
        // Scales whatever default radius the spawned wave came with; a modifier of 1.2 makes it
        // 20% wider.
        blastWave.blastRadiusMax *= heroUnit.skillRadiusModifier;
        // The 15 seconds from the description, stretched by the hero's duration modifier; e.g. a
        // modifier of 1.5 gives 22.5 seconds.
        blastWave.effectDuration = 15 * heroUnit.skillDurationModifier;
    }
}

/// <summary>
/// Spawns a healing blast wave around the hero whose radius grows with rank.
/// </summary>
public class GE_ActiveAbility_HealWave : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_HealWave()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Who needs years of medical school? Fully heal all allies in range."; }
    
    // unique to the ability
    public override int getMaxRank()
    { return 5; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 5; }
    
    public override List<string> getStatsListCurrent()
    {
        // The displayed radius is the unscaled value; the wave itself uses twice this and then the
        // hero's radius modifier.
        float range = GE_GameConst.getSkillVal_healWaveRadius() + GE_GameConst.getSkillVal_healWaveRadiusInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("wave radius: " + range);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float range = GE_GameConst.getSkillVal_healWaveRadius() + GE_GameConst.getSkillVal_healWaveRadiusInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("wave radius: " + range);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // Shorter 50-second cooloff than the other wave abilities in this group.
        cooloffDuration = 50.0f;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        GE_DynamicForce_BlastWave blastWave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.healHeroes);
        // Doubled from the listed radius; e.g. a radius of 5 and an increment of 1 at rank 2 give
        // (5 + 2) * 2 = 14.
        blastWave.blastRadiusMax = (GE_GameConst.getSkillVal_healWaveRadius() + GE_GameConst.getSkillVal_healWaveRadiusInc() * skillRank) * 2;
        // The modifier is applied after doubling, so 14 with a modifier of 1.5 becomes 21.
        blastWave.blastRadiusMax *= heroUnit.skillRadiusModifier;
    }
}

/// <summary>
/// Gives the hero a timed GE_UnitAffector_FluxReversalShield that carries the ability's rank.
/// </summary>
public class GE_ActiveAbility_Rebounder : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_Rebounder()
        : base()
    {
    }

    public override string getSkillDescription()
    { return "You are rubber, the enemy is glue. Return all damage received back to the attacker."; }

    // unique to the ability
    public override int getMaxRank()
    { return 5; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 3; }
    
    public override List<string> getStatsListCurrent()
    {
        float dmgReturned = GE_GameConst.getSkillVal_rebounderPercent() + skillRank * GE_GameConst.getSkillVal_rebounderPercentInc();
        
        List<string> lines = new List<string>();
        // Fixed text; the reduction shown here is not computed from rank or any constant.
        lines.Add("50% dmg reduction");
        // The float is printed without rounding; e.g. 0.5 plus 2 ranks of 0.1 prints "70% dmg
        // returned", though float error can add extra digits.
        lines.Add((dmgReturned * 100.0f) + "% dmg returned");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float dmgReturned = GE_GameConst.getSkillVal_rebounderPercent() + (skillRank + 1) * GE_GameConst.getSkillVal_rebounderPercentInc();

        List<string> lines = new List<string>();
        lines.Add("50% dmg reduction");
        lines.Add((dmgReturned * 100.0f) + "% dmg returned");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        cooloffDuration = 90.0f;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        // A new affector is created on each cast and attached to the hero, not to a target.
        GE_UnitAffector_FluxReversalShield ufm = new GE_UnitAffector_FluxReversalShield();
        // Base lifespan is 30 seconds scaled by the hero's duration modifier.
        ufm.effectLifespan = 30.0f * heroUnit.skillDurationModifier;
        ufm.effectRank = this.skillRank;
        heroUnit.addAffector(ufm);
    }
}

/// <summary>
/// Spawns a shock wave from the hero that deals energy damage and applies a slow, with duration and
/// damage growing by rank.
/// </summary>
public class GE_ActiveAbility_ShockWave : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_ShockWave()
        : base()
    {
    }

    public override string getSkillDescription()
    { return "How does energy damage and slowdwon of enemies sound? Pretty good, right?"; }

    // unique to the ability
    public override int getMaxRank()
    { return 20; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 1; }
    
    public override List<string> getStatsListCurrent()
    {
        float effectDuration = GE_GameConst.getSkillVal_shockWaveSlowDuration() + GE_GameConst.getSkillVal_shockWaveSlowDurationInc() * skillRank;
        float energyDmg = GE_GameConst.getSkillVal_shockWaveDMG() + GE_GameConst.getSkillVal_shockWaveDMGInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + effectDuration);
        lines.Add("damage: " + energyDmg);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float effectDuration = GE_GameConst.getSkillVal_shockWaveSlowDuration() + GE_GameConst.getSkillVal_shockWaveSlowDurationInc() * (skillRank + 1);
        float energyDmg = GE_GameConst.getSkillVal_shockWaveDMG() + GE_GameConst.getSkillVal_shockWaveDMGInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + effectDuration);
        lines.Add("damage: " + energyDmg);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        // No cooloffDuration is set, so this ability keeps whatever value base.init assigns.
        base.init();
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        GE_DynamicForce_BlastWave blastWave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.shock);
        // The radius does not grow with rank; only the slow duration and the damage scale with
        // skillRank.
        blastWave.blastRadiusMax = GE_GameConst.getSkillVal_shockWaveRadius() * 2;
        // Same duration formula as the stat lines, then scaled by the hero's duration modifier.
        blastWave.effectDuration = (GE_GameConst.getSkillVal_shockWaveSlowDuration() + GE_GameConst.getSkillVal_shockWaveSlowDurationInc() * skillRank) * heroUnit.skillDurationModifier;
        // A fixed slow value that is the same at every rank.
        blastWave.slowAmount = 0.01f;
        blastWave.energyDMG = GE_GameConst.getSkillVal_shockWaveDMG() + GE_GameConst.getSkillVal_shockWaveDMGInc() * skillRank;
        // The modifier is applied after the doubled base radius.
        blastWave.blastRadiusMax *= heroUnit.skillRadiusModifier;
        // Unlike the other waves here, this one records the hero as its source.
        blastWave.sourceUnit = heroUnit;
    }
}

/// <summary>
/// Calls a bomb strike on the chosen ground point, with the bomb count growing by rank.
/// </summary>
public class GE_ActiveAbility_Deathpocalypse : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_Deathpocalypse()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Show them you really care with a mixed gift basket of bombs delivered from the sky."; }

    // unique to the ability
    public override int getMaxRank()
    { return 10; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 6; }
    
    public override List<string> getStatsListCurrent()
    {
        // Integer arithmetic keeps the count whole; e.g. a base of 10 and an increment of 2 at
        // rank 3 give 16 bombs.
        int numBombs = GE_GameConst.getSkillVal_deathpocalypseNumBombs() + GE_GameConst.getSkillVal_deathpocalypseNumBombsInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        int numBombs = GE_GameConst.getSkillVal_deathpocalypseNumBombs() + GE_GameConst.getSkillVal_deathpocalypseNumBombsInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // The strike lands at inLocation, so this ability is flagged as needing a target.
        requiresTarget = true;
        preppedDescription = "Deathpocalypse --- select ground target for unfriendly devastation";
        // At 180 seconds, this cooloff ties with Shield Wave as the second longest in the group,
        // after Air Support.
        cooloffDuration = 180.0f;
        requiresTarget = true;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        // Recomputed from the same formula as the stat lines so the count spawned matches the
        // count displayed.
        int numBombs = GE_GameConst.getSkillVal_deathpocalypseNumBombs() + GE_GameConst.getSkillVal_deathpocalypseNumBombsInc() * skillRank;
        
        // The string key selects the kind of strike that spawnBombStrikeAtLocation produces.
        GE_GameMap.instance.spawnBombStrikeAtLocation(inLocation, "deathpocalypse", numBombs);
    }
}

/// <summary>
/// Ground-targeted energy bomb strike whose bomb count rises with rank.
/// </summary>
public class GE_ActiveAbility_Electrobomb : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_Electrobomb()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Leave your enemies thunderstruck with this heavy-duty volley of energy bombs"; }

    // unique to the ability
    public override int getMaxRank()
    { return 15; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 1; }
        
    public override List<string> getStatsListCurrent()
    {
        int numBombs = GE_GameConst.getSkillVal_electroBombNumBombs() + GE_GameConst.getSkillVal_electroBombNumBombsInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        int numBombs = GE_GameConst.getSkillVal_electroBombNumBombs() + GE_GameConst.getSkillVal_electroBombNumBombsInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // Needs a ground target because the strike is placed at inLocation.
        requiresTarget = true;
        
        cooloffDuration = 120.0f;
        
        preppedDescription = "Electrobomb --- select ground location";
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        // Same formula as the stat lines, so the preview and the actual strike agree.
        int numBombs = GE_GameConst.getSkillVal_electroBombNumBombs() + GE_GameConst.getSkillVal_electroBombNumBombsInc() * skillRank;
        
        // The "electro" key picks the energy bomb variant of the strike.
        GE_GameMap.instance.spawnBombStrikeAtLocation(inLocation, "electro", numBombs);
    }
}

/// <summary>
/// Ground-targeted fire bomb strike whose bomb count rises with rank.
/// </summary>
public class GE_ActiveAbility_Firebomb : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_Firebomb()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "You're a twisted firestarter! Launch a wide-scale fire bomb attack."; }

    // unique to the ability
    public override int getMaxRank()
    { return 15; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 1; }
        
    public override List<string> getStatsListCurrent()
    {
        int numBombs = GE_GameConst.getSkillVal_fireBombNumBombs() + GE_GameConst.getSkillVal_fireBombNumBombsInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        int numBombs = GE_GameConst.getSkillVal_fireBombNumBombs() + GE_GameConst.getSkillVal_fireBombNumBombsInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        requiresTarget = true;
        
        cooloffDuration = 120.0f;
        
        preppedDescription = "Firebomb --- select ground location";
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        // Same formula as the stat lines, so the displayed count and the spawned count agree.
        int numBombs = GE_GameConst.getSkillVal_fireBombNumBombs() + GE_GameConst.getSkillVal_fireBombNumBombsInc() * skillRank;
        
        // The "fire" key picks the fire bomb variant of the strike.
        GE_GameMap.instance.spawnBombStrikeAtLocation(inLocation, "fire", numBombs);
    }
}

/// <summary>
/// Ground-targeted impact bomb strike using the shared bomb-strike spawner.
/// </summary>
public class GE_ActiveAbility_Fragbomb : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_Fragbomb()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Shake your enemies all night long with this giant deluge of impact bombs!"; }
    
    // unique to the ability
    public override int getMaxRank()
    { return 15; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 1; }
    
    public override List<string> getStatsListCurrent()
    {
        int numBombs = GE_GameConst.getSkillVal_fireBombNumBombs() + GE_GameConst.getSkillVal_fireBombNumBombsInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        int numBombs = GE_GameConst.getSkillVal_fireBombNumBombs() + GE_GameConst.getSkillVal_fireBombNumBombsInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add(numBombs + " bombs");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        requiresTarget = true;
        
        cooloffDuration = 120.0f;
        
        preppedDescription = "Fragbomb --- select ground location";
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        int numBombs = GE_GameConst.getSkillVal_fireBombNumBombs() + GE_GameConst.getSkillVal_fireBombNumBombsInc() * skillRank;
        
        // The "frag" key picks the impact bomb variant of the strike.
        GE_GameMap.instance.spawnBombStrikeAtLocation(inLocation, "frag", numBombs);
    }
}

/// <summary>
/// Repairs the tower nearest the tapped point. If no tower is found, the cast is cancelled instead
/// of completing.
/// </summary>
public class GE_ActiveAbility_InstaRepair : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_InstaRepair()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Repairs a selected tower instantly or your money back."; }

    // unique to the ability
    public override int getMaxRank()
    { return 10; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 1; }

    public override List<string> getStatsListCurrent()
    {
        // The shown cooloff is the same formula that init stores in cooloffDuration.
        float cooloff = GE_GameConst.getSkillVal_remoteRepairCooloff() + GE_GameConst.getSkillVal_remoteRepairCooloffInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("cooloff: " + cooloff + " sec");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float cooloff = GE_GameConst.getSkillVal_remoteRepairCooloff() + GE_GameConst.getSkillVal_remoteRepairCooloffInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("cooloff: " + cooloff + " sec");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        requiresTarget = true;
        // Worked out from skillRank at the moment init runs; e.g. a base of 60 and an increment of
        // 5 at rank 2 give 70 seconds.
        cooloffDuration = GE_GameConst.getSkillVal_remoteRepairCooloff() + GE_GameConst.getSkillVal_remoteRepairCooloffInc() * skillRank;
        preppedDescription = "select a tower to repair.";
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        bool success = false;
        // Searches within 0.31 * 1000 = 310 units of the tapped world point and yields null when
        // no tower is in that range.
        GE_BaseUnit chosenTower = (GE_BaseUnit)GE_SubSys_UnitManager.instance.getClosestTowerToLocationWithMaxRadius(inLocation, 0.31f * 1000);
        if (chosenTower != null)
        {
            // The as-cast gives null for a unit that is not a GE_BaseTower, which leads to the
            // failure branch.
            GE_BaseTower chosenBaseTower = (chosenTower as GE_BaseTower);
            if (chosenBaseTower != null)
            {
                // A tower with no installation counts as no target, so nothing is repaired.
                if (chosenBaseTower.hasInstallation())
                {
                    chosenBaseTower.repair(1.0f, true);
                    success = true;
                }
            }
        }
        
        // The base step runs only after a repair succeeded. Otherwise a "NO TOWER FOUND" message
        // shows for 2 seconds and canclePrep backs out of the prepared state.
        if (success)
        { base.executeActiveEffect(inLocation, screenPosition); }
        else
        {
            UI_Screen_Gameplay.instance.setCustomHUDMSG("NO TOWER FOUND", 2.0f);
            canclePrep();
        }
    }
}

/// <summary>
/// Spawns a repair wave from the hero that affects towers within a rank-scaled radius.
/// </summary>
public class GE_ActiveAbility_RepairWave : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_RepairWave()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Instantly repair all towers in range, giving you more time for that coffee break."; }

    // unique to the ability
    public override int getMaxRank()
    { return 10; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 3; }

    public override List<string> getStatsListCurrent()
    {
        // The listed radius is half of what the wave actually uses before the hero's modifier.
        float range = GE_GameConst.getSkillVal_repairWaveRadius() + GE_GameConst.getSkillVal_repairWaveRadiusInc() * skillRank;

        List<string> lines = new List<string>();
        lines.Add("radius: " + range);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float range = GE_GameConst.getSkillVal_repairWaveRadius() + GE_GameConst.getSkillVal_repairWaveRadiusInc() * (skillRank + 1);

        List<string> lines = new List<string>();
        lines.Add("radius: " + range);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // Set after base.init so this 100-second cooloff wins.
        cooloffDuration = 100.0f;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        GE_DynamicForce_BlastWave blastWave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.repairTowers);
        // Doubled like the heal and shield waves; e.g. a radius of 4 and an increment of 0.5 at
        // rank 2 give (4 + 1) * 2 = 10.
        blastWave.blastRadiusMax = (GE_GameConst.getSkillVal_repairWaveRadius() + GE_GameConst.getSkillVal_repairWaveRadiusInc() * skillRank) * 2;
        // The radius modifier is applied last, after doubling.
        blastWave.blastRadiusMax *= heroUnit.skillRadiusModifier;
    }
}

/// <summary>
/// Shields one tapped ally. The map resolves the target from the world and screen positions.
/// </summary>
public class GE_ActiveAbility_ShieldDeploy : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_ShieldDeploy()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Places a floral scented, protective shield on a selected soldier or tower."; }

    // unique to the ability
    public override int getMaxRank()
    { return 10; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 2; }
        
    public override List<string> getStatsListCurrent()
    {
        float duration = GE_GameConst.getSkillVal_shieldDeployDuration() + GE_GameConst.getSkillVal_shieldDeployDurationInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + duration);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_shieldDeployDuration() + GE_GameConst.getSkillVal_shieldDeployDurationInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + duration);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // No cooloffDuration is set here, so the base value stays in force.
        requiresTarget = true;
        
        preppedDescription = "Shield Deploy --- tap an ally to apply shield";
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        // Passes both positions, the hero, the rank and the duration (base plus increment times
        // rank, then the hero's duration modifier); the bool reports whether a target received the
        // shield.
        bool success = GE_GameMap.instance.shieldHCAllyLocation(inLocation, screenPosition, heroUnit, skillRank, (GE_GameConst.getSkillVal_shieldDeployDuration() + GE_GameConst.getSkillVal_shieldDeployDurationInc() * skillRank) * heroUnit.skillDurationModifier);
        
        // On failure the base step is skipped, "NO TARGET FOUND" shows for 2 seconds and
        // canclePrep exits the prepared state.
        if (success)
        { base.executeActiveEffect(inLocation, screenPosition); }
        else
        {
            UI_Screen_Gameplay.instance.setCustomHUDMSG("NO TARGET FOUND", 2.0f);
            canclePrep();
        }
    }
}

/// <summary>
/// Spawns a shield wave from the hero, with radius and duration both scaling by rank.
/// </summary>
public class GE_ActiveAbility_ShieldWave : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_ShieldWave()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Shields all surrounding soldiers & towers from enemy damage and 99.9% of household germs."; }

    // unique to the ability
    public override int getMaxRank()
    { return 10; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 5; }

    public override List<string> getStatsListCurrent()
    {
        // Duration and radius are shown unscaled; the wave doubles the radius and both values are
        // then multiplied by the hero's modifiers.
        float duration = GE_GameConst.getSkillVal_shieldWaveDuration() + GE_GameConst.getSkillVal_shieldWaveDurationInc() * skillRank;
        float range = GE_GameConst.getSkillVal_shieldWaveRadius() + GE_GameConst.getSkillVal_shieldWaveRadiusInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + duration);
        lines.Add("radius: " + range);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float duration = GE_GameConst.getSkillVal_shieldWaveDuration() + GE_GameConst.getSkillVal_shieldWaveDurationInc() * (skillRank + 1);
        float range = GE_GameConst.getSkillVal_shieldWaveRadius() + GE_GameConst.getSkillVal_shieldWaveRadiusInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + duration);
        lines.Add("radius: " + range);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // Set after base.init to a 180-second cooloff.
        cooloffDuration = 180.0f;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        GE_DynamicForce_BlastWave blastWave = GE_GameMap.instance.spawnBlastWave(heroUnit.transform.position, GE_DynamicForce_BlastWave.ENUM_WaveType.shield);
        // Twice the listed radius; e.g. a listed radius of 6 becomes 12 before the modifier.
        blastWave.blastRadiusMax = (GE_GameConst.getSkillVal_shieldWaveRadius() + GE_GameConst.getSkillVal_shieldWaveRadiusInc() * skillRank) * 2;
        // Duration follows the listed formula, scaled by the hero's duration modifier.
        blastWave.effectDuration = (GE_GameConst.getSkillVal_shieldWaveDuration() + GE_GameConst.getSkillVal_shieldWaveDurationInc() * skillRank) * heroUnit.skillDurationModifier;
        blastWave.blastRadiusMax *= heroUnit.skillRadiusModifier;
        // The rank is passed through to the wave so it can grade the shield effect.
        blastWave.effectRank = skillRank;
    }
}

/// <summary>
/// Gives a selected tower a timed damage boost and resets and reloads its weapon.
/// </summary>
public class GE_ActiveAbility_Ultratower : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_Ultratower()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "You've temporarily improved the selected tower's deadliness. That's gonna look great on your employee review!"; }

    // unique to the ability
    public override int getMaxRank()
    { return 20; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 1; }

    public override List<string> getStatsListCurrent()
    {
        float boostPerc = GE_GameConst.getSkillVal_ultraTowerDMGBoost() + GE_GameConst.getSkillVal_ultraTowerDMGBoostInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add((boostPerc * 100.0f) + "% boosted");
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float boostPerc = GE_GameConst.getSkillVal_ultraTowerDMGBoost() + GE_GameConst.getSkillVal_ultraTowerDMGBoostInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add((boostPerc * 100.0f) + "% boosted");
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        requiresTarget = true;
        cooloffDuration = 30.0f;
        preppedDescription = "Select a tower to boost its damage.";
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        bool success = false;
        // First looks for the nearest tower within 310 units of the world point.
        GE_BaseUnit chosenTower = GE_SubSys_UnitManager.instance.getClosestTowerToLocationWithMaxRadius(inLocation, 0.31f * 1000);
        // Falls back to whatever unit sits under the screen tap when the world search finds
        // nothing.
        if(chosenTower == null)
            chosenTower = GE_SubSys_UnitManager.instance.findUnitAtScreenPosition(screenPosition);
        if(chosenTower != null)
        {
            GE_BaseTower chosenBaseTower = (chosenTower as GE_BaseTower);
            if (chosenBaseTower != null)
            {
                // All four nested checks must pass (a GE_BaseTower, a weapon, a level above 0 and
                // an active weapon object); any failure leaves success false.
                if (chosenBaseTower.getWPN() != null)
                {
                    if(chosenBaseTower.getCurrentLevel() > 0)
                    {
                        if(chosenBaseTower.getWPN().gameObject.activeSelf)
                        {
                            success = true;
                            GE_UnitAffector_DMGBoost boostAffector = new GE_UnitAffector_DMGBoost();
                            // The boost uses the same formula as the stat lines, so the "%
                            // boosted" preview matches the applied amount.
                            boostAffector.boostAmount = GE_GameConst.getSkillVal_ultraTowerDMGBoost() + GE_GameConst.getSkillVal_ultraTowerDMGBoostInc() * skillRank;
                            // The boost lasts 30 seconds, scaled by the hero's duration modifier.
                            boostAffector.effectLifespan = 30.0f * heroUnit.skillDurationModifier;
                            chosenBaseTower.addAffector(boostAffector);
                            
                            // The weapon is reset and reloaded only after the boost affector has
                            // been attached.
                            GE_BaseWeapon chosenTowerWeapon = chosenBaseTower.getWPN();
                            chosenTowerWeapon.resetAndReload();
                        }
                    }
                }
            }
        }
        
        // The base step runs only on a successful boost; otherwise "NO TOWER FOUND" shows for 2
        // seconds and canclePrep is called.
        if (success)
        { base.executeActiveEffect(inLocation, screenPosition); }
        else
        {
            UI_Screen_Gameplay.instance.setCustomHUDMSG("NO TOWER FOUND", 2.0f);
            canclePrep();
        }
    }
}

/// <summary>
/// Summons an air-support drone at inLocation for a time that grows with rank.
/// </summary>
public class GE_ActiveAbility_AirSupport : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_AirSupport()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Summon an airborne gatling drone to the battlefield - it's your robot friend that hates everyone you do!"; }

    // unique to the ability
    public override int getMaxRank()
    { return 5; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 5; }
    
    public override List<string> getStatsListCurrent()
    {
        float effectDuration = GE_GameConst.getSkillVal_airSupportDuration() + GE_GameConst.getSkillVal_airSupportDurationInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + effectDuration);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float effectDuration = GE_GameConst.getSkillVal_airSupportDuration() + GE_GameConst.getSkillVal_airSupportDurationInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + effectDuration);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // 240 seconds, the longest cooloff set in this group.
        cooloffDuration = 240.0f;
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);

        // Passes the hero and the scaled duration (base plus increment times rank, then times the
        // hero's duration modifier) to the map spawner.
        GE_GameMap.instance.spawnAirSupportAtLocation(inLocation, heroUnit, (GE_GameConst.getSkillVal_airSupportDuration() + GE_GameConst.getSkillVal_airSupportDurationInc() * skillRank) * heroUnit.skillDurationModifier);        
    }
}

/// <summary>
/// Attaches a timed GE_UnitAffector_AutoMark to the hero that carries the ability's rank.
/// </summary>
public class GE_ActiveAbility_AutoMark : GE_BaseActiveAbility
{
    
    public GE_ActiveAbility_AutoMark()
        : base()
    {
    }
    
    public override string getSkillDescription()
    { return "Auto Mark saves you valuable killing time by automatically marking targeted enemies for rocket-based destruction."; }

    // unique to the ability
    public override int getMaxRank()
    { return 3; }
    
    public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
    { return 9; }

    public override List<string> getStatsListCurrent()
    {
        float effectDuration = GE_GameConst.getSkillVal_autoMarkDuration() + GE_GameConst.getSkillVal_autoMarkDurationInc() * skillRank;
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + effectDuration);
        return lines;
    }
    
    public override List<string> getStatsListNext()
    {
        float effectDuration = GE_GameConst.getSkillVal_autoMarkDuration() + GE_GameConst.getSkillVal_autoMarkDurationInc() * (skillRank + 1);
        
        List<string> lines = new List<string>();
        lines.Add("duration: " + effectDuration);
        return lines;
    }
    
    // override from base;
    public override void init()
    {
        base.init();
        
        // Set after base.init to a 100-second cooloff.
        cooloffDuration = 100.0f;
        
        
    }
    
    public override void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition)
    {
        base.executeActiveEffect(inLocation, screenPosition);
        
        GE_UnitAffector_AutoMark ufm_am = new GE_UnitAffector_AutoMark();
        // Same duration formula as the stat lines, scaled by the hero's duration modifier; e.g. 10
        // plus 2 ranks of 5 with a modifier of 1.2 gives 24 seconds.
        ufm_am.effectLifespan = (GE_GameConst.getSkillVal_autoMarkDuration() + GE_GameConst.getSkillVal_autoMarkDurationInc() * skillRank) * heroUnit.skillDurationModifier;
        ufm_am.effectRank = this.skillRank;
        // The affector goes on the hero itself, so its lifespan runs from the moment of casting.
        heroUnit.addAffector(ufm_am);
    }
}
