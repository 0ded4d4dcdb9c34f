using UnityEngine;


#if UNITY_EDITOR
using UnityEditor;
#endif

public class SaveAssets : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
