/*
 * Parses and writes a bitmap info header, the part of a BMP that holds the image size, bit depth,
 * compression and palette counts. Read accepts either a 12-byte core header or a 40-byte header
 * and keeps the values in the public fields. Write always emits the 40-byte layout. ColorTableSize
 * uses the fields to work out how many bytes of mask or palette data follow the header.
 */
using System.IO;

internal class BitmapInfoHeader
{
    internal const int InfoHeaderSize = 40;
    /// <summary>
    /// Starts at 40 and is set to 40 after reading a 12-byte header, so Write's fixed 40-byte
    /// output always carries a matching size.
    /// </summary>
    internal int Size = 40;
    internal ushort BitCount;
    internal uint ClrImportant;
    internal uint ClrUsed;
    internal uint Compression;
    internal int Height;
    internal ushort Planes;
    internal uint SizeImage;
    internal int Width;
    internal int XPelsPerMeter;
    internal int YPelsPerMeter;
    internal int ColorTableSize
    {
        get
        {
            // Compression 3 with 16 or 32 bits per pixel means the header is followed by three
            // 4-byte masks, which is 12 bytes.
            if ((this.BitCount == 32 || this.BitCount == 16) && this.Compression == 3u)
            {
                return 12;
            }
            // Palettes of 8 bits or fewer have ClrUsed entries of 4 bytes each, or 2^BitCount
            // entries when ClrUsed is zero. For example, 8 bits with ClrUsed 0 gives 256 * 4 =
            // 1024 bytes.
            if (this.BitCount <= 8)
            {
                uint count;
                if (this.ClrUsed != 0u)
                {
                    count = this.ClrUsed;
                }
                else
                {
                    count = 1u << this.BitCount;
                }
                return (int)count * 4;
            }
            // Deeper images without masks have no table.
            return 0;
        }
    }
    internal void Read(BinaryReader reader)
    {
        this.Size = reader.ReadInt32();
        // The 12-byte core header stores width and height as 16-bit values and has no compression
        // or palette fields, so those fields stay as they were.
        if (this.Size == 12)
        {
            this.Size = 40;
            this.Width = reader.ReadUInt16();
            this.Height = reader.ReadUInt16();
            this.Planes = reader.ReadUInt16();
            this.BitCount = reader.ReadUInt16();
            return;
        }
        else
        {
            // For any size other than 12 or 40, only Size is consumed and every other field keeps
            // its previous value.
            if (this.Size == 40)
            {
                this.Width = reader.ReadInt32();
                this.Height = reader.ReadInt32();
                this.Planes = reader.ReadUInt16();
                this.BitCount = reader.ReadUInt16();
                this.Compression = reader.ReadUInt32();
                this.SizeImage = reader.ReadUInt32();
                this.XPelsPerMeter = reader.ReadInt32();
                this.YPelsPerMeter = reader.ReadInt32();
                this.ClrUsed = reader.ReadUInt32();
                this.ClrImportant = reader.ReadUInt32();
                return;
            }
        }
    }
    internal void Write(BinaryWriter writer)
    {
        // This writes 4+4+4+2+2+4+4+4+4+4+4 = 40 bytes. The unsigned fields are cast to signed
        // types of the same width, so their bit patterns are kept.
        writer.Write(this.Size);
        writer.Write(this.Width);
        writer.Write(this.Height);
        writer.Write((short)this.Planes);
        writer.Write((short)this.BitCount);
        writer.Write((int)this.Compression);
        writer.Write((int)this.SizeImage);
        writer.Write(this.XPelsPerMeter);
        writer.Write(this.YPelsPerMeter);
        writer.Write((int)this.ClrUsed);
        writer.Write((int)this.ClrImportant);
    }
}
