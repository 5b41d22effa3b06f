// Stand-in for the Unity engine (not Unity's code): rendering data kept as plain values (Shader,
// Material, Renderer, MeshRenderer, Camera, ParticleSystem). Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader known by its name.</summary>
	public sealed class Shader : Object
	{
		Shader(string name) { this.name = name; }

		/// <summary>Every name is found here: gives a shader of that name.</summary>
		public static Shader Find(string name) { return new Shader(name); }
	}

	/// <summary>A shader, a render queue and named float and texture-offset properties.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		internal Renderer m_Owner;	// the renderer that copied it for its own use

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { m_Floats.TryGetValue(name, out float v); return v; }
		public void SetTextureOffset(string name, Vector2 offset) { m_Offsets[name] = offset; }
		public Vector2 GetTextureOffset(string name) { m_Offsets.TryGetValue(name, out Vector2 v); return v; }
	}

	/// <summary>
	/// Holds its materials. material and materials copy a shared material on first use and keep the
	/// copy as this renderer's own, so other renderers sharing it are left alone.
	/// </summary>
	public class Renderer : Component
	{
		Material[] m_Materials = Array.Empty<Material>();	// replaced, never changed in place

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { Material[] m = m_Materials.Length > 0 ? sharedMaterials : new Material[1]; m[0] = value; m_Materials = m; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		public Material material
		{
			get { Material m = Own(sharedMaterial); if (m != null) sharedMaterial = m; return m; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] m = sharedMaterials;
				for (int i = 0; i < m.Length; i++) m[i] = Own(m[i]);
				sharedMaterials = m;
				return m;
			}
			set { sharedMaterials = value; }
		}

		Material Own(Material m)
		{
			if (m == null || m.m_Owner == this) return m;
			return new Material(m) { name = m.name + " (Instance)", m_Owner = this };
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component { }

	public class Camera : Behaviour
	{
		Matrix4x4? m_Projection;

		/// <summary>The first enabled camera in an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>Until set: Unity's default perspective (60° vertical, screen aspect, near 0.3, far 1000).</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Projection.HasValue) return m_Projection.Value;
				float f = 1f / MathF.Tan(MathF.PI / 6f), n = 0.3f, far = 1000f;
				Matrix4x4 m = default(Matrix4x4);
				m[0, 0] = f * Screen.height / Screen.width;
				m[1, 1] = f;
				m[2, 2] = -(far + n) / (far - n);
				m[2, 3] = -2f * far * n / (far - n);
				m[3, 2] = -1f;
				return m;
			}
			set { m_Projection = value; }
		}
	}
}
