// Stand-in for UnityEngine.Input: the keys that the host or a test holds, and the project's axes.
namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static Dictionary<string, float> smoothed = new Dictionary<string, float>();
		static float[] mouse = new float[3], mouseNext = new float[3];

		// Host and tests: a key goes down or up; mouse motion and scroll add up until the next frame.
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void MoveMouse(float x, float y, float scroll) { mouseNext[0] += x; mouseNext[1] += y; mouseNext[2] += scroll; }

		internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); smoothed.Clear(); mouse = new float[3]; mouseNext = new float[3]; }

		internal static void BeginFrame(float dt)
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			mouse = mouseNext;
			mouseNext = new float[3];
			foreach (string name in smoothed.Keys.ToArray())
			{
				// Keyboard axes move toward the keys at sensitivity 3, fall back at gravity 3, and snap on reversal.
				float target = GetAxisRaw(name), v = smoothed[name];
				if (target != 0 && Math.Sign(target) != Math.Sign(v) && v != 0) v = 0;
				v = target == 0 ? Mathf.MoveTowards(v, 0, 3f * dt) : Mathf.MoveTowards(v, target, 3f * dt);
				smoothed[name] = v;
			}
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }

		public static float GetAxisRaw(string axisName)
		{
			string[] a = ProjectSettings.Axis(axisName);
			if (a[0] == "mouse") return mouse[int.Parse(a[1])] * 0.1f;
			if (a[0] != "key") return 0f;
			float v = 0f;
			for (int i = 1; i < a.Length; i++)
				if (now.Contains(Key(a[i]))) v += i % 2 == 1 ? 1f : -1f;
			return Mathf.Clamp(v, -1f, 1f);
		}

		public static float GetAxis(string axisName)
		{
			string[] a = ProjectSettings.Axis(axisName);
			if (a[0] != "key") return GetAxisRaw(axisName);
			float v;
			if (!smoothed.TryGetValue(axisName, out v)) smoothed[axisName] = 0f;
			return v;
		}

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
