// Stand-in for Unity's UnityEngine.Mesh: vertex data kept in memory, nothing is uploaded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		[SerializeField]
		Vector3[] m_Vertices = new Vector3[0];
		[SerializeField]
		int[] m_Triangles = new int[0];
		[SerializeField]
		Vector3[] m_Normals = new Vector3[0];
		[SerializeField]
		Vector2[] m_UV = new Vector2[0];
		[SerializeField]
		Color[] m_Colors = new Color[0];

		/// <summary>Arrays are copied in and out, as Unity does.</summary>
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			// Nothing here checks that each index names an existing vertex; Unity refuses such an
			// array and logs an error.
			set { m_Triangles = Copy(value); }
		}
		/// <summary>
		/// Arrays of any length are kept here; Unity rejects normals, uv or colors whose length
		/// differs from the vertex count.
		/// </summary>
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Copy(value); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }

		static T[] Copy<T>(T[] source) { return source == null ? new T[0] : (T[])source.Clone(); }

		/// <summary>
		/// keepVertexLayout is ignored here; in Unity it keeps the vertex attribute layout after
		/// clearing.
		/// </summary>
		public void Clear(bool keepVertexLayout = true)
		{
			m_Vertices = new Vector3[0];
			m_Triangles = new int[0];
			m_Normals = new Vector3[0];
			m_UV = new Vector2[0];
			m_Colors = new Color[0];
		}

		/// <summary>Each vertex normal is the normalised sum of the (area-weighted) normals of the triangles that use it.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			m_Normals = n;
		}

		/// <summary>Merges the meshes into this one: vertices (and normals) moved by each instance's matrix, triangles re-indexed.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<Color> cols = new List<Color>();
			List<int> tris = new List<int>();
			bool hasNormals = false, hasUV = false, hasColors = false;
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh != null)
				{
					hasNormals |= ci.mesh.m_Normals.Length > 0;
					hasUV |= ci.mesh.m_UV.Length > 0;
					hasColors |= ci.mesh.m_Colors.Length > 0;
				}
			}
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null)
				{
					continue;
				}
				Matrix4x4 normalMatrix = ci.transform.inverse.transpose;
				int offset = verts.Count;
				for (int i = 0; i < m.m_Vertices.Length; i++)
				{
					verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m.m_Vertices[i]) : m.m_Vertices[i]);
					if (hasNormals)
					{
						Vector3 normal = i < m.m_Normals.Length ? m.m_Normals[i] : Vector3.zero;
						norms.Add(useMatrices ? normalMatrix.MultiplyVector(normal).normalized : normal);
					}
					if (hasUV)
					{
						uvs.Add(i < m.m_UV.Length ? m.m_UV[i] : Vector2.zero);
					}
					if (hasColors)
					{
						cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : Color.white);
					}
				}
				foreach (int t in m.m_Triangles)
				{
					tris.Add(t + offset);
				}
			}
			m_Vertices = verts.ToArray();
			m_Normals = norms.ToArray();
			m_UV = uvs.ToArray();
			m_Colors = cols.ToArray();
			triangles = tris.ToArray();
		}
	}
}
