/*
 * An effect object that only defers to the base class's init and Update.
 */
using UnityEngine;

public class GE_FX_EntrailPuff : MGBaseObject {                   
    public override void init() {
        base.init();
    }
    
    public override void Update() {
        base.Update();
    }
}
