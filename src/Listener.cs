/*
 * Moves the listener to the mean position of the MainCamera-tagged cameras found at Awake,
 * counting a destroyed camera as the listener's own position. With exactly one camera, its height
 * is fixed at 1.5.
 */
using UnityEngine;

public class Listener : MonoBehaviour {
	private Transform[]		cams;
	Vector3 mid = Vector3.zero;
	
	void Awake () {
		GameObject[] gos = GameObject.FindGameObjectsWithTag ("MainCamera");
		cams = new Transform[gos.Length];
		for (int i = 0; i < gos.Length; i++) {
			cams [i] = gos [i].transform;
		}
	}
	
	void Update () {
		mid = Vector3.zero;
		for (int i = 0; i < cams.Length; i++) {
			if (cams[i] == null) {
				mid += transform.position;
			} else {
				mid += cams [i].position;
			}
		}
		mid /= cams.Length;
		if (cams.Length == 1) {
			transform.position = new Vector3 (mid.x, 1.5f, mid.z);
		} else {
			transform.position = mid;
		}
	}
}
