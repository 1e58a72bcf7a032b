/*
 * A wisp that moves by a velocity shrinking 5% each frame and destructs on the last frame counted
 * by the base class's frame fields.
 */
using UnityEngine;

public class GE_FX_BlastWisp : MGBaseObject {
    public Vector3 vel;

    public override void init() {
        base.init();
    }
    
    public override void Update() {
        base.Update();
        
        vel *= 0.95f;
        transform.position += vel;
        
        if (_currentFrame >= totalFrames-1) {
            destruct();
        }
    }
}
