using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the list of world map level markers; init and Update only call the base class.
/// </summary>
public class UIO_WorldMap : MGBaseObject
{
    public List<UIO_WorldMapLevelMarker> mapMarkers;
    
    public override void init()
    {
        base.init();
    }

    public override void Update()
    {
        base.Update();
    }
}
