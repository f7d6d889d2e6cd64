/// <summary>
/// Holds two bytes; Read fills First then Second from the reader, and Write emits them in that same
/// order.
/// </summary>
internal class BytePair
{
    public byte Second;

    public byte First;

    public static BytePair Read(ByteReader2 reader)
    {
        BytePair pair = new BytePair();
        pair.First = (byte)reader.aazj();
        pair.Second = (byte)reader.aazj();
        return pair;
    }

    public void Write(ByteWriter writer)
    {
        writer.aayx(First);
        writer.aayx(Second);
    }
}
