/*
 * On Awake, moves its children up to its own parent, then destroys itself.
 */
using UnityEngine;

public class TreeSet : MonoBehaviour {

	void Awake () {
		for (int i=0; i<transform.childCount; i++) {
			transform.GetChild(i).parent = transform.parent;
		}
		Destroy(gameObject);
	}
	
}
