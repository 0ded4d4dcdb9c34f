/*
 * A Unity component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class ObjectsManagement : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
