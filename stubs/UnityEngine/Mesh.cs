// Stand-in for UnityEngine.Mesh: vertex data and submesh triangles; the arrays go in and out as copies.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		Vector3[] normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		Vector2[] uv2Array = new Vector2[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(vertexArray); } set { vertexArray = Copy(value); } }
		public Vector3[] normals { get { return Copy(normalArray); } set { normalArray = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvArray); } set { uvArray = Copy(value); } }
		// Unity 4: uv1 is the second set, the same as uv2.
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return Copy(uv2Array); } set { uv2Array = Copy(value); } }

		public int subMeshCount { get { return subMeshes.Count; } }

		// All submeshes' triangles; setting them leaves one submesh.
		public int[] triangles
		{
			get { return subMeshes.SelectMany(t => t).ToArray(); }
			set { subMeshes = new List<int[]> { Copy(value) }; }
		}

		public int[] GetTriangles(int submesh) { return Copy(subMeshes[submesh]); }

		// Smooth normals: each vertex sums the area-weighted normals of its triangles.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertexArray.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3) {
				Vector3 a = vertexArray[t[i]], u = vertexArray[t[i + 1]] - a, v = vertexArray[t[i + 2]] - a;
				Vector3 face = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
				n[t[i]] += face; n[t[i + 1]] += face; n[t[i + 2]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normalArray = n;
		}

		// No bounds are kept: nothing reads them.
		public void RecalculateBounds() { }

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.subMeshes = new List<int[]>(subMeshes);
			return copy;
		}
	}
}
