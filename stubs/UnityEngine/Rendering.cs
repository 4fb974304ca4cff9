// Stand-in for the game engine's meshes, materials, textures and cameras (UnityEngine). They hold
// their data and values; there is no renderer, so static batching and gizmos draw nothing.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		internal Vector3[] m_vertices = new Vector3[0];
		internal int[] m_triangles = new int[0];
		internal int m_version;
		Vector3[] m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		Vector2[] m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
		Bounds m_bounds;

		// The getters hand out copies, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone (); } set { m_vertices = (Vector3[])value.Clone (); m_version++; } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone (); } set { m_normals = (Vector3[])value.Clone (); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone (); } set { m_uv = (Vector2[])value.Clone (); } }
		public Vector2[] uv2 { get { return (Vector2[])m_uv2.Clone (); } set { m_uv2 = (Vector2[])value.Clone (); } }
		public Color[] colors { get { return (Color[])m_colors.Clone (); } set { m_colors = (Color[])value.Clone (); } }

		public Color32[] colors32 {
			get { return Array.ConvertAll (m_colors, c => (Color32)c); }
			set { m_colors = Array.ConvertAll (value, c => (Color)c); }
		}

		public int[] triangles { get { return (int[])m_triangles.Clone (); } set { SetTriangles (value, 0); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

		public void SetTriangles (int[] triangles, int submesh)
		{
			foreach (int i in triangles)
				if (i < 0 || i >= m_vertices.Length)
					throw new ArgumentException ("Mesh.triangles: some indices are referencing out of bounds vertices.");
			m_triangles = (int[])triangles.Clone ();
			m_version++;
		}

		public void RecalculateBounds ()
		{
			Bounds b = new Bounds (m_vertices.Length > 0 ? m_vertices [0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in m_vertices)
				b.Encapsulate (v);
			m_bounds = b;
		}

		/// <summary>Each vertex normal is the normalized sum of the face normals around it.</summary>
		public void RecalculateNormals ()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int i = 0; i + 2 < m_triangles.Length; i += 3) {
				int a = m_triangles [i], b = m_triangles [i + 1], c = m_triangles [i + 2];
				Vector3 face = Vector3.Cross (m_vertices [b] - m_vertices [a], m_vertices [c] - m_vertices [a]);
				n [a] += face;
				n [b] += face;
				n [c] += face;
			}
			for (int i = 0; i < n.Length; i++)
				n [i] = n [i].normalized;
			m_normals = n;
		}

		/// <summary>Reorders data for the graphics card; there is none, so nothing changes.</summary>
		public void Optimize () {}

		internal override Object CloneAsset ()
		{
			Mesh copy = (Mesh)base.CloneAsset ();
			copy.m_vertices = (Vector3[])m_vertices.Clone ();
			copy.m_triangles = (int[])m_triangles.Clone ();
			copy.m_normals = (Vector3[])m_normals.Clone ();
			copy.m_uv = (Vector2[])m_uv.Clone ();
			copy.m_uv2 = (Vector2[])m_uv2.Clone ();
			copy.m_colors = (Color[])m_colors.Clone ();
			return copy;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_sharedMesh;
		bool m_owned;

		public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; m_owned = false; } }

		/// <summary>The filter's own mesh: a copy of the shared one is made on first use.</summary>
		public Mesh mesh {
			get {
				if (m_sharedMesh == null) {
					m_sharedMesh = new Mesh ();
					m_owned = true;
				} else if (!m_owned) {
					m_sharedMesh = (Mesh)m_sharedMesh.CloneAsset ();
					m_owned = true;
				}
				return m_sharedMesh;
			}
			set { m_sharedMesh = value; m_owned = true; }
		}
	}

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, float> m_floats = new System.Collections.Generic.Dictionary<string, float> ();

		public Material (Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (var p in source.m_floats)
				m_floats [p.Key] = p.Value;
			foreach (var p in source.m_offsets)
				m_offsets [p.Key] = p.Value;
		}

		/// <summary>A material with no shader properties set; the start makes its materials with it.</summary>
		public Material (string name) { this.name = name; }

		readonly System.Collections.Generic.Dictionary<string, Vector2> m_offsets = new System.Collections.Generic.Dictionary<string, Vector2> ();

		public Texture mainTexture { get; set; }
		public void SetTextureOffset (string propertyName, Vector2 offset) { m_offsets [propertyName] = offset; }
		public float GetFloat (string propertyName) { return m_floats.TryGetValue (propertyName, out float v) ? v : 0f; }
		public void SetFloat (string propertyName, float value) { m_floats [propertyName] = value; }

		internal override Object CloneAsset () { return new Material (this); }
	}

	public class Renderer : Component
	{
		bool m_enabled = true;
		Material m_sharedMaterial;
		bool m_owned;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Material sharedMaterial { get { return m_sharedMaterial; } set { m_sharedMaterial = value; m_owned = false; } }

		/// <summary>The renderer's own material: a copy of the shared one is made on first use.</summary>
		public Material material {
			get {
				if (m_sharedMaterial != null && !m_owned) {
					m_sharedMaterial = new Material (m_sharedMaterial);
					m_owned = true;
				}
				return m_sharedMaterial;
			}
			set { m_sharedMaterial = value; m_owned = true; }
		}
	}

	public class MeshRenderer : Renderer {}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes the size from a PNG's header; the picture itself stays blank.</summary>
		public bool LoadImage (byte[] data)
		{
			if (data == null || data.Length < 24 || data [1] != 'P' || data [2] != 'N' || data [3] != 'G')
				return false;
			width = (data [16] << 24) | (data [17] << 16) | (data [18] << 8) | data [19];
			height = (data [20] << 24) | (data [21] << 16) | (data [22] << 8) | data [23];
			return true;
		}

		/// <summary>A PNG of the texture: a blank picture of its size, made by the BigGustave package.</summary>
		public byte[] EncodeToPNG ()
		{
			MemoryStream png = new MemoryStream ();
			BigGustave.PngBuilder.Create (width, height, true).Save (png);
			return png.ToArray ();
		}
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType<Camera> ())
					if (c.enabled && c.CompareTag ("MainCamera"))
						return c;
				return null;
			}
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The ray from the camera through a screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay (Vector3 position)
		{
			Transform t = transform;
			float sx = (position.x / Screen.width) * 2f - 1f, sy = (position.y / Screen.height) * 2f - 1f;
			if (orthographic)
				return new Ray (t.position + t.right * (sx * orthographicSize * Aspect) + t.up * (sy * orthographicSize), t.forward);
			float tan = (float)Math.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray (t.position, t.forward + t.right * (sx * tan * Aspect) + t.up * (sy * tan));
		}

		/// <summary>Where a world point shows on the screen, in pixels; z is its depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse (t.rotation) * (position - t.position);
			float sx, sy;
			if (orthographic) {
				sx = local.x / (orthographicSize * Aspect);
				sy = local.y / orthographicSize;
			} else {
				float tan = (float)Math.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
				sx = local.x / (local.z * tan * Aspect);
				sy = local.y / (local.z * tan);
			}
			return new Vector3 ((sx + 1f) * 0.5f * Screen.width, (sy + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public static class StaticBatchingUtility
	{
		/// <summary>Combines meshes for drawing; there is no renderer, so nothing changes.</summary>
		public static void Combine (GameObject staticBatchRoot) {}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		/// <summary>Editor drawing; there is no editor, so nothing is drawn.</summary>
		public static void DrawSphere (Vector3 center, float radius) {}
	}
}
