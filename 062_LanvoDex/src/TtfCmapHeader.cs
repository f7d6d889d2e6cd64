// The TrueType 'cmap' table header as 062 TrueTypeFont2 reads it (version, number of subtables).
// Its name in the reader clashed with other classes.
internal struct TtfCmapHeader
{
    public ushort Version;
    public ushort TableCount;
}
