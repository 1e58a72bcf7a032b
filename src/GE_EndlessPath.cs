/*
 * Holds one endless-mode path as read by GE_MissionLoader.loadEndlessMission: its budget and unit
 * cost settings plus the list of units that may spawn on it. Calling init prepares every unit by
 * resolving its prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_EndlessPath {

    public enum ENUM_WAVETHEME {
        speed,
        health,
        damage,
        resImpact,
        resFire,
        resEnergy
    }


    public bool didInit = false;
    public string pathTag = string.Empty;
    public int pathID = -1;
    public int baseBudget = -1;
    public int budgetIncrement = -1;
    public float budgetExponent = -1f;
    public int maxUnitCost = 1;
    public int maxUnitCostInc = 1;

    public int currentWaveBudget = -1;
    public int currentWave = -1;

    public float unitSpawnTimeBuffer = 0f;
    public float unitSpawnCostBuffer = 0f;

    public float endlessSpawnClusterBreak;
    public int endlessClusterCount = 0;

    public ENUM_WAVETHEME currentTheme = ENUM_WAVETHEME.damage;
    public float themeChangeBUffer = 0f;
    public string lastUnitType = string.Empty;
    public float lastUnitSpeed = 0f;
    public GE_EndlessUnit currentClusterUnit = null;
    public int currentClusterCount = 0;
    public float unitClusterGap = 0f;

    /// <summary>
    /// Filled through addUnit in the order the unit elements appear in the XML.
    /// </summary>
    public List<GE_EndlessUnit> endlessUnits = new List<GE_EndlessUnit>();

    /// <summary>
    /// Logs an error and does nothing when no units were added; otherwise it calls init on each
    /// unit, which looks up its prefab and enemy component.
    /// </summary>
    public void init() {
        if (endlessUnits.Count < 1) {
            Debug.LogError("GE_EndlessPath > called init but has no units");
            return;
        }

        for (int i = 0; i < endlessUnits.Count; i++) {
            endlessUnits[i].init();
        }
    }

    public void addUnit(GE_EndlessUnit inUnit) {
        endlessUnits.Add(inUnit);
    }


    
}
