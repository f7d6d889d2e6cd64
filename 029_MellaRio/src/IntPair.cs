/// <summary>
/// Pairs two ints and stores them as two consecutive Int32 values, First then Second; the reading
/// constructor follows the same order as WriteTo.
/// </summary>
internal class IntPair
{
    internal int First;

    internal int Second;

    internal IntPair(int first, int second)
    {
        First = first;
        Second = second;
    }

    internal IntPair(System.IO.BinaryReader reader)
    {
        First = reader.ReadInt32();
        Second = reader.ReadInt32();
    }

    internal void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write(First);
        writer.Write(Second);
    }
}
