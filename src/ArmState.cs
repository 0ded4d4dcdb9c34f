/// <summary>
/// Which arms are in use, from None through Bothhands, numbered zero to three.
/// </summary>
public enum ArmState
{
    None,
    Lefthand,
    Righthand,
    Bothhands,
}
