/*
 * FleshHurt's other part: keeps a wound point on its flesh part.
 */
using UnityEngine;

public partial class FleshHurt
{
    // Like a stuck arrow, the wound stays within 0.45 of the part's origin on each axis.
    void ProtectPos(ref Vector3 pos)
    {
        pos.x = Mathf.Clamp(pos.x, -0.45f, 0.45f);
        pos.y = Mathf.Clamp(pos.y, -0.45f, 0.45f);
        pos.z = Mathf.Clamp(pos.z, -0.45f, 0.45f);
    }
}
