/*
 * Parses a fixed-layout record from a ChunkReader and serializes it back to a FontWriter2 in the
 * same field order. The record is a 32-bit Version followed by sixteen 16-bit fields: fourteen
 * signed values, an unsigned Flags and a trailing unsigned Extra, 36 bytes in all. The byte order
 * comes from the constructor and Write, not from the field declarations.
 */
using System;

internal class VersionedRecord : FontTableBase
{
    internal ushort Flags;

    internal short Value1;

    internal short Value9;

    internal short Value7;

    internal short Value8;

    internal short Value2;

    internal short Value3;

    internal short Value14;

    internal short Value4;

    internal short Value5;

    internal ushort Extra;

    internal uint Version;

    internal short Value6;

    internal short Value10;

    internal short Value11;

    internal short Value12;

    internal short Value13;

    /// <summary>
    /// Reads every field in wire order. Any Version other than 65536 throws before more is read,
    /// leaving the reader just past the four version bytes.
    /// </summary>
    internal VersionedRecord(ChunkReader reader)
    {
        Version = reader.ReadUInt32();

        if (Version != 65536)
        {
            throw new NotSupportedException("");
        }

        Value1 = reader.ReadInt16();

        Value2 = reader.ReadInt16();

        Value3 = reader.ReadInt16();

        // Flags sits fourth in the layout, between Value3 and Value4, and Write must keep that
        // position.
        Flags = reader.ReadUInt16();

        Value4 = reader.ReadInt16();

        Value5 = reader.ReadInt16();

        Value6 = reader.ReadInt16();

        Value7 = reader.ReadInt16();

        Value8 = reader.ReadInt16();

        Value9 = reader.ReadInt16();

        Value10 = reader.ReadInt16();

        Value11 = reader.ReadInt16();

        Value12 = reader.ReadInt16();

        Value13 = reader.ReadInt16();

        Value14 = reader.ReadInt16();

        Extra = reader.ReadUInt16();
    }

    /// <summary>
    /// Mirrors the constructor's order exactly, so reading and then writing reproduces the same 36
    /// bytes.
    /// </summary>
    internal override void Write(FontWriter2 writer)
    {
        writer.Write32(Version);
        writer.Write16(Value1);
        writer.Write16(Value2);
        writer.Write16(Value3);
        writer.Write16(Flags);
        writer.Write16(Value4);
        writer.Write16(Value5);
        writer.Write16(Value6);
        writer.Write16(Value7);
        writer.Write16(Value8);
        writer.Write16(Value9);
        writer.Write16(Value10);
        writer.Write16(Value11);
        writer.Write16(Value12);
        writer.Write16(Value13);
        writer.Write16(Value14);
        writer.Write16(Extra);
    }
}
