/*
 * On Awake, moves its children up to its own parent, then destroys itself.
 */
using UnityEngine;

public class TreeSet : MonoBehaviour {

	void Awake () {
		for (int i=transform.childCount-1; i>=0; i--) {
			transform.GetChild(i).parent = transform.parent;
		}
		Destroy(gameObject);
	}
	
}
