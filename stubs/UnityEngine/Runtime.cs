// Stand-ins for Unity's static services: Time, Screen, Application, Resources, Debug, RenderSettings, LayerMask,
// and the inspector attributes.
namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, fixedTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount, captureFramerate;
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = fixedTime = 0f; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = captureFramerate = 0; }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool showCursor = true, lockCursor, fullScreen;
		/// <summary>
		/// The refresh rate is fixed at 60, where Unity reports the display's own rate.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Application
	{
		public static bool isWebPlayer { get { return false; } }
		public static string loadedLevelName;
		public static void LoadLevel(string name) { Engine.levelToLoad = name; }
		public static void Quit() { Engine.quitRequested = true; }

		// The plain renderer draws nothing: the screenshot is a blank PNG of the screen's size.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int f = Math.Max(1, superSize);
			string folder = Path.GetDirectoryName(filename);
			if (folder != "") Directory.CreateDirectory(folder);
			System.IO.File.WriteAllBytes(filename, Png.Blank(Screen.width * f, Screen.height * f));
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static void Add(string path, Object asset) { asset.name = asset.name ?? path.Substring(path.LastIndexOf('/') + 1); assets[path] = asset; }
		public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return assets.Where(a => (a.Key == path || a.Key.StartsWith(path + "/")) && a.Value is T).Select(a => (T)a.Value).ToArray();
		}
		/// <summary>
		/// Does nothing and returns nothing, where Unity unloads assets no longer referenced and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight, fogColor;
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) { return ProjectSettings.Layer(layerName); }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// Header and Range drop their arguments here, where Unity keeps them in the attribute's public
	/// readonly fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
