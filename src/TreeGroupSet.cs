/*
 * Controls one plant group's visibility and tint from the camera's horizontal distance. Start
 * passes the facing settings, a texture variant and itself to every child TrunkSet, LeafSet and
 * ShootSet, then deactivates all children. SetBeforeRender must be called each frame with the
 * camera to update the fade and camera angle that GetColor uses to tint the children.
 */
using UnityEngine;

public class TreeGroupSet : MonoBehaviour {
	[Header("植物的种类")]
	private PlantType plantType;
	[Header("选择面片朝向方式，根据摄像机朝向Rot还是根据模型各个主干点Pos")]
	private DirType faceType = DirType.OnRot;
	[Header("选择颜色渐变方式，根据根据摄像机朝向Rot还是该组的中心Pos")]
	private DirType colorType = DirType.OnRot;
	[Header("如果为真，则无相关点主干点处自动水平处理")]
	private bool ifLevel = true;
	[Header("主色调")]
	private Color mainColor;

	float nearDis = 10;
	float farDis = 30;

	private float mainAlpha;
	[HideInInspector] 
	public float camAngle;
	private float dis;
	private Vector3 tempPos;

	private bool ifShow;

	private float hideTimer;
	
	void Start () {
		mainColor = ColorManager.mainColour;
		mainAlpha = mainColor.a;

		string swing = string.Empty;
		if (plantType == PlantType.Bamboo) {
			swing = "Bamboo";
		}

		TrunkSet[] trunks = GetComponentsInChildren<TrunkSet>();
		foreach (var item in trunks) {
			item.faceType = faceType;
			item.ifLevel = ifLevel;
			item.RandomTexture(swing);
			item.SetTree(this);
		}
		LeafSet[] leafs = GetComponentsInChildren<LeafSet>();
		foreach (var item in leafs)
		{
			item.faceType = faceType;
			item.RandomTexture(swing);
			item.SetTree(this);
		}
		ShootSet[] shoots = GetComponentsInChildren<ShootSet>();
		foreach (var item in shoots) {
			item.faceType = faceType;
			item.SetTree(this);
		}

		// Starts hidden; SetBeforeRender reactivates the children once the camera comes within
		// farDis.
		ifShow = false;
		mainAlpha = 0;
		SetAlive(false);
	}

	void Update () {
		if (!ifShow && hideTimer > 0) {
			hideTimer -= Time.deltaTime;
			if (hideTimer < 0) {
				SetAlive(false);
			}
		}
	}
	
	public void SetBeforeRender(Transform camTrans) {
		dis = new Vector2(camTrans.position.x - transform.position.x, camTrans.position.z - transform.position.z).magnitude;

		if (dis > farDis) {
			if (ifShow) {
				mainAlpha = 0;
				ifShow = false;
			}	
		} else {
			// Refreshed while in range; after the camera leaves, Update counts it down and
			// deactivates the children once it goes negative.
			hideTimer = 0.25f;
			if (!ifShow) {
				ifShow = true;
				SetAlive(true);
			}
			if (dis > nearDis) {
				// Linear fade: dis 20 gives (30-20)/(30-10) = 0.5.
				mainAlpha = (farDis - dis) / (farDis - nearDis);
			} else {
				mainAlpha = 1;
			}
			
			if (colorType == DirType.OnPos) {
				camAngle = Angle.GetV2(camTrans.position.x - transform.position.x, camTrans.position.z - transform.position.z);
			} else {
				// A point one unit ahead of the camera, so the angle follows the view direction
				// rather than where the camera stands.
				tempPos = camTrans.TransformPoint(Vector3.forward);
				camAngle = Angle.GetV2(camTrans.position.x - tempPos.x, camTrans.position.z - tempPos.z);
			}
		}
	}

	private void SetAlive(bool a) {
		for (int i=0; i<transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(a);
		}
	}

	//扩展和透明之间的系数
	public Color GetColor(float angle, float extra = 1) {
		// Alpha rises with the angle gap between the part and the camera, times the fade and
		// extra; a zero fade forces alpha 0.
		if (mainAlpha != 0) {
			mainColor.a = extra * mainAlpha * (Mathf.Abs(Angle.Minus(angle, camAngle)) / 210f + 0.4f);
		} else {
			mainColor.a = 0;
		}
		return mainColor;
	}
}
