/*
 * Tracks progress toward each game achievement, saves it through GE_GameData and reports unlocks
 * to CALVAVEX_ScoresAndAchievements. InitAchievements builds one static instance holding an
 * Achievement per enum value, each loading its saved progress and storing the target it must
 * reach. Every public method after that assumes this setup has run, since each one reads the
 * shared instance. The game calls the Achievement* hooks with events or stats, and each hook first
 * checks that its entry is still locked. It then raises progress with SetValue, which takes an
 * absolute amount, or AddValue, which adds to the stored amount. When progress reaches the target,
 * the entry is clamped, saved and sent to the service, and it adds one toward Earn5Achievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager
{
    /// <summary>
    /// These values key the dictionary, and ResetAll casts 0..Count-1 back to this enum. The values
    /// must therefore stay contiguous from zero, and each must be registered in InitAchievements.
    /// </summary>
    public enum Achievements
    {
        Earn5Achievements,
        UnlockAllClasses,
        MaxOutSingleSkill,
        OneOnEachSkill,
        HighDPS,
        HighHP,
        ReachLevel01,
        ReachLevel05,
        ReachLevel10,
        ReachLevel20,
        ReachLevel50,
        ReachLevel99,
        HeroDied,
        HeroRevived,
        TenThousandCoins,
        millionCoins,
        SpentHundThousand,
        BuyFirstWeapon,
        BuyBestWeapon,
        KillSharkBoss,
        KillKraken,
        KillZombieSharks,
        TowerUpgrade,
        NoTowers,
        OnlyRockets,
        NoUpgrades,
        HQNearlyDead,
        HQNotDamaged,
        DeathbeamerUpgrade,
        SafetyFirst,
        Tutorial,
        BeatGame,
        First3Stars,
        Some3Stars,
        Lots3Stars,
        All3Stars,
        KillSomeEnemies,
        KillLotsEnemies,
        WatchedCredits,
        played10Days,
        played3DaysInRow,
    }

    /// <summary>
    /// The shared manager is created on the first InitAchievements call and used by every static
    /// method; any hook called before that throws a NullReferenceException.
    /// </summary>
    static AchievementManager instance;
    /// <summary>
    /// Holds one entry per enum value; indexing a key that was never added throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<Achievements, Achievement> achievements;


    /// <summary>
    /// Each call builds a new dictionary, so every entry reloads its saved progress. The third
    /// argument is the progress target at which that entry unlocks, and adding the same enum key
    /// twice would throw from Dictionary.Add.
    /// </summary>
    public static void InitAchievements()
    {
        if (instance == null)
            instance = new AchievementManager();

        instance.achievements = new Dictionary<Achievements, Achievement>();

        AddAchievement(Achievements.Earn5Achievements, "YOUR_ACHIEVEMENT_ID_EARN5ACHIEVEMENTS", 5);
        AddAchievement(Achievements.UnlockAllClasses, "YOUR_ACHIEVEMENT_ID_UNLOCKALLCLASSES", 7);
        AddAchievement(Achievements.MaxOutSingleSkill, "YOUR_ACHIEVEMENT_ID_MAXOUTSINGLESKILL", 1);
        AddAchievement(Achievements.OneOnEachSkill, "YOUR_ACHIEVEMENT_ID_ONEONEACHSKILL", 1);
        AddAchievement(Achievements.HighDPS, "YOUR_ACHIEVEMENT_ID_HIGHDPS", 1);
        AddAchievement(Achievements.HighHP, "YOUR_ACHIEVEMENT_ID_HIGHHP", 1);
        AddAchievement(Achievements.ReachLevel01, "YOUR_ACHIEVEMENT_ID_REACHLEVEL01", 1);
        AddAchievement(Achievements.ReachLevel05, "YOUR_ACHIEVEMENT_ID_REACHLEVEL05", 5);
        AddAchievement(Achievements.ReachLevel10, "YOUR_ACHIEVEMENT_ID_REACHLEVEL10", 10);
        AddAchievement(Achievements.ReachLevel20, "YOUR_ACHIEVEMENT_ID_REACHLEVEL20", 20);
        AddAchievement(Achievements.ReachLevel50, "YOUR_ACHIEVEMENT_ID_REACHLEVEL50", 50);
        AddAchievement(Achievements.ReachLevel99, "YOUR_ACHIEVEMENT_ID_REACHLEVEL99", 99);
        AddAchievement(Achievements.HeroDied, "YOUR_ACHIEVEMENT_ID_HERODIED", 1);
        AddAchievement(Achievements.HeroRevived, "YOUR_ACHIEVEMENT_ID_HEROREVIVED", 1);
        AddAchievement(Achievements.TenThousandCoins, "YOUR_ACHIEVEMENT_ID_TENTHOUSANDCOINS", 10000);
        AddAchievement(Achievements.millionCoins, "YOUR_ACHIEVEMENT_ID_MILLIONCOINS", 1000000);
        AddAchievement(Achievements.SpentHundThousand, "YOUR_ACHIEVEMENT_ID_SPENTHUNDTHOUSAND", 100000);
        AddAchievement(Achievements.BuyFirstWeapon, "YOUR_ACHIEVEMENT_ID_BUYFIRSTWEAPON", 1);
        AddAchievement(Achievements.BuyBestWeapon, "YOUR_ACHIEVEMENT_ID_BUYBESTWEAPON", 1);
        AddAchievement(Achievements.KillSharkBoss, "YOUR_ACHIEVEMENT_ID_KILLSHARKBOSS", 1);
        AddAchievement(Achievements.KillKraken, "YOUR_ACHIEVEMENT_ID_KILLKRAKEN", 1);
        AddAchievement(Achievements.KillZombieSharks, "YOUR_ACHIEVEMENT_ID_KILLZOMBIESHARKS", 1);
        AddAchievement(Achievements.TowerUpgrade, "YOUR_ACHIEVEMENT_ID_TOWERUPGRADE", 3);
        AddAchievement(Achievements.NoTowers, "YOUR_ACHIEVEMENT_ID_NOTOWERS", 1);
        AddAchievement(Achievements.OnlyRockets, "YOUR_ACHIEVEMENT_ID_ONLYROCKETS", 1);
        AddAchievement(Achievements.NoUpgrades, "YOUR_ACHIEVEMENT_ID_NOUPGRADES", 1);
        AddAchievement(Achievements.HQNearlyDead, "YOUR_ACHIEVEMENT_ID_HQNEARLYDEAD", 1);
        AddAchievement(Achievements.HQNotDamaged, "YOUR_ACHIEVEMENT_ID_HQNOTDAMAGED", 1);
        AddAchievement(Achievements.DeathbeamerUpgrade, "YOUR_ACHIEVEMENT_ID_DEATHBEAMERUPGRADE", 3);
        AddAchievement(Achievements.SafetyFirst, "YOUR_ACHIEVEMENT_ID_SAFETYFIRST", 1);
        AddAchievement(Achievements.Tutorial, "YOUR_ACHIEVEMENT_ID_TUTORIAL", 1);
        // The target equals the number of campaign levels and is compared with inLevelNumber + 1
        // in AchievementLevelComplete.
        AddAchievement(Achievements.BeatGame, "YOUR_ACHIEVEMENT_ID_BEATGAME", GE_GameData.getCampaignLevels().Count);
        AddAchievement(Achievements.First3Stars, "YOUR_ACHIEVEMENT_ID_FIRST3STARS", 1);
        AddAchievement(Achievements.Some3Stars, "YOUR_ACHIEVEMENT_ID_SOME3STARS", 21);
        AddAchievement(Achievements.Lots3Stars, "YOUR_ACHIEVEMENT_ID_LOTS3STARS", 42);
        // With three stars per campaign level this target is the full star total; for example, 20
        // levels give 60.
        AddAchievement(Achievements.All3Stars, "YOUR_ACHIEVEMENT_ID_ALL3STARS", (GE_GameData.getCampaignLevels().Count * 3));
        AddAchievement(Achievements.KillSomeEnemies, "YOUR_ACHIEVEMENT_ID_KILLSOMEENEMIES", 300);
        AddAchievement(Achievements.KillLotsEnemies, "YOUR_ACHIEVEMENT_ID_KILLLOTSENEMIES", 9001);
        AddAchievement(Achievements.WatchedCredits, "YOUR_ACHIEVEMENT_ID_WATCHEDCREDITS", 1);
        AddAchievement(Achievements.played10Days, "YOUR_ACHIEVEMENT_ID_PLAYED10DAYS", 10);
        AddAchievement(Achievements.played3DaysInRow, "YOUR_ACHIEVEMENT_ID_PLAYED3DAYSINROW", 3);
    }
    
    /// <summary>
    /// Each Achievement reads its saved value as it is built, so GE_GameData must be ready before
    /// InitAchievements runs. inMaxVal defaults to a one-shot target of 1.
    /// </summary>
    static void AddAchievement(Achievements inType, string inID, int inMaxVal = 1)
    {
        instance.achievements.Add(inType,
                new Achievement(inID, inType, inMaxVal));
    }

    /// <summary>
    /// Opens the service's list of all achievements without reading any local progress.
    /// </summary>
    public static void ShowAchievements()
    {
        CALVAVEX_ScoresAndAchievements.AchievementsShowAll();
    }

    /// <summary>
    /// Sets every entry to zero and writes that zero back to saved data, which locks them all
    /// again.
    /// </summary>
    public static void ResetAll()
    {
        for (int i = 0; i < instance.achievements.Count; i++)
            instance.achievements[(Achievements)i].Reset();
    }

    /// <summary>
    /// Achievement.Unlock calls this for each newly unlocked entry, adding one toward the target of
    /// 5. When this entry unlocks itself, the nested call finds it no longer locked and stops
    /// there.
    /// </summary>
    public static void AchievementEarn5Achievements()
    {
        if (instance.achievements[Achievements.Earn5Achievements].locked == true)
        {
            instance.achievements[Achievements.Earn5Achievements].AddValue(1, false);
        }
    }

    /// <summary>
    /// inClass is written as absolute progress and must reach 7 to unlock; a value lower than the
    /// stored one is ignored.
    /// </summary>
    public static void AchievementUnlockAllClasses(int inClass)
    {
        if (instance.achievements[Achievements.UnlockAllClasses].locked == true)
        {
            instance.achievements[Achievements.UnlockAllClasses].SetValue(inClass, false);
        }
    }

    /// <summary>
    /// One-shot: any call while the entry is locked sets progress to the target of 1. HeroDied,
    /// HeroRevived, the boss kills, First3Stars and WatchedCredits follow the same pattern.
    /// </summary>
    public static void AchievementMaxOutSkill()
    {
        if (instance.achievements[Achievements.MaxOutSingleSkill].locked == true)
        {
            instance.achievements[Achievements.MaxOutSingleSkill].SetValue(1, false);
        }
    }

    /// <summary>
    /// Unlocks only when the hero's skillRanks list holds exactly 16 entries; any other count
    /// returns without a change.
    /// </summary>
    public static void AchievementOneOnEachSkill(GE_HeroDataFile inHeroData)
    {
        if (instance.achievements[Achievements.OneOnEachSkill].locked == true)
        {
            if (inHeroData.skillRanks.Count != 16)
                return;

            instance.achievements[Achievements.OneOnEachSkill].SetValue(1, false);
        }
    }

    /// <summary>
    /// The test is strict, so a DPS of exactly 1337 does not unlock, whereas AchievementHighHP does
    /// accept exactly 3000.
    /// </summary>
    public static void AchievementHighDPS(float dps)
    {
        if (instance.achievements[Achievements.HighDPS].locked == true) 
        {
            if(dps > 1337)
                instance.achievements[Achievements.HighDPS].SetValue(1, false);
        }
    }

    public static void AchievementHighHP(float hp)
    {
        if (instance.achievements[Achievements.HighHP].locked == true)
        {
            if (hp >= 3000)
                instance.achievements[Achievements.HighHP].SetValue(1, false);
        }
    }

    /// <summary>
    /// The same level is offered to all six thresholds. For example, level 20 unlocks 01, 05, 10
    /// and 20, and stores 20 as progress toward 50 and 99.
    /// </summary>
    public static void AchievementCheckHeroLevel(int inLevel)
    {
        if (instance.achievements[Achievements.ReachLevel01].locked == true)
        {
            instance.achievements[Achievements.ReachLevel01].SetValue(inLevel, false);
        }
        if (instance.achievements[Achievements.ReachLevel05].locked == true)
        {
            instance.achievements[Achievements.ReachLevel05].SetValue(inLevel, false);
        }
        if (instance.achievements[Achievements.ReachLevel10].locked == true)
        {
            instance.achievements[Achievements.ReachLevel10].SetValue(inLevel, false);
        }
        if (instance.achievements[Achievements.ReachLevel20].locked == true)
        {
            instance.achievements[Achievements.ReachLevel20].SetValue(inLevel, false);
        }
        if (instance.achievements[Achievements.ReachLevel50].locked == true)
        {
            instance.achievements[Achievements.ReachLevel50].SetValue(inLevel, false);
        }
        if (instance.achievements[Achievements.ReachLevel99].locked == true)
        {
            instance.achievements[Achievements.ReachLevel99].SetValue(inLevel, false);
        }
    }

    public static void AchievementHeroDied()
    {
        if (instance.achievements[Achievements.HeroDied].locked == true)
        {
            instance.achievements[Achievements.HeroDied].SetValue(1, false);
        }
    }

    public static void AchievementHeroRevived()
    {
        if (instance.achievements[Achievements.HeroRevived].locked == true)
        {
            instance.achievements[Achievements.HeroRevived].SetValue(1, false);
        }
    }

    /// <summary>
    /// Cumulative: each amount is added to both coin counters. A total of 10,000 coins unlocks the
    /// first counter and also counts toward the million.
    /// </summary>
    public static void AchievementAddToTotalEarnings(int inCoins)
    {
        if (instance.achievements[Achievements.TenThousandCoins].locked == true)
        {
            instance.achievements[Achievements.TenThousandCoins].AddValue(inCoins, false);
        }
        if (instance.achievements[Achievements.millionCoins].locked == true)
        {
            instance.achievements[Achievements.millionCoins].AddValue(inCoins, false);
        }
    }

    /// <summary>
    /// Spending adds up across calls toward a target of 100,000.
    /// </summary>
    public static void AchievementAddToTotalSpendings(int inCoins)
    {
        if (instance.achievements[Achievements.SpentHundThousand].locked == true)
        {
            instance.achievements[Achievements.SpentHundThousand].AddValue(inCoins, false);
        }
    }

    /// <summary>
    /// BuyFirstWeapon unlocks on any purchase. BuyBestWeapon needs the weapon's qualityTier to be
    /// at least the best tier GE_GameData reports for its weaponClass.
    /// </summary>
    public static void AchievementPurchaseWeapon(GE_BaseWeapon inWeapon)
    {
        if (instance.achievements[Achievements.BuyFirstWeapon].locked == true)
        {
            instance.achievements[Achievements.BuyFirstWeapon].SetValue(1, false);
        }
        if (instance.achievements[Achievements.BuyBestWeapon].locked == true 
            && inWeapon.qualityTier >= GE_GameData.GetBestWeaponTier(inWeapon.weaponClass))
        {
            instance.achievements[Achievements.BuyBestWeapon].SetValue(1, false);
        }
    }

    public static void AchievementSharkBossDefeated()
    {
        if (instance.achievements[Achievements.KillSharkBoss].locked == true)
        {
            instance.achievements[Achievements.KillSharkBoss].SetValue(1, false);
        }
    }

    public static void AchievementKrakenDefeated()
    {
        if (instance.achievements[Achievements.KillKraken].locked == true)
        {
            instance.achievements[Achievements.KillKraken].SetValue(1, false);
        }
    }

    public static void AchievementZombieSharksDefeated()
    {
        if (instance.achievements[Achievements.KillZombieSharks].locked == true)
        {
            instance.achievements[Achievements.KillZombieSharks].SetValue(1, false);
        }
    }

    /// <summary>
    /// inLevel is absolute progress toward a target of 3, so reaching upgrade level 3 unlocks the
    /// entry; AchievementDeathbeamerUpgraded works the same way.
    /// </summary>
    public static void AchievementTowerUpgraded(int inLevel)
    {
        if (instance.achievements[Achievements.TowerUpgrade].locked == true)
        {
            instance.achievements[Achievements.TowerUpgrade].SetValue(inLevel, false);
        }
    }

    /// <summary>
    /// Each flag unlocks its own entry independently of the others; a false flag leaves its entry
    /// untouched.
    /// </summary>
    public static void AchievementTowerAchievements(bool noTowers, bool onlyRockets, bool noUpgrades)
    {
        if (instance.achievements[Achievements.NoTowers].locked == true)
        {
            if(noTowers == true)
                instance.achievements[Achievements.NoTowers].SetValue(1, false);
        }
        if (instance.achievements[Achievements.OnlyRockets].locked == true)
        {
            if(onlyRockets == true)
                instance.achievements[Achievements.OnlyRockets].SetValue(1, false);
        }
        if (instance.achievements[Achievements.NoUpgrades].locked == true)
        {
            if (noUpgrades == true)
                instance.achievements[Achievements.NoUpgrades].SetValue(1, false);
        }
    }

    /// <summary>
    /// hpPercent is read as a fraction. Below 0.1 unlocks HQNearlyDead and 1.0 or more unlocks
    /// HQNotDamaged, so a single call can never unlock both.
    /// </summary>
    public static void AchievementHQHealth(float hpPercent)
    {
        if (instance.achievements[Achievements.HQNearlyDead].locked == true)
        {
            if (hpPercent < 0.1f)
                instance.achievements[Achievements.HQNearlyDead].SetValue(1, false);
        }
        if (instance.achievements[Achievements.HQNotDamaged].locked == true)
        {
            if (hpPercent >= 1.0f)
                instance.achievements[Achievements.HQNotDamaged].SetValue(1, false);
        }
    }

    public static void AchievementDeathbeamerUpgraded(int inLevel)
    {
        if (instance.achievements[Achievements.DeathbeamerUpgrade].locked == true)
        {
            instance.achievements[Achievements.DeathbeamerUpgrade].SetValue(inLevel, false);
        }
    }

    /// <summary>
    /// Counts shield emitters and health guns, skipping any unit that is not a GE_BaseTower. The
    /// two counts are not added together, so 3 heal towers plus 3 shield towers does not unlock.
    /// </summary>
    public static void AchievementSafetyFirst(List<GE_BaseUnit> inTowers)
    {
        if (instance.achievements[Achievements.SafetyFirst].locked == true)
        {
            int numHealTowers = 0;
            int numShieldTowers = 0;

            for (int i = 0; i < inTowers.Count; i++)
            {
                GE_BaseTower currTower = inTowers[i] as GE_BaseTower;
                if (currTower == null)
                    continue;

                if (currTower.towerType == GE_GameConst.towerArchType.shieldEmitter)
                    numShieldTowers++;
                else if (currTower.towerType == GE_GameConst.towerArchType.healthGun)
                    numHealTowers++;                
            }

            //** Player has at least five heal or five shield towers.  Unlock trophy.
            if (numHealTowers >= 5 ||
                numShieldTowers >= 5)
            {
                instance.achievements[Achievements.SafetyFirst].SetValue(1, false);
            }
        }
    }

    //* Delegates to both Tutorial and BeatGame
    public static void AchievementLevelComplete(int inLevelNumber)
    {
        // Tutorial unlocks only when inLevelNumber is 1. BeatGame stores inLevelNumber + 1, so
        // with 12 campaign levels it unlocks once a call passes 11 or more, and replaying earlier
        // levels never lowers it.
        if (instance.achievements[Achievements.Tutorial].locked == true)
        {
            if (inLevelNumber == 1)     //first level is the tutorial
                instance.achievements[Achievements.Tutorial].SetValue(1, false);
        }

        if (instance.achievements[Achievements.BeatGame].locked == true)
        {
            instance.achievements[Achievements.BeatGame].SetValue(inLevelNumber + 1, false);
        }
    }

    public static void AchievementFirst3StarRating()
    {
        if (instance.achievements[Achievements.First3Stars].locked == true)
        {
            instance.achievements[Achievements.First3Stars].SetValue(1, false);
        }
    }

    /// <summary>
    /// The same star count is offered to the targets of 21, 42 and the full total, so one call can
    /// unlock several of them.
    /// </summary>
    public static void AchievementCheckStarRatings(int num3Stars)
    {
        if (instance.achievements[Achievements.Some3Stars].locked == true)
        {
            instance.achievements[Achievements.Some3Stars].SetValue(num3Stars, false);
        }
        if (instance.achievements[Achievements.Lots3Stars].locked == true)
        {
            instance.achievements[Achievements.Lots3Stars].SetValue(num3Stars, false);
        }
        if (instance.achievements[Achievements.All3Stars].locked == true)
        {
            instance.achievements[Achievements.All3Stars].SetValue(num3Stars, false);
        }
    }

    /// <summary>
    /// Each kill adds one to both counters, whose targets are 300 and 9001.
    /// </summary>
    public static void AchievementKillEnemy()
    {
        if (instance.achievements[Achievements.KillSomeEnemies].locked == true)
        {
            instance.achievements[Achievements.KillSomeEnemies].AddValue(1, false);
        }

        if (instance.achievements[Achievements.KillLotsEnemies].locked == true)
        {
            instance.achievements[Achievements.KillLotsEnemies].AddValue(1, false);
        }
    }

    public static void AchievementWatchedCredits()
    {
        if (instance.achievements[Achievements.WatchedCredits].locked == true)
        {
            instance.achievements[Achievements.WatchedCredits].SetValue(1, false);
        }
    }

    /// <summary>
    /// Takes the absolute total of days played toward a target of 10.
    /// </summary>
    public static void AchievementSetDaysPlayed(int daysTotal)
    {
        if (instance.achievements[Achievements.played10Days].locked == true)
        {
            instance.achievements[Achievements.played10Days].SetValue(daysTotal, false);
        }
    }

    /// <summary>
    /// This is the only hook that passes setIfLower as true. While the entry is locked, the stored
    /// streak can therefore fall, for example from 2 back to 1; the target is 3.
    /// </summary>
    public static void AchievementSetConsecutiveDay(int daysConsecutive)
    {
        if (instance.achievements[Achievements.played3DaysInRow].locked == true)
        {
            instance.achievements[Achievements.played3DaysInRow].SetValue(daysConsecutive, true);
        }
    }
}

/// <summary>
/// Holds one achievement's progress and unlock target. Progress lives in val and is saved under ID
/// after each change.
/// </summary>
class Achievement
{
    public string ID;
    public AchievementManager.Achievements type;
    int val;
    int maxValue;


    /// <summary>
    /// Saved progress is loaded before the check below, which compares it with the target. An entry
    /// still under the target stays locked and is not sent.
    /// </summary>
    public Achievement(string inID, AchievementManager.Achievements inType, int maxVal = 1)
    {
        ID = inID;
        type = inType;
        val = 0;
        maxValue = maxVal;

        LoadAchievementData();

        //* Resend already completed achievements to the games service
        if (val == maxVal )
        {
          TrySendToPlaystore();
        }
    }

    /// <summary>
    /// Stays true while progress is below the target; every manager hook tests this before changing
    /// progress.
    /// </summary>
    public bool locked
    {
        get
        {
            return val < maxValue;
        }
    }

    void LoadAchievementData()
    {
        val = GE_GameData.getAchievementData(ID);
    }

    /// <summary>
    /// Passes val + inValue to SetValue with its default setIfLower, so an amount of zero or less
    /// leaves progress unchanged.
    /// </summary>
    public void AddValue(int inValue, bool setIfLower = false)
    {
        SetValue(val + inValue);
    }

    /// <summary>
    /// Without setIfLower, progress only rises: a value at or below the current one returns before
    /// anything is saved. A value that reaches the target unlocks, and Unlock clamps it before the
    /// save; for example, 12,500 coins toward 10,000 is stored as 10,000.
    /// </summary>
    public void SetValue(int inValue, bool setIfLower = false)
    {
        if (setIfLower == false &&  inValue <= val)
            return;

        val = inValue;
        if (val >= maxValue)
            Unlock();
        
        GE_GameData.setAchievementData(ID, val);
    }

    /// <summary>
    /// Writes zero straight to saved data, bypassing the rising-only rule in SetValue.
    /// </summary>
    public void Reset()
    {
        val = 0;
        GE_GameData.setAchievementData(ID, this.val);
    }

    /// <summary>
    /// Clamps val to the target before SetValue saves it, sends the unlock to the service, and then
    /// counts it toward Earn5Achievements.
    /// </summary>
    void Unlock()
    {
        Debug.Log("Achievement, " + type + ", UNLOCKED!");

        val = maxValue;
        TrySendToPlaystore();

        //* Every unlocked achievement counts toward the "Earn 5 Achievements" achievement
        AchievementManager.AchievementEarn5Achievements();
    }

    /// <summary>
    /// Passes the ID to the scores service. This runs both on a fresh unlock and when a completed
    /// entry is loaded.
    /// </summary>
    void TrySendToPlaystore()
    {
        CALVAVEX_ScoresAndAchievements.AchievementUnlock(ID);
    }
}
