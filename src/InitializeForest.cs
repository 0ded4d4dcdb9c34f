/*
 * Scatters total bamboo group prefabs over a disk of the given radius centred on the world origin.
 * Each gets a random yaw and is parented here, and then this component removes itself.
 */
using UnityEngine;

public class InitializeForest : MonoBehaviour {

    public float radius;
    public int total;

    void Awake()
    {
        GameObject instance;

        float angle = 0;
        float distance = 0;

        Quaternion quaternion;

        GameObject go = Resources.Load<GameObject>("Tree/BambooGroup/BambooGroup");

        for (int i = 0; i < total; i++)
        {
            angle = Random.Range(0, 6.2831855f);

            // Raising the uniform value to the power 0.8 pushes samples outward a little: 0.5
            // becomes about 0.57 of the radius.
            distance = radius * Mathf.Pow(Random.value, 0.8f);

            quaternion = Quaternion.identity;

            quaternion.eulerAngles = new Vector3(0, Random.Range(0, 360f), 0);

            instance = Instantiate(go, distance * new Vector3( Mathf.Sin(angle),0,Mathf.Cos(angle)), quaternion) as GameObject;

            instance.transform.parent = transform;

        }

        Destroy(this);
	
	}
	

}
