// The TrueType 'loca' table as 062 TrueTypeFont2 reads it: the glyph data offsets. Its name in the
// reader clashed with another font model's LocaTable class.
internal struct TtfLocaTable
{
    public uint[] Entries;
}
