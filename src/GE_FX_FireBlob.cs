/*
 * A fire blob whose heat falls from 1 by 0.75 per second, so it lasts about 1.33 seconds.
 * updateMesh maps heat to a colour through bands from white to fire, ember, smoke and black, and
 * scales the vertices by pScale. Update grows pScale toward a random rScale while the blob is hot
 * and shrinks it afterwards. Once heat drops to 0.5 or below, the renderer switches material, a
 * single time.
 */
using UnityEngine;

public class GE_FX_FireBlob : MGBaseObject {          
    public float heat = 1;
    
    public float pScale = 0.25f;
    public float rScale = 1;
    
    private Color[] _vcolors;
    private Color[] _vcolorsOriginal;
    private Vector3[] _vertices;
    private Vector2[] _uvs;    
    private Vector3[] _verticesOriginal;
    private float[] _shade;
    
    public MeshFilter mf;
        
    public Color color_white;
    public Color color_fire;
    public Color color_ember;
    public Color color_smoke;
    public Color color_black;
    
    public bool matSwitch;

    public override void init() {
        base.init();
        
        mf.mesh.MarkDynamic();
        
        // Random target size between 0.5 and 3.
        rScale = Random.value*2.5f+0.5f;
        
        _vcolors = mf.mesh.colors;
        _vcolorsOriginal = mf.mesh.colors;
        _vertices = mf.mesh.vertices;
        _verticesOriginal = mf.mesh.vertices;
        
        updateMesh();
    }
    
    private void updateMesh() {
        Debug.LogWarning("DO NOT USE - needs perf fix");
        Color currentColor;
        
        if (heat > 0.75f) {
            // Each band blends between two colours over 0.25 of heat; for example, heat 0.875 lies
            // halfway from color_fire to color_white.
            currentColor = color_fire+((color_white-color_fire)*((heat-0.75f)/0.25f));
        } else if (heat > 0.5f) {
            currentColor = color_ember+((color_fire-color_ember)*((heat-0.5f)/0.25f));
        } else if (heat > 0.25f) {
            currentColor = color_smoke+((color_ember-color_smoke)*((heat-0.25f)/0.25f));
            
            if (!matSwitch) {
                matSwitch = true;
                mf.renderer.material = OTTTDAssets.instance.mat_fx_colorgeo_NORM;
            }
        } else {
            currentColor = color_black+((color_smoke-color_black)*(heat/0.25f));
        }
        
        for (var i = 0; i < _vcolors.Length; i++) {
            _vcolors[i] = _vcolorsOriginal[i]*currentColor;
            // Above heat 0.6 the tinted vertex colour blends toward the flat band colour and
            // reaches it fully at 0.8; heat 0.7 blends halfway.
            if (heat > 0.6f) {
                if (heat < 0.8f) {
                    _vcolors[i] += (currentColor-_vcolors[i])*((heat-0.6f)/0.2f);
                } else {
                    _vcolors[i] = currentColor;
                }
            }     
            _vertices[i] = _verticesOriginal[i]*pScale;
        }
        
        mf.mesh.colors = _vcolors;
        mf.mesh.vertices = _vertices;
    }
    
    public override void Update() {
        Debug.LogWarning("DO NOT USE - needs perf fix");
        base.Update();
        
        heat -= MGTime.deltaTime*0.75f;
        
        if (heat > 0.77f) {
            // Above heat 0.77, pScale closes 12% of the gap to rScale per deltaP unit; after that
            // it shrinks by 0.01 each frame.
            pScale += (rScale-pScale)*(0.12f*MGTime.deltaP);
        } else {
            pScale -= 0.01f;
        }
        
        updateMesh();
        
        if (heat < 0) {            
            destruct();        
        }
    }
}
