/*
 * Holds a 14-byte bitmap file header and moves it to and from a binary stream, with Read and Write
 * using the same field order so a written header reads back unchanged.
 */
using System.IO;

internal class BitmapFileHeader
{
    public const int HeaderSize = 14;
    internal uint FileSize;
    internal ushort Reserved1;
    internal ushort Reserved2;
    internal uint DataOffset;
    internal ushort FileType = 0x4d42;

    internal BitmapFileHeader()
    {
    }

    internal void Read(BinaryReader reader)
    {
        this.FileType = reader.ReadUInt16();
        this.DataOffset = reader.ReadUInt32();
        this.Reserved1 = reader.ReadUInt16();
        this.Reserved2 = reader.ReadUInt16();
        this.FileSize = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        // The casts keep each field at its stored width, two bytes for the ushorts and four for
        // the uints, which adds up to HeaderSize: 2+4+2+2+4 = 14.
        writer.Write((short) this.FileType);
        writer.Write((int) this.DataOffset);
        writer.Write((short) this.Reserved1);
        writer.Write((short) this.Reserved2);
        writer.Write((int) this.FileSize);
    }
}
