/*
 * Snaps the object's height to the active terrain surface each frame, after Update movement has
 * run.
 */
using UnityEngine;

public class SampleHeight : MonoBehaviour {
	void Start () {
	}

	void LateUpdate () {
		transform.position = new Vector3(
			transform.position.x,
			Terrain.activeTerrain.SampleHeight(transform.position) + Terrain.activeTerrain.transform.position.y,
			transform.position.z);
	}
}
