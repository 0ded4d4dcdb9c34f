/*
 * Exposes an environment colour and a camera group to the inspector, and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColorController : MonoBehaviour {

	public Color EvironmetnColor;
	public Transform CameraGroup;
	// Update is called once per frame
	void Update () 
	{
	}
}
