// Stand-in for what Instantiate and the serializer do: a deep copy of a hierarchy and of its serialized values.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject clone = null;
			Engine.Defer(() =>
			{
				clone = Create(go, null, map);
				clone.name = go.name + "(Clone)";
				Transform t = clone.transform;
				foreach (var pair in map.ToArray())
					if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				t.localPosition = position ?? go.transform.position;
				t.localRotation = rotation ?? go.transform.rotation;
				foreach (var pair in map.ToArray())
					if (pair.Value is Component && clone.activeInHierarchy && ((Component)pair.Value).gameObject.activeInHierarchy)
						Engine.Awaken((Component)pair.Value);
			});
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject Create(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, false);
			map[source] = go;
			go.layer = source.layer;
			go.tag = source.tag;
			go.activeSelfValue = source.activeSelfValue;
			foreach (Component c in source.components)
			{
				if (c.destroyed || c.dying) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			if (parent != null) { go.transform.parentValue = parent; parent.children.Add(go.transform); }
			foreach (Transform child in source.transform.children)
				if (!child.destroyed && !child.gameObject.dying) Create(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (engine ? f.Name == "children" || f.Name == "parentValue" : !Serializer.IsSerialized(f)) continue;
					object value = Serializer.Copy(f.GetValue(from), f.FieldType, map, 0);
					if (value != Serializer.Skip) f.SetValue(to, value);
				}
			if (to is MonoBehaviour) Serializer.FillNulls(to);
		}
	}

	internal static class Serializer
	{
		internal static readonly object Skip = new object();

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		// As Unity's serializer: the default constructor where there is one, else no constructor at all.
		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// Copies one serialized value; Skip where Unity would not serialize the field.
		internal static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				object mapped;
				return value != null && map.TryGetValue(value, out mapped) ? mapped : value;
			}
			// This stub copies every struct as it stands, while Unity copies only built-in structs
			// and ones marked Serializable and leaves the others at their default.
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return value;
			if (depth > 7) return Skip;
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				// In this stub, a null array leaves the field as the new component's own
				// constructor set it, where Unity's serializer would give an empty array.
				if (value == null) return Skip;
				Array source = (Array)value;
				Type e = type.GetElementType();
				Array copy = Array.CreateInstance(e, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object v = Copy(source.GetValue(i), e, map, depth + 1);
					copy.SetValue(v == Skip ? null : v, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				// In this stub, a null list likewise keeps the new component's own value, where
				// Unity would give an empty list.
				if (value == null) return Skip;
				IList copy = (IList)Activator.CreateInstance(type);
				Type e = type.GetGenericArguments()[0];
				foreach (object item in (IList)value) { object v = Copy(item, e, map, depth + 1); copy.Add(v == Skip ? null : v); }
				return copy;
			}
			if (!IsSerializableClass(type)) return Skip;
			object result = New(type);
			if (value == null) { Fill(result, depth + 1); return result; }
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (IsSerialized(f))
				{
					object v = Copy(f.GetValue(value), f.FieldType, map, depth + 1);
					if (v != Skip) f.SetValue(result, v);
				}
			return result;
		}

		// As Unity's serializer does, null [Serializable] class fields get new instances.
		internal static void FillNulls(Component c)
		{
			if (c is MonoBehaviour) Fill(c, 0);
		}

		static void Fill(object target, int depth)
		{
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f) && IsSerializableClass(f.FieldType))
					{
						object v = f.GetValue(target) ?? New(f.FieldType);
						Fill(v, depth + 1);
						f.SetValue(target, v);
					}
		}
	}
}
