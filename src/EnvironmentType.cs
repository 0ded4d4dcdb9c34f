/// <summary>
/// Distinguishes Farfrom from Landground; an unset field of this type reads Farfrom.
/// </summary>
public enum EnvironmentType
{
    Farfrom,
    Landground
}
