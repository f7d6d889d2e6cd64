/*
 * Holds the 14-byte bitmap file header and copies it to and from a stream one field at a time.
 * Read and Write use the same field order, so a header that is written reads back unchanged.
 */
using System;
using System.IO;

internal class BitmapFileHeader
{
    public const int HeaderSize = 14;
    internal UInt32 PixelDataOffset;
    internal UInt16 Reserved1;
    internal UInt16 Reserved2;
    internal UInt32 FileSize;
    /// <summary>
    /// New headers get this default type; Read replaces it with whatever the stream holds.
    /// </summary>
    internal UInt16 FileType = 0x4D42;

    internal BitmapFileHeader()
    {
    }
    internal void Read(BinaryReader reader)
    {
        this.FileType = reader.ReadUInt16();
        this.FileSize = reader.ReadUInt32();
        this.Reserved1 = reader.ReadUInt16();
        this.Reserved2 = reader.ReadUInt16();
        this.PixelDataOffset = reader.ReadUInt32();
    }
    internal void Write(BinaryWriter writer)
    {
        writer.Write(this.FileType);
        writer.Write(this.FileSize);
        writer.Write(this.Reserved1);
        writer.Write(this.Reserved2);
        writer.Write(this.PixelDataOffset);
    }
}
