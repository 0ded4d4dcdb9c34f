// The stand-in's own runtime, in place of the engine's player loop: the scene's objects, the life cycle
// messages, deferred destroys, scene loads, and the hooks by which the host and the tests drive a frame.
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static bool buildingAsset;
		static int deferDepth;
		static List<Component> pendingAwake = new List<Component>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static string levelToLoad;

		// What went wrong inside the game's scripts; Unity logs such exceptions and goes on.
		public static List<Exception> exceptions = new List<Exception>();
		public static bool quitRequested;

		internal static GameObject[] Live() { return objects.Where(o => !o.destroyed).ToArray(); }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds a prefab: its objects are assets, outside the scene, and wake only as clones.
		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			buildingAsset = true;
			try { GameObject go = build(); Resources.assets[path] = go; return go; }
			finally { buildingAsset = false; }
		}

		// Loads a scene now: every object that is not kept is destroyed, the scene is built, then woken.
		public static void LoadScene(string name)
		{
			// Unlike a Unity scene load requested from a script, which completes on a later frame,
			// this tears down and rebuilds at once.
			foreach (GameObject go in Live())
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevelName = name;
			Defer(scenes[name]);
		}

		// Resets the whole engine for a fresh start (tests).
		public static void Reset()
		{
			foreach (GameObject go in Live()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); destroyQueue.Clear(); pendingAwake.Clear(); exceptions.Clear();
			levelToLoad = null; quitRequested = false; deferDepth = 0;
			Time.Reset(); Input.Reset(); GUI.drawn.Clear(); Camera.current = null;
		}

		internal static void Defer(Action build)
		{
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			if (deferDepth == 0)
			{
				Component[] all = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (Component c in all) if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
			}
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.awoken) return;
			if (deferDepth > 0) { if (!pendingAwake.Contains(c)) pendingAwake.Add(c); return; }
			m.awoken = true;
			Call(m, "Awake", null);
			if (m.enabledValue && !m.destroyed) Call(m, "OnEnable", null);
		}

		internal static void Enable(MonoBehaviour m)
		{
			if (!m.awoken) Awaken(m); else Call(m, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || go.isAsset) continue;
				if (active) { if (!m.awoken) Awaken(m); else if (m.enabledValue) Call(m, "OnEnable", null); }
				else if (m.awoken && m.enabledValue) Call(m, "OnDisable", null);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfValue) ActiveChanged(child.gameObject, active);
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
			return methods[key] = found;
		}

		// Calls a message method as Unity does: any visibility, with the argument where it takes one.
		internal static void Call(Component c, string name, object arg)
		{
			MethodInfo mi = Method(c.GetType(), name);
			if (mi == null) return;
			try { mi.Invoke(c, mi.GetParameters().Length == 1 ? new object[] { arg } : null); }
			catch (TargetInvocationException e)
			{
				exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException);
			}
		}

		static void Broadcast(string name, bool needStart)
		{
			foreach (GameObject go in Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour m = c as MonoBehaviour;
					if (m == null || m.destroyed || !m.enabledValue || !m.awoken || (needStart && !m.started)) continue;
					if (go.destroyed || !go.activeInHierarchy) break;
					Call(m, name, null);
				}
			}
		}

		static void RunStarts()
		{
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour m = c as MonoBehaviour;
						if (m == null || m.started || !m.awoken || !m.enabledValue || m.destroyed || m.dying || go.dying) continue;
						m.started = true;
						Call(m, "Start", null);
					}
		}

		// One frame of the player loop, dt seconds of real time long.
		public static void Frame(float dt)
		{
			if (Time.captureFramerate > 0) dt = 1f / Time.captureFramerate;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Input.BeginFrame();
			RunStarts();
			float target = Time.time + dt * Time.timeScale;
			if (Time.timeScale > 0 && Time.fixedDeltaTime > 0)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				// There is no cap like Unity's maximumDeltaTime, so a long dt runs every fixed
				// step it covers: dt 1 with fixedDeltaTime 0.02 runs 50.
				while (Time.fixedTime + Time.fixedDeltaTime <= target + 1e-5f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.time = Time.fixedTime;
					Broadcast("FixedUpdate", true);
					DestroyDue();
					RunStarts();
				}
			}
			Time.time = target;
			Time.deltaTime = dt * Time.timeScale;
			Broadcast("Update", true);
			Broadcast("LateUpdate", true);
			Render();
			GUI.drawn.Clear();
			Broadcast("OnGUI", false);
			EndOfFrame();
		}

		// The plain renderer: each enabled camera by depth sends OnPreCull, then OnWillRenderObject to what it sees.
		static void Render()
		{
			Camera[] cameras = Live().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>())
				.Where(c => c != null && c.enabled).OrderBy(c => c.depth).ToArray();
			foreach (Camera cam in cameras)
			{
				if (!cam) continue;
				Camera.current = cam;
				foreach (Component c in cam.gameObject.components.ToArray()) if (c is MonoBehaviour && ((MonoBehaviour)c).enabledValue) Call(c, "OnPreCull", null);
				// There is no culling: every active object with an enabled Renderer counts as seen
				// by every camera, where Unity sends OnWillRenderObject only for visible objects.
				foreach (GameObject go in Live())
				{
					if (!go.activeInHierarchy) continue;
					Renderer r = go.GetComponent<Renderer>();
					if (r == null || !r.enabled) continue;
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabledValue && !c.destroyed) Call(c, "OnWillRenderObject", null);
				}
			}
			Camera.current = null;
		}

		// Destroys take effect after each fixed step and at the end of the frame.
		static void DestroyDue()
		{
			foreach (var entry in destroyQueue.ToArray())
				if (entry.Value <= Time.time) { destroyQueue.Remove(entry); DestroyNow(entry.Key); }
		}

		static void EndOfFrame()
		{
			DestroyDue();
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadScene(name);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (comp is Transform) DestroyNow(comp.gameObject);
			else if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && m.awoken && !c.gameObject.isAsset)
			{
				if (m.enabledValue && c.gameObject.activeInHierarchy) Call(m, "OnDisable", null);
				Call(m, "OnDestroy", null);
			}
			c.destroyed = true;
		}
	}
}
