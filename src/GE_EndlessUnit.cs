/*
 * Describes one unit type an endless path may spawn, with its cost, wave limits and cluster
 * timing. init must run before unitPrefab or unitObj are used, since only init fills them.
 */
using UnityEngine;

public class GE_EndlessUnit {

	
    public string unitName = string.Empty;
    public int cost = 1;
    public int minWave = 1;
    public int currentSpawnCount;
    public float maxPerWave;
    public float maxPerWaveInc;
    public int waveMod;
    public int waveModOffset;
    public int cluster;
    public float clusterGap;
    public float clusterInc;
    public float spawnEvery;
    public float spawnBufferTime;
    public float clusterGapCurrent;
    public float costBuffer;
    public float timeBuffer;

    public Transform unitPrefab;
    public GE_BaseEnemy unitObj;

    /// <summary>
    /// Looks up the prefab by unitName. On a failed lookup both references stay null; if the prefab
    /// lacks a GE_BaseEnemy component, only unitObj stays null. Either failure is logged.
    /// </summary>
    public void init() {
        // get a transform reference for the unit
        Transform unitLookup = OTTTDAssets.instance.getEnemyTransformByLookup(this.unitName);
        if (unitLookup != null) {
            this.unitPrefab = unitLookup;
            GE_BaseEnemy beComp = unitPrefab.GetComponent<GE_BaseEnemy>();
            if (beComp != null) {
                this.unitObj = beComp;
            } else {
                Debug.LogError("GE_EndlessPath > couldn't get GE_BaseEnemy component on: " + this.unitName);
            }
        } else {
            Debug.LogError("GE_EndlessPath > bad transform lookup: " + unitName);
        }
    }


    
}
