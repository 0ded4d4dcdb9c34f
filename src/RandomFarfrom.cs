/*
 * Randomly places one sky piece. The root gets a pitch taken from a random height, plus a random
 * yaw. Its first child is pushed out along the root's forward axis, possibly flipped, and scaled,
 * and then the component removes itself.
 */
using UnityEngine;

public class RandomFarfrom : MonoBehaviour
{
    public void Initialize(float distance, float scale, float minHeight, float maxHeight, FarfromType farFromType)
    {
        float rangeX = Random.Range(minHeight, maxHeight) / 90f;

        float finalScale = scale;
        if (farFromType != FarfromType.Watermark)
        {
            // A height of 45 gives rangeX 0.5, so non-watermark pieces shrink to 0.75 of scale;
            // the power of 1 leaves the value unchanged.
            finalScale *= 0.5f + 0.5f * Mathf.Pow(1 - Mathf.Abs(rangeX), 1);
        }

        // Squaring bunches the pieces toward the horizon: 0.5 becomes a pitch of -22.5 degrees.
        rangeX = -Mathf.Sign(rangeX) * Mathf.Pow(rangeX, 2) * 90;
        transform.localEulerAngles = new Vector3(rangeX, Random.Range(0f, 360f), 0);

        transform.GetChild(0).localPosition = new Vector3(0, 0, distance * Random.Range(0.8f, 1.25f));
        transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 180 * Random.Range(0, 2));
        transform.GetChild(0).localScale *= finalScale * Random.Range(0.8f, 1.25f);

        Destroy(this);
    }

}
