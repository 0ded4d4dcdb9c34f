/*
 * Reshapes a trunk mesh into camera-facing strips. Start welds vertices that share a position into
 * unique points and links points that share a triangle edge. It then pairs each point with its
 * nearest unpaired neighbour to form a Trunk segment whose left and right vertices move together,
 * and records up to two linked segments and a half-width offset for each. When a non-scene camera
 * renders the object, ColorChange takes the tint from the owning TreeGroupSet, and MeshChange
 * turns every segment's strip about its centre to face the camera. SetTree must run before the
 * first render.
 */
using UnityEngine;

/// <summary>
/// lPoints和rPoints里面的-1要放在数组最后
/// </summary>
[System.Serializable]
public class UniquePoint {
	/// <summary>
	/// Vertex indices at this position, ended by -1; the array holds maxSamePoints entries
	/// including that terminator.
	/// </summary>
	public int[] points;
	/// <summary>
	/// Unique points sharing a triangle edge with this one, ended by -1.
	/// </summary>
	public int[] relPoints;
	/// <summary>
	/// Index of the Trunk segment this point belongs to, or -1 while unassigned.
	/// </summary>
	public int relTrunk;
}

[System.Serializable]
public class Trunk {
	/// <summary>
	/// Segment centre in mesh local space: the midpoint of the paired points, or the point itself
	/// when unpaired.
	/// </summary>
	public Vector3 pos;

	/// <summary>
	/// Vertices placed at the left and right ends; rPoints stays null for an unpaired point, so
	/// MeshChange skips that segment.
	/// </summary>
	public int[] lPoints;
	public int[] rPoints;

	/// <summary>
	/// Linked segments; after Start the length is 0, 1 or 2, and an empty array also marks a
	/// segment that collected too many links.
	/// </summary>
	public int[] relTrunks;
	/// <summary>
	/// Offset from pos to the left end, so its length is the half-width.
	/// </summary>
	public Vector2 relPos;
}

public class TrunkSet : MonoBehaviour {
	/// <summary>
	/// Capacities of UniquePoint.points and relPoints, each counting the -1 terminator.
	/// </summary>
	int maxSamePoints = 7;
	int maxRelPoints = 7;
	Mesh mesh;
	/// <summary>
	/// Working copy of the mesh vertices, edited by MeshChange and written back whole.
	/// </summary>
	Vector3[] vertices;

	[HideInInspector] 
	public DirType faceType;
	[HideInInspector]
	public bool ifLevel;

	Trunk[] tree;
	int treeLength;

	/// <summary>
	/// One helper transform shared by all trunks, used as the camera-facing frame for each segment.
	/// </summary>
	Transform temp;

	Vector3 posLeft = Vector3.zero;
	Vector3 posRight = Vector3.zero;
	Vector3[] relTrunkPos;

	Vector2 posLine = Vector2.zero;

	TreeGroupSet group;
	/// <summary>
	/// Ground-plane angle between this trunk and its group centre, set once in SetTree.
	/// </summary>
	float angle;
	Transform camTrans;
	Material mat;

	public void RandomTexture(string treeType) {
		GetComponent<Renderer>().material.mainTexture = TextureManager.GetTexture("Plant", treeType, "Trunk");
	}

	void Start () {
		mat = GetComponent<Renderer>().material;

		// Reuses the existing TempTrans object, creating it from Resources only when none is
		// found.
		if (GameObject.Find("TempTrans") != null) {
			temp = GameObject.Find("TempTrans").transform;
		} else {
			temp = ((GameObject)Instantiate(Resources.Load("Other/TempTrans"))).transform;
			temp.name = "TempTrans";
		}

		mesh = GetComponent<MeshFilter>().mesh;
		vertices = mesh.vertices;
		
		int vLength = vertices.Length;
		// Maps each vertex to its unique point index; -1 means not yet grouped.
		int[] tempPoints = new int[vLength];
		for (int i=0; i<vLength; i++)
		{
			tempPoints[i] = -1;
		}

		/////////////////////////////////////////////////////////////
		/// 将索引号相关联
		/////////////////////////////////////////////////////////////
		UniquePoint[] uniquePoints = new UniquePoint[vLength];
		int uniquePointsLength = 0;

		for (int i=0; i<vLength; i++) 
		{
			// Example: vertices 0 and 3 at the same position become unique point 0 with points {0,
			// 3, -1}, and tempPoints[0] = tempPoints[3] = 0.
			if (tempPoints[i] == -1)
			{
				uniquePoints[uniquePointsLength] = new UniquePoint();
				uniquePoints[uniquePointsLength].relTrunk = -1;
				
				uniquePoints[uniquePointsLength].points = new int[maxSamePoints];
				int samePointsLength = 0;
				uniquePoints[uniquePointsLength].points[samePointsLength++] = i;

				for (int j=i+1; j<vLength; j++)
				{
					if (tempPoints[j] == -1 && vertices[i] == vertices[j])
					{
						uniquePoints[uniquePointsLength].points[samePointsLength++] = j;
						tempPoints[j] = uniquePointsLength;
					}
				}
				uniquePoints[uniquePointsLength].points[samePointsLength++] = -1;

				tempPoints[i] = uniquePointsLength;
				uniquePointsLength++;
			}
		}

		/////////////////////////////////////////////////////////////
		/// 将unique点的Relpoint相关联
		/////////////////////////////////////////////////////////////
		int[] triangles = mesh.triangles;
		// Each triangle links its three edges both ways, so relPoints becomes each point's
		// edge-neighbour set.
		float tLength = triangles.Length / 3;
		for (int i=0; i<tLength; i++) {
			SetRelPoints(triangles[3*i], triangles[3*i+1], ref uniquePoints, ref tempPoints);
			SetRelPoints(triangles[3*i+1], triangles[3*i+2], ref uniquePoints, ref tempPoints);
			SetRelPoints(triangles[3*i+2], triangles[3*i], ref uniquePoints, ref tempPoints);
		}

		/////////////////////////////////////////////////////////////
		/// 设置Tree。当左右都有时，与左边的有关
		/////////////////////////////////////////////////////////////
		tree = new Trunk[uniquePointsLength];
		// Every still-unassigned point starts a segment; unassigned neighbours are partner
		// candidates, while already assigned neighbours become linked segments.
		for (int i=0; i<uniquePointsLength; i++) {
			if (uniquePoints[i].relTrunk == -1) {
				tree[treeLength] = new Trunk();

				// Start value for the nearest-neighbour search.
				float relDirValue = 9999;
				int tempRelPoint = -1;

				tree[treeLength].relTrunks = new int[2];
				tree[treeLength].relTrunks[0] = -1;
				tree[treeLength].relTrunks[1] = -1;

				for (int j=0; j<uniquePoints[i].relPoints.Length; j++) {
					if (uniquePoints[i].relPoints[j] == -1) {
						break;
					}
					int relTrunk = uniquePoints[uniquePoints[i].relPoints[j]].relTrunk;
					// An assigned neighbour links the two segments, taking the first free slot on
					// each side; a third distinct link on either side empties that segment's
					// relTrunks.
					if (relTrunk != -1) {
						for (int k=0; k<2; k++) {
							if (tree[treeLength].relTrunks.Length == 0) {
								continue; 
							}
							if (tree[treeLength].relTrunks[k] == -1) {
								tree[treeLength].relTrunks[k] = relTrunk;
								if (tree[relTrunk].relTrunks.Length > 0 && tree[relTrunk].relTrunks[0] == -1) {
									tree[relTrunk].relTrunks[0] = treeLength;
								} else if (tree[relTrunk].relTrunks.Length > 0 && tree[relTrunk].relTrunks[1] == -1) {
									tree[relTrunk].relTrunks[1] = treeLength;
								} else {
									tree[relTrunk].relTrunks = new int[0];
									if (ifLevel) {
										tree[relTrunk].relPos = new Vector2(-tree[relTrunk].relPos.magnitude, 0);
									}
								}
								break;
							} else if (tree[treeLength].relTrunks[k] == relTrunk) {
								break;
							} else if (k == 1) {
								tree[treeLength].relTrunks = new int[0];
								if (ifLevel) {
									tree[treeLength].relPos = new Vector2(-tree[treeLength].relPos.magnitude, 0);
								}
							}
						}
					}
					else
					{
						// Compares squared distance in y and z only, so the nearest unassigned
						// neighbour in that plane becomes the partner.
						float tempRelDirValue = GetDisValue(vertices[uniquePoints[i].points[0]] - vertices[uniquePoints[uniquePoints[i].relPoints[j]].points[0]]);
						if (tempRelDirValue < relDirValue) {
							tempRelPoint = uniquePoints[i].relPoints[j];
							relDirValue = tempRelDirValue;
						}
					}
				}

				/////////////////////////////////////
				uniquePoints[i].relTrunk = treeLength;
				// No unassigned neighbour: a one-sided segment centred on the point, with lPoints
				// only.
				if (tempRelPoint == -1) {
					tree[treeLength].pos = vertices[uniquePoints[i].points[0]];
					// Walks points backwards; the last -1 found sizes lPoints, then earlier
					// entries fill it. Example: points {4, 9, -1, 0, 0, 0, 0} gives lPoints {4,
					// 9}.
					for (int j=maxSamePoints-1; j>=0; j--) {
						if (uniquePoints[i].points[j] == -1) {
							if (tree[treeLength].lPoints == null) {
								tree[treeLength].lPoints = new int[j];
							}
						} else if (tree[treeLength].lPoints != null) {
							tree[treeLength].lPoints[j] = uniquePoints[i].points[j];
						}
					}
				}
				else {
					tree[treeLength].pos = 0.5f * (vertices[uniquePoints[i].points[0]] + vertices[uniquePoints[tempRelPoint].points[0]]);

					// Marks the partner as well, so the outer loop does not start a segment from
					// it.
					uniquePoints[tempRelPoint].relTrunk = treeLength;

					int leftOri = 0;
					int rightOri = 0;
					// The point with the smaller local x becomes the left end.
					if (vertices[uniquePoints[i].points[0]].x < vertices[uniquePoints[tempRelPoint].points[0]].x) {
						leftOri = i;
						rightOri = tempRelPoint;
					} else {
						leftOri = tempRelPoint;
						rightOri = i;
					}

					for (int j=maxSamePoints-1; j>=0; j--) {
						if (uniquePoints[leftOri].points[j] == -1) {
							if (tree[treeLength].lPoints == null) {
								tree[treeLength].lPoints = new int[j];
							}
						} else if (tree[treeLength].lPoints != null) {
							tree[treeLength].lPoints[j] = uniquePoints[leftOri].points[j];
						}

						if (uniquePoints[rightOri].points[j] == -1) {
							if (tree[treeLength].rPoints == null) {
								tree[treeLength].rPoints = new int[j];
							}
						} else if (tree[treeLength].rPoints != null)
						{
							tree[treeLength].rPoints[j] = uniquePoints[rightOri].points[j];
						}
					}

					// Half-width vector from the centre to the left end.
					tree[treeLength].relPos = vertices[uniquePoints[leftOri].points[0]] - tree[treeLength].pos;
				}

				treeLength++;
			}
		}

		// Trims relTrunks to its filled length; segments with two links get relPos flattened to
		// (-half-width, 0).
		for (int i=0; i<treeLength; i++) {
			if (tree[i].relTrunks.Length == 2) {
				if (tree[i].relTrunks[0] == -1) {
					tree[i].relTrunks = new int[0];
				} else if (tree[i].relTrunks[1] == -1) {
					int temp = tree[i].relTrunks[0];
					tree[i].relTrunks = new int[1];
					tree[i].relTrunks[0] = temp;
				} else {
					tree[i].relPos = new Vector2(-tree[i].relPos.magnitude, 0);
				}
			}
		}

		// Single-link segments are flattened the same way, then x is scaled by the object's lossy
		// x scale.
		for (int i=0; i<treeLength; i++)
		{
			if (tree[i].relTrunks.Length == 1)
			{
				tree[i].relPos = new Vector2(-tree[i].relPos.magnitude, 0);
			}
			tree[i].relPos.x *= transform.lossyScale.x;
		}
	}

	/// <summary>
	/// Squared length in the y-z plane; two points that differ only in x score 0.
	/// </summary>
	float GetDisValue(Vector3 v) {
		return v.y * v.y + v.z * v.z;
	}

	/// <summary>
	/// Converts two vertex indices to unique point indices and links those points both ways.
	/// </summary>
	void SetRelPoints(int ori1, int ori2, ref UniquePoint[] uniquePoints, ref int[] tempPoints) {
			int newId1 = tempPoints[ori1];
			int newId2 = tempPoints[ori2];
			AssociateUniquePoints(newId1, newId2, ref uniquePoints);
			AssociateUniquePoints(newId2, newId1, ref uniquePoints);
	}

	/// <summary>
	/// Appends o1 to o2's -1-terminated neighbour list unless it is already there or the list is full.
	/// </summary>
	void AssociateUniquePoints(int o1, int o2, ref UniquePoint[] uniquePoints)
	{
		if (uniquePoints[o2].relPoints == null)
		{
			uniquePoints[o2].relPoints = new int[maxRelPoints];
			uniquePoints[o2].relPoints[0] = o1;
			uniquePoints[o2].relPoints[1] = -1;
		}
		else
		{
			for (int i=0; i<maxRelPoints-1; i++)
			{
				if (uniquePoints[o2].relPoints[i] == o1)
				{
					break;
				}
				else if (uniquePoints[o2].relPoints[i] == -1)
				{
					uniquePoints[o2].relPoints[i] = o1;
					uniquePoints[o2].relPoints[i+1] = -1;
					break;
				}
			}
		}
	}

	void OnWillRenderObject () {
		// The scene-view camera is skipped, and the mesh is reshaped only while the tint is not
		// fully transparent.
		if (Camera.current.name != "SceneCamera") {
			ColorChange();
			if (mat.color.a != 0) {
				MeshChange();
			}
		}
	}

	void ColorChange() {
		mat.color = group.GetColor(angle, 0.8f);
	}

	void MeshChange() {
		// Camera.current is the camera now rendering this object.
		camTrans = Camera.current.transform;

		// OnRot: a single frame turned to the camera's rotation plus 180 degrees about y serves
		// every segment.
		if (faceType == DirType.OnRot) {
			temp.rotation = camTrans.rotation;
			temp.localEulerAngles += 180f * Vector3.up;
		}

		// First pass handles segments with zero or two links, and single-link segments whose
		// neighbour also has one link; the rest wait for the second pass, which reads relPos
		// values this pass updates.
		for (int i=0; i<treeLength; i++) {
			if (tree[i].rPoints == null || tree[i].rPoints.Length == 0) {
				continue;
			}
			if (tree[i].relTrunks.Length == 1 && (tree[i].relTrunks.Length != 1 || tree[tree[i].relTrunks[0]].relTrunks.Length != 1)) {
				continue;
			}

			temp.position = transform.TransformPoint(tree[i].pos);
			
			if (faceType == DirType.OnPos) {
				temp.LookAt(camTrans);
			}

			// Branch segment: the strip lies perpendicular to the line between its two linked
			// centres, seen in the facing frame with depth dropped, and keeps the stored
			// half-width.
			if (tree[i].relTrunks.Length == 2) {
				relTrunkPos = new Vector3[tree[i].relTrunks.Length];
				for (int j=0; j<tree[i].relTrunks.Length; j++) {
					relTrunkPos[j] = tree[tree[i].relTrunks[j]].pos - tree[i].pos;
					relTrunkPos[j] = temp.InverseTransformDirection(transform.TransformDirection(relTrunkPos[j]));
					relTrunkPos[j].z = 0;
				}
				posLine = (relTrunkPos[0] - relTrunkPos[1]);
				// Turns posLine by 90 degrees and scales it to the half-width. Example: centres at
				// (0,1) and (0,-1) give posLine (0,2); half-width 0.5 yields (-0.5, 0, 0) after
				// the sign check.
				posLeft = -new Vector3(-posLine.y, posLine.x, 0) / posLine.magnitude * tree[i].relPos.magnitude;
				if (posLeft.x > 0) {
					posLeft = -posLeft;
				}
				// Stored so that linked single-link segments in the second pass can copy this
				// direction.
				tree[i].relPos = posLeft;
				posLeft = temp.TransformPoint(posLeft);
			} else {
				// Otherwise the stored offset is used directly, flipped when its x is positive so
				// the left end stays on the frame's left.
				if (tree[i].relPos.x > 0) {
					tree[i].relPos = -tree[i].relPos;
				}
				posLeft = temp.TransformPoint(tree[i].relPos);
			}
			// Back to mesh local space; the right end mirrors the left through the centre.
			posLeft = transform.InverseTransformPoint(posLeft);
			posRight = 2 * tree[i].pos - posLeft;
			
			for (int j=0; j<tree[i].lPoints.Length; j++) {
				vertices[tree[i].lPoints[j]] = posLeft;
			}
			for (int j=0; j<tree[i].rPoints.Length; j++) {
				vertices[tree[i].rPoints[j]] = posRight;
			}
		}
		
		for (int i=0; i<treeLength; i++) {
			if (tree[i].rPoints == null || tree[i].rPoints.Length == 0) {
				continue;
			}
			if (tree[i].relTrunks.Length != 1 || tree[tree[i].relTrunks[0]].relTrunks.Length == 1) {
				continue;
			}
			
			temp.position = transform.TransformPoint(tree[i].pos);
			
			if (faceType == DirType.OnPos) {
				temp.LookAt(camTrans);
			}

			// Takes the neighbour's direction but keeps this segment's own half-width.
			posLeft = tree[tree[i].relTrunks[0]].relPos * tree[i].relPos.magnitude / tree[tree[i].relTrunks[0]].relPos.magnitude;
			posLeft = temp.TransformPoint(posLeft);
			posLeft = transform.InverseTransformPoint(posLeft);
			posRight = 2 * tree[i].pos - posLeft;
			
			for (int j=0; j<tree[i].lPoints.Length; j++) {
				vertices[tree[i].lPoints[j]] = posLeft;
			}
			for (int j=0; j<tree[i].rPoints.Length; j++) {
				vertices[tree[i].rPoints[j]] = posRight;
			}
		}

		//mesh.vertices是拷贝一份然后传出去的
		mesh.vertices = vertices;
	}

	/// <summary>
	/// The angle is computed once here, from the positions at call time.
	/// </summary>
	public void SetTree(TreeGroupSet g) {
		group = g;
		angle = Angle.GetV2(group.transform.position.x - transform.position.x, group.transform.position.z - transform.position.z);
	}
}
