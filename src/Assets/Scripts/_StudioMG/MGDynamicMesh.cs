/*
 * keeps coloured triangles and draws them as one mesh on this object's MeshFilter. Update ages
 * each one by MGTime.deltaP, drops those whose age returns false, and rebuilds the whole mesh in
 * any frame that starts with a triangle or follows addTriangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGDynamicMesh : MonoBehaviour
{
	private List<MGDynamicTriangle> _triangles = new List<MGDynamicTriangle>();
	private bool _dirty;

	public void addTriangle(MGDynamicTriangle inTriangle)
	{
		_triangles.Add(inTriangle);
		_dirty = true;
	}

	void Update()
	{
		// walking backwards lets RemoveAt run without skipping the next triangle
		for (int i = _triangles.Count - 1; i >= 0; i--)
		{
			if (!_triangles[i].age(MGTime.deltaP))
				_triangles.RemoveAt(i);
			_dirty = true;
		}

		if (_dirty)
			rebuild();
	}

	private void rebuild()
	{
		_dirty = false;

		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf == null)
			return;

		Mesh mesh = mf.mesh;
		int n = _triangles.Count;
		Vector3[] verts = new Vector3[n * 3];
		Color[] cols = new Color[n * 3];
		Vector2[] uvs = new Vector2[n * 3];
		int[] tris = new int[n * 3];

		for (int i = 0; i < n; i++)
		{
			MGDynamicTriangle t = _triangles[i];
			int v = i * 3;
			verts[v] = t.a;
			verts[v + 1] = t.b;
			verts[v + 2] = t.c;
			cols[v] = t.colorA;
			cols[v + 1] = t.colorB;
			cols[v + 2] = t.colorC;
			tris[v] = v;
			tris[v + 1] = v + 1;
			tris[v + 2] = v + 2;
		}

		// cleared first so old triangle indices never point past a shorter vertex array
		mesh.Clear();
		mesh.vertices = verts;
		mesh.colors = cols;
		mesh.uv = uvs;
		mesh.triangles = tris;
		mesh.RecalculateBounds();
	}
}
