/// <summary>
/// Left or Right posture; Left, with value zero, is the default.
/// </summary>
public enum PostureState
{
    Left,
    Right,
}
