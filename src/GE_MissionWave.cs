/*
 * Runs one mission wave. Its events are stored in reverse document order, and updateWave walks
 * them from the end. Each pass processes the earliest pending event plus every event in the
 * current spawn group, and it stops at any event that must finish first. Completed events are
 * removed. Once the list is empty, leadOut counts down until waveComplete reports true.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_MissionWave
{	
    public string tag = string.Empty;
    public float initialDelay;
    public float leadOut;

    public int waveNum;

    /// <summary>
    /// Starts at 0 and only grows; it advances when a pass processes no event in the current group.
    /// </summary>
    private int _currentSpawnGroup;    
    private List<GE_WaveEvent> _waveEvents;    
    private MGBaseObject _spawnWarning;

    /// <summary>
    /// Index where the last update pass stopped. clearEarlierMessageEvents sets durations to 0 from
    /// here to the end of the list, which holds the events that come earlier in document order.
    /// </summary>
    private int _currentClearanceIndex = 0;


    public GE_MissionWave() {
        this._waveEvents = new List<GE_WaveEvent>();
    }

    public List<GE_WaveEvent> getWaveEvents() {
        return this._waveEvents;
    }

    /// <summary>
    /// True as soon as no events remain; the enemy list is not checked.
    /// </summary>
    public bool allEnemiesKilled() {
        return this._waveEvents.Count == 0;
    }

    public bool waveComplete() {
        // With no enemies and no events left, leadOut is cut to 0 so the wave ends at once instead
        // of waiting out the lead-out.
        if (GE_SubSys_UnitManager.instance.getEnemies().Count < 1 && this._waveEvents.Count == 0) {
            this.leadOut = 0f;
        }

        return this._waveEvents.Count == 0 && this.leadOut <= 0f;
    }

    public void cleanUp() {
        if (this._spawnWarning != null) {
            this._spawnWarning.destruct();
        }
    }
	
    public void skipWaveContent() {
        this.initialDelay = 0f;
        this.leadOut = 0f;
        foreach (GE_WaveEvent wave in this._waveEvents) {
            wave.doSkipSpawn();
        }
    }

    public void clearWaveContent() {
        this._waveEvents.Clear();
        this.initialDelay = 0f;
        this.leadOut = 0f;
    }

    public void addEvent(GE_WaveEvent inWaveEvent) {
        this._waveEvents.Add(inWaveEvent);
    }

    public void reverseEvents() {
        this._waveEvents.Reverse();
    }

    public void clearEarlierMessageEvents() {
        for (int i = this._currentClearanceIndex; i < this._waveEvents.Count; i++) {
            if (this._waveEvents.Count > i) {
                this._waveEvents[i].duration = 0f;
            }
        }
    }

    public void updateWave(float dt) {
        this.initialDelay -= MGTime.deltaTime;

        this._currentClearanceIndex = this._waveEvents.Count - 1;

        int i;
        int processedSpawnUnits = 0;
        if (this.initialDelay < 0f) {
            
            // Walking backwards visits events in document order, e.g. with three events, the first
            // one in the file is at index 2.
            for (i = (this._waveEvents.Count - 1); i >= 0; i--) {
                this._currentClearanceIndex = i;
                GE_WaveEvent we = this._waveEvents[i];

                //remove if complete
                if (we.isComplete()) {
                    this._waveEvents.Remove(we);
                }

                // process if in the current spawn group or the first one of list
                if (i == (this._waveEvents.Count - 1) || we.unitSpawnGroup == this._currentSpawnGroup) {
                    if (we.eventType == GE_WaveEvent.ENUM_EventType.clearMessages) {
                        this.clearEarlierMessageEvents();
                    }
                    we.updateWaveEvent(dt);
                    if (we.path > -1) {
                        if (GE_SubSys_UnitManager.instance.checkPathExists(we.path)) {
                            if (GE_SubSys_UnitManager.instance.getWaypointsForPathID(we.path).Count < 1) {
                                Debug.LogError("pathID (" + we.path + ") has no waypoints");
                            }
                        } else {
                            Debug.LogError("invalid pathID (" + we.path + ") for mission wave");
                        }
                    }
                }

                // increment everytime we process a wave with a certain spawn group

                if (we.unitSpawnGroup == this._currentSpawnGroup) {
                    processedSpawnUnits++;
                }

                // An event with waitBeforeProceed set blocks every event after it in document
                // order for this pass.
                if (we.waitBeforeProceed) {
                    break;
                }
            }

            if (processedSpawnUnits == 0) {
                this._currentSpawnGroup++;
            }
            
        }

        // leadOut drains only once every event has been removed.
        if (this._waveEvents.Count < 1) {
            this.leadOut -= MGTime.deltaTime;
        }
    }
}
