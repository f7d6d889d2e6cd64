abstract class RecordBase
{
    public short Kind;
    public short Offset;
    public short Width;
    public short Extent;
    public short Height;

    public bool IsEmpty()
    {
        return Kind == 0;
    }

#if LANVODEX_015_UNNAMED_COPIES // WriteTo(ByteWriter)/ReadFrom(BinaryReaderSource): called in this form or overridden by no compiled file (062 ShapeInfoRecord calls instance ReadFrom(BinaryReader)/WriteTo(BinaryWriter), another record base's members); the short write qih and the entry readers ShortEntryReader/LongEntryReader are held nowhere
    public virtual void WriteTo(ByteWriter writer)
    {
        writer.qih(Kind);
        writer.qih(Width);
        writer.qih(Height);
        writer.qih(Offset);
        writer.qih(Extent);
    }

    public static RecordBase ReadFrom(BinaryReaderSource reader)
    {
        short num = reader.ReadInt16();
        reader.BaseStream.Position -= 2L;
        if (num < 0)
        {
            return ShortEntryReader.xxy(reader);
        }
        return LongEntryReader.wmq(reader);
    }
#endif
}
