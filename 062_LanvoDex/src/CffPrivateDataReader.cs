/// <summary>
/// Parses a CFF Top DICT from the given byte range into the table's header. When the header gives
/// both a Private DICT offset and a size, the Private DICT is copied from the stream and parsed. If
/// that parse sets a subroutine offset, the subroutine INDEX is read at that offset, counted from
/// the Private DICT's start. Last, the glyph charset is built from whatever count the subroutine
/// index holds.
/// </summary>
internal class CffPrivateDataReader
{
    private SubStreamReader reader;
    private CharsetFactory charsetFactory;
    private CffIndexReader indexReader;

    public CffPrivateDataReader(CharsetFactory factory, SubStreamReader streamReader)
    {
        reader = streamReader;
        charsetFactory = factory;
        indexReader = new CffIndexReader(streamReader);
    }

    internal void Read(FontTable table, byte[] data, int offset, int length)
    {
        TopDictParser topParser = new TopDictParser();
        TopDictHandler topHandler = new TopDictHandler(topParser, table.Header(), false);
        topParser.SetHandler(topHandler);
        topParser.Parse(new SegmentedByteArray(data, offset, length));

        // Both the offset and the size must be positive; otherwise no Private DICT is read, and
        // the subroutine index is left untouched.
        if (table.Header().PrivateOffset > 0L && table.Header().PrivateSize > 0L)
        {
            reader.Seek(table.Header().PrivateOffset);
            System.IO.MemoryStream privateBuffer = new System.IO.MemoryStream();

            // Copies exactly PrivateSize bytes one at a time, so the parser sees only this slice.
            for (long i = 0; i < table.Header().PrivateSize; i++)
            {
                privateBuffer.WriteByte(reader.ReadByte());
            }

            byte[] privateData = privateBuffer.ToArray();

            PrivateDictParser privateParser = new PrivateDictParser();
            // The handler writes any subroutine offset it finds into table.SubroutineRange(),
            // which is tested right after the parse.
            PrivateDictHandler privateHandler = new PrivateDictHandler(privateParser, table.SubroutineRange());
            privateParser.SetHandler(privateHandler);
            privateParser.Parse(new SegmentedByteArray(privateData));

            // long.MinValue is BoundingRange's default, so it means the Private DICT set no
            // subroutine offset.
            if (table.SubroutineRange().Offset != long.MinValue)
            {
                // The subroutine offset is relative to the Private DICT's start. For example, a
                // Private DICT at 500 with an offset of 40 seeks to 540.
                reader.Seek(table.Header().PrivateOffset + table.SubroutineRange().Offset);
                indexReader.ReadIndex(table.Subroutines());
            }
        }

        // This runs whether or not a Private DICT was present.
        table.Glyphs().SetCharset(charsetFactory.Create((ushort)table.Subroutines().Count));
    }
}
