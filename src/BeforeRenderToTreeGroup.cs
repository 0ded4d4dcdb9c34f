/*
 * Before each cull of its camera, hands the camera transform to every TreeGroupSet on
 * TreeGroup-tagged objects found at Start. It also sets fog and ambient light to the camera's
 * background colour and moves the Sky object onto the camera.
 */
using UnityEngine;

public class BeforeRenderToTreeGroup : MonoBehaviour {
	private	TreeGroupSet[]	treeGroup;
	private	Transform		sky;

	void Start () {
		GameObject[] gos = GameObject.FindGameObjectsWithTag ("TreeGroup");
		treeGroup = new TreeGroupSet[gos.Length];
		for (int i = 0; i < gos.Length; i++) {
			treeGroup[i] = gos[i].GetComponent<TreeGroupSet>();
		}
		sky = GameObject.Find ("Sky").transform;
	}

	void OnPreCull () {
		for (int i = 0; i < treeGroup.Length; i++) {
			if (treeGroup[i] != null) {
				treeGroup[i].SetBeforeRender(this.transform);
			}
		}
		RenderSettings.fogColor = this.camera.backgroundColor;
		RenderSettings.ambientLight = this.camera.backgroundColor;
		if (sky != null) {
			sky.position = this.transform.position;
		}
	}
}
