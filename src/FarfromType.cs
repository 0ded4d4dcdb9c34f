/// <summary>
/// Three Farfrom variants numbered zero to two, Watermark being the default.
/// </summary>
public enum FarfromType
{
    Watermark,
    Clouds01,
    Clouds02
}
