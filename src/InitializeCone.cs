/*
 * Counts a timer up and resets it to zero whenever it passes half a second.
 */
using UnityEngine;

public class InitializeCone : MonoBehaviour {
	public	GameObject		k;
	public	float			timer;

	void Start () {
	}
	void Update () {
		timer += Time.deltaTime;
		if (timer > 0.5f) {
			timer = 0;
		}
	}
}
