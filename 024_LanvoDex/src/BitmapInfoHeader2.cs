/*
 * Holds the fields of a bitmap info header, fills them from a BinaryReader, writes them back with
 * a BinaryWriter, and works out how many color table bytes follow the header. Read accepts the
 * 12-byte core layout as well as the 40-byte one, but Write always emits the eleven fields of the
 * 40-byte layout, so Read resets HeaderSize to 40 after a core header.
 */
using System.IO;

internal class BitmapInfoHeader2
{
    internal const int DefaultHeaderSize = 40;

    internal ushort BitCount;

    internal uint ImportantColorCount;

    internal uint UsedColorCount;

    internal uint Compression;

    internal int Height;

    internal ushort Planes;

    internal uint ImageSize;

    internal int Width;

    internal int XPixelsPerMeter;

    internal int YPixelsPerMeter;

    [System.Runtime.CompilerServices.SpecialName]
    internal int ColorTableSize()
    {
        if (BitCount == 32 || BitCount == 16)
        {
            if (Compression == 3u)
            {
                return 12;
            }
        }
        if (BitCount <= 8)
        {
            uint num;
            if (UsedColorCount != 0u)
            {
                num = UsedColorCount;
            }
            else
            {
                num = 1u << BitCount;
            }
            return (int)num * 4;
        }
        return 0;
    }

    internal void Read(BinaryReader reader)
    {
        HeaderSize = reader.ReadInt32();
        int num = HeaderSize;
        if (num == 12)
        {
            // A core header carries no Compression or color counts, so those fields keep their
            // current values.
            HeaderSize = 40;
            Width = reader.ReadUInt16();
            Height = reader.ReadUInt16();
            Planes = reader.ReadUInt16();
            BitCount = reader.ReadUInt16();
            return;
        }
        // Every size other than 12 takes this path and consumes exactly the 40-byte field set.
        Width = reader.ReadInt32();
        Height = reader.ReadInt32();
        Planes = reader.ReadUInt16();
        BitCount = reader.ReadUInt16();
        Compression = reader.ReadUInt32();
        ImageSize = reader.ReadUInt32();
        XPixelsPerMeter = reader.ReadInt32();
        YPixelsPerMeter = reader.ReadInt32();
        UsedColorCount = reader.ReadUInt32();
        ImportantColorCount = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write(HeaderSize);
        writer.Write(Width);
        writer.Write(Height);
        writer.Write((short)Planes);
        writer.Write((short)BitCount);
        writer.Write((int)Compression);
        writer.Write((int)ImageSize);
        writer.Write(XPixelsPerMeter);
        writer.Write(YPixelsPerMeter);
        writer.Write((int)UsedColorCount);
        writer.Write((int)ImportantColorCount);
    }

    internal int HeaderSize = 40;

    public BitmapInfoHeader2()
    {
    }
}
