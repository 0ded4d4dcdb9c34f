/// <summary>
/// Three recovery options; Ran is zero and therefore the default value.
/// </summary>
public enum RecoverSide
{
    Ran,
    OwnSide,
    BothSides
}
