// Stand-in for Unity's art assets (UnityEngine): Texture, Texture2D, Material, Shader are blank holders of their values.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture { }

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source?.shader; mainTexture = source?.mainTexture; name = source?.name; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}
}
