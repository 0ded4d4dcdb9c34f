// Stand-in for UnityEngine.Rect: a rectangle from its corner, width and height.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }

		public float yMax { get { return y + height; } }
	}
}
