/*
 * Finds an enemy target for the parent RoleController by growing this trigger sphere while GetX()
 * is true. An entering collider becomes the target if its parent's RoleFeature camp is hostile
 * (relationship -1) and it is at least as near as the current target. Targets farther than 400 are
 * dropped.
 */
using UnityEngine;

public class RoleProbe : MonoBehaviour {

	RoleController roleController;
	SphereCollider sphereCollider;
	RoleFeature RoleFeature;
	int camp,targetCamp;
	Transform targetTrans;
	float farthestProbe = 200;	//当目标距离太远时放弃目标

	//创建引用
	void Start () {
		roleController = transform.parent.GetComponent<RoleController>();
		sphereCollider = GetComponent<SphereCollider>();
		RoleFeature = transform.parent.parent.GetComponent<RoleFeature>();
	}
	
	//检测
	void FixedUpdate ()
	{
		// While active, the radius grows 100 units per second up to 0.5 × 200 = 100. It resets to
		// 20 when inactive.
		if(roleController.GetX())	//激活则会为目标
		{
			sphereCollider.enabled = true;
			camp = RoleFeature.GetCamp();	//获取阵营，不同则是目标
			if(sphereCollider.radius<0.5f*farthestProbe)
			{
				sphereCollider.radius += 100 * Time.fixedDeltaTime;
			}
		}
		else
		{
			sphereCollider.enabled = false;
			sphereCollider.radius = 20;
		}

		//目标超出距离则锁定为空
		if(targetTrans && Vector3.Distance(this.transform.position, targetTrans.position)>2*farthestProbe)
		{
			SetTrans(null);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		targetCamp = other.transform.parent.GetComponent<RoleFeature>().GetCamp();	//获得碰撞目标的阵营
		if(GameSystem.GetCampRelationship(camp,targetCamp) == -1)					//是敌方，则更新索敌结果
		{
			if(!targetTrans || Vector3.Distance(this.transform.position,targetTrans.position) >= Vector3.Distance(this.transform.position,other.transform.position))
			{
				SetTrans(other.transform);
			}
		}
	}

	void SetTrans(Transform trans)
	{
		// Locking or dropping a target shrinks the sphere to 10, so the sweep restarts from close
		// range.
		sphereCollider.radius = 10;
		targetTrans = trans;
		roleController.SetTargetTransform(targetTrans);
	}
}
