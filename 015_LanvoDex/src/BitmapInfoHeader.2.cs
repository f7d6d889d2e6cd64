/*
 * Holds the fields of a BMP bitmap info header and moves them to and from a binary stream. Read
 * accepts either the 12-byte core layout or the 40-byte layout. Write always emits the 40-byte
 * layout, so a header read from a core file is written back in the larger form. GetPaletteSize
 * uses BitCount, Compression and ColorsUsed to size the color table that follows the header.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS8073
#pragma warning disable CA1063
#pragma warning disable CA1416
#pragma warning disable CA1822
#pragma warning disable CA1861
#pragma warning disable CA2243
#pragma warning disable BC42375

 internal class BitmapInfoHeader
 {
  internal const int HeaderSize = 40;

  internal ushort BitCount;

  internal uint ColorsImportant;

  internal uint ColorsUsed;

  internal uint Compression;

  internal int Height;

  internal ushort Planes;

  internal uint ImageSize;

  internal int Width;

  internal int XPelsPerMeter;

  internal int YPelsPerMeter;

  /// <summary>
  /// Returns the color-table size in bytes: 12 for three bit-field masks (compression 3 at 16 or 32
  /// bits), 0 above 8 bits, and otherwise entries times 4. For example, BitCount 8 with ColorsUsed
  /// 0 gives 256 * 4 = 1024.
  /// </summary>
  internal int GetPaletteSize()
  {
   if ((BitCount == 32 || BitCount == 16) && Compression == 3)
   {
    return 12;
   }
   if (BitCount > 8)
   {
    return 0;
   }
   uint num;
   if (ColorsUsed != 0)
   {
    num = ColorsUsed;
   }
   else
   {
    num = 1u << BitCount;
   }
   return (int)num * 4;
  }

  internal void Read(BinaryReader reader)
  {
   Size = reader.ReadInt32();
   // The 12-byte form stores 16-bit dimensions and no compression, resolution or color-count
   // fields. Those fields keep whatever values they already held.
   if (Size == 12)
   {
    Size = 40;
    Width = reader.ReadUInt16();
    Height = reader.ReadUInt16();
    Planes = reader.ReadUInt16();
    BitCount = reader.ReadUInt16();
    return;
   }
   Width = reader.ReadInt32();
   Height = reader.ReadInt32();
   Planes = reader.ReadUInt16();
   BitCount = reader.ReadUInt16();
   Compression = reader.ReadUInt32();
   ImageSize = reader.ReadUInt32();
   XPelsPerMeter = reader.ReadInt32();
   YPelsPerMeter = reader.ReadInt32();
   ColorsUsed = reader.ReadUInt32();
   ColorsImportant = reader.ReadUInt32();
  }

  internal void Write(BinaryWriter writer)
  {
   writer.Write(Size);
   writer.Write(Width);
   writer.Write(Height);
   writer.Write(Planes);
   writer.Write(BitCount);
   writer.Write((int)Compression);
   writer.Write((int)ImageSize);
   writer.Write(XPelsPerMeter);
   writer.Write(YPelsPerMeter);
   writer.Write((int)ColorsUsed);
   writer.Write((int)ColorsImportant);
  }

  internal int Size = 40;
 }
