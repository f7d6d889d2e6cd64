/// <summary>
/// Bundles six unsigned 16-bit font metrics and flags with a font name string.
/// </summary>
internal struct FontDescriptorInfo
{
    public ushort Flags;
    public ushort Ascent;
    public ushort Descent;
    public ushort CapHeight;
    public ushort ItalicAngle;
    public ushort Weight;
    public string FontName;
}
