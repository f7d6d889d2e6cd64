/*
 * Holds a 14-byte header of five fields and copies them from a BinaryReader or to a BinaryWriter,
 * always in the same fixed order.
 */
using System.IO;

internal class BitmapHeader2
{
    /// <summary>
    /// Equals 2 + 4 + 2 + 2 + 4 bytes, the sizes of the five fields that Read and Write handle.
    /// </summary>
    public const int HeaderSize = 14;

    internal uint DataOffset;

    internal ushort Reserved1;

    internal ushort Reserved2;

    internal uint FileSize;

    internal ushort Signature = 19778;

    internal BitmapHeader2()
    {
    }

    internal void Read(BinaryReader reader)
    {
        // The fields are read in stream order, which differs from their declaration order. Write
        // must keep this same order so that a written header reads back unchanged.
        Signature = reader.ReadUInt16();
        FileSize = reader.ReadUInt32();
        Reserved1 = reader.ReadUInt16();
        Reserved2 = reader.ReadUInt16();
        DataOffset = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(Signature);
        writer.Write(FileSize);
        writer.Write(Reserved1);
        writer.Write(Reserved2);
        writer.Write(DataOffset);
    }
}
