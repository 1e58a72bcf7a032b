/*
 * Parses mission XML files from Resources into runtime data. loadMission builds one GE_MissionWave
 * per wave element, numbering the waves from 1 in document order, and turns each child whose type
 * reads "kind:value" into a GE_WaveEvent. loadEndlessMission instead builds a GE_EndlessPath per
 * path element, with a GE_EndlessUnit per child. Both read startingCash from the first mission
 * element into this loader, so its fields only hold meaningful values after one of the load calls.
 * The private helpers log and return 0 or an empty string when an attribute is missing.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class GE_MissionLoader {

	
    public string missionDescription = string.Empty;
    /// <summary>
    /// Set by both load methods from the mission element's startingCash attribute.
    /// </summary>
    public int startingCash;
    private static Dictionary<string,int> gc;

    /// <summary>
    /// Set only by loadEndlessMission; after loadMission both stay at 0.
    /// </summary>
    public float maxEndlessWaveDuration;
    public float maxEndlessWaveDurationInc;

    public GE_MissionLoader() {
    }


    public List<GE_MissionWave> loadMission(string missionPath) {
        List<GE_MissionWave> missionData = new List<GE_MissionWave>();

        // A missing asset is logged and returns an empty wave list.
        TextAsset mapAsset = (TextAsset)Resources.Load(missionPath, typeof(TextAsset));

        if (mapAsset == null) {
            Debug.Log("failed to find level: " + missionPath);
            return missionData;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(mapAsset.ToString());

        
        //getting mission details
        XmlNodeList missionDetails = doc.GetElementsByTagName("mission");
        // Only the first mission element is read, so the file needs at least one.
        this.startingCash = getIntAttribute(missionDetails[0], "startingCash");


        // GetElementsByTagName matches wave elements at any depth, in document order.
        XmlNodeList waves = doc.GetElementsByTagName("wave");

        // Wave numbers start at 1 and follow document order, e.g. the third wave element gets
        // waveNum 3.
        int currentNum = 1;
        // foreach wave
        foreach (XmlNode node in waves) {    
            GE_MissionWave newWave = new GE_MissionWave();
        
            newWave.initialDelay = getFloatAttribute(node, "initialDelay");
            newWave.leadOut = getFloatAttribute(node, "leadOut");
            // Unlike the numeric values, tag is read directly and must be present on every wave.
            newWave.tag = node.Attributes.GetNamedItem("tag").Value;
            newWave.waveNum = currentNum;
            currentNum++;

            // go through each event within wave
            foreach (XmlNode eventNode in node.ChildNodes) {
                // Non-element children such as comments have no attributes, so the helper returns
                // an empty string and the event is skipped below.
                string parsedEventType = getStringAttribute(eventNode, "type");

                string[] eventTypeStrings = parsedEventType.Split(':');


                // Only types that contain a colon produce events. The part before the first colon
                // picks the kind, and the rest, colons included, becomes the value: for
                // "spawn:a:b" the kind is "spawn" and processedEventVal is "a:b".
                if (eventTypeStrings.Length > 1) {
                    string processedEventVal = eventTypeStrings[1];
                    if (eventTypeStrings.Length > 2) {
                        for (int i = 2; i < eventTypeStrings.Length; i++) {
                            processedEventVal += ":" + eventTypeStrings[i];
                        }
                    }

                    // Each case sets only the fields its kind uses; the other fields keep whatever
                    // GE_WaveEvent initializes them to.
                    switch (eventTypeStrings[0]) {
                        case "spawn":
                            GE_WaveEvent se = new GE_WaveEvent();
                            se.eventType = GE_WaveEvent.ENUM_EventType.spawn;
                            // Path, unit count, timing, cluster, spawn group and aggression values
                            // all come from attributes, each falling back to 0 with a logged error
                            // when absent.
                            se.path = getIntAttribute(eventNode, "path");
                            se.unitType = processedEventVal;
                            se.unitCount = getIntAttribute(eventNode, "unitCount");
                            se.initialDelay = getFloatAttribute(eventNode, "initialDelay");
                            se.emitEvery = getFloatAttribute(eventNode, "emitEvery");
                            se.cluster = getIntAttribute(eventNode, "cluster");
                            se.clusterGap = getFloatAttribute(eventNode, "clusterGap");
                            se.unitSpawnGroup = getIntAttribute(eventNode, "spawnGroup");
                            se.towerAggression = getFloatAttribute(eventNode, "tAgg");
                            se.heroAggression = getFloatAttribute(eventNode, "hAgg");
                            se.temper = getFloatAttribute(eventNode, "temper");
                            // initSpawn is called after every spawn field is set, so it sees the
                            // parsed values.
                            se.initSpawn();
                            newWave.addEvent(se);
                            break;
                        case "msg":
                            GE_WaveEvent msgEvent = new GE_WaveEvent();
                            msgEvent.eventType = GE_WaveEvent.ENUM_EventType.msg;
                            msgEvent.eventMSG = processedEventVal;
                            msgEvent.initialDelay = getFloatAttribute(eventNode, "initialDelay");
                            msgEvent.duration = getFloatAttribute(eventNode, "duration");
                            // The flag is true only for the exact uppercase string "TRUE"; "true"
                            // or a missing attribute gives false.
                            msgEvent.waitBeforeProceed = getStringAttribute(eventNode, "waitBeforeProceed") == "TRUE";
                            newWave.addEvent(msgEvent);
                            break;
                        case "engineEvent":
                            GE_WaveEvent engEvent = new GE_WaveEvent();
                            engEvent.eventType = GE_WaveEvent.ENUM_EventType.engineEvent;
                            engEvent.engineEvent = processedEventVal;
                            engEvent.initialDelay = getFloatAttribute(eventNode, "initialDelay");
                            engEvent.duration = getFloatAttribute(eventNode, "duration");
                            engEvent.waitBeforeProceed = getStringAttribute(eventNode, "waitBeforeProceed") == "TRUE";
                            newWave.addEvent(engEvent);
                            break;
                        case "customDeploy":
                            GE_WaveEvent cdEvent = new GE_WaveEvent();
                            cdEvent.eventType = GE_WaveEvent.ENUM_EventType.customDeploy;
                            cdEvent.customDeploy = processedEventVal;
                            cdEvent.initialDelay = getFloatAttribute(eventNode, "initialDelay");
                            cdEvent.duration = getFloatAttribute(eventNode, "duration");
                            cdEvent.waitBeforeProceed = getStringAttribute(eventNode, "waitBeforeProceed") == "TRUE";
                            newWave.addEvent(cdEvent);
                            break;
                        case "waitCondition":
                            GE_WaveEvent wcEvent = new GE_WaveEvent();
                            wcEvent.eventType = GE_WaveEvent.ENUM_EventType.waitCondition;
                            wcEvent.waitCondition = processedEventVal;
                            // Wait conditions always stop GE_MissionWave.updateWave at this event,
                            // whatever the attributes say.
                            wcEvent.waitBeforeProceed = true;
                            newWave.addEvent(wcEvent);
                            break;
                        // This kind still needs a colon in its type, e.g. "clearMessages:x",
                        // because types without one never reach this switch.
                        case "clearMessages":
                            GE_WaveEvent cmEvent = new GE_WaveEvent();
                            cmEvent.eventType = GE_WaveEvent.ENUM_EventType.clearMessages;
                            newWave.addEvent(cmEvent);
                            break;
                        case "setOTTSpawner":
                            GE_WaveEvent ottSpawnerEvent = new GE_WaveEvent();
                            ottSpawnerEvent.eventType = GE_WaveEvent.ENUM_EventType.OTTModeSetter;
                            // The value after the colon turns the spawner on only when it is
                            // exactly "TRUE"; the profile attribute is read only in that case.
                            ottSpawnerEvent.OTTEnableDisable = processedEventVal == "TRUE";
                            if (ottSpawnerEvent.OTTEnableDisable) {
                                ottSpawnerEvent.OTTSpawnerProfile = getStringAttribute(eventNode, "OTTSpawnerProfile");
                            }
                            newWave.addEvent(ottSpawnerEvent);
                            break;
                        default:
                            // Unknown kinds are logged and dropped, and the rest of the wave still
                            // loads.
                            Debug.LogError("> problem parsing mission data - unknown event type " + eventTypeStrings[0]);
                            break;
                    }
                }
            }

            // Events were added in document order. Reversing the list puts the first event at the
            // end, where GE_MissionWave.updateWave starts its backward scan.
            newWave.reverseEvents();
            missionData.Add(newWave);

        }
        return missionData;
    }



    /// <summary>
    /// Builds one GE_EndlessPath per path element, with its budget settings and units. Unit prefabs
    /// are not resolved here; only GE_EndlessPath.init fills them, so it must be called afterwards.
    /// </summary>
    public List<GE_EndlessPath> loadEndlessMission(string missionPath) {
        Debug.Log("loadEndlessMission > missionPath: " + missionPath);

        List<GE_EndlessPath> endlessPaths = new List<GE_EndlessPath>();

        TextAsset mapAsset = (TextAsset)Resources.Load(missionPath, typeof(TextAsset));

        if (mapAsset == null) {
            Debug.Log("failed to find level: " + missionPath);
            return endlessPaths;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(mapAsset.ToString());


        //getting mission details
        XmlNodeList missionDetails = doc.GetElementsByTagName("mission");
        // As in loadMission, the first mission element must exist.
        startingCash = getIntAttribute(missionDetails[0], "startingCash");

        // The maximum wave duration and its increment are read only in endless mode.
        this.maxEndlessWaveDuration = getFloatAttribute(missionDetails[0], "maxWaveDuration");
        this.maxEndlessWaveDurationInc = getFloatAttribute(missionDetails[0], "maxWaveDurationInc");

        // Each path element becomes a separate path, even when several share a pathID.
        XmlNodeList paths = doc.GetElementsByTagName("path");

        foreach (XmlNode node in paths) {
            GE_EndlessPath thePath = new GE_EndlessPath();
            thePath.pathID = getIntAttribute(node, "pathID");
            thePath.baseBudget = getIntAttribute(node, "baseBudget");
            thePath.budgetIncrement = getIntAttribute(node, "budgetIncrement");
            thePath.budgetExponent = getFloatAttribute(node, "budgetExponent");
            thePath.maxUnitCost = getIntAttribute(node, "maxUnitCost");
            thePath.maxUnitCostInc = getIntAttribute(node, "maxUnitCostInc");
            thePath.pathTag = getStringAttribute(node, "tag");


            // go through each unit within path
            foreach (XmlNode unitNode in node.ChildNodes) {
                // Text and comment nodes have no attributes and are skipped. Every other child
                // becomes a unit, whatever its element name.
                if (unitNode.Attributes == null) continue;
                GE_EndlessUnit ue = new GE_EndlessUnit();
                ue.unitName = getStringAttribute(unitNode, "type");
                ue.cost = getIntAttribute(unitNode, "cost");
                ue.minWave = getIntAttribute(unitNode, "minWave");
                ue.maxPerWave = getFloatAttribute(unitNode, "maxPerWave");
                ue.maxPerWaveInc = getFloatAttribute(unitNode, "maxPerWaveInc");
                ue.waveMod = getIntAttribute(unitNode, "waveMod");
                ue.waveModOffset = getIntAttribute(unitNode, "waveModOffset");
                ue.cluster = getIntAttribute(unitNode, "cluster");
                ue.clusterGap = getFloatAttribute(unitNode, "clusterGap");
                ue.clusterInc = getFloatAttribute(unitNode, "clusterInc");
                ue.spawnEvery = getFloatAttribute(unitNode, "spawnEvery");
                thePath.addUnit(ue);
            }

            endlessPaths.Add(thePath);
        }

        return endlessPaths;
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads as one half in any locale. A missing
    /// attribute logs an error and gives 0, while a malformed number throws FormatException from
    /// float.Parse.
    /// </summary>
    private float getFloatAttribute(XmlNode node, string attributeName) {
        if (node.Attributes.GetNamedItem(attributeName) != null) {
            return float.Parse(node.Attributes.GetNamedItem(attributeName).Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        Debug.LogError("getFloatAttribute > could not find attribute: " + attributeName + " on " + node.Name);
        return 0f;
    }

    /// <summary>
    /// Unlike the float helper, this parses with the current culture. A missing attribute logs an
    /// error and gives 0.
    /// </summary>
    private int getIntAttribute(XmlNode node, string attributeName) {
        if (node.Attributes.GetNamedItem(attributeName) != null) {
            return int.Parse(node.Attributes.GetNamedItem(attributeName).Value);
        }
        Debug.LogError("getIntAttribute > could not find attribute: " + attributeName + " on " + node.Name);
        return 0;
    }

    /// <summary>
    /// Returns an empty string both when the node has no attributes, as for text or comment nodes,
    /// and when the attribute is missing.
    /// </summary>
    private string getStringAttribute(XmlNode node, string attributeName) {
        if (node == null) {
            Debug.Log("node null while getting string attribute: " + attributeName);
        }
        if (node.Attributes == null) {
            Debug.Log("node.Attributes null while getting string attribute: " + attributeName);
            return string.Empty;
        }
        if (node.Attributes.GetNamedItem(attributeName) != null) {
            return node.Attributes.GetNamedItem(attributeName).Value;
        }

        Debug.LogError("getStringAttribute > could not find attribute: " + attributeName + " on " + node.Name);
        return string.Empty;
    }
}
