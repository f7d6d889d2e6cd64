/// <summary>
/// Two signed 16-bit coordinates; the reader constructor and WriteTo both handle X before Y, so the
/// stored layout is four bytes in that order.
/// </summary>
internal struct ShortPoint
{
    internal short X;

    internal short Y;

    internal ShortPoint(short x, short y)
    {
        X = x;
        Y = y;
    }

    internal ShortPoint(BigEndianReader reader)
    {
        X = reader.ReadInt16();
        Y = reader.ReadInt16();
    }

    internal void WriteTo(BigEndianWriter writer)
    {
        writer.WriteInt16(X);
        writer.WriteInt16(Y);
    }
}
