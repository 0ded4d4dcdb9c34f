// Stand-in for UnityEngine.Texture and Texture2D: a name and a size, no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public static Texture2D whiteTexture = new Texture2D(4, 4) { name = "white" };
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
}
