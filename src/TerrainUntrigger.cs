using UnityEngine;

public class TerrainUntrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Only disables the collider, then removes this component.
        GetComponent<TerrainCollider>().enabled = false;
        Destroy(this);
	}
	

}
