/*
 * A dome flash that grows from scale 0.1 toward maxScale and scrolls its UVs upward at a slowing
 * speed. It sets every vertex colour to white at a falling alpha until it destructs.
 */
using UnityEngine;

public class GE_FX_ExplosionHemisphere : MGBaseObject {                   
    public float maxScale = 2.5f;

    private Color[] colors;
    private Vector2[] uvs;
    
    private float _timer = 0.0f;
    private float _fade = 0.25f;
    private float _uvSpeed = 0.0185f;
    
    public MeshFilter mf;
    
    public override void init() {
        base.init();
        
        colors = mf.mesh.colors;
        uvs = mf.mesh.uv;
        transform.localScale = Vector3.one*0.1f;
        // Random yaw in 30-degree steps, giving one of 12 orientations.
        transform.Rotate(0,30*Mathf.Floor(Random.value*12),0);
        mf.mesh.MarkDynamic();
    }
    
    public override void Update() {
        base.Update();
        
        _timer += MGTime.deltaTime;        
        if (_timer > 0.5f) {
            _fade -= MGTime.deltaTime*0.5f;
        }
        // Alpha starts at 0.25 and, after half a second, drops by 0.5 per second, so the flash is
        // gone about one second in.
        if (_fade > 0) {
            for (var i = 0; i < colors.Length; i++) {
                colors[i] = new Color(1,1,1,_fade);
                uvs[i].y += _uvSpeed*MGTime.deltaP;
            }            
            _uvSpeed *= 0.98f;
            mf.mesh.colors = colors;
            mf.mesh.uv = uvs;
        } else {
            destruct();
        }
        
        transform.localScale += ((Vector3.one*maxScale)-transform.localScale)*MGTime.delta20*0.45f;
    }
}
