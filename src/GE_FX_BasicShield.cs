/*
 * A rotating shield mesh whose vertex alphas start at a quarter of the mesh's own values.
 * flashShield sets every alpha to 1, and Update then eases each one back toward 0.25, closing 20%
 * of the gap per deltaP unit. init must run first, because it captures the colour array that
 * Update writes back to the mesh.
 */
using UnityEngine;

public class GE_FX_BasicShield : MGBaseObject {          
    private Color[] _vcolors;
    
    public MeshFilter mf;
    
    public Color ShieldColor;

    public override void init() {
        base.init();
        
        mf.mesh.MarkDynamic();        
        _vcolors = mf.mesh.colors;
        
        for (var i = 0; i < _vcolors.Length; i++) {
            _vcolors[i].a *= 0.25f;
        }

        mf.mesh.colors = _vcolors;
    }

    public override void destruct() {
        base.destruct();
    }
    
    public void flashShield(float dmg) {        
        float a = dmg/50.0f;
        if (a > 1) {
            a = 1;
        }
        if (a < 0.25f) {
            a = 0.25f;
        }
        for (int i = _vcolors.Length, j = 0; j < i; j++) {            
            _vcolors[j].a = 1;
        }
    }
    
    public override void Update() {
        base.Update();        
        
        for (var i = 0; i < _vcolors.Length; i++) {            
            _vcolors[i].a += ((0.25f-_vcolors[i].a))*(MGTime.deltaP*0.2f);
        }
        
        mf.mesh.colors = _vcolors;
        
        transform.Rotate(new Vector3(0,MGTime.deltaTime*120,0));
    }
}
