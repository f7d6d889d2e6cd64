/// <summary>
/// Holds three byte channels, red, green and blue, each 0 to 255.
/// </summary>
internal struct ColorRgb
{
    public byte Red;
    public byte Green;
    public byte Blue;
}
