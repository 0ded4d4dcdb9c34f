/// <summary>
/// Six equipment values; None is zero, the default for uninitialized fields.
/// </summary>
public enum EquipState
{
    None,
    LongSword,
    SingleSword,
    DoubleSword,
    SwordShield,
    Bow,
}
