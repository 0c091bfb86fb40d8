// Stand-in for Unity's art assets (UnityEngine): Texture, Texture2D, Material, Shader, Font, Mesh, MeshFilter are blank holders of their values.
namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Color GetPixel(int x, int y) => Color.clear;
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
		public bool LoadImage(byte[] data) => false;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; mainTexture = source?.mainTexture; name = source?.name; }
		internal Material() { }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; }
	}

	public class Font : Object
	{
		public Material material { get; set; }
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh, sharedMesh;
	}
}
