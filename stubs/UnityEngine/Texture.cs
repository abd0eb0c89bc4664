// Stand-in for Unity (UnityEngine): textures, render textures and sprites; they keep their size and settings, hold no pixels.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444, BGRA32,
		PVRTC_RGB2 = 30, PVRTC_RGBA2, PVRTC_RGB4, PVRTC_RGBA4, ETC_RGB4, ATC_RGB4, ATC_RGBA8
	}

	public enum RenderTextureFormat
	{
		ARGB32,
		Depth,
		Default = 7
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		static Texture2D s_black;

		public Texture2D() : this(4, 4)
		{
		}

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			mipmapCount = mipChain ? 1 + (int)System.Math.Log2(System.Math.Max(1, System.Math.Max(width, height))) : 1;
		}

		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }
		public static Texture2D blackTexture { get { return s_black ?? (s_black = new Texture2D(4, 4) { name = "UnityBlack" }); } }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
		}

		/// <summary>
		/// Gives an empty array, where Unity returns the texture's pixels encoded as PNG.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}
	}

	public class Cubemap : Texture
	{
		public TextureFormat format { get; set; } = TextureFormat.RGBA32;
	}

	public class RenderTexture : Texture
	{
		RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public static RenderTexture active { get; set; }

		public bool Create()
		{
			return true;
		}

		public void DiscardContents()
		{
		}

		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary frees nothing, whereas Unity reuses
		/// textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public class Sprite : Object
	{
		public Vector2 pivot { get; set; }
		public Bounds bounds { get; set; }
	}
}
