/*
 * Runs one step of an enemy wave script: spawning a batch of units, showing a message, forwarding
 * an engine event or custom deploy, or waiting on a map condition. The wave runner is expected to
 * call initSpawn for spawn events and then call updateWaveEvent with each frame's delta. It checks
 * isComplete to move on. Each event waits out initialDelay before acting, and timed events then
 * count duration down until it goes negative. doSkipSpawn ends a spawn event at once, paying out
 * the kill money of the units it would have spawned.
 */
using UnityEngine;

public class GE_WaveEvent
{
    public enum ENUM_EventType
    {
        spawn,
        msg,
        engineEvent,
        customDeploy,
        waitCondition,
        clearMessages,
        OTTModeSetter
    }

    public GE_WaveEvent.ENUM_EventType eventType;

    public bool OTTEnableDisable;
    public float initialDelay;
    public float duration;
    /// <summary>
    /// Counts time spent with no enemies alive during the initial delay; it is never reset.
    /// </summary>
    private float _hastedClearDelayBuffer;
    public bool waitBeforeProceed;
    private bool _didSendEvent;

    public string eventMSG = string.Empty;
    public string engineEvent = string.Empty;
    public string customDeploy = string.Empty;
    public string waitCondition = string.Empty;
    public string OTTSpawnerProfile = string.Empty;

    public int unitCount;
    /// <summary>
    /// Time since the last spawn; a cluster pause sets it negative.
    /// </summary>
    private float _emitTimer;
    public float emitEvery;
    /// <summary>
    /// Units spawned in the current cluster, reset to 0 when a pause starts.
    /// </summary>
    private float _clusterCounter;
    public int cluster;
    public float clusterGap;

    /// <summary>
    /// Path index passed to the unit manager when spawning; -1 is the default.
    /// </summary>
    public int path = -1;
    public string unitType = string.Empty;
    public int unitSpawnGroup;
    public float towerAggression;
    public float heroAggression;
    public float temper;
    /// <summary>
    /// Set by doSkipSpawn to force isComplete to true.
    /// </summary>
    private bool _overrideEventComplete;
    private bool _msgTxtSent;

    public GE_WaveEvent()
    {
    }

    /// <summary>
    /// Starting the timer at emitEvery makes the first unit spawn on the first update after the
    /// initial delay, because any positive dt pushes the timer past emitEvery.
    /// </summary>
    public void initSpawn()
    {
        _emitTimer = emitEvery; 
    }

    /// <summary>
    /// Spawn events finish when no units remain, and timed events finish once duration drops below
    /// 0. Wait conditions ask the map each call, and clearMessages and OTTModeSetter report
    /// complete at once.
    /// </summary>
    public bool isComplete()
    {
        if (_overrideEventComplete)
        {
            return true;
        }

        switch (eventType)
        {
        case ENUM_EventType.spawn:
            return unitCount <= 0;
        case ENUM_EventType.msg:
            return duration < 0f;
        case ENUM_EventType.engineEvent:
            return duration < 0f;
        case ENUM_EventType.customDeploy:
            return duration < 0f;
        case ENUM_EventType.waitCondition:
            return GE_GameMap.instance.getWaitConditionMet(waitCondition);
        default:
            return true;
        }
    }

    /// <summary>
    /// Spawns each remaining unit, awards its kill money and destroys it immediately, so the player
    /// is paid as if the units were killed.
    /// </summary>
    public void doSkipSpawn()
    {
        _overrideEventComplete = true;

        for (int i = 0; i < unitCount; i++)
        {
            Transform t = OTTTDAssets.instance.getEnemyTransformByLookup(unitType);

            if (t != null)
            {
                // The prefab is looked up a second time rather than reusing t; both lookups use
                // the same unitType.
                GE_BaseEnemy instance = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(OTTTDAssets.instance.getEnemyTransformByLookup(unitType), path);

                if (instance != null)
                {
                    GE_GameMap.instance.giveKillMoney(instance.killMoney);
                    instance.destruct();
                }
            }
        }

        unitCount = 0;
    }

    /// <summary>
    /// An unknown unitType spawns nothing without logging, yet the caller still counts that unit as
    /// emitted.
    /// </summary>
    private void doSpawn()
    {
        Transform t = OTTTDAssets.instance.getEnemyTransformByLookup(unitType);

        if (t != null)
        {
            GE_BaseEnemy instance = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(OTTTDAssets.instance.getEnemyTransformByLookup(unitType), path);

            if (instance == null)
            {
                Debug.Log("failed to spawn enemy: " + unitType);
                return;
            }

            instance.towerAggression = towerAggression;
            instance.heroAggression = heroAggression;
            instance.temper = temper;
        }
    }

    public void updateWaveEvent(float dt)
    {
        initialDelay -= dt;

        //skip initial event delay if its the first one, and the player killed the wave
        if (initialDelay > 0 && eventType == ENUM_EventType.spawn && GE_SubSys_UnitManager.instance.getEnemies().Count < 1)
        {
            // The buffer grows only while a spawn event is still delayed and no enemies are alive.
            _hastedClearDelayBuffer += dt;

            if (_hastedClearDelayBuffer > 1f)
            {
                // Once over one second, each frame removes 1 extra from the delay on top of dt. A
                // 10 second delay therefore ends in about ten frames after the first second of an
                // empty map.
                initialDelay--;
            }
        }

        if (initialDelay < 0)
        {
            switch (eventType)
            {
                case ENUM_EventType.spawn:
                    if (unitCount > 0)
                    {
                        _emitTimer += dt;

                        // For example, with emitEvery 0.5, cluster 3 and clusterGap 2, three units
                        // come 0.5 apart. The timer is then set to -2, so the next unit follows
                        // after 2.5.
                        if (_emitTimer > emitEvery)
                        {
                            doSpawn();
                            unitCount--;
                            _clusterCounter++;

                            // A cluster of 0 or less means no pauses; the timer just restarts at 0
                            // after each spawn.
                            if (cluster > 0)
                            {
                                //check if we should have a cluster pause
                                if (_clusterCounter >= cluster)
                                {
                                    _clusterCounter = 0;
                                    _emitTimer = -clusterGap;
                                }
                                else
                                {
                                    _emitTimer = 0;
                                }
                            }
                            else
                            {
                                _emitTimer = 0;
                            }
                        }
                    }
                    break;
                case ENUM_EventType.msg:
                    if (!_msgTxtSent)
                    {
                        //get the current level
                        if (MGLocalStorage.getInt("didShowMessagesOnLevel" + GE_Main.instance.getLevelNum().ToString(), 0) != 1 || GE_Main.instance.getLevelNum() <= 1)
                        {
                            UI_Screen_Gameplay.instance.setCustomHUDMSG(eventMSG, duration);
                            _msgTxtSent = true;
                        }
                    }
                    // Duration counts down even when the message was suppressed, so the event
                    // still takes its full time.
                    duration -= dt;
                    break;
                case ENUM_EventType.engineEvent:
                    if (!_didSendEvent)
                    {
                        // The engine event receives the full duration once; later frames only
                        // count the duration down.
                        GE_GameMap.instance.handleEngineEvent(engineEvent, duration);
                        _didSendEvent = true;
                    }

                    duration -= dt;
                    break;
                case ENUM_EventType.customDeploy:
                    if (!_didSendEvent)
                    {
                        GE_GameMap.instance.handleCustomDeploy(customDeploy);
                        _didSendEvent = true;
                    }

                    duration -= dt;
                    break;
                // Wait conditions do nothing here because isComplete polls them. clearMessages and
                // OTTModeSetter have no handling in this method.
                default:
                    break;
            }
        }
    }

}
