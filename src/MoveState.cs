/// <summary>
/// Five movement states; Stand is zero and thus the default value.
/// </summary>
public enum MoveState
{
    Stand,
    Walk,
    Run,
    Squat,
    Jump
}
