/// <summary>
/// OneHand is zero and TwoHand one, so unset fields read OneHand.
/// </summary>
public enum WeaponHand
{
    OneHand,
    TwoHand,
}
