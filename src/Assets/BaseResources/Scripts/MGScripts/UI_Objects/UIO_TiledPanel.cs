/*
 * Panel variant that keeps the sliced panel's setup but fills the space between the fixed border
 * cells with repeated tiles of the sprite's middle third instead of one stretched cell. The tile
 * counts come from the requested size divided by a third of the sprite size and are forced odd.
 * Interior vertices alternate between the one-third and two-thirds texture lines, so neighbouring
 * tiles are mirror images and the last tile meets the right or bottom border without a seam.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIO_TiledPanel : UIO_SlicedPanel
{
    public UIO_TiledPanel() : base()
    {
    }

    protected override void BuildMesh()
    {
        Mesh mesh = _panel.GetComponent<MeshFilter>().mesh;
        Vector2[] ogUVs = mesh.uv;
        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Vector2> uvs = new List<Vector2>();

        // For example, _w 300 with panel.w 90 gives 10, bumped to 11 cells: two border cells and
        // nine tiles.
        float colTillingAmount = _w / (_panel.w / 3.0f);
        int colTilingAmount = (int)colTillingAmount;
        // An odd count makes the last interior vertex index even, so it takes the two-thirds
        // coordinate where the border cell starts.
        if(colTilingAmount % 2 == 0)
        {
            colTilingAmount++;
        }

        float rowTillingAmount = _h / (_panel.h / 3.0f);
        int rowTilingAmount = (int)rowTillingAmount;
        if(rowTilingAmount % 2 == 0)
        {
            rowTilingAmount++;
        }

        // Continuing the example, 300 - 60 leaves 240 for nine tiles, each about 26.67 wide.
        float totalColTilePosWidth = _w - (_panel.w / 3.0f * 2);
        float oneTilingWidth = totalColTilePosWidth / (colTilingAmount - 2);
        float totalHTilePosWidth = _h - (_panel.h / 3.0f * 2);
        float oneTilingHeight = totalHTilePosWidth / (rowTilingAmount - 2);

        Vector3 v3 = Vector3.zero;
        for(int itRow = 0; itRow <= rowTilingAmount; ++itRow)
        {
            for(int itCol = 0; itCol <= colTilingAmount; ++itCol)
            {
                if(itCol <= 1)
                {
                    v3.x = -w2 + (itCol) * _panel.w / 3.0f;
                }
                else if(itCol >= (colTilingAmount - 1))
                {
                    v3.x = w2 + (itCol - colTilingAmount) * _panel.w / 3.0f;
                }
                else
                {
                    v3.x = (-w2 + _panel.w / 3.0f) + (oneTilingWidth * (itCol - 1));
                }

                if(itRow <= 1)
                {
                    v3.y = h2 - (itRow) * _panel.h / 3.0f;
                }
                else if(itRow >= (rowTilingAmount - 1))
                {
                    v3.y = -h2 - (itRow - rowTilingAmount) * _panel.h / 3.0f;
                }
                else
                {
                    v3.y = (h2 - _panel.h / 3.0f) - (oneTilingHeight * (itRow - 1));
                }

                verts.Add(v3);
            }
        }

        // Same two-triangle pattern as the sliced panel, with a row stride of colTilingAmount+1
        // vertices.
        for(int itRow = 0; itRow < rowTilingAmount; ++itRow)
        {
            for(int itCol = 0; itCol < colTilingAmount; ++itCol)
            {
                tris.Add(itCol + (itRow * (colTilingAmount + 1)));
                tris.Add(itCol + (itRow * (colTilingAmount + 1)) + 1);
                tris.Add(itCol + ((itRow+1) * (colTilingAmount + 1)));

                tris.Add(itCol + (itRow * (colTilingAmount + 1)) + 1);
                tris.Add(itCol + ((itRow + 1) * (colTilingAmount + 1)) + 1);
                tris.Add(itCol + ((itRow + 1) * (colTilingAmount + 1)));
            }
        }

        Vector2 v2 = Vector2.zero;
		for(int itRow = 0; itRow <= rowTilingAmount; ++itRow)
        {
            for(int itCol = 0; itCol <= colTilingAmount; ++itCol)
            {
                if(itCol == 0)
                {
                    v2.x = ogUVs[0].x;
                }
                else if(itCol == colTilingAmount)
                {
                    v2.x = ogUVs[3].x;
                }
                else
                {
                    // Odd interior columns sit at one third and even ones at two thirds, so the
                    // tiles alternate between the centre third and its mirror.
                    v2.x = ogUVs[0].x + ((ogUVs[3].x - ogUVs[0].x) / 3.0f) * ((itCol % 2) == 0 ? 2 : 1);
                }

                if(itRow == 0)
                {
                    v2.y = ogUVs[0].y;
                }
                else if(itRow == rowTilingAmount)
                {
                    v2.y = ogUVs[3].y;
                }
                else
                {
                    v2.y = ogUVs[0].y + ((ogUVs[3].y - ogUVs[0].y) / 3.0f) * ((itRow % 2) == 0 ? 2 : 1);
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
