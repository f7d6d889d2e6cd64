/*
 * Holds two ints, Start then End, and writes and reads them as two 32-bit values in that same
 * order, so a pair written by WriteTo reads back through the reader constructor.
 */
using System.IO;

internal class IntPair
{
    internal int Start;
    internal int End;
    internal IntPair(int start, int end)
    {
        this.Start = start;
        this.End = end;
    }

    internal IntPair(BinaryReader reader)
    {
        this.Start = reader.ReadInt32();
        this.End = reader.ReadInt32();
    }

    internal void WriteTo(BinaryWriter writer)
    {
        writer.Write(this.Start);
        writer.Write(this.End);
    }
}
