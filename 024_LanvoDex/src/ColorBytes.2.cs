/// <summary>
/// Stores one color as four bytes, each channel ranging 0 to 255.
/// </summary>
internal struct ColorBytes
{
    public byte Red;

    public byte Green;

    public byte Blue;

    public byte Alpha;
}
