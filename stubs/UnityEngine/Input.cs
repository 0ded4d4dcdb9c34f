// Stand-in for UnityEngine.Input: the keys that the host or a test holds, and the project's axes.
namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static float[] mouse = new float[3], mouseNext = new float[3];

		// Host and tests: a key goes down or up; mouse motion and scroll add up until the next frame.
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void MoveMouse(float x, float y, float scroll) { mouseNext[0] += x; mouseNext[1] += y; mouseNext[2] += scroll; }

		internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); mouse = new float[3]; mouseNext = new float[3]; }

		internal static void BeginFrame()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			mouse = mouseNext;
			mouseNext = new float[3];
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }

		public static float GetAxisRaw(string axisName)
		{
			string[] a = ProjectSettings.Axis(axisName);
			float v = 0f;
			if (a[0] == "mouse") v = mouse[int.Parse(a[1])] * 0.1f;
			else if (a[0] == "key")
			{
				for (int i = 1; i < a.Length && a[i] != "invert"; i++)
					if (now.Contains(Key(a[i]))) v += i % 2 == 1 ? 1f : -1f;
				v = Mathf.Clamp(v, -1f, 1f);
			}
			// The input manager's Invert mark flips the axis.
			return a[a.Length - 1] == "invert" ? -v : v;
		}

		// The project's key axes snap at once (no smoothing), so GetAxis reads as GetAxisRaw.
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		// Input manager key names: "left", "up", "a", "space" ...
		static KeyCode Key(string name)
		{
			switch (name)
			{
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			}
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}
	}
}
