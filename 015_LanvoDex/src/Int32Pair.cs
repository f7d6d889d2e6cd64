/*
 * Holds two 32-bit integers and reads or writes them with BinaryReader and BinaryWriter in a fixed
 * order, First then Second, four little-endian bytes each.
 */
using System.Linq;
using System.IO;

internal class Int32Pair
{
    internal int First;
    internal int Second;
    internal Int32Pair(int first, int second)
    {
        this.First = first;
        this.Second = second;
    }

    internal Int32Pair(System.IO.BinaryReader reader)
    {
        this.First = reader.ReadInt32();
        this.Second = reader.ReadInt32();
    }

    internal void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write(this.First);
        writer.Write(this.Second);
    }
}
