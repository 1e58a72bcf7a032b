/*
 * Base for ground-rendered objects; it records how many entries the map's RTT ground array held
 * when init ran.
 */
using UnityEngine;

public class GE_DynamicGroundRenderable : MGBaseObject {          
    public int groundRenderCount;

    public override void init() {
        base.init();
        
        groundRenderCount = GE_GameMap.instance.getRTTGroundArray().Count;
    }
}
