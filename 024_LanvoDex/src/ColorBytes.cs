/// <summary>
/// Stores one colour as four separate byte channels, in alpha, red, green, blue order.
/// </summary>
internal struct ColorBytes
{
    public byte alpha;
    public byte red;
    public byte green;
    public byte blue;
}
