/*
 * Shoot counterpart of the leaf script: it picks a random atlas cell for its texture, then on each
 * render takes its group's tint at strength 0.8 and faces the camera. SetTree must run before the
 * first render.
 */
using UnityEngine;

public class ShootSet : MonoBehaviour
{

    [HideInInspector]
    public DirType faceType = DirType.OnPos;

    TreeGroupSet group;

    float angle;

    Transform camTrans;

    Material mat;

    void Awake()
    {
        // The offsets select one of eight cells in a 4 by 2 sheet: x is 0, 0.25, 0.5 or 0.75, and
        // y is 0 or 0.5.
        renderer.material.mainTextureOffset = new Vector2(0.25f * Random.Range(0, 4), 0.5f * Random.Range(0, 2));
    }

    void Start()
    {
        mat = renderer.material;
    }

    void OnWillRenderObject()
    {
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
        mat.color = group.GetColor(angle, 0.8f);
    }

    void FaceChange()
    {
        camTrans = Camera.current.transform;
        if (faceType == DirType.OnPos)
        {
            transform.LookAt(2 * transform.position - camTrans.position);
        }
        else
        {
            // Only the camera's yaw is copied, so the shoot stays upright.
            transform.eulerAngles = new Vector3(0, camTrans.eulerAngles.y, 0);
        }
    }

    public void SetTree(TreeGroupSet g)
    {
        group = g;
        angle = Angle.GetV2(group.transform.position.x - transform.position.x, group.transform.position.z - transform.position.z);
    }
}
