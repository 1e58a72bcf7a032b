/*
 * Rebuilds a quad sprite's mesh so only part of it shows, either as a horizontal strip or as a
 * wedge swept around the centre. The first call captures the original four vertices, UVs and
 * colour as a base. Later calls compare the mesh with the geometry they last wrote, so a quad
 * replaced from outside becomes the new base. Each new vertex takes its UV from its position
 * inside the base rectangle, so the texture stays put while the shape is cut.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIO_FilledSprite : MGBaseObject
{
    public enum FillType
    {
        Horizontal,
        Radial180,
        Radial360
    }

    /// <summary>
    /// Holds the raw requested amount, unclamped, even when Fill returns early without touching the
    /// mesh.
    /// </summary>
    public float FillAmount = 1.0f;

    private Vector3[] _baseVerts;
    private Vector2[] _baseUVs;
    private Color _baseColor = Color.white;
    private Vector3[] _lastVerts;

    public void Fill(FillType inType, float inAmount, bool inFromStart = false)
    {
        FillAmount = inAmount;

        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf == null)
            return;

        Mesh mesh = mf.mesh;
        if (!captureBaseQuad(mesh))
            return;

        float amount = Mathf.Clamp01(inAmount);

        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();

        // Vertices 0 and 3 are taken as opposite corners, and the rectangle's edges and UV range
        // come from those two alone.
        float left = _baseVerts[0].x;
        float right = _baseVerts[3].x;
        float top = _baseVerts[0].y;
        float bottom = _baseVerts[3].y;

        if (inType == FillType.Horizontal)
        {
            // Filling from the start grows from the left edge; otherwise the strip is anchored at
            // the right edge. With left 0, right 100 and amount 0.3, from start gives 0..30, and
            // otherwise gives 70..100.
            float from = inFromStart ? left : right - (right - left) * amount;
            float to = inFromStart ? left + (right - left) * amount : right;
            verts.Add(new Vector3(from, top, _baseVerts[0].z));
            verts.Add(new Vector3(to, top, _baseVerts[0].z));
            verts.Add(new Vector3(from, bottom, _baseVerts[0].z));
            verts.Add(new Vector3(to, bottom, _baseVerts[0].z));
            tris.AddRange(new int[] { 0, 1, 2, 1, 3, 2 });
        }
        else
        {
            // angles in degrees, clockwise from 12 o'clock
            float range = inType == FillType.Radial360 ? 360f : 180f;
            float start = inType == FillType.Radial360 ? 0f : -90f;
            float sweep = range * amount;
            // When not filling from the start, the wedge ends at the end of the range. For
            // example, Radial360 at 0.25 gives a0 = 270 and a1 = 360.
            float a0 = inFromStart ? start : start + range - sweep;
            float a1 = a0 + sweep;

            Vector3 centre = new Vector3((left + right) * 0.5f, (top + bottom) * 0.5f, _baseVerts[0].z);
            verts.Add(centre);

            // A zero sweep leaves only the centre vertex and no triangles, so nothing is drawn.
            if (sweep > 0f)
            {
                // Gives the corner angles measured from the 0 direction. For a square they are
                // -45, 45, 135, 225 and 315, and the negative entry lets Radial180's -90 start
                // take in its first corner.
                float cornerAngle = Mathf.Atan2(Mathf.Abs(right - left), Mathf.Abs(top - bottom)) * Mathf.Rad2Deg;
                float[] corners = { -cornerAngle, cornerAngle, 180f - cornerAngle, 180f + cornerAngle, 360f - cornerAngle };

                List<float> angles = new List<float>();
                angles.Add(a0);
                for (int i = 0; i < corners.Length; i++)
                {
                    // The bounds are strict, so a corner that coincides with a0 or a1 is not added
                    // twice.
                    if (corners[i] > a0 && corners[i] < a1)
                        angles.Add(corners[i]);
                }
                angles.Add(a1);

                for (int i = 0; i < angles.Count; i++)
                    verts.Add(pointOnRect(centre, right - centre.x, top - centre.y, angles[i]));

                // Fans triangles from the centre vertex through each consecutive pair of edge
                // points.
                for (int i = 1; i < verts.Count - 1; i++)
                {
                    tris.Add(0);
                    tris.Add(i);
                    tris.Add(i + 1);
                }
            }
        }

        Vector2[] uvs = new Vector2[verts.Count];
        Color[] cols = new Color[verts.Count];
        Color c = mesh.colors.Length > 0 ? mesh.colors[0] : _baseColor;
        for (int i = 0; i < verts.Count; i++)
        {
            // The centre vertex gets u = v = 0.5. A vertex at x = 30 in a 0..100 rectangle gets u
            // = 0.3, which then lerps between the UVs of corners 0 and 3.
            float u = Mathf.InverseLerp(left, right, verts[i].x);
            float v = Mathf.InverseLerp(top, bottom, verts[i].y);
            uvs[i] = new Vector2(Mathf.Lerp(_baseUVs[0].x, _baseUVs[3].x, u), Mathf.Lerp(_baseUVs[0].y, _baseUVs[3].y, v));
            cols[i] = c;
        }

        // Kept so that captureBaseQuad can tell its own output from a mesh replaced elsewhere.
        _lastVerts = verts.ToArray();

        // Clearing first lets the vertex count change without the old triangle indices pointing
        // past the new vertex array.
        mesh.Clear();
        mesh.vertices = _lastVerts;
        mesh.uv = uvs;
        mesh.colors = cols;
        mesh.triangles = tris.ToArray();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// The mesh counts as unchanged only if it matches the last written vertices one for one.
    /// Anything else is accepted as the new base only when it has exactly four vertices and four
    /// UVs. A non-quad keeps the earlier base, and false means no base was ever captured.
    /// </summary>
    private bool captureBaseQuad(Mesh inMesh)
    {
        Vector3[] current = inMesh.vertices;

        bool unchanged = _lastVerts != null && current.Length == _lastVerts.Length;
        for (int i = 0; unchanged && i < current.Length; i++)
            unchanged = current[i] == _lastVerts[i];

        if (!unchanged)
        {
            if (current.Length != 4 || inMesh.uv.Length != 4)
                return _baseVerts != null;

            _baseVerts = current;
            _baseUVs = inMesh.uv;
            if (inMesh.colors.Length > 0)
                _baseColor = inMesh.colors[0];
        }

        return _baseVerts != null;
    }

    /// <summary>
    /// Casts a ray from the centre at the given angle and stops at the nearer rectangle edge. With
    /// half sizes 50 and 50 at 45 degrees, both scales are about 70.7, which reaches the corner at
    /// (+50, +50).
    /// </summary>
    private static Vector3 pointOnRect(Vector3 inCentre, float inHalfW, float inHalfH, float inDegrees)
    {
        float rad = inDegrees * Mathf.Deg2Rad;
        float dx = Mathf.Sin(rad);
        float dy = Mathf.Cos(rad);

        // A near-zero component uses MaxValue, so the other axis decides and nothing is divided by
        // zero.
        float sx = Mathf.Abs(dx) > 0.0001f ? Mathf.Abs(inHalfW / dx) : float.MaxValue;
        float sy = Mathf.Abs(dy) > 0.0001f ? Mathf.Abs(inHalfH / dy) : float.MaxValue;
        float s = Mathf.Min(sx, sy);

        return new Vector3(inCentre.x + dx * s, inCentre.y + dy * s, inCentre.z);
    }
}
