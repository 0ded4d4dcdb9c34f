/// <summary>
/// Three weapon kinds numbered zero to two, Sword being the default.
/// </summary>
public enum WeaponType
{
    Sword,
    Shield,
    Bow,
}
