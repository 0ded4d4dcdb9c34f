/// <summary>
/// Two-valued selector, OnPos or OnRot, numbered zero and one respectively.
/// </summary>
public enum DirType
{
    OnPos,
    OnRot
}
