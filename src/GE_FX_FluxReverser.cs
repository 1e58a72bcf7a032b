/*
 * A spinning shield effect that writes vertex colours to the shared mesh, so every object using
 * that mesh shows the same colours. Each frame one random vertex is lit at 40% ShieldColor, and
 * all colours decay toward black at 2.5 times deltaTime. flashShield lights 50 random vertices,
 * each in either ShieldColor or white, at a brightness set by the damage.
 */
using UnityEngine;

public class GE_FX_FluxReverser : MGBaseObject {          
    private Color[] _vcolors;
    
    public MeshFilter mf;
    
    public Color ShieldColor;

    public override void init() {
        base.init();
        
        mf.sharedMesh.MarkDynamic();        
        _vcolors = mf.sharedMesh.colors;
        
        for (var i = 0; i < _vcolors.Length; i++) {
            _vcolors[i] = Color.black;
        }

        mf.sharedMesh.colors = _vcolors;
    }

    public void flashShield(float dmg) {        
        // Damage maps to brightness dmg/50, clamped to the range 0.25 to 1; for example, 20 gives
        // 0.4 and 100 gives 1.
        float a = dmg/50.0f;
        if (a > 1) {
            a = 1;
        }
        if (a < 0.25f) {
            a = 0.25f;
        }
        for (var i = 0; i < 50; i++) {
            if (Random.value > 0.5f) {
                _vcolors[(int)Mathf.Floor(Random.value*_vcolors.Length)] = ShieldColor*a;
            } else {
                _vcolors[(int)Mathf.Floor(Random.value*_vcolors.Length)] = Color.white*a;
            }
        }
    }
    
    public override void Update() {
        base.Update();        
        
        for (var i = 0; i < _vcolors.Length; i++) {
            if (i == 0) {
                _vcolors[(int)Mathf.Floor(Random.value*_vcolors.Length)] = ShieldColor*0.4f;
            }
            _vcolors[i] += ((Color.black-_vcolors[i]))*(MGTime.deltaTime*2.5f);
        }
        
        mf.sharedMesh.colors = _vcolors;
        
        transform.Rotate(new Vector3(0,MGTime.deltaTime*120,0));
    }
}
