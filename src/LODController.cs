/*
 * Uses a trigger sphere whose radius follows LODRadius every frame to fade LODReceiver objects in
 * and out. Each entry or exit goes to the receiver's distance path or its counting path, chosen by
 * the receiver's own mode. isAlwaysActive keeps the rigidbody non-kinematic and awake.
 */
using UnityEngine;

public class LODController : MonoBehaviour {
	public	bool	isAlwaysActive;
	public	float	LODRadius;

	void Start () {
		if (isAlwaysActive)
			rigidbody.isKinematic = false;
		else
			rigidbody.isKinematic = true;
	}
	
	void Update () {
		if (isAlwaysActive) {
			rigidbody.WakeUp();
		}
		GetComponent<SphereCollider>().radius = LODRadius;
	}

	void OnTriggerEnter (Collider collider) {
		if (collider.GetComponent<LODReceiver>().GetMode()) {
			collider.GetComponent<LODReceiver>().SetDisLevel(this.transform);
		} else {
			collider.GetComponent<LODReceiver>().SetLevel(1);
		}
	}

	void OnTriggerExit (Collider collider) {
		if (collider.GetComponent<LODReceiver>().GetMode()) {
			collider.GetComponent<LODReceiver>().SetDisLevel();
		} else {
			collider.GetComponent<LODReceiver>().SetLevel(-1);
		}
	}
}
