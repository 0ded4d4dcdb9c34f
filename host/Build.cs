// The host's tools for making the objects that the scene and the prefabs hold, and their blank placeholder art.
namespace Host
{
	public static class Build
	{
		// A new object under parent (null: a root), with the components given, in that order.
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		// A shown object: a mesh filter with the mesh and a renderer with a blank material.
		public static GameObject Shown(string name, Transform parent, Mesh mesh, params Type[] components)
		{
			GameObject go = Obj(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().sharedMesh = mesh;
			go.renderer.sharedMaterial = Material(name);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static Material Material(string name)
		{
			return new Material(Shader.Find("Diffuse")) { name = name };
		}

		public static Texture2D Texture(string name)
		{
			return new Texture2D(4, 4) { name = name };
		}

		// A blank mesh: a strip of quads up the y axis, rows + 1 pairs of vertices.
		public static Mesh Mesh(string name, int rows)
		{
			Mesh mesh = new Mesh { name = name };
			Vector3[] v = new Vector3[2 * rows + 2];
			Vector2[] uv = new Vector2[v.Length];
			for (int i = 0; i <= rows; i++)
			{
				v[2 * i] = new Vector3(-0.5f, (float)i / rows, 0);
				v[2 * i + 1] = new Vector3(0.5f, (float)i / rows, 0);
				uv[2 * i] = new Vector2(0, (float)i / rows);
				uv[2 * i + 1] = new Vector2(1, (float)i / rows);
			}
			int[] t = new int[6 * rows];
			for (int i = 0; i < rows; i++)
			{
				t[6 * i] = 2 * i; t[6 * i + 1] = 2 * i + 2; t[6 * i + 2] = 2 * i + 1;
				t[6 * i + 3] = 2 * i + 1; t[6 * i + 4] = 2 * i + 2; t[6 * i + 5] = 2 * i + 3;
			}
			mesh.vertices = v;
			mesh.uv = uv;
			mesh.triangles = t;
			return mesh;
		}
	}
}
