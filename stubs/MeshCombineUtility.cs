// Replaces the MeshCombineUtility script: merges submeshes, moved by their matrices, into as few meshes as Unity 4 allows.
using UnityEngine;

public class MeshCombineUtility
{
	// Unity 4 meshes hold at most this many vertices.
	const int MaxVertices = 65000;

	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	// Each instance brings all its mesh's vertices and its submesh's triangles; a new mesh starts
	// where the vertices would pass the limit.
	public static Mesh[] Combine(MeshInstance[] combines)
	{
		List<Mesh> meshes = new List<Mesh>();
		int start = 0;
		while (start < combines.Length) {
			int end = start, count = 0;
			while (end < combines.Length && (end == start || count + combines[end].mesh.vertices.Length <= MaxVertices)) {
				count += combines[end].mesh.vertices.Length;
				end++;
			}
			meshes.Add(Combine(combines, start, end));
			start = end;
		}
		return meshes.ToArray();
	}

	static Mesh Combine(MeshInstance[] combines, int start, int end)
	{
		List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>(), uv2 = new List<Vector2>();
		List<int> triangles = new List<int>();
		bool hasNormals = false, hasUv = false, hasUv2 = false;
		for (int i = start; i < end; i++) {
			Mesh mesh = combines[i].mesh;
			Matrix4x4 m = combines[i].transform;
			Vector3[] v = mesh.vertices, n = mesh.normals;
			Vector2[] t = mesh.uv, t2 = mesh.uv2;
			hasNormals |= n.Length > 0; hasUv |= t.Length > 0; hasUv2 |= t2.Length > 0;
			foreach (int index in mesh.GetTriangles(combines[i].subMeshIndex))
				triangles.Add(vertices.Count + index);
			for (int j = 0; j < v.Length; j++) {
				vertices.Add(m.MultiplyPoint3x4(v[j]));
				normals.Add(j < n.Length ? m.MultiplyVector(n[j]).normalized : Vector3.zero);
				uv.Add(j < t.Length ? t[j] : Vector2.zero);
				uv2.Add(j < t2.Length ? t2[j] : Vector2.zero);
			}
		}
		Mesh combined = new Mesh();
		combined.vertices = vertices.ToArray();
		if (hasNormals) combined.normals = normals.ToArray();
		if (hasUv) combined.uv = uv.ToArray();
		if (hasUv2) combined.uv2 = uv2.ToArray();
		combined.triangles = triangles.ToArray();
		return combined;
	}
}
