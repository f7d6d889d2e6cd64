/// <summary>
/// Holds six unsigned 16-bit header fields plus a text description.
/// </summary>
internal struct ImageHeader
{
    public ushort Version;
    public ushort HeaderSize;
    public ushort Width;
    public ushort Height;
    public ushort BitDepth;
    public ushort ColorType;
    public string Description;
}
