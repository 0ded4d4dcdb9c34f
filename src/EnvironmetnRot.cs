/*
 * Drives the shared sky spin factor rotV, easing it toward GameSystem.rotV times a target that
 * random-walks between 0.2 and 1.
 */
using UnityEngine;

public class EnvironmetnRot : MonoBehaviour
{

    public static float rotV = 1;

    float tagetRotV = 1;

    void Update()
    {
        tagetRotV += 0.2f * Random.value - 0.1f;
        tagetRotV = Mathf.Clamp(tagetRotV, 0.2f, 1f);

        // GameSystem.rotV must be nonzero, because the current ratio is recovered by dividing by
        // it.
        rotV = GameSystem.rotV * Mathf.Lerp(rotV / GameSystem.rotV, tagetRotV, Time.deltaTime);

    }
}
