/*
 * Gives the root a random yaw and moves its first child to a random point in a square of side
 * distance centred on the root. The child is scaled by scale times 0.8 to 1.25.
 */
using UnityEngine;

public class RandomLandground : MonoBehaviour
{

    public void Initialize(float distance, float scale)
    {
        transform.localEulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);

        transform.GetChild(0).localPosition = new Vector3(Random.Range(0, distance) - 0.5f * distance, 0, Random.Range(0, distance) - 0.5f * distance);
        transform.GetChild(0).localScale *= scale * Random.Range(0.8f, 1.25f);

    }

}
