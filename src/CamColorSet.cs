/*
 * Sets this camera's background to ColorManager.backColour just before each cull.
 */
using UnityEngine;

public class CamColorSet : MonoBehaviour {
	void OnPreCull () {
		camera.backgroundColor = ColorManager.backColour;
	}
}
