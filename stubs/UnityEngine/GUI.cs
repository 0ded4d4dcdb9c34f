// Stand-ins for UnityEngine.GUI, GUILayout, GUIStyle and Font: what is drawn is recorded for the host to show.
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Font : Object { }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	// One thing drawn this frame, with the style as it was when drawn.
	public class GUIRecord
	{
		public Rect rect;
		public string text;
		public Texture texture;
		public int fontSize;
		public FontStyle fontStyle;
		public Color color;
	}

	public static class GUI
	{
		public static List<GUIRecord> drawn = new List<GUIRecord>();
		public static Color color = Color.white;

		public static void Label(Rect position, string text) { Label(position, text, new GUIStyle()); }
		public static void Label(Rect position, string text, GUIStyle style)
		{
			drawn.Add(new GUIRecord { rect = position, text = text, fontSize = style.fontSize, fontStyle = style.fontStyle, color = style.normal.textColor });
		}
		public static void DrawTexture(Rect position, Texture image) { drawn.Add(new GUIRecord { rect = position, texture = image, color = color }); }
	}

	public class GUILayoutOption { }

	// Layout groups only compile: the debug tables they draw are not shown.
	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}
}
