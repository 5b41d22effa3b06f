// Stand-in for the Unity engine (not Unity's code): meshes as plain vertex data (Mesh, MeshFilter,
// CombineInstance).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Vertices, uv and colours. Reading an array gives a copy and assigning stores a copy, as in Unity.</summary>
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = Array.Empty<Vector3>();	// arrays are replaced, never changed in place
		Vector2[] m_Uv = Array.Empty<Vector2>();
		Color32[] m_Colors = Array.Empty<Color32>();
		internal MeshFilter m_Owner;	// the filter that holds it as its own mesh

		public Mesh() { }

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			m_Vertices = source.m_Vertices;
			m_Uv = source.m_Uv;
			m_Colors = source.m_Colors;
		}

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public Color32[] colors32 { get { return (Color32[])m_Colors.Clone(); } set { m_Colors = (Color32[])value.Clone(); } }

		/// <summary>
		/// Replaces this mesh with the given meshes one after another, each vertex moved through its
		/// instance's matrix; uv and colours come along when any part has them (zero uv, white colour
		/// for a part without).
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine)
		{
			var vertices = new List<Vector3>();
			var uv = new List<Vector2>();
			var colors = new List<Color32>();
			bool hasUv = false, hasColors = false;
			foreach (CombineInstance part in combine)
			{
				Mesh m = part.mesh;
				if (m == null) continue;
				hasUv |= m.m_Uv.Length > 0;
				hasColors |= m.m_Colors.Length > 0;
				for (int i = 0; i < m.m_Vertices.Length; i++)
				{
					vertices.Add(part.transform.MultiplyPoint(m.m_Vertices[i]));
					uv.Add(i < m.m_Uv.Length ? m.m_Uv[i] : default(Vector2));
					colors.Add(i < m.m_Colors.Length ? m.m_Colors[i] : new Color32(255, 255, 255, 255));
				}
			}
			m_Vertices = vertices.ToArray();
			m_Uv = hasUv ? uv.ToArray() : Array.Empty<Vector2>();
			m_Colors = hasColors ? colors.ToArray() : Array.Empty<Color32>();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	/// <summary>mesh copies sharedMesh on first use and keeps the copy as this filter's own.</summary>
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh.m_Owner != this) sharedMesh = new Mesh(sharedMesh) { m_Owner = this };
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null) value.m_Owner = this;
			}
		}
	}
}
