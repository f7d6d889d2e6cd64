/*
 * Pair of integer bounds that can be built directly or read from a stream, and written back as two
 * 32-bit integers.
 */
using System.IO;
using WelriTec;


internal class ValueRange
{
    internal int Start;

    internal int End;

    internal ValueRange(int start, int end)
    {
        this.Start = start;
        this.End = end;
    }

    public override string ToString()
    {
        return string.Format(BookmarkStart.b("MԠƮȀԙȹ", 3), this.Start, this.End);
    }

    /// <summary>
    /// Reads Start then End, the same order Write uses.
    /// </summary>
    internal ValueRange(BinaryReader reader)
    {
        this.Start = reader.ReadInt32();
        this.End = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(this.Start);
        writer.Write(this.End);
    }
}
