/*
 * Makes a leaf quad face the camera and take its tint from its tree group each time it is about to
 * render. SetTree must run before the first render, since ColorChange reads the group and the
 * stored angle.
 */
using UnityEngine;

public class LeafSet : MonoBehaviour
{

    [HideInInspector]
    public DirType faceType = DirType.OnPos;

    TreeGroupSet group;

    float angle;

    Transform camTrans;

    Material mat;

    void Start()
    {
        // Dividing by the parent's scale on each axis undoes the parent's stretch: a parent scale
        // of (0.8, 1.25, 1) turns a unit leaf into (1.25, 0.8, 1).
        transform.localScale = new Vector3(transform.localScale.x / transform.parent.localScale.x, transform.localScale.y / transform.parent.localScale.y, transform.localScale.z / transform.parent.localScale.z);

        mat = renderer.material;
    }



    public void RandomTexture(string treeType)
    {
        renderer.material.mainTexture = TextureManager.GetTexture("Plant", treeType, "Leaf", name);
    }

    void OnWillRenderObject()
    {
        // Skipped for the camera named SceneCamera; the orientation is only updated while the tint
        // is not fully transparent.
        if (Camera.current.name != "SceneCamera")
        {
            ColorChange();
            if (mat.color.a != 0)
            {
                FaceChange();
            }
        }
    }

    void ColorChange()
    {
        mat.color = group.GetColor(angle, 1);
    }

    void FaceChange()
    {
        camTrans = Camera.current.transform;

        if (faceType == DirType.OnPos)
        {
            // Looking at the point mirrored from the camera through the leaf points the leaf's
            // forward axis straight away from the camera.
            transform.LookAt(2 * transform.position - camTrans.position);
        }
        else
        {
            transform.rotation = camTrans.rotation;
        }
    }

    public void SetTree(TreeGroupSet g)
    {
        group = g;
        // Direction from the leaf to the group centre in the XZ plane, as 0 to 360 degrees.
        angle = Angle.GetV2(group.transform.position.x - transform.position.x, group.transform.position.z - transform.position.z);
    }


}
