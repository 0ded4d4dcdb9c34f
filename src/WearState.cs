/// <summary>
/// Six wear values; None is zero and the default, combinations follow.
/// </summary>
public enum WearState
{
    None,
    Left,
    Right,
    LeftAndRight,
    LeftBoth,
    RightBoth,
}
