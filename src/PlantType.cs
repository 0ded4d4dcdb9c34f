/// <summary>
/// Single member Bamboo, so the default value of this type is Bamboo.
/// </summary>
public enum PlantType
{
    Bamboo
}
