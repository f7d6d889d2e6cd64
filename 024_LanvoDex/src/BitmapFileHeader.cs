/*
 * Holds the 14-byte header in front of bitmap data and moves it to or from a binary stream; Read
 * and Write use the same field order, 2+4+2+2+4 bytes.
 */
using System.IO;

internal class BitmapFileHeader
{
    public const int HeaderSize = 14;

    internal uint DataOffset;

    internal ushort Reserved1;

    internal ushort Reserved2;

    internal uint FileSize;

    internal ushort Signature = 19778;

    internal BitmapFileHeader()
    {
    }

    internal void Read(BinaryReader reader)
    {
        this.Signature = reader.ReadUInt16();
        this.FileSize = reader.ReadUInt32();
        this.Reserved1 = reader.ReadUInt16();
        this.Reserved2 = reader.ReadUInt16();
        this.DataOffset = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(this.Signature);
        // The int cast still writes four bytes, so this matches the ReadUInt32 that Read uses.
        writer.Write((int)this.FileSize);
        writer.Write(this.Reserved1);
        writer.Write(this.Reserved2);
        writer.Write((int)this.DataOffset);
    }
}
