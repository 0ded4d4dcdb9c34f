/*
 * Spins its object about its local y axis at EnvironmetnRot.rotV times rotValue degrees per
 * second.
 */
using UnityEngine;

public class FarfromMove : MonoBehaviour
{

    public float rotValue;

    void Update()
    {
        transform.Rotate(new Vector3(0, EnvironmetnRot.rotV * rotValue, 0) * Time.deltaTime);
    }

    public void SetRotate(float t)
    {
        rotValue = t;
    }
}
