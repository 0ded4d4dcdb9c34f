// Stand-in for UnityEngine.GameObject: a named, tagged, layered holder of components.
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool keep;
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Engine.buildingAsset) { AddComponent<Transform>(); }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			if (!isAsset) Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag
		{
			get { return tagValue; }
			set { ProjectSettings.CheckTag(value); tagValue = value; }
		}
		/// <summary>
		/// Unity reports a tag that is not defined, but here such a tag only compares unequal.
		/// </summary>
		public bool CompareTag(string t) { return tagValue == t; }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { Transform p = transform.parent; return activeSelfValue && (p == null || p.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Serializer.FillNulls(c);
			components.Add(c);
			if (!isAsset && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public HingeJoint hingeJoint { get { return GetComponent<HingeJoint>(); } }

		// Calls the named method on every script of this object; the host and tests deliver physics callbacks so.
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.Live())
			{
				if (go.name != path[0] || go.transform.parent != null || !go.activeInHierarchy) continue;
				Transform t = path.Length == 1 ? go.transform : go.transform.Find(string.Join("/", path, 1, path.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			if (path.Length == 1)
				foreach (GameObject go in Engine.Live())
					if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			ProjectSettings.CheckTag(tag);
			return Engine.Live().Where(go => go.tagValue == tag && go.activeInHierarchy).ToArray();
		}
	}
}
