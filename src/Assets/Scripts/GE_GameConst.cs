/*
 * Holds the game's shared enumerations for damage, worlds, units, unit actions, tower kinds and
 * tower targets, plus a long, flat run of static getters that each return one hard-coded tuning
 * number for hero abilities and skills. Nothing is stored or computed: every getter takes no
 * arguments and returns a literal, so results never change between calls and no call order is
 * needed. Many getters come in pairs, a base value and one whose name ends in Inc; the pairing is
 * by name only, and callers decide how the two combine.
 */
using UnityEngine;


/// <summary>
/// Has no fields and no instance members: each member is a nested enum or a static method, so
/// callers reach everything through the class name and never need an instance.
/// </summary>
public class GE_GameConst
{
    //defined types of dmg
    public enum dmgType { physical=0, energy, fire, special };

    /// <summary>
    /// Members take 0, 1 and 2 in declaration order, with steamCrust pinned to 0 as dmgType pins
    /// physical; code that stores a world as an int relies on this order, so new members belong at
    /// the end.
    /// </summary>
    public enum worldID {steamCrust=0, horrorland, roboland };

    /// <summary>
    /// By declaration order tower is 0, hero 1, enemy 2 and hq 3, so a switch over unitType needs
    /// four cases or a default branch.
    /// </summary>
    public enum unitType {tower, hero,enemy, hq}; //type of unit (towers, hero, enemy)
    /// <summary>
    /// idle is 0, so a unitAction field that was never assigned reads as idle by default; move,
    /// attack and die follow as 1, 2 and 3.
    /// </summary>
    public enum unitAction { idle, move, attack, die };


    //types of gun towers

    public enum towerArchType { NONE, _auto, installPoint, gatling, blamwitzer, velocadrone, pulseCannon, omnicannon, disruptorchet, rocket, needler, AABattery, shock, healthGun, shieldEmitter, rift }
    //types of towers

    public enum towerTargettingType { enemies, herocorp, heroes }


    /// <summary>
    /// Base half of the heal pair; with the 0.0005 below, a caller adding the increment once per
    /// rank past the first would get 0.001, 0.0015 and 0.002 for ranks 1 to 3.
    /// </summary>
    public static float getAbilityVal_fieldMedicHealPBase()
    {
        return 0.001f;
    }

    public static float getAbilityVal_fieldMedicHealPRankInc()
    {
        return 0.0005f;
    }

    //field medic
    public static float getAbilityVal_fieldMedicRadius()
    {
        // Same 300 as getSkillVal_healWaveRadius and getSkillVal_shieldWaveRadius, but each is its
        // own literal, so changing one leaves the others at 300.
        return 300f;
    }
    


    //rocket Hell - number of rockets launched

    public static int getAbilityVal_rocketHellNumRockets()
    {
        // Returned as an int, so a count derived from it needs no rounding; stepping twice with
        // the Inc of 2 below would give 10, 12, 14.
        return 10;
    }

    public static int getAbilityVal_rocketHellNumRocketsInc()
    {
        return 2;
    }




    //SKILLS

    //Defender---------------------------------
    //long range mode

    public static float getSkillVal_LRMDMG()
    {
        // The increment below is 45% of this 10000 base, and nothing here caps either value, so
        // any limit on how far the result may grow has to come from the caller.
        return 10000f;
    }

    public static float getSkillVal_LRMDMGInc()
    {
        return 4500f;
    }


    //anti-air bonus
    public static float getSkillVal_antiAirBonus()
    {
        // Fractional values such as this 0.1 carry no unit in this class; whether a caller adds
        // them to 1 or multiplies by them is decided where they are read.
        return 0.1f;
    }



    //advanced rocketry
    public static float getSkillVal_advRocketryDMG()
    {
        // The damage and range values for this skill are separate literals (0.05 and 0.03), so
        // either can be retuned without touching the other.
        return 0.05f;
    }

    public static float getSkillVal_advRocketryRange()
    {
        return 0.03f;
    }


    //Incendiary Grenade number of gibs
    public static int getSkillVal_numIncendiaryGibs()
    {
        // Whole-number count with an Inc of 1, so each added step would yield exactly one more: 3,
        // 4, 5.
        return 3;
    }

    public static int getSkillVal_numIncendiaryGibsInc()
    {
        return 1;
    }

	
	
    //defender drone ammo
    public static int getSkillVal_defenderDroneAmmo()
    {
        // Ammo 7 plus an Inc of 3 gives 10 after one step and 13 after two if the caller adds the
        // Inc per step.
        return 7;
    }

    public static int getSkillVal_defenderDroneAmmoInc()
    {
        return 3;
    }



    //defender drone duration
    public static int getSkillVal_defenderDroneDuration()
    {
        // Returned as an int, unlike float durations such as getSkillVal_cloakDuration; it widens
        // to float implicitly in float math, but storing a float back into an int needs a cast.
        return 15;
    }

    public static int getSkillVal_defenderDroneDurationInc()
    {
        return 5;
    }
    




    //battle hardened
    public static float getSkillVal_battleHardened()
    {
        // Has no matching Inc getter, so any scaling by rank for this value must be done by the
        // caller; the same holds for the single getters that follow.
        return 0.03f;
    }
    
	
	
    //front line
    public static float getSkillVal_frontLine()
    {
        return 0.05f;
    }


    //point blank
    public static float getSkillVal_pointBlank()
    {
        return 0.05f;
    }


    //vengeance
    public static float getSkillVal_vengeance()
    {
        return 0.07f;
    }

//OVERCHARGER-------------------
	
	//shockwave slow duration
    public static float getSkillVal_shockWaveSlowDuration()
    {
        // Slow duration 5 with an Inc of 2; the damage for the same skill below is a separate
        // pair, so duration and damage scale independently.
        return 5f;
    }

    public static float getSkillVal_shockWaveSlowDurationInc()
    {
        return 2f;
    }

	//shockwave dmg

    public static float getSkillVal_shockWaveDMG()
    {
        return 4000f;
    }

    public static float getSkillVal_shockWaveDMGInc()
    {
        return 300f;
    }


    //HI-MED------------------------------------

    //heal wave
    public static float getSkillVal_healWaveRadius()
    {
        // With the 140 increment, a caller adding it twice would reach 300 + 2 × 140 = 580.
        return 300f;
    }

    public static float getSkillVal_healWaveRadiusInc()
    {
        return 140f;
    }

    //BERSERK--------------------------

	//berserk move speed
	
    public static float getSkillVal_berserkMoveSpeed()
    {
        // Above 1 already at the base; adding the 0.25 Inc per extra rank would give 1.45, 1.7 and
        // 1.95 for ranks 1 to 3.
        return 1.45f;
    }

    public static float getSkillVal_berserkMoveSpeedInc()
    {
        return 0.25f;
    }
    
	
	//berserk weapon time boost
    public static float getSkillVal_berserkWPNTimeBoost()
    {
        // 0.7 base and 0.2 Inc, so one added step would give 0.9 and two would give 1.1.
        return 0.7f;
    }

    public static float getSkillVal_berserkWPNTimeBoostInc()
    {
        return 0.2f;
    }

	
	
	
	
	//REBOUNDER--------------------------
	
    public static float getSkillVal_rebounderPercent()
    {
        // Base of 1 with an Inc of 0.5, so one added step would give 1.5.
        return 1f;
    }

    public static float getSkillVal_rebounderPercentInc()
    {
        return 0.5f;
    }




	//FIREPROOF
    public static float getSkillVal_fireProof()
    {
        return 0.08f;
    }


	//UNSTABLE

    public static float getSkillVal_unstable()
    {
        // The Inc (23000) is just under half the base (48000), giving 71000 after one added step.
        return 48000f;
    }

    public static float getSkillVal_unstableInc()
    {
        return 23000f;
    }


    //BOMBWHISPERER
    public static float getSkillVal_bombWhispererDMG()
    {
        return 0.025f;
    }

    public static float getSkillVal_bombWhispererAOE()
    {
        return 0.05f;
    }






    //BOMBCHUCK--------------------------

    //deathpocalypse

    public static int getSkillVal_deathpocalypseNumBombs()
    {
        // Count of 14 with an Inc of 3, so two added steps would give 20.
        return 14;
    }

    public static int getSkillVal_deathpocalypseNumBombsInc()
    {
        return 3;
    }



    //fire bomb

    public static int getSkillVal_fireBombNumBombs()
    {
        // Fire bomb and electro bomb below return the same 5 and 1, but as separate literals, so
        // they can diverge when retuned.
        return 5;
    }

    public static int getSkillVal_fireBombNumBombsInc()
    {
        return 1;
    }



    //electro bomb
    public static int getSkillVal_electroBombNumBombs()
    {
        return 5;
    }

    public static int getSkillVal_electroBombNumBombsInc()
    {
        return 1;
    }



    //MINESWEAPER-----------------------

    //nowhere to run

    public static float getSkillVal_nowhereToRun()
    {
        // Base and Inc are both 0.05, so adding the Inc per extra rank yields plain multiples of
        // the base: 0.05, 0.10, 0.15.
        return 0.05f;
    }

    public static float getSkillVal_nowhereToRunInc()
    {
        return 0.05f;
    }




    //land mine dmg
    public static float getSkillVal_landMineDMG()
    {
        // Land mine and fire mine return identical pairs (10000 and 4000) from separate literals.
        return 10000f;
    }


    public static float getSkillVal_landMineDMGInc()
    {
        return 4000f;
    }


    //fire mine dmg
    public static float getSkillVal_fireMineDMG()
    {
        return 10000f;
    }


    public static float getSkillVal_fireMineDMGInc()
    {
        return 4000f;
    }





    //BLACK HAT--------------------------------------

    //black hat dmg boost

    public static float getSkillVal_blackHatMaxBoost()
    {
        // With the 0.15 Inc, one added step would take this from 0.35 to 0.5.
        return 0.35f;
    }


    public static float getSkillVal_blackHatMaxBoostInc()
    {
        return 0.15f;
    }




    //disruption field

    public static float getSkillVal_disruptionFieldLifespan()
    {
        return 15f;
    }


    public static float getSkillVal_disruptionFieldLifespanInc()
    {
        return 7f;
    }






    /// <summary>
    /// Amount and its Inc are both 0.1, so added steps give 0.1, 0.2, 0.3.
    /// </summary>
    public static float getSkillVal_cripplingBlastAmount()
    {
        return 0.1f;
    }


    public static float getSkillVal_cripplingBlastAmountInc()
    {
        return 0.1f;
    }


    public static float getSkillVal_cripplingBlastDuration()
    {
        return 8f;
    }


    public static float getSkillVal_cripplingBlastDurationInc()
    {
        return 1f;
    }


    //ruin duration

    public static float getSkillVal_ruinDuration()
    {
        // Ruin has two independent pairs, duration (9, 2) and damage (0.15, 0.05), read through
        // separate getters.
        return 9f;
    }


    public static float getSkillVal_ruinDurationInc()
    {
        return 2f;
    }



    //damage

    public static float getSkillVal_ruinDamage()
    {
        return 0.15f;
    }


    public static float getSkillVal_ruinDamageInc()
    {
        return 0.05f;
    }





    //back stab
    public static float getSkillVal_backstab()
    {
        return 0.25f;
    }

    public static float getSkillVal_backstabInc()
    {
        return 0.05f;
    }




    //OUROBOROS-------------------------------------

    //absorbtion percentage

    public static float getSkillVal_ouroborosAbsorbP()
    {
        // Single fraction with no Inc getter, unlike the boost cap below.
        return 0.003f;
    }



    //max amt out of your current buff at the point of use that you can absorb (dmg)

    public static float getSkillVal_ouroborosMaxBoost()
    {
        // Cap of 1000 with an Inc of 200, so one added step would raise it to 1200.
        return 1000f;
    }

    public static float getSkillVal_ouroborosMaxBoostInc()
    {
        return 200f;
    }




    //sabotage val

    public static float getSkillVal_sabotageVal()
    {
        return 0.1f;
    }


    public static float getSkillVal_sabotageValInc()
    {
        return 0.05f;
    }


    //hacking duration

    public static float getSkillVal_hackDuration()
    {
        return 10f;
    }


    public static float getSkillVal_hackDurationInc()
    {
        return 1f;
    }




    //sneak

    public static float getSkillVal_sneak()
    {
        // A lone 12 with no Inc getter.
        return 12f;
    }




	//mark marksman
    public static float getSkillVal_marksman()
    {
        return 0.05f;
    }

    
	//pistol genius crit
    public static float getSkillVal_pistolGenius_crit()
    {
        return 0.025f;
    }

	
	//pistol geniusDMG
    public static float getSkillVal_pistolGenius_DMG()
    {
        return 0.03f;
    }

	//pistol geniusRPS
    public static float getSkillVal_pistolGenius_RPS()
    {
        // Returns 1 while its two sibling pistol values are small fractions (0.025 and 0.03), so
        // the three are not on one shared scale.
        return 1f;
    }
	
	
	//MARKING----------------

	//mark

    public static float getSkillVal_markDuration()
    {
        // Mark (6, 2) and auto mark (15, 5) are separate pairs, so the auto version can be tuned
        // apart from the manual one.
        return 6f;
    }

    public static float getSkillVal_markDurationInc()
    {
        return 2f;
    }


	//auto mark

    public static float getSkillVal_autoMarkDuration()
    {
        return 15f;
    }

    public static float getSkillVal_autoMarkDurationInc()
    {
        return 5f;
    }

	
	
	
	//SAT COM----------------------------------
	
	//sat cannon

    public static float getSkillVal_satCannonDuration()
    {
        // Duration 5 with an Inc of 1; air support below uses its own 18 and 5.
        return 5f;
    }


    public static float getSkillVal_satCannonDurationInc()
    {
        return 1f;
    }


	//air support

    public static float getSkillVal_airSupportDuration()
    {
        return 18f;
    }



    public static float getSkillVal_airSupportDurationInc()
    {
        return 5f;
    }


	
	//CLOAK&DAGGER---------------------
	
	//cloak

    public static float getSkillVal_cloakDuration()
    {
        // Cloak (15, 2) and cloaking field (10, 2) share an Inc of 2 but as separate literals.
        return 15f;
    }


    public static float getSkillVal_cloakDurationInc()
    {
        return 2f;
    }

	
	
	//cloaking field

    public static float getSkillVal_cloakingFieldDuration()
    {
        return 10f;
    }


    public static float getSkillVal_cloakingFieldDurationInc()
    {
        return 2f;
    }
	
	
	//JACK OF ALL TRADES

	//repair gun range 
    public static float getSkillVal_repairGunRangeExtend()
    {
        return 0.06f;
    }

	
	//advanced runner
    public static float getSkillVal_advancedRunner()
    {
        return 0.15f;
    }


	//shockwave
    public static float getSkillVal_shockWaveRadius()
    {
        // This radius pair (350, 140) is separate from the shockwave duration and damage getters
        // higher up.
        return 350f;
    }

    public static float getSkillVal_shockWaveRadiusInc()
    {
        return 140f;
    }


	//UBER MECH
	//tower duration
    public static float getSkillVal_ultraTowerDuration()
    {
        return 20f;
    }


    public static float getSkillVal_ultraTowerDurationInc()
    {
        return 1f;
    }


	
	//tower dmg boost
    public static float getSkillVal_ultraTowerDMGBoost()
    {
        // With the 0.05 Inc, one added step would give 0.8.
        return 0.75f;
    }


    public static float getSkillVal_ultraTowerDMGBoostInc()
    {
        return 0.05f;
    }


	
	//cool off
    public static float getSkillVal_remoteRepairCooloff()
    {
        return 25f;
    }

    /// <summary>
    /// The only negative value in the class; adding it per step would lower the 25 base to 24 then
    /// 23, and it would reach 0 after 25 steps unless the caller clamps it.
    /// </summary>
    public static float getSkillVal_remoteRepairCooloffInc()
    {
        return -1f;
    }
	
	
	//shield emitter
    public static float getSkillVal_shieldDeployDuration()
    {
        return 15f;
    }


    public static float getSkillVal_shieldDeployDurationInc()
    {
        return 3f;
    }
	
	
	
	//repair wave radius
    public static float getSkillVal_repairWaveRadius()
    {
        return 400f;
    }


    public static float getSkillVal_repairWaveRadiusInc()
    {
        return 60f;
    }

	
	//shield wave
    public static float getSkillVal_shieldWaveDuration()
    {
        // Both shield wave getters share one label; this pair is duration (10, 2) and the next is
        // radius (300, 80).
        return 10f;
    }


    public static float getSkillVal_shieldWaveDurationInc()
    {
        return 2f;
    }


    //shield wave
    public static float getSkillVal_shieldWaveRadius()
    {
        return 300f;
    }


    public static float getSkillVal_shieldWaveRadiusInc()
    {
        return 80f;
    }
	
	//repair gun boost
    public static float getSkillVal_repairGunBoost()
    {
        return 0.05f;
    }
	
	
	//ultra mechanic
	
    public static float getSkillVal_ultramechanicAdditional()
    {
        return 1f;
    }
	
	
    /// <summary>
    /// A lone 0.07 with no Inc getter.
    /// </summary>
    public static float getSkillVal_surgeProtected()
    {
        return 0.07f;
    }
	
	//auto shield def

    public static float getSkillVal_autoShieldDeployDuration()
    {
        // Duration 5 and Inc 2, apart from the manual shield deploy pair (15, 3) above.
        return 5f;
    }


    public static float getSkillVal_autoShieldDeployDurationInc()
    {
        return 2f;
    }
	
	
	
	//MACHINE GUN ADEPT
	
	//damage

    public static float getSkillVal_mgAdept_DMG()
    {
        return 0.06f;
    }

	
	//reload
    public static float getSkillVal_mgAdept_reload()
    {
        return 0.04f;
    }
	
	
	//anti-reality field radius

    public static float getSkillVal_antiRealityRadius()
    {
        // Radius 500 with a 200 Inc, so one added step would reach 700.
        return 500f;
    }

    public static float getSkillVal_antiRealityRadiusInc()
    {
        return 200f;
    }
	
	
	//FIELD PROFESSOR
	
	//multi

    public static float getSkillVal_fieldProfessorMultiplier()
    {
        // Adding the 0.02 Inc per extra rank would give 0.05, 0.07 and 0.09 for ranks 1 to 3.
        return 0.05f;
    }


    public static float getSkillVal_fieldProfessorMultiplierInc()
    {
        return 0.02f;
    }
	
	
	//EXPERIMENTALIST
	
    public static float getSkillVal_experimentalist()
    {
        return 0.05f;
    }
	
	
	//damage 

    public static float getSkillVal_currentMasterDMG()
    {
        return 0.06f;
    }

	
	//crit
    public static float getSkillVal_currentMasterCrit()
    {
        return 0.01f;
    }
	
	
	//QUANTUM LEAP
	
	
	//damage

    public static float getSkillVal_quantumFieldDMG()
    {
        // Damage 83 with an Inc of 29, so one added step would give 112.
        return 83f;
    }

    public static float getSkillVal_quantumFieldDMGInc()
    {
        return 29f;
    }
	
	
	//spawn timer

    public static float getSkillVal_quantumFieldLifespan()
    {
        return 9f;
    }


    public static float getSkillVal_quantumFieldLifespanInc()
    {
        return 4f;
    }
	
	
	//BAD POTION
	
	
	//lifespan

    public static float getSkillVal_badPotionLifespan()
    {
        // Lifespan 20 with an Inc of 8, so two added steps would give 36.
        return 20f;
    }


    public static float getSkillVal_badPotionLifespanInc()
    {
        return 8f;
    }
	
	
	//ENDURANCE

    public static float getSkillVal_endurance()
    {
        return 0.08f;
    }
	
	//FAR SIGHT

    public static float getSkillVal_farSight()
    {
        return 0.03f;
    }

	
	//QUICK FOOT
    public static float getSkillVal_quickFoot()
    {
        return 0.03f;
    }
	
	//RAPID HEALING
    public static float getSkillVal_rapidHealing()
    {
        return 0.1f;
    }

	//RELOAD ADEPT
    public static float getSkillVal_reloadAdept()
    {
        return 0.02f;
    }

	
	//SHARPSHOOTER
    public static float getSkillVal_sharpShooter()
    {
        return 0.03f;
    }

	
	//IMPACT ADEPT
    public static float getSkillVal_impactAdept()
    {
        return 0.03f;
    }
	
	//ENERGY ADEPT
    public static float getSkillVal_energyAdept()
    {
        return 0.03f;
    }
	
	//FIRE ADEPT
    public static float getSkillVal_fireAdept()
    {
        return 0.03f;
    }
	

	//HEADQUARTER DEFENDER
    public static float getSkillVal_hqDefenderBoost()
    {
        // Base and Inc are both 0.05, so added steps give plain multiples: 0.05, 0.10, 0.15.
        return 0.05f;
    }
	
    public static float getSkillVal_hqDefenderBoostInc()
    {
        return 0.05f;
    }

}
