/*
 * Basic description of one level, including its display name, prefab name and endless flag.
 */
using UnityEngine;

public class GE_LevelInfo
{
    public int levelNum;
    public string levelDisplayName = string.Empty;
    public string prefabName = string.Empty;
    public string levelDescription;
    public string bulletinMessage;
    public bool isEndless;
	
}
