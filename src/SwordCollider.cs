/*
 * Reshapes a sword's collision mesh each physics step to sweep the area the blade covers in a
 * step. Start flattens the mesh into a thin strip from the hilt plane to the tip. While the tip's
 * y-z speed stays above a threshold, the strip turns toward that motion and widens at base and tip
 * by the distance travelled; below the threshold the collider is off. GetSpeed and GetEdgeRot
 * expose the tip speed and a steadied edge angle.
 */
using UnityEngine;
using System;

public class SwordCollider : MonoBehaviour {
	private MeshCollider meshCollider;
	private Mesh mesh;
	private Vector3[] vertices;
	int i;
	
	//刀的厚度
	private float swordThickness;
	//安全系数
	private float safetyValue;
	
	//刀刃点
	private Transform tipPos;
	
	//刀刃速度
	private float vOri;
	private float vTip;
	
	private Rigidbody rig;
	
	//攻击角度
	private float edgeRot;		//edgeAttack
	private float stableEdgeRot;
	
	//位置速度
	private Vector3 theVTip;
	private float VTM;
	
	void Start () {
		//得到碰撞组件
		meshCollider = GetComponent<MeshCollider>();
		//得到厚度
		swordThickness = 0.02f;
		//得到安全系数
		safetyValue = 1f;
		
		//刀刃点
		tipPos = transform.parent.FindChild("Pos");
		tipPos = tipPos.FindChild("TipPos");
		
		rig = transform.parent.rigidbody;
		
		//创建副本，并修改副本
		mesh = GetComponent<MeshFilter>().mesh;
		vertices = mesh.vertices;
		
		meshCollider.enabled = true;
		meshCollider.sharedMesh = mesh;
		
		for(i = 0 ; i < vertices.Length ; i++) {
			// Negative x goes to the hilt plane and positive x to the tip's x, so the strip runs
			// from 0 to the tip; vertices at x = 0 stay put.
			if (vertices[i].x < 0f) {
				vertices[i].x = 0f;
			} else if (vertices[i].x > 0f) {
				vertices[i].x = tipPos.localPosition.x;
			}
			
			vertices[i].y *= swordThickness;
			vertices[i].z *= swordThickness;
		}
		mesh.vertices = vertices;
		//更新副本
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
	
	void FixedUpdate () {
		theVTip = transform.parent.InverseTransformDirection(rig.GetPointVelocity(tipPos.position));
		theVTip = new Vector3(0f, theVTip.y, theVTip.z);
		VTM = theVTip.magnitude;
		
		//攻击角度
		//当攻击速度较高时，当前角度作为攻击方向
		//当攻击速度较低时，武器坐标系下的重力方向为攻击方向
		if (VTM > 5f) {
			stableEdgeRot = edgeRot;
		} else {
			Vector3 g = transform.parent.InverseTransformDirection(Vector3.down);
			stableEdgeRot = Angle.GetV2(g.y, g.z);
		}
		
		//当刀刃速度大于一定阈值
		if (VTM > 0.01f / safetyValue / Time.fixedDeltaTime) {
			//攻击角度
			edgeRot = Angle.GetV2(theVTip.y, theVTip.z);
			transform.localEulerAngles = new Vector3(edgeRot, 0f, 0f);
			
			//刀体速度，设置实时速度
			Vector3 oriV = transform.parent.InverseTransformDirection(rig.velocity);
			oriV = new Vector3(0f, oriV.y, oriV.z);
			// Takes the larger of this and the previous step's speed (both reset below), so a
			// slowing blade still covers the last step.
			vOri = Mathf.Max(oriV.magnitude, vOri);
			vTip = Mathf.Max(theVTip.magnitude, vTip);
			
			//贴图offset
			float onPos = safetyValue * Time.fixedDeltaTime * vOri;
			float tiPos = safetyValue * Time.fixedDeltaTime * vTip;
			
			//刀刃设置
			vertices[11].y = -onPos; vertices[14].y = -onPos; vertices[18].y = -onPos; vertices[2].y = -onPos; vertices[15].y = -onPos; vertices[16].y = -onPos;
			vertices[7].y = onPos; vertices[10].y = onPos; vertices[19].y = onPos; vertices[3].y = onPos; vertices[6].y = onPos; vertices[17].y = onPos;
			vertices[9].y = -tiPos; vertices[12].y = -tiPos; vertices[20].y = -tiPos; vertices[0].y = -tiPos; vertices[13].y = -tiPos; vertices[22].y = -tiPos;
			vertices[5].y = tiPos; vertices[8].y = tiPos; vertices[21].y = tiPos; vertices[1].y = tiPos; vertices[4].y = tiPos; vertices[23].y = tiPos;
			
			mesh.vertices = vertices;
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			// The collider keeps the shape it was handed; it takes the stretched one only anew.
			meshCollider.sharedMesh = null;
			meshCollider.sharedMesh = mesh;
			
			meshCollider.enabled = true;
			meshCollider.convex = true;
			
			vOri = oriV.magnitude;
			vTip = theVTip.magnitude;
		} else {
			meshCollider.enabled = false;
		}
	}
	
	public float GetSpeed () {
		return VTM;
	}
	
	public float GetEdgeRot () {
		// Angle.Normalize is applied to stableEdgeRot before it is returned.
		return Angle.Normalize(stableEdgeRot);
	}
}
