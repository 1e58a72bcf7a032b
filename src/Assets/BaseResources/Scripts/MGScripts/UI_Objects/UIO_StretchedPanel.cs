/*
 * Sliced-panel variant that takes its height from the sprite and stretches only horizontally: the
 * mesh becomes a single row of three cells, and each end cap keeps a third of the sprite's width.
 * The inherited seven-argument initObject drops the height and forwards to the overload without
 * it. That overload sets the size, builds the mesh, tints the panel and adds the title in the same
 * order as the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIO_StretchedPanel : UIO_SlicedPanel
{
    public UIO_StretchedPanel() : base()
    {
    }

    public override void initObject(string inSprite, string inTitle, float inWidth, float inHeight, Color inTitleColor, float titleOffsetX = 0, float titelOffsetY = 0, string customTitleFont = "")
    {
        // currently this class does not use an inHeight and instead will get it from the sprite itself.
        // remove the param here so that we don't set it to the base.
        initObject(inSprite, inTitle, inWidth, inTitleColor, titleOffsetX, titelOffsetY, customTitleFont);
    }

    public void initObject(string inSprite, string inTitle, float inWidth, Color inTitleColor, float titleOffsetX = 0, float titelOffsetY = 0, string customTitleFont = "")
    {
	    _w = inWidth;

	    _panel = _uiScreen.createSpriteNamed(inSprite);
	    _panel.transform.parent = transform;
	    _panel.LPZ();

        // Height is always the sprite height, so titleBarHeight below equals the full panel
        // height.
        _h = _panel.h;

	    _titleHeight = _panel.h/2.0f;
        titleBarHeight = h;

        BuildMesh();

	    setColor(inTitleColor);
        CreateTitle(inTitle, inTitleColor, titleOffsetX, titelOffsetY, customTitleFont);
    }

    protected override void BuildMesh()
    {
        Mesh mesh = _panel.GetComponent<MeshFilter>().mesh;
        Vector2[] ogUVs = mesh.uv;
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Vector2> uvs = new List<Vector2>();

        Vector3 v3 = Vector3.zero;
        // Two rows of four vertices, row 0 at h2 and row 1 at h2 - panel.h. Columns match the
        // sliced panel: width 600 with panel.w 60 puts them at -w2, -w2+20, w2-20 and w2.
        for(int itRow = 0; itRow < 2; ++itRow)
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
                    v3.y = h2 - (itRow % 2) * _panel.h;
                }
                else
                {
                    v3.y = -h2 + ((itRow+1) % 2) * _panel.h;
                }

                verts.Add(v3);
            }
        }

        // Loops over the three cells from left to right; top-row vertex i pairs with vertex i+4
        // below it.
        for(int itRow = 0; itRow < 3; ++itRow)
        {
            tris.Add(itRow);
            tris.Add(itRow + 1);
            tris.Add(itRow + 3 + 1);

            tris.Add(itRow + 1);
            tris.Add(itRow + 3 + 1 + 1);
            tris.Add(itRow + 3 + 1);
        }

        Vector2 v2 = Vector2.zero;
		for(int itRow = 0; itRow < 2; ++itRow)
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
                    // The v coordinate spans the whole texture, top row at ogUVs[0].y and bottom
                    // at ogUVs[3].y, while u is split in thirds.
                    v2.y = ogUVs[0].y - (itRow % 2) * (ogUVs[0].y - ogUVs[3].y);
                }
                else
                {
                    v2.y = ogUVs[3].y + ((itRow + 1) % 2) * (ogUVs[0].y - ogUVs[3].y);
                }

                uvs.Add(v2);
            }
        }

        mesh.vertices = verts.ToArray();
        mesh.triangles = tris.ToArray();
        mesh.uv = uvs.ToArray();

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
    }
}
