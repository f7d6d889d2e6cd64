/*
 * Holds the fixed 14-byte header at the start of a bitmap file and moves it to and from binary
 * streams. Read and Write use one field order of 2+4+2+2+4 bytes, so a header written by Write
 * reads back unchanged.
 */
using System.IO;

internal class BitmapFileHeader
{
    // Fields
    public const int HeaderSize = 14;
    internal uint dataOffset;
    internal ushort reserved1;
    internal ushort reserved2;
    internal uint fileSize;
    internal ushort signature = 0x4d42;

    // Methods
    internal BitmapFileHeader() { }

    internal void Read(BinaryReader reader)
    {
        this.signature = reader.ReadUInt16();
        this.fileSize = reader.ReadUInt32();
        this.reserved1 = reader.ReadUInt16();
        this.reserved2 = reader.ReadUInt16();
        this.dataOffset = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        // Casting to signed types keeps the same bits, so each field keeps the width that Read
        // expects.
        writer.Write((short)this.signature);
        writer.Write((int)this.fileSize);
        writer.Write((short)this.reserved1);
        writer.Write((short)this.reserved2);
        writer.Write((int)this.dataOffset);
    }
}
