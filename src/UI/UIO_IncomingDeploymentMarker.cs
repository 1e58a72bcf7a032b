/*
 * Pulses the brightness of a ground mesh and scrolls the texture of a column mesh every frame.
 * init marks both shared meshes dynamic and caches their colour and UV arrays. Update rewrites
 * those cached arrays and assigns them back, so every object using the same meshes shows the same
 * effect.
 */
using UnityEngine;

public class UIO_IncomingDeploymentMarker : MGBaseObject
{
    public MeshFilter groundMF;
    private Color[] _mfColors;
    
    public MeshFilter columnMF;
    private Vector2[] columnMFUVs;
    
    private float _flashTimer;

    public override void init()
    {
        base.init();
        
        groundMF.sharedMesh.MarkDynamic();
        _mfColors = groundMF.sharedMesh.colors;
        
        columnMF.sharedMesh.MarkDynamic();
        columnMFUVs = columnMF.sharedMesh.uv;
    }
    
    public override void Update()
    {
        base.Update();
        
        _flashTimer += (MGTime.deltaTime * 5);
        float effectSin = Mathf.Sin(_flashTimer);
        
        // Meshes are shared, so the vertex colour is modulated instead of the alpha
        
        for(int i=0;i<_mfColors.Length; i++)
        {
            // All four channels swing between 0.05 and 0.15 around 0.1, with a period of about
            // 1.26 seconds (2π/5).
            _mfColors[i] = Color.white * (0.1f + (effectSin * 0.05f));
        }
        
        groundMF.sharedMesh.colors = _mfColors;
        
        // Update sfx columns scroll
        for(int i=0;i<columnMFUVs.Length; i++)
        {
            // Each frame moves every UV down a fixed step scaled by MGTime.deltaP, which scrolls
            // the texture along the column.
            columnMFUVs[i].y -= 0.005f * MGTime.deltaP;
        }
        
        columnMF.sharedMesh.uv = columnMFUVs;
        
    }
}
