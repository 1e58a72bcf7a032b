/*
 * Builds a resizable panel from one sprite by rewriting its mesh into a 3x3 grid of cells, so the
 * corners keep their size while the edges and centre stretch to the requested width and height.
 * initObject stores the size, creates the panel sprite as a child and derives the title heights
 * from that sprite. It then calls the virtual BuildMesh, tints the panel and adds an optional
 * left-aligned title. Subclasses override BuildMesh to change the grid; it must run after _panel
 * exists and _w/_h are set, because it reads both.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIO_SlicedPanel : MGBaseObject
{
    protected MGSpriteString _objTitle;
    public MGBaseObject _panel;

    /// <summary>
    /// Distance of the title below the top edge: a sixth of the sprite height here, half of it in
    /// the stretched variant.
    /// </summary>
    protected float _titleHeight;

    /// <summary>
    /// Height of the top slice of the source sprite, a third of its height, which callers use to
    /// place a divider under the title.
    /// </summary>
    public float titleBarHeight { get; protected set; }

    public override void init()
    {
        base.init();
    }

    public override float w { get { return _w; } }
    public override float h { get { return _h; } }

    public MGSpriteString objTitle {  get {  return _objTitle; } }

    public void setColor(Color inColor)
    {
	    MGMeshUtil.setMeshColorOnGameObject(_panel.gameObject, inColor); 		
    }

    /// <summary>
    /// Width and height given here become w and h, while the panel sprite's own w and h still set
    /// the size of the fixed border cells.
    /// </summary>
    public virtual void initObject(string inSprite, string inTitle, float inWidth, float inHeight, Color inTitleColor, float titleOffsetX = 0, float titelOffsetY = 0, string customTitleFont = "")
    {
	    _w = inWidth;
	    _h = inHeight;

	    _panel = _uiScreen.createSpriteNamed(inSprite);
	    _panel.transform.parent = transform;
	    _panel.LPZ();

	    // Read from the sprite before BuildMesh replaces its mesh.
	    _titleHeight = _panel.h/6.0f;
		titleBarHeight = _panel.h / 3.0f;

        BuildMesh();

	    // The panel is tinted with the title colour too.
	    setColor(inTitleColor);
        CreateTitle(inTitle, inTitleColor, titleOffsetX, titelOffsetY, customTitleFont);
    }

    protected void CreateTitle(string inTitle, Color inTitleColor, float titleOffsetX = 0, float titelOffsetY = 0, string customTitleFont = "")
    {
        // An empty title creates no title object, so objTitle stays null and the centering methods
        // return early.
        if (inTitle != string.Empty)
        {
			_objTitle = _uiScreen.createCustomObject<MGSpriteString> ("objTitle");
	        _objTitle.transform.parent = _panel.transform;
	        _objTitle.LPZ();
	        // The title starts 10 units in from the left edge and _titleHeight down from the top,
	        // then shifts by the offsets.
	        _objTitle.lx = -w2 + 10 + titleOffsetX;
	        _objTitle.ly = h2 - _titleHeight + titelOffsetY;
	        _objTitle.alignment = MGSpriteString.stringAlignment.left;
            string fontToUse = "font_OTTTD_subHeading";
            if(customTitleFont != string.Empty)
            {
                fontToUse = customTitleFont;
            }
            _objTitle.setString(inTitle, fontToUse, inTitleColor);
        }
    }

    public void centerTextHorizontally()
    {
        if(objTitle == null)
        {
            return;
        }
	    // With left alignment, starting half a string width left of the origin centres the text on
	    // the panel.
	    _objTitle.lx = (-_objTitle.stringWidth * 0.5f);
    }

    public void centerTextVertically()
    {
        if (objTitle == null)
        {
            return;
        }
	    _objTitle.ly = (0);
    }

    public override void Update ()
    {
        base.Update();
    }

    // overrideable method for constructing the mesh for the sliced panel
    protected virtual void BuildMesh()
    {
        // MeshFilter.mesh gives this object its own mesh instance, so rewriting it leaves the
        // shared source mesh alone.
        Mesh mesh = _panel.GetComponent<MeshFilter>().mesh;
        Vector2[] ogUVs = mesh.uv;
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Vector2> uvs = new List<Vector2>();

        Vector3 v3 = Vector3.zero;
        // Vertex index is row*4+col. Columns 0..3 land at -w2, -w2+panel.w/3, w2-panel.w/3 and w2,
        // so with panel.w 90 the outer cells stay 30 wide at any width; rows run the same way from
        // top to bottom.
        for(int itRow = 0; itRow < 4; ++itRow)
        {
            for(int itCol = 0; itCol < 4; ++itCol)
            {
                if(itCol <= 1)
                {
                    v3.x = -w2 + (itCol % 2) * _panel.w / 3.0f;
                }
                else
                {
                    v3.x = w2 - ((itCol + 1) % 2) * _panel.w / 3.0f;
                }

                if(itRow <= 1)
                {
                    v3.y = h2 - (itRow % 2) * _panel.h / 3.0f;
                }
                else
                {
                    v3.y = -h2 + ((itRow+1) % 2) * _panel.h / 3.0f;
                }

                verts.Add(v3);
            }
        }

        // Each of the 9 cells gets two triangles, (top-left, top-right, bottom-left) and
        // (top-right, bottom-right, bottom-left), for 54 indices.
        for(int itRow = 0; itRow < 3; ++itRow)
        {
            for(int itCol = 0; itCol < 3; ++itCol)
            {
                tris.Add(itCol + (itRow * 4));
                tris.Add(itCol + (itRow * 4) + 1);
                tris.Add(itCol + ((itRow+1) * 4));

                tris.Add(itCol + (itRow * 4) + 1);
                tris.Add(itCol + ((itRow + 1) * 4) + 1);
                tris.Add(itCol + ((itRow + 1) * 4));
            }
        }

        Vector2 v2 = Vector2.zero;
		// ogUVs[0] and ogUVs[3] are used as opposite corners of the texture rect and split into
		// thirds, so each cell shows the matching ninth of the texture.
		for(int itRow = 0; itRow < 4; ++itRow)
        {
            for(int itCol = 0; itCol < 4; ++itCol)
            {
                if(itCol <= 1)
                {
                    v2.x = ogUVs[0].x + (itCol % 2) * (ogUVs[3].x - ogUVs[0].x) / 3.0f;
                }
                else
                {
                    v2.x = ogUVs[3].x - ((itCol + 1) % 2) * (ogUVs[3].x - ogUVs[0].x) / 3.0f;
                }

                if(itRow <= 1)
                {
                    v2.y = ogUVs[0].y - (itRow % 2) * (ogUVs[0].y - ogUVs[3].y) / 3.0f;
                }
                else
                {
                    v2.y = ogUVs[3].y + ((itRow + 1) % 2) * (ogUVs[0].y - ogUVs[3].y) / 3.0f;
                }

                uvs.Add(v2);
            }
        }

        // Vertices are assigned first because the new triangles index 16 vertices and the uv array
        // has to match that count.
        mesh.vertices = verts.ToArray();
        mesh.triangles = tris.ToArray();
        mesh.uv = uvs.ToArray();

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
    }
}
