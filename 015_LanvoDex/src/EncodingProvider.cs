/// <summary>
/// Reports the table size as the glyph's name-table entry count, or 0 when the wrapped font has no
/// glyph.
/// </summary>
internal class EncodingProvider : StreamLengthReader
{
    internal EncodingProvider(ReadOnlyFont font) : base(font)
    {
    }

    public override long GetTableSize()
    {
        if (wrapped.Glyph() == null)
        {
            return 0L;
        }

        return ((GlyphEncoding2)wrapped.Glyph()).GetNameTable().Count;
    }
}
