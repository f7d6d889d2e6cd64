/// <summary>
/// Four one-byte color channels in red, green, blue, alpha order.
/// </summary>
internal struct ColorBytes
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Alpha;
}
