/// <summary>
/// Three-way choice; Ran is member zero, so it is the default value.
/// </summary>
public enum AIHandState
{
    Ran,
    Left,
    Right,
}
