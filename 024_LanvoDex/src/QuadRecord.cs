/*
 * Holds four 32-bit integers and serializes them as 16 bytes through the base record's read and
 * write hooks.
 */
using System;

internal partial class QuadRecord : RecordBase
{
    internal Int32 Rank
    {
        get { return aitw; }
        set { aitw = value; }
    }

    internal Int32 Level
    {
        get { return aitx; }
        set { aitx = value; }
    }

    internal Int32 Offset
    {
        get { return aity; }
        set { aity = value; }
    }

    internal Int32 Span
    {
        get { return aitz; }
        set { aitz = value; }
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // Stream order is Level, Span, Offset, Rank, not declaration order; WriteFields must keep
        // this exact order so a written record reads back unchanged.
        Level = reader.ReadInt32();
        Span = reader.ReadInt32();
        Offset = reader.ReadInt32();
        Rank = reader.ReadInt32();
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        writer.Write(Level);
        writer.Write(Span);
        writer.Write(Offset);
        writer.Write(Rank);
    }
}
