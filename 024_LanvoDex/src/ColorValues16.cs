/// <summary>
/// Holds a color as 16-bit red, green, blue and alpha channels, followed by four reserved 16-bit
/// fields.
/// </summary>
internal struct ColorValues16
{
    public ushort red;
    public ushort green;
    public ushort blue;
    public ushort alpha;
    public ushort reserved1;
    public ushort reserved2;
    public ushort reserved3;
    public ushort reserved4;
}
