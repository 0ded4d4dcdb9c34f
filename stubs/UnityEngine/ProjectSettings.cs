// Stand-in for the editor's project settings (tag manager and input manager): read from ProjectSettings.txt,
// which ships beside the game's scripts.
namespace UnityEngine
{
	internal static class ProjectSettings
	{
		static Dictionary<string, int> layers;
		static HashSet<string> tags;
		internal static Dictionary<string, string[]> axes;

		static void Read()
		{
			if (layers != null) return;
			layers = new Dictionary<string, int>();
			tags = new HashSet<string> { "Untagged" };
			axes = new Dictionary<string, string[]>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings.txt")))
			{
				string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (w.Length < 2 || w[0].StartsWith("#")) continue;
				if (w[0] == "layer") layers[w[2]] = int.Parse(w[1]);
				else if (w[0] == "tag") tags.Add(w[1]);
				else if (w[0] == "axis") axes[w[1]] = w.Skip(2).ToArray();
			}
		}

		internal static int Layer(string name) { Read(); int l; return layers.TryGetValue(name, out l) ? l : -1; }
		internal static string[] Axis(string name)
		{
			Read();
			string[] a;
			if (!axes.TryGetValue(name, out a)) throw new ArgumentException("Input Axis " + name + " is not setup.");
			return a;
		}
		internal static void CheckTag(string tag)
		{
			Read();
			// An undefined tag throws ArgumentException here with Unity's message, while Unity
			// throws UnityException.
			if (!tags.Contains(tag)) throw new ArgumentException("Tag: " + tag + " is not defined.");
		}
	}
}
