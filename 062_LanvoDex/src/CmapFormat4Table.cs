// A cmap format 4 subtable as 062 TrueTypeFont2 reads it, under the reader's field names: Version = format,
// Revision = length, Flags = language, UnitsPerEm = 2 x segment count, Created/Modified/MinX = search
// range / entry selector / range shift, Offsets = end codes, MacStyle = reserved pad, Widths = start codes,
// Heights = id deltas, Advances = id range offsets, Kerning = the glyph id array.
internal struct CmapFormat4Table
{
    public ushort Version;
    public ushort Revision;
    public ushort Flags;
    public ushort UnitsPerEm;
    public ushort Created;
    public ushort Modified;
    public ushort MinX;
    public ushort[] Offsets;
    public ushort MacStyle;
    public ushort[] Widths;
    public ushort[] Heights;
    public ushort[] Advances;
    public ushort[] Kerning;
}
