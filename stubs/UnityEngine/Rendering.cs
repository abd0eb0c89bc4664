// Stand-in for Unity (UnityEngine): materials, shaders, meshes, renderers and render settings; they keep their state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential,
		ExponentialSquared
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		public bool isSupported { get { return true; } }

		/// <summary>
		/// Any name gives a shader, made and kept on first request, unlike Unity, which returns
		/// null for a shader it can't find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out Shader shader))
			{
				s_shaders[name] = shader = new Shader { name = name };
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		/// <summary>
		/// These Set calls keep nothing in this stub, while in Unity the material stores each
		/// value.
		/// </summary>
		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { }
		public void SetVector(string name, Vector4 value) { }
		public void SetMatrix(string name, Matrix4x4 value) { }
		public void SetTexture(string name, Texture value) { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];
		Material m_material;

		// This renderer's own copy of its first material, made on first use.
		public Material material
		{
			// The copy takes only the first shared material's shader and name, not its values, and
			// sharedMaterials still holds the original; in Unity the new instance replaces it on
			// the renderer.
			get
			{
				if (m_material == null && sharedMaterials.Length > 0)
				{
					m_material = new Material(sharedMaterials[0].shader) { name = sharedMaterials[0].name };
				}
				return m_material;
			}
		}

		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Light : Behaviour
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
	}

	public class LightmapData
	{
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1)
		{
		}

		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets)
		{
		}
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
		{
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off,
		On,
		TwoSided,
		ShadowsOnly
	}
}
