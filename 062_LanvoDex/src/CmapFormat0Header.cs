// The header of a cmap format 0 subtable (format, length, language) as 062 TrueTypeFont2 reads it.
internal struct CmapFormat0Header
{
    public ushort Format;
    public ushort Length;
    public ushort Language;
}
