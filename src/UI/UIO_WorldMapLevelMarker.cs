/*
 * Stores a world map level's pin position, unlock flag, tech unlock value, map name and the object
 * that unlocks it.
 */
using UnityEngine;

public class UIO_WorldMapLevelMarker : MGBaseObject
{
    public Vector3 pinCoordinate;
    
    public bool unlocked;
    public int techUnlock;
	public string mapName = string.Empty;
    public GameObject unlockedBy;
    
    public override void init()
    {
        base.init();
    }
    
    /// <summary>
    /// In the Unity editor, draws a red line from this marker to its unlocking object whenever one
    /// is set.
    /// </summary>
    void OnDrawGizmos() {
        if(unlockedBy != null) {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, unlockedBy.transform.position);
        }
    }

    public override void Update()
    {
        base.Update();
    }
}
