global using ENUM_armourBonusStat = BaseBattleStats.EL_SimpleStats;
