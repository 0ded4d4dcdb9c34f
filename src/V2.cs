/*
 * Small 2D helpers: a component-wise product, and conversions between polar form (x as degrees, y
 * as length) and Cartesian form, built on Angle.
 */
using UnityEngine;

public class V2 {

    public static Vector2 Squared(Vector2 a,Vector2 b)
    {
        return new Vector2(a.x * b.x, a.y * b.y);
    }


    public static Vector2 DVtoXY(Vector2 v)
    {
        Vector2 result;

        result.x = Angle.Cos(v.x) * v.y;
        result.y = Angle.Sin(v.x) * v.y;

        return result;
    }

    public static Vector2 XYtoDV(Vector2 v)
    {

        Vector2 result;

        // XYtoDV((0, -2)) gives (270, 2); DVtoXY turns (90, 2) back into about (0, 2).
        result.x = Angle.GetV2(v);

        result.y = v.magnitude;
            
        return result;
    }

}
