/*
 * Poses the bow by sampling its Bend clip at 0.958 × stringValue seconds, so a value of 0 gives
 * the rest pose.
 */
using UnityEngine;

public class BowBend : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		animation["Bend"].time = 0f;
		animation["Bend"].enabled = true;
		animation.Sample();
		animation["Bend"].enabled = false;
	}
	
	public void SetStringValue (float sValue) {
		animation["Bend"].time = 0.958f * sValue;
		animation["Bend"].enabled = true;
		animation.Sample();
		animation["Bend"].enabled = false;
	}
}
