// The hmtx entry (advance width X, left side bearing Y) as 024 ShortPoint reads and writes it (ShortPoint(BinaryInput):
// two Int16; WriteTo: two Int16); 062 names the same entry GlyphInfo (mpf = the advance). Read by AdvanceWidthTable,
// written by 062 GlyphLoader into the subset's hmtx.
internal partial struct ShortPoint
{
    internal ShortPoint(BigEndianReader2 reader)
    {
        X = reader.ReadInt16();
        Y = reader.ReadInt16();
    }

    // 024's name of the advance width.
    internal short anjg
    {
        get { return X; }
    }

    internal void WriteTo(BigEndianWriter2 writer)
    {
        writer.WriteInt16(X);
        writer.WriteInt16(Y);
    }
}
