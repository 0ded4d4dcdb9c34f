/*
 * Fades a renderer's alpha in one of two modes driven by LODController triggers. In count mode,
 * SetLevel tallies the overlapping triggers, and Update eases alpha toward 1 while the tally is
 * non-zero or toward 0 once it is zero. At 0 it hides the renderer and restores the shared
 * material. In distance mode, SetDisLevel stores the trigger's transform and radius, and alpha is
 * recomputed each frame from the object's distance to that centre.
 */
using UnityEngine;

public class LODReceiver : MonoBehaviour {
	private float targetLevel;
	private float currentLevel;
	private int   triggerCounter;
	
	public	float changeInterval;

	private Color 		targetColor;
	private Material 	oriMaterial;

	public	bool		isDisMode;

	private	Transform	targetTrans;
	private	float		maxDis;

	void Start () {
		oriMaterial = renderer.sharedMaterial;
	}

	void Update () {
		if (isDisMode) {
			if (renderer.enabled) {
				// Alpha falls linearly from 1 at the trigger centre to 0 at its radius; for
				// example, 3 units away in a 10-unit sphere gives 0.7.
				currentLevel = 1 - Vector3.Distance (transform.position, targetTrans.position) / maxDis;
				SetColor (currentLevel);
			}
		} else {
			if (currentLevel != targetLevel) {
				targetLevel = Mathf.Clamp01 (targetLevel);
				// The step is deltaTime/changeInterval, so a full fade takes changeInterval
				// seconds; an interval of 0 gives an infinite step, and the change is instant.
				currentLevel = Mathf.MoveTowards (currentLevel, targetLevel, Time.deltaTime / changeInterval);
				SetColor (currentLevel);
				if (currentLevel == 0) {
					renderer.enabled = false;
					// Reading renderer.material made a per-object copy, so the copy is destroyed
					// and the shared original is put back.
					DestroyImmediate (renderer.material);
					renderer.material = oriMaterial;
				}
			}
		}
	}

	void SetColor (float alpha) {
		targetColor = renderer.material.color;
		targetColor.a = alpha;
		renderer.material.color = targetColor;
	}

	public void SetLevel (int count) {
		triggerCounter += count;
		if (triggerCounter == 0) {
			targetLevel = 0;
		} else {
			targetLevel = 1;
			renderer.enabled = true;
		}
	}

	public void SetLevel (int count, float interval) {
		triggerCounter += count;
		if (triggerCounter == 0) {
			targetLevel = 0;
		} else {
			targetLevel = 1;
			renderer.enabled = true;
		}
		changeInterval = interval;
		if (changeInterval < 0) {
			changeInterval = 0;
		}
	}

	public void SetDisLevel () {
		DestroyImmediate (renderer.material);
		renderer.material = oriMaterial;
		renderer.enabled = false;
	}

	public void SetDisLevel (Transform target) {
		targetTrans = target;
		maxDis = target.GetComponent<SphereCollider>().radius;
		renderer.enabled = true;
	}

	public void SetDisLevel (Transform target, float interval) {
		targetTrans = target;
		maxDis = target.GetComponent<SphereCollider>().radius;
		changeInterval = interval;
		if (changeInterval < 0) {
			changeInterval = 0;
		}
		renderer.enabled = true;
	}

	public bool GetMode () {
		return isDisMode;
	}
}
