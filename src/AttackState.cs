/// <summary>
/// Four attack values; Prepare is zero and so the default of any field.
/// </summary>
public enum AttackState
{
    Prepare,
    Left,
    Right,
    Both
}
