/*
 * Aims the camera at the Role-tagged objects found at Awake. Each frame it averages the live
 * roles' positions and pulls that centre halfway toward the nearest role. It then blends the
 * result from last frame's point by deltaTime and looks at it. When the camera is over 20 units
 * away horizontally, it climbs to 20 plus that distance and closes in. Field of view eases toward
 * 60 plus the largest distance between roles, capped at 160.
 */
using UnityEngine;

public class CamWatch : MonoBehaviour {
	Transform[]		trans;
	Vector3			mid = Vector3.zero;
	Vector3			lastMid = Vector3.zero;

	void Awake () {
		GameObject[] gos = GameObject.FindGameObjectsWithTag ("Role");
		trans = new Transform[gos.Length];
		for (int i = 0; i < gos.Length; i++) {
			trans[i] = gos[i].transform;
		}
	}

	void Update () {
		int ncount = 0;
		float dis = 0;
		for (int i = 0; i < trans.Length; i++) {
			if (trans[i]) {
				mid += trans[i].position;
				for (int j = 0; j < trans.Length; j ++) {
					if (i != j) {
						if (trans[j]) {
							dis = Mathf.Max (dis, Vector3.Distance (trans [i].position, trans [j].position));
						}
					}
				}
			} else {
				ncount ++;
			}
		}
		// No role left to watch.
		if (ncount == trans.Length) return;
		mid /= (trans.Length - ncount);
		int index = 0;
		float mdis = 10000;
		for (int i = 0; i < trans.Length; i++) {
			if (trans[i]) {
				if (Vector3.Distance (mid, trans [i].position) < mdis) {
					index = i;
					mdis = Vector3.Distance (mid, trans [i].position);
				}
			}
		}
		mid = 0.5f * (mid + trans [index].position);
		mid = Vector3.Lerp (lastMid, mid, Time.deltaTime);
		float d = Vector2.Distance(new Vector2 (transform.position.x, transform.position.z), new Vector2 (mid.x, mid.z));
		if (d > 20) {
			// The move factor grows with the overshoot; for example, at d = 25 it is 5 *
			// deltaTime, toward a height of 45.
			transform.position = Vector3.Lerp (transform.position, new Vector3 (mid.x, 20 + d, mid.z), (d - 20) * Time.deltaTime);
		}
		transform.LookAt (mid);
		camera.fieldOfView = Mathf.Lerp (camera.fieldOfView, Mathf.Min (60 + dis, 160), Time.deltaTime);
		lastMid = mid;
		mid = Vector3.zero;
	}
}
