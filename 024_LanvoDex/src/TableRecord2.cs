/// <summary>
/// Holds six unsigned 16-bit values (left, top, right, bottom, ascent and descent) plus a string
/// name.
/// </summary>
internal struct TableRecord2
{
    public ushort left;
    public ushort top;
    public ushort right;
    public ushort bottom;
    public ushort ascent;
    public ushort descent;
    public string name;
}
