/*
 * Holds a pair of integers, Start and End, and reads or writes them on a binary stream as two
 * 32-bit integers, Start first.
 */
using System.IO;

internal class IntRange
{
    internal int Start;

    internal int End;
    internal IntRange(int start, int end)
    {
        Start = start;
        End = end;
    }

    internal IntRange(BinaryReader reader)
    {
        Start = reader.ReadInt32();
        End = reader.ReadInt32();
    }

    internal void WriteTo(BinaryWriter writer)
    {
        writer.Write(Start);
        writer.Write(End);
    }
}
