/// <summary>
/// Reads and writes a pair of bytes, First then Second; Read keeps only the low 8 bits of each
/// 16-bit value.
/// </summary>
internal class BytePair
{
    public byte Second;
    public byte First;
    public static BytePair Read(BinaryReaderSource reader)
    {
        return new BytePair
        {
            First = (byte)reader.qir(),
            Second = (byte)reader.qir()
        };
    }
    public void Write(ByteWriter writer)
    {
        writer.qif(First);
        writer.qif(Second);
    }
}
