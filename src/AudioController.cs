/*
 * Keeps a pooled sound copy at a fixed offset from a parent, and returns it to the pool once its
 * clip is no longer playing.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	private	Transform	parent;
	private	Vector3		relPos = Vector3.zero;

	void FixedUpdate () {
		if (parent) {
			transform.position = parent.TransformPoint (relPos);
		}
		if (!audio.isPlaying) {
			AudioManager.pool.Despawn (transform);
		}
	}

	public void SetPos (Transform p, Vector3 r) {
		parent = p;
		relPos = r;
	}
}
