/*
 * Holds a one-byte record value that is read from or written to a binary stream, with a fixed
 * 12-byte gap skipped after the byte in both directions.
 */
using System;
using System.IO;

internal class ByteRecord : IBinaryRecord
{
    internal const int TypeCode = 13;

    internal const int PaddingSize = 12;

    internal int Value;

    internal ByteRecord(BinaryReader reader)
    {
        this.Value = reader.ReadByte();

        reader.BaseStream.Seek(PaddingSize, SeekOrigin.Current);
    }

    internal ByteRecord(int value)
    {
        this.Value = value;
    }

    void IBinaryRecord.Write(BinaryWriter writer)
    {
        writer.Write((byte)Value);
        writer.BaseStream.Seek(PaddingSize, SeekOrigin.Current);
    }
}
