/*
 * Holds the 40-byte bitmap info header of a device-independent bitmap, reads it from a binary
 * stream, writes it back and works out how many bytes of color table follow it. Read also accepts
 * the 12-byte core header and normalizes it, so Write always emits the 40-byte layout.
 */
using System.IO;

internal class DibHeader
{
    public DibHeader()
    {
    }

    internal const int HeaderSize = 40;

    internal int size = 40;

    internal ushort bitCount;

    internal uint importantColors;

    internal uint usedColors;

    internal uint compression;

    internal int height;

    internal ushort planes;

    internal uint imageSize;

    internal int width;

    internal int xPixelsPerMeter;

    internal int yPixelsPerMeter;

    /// <summary>
    /// Compression 3 with 16 or 32 bits means three 4-byte bit masks, 12 bytes. Above 8 bits there
    /// is no table. Otherwise the entry count is usedColors, or 2^bitCount when that is zero, at 4
    /// bytes each: 8-bit with usedColors 0 gives 256*4 = 1024, and 4-bit with usedColors 10 gives
    /// 40.
    /// </summary>
    internal int GetPaletteSize()
    {
        if ((bitCount == 32 || bitCount == 16) && compression == 3u)
        {
            return 12;
        }

        if (bitCount > 8)
        {
            return 0;
        }

        uint colors;
        if (usedColors != 0u)
        {
            colors = usedColors;
        }
        else
        {
            colors = 1u << bitCount;
        }

        return (int)colors * 4;
    }

    internal void Read(BinaryReader reader)
    {
        size = reader.ReadInt32();
        // The 12-byte core header stores width and height as 16-bit values and has no compression
        // or color fields. Size is reset to 40 so the header is written back in the longer form.
        if (size == 12)
        {
            size = 40;
            width = reader.ReadUInt16();
            height = reader.ReadUInt16();
            planes = reader.ReadUInt16();
            bitCount = reader.ReadUInt16();
            return;
        }

        width = reader.ReadInt32();
        height = reader.ReadInt32();
        planes = reader.ReadUInt16();
        bitCount = reader.ReadUInt16();
        compression = reader.ReadUInt32();
        imageSize = reader.ReadUInt32();
        xPixelsPerMeter = reader.ReadInt32();
        yPixelsPerMeter = reader.ReadInt32();
        usedColors = reader.ReadUInt32();
        importantColors = reader.ReadUInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        // Field order matches Read's 40-byte layout. The unsigned fields are cast only to select
        // the 2-byte and 4-byte overloads, and their bits are kept.
        writer.Write(size);
        writer.Write(width);
        writer.Write(height);
        writer.Write((short)planes);
        writer.Write((short)bitCount);
        writer.Write((int)compression);
        writer.Write((int)imageSize);
        writer.Write(xPixelsPerMeter);
        writer.Write(yPixelsPerMeter);
        writer.Write((int)usedColors);
        writer.Write((int)importantColors);
    }

}
