/*
 * Holds the fields of a bitmap info header, reads either the 12-byte core form or the 40-byte info
 * form from a BinaryReader, and writes the 40-byte layout back. After ReadHeader,
 * GetColorTableSize uses BitCount, Compression and ColorsUsed to tell how many bytes of palette or
 * bit masks follow the header.
 */
using System.IO;

internal partial class BitmapInfoHeader
{
    internal const int HeaderSize = 40;
    internal int Size = 40;
    internal ushort BitCount;
    internal uint ColorsImportant;
    internal uint ColorsUsed;
    internal uint Compression;
    internal int Height;
    internal ushort Planes;
    internal uint SizeImage;
    internal int Width;
    internal int XPixelsPerMeter;
    internal int YPixelsPerMeter;

    internal int GetColorTableSize()
    {
        long maxColors;
        // Bit-field compression at 16 or 32 bits per pixel is followed by three 4-byte channel
        // masks, giving 12 bytes.
        if (BitCount == 0x10 || BitCount == 0x20)
        {
            if (Compression == 3)
            {
                return 12;
            }
        }
        // Above 8 bits per pixel, pixels hold colors directly, so no palette follows.
        if (BitCount > 8)
        {
            return 0;
        }
        if (ColorsUsed != 0)
        {
            maxColors = ColorsUsed;
        }
        else
        {
            // With no explicit count, the palette has one entry per possible index; for example,
            // BitCount 4 gives 16 entries and 64 bytes.
            maxColors = 1L << BitCount;
        }
        return ((int) maxColors) * 4;
    }

    internal void ReadHeader(BinaryReader A_0)
    {
        Size = A_0.ReadInt32();
        int num = this.Size;
        // The core form stores width, height, planes and bit count as 16-bit values. Size is reset
        // to 40 so WriteHeader emits the full layout, and the fields that the core form lacks keep
        // their current values.
        if (num == 12) //bitmapcoreheader
        {
            this.Size = 40;
            this.Width = A_0.ReadUInt16();
            this.Height = A_0.ReadUInt16();
            this.Planes = A_0.ReadUInt16();
            this.BitCount = A_0.ReadUInt16();
        }
        else if (num == 40) //bitmapinfoheader
        {
            this.Width = A_0.ReadInt32();
            this.Height = A_0.ReadInt32();
            this.Planes = A_0.ReadUInt16();
            this.BitCount = A_0.ReadUInt16();
            this.Compression = A_0.ReadUInt32();
            this.SizeImage = A_0.ReadUInt32();
            this.XPixelsPerMeter = A_0.ReadInt32();
            this.YPixelsPerMeter = A_0.ReadInt32();
            this.ColorsUsed = A_0.ReadUInt32();
            this.ColorsImportant = A_0.ReadUInt32();
        }
    }

    internal void WriteHeader(BinaryWriter A_0)
    {
        A_0.Write(this.Size);
        A_0.Write(this.Width);
        A_0.Write(this.Height);
        // The narrowing and sign casts keep each field's stored width, so the output is 40 bytes
        // when Size is 40.
        A_0.Write((short) this.Planes);
        A_0.Write((short) this.BitCount);
        A_0.Write((int)this.Compression);
        A_0.Write((int)this.SizeImage);
        A_0.Write(this.XPixelsPerMeter);
        A_0.Write(this.YPixelsPerMeter);
        A_0.Write((int) this.ColorsUsed);
        A_0.Write((int) this.ColorsImportant);
    }

}
