/*
 * Tints every material on this renderer with ColorManager.mainColour on wake.
 */
using UnityEngine;

public class WeaponColorSet : MonoBehaviour {
	void Awake () {
		for (int i = 0; i < renderer.materials.Length; i++) {
			renderer.materials[i].color = ColorManager.mainColour;
		}
	}
}
