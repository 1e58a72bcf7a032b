/*
 * Shows a fraction with two bar pieces whose y scales always sum to one. init measures the bottom
 * piece once, and setPercentage scales and offsets both pieces from that height.
 */
using UnityEngine;


public class MGVerticalPercentageBar : MGBaseObject
{
    public GameObject barTop;
    public GameObject barBottom;
    public Color      topColor;
    public Color      bottomColor;

    private float _baseHeight;
    private float _baseWidth;
    
    public override void init()
    {
        base.init();
        // The bottom piece's world size at init becomes the fixed w and h, and setPercentage needs
        // _baseHeight from here.
        _baseWidth  = barBottom.renderer.bounds.size.x;
        _baseHeight = barBottom.renderer.bounds.size.y;
    }

    public override float w
    {
        get { return _baseWidth; }
    }

    public override float h
    {
        get { return _baseHeight; }
    }

    public void setTopColor( Color inColor)
    {
        MeshFilter filter = barTop.GetComponent<MeshFilter>();
        if(filter)
        {
            // Replaces only existing vertex colors; a mesh that has none keeps none.
            Color[] cols = filter.mesh.colors;
            for(int i = 0; i < cols.Length; i++)
                cols[i] = inColor;
            filter.mesh.colors = cols;
        }
    }

    public void setBottomColor( Color inColor)
    {
        MeshFilter filter = barBottom.GetComponent<MeshFilter>();
        if(filter)
        {
            Color[] cols = filter.mesh.colors;
            for(int i = 0; i < cols.Length; i++)
                cols[i] = inColor;
            filter.mesh.colors = cols;
        }
    }

    public void setPercentage(float p)
    {
        barBottom.transform.localScale  = new Vector3( 1, p, 1);
        // With p 0.25 and a base height of 100, the bottom piece gets y scale 0.25 at y 37.5, and
        // the top piece gets 0.75 at y -12.5.
        barBottom.transform.localPosition = new Vector3(0, _baseHeight * 0.5f * (1-p), 0);


        barTop.transform.localScale  = new Vector3(1, 1-p , 1);
        barTop.transform.localPosition = new Vector3(0, -_baseHeight * 0.5f * p, 0);
    }

}
