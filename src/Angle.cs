/*
 * Static helpers for angles in degrees: wrapping into [0, 360), signed differences in [-180, 180),
 * reading a 2D direction as a counter-clockwise angle from +x, trig that takes degrees, and arc
 * tests and blends that cope with the 0/360 seam.
 */
using UnityEngine;

public class Angle : MonoBehaviour {

    public static float Normalize(float value)
    {
        // C# % keeps the sign of the dividend, so -30 stays -30 and the +360 below turns it into
        // 330; 725 becomes 5.
        value = value % 360f;
        if (value < 0)
        {
            value = value + 360;
        }

        return value;
    }

    public static void Normalize(ref float value)
    {
        value = value % 360f;
        if (value < 0)
        {
            value = value + 360;
        }
    }

    public static float Minus(float minuend, float subtrahend)
    {
        float value = minuend - subtrahend;
        // Wraps to the short way round: Minus(10, 350) starts at -340 and ends at 20.
        while(value < -180f)
        {
            value += 360;
        }

        while (value >= 180f)
        {
            value -= 360;
        }

        return value;
    }

    public static float Plus(float summand, float addend)
    {
        float value = summand + addend;
        Normalize(ref value);

        return value;
    }

    public static float GetV2(Vector2 v2)
    {
        // Vector2.Angle is unsigned (0 to 180), so below the x axis it is mirrored: (0, -1) gives
        // 360 - 90 = 270.
        if (v2.y >= 0)
        {
            return Vector2.Angle(Vector2.right, v2);
        }
        else
        {
            return 360 - Vector2.Angle(Vector2.right, v2);
        }
    }

    public static float GetV2(float x,float y)
    {
        if (y >= 0)
        {
            return Vector2.Angle(Vector2.right, new Vector2(x,y));
        }
        else
        {
            return 360 - Vector2.Angle(Vector2.right, new Vector2(x, y));
        }
    }

    public static float Cos(float v)
    {
        return Mathf.Cos(v * Mathf.Deg2Rad);
    }

    public static float Sin(float v)
    {
        return Mathf.Sin(v * Mathf.Deg2Rad);
    }

    public static float Tan(float v)
    {
        return Mathf.Tan(v * Mathf.Deg2Rad);
    }

    public static float Cot(float v)
    {
        return 1 / Mathf.Tan(v * Mathf.Deg2Rad);
    }

    public static bool Between(float angle,float min,float max)
    {
        float angleToMin = Mathf.Abs(Mathf.DeltaAngle(angle, min));
        float angleToMax = Mathf.Abs(Mathf.DeltaAngle(angle, max));
        float angleMinToMax = Mathf.Abs(Mathf.DeltaAngle(min,max));

        // The two short-way distances add up to the min-max arc only when the angle lies on that
        // shorter arc. With min 350 and max 20, angle 5 gives 15 + 15 = 30 (inside), and angle 180
        // gives 170 + 160 = 330 (outside).
        if (angleToMin + angleToMax > angleMinToMax)
        {
            return false;
        }
        return true;
    }

    public static float LerpUp(float from, float to, float t,float upValue)
    {
        // Shifting both ends by upValue moves the wrap seam away from the blended span. From 350
        // to 10 with up 20 blends 10 to 30, so t 0.5 gives 20 - 20 = 0 instead of 180.
        from = Normalize(from + upValue);

        to = Normalize(to + upValue);

        return Normalize(Mathf.Lerp(from, to, t) - upValue);
    }


}
