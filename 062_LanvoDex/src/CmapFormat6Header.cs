// The header of a cmap format 6 subtable as 062 TrueTypeFont2 reads it: A = format, B = length,
// C = language, D = first code, E = entry count.
internal struct CmapFormat6Header
{
    public ushort A;
    public ushort B;
    public ushort C;
    public ushort D;
    public ushort E;
}
