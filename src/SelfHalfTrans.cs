/*
 * Fades a fighter's mesh or cloth per camera. Before each render by a camera not named
 * SceneCamera, every material gets the first material's colour, with alpha taken from
 * RoleController.GetCamAlpha.
 */
using UnityEngine;

public class SelfHalfTrans : MonoBehaviour
{
	RoleController rc;
	Material[] mat;
	Color color;
	
	void Start ()
	{
		//cache
		Transform n = transform.parent;
		while(n.name != "Person(Clone)")
			n = n.parent;
		rc = n.GetComponentInChildren<RoleController>();
		if(GetComponent<ClothRenderer>()!=null)
			mat = GetComponent<ClothRenderer>().materials;
		else
			mat = GetComponent<MeshRenderer>().materials;
		
		color = mat[0].color;
	}
	void OnWillRenderObject ()
	{
		if(Camera.current.name!="SceneCamera")
		{
			color.a = rc.GetCamAlpha(Camera.current);
			foreach(Material m in mat)
			{
				m.color = color;
			}
		}
	}
}
