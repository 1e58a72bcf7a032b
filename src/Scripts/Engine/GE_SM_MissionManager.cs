using OT;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GE_SubSys_MissionManager : MGSubSystem
{
    public enum missionType
    {
        normal,
        endless
    }

    private static GE_SubSys_MissionManager _instance;

    private List<GE_MissionWave> _missionWaves;
    private List<GE_EndlessPath> _endlessPaths;

    // stuff for endless mode
    private float _endlessModeWaveLeadout;

    public int startingCash;
    public float maxEndlessWaveDuration;
    public float maxEndlessWaveDurationInc;

    private float _endlessWaveTimer = 0;

    private int _displayedCurrentWave = -1;
    private int _displayedTotalWaves = -1;
    private int _totalWaves = 0;
    // use currentWave to track which wave we're executing
    private int _currentWave = -1;

    private bool _didFireTowerReveal = false;

    private missionType _currentMissionType;
    private missionState _currentMissionState;

    public GE_SubSys_MissionManager()
    {
        
    }
    /// <summary>
    /// instance stays null until this runs.
    /// </summary>
    public override void init(MGCoreSystem inParentSystem)
    {
        _instance = this;
        _missionWaves = new List<GE_MissionWave>();
    }
    /// <summary>
    /// A normal mission counts as fully spawned only once every wave has left the queue.
    /// </summary>
    public bool hasSpawnedAllEnemies()
    {
        if (_currentMissionType == missionType.endless)
        {
            // endless never stops
            return false;
        }

        // if there's no mission data, I guess that means all enemies are spawned
        return getWaves().Count == 0;
    }
    public static GE_SubSys_MissionManager instance
    {
        get { return _instance; }
    }
    public float displayedCurrentWave
    {
        get { return _displayedCurrentWave; }
    }
    public int totalWaves
    {
        get { return _totalWaves; }
    }
    public int currentWave
    {
        get { return _currentWave; }
        set { _currentWave = value; }
    }
    /// <summary>
    /// The head of _missionWaves is the current wave. This and currentWaveLeadout return 0 when the
    /// queue is empty.
    /// </summary>
    public float currentWaveDelay
    {
        get
        {
            // return the current time delay
            if (_missionWaves.Count > 0)
            {
                return _missionWaves[0].initialDelay;
            }

            return 0;
        }
    }
    public float currentWaveLeadout
    {
        get
        {
            // return the current time delay
            if (_missionWaves.Count > 0)
            {
                return _missionWaves[0].leadOut;
            }

            return 0;
        }
    }
    /// <summary>
    /// Only waves still in the queue are searched.
    /// </summary>
    public bool currentMissionHasLatentTechUnlockEvent()
    {
        foreach (GE_MissionWave missionWave in _missionWaves)
        {
            foreach (GE_WaveEvent waveEvent in missionWave.getWaveEvents())
            {
                if (waveEvent.eventType == GE_WaveEvent.ENUM_EventType.engineEvent &&
                    waveEvent.engineEvent == "latentTechUnlock")
                {
                    return true;
                }
            }
        }

        return false;
    }
    public void hurryWave()
    {
        MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_bringItOn, false);

        if (_missionWaves.Count > 0)
        {
            // The bonus is 5 per unit of remaining delay, capped at 300: 20 left gives 100, 70
            // left gives 300. The sound plays even when no waves are queued.
            GE_GameMap.instance.giveBuildMoney((int) Mathf.Min(currentWaveDelay * 5.0f, 300.0f));
            _missionWaves[0].initialDelay = 0.0f;
        }
    }
    public bool currentWaveEnemiesKilled()
    {
        if (_missionWaves.Count > 0)
        {
            return _missionWaves[0].allEnemiesKilled();
        }

        return false;
    }
    public void skipWaveLeadout()
    {
        if (_missionWaves.Count > 0)
        {
            _missionWaves[0].leadOut = 0.0f;
        }
    }
    public void clearEarlierMessageEvents()
    {
        // A _currentWave of -1 means no mission has been loaded yet.
        if (_missionWaves.Count > 0 &&
            _currentWave != -1 &&
            _missionWaves[0] != null)
        {
            _missionWaves[0].clearEarlierMessageEvents();
        }
    }
    private void updateWaveNumDisplay(int inCurrentWave, int inTotalWaves)
    {
        // The UI is only called when a value changes, so calling this every frame stays cheap.
        if (_displayedCurrentWave != inCurrentWave ||
            _displayedTotalWaves != inTotalWaves)
        {
            // displayed vs internal format is different in that:
            // a wave with no initialdelay is actually zero index
            // so in the UI version of this value, we need to add 1
            _displayedCurrentWave = inCurrentWave;
            _displayedTotalWaves = inTotalWaves;

            UI_Screen_Gameplay.instance.updateWaveNum(_displayedCurrentWave, _displayedTotalWaves);
        }
    }
    public List<GE_MissionWave> getWaves()
    {
        return _missionWaves;
    }
    public void clearMissionData()
    {
        // clear out anything in pending wave list
        _missionWaves.Clear();

        // reset wave count
        _totalWaves = 0;

        // -1 never matches a shown wave number, so the next update always pushes to the UI.
        _displayedCurrentWave = -1;
        _displayedTotalWaves = -1;
    }
    public enum missionState
    {
        suspended,
        running,
        passed,
        failed
    }
    public missionState getMissionState()
    {
        return _currentMissionState;
    }
    public bool missionIsRunning
    {
        get { return _currentMissionState == missionState.running; }
    }

    public void setMissionState(missionState inMissionState)
    {
        _currentMissionState = inMissionState;
    }
    public void waveSkip()
    {
        //do we have any waves left in the wave list?
        if (_missionWaves.Count > 0)
        {
            _missionWaves[0].skipWaveContent();
        }

        if (_currentMissionType == missionType.endless)
        {
            // In endless mode this makes every path restart with a fresh budget on its next
            // update.
            _currentWave++;
        }
    }
    public void clearRemainingWaves()
    {
        foreach (GE_MissionWave nextWave in _missionWaves)
        {
            nextWave.clearWaveContent();
        }
    }
	public void loadMission(string missionName)
    {
        _currentMissionType = missionType.normal;

        //start at wave 0
        _currentWave = 0;

        // create missionloader for getting the wave data from the disk
        GE_MissionLoader loader = new GE_MissionLoader();

		List<GE_MissionWave> missionData = loader.loadMission(missionName);
        foreach (GE_MissionWave mwave in missionData)
        {
            // This appends to any waves already queued and adds to _totalWaves; clearMissionData
            // resets both.
            _missionWaves.Add(mwave);
            _totalWaves++;
        }

        // picking up the starting cash value
        startingCash = loader.startingCash;
    }
    public void loadEndlessMission(string missionName)
    {
        Debug.Log("loadEndlessMission() > missionName: " + missionName);

        _currentMissionType = missionType.endless;

        //start at wave 0
        _currentWave = 0;

        // set a base leadout time for endless mode
        _endlessModeWaveLeadout = 30;

        // create missionloader for getting the wave data from the disk
        GE_MissionLoader loader = new GE_MissionLoader();

        // runEndlessMission relies on this list, and init does not create it.
        _endlessPaths = loader.loadEndlessMission(missionName);

        // picking up the starting cash value
        startingCash = loader.startingCash;

        maxEndlessWaveDuration = loader.maxEndlessWaveDuration;
        maxEndlessWaveDurationInc = loader.maxEndlessWaveDurationInc;

        // This lets the tower-reveal event fire again on the next endless run.
        _didFireTowerReveal = false;
    }
    public void beginMission()
    {
        // shifting into mission running state
        setMissionState(missionState.running);
    }
    
    private void runNormalMission()
    {
        //do we have any waves left in the wave list?
        if (_missionWaves.Count > 0)
        {
            int waveNum = _missionWaves[0].waveNum;
            // During a wave's initial delay the previous wave number is shown, clamped so the
            // first wave never shows below 0.
            if (_missionWaves[0].initialDelay > 0)
            {
                waveNum--;
            }
            if (waveNum < 0)
            {
                waveNum = 0;
            }

            updateWaveNumDisplay(waveNum, _totalWaves);

            // update our wave!
            _missionWaves[0].updateWave(MGTime.deltaTime);

            //  has this wave passed?
            if (_missionWaves[0].waveComplete())
            {
                _missionWaves[0].cleanUp();

                // remove it from the queue
                _missionWaves.RemoveAt(0);

                _currentWave++;
                // This keeps _currentWave from passing _totalWaves.
                if (_currentWave > _totalWaves)
                {
                    _currentWave = _totalWaves;
                }
            }
        }
        else
        {
            updateWaveNumDisplay(_totalWaves, _totalWaves);
        }
    }

    // The "Endless" mission type is built on top of the existing waves engine, it basically assigns a virtual
    // wave to each GE_EndlessPath in _endlessPath, which then dynamically calculates what it want to spawn based
    // on the budget assigned in the virtual wave. the way it spawns is based on the set of units section in the file.
    // so if the path has 5 different kinds of unit, it will decide which to spawn next, based on the current parameters
    // of the wave, it may also randomly change the wave theme.  it's all loosely random, and works nicely for the idea of
    // changing things at random.
    private void runEndlessMission()
    {
        if (!_didFireTowerReveal)
        {
            GE_GameMap.instance.handleEngineEvent("tutorialEvent_spawnTowers", 1.0f);
            _didFireTowerReveal = true;
        }

        _endlessWaveTimer += MGTime.deltaTime;

        bool runningWave = false;
        // Endless mode shows the wave number 1-based.
        updateWaveNumDisplay(_currentWave + 1, _totalWaves);

        // The time limit grows per wave: maxEndlessWaveDuration 60 and maxEndlessWaveDurationInc
        // 10 give 90 at _currentWave 3.
        bool waveTimedOut = _endlessWaveTimer > maxEndlessWaveDuration + (_currentWave * maxEndlessWaveDurationInc);

        for (int iPath = 0; iPath < _endlessPaths.Count; iPath++)
        {
            GE_EndlessPath path = _endlessPaths[iPath];

            // make sure this is initialized
            if (path.didInit == false)
            {
                path.init();
            }

            runEndlessPath(path);

            if (path.currentWaveBudget > 0)
            {
                runningWave = true;
            }
            // Budgets are zeroed after the path has run and after runningWave was read, so the
            // leadout starts on the next frame.
            if (waveTimedOut)
            {
                path.currentWaveBudget = 0;
            }
        }
        // The timer is cleared only on timeout, so time from waves that end by spending their
        // budget carries into the next wave's count.
        if (waveTimedOut)
        {
            _endlessWaveTimer = 0;
        }

        if (!runningWave)
        {
            // all the paths are done with the current wave
            _endlessModeWaveLeadout -= MGTime.deltaTime;
            // With fewer than 2 enemies left, the leadout is skipped and the next wave starts this
            // frame.
            if (GE_SubSys_UnitManager.instance.getEnemies().Count < 2)
            {
                _endlessModeWaveLeadout = -1.0f;
            }

            //is the leadout time up, we can declare the current wave done
            if (_endlessModeWaveLeadout < 0.0f)
            {
                _currentWave++;
                // reset our leadout back to the base level + a bit for each wave
                _endlessModeWaveLeadout = 30 + _currentWave * 4;

                // Wave 5 gives 50; from wave 8 the cap of 60 applies.
                if (_endlessModeWaveLeadout > 60)
                {
                    _endlessModeWaveLeadout = 60;
                }
            }
        }
    }
    /// <summary>
    /// The reset block runs once per path each time the global wave moves ahead, including after
    /// waveSkip. It refills the budget, clears cluster and buffer state, zeroes per-unit spawn
    /// counts and picks a new theme.
    /// </summary>
    private void runEndlessPath(GE_EndlessPath path)
    {
        // if the path is "behind" the global wave...
        if (path.currentWave < _currentWave)
        {
            // sample the Budget as config from the file, adapted with the global wave counter
            float budget = (path.baseBudget + (path.budgetIncrement * (_currentWave + 1))) * (1 + (path.budgetExponent * _currentWave));
            // The budget grows linearly with the wave and is then scaled by budgetExponent per
            // wave. With baseBudget 100, budgetIncrement 20 and budgetExponent 0.1 at _currentWave
            // 2: (100 + 20 * 3) * (1 + 0.2) = 192, truncated to int here.
            path.currentWaveBudget = (int)budget;

            // set the global version of the wave counter
            path.currentWave = _currentWave;

            path.currentClusterCount = 0;
            path.currentClusterUnit = null;
            path.endlessClusterCount = 0;
            path.unitClusterGap = 0;
            path.endlessSpawnClusterBreak = 0;
            path.unitSpawnTimeBuffer = 0;
            path.unitSpawnCostBuffer = 0;
            
            // the wave theme. it will favour (but not exclusively) spawning units based
            // on this theme.  it also sets the chances for the wave theme to randomly
            // change during the wave.
            List<GE_EndlessPath.ENUM_WAVETHEME> possibleThemes = new List<GE_EndlessPath.ENUM_WAVETHEME>();
            possibleThemes.Add(GE_EndlessPath.ENUM_WAVETHEME.damage);
            possibleThemes.Add(GE_EndlessPath.ENUM_WAVETHEME.health);
            possibleThemes.Add(GE_EndlessPath.ENUM_WAVETHEME.speed);
            
            path.currentTheme = MGTools.getRandomElementFromList(possibleThemes);

            // reset spawn count
            for (int i = 0; i < path.endlessUnits.Count; i++)
            {
                path.endlessUnits[i].currentSpawnCount = 0;
            }
        }

        GE_EndlessUnit selectedUnit = null;

        // factors when making a selection based on the dynamic themes
        float moveSpeedFactor = 0;
        float unitDPSFactor = 0;
        float healthFactor = 0;

        switch (path.currentTheme)
        {
            case GE_EndlessPath.ENUM_WAVETHEME.damage:
                unitDPSFactor = 1.0f;
                healthFactor = 0.5f;
                moveSpeedFactor = 0.25f;
                break;
            case GE_EndlessPath.ENUM_WAVETHEME.health:
                unitDPSFactor = 0.25f;
                healthFactor = 1.0f;
                moveSpeedFactor = 0.5f;
                break;
            case GE_EndlessPath.ENUM_WAVETHEME.speed:
                unitDPSFactor = 0.5f;
                healthFactor = 0.25f;
                moveSpeedFactor = 1.0f;
                break;
        }

        // scan the possible units to find a unit to send down the path
        int cheapestUnitCost = Int32.MaxValue;
        for ( int i = 0; i < path.endlessUnits.Count; i++)
        {
            GE_EndlessUnit testUnit = path.endlessUnits[i];
            // if there is no prefab, ignore this unit type as its not in the build anyway
            if (testUnit.unitPrefab == null)
            {
                continue;
            }        
            if (testUnit.clusterGapCurrent > 0)
            {
                testUnit.clusterGapCurrent -= MGTime.deltaTime;
            }

            // default to true, assume we want to consider this unit ok to spawn
            bool validUnitTest = true;

            bool possibleSpawn = true;

            // has it unlocked yet?
            if (testUnit.minWave > (_currentWave + 1))
            {
                // minWave is compared against the 1-based wave, so minWave 3 unlocks at
                // _currentWave 2.
                validUnitTest = false;
                possibleSpawn = false;
            }

            // does it avoid its maximum per wave count?
            if (testUnit.maxPerWave > 0)
            {
                // This can be -1 at the unlock wave. Example: maxPerWave 3, maxPerWaveInc 0.5,
                // minWave 2 and _currentWave 6 give a cap of 5.
                int wavesBehindMin = _currentWave - testUnit.minWave;
                float currentMaxWave = testUnit.maxPerWave + (testUnit.maxPerWaveInc * wavesBehindMin);

                if (testUnit.currentSpawnCount >= currentMaxWave)
                {
                    validUnitTest = false;
                    possibleSpawn = false;
                }
            }

            // has it had enough of a buffer time since its last spawn
            if (testUnit.spawnBufferTime > 0)
            {
                // reduce the buffer, set validUnitTest false to block the spawn, but don't block the unit from being the metric
                testUnit.spawnBufferTime -= MGTime.deltaTime;
                // A unit waiting on spawnBufferTime keeps possibleSpawn true. Its cost still
                // counts as the cheapest, so the wave does not end just because every unit is
                // cooling down.
                validUnitTest = false;
            }

            if (testUnit.waveMod > 0)
            {
                // This limits the unit to every waveMod-th wave. waveMod 3 with waveModOffset 1
                // allows _currentWave 2, 5 and 8.
                int waveRemainder = (_currentWave + testUnit.waveModOffset) % testUnit.waveMod;
                if (waveRemainder != 0)
                {
                    validUnitTest = false;
                    possibleSpawn = false;
                }
            }

            // chars can only be spawned if the current wave is high enough
            if (path.maxUnitCost > 0 && (path.maxUnitCost + (path.maxUnitCostInc * currentWave)) < testUnit.cost)
            {
                validUnitTest = false;
                possibleSpawn = false;
            }

            testUnit.costBuffer -= MGTime.deltaTime;
            if (testUnit.costBuffer < 0)
            {
                testUnit.costBuffer = 0;
            }

            // if possible, but not considered, maintain a list of the cheapest cost missing for this time change
            if (possibleSpawn && testUnit.cost < cheapestUnitCost)
            {
                cheapestUnitCost = testUnit.cost;
            }

            // can we afford the unit?
            if (path.currentClusterUnit != null)
            {
                // While a cluster is active, the scan stops at the first unit with a prefab, so
                // later units' timers do not tick this frame. A cheapestUnitCost of 0 means the
                // budget is zeroed below only if it has already gone negative. The cluster block
                // after the loop then decides what spawns.
                cheapestUnitCost = 0;
                break;
            }
            else
            {
                // Budget held back by the path's and the unit's cost buffers cannot be spent; both
                // buffers decay toward 0 each frame.
                if (validUnitTest == true &&
                    testUnit.cost <= (path.currentWaveBudget - (int)path.unitSpawnCostBuffer - (int)testUnit.costBuffer))
                {
                    // are we just randomly selecting this unit?
                    if (UnityEngine.Random.value > 0.99f)
                    {
                        // Each affordable unit has about a 1% chance per frame to be taken
                        // outright, skipping the theme comparison.
                        selectedUnit = testUnit;
                        break;
                    }
                    else
                    {
                        // by default, pick the first unit to compare to
                        if (selectedUnit == null)
                        {
                            selectedUnit = testUnit;
                        }
                        else
                        {
                            // Speed!
                            if (testUnit.unitObj.moveSpeedBase * moveSpeedFactor > selectedUnit.unitObj.moveSpeedBase)
                            {
                                // The candidate's stat is scaled by the theme factor but the
                                // current pick's is not. A later passing check replaces the choice
                                // made by an earlier one, so the health check has the last word.
                                selectedUnit = testUnit;
                            }

                            // Damage!
                            if (testUnit.unitObj.unitDPS * unitDPSFactor > selectedUnit.unitObj.unitDPS)
                            {
                                selectedUnit = testUnit;
                            }

                            // Health!
                            if (testUnit.unitObj.healthBase * healthFactor > selectedUnit.unitObj.healthBase)
                            {
                                selectedUnit = testUnit;
                            }
                        }
                    }
                }
            }
        }

        if (path.currentClusterUnit != null && path.currentClusterCount > 0)
        {
            path.unitClusterGap += MGTime.deltaTime;
            // A cluster only continues for units with a positive maxPerWave that are still under
            // their per-wave cap. Otherwise, or when the next member is unaffordable, the cluster
            // ends.
            if (path.currentClusterUnit.maxPerWave > 0 &&
                path.currentClusterUnit.currentSpawnCount < path.currentClusterUnit.maxPerWave + (path.currentClusterUnit.maxPerWaveInc * ((float)_currentWave - (float)path.currentClusterUnit.minWave)))
            {
                if (path.currentClusterUnit.cost <= path.currentWaveBudget)
                {
                    // Cluster members come out once unitClusterGap exceeds spawnEvery, regardless
                    // of the unit's spawnBufferTime.
                    if (path.unitClusterGap > path.currentClusterUnit.spawnEvery)
                    {
                        selectedUnit = path.currentClusterUnit;
                        path.unitClusterGap = 0;
                    }
                }
                else
                {
                    path.currentClusterUnit = null;
                }
            }
            else
            {
                path.currentClusterUnit = null;
            }
        }

        // With fewer than 2 enemies left, the burst pause is cancelled so spawning can resume at
        // once. The -1 is clamped to 0 at the end of this method.
        if (GE_SubSys_UnitManager.instance.getEnemies().Count < 2)
        {
            // there are no enemies, lets reset any remaining cooldown
            path.endlessSpawnClusterBreak = -1;
            path.endlessClusterCount = 0;
        }

        // did we select any unit?
        if (selectedUnit != null && 
            GE_SubSys_UnitManager.instance.getEnemies().Count < 40 &&
            path.endlessSpawnClusterBreak <= 0)
        {
            // build the unit, place on path
            GE_BaseEnemy newEnemy = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(selectedUnit.unitPrefab, path.pathID);
            if (newEnemy != null)
            {
                path.lastUnitType = selectedUnit.unitName;
                path.lastUnitSpeed = newEnemy.moveSpeedBase;

                // set the buffer to how long the unit must spawn for before another one
                selectedUnit.spawnBufferTime = selectedUnit.spawnEvery;

                if (path.currentClusterUnit == null)
                {
                    // The spawn that starts a cluster is not counted, so clusterNum follow-ups
                    // come after it. cluster 2 with clusterInc 0.25 at _currentWave 5 gives 2 +
                    // round(1.25) = 3, four spawns in all.
                    int clusterNum = selectedUnit.cluster + (int)Mathf.Round(((float)_currentWave * selectedUnit.clusterInc));
                    if (clusterNum > 0 && selectedUnit.clusterGapCurrent <= 0 && path.currentClusterUnit != selectedUnit)
                    {
                        path.currentClusterUnit = selectedUnit;
                        path.currentClusterCount = clusterNum;
                        // This keeps the unit from starting another cluster until
                        // clusterGapCurrent counts down in the scan.
                        path.currentClusterUnit.clusterGapCurrent = path.currentClusterUnit.clusterGap;
                    }
                }
                else
                {
                    // if the newly selectedUnit is the same as whats in the cluster buffer...
                    if (path.currentClusterUnit.unitName == selectedUnit.unitName)
                    {
                        path.currentClusterCount--;
                        if (path.currentClusterCount < 1)
                        {
                            path.currentClusterUnit = null;
                        }
                    }
                }

                // knock off the cost from the budget
                path.currentWaveBudget -= selectedUnit.cost;

                selectedUnit.currentSpawnCount++;

                path.endlessClusterCount++;
                // After 11 spawns on a path, spawning pauses while a break of 12 counts down by
                // MGTime.deltaTime.
                if (path.endlessClusterCount > 10)
                {
                    path.endlessSpawnClusterBreak = 12;
                    path.endlessClusterCount = 0;
                }
            }
        }
        else
        {
            // you don't have enough budget for any of the units, so stop this wave now
            if (path.currentWaveBudget < cheapestUnitCost)
            {
                // cheapestUnitCost stays Int32.MaxValue when no unit can spawn this wave at all,
                // so the budget is zeroed and the path's wave ends. This branch is also taken at
                // 40 or more enemies or during a burst pause; the budget is then kept unless it is
                // below cheapestUnitCost.
                path.currentWaveBudget = 0;
            }
        }

        // This decays twice as fast as MGTime.deltaTime and never goes below 0.
        path.unitSpawnTimeBuffer -= MGTime.deltaTime * 2;
        if (path.unitSpawnTimeBuffer < 0)
        {
            path.unitSpawnTimeBuffer = 0;
        }

        path.unitSpawnCostBuffer -= MGTime.deltaTime * 2;
        if (path.unitSpawnCostBuffer < 0)
        {
            path.unitSpawnCostBuffer = 0;
        }

        path.endlessSpawnClusterBreak -= MGTime.deltaTime;
        if (path.endlessSpawnClusterBreak < 0)
        {
            path.endlessSpawnClusterBreak = 0;
        }
    }

    /// <summary>
    /// Nothing advances until beginMission sets the running state.
    /// </summary>
    public override void Update()
    {
        //is the mission in the running state?
        if (_currentMissionState != missionState.running)
        {
            //no it isn't, so do nothing
            return;
        }

        if (_currentMissionType == missionType.normal)
        {
            runNormalMission();
        }

        if (_currentMissionType == missionType.endless)
        {
            runEndlessMission();
        }
    }
}
