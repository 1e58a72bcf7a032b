/*
 * Cycles a material's _ChannelFactor colour each frame over a five-second loop. It writes through
 * sharedMaterial, so every renderer that uses that material changes with it.
 */
using UnityEngine;

public class GE_FX_Explosion : MGBaseObject {
    private float explosionTime = 1.0f;
    private float loopduration = 5.0f;

    public override void Update() {
        base.Update();
        
        explosionTime += MGTime.deltaTime;
        // Three sine waves a third of a cycle apart, each between −0.25 and 0.75. The three
        // shifted sines cancel out, so the sum is always 0.75; the divisor below is never zero,
        // and the channels always sum to 1.
        float cR = Mathf.Sin( explosionTime/loopduration* Mathf.PI * 2) * 0.5f + 0.25f;
        float cG = Mathf.Sin((explosionTime/loopduration+1/3.0f)* Mathf.PI * 2) * 0.5f + 0.25f;
        float cB = Mathf.Sin((explosionTime/loopduration+2/3.0f)* Mathf.PI * 2) * 0.5f + 0.25f;

        float sum = 1/(cR+cG+cB);
        cR *= sum;
        cG *= sum;
        cB *= sum;
        renderer.sharedMaterial.SetVector("_ChannelFactor", new Vector4(cR, cG, cB, 0));
    }
}
