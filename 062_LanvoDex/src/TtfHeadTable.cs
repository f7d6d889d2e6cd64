// The TrueType 'head' table as 062 TrueTypeFont2 reads it, in its field order (version, font revision,
// checksum adjustment, magic number, flags, units per em (Revision), modified/created, xMin (Major), yMin (Minor),
// xMax (OffsetY), yMax (OffsetX), mac style (Padding), lowest rec. PPEM (Marker), direction hint (Left),
// index-to-loc format (Top), glyph data format (Right)). Its name in the reader clashed with other classes.
internal struct TtfHeadTable
{
    public float Ratio;
    public float Scale;
    public uint Checksum;
    public uint Size;
    public ushort Reserved;
    public ushort Revision;
    public long ModifiedTicks;
    public long CreatedTicks;
    public short Major;
    public short Minor;
    public short OffsetY;
    public short OffsetX;
    public ushort Padding;
    public ushort Marker;
    public short Left;
    public short Top;
    public short Right;
}
