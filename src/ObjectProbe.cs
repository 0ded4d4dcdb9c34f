/*
 * A trigger sphere is enabled only during the first half second the Y input is held while the role
 * is preparing. A Weapon or Arrow layer object whose grandparent is named "System" that enters the
 * sphere has its parent transform handed to the parent's Equipment.
 */
using UnityEngine;

/// <summary>
/// 道具探测器。
/// </summary>
public class ObjectProbe : MonoBehaviour {

	private RoleController roleController; //角色控制器
	private SphereCollider sphereCollider; //球形碰撞
	private float throwTimer = 0f; //扳机计时器
	
	// Use this for initialization
	void Start () {
		roleController = transform.parent.GetComponent<RoleController>();
		sphereCollider = GetComponent<SphereCollider>();
	}
	
	void FixedUpdate () {
		// Holding Y past 0.5 s disables the sphere until Y is released and pressed again.
		if (roleController.GetY()){
			throwTimer += Time.fixedDeltaTime;
		}
		else{
			throwTimer = 0f;
		}
		
		//扔出武器
		if (roleController.GetY() && roleController.IsPrepering() && throwTimer < 0.5f){
			sphereCollider.enabled = true;
		}
		
		//取消扔出武器
		else{
			sphereCollider.enabled = false;
		}
	}
	
	//进入碰撞体
	void OnTriggerEnter(Collider other){
		// The parent and grandparent are checked for existence before the name comparison.
		if (other.transform.parent && other.transform.parent.parent && other.transform.parent.parent.name == "System"){
			if (other.gameObject.layer == LayerMask.NameToLayer("Weapon")){
				transform.parent.GetComponent<Equipment>().GetEquipment(other.transform.parent);
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("Arrow")){
				transform.parent.GetComponent<Equipment>().GetArrow(other.transform.parent);
			}
		}
	}
}
