/// <summary>
/// Holds one color as four byte channels, declared in the order red, green, blue, then alpha.
/// </summary>
internal struct ColorArgb
{
    public byte red;
    public byte green;
    public byte blue;
    public byte alpha;
}
