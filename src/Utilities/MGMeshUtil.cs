/*
 * Writes vertex colors and UVs on the meshes behind MeshFilter components. The color helpers set
 * or multiply every vertex color, and shiftThenScaleUVs moves and resizes a quad's UV rectangle.
 */
using UnityEngine;



public class MGMeshUtil
{
    /// <summary>
    /// Sets the color of meshes for all given components on a hierarchy of objects
    /// </summary>
    public static void setRecursiveMeshColorOnAllObjectsIn(GameObject inObj, Color c, bool maskAlpha = false)
    {
        MeshFilter filter = inObj.GetComponent<MeshFilter>();
        if(filter != null)
            setMeshColor(filter, c, maskAlpha);

        MeshFilter[] filters = inObj.GetComponentsInChildren<MeshFilter>();
        for(int i = 0; i < filters.Length; i++)
            setMeshColor(filters[i], c, maskAlpha);
    }

    public static void setMeshColorOnGameObject(GameObject inObj, Color c, bool maskAlpha = false)
    {
        MeshFilter filter = inObj.GetComponent<MeshFilter>();
        if(filter != null)
            setMeshColor(filter, c, maskAlpha);
    }

    public static void setMeshColor( MeshFilter mf, Color c, bool maskAlpha = false)
    {
        // just set the actual colors on the actual mesh of the given game object

        Color[]  cols   = mf.mesh.colors;

        // A mesh without vertex colors gets one per vertex, each starting at all zeros, so with
        // maskAlpha the result keeps alpha 0.
        if(cols.Length == 0)
            cols = new Color[mf.mesh.vertices.Length];

        if(maskAlpha)
        {
            // maskAlpha takes only red, green and blue from c and keeps each vertex's existing
            // alpha.
            for(int i = 0; i < cols.Length; i++)
                cols[i] = new Color(c.r,c.g,c.b,cols[i].a);
        }
        else
        {
            for(int i = 0; i < cols.Length; i++)
                cols[i] = c;
        }

        mf.mesh.colors = cols;
    }

    public static void multiplyMeshColorOnGameObject( GameObject inObj, Color c)
    {
        MeshFilter filter = inObj.GetComponent<MeshFilter>();
        if(filter != null)
            multiplyMeshColor(filter,c);
    }

    public static void multiplyMeshColor( MeshFilter mf, Color c)
    {
        Color[]  cols   = mf.mesh.colors;

        if(cols.Length == 0)
            cols = new Color[mf.mesh.vertices.Length];
        
        // Component-wise product: (1, 0.5, 1, 1) times (0.5, 1, 1, 1) gives (0.5, 0.5, 1, 1). A
        // mesh without colors stays all zeros.
        for(int i = 0; i < cols.Length; i++)
            cols[i] *= c;
        
        mf.mesh.colors = cols;
    }

    public static void shiftThenScaleUVs(GameObject inObj, Vector2 shift, Vector2 scale)
    {
        MeshFilter filter = inObj.GetComponent<MeshFilter>();
        if(filter != null)
        {
            Vector2[] uvs = filter.mesh.uv;


            // The writes below treat vertex 0 as top-left, 1 as top-right, 2 as bottom-left and 3
            // as bottom-right.
            if(uvs.Length != 4)
            {
                Debug.LogError(inObj.name + " is not a quad");
                return;
            }

            // assumes a quad

            Vector2  widthHeight = new Vector2( uvs[3].x - uvs[0].x, uvs[0].y - uvs[3].y);
            Vector2  midpoint    = new Vector2( (uvs[0].x+uvs[3].x)*0.5f, (uvs[0].y+uvs[3].y)*0.5f);

            // Shift is measured in units of the current rectangle, and scale is relative to it. A
            // 0..1 rectangle with shift (0.5, 0) and scale (0.5, 0.5) ends at u 0.75..1.25 and v
            // 0.25..0.75.
            midpoint.x += shift.x * widthHeight.x;
            midpoint.y += shift.y * widthHeight.y;
            widthHeight.x *= scale.x*0.5f;
            widthHeight.y *= scale.y*0.5f;
            uvs[0].x = midpoint.x - widthHeight.x;
            uvs[0].y = midpoint.y + widthHeight.y;
            uvs[1].x = midpoint.x + widthHeight.x;
            uvs[1].y = midpoint.y + widthHeight.y;
            uvs[2].x = midpoint.x - widthHeight.x;
            uvs[2].y = midpoint.y - widthHeight.y;
            uvs[3].x = midpoint.x + widthHeight.x;
            uvs[3].y = midpoint.y - widthHeight.y;

            filter.mesh.uv = uvs;
        }
    }
}
