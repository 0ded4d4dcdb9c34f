/*
 * Copies inspector-assigned cloth and hat mesh arrays into static fields on Awake.
 */
using UnityEngine;

public class RoleManager : MonoBehaviour
{
    public Mesh[] clothMesh;
    public Mesh[] hatMesh;

    public static Mesh[] cloth;
    public static Mesh[] hat;

    void Awake()
    {
        cloth = clothMesh;
        hat = hatMesh;
    }
}
