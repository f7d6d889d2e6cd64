/*
 * Identifies image, metafile and document formats from their leading bytes, reads pixel size and
 * resolution from format headers, and builds bitmap and metafile byte layouts. DetectStreamFormat
 * runs a fixed chain of Is*Stream probes and restores the stream position after each one.
 * LoadFromStreamAs then sends the chosen FileFormat to a header reader that returns ImageBounds.
 * The byte[] overloads wrap the data in a MemoryStream and call the Stream forms. The writers emit
 * little-endian headers through BinaryWriter, and the only shared state is the constants.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using System.Collections.Specialized;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal partial class ImageFormatHelper
{
   /// <summary>
   /// System image dpi.
   /// </summary>
   public const float ImageDpi = 96.0F;

   public const int HighDpi = 300;

   /// <summary>
   /// The number of inches per every meter.
   /// </summary>
   private const double InchesPerMeter = 39.37007874015748;

   /// <summary>
   /// The private constructor keeps code outside the class from creating instances; the members
   /// shown are all static or const.
   /// </summary>
   private ImageFormatHelper()
   {
   }

   public static FileFormat DetectFormat(byte[] data)
   {
      // Null or empty input returns Unknown without probing, so the stream-based chain never sees
      // a zero-length buffer.
      if (data == null || data.Length == 0)
      {
         return FileFormat.Unknown;
      }

      // The MemoryStream exists only for detection and is disposed as soon as DetectStreamFormat
      // returns.
      using (MemoryStream stream = new MemoryStream(data))
      {
         return DetectStreamFormat(stream);
      }
   }

   internal static Bitmap CreateBitmap(int width, int height)
   {
      // Every bitmap from this helper is 32-bit ARGB and starts at the 96 DPI set on the next
      // line.
      Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
      bitmap.SetResolution(ImageDpi, ImageDpi);
      return bitmap;
   }

   internal static Bitmap CloneBitmap(Bitmap source)
   {
      Bitmap bitmap = CreateBitmap(source.Width, source.Height);

      // The source's resolution replaces the default 96 DPI so that DrawImage at 0,0, which draws
      // at physical size, maps pixels one to one without rescaling.
      bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);

      Graphics graphics = Graphics.FromImage(bitmap);
      try
      {
         // Clearing to white first means transparent or partly transparent source pixels are
         // blended onto white in the copy.
         graphics.Clear(Color.White);
         graphics.DrawImage(source, 0, 0);
      }
      finally
      {
         if (graphics != null)
            graphics.Dispose();
      }

      return bitmap;
   }

   public static FileFormat DetectStreamFormat(Stream stream)
   {
      // Length and Position need a seekable stream, and these calls sit outside the try, so their
      // exceptions reach the caller.
      if (stream == null || stream.Length == 0)
      {
         return FileFormat.Unknown;
      }

      // Each probe reads forward from here (IsEmfStream also seeks to absolute offset 40), so the
      // position is restored after every probe and again before returning.
      long position = stream.Position;

      try
      {
         // Probes run in a fixed order and the first match wins, so moving a probe changes which
         // format is reported for data that matches more than one.
         bool result = IsWmfStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Wmf;
         }

         result = IsPlaceableWmfStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Wmf;
         }

         result = IsEmfStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Emf;
         }

         result = IsJpegStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Jpeg;
         }

         result = IsPngStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Png;
         }

         result = IsBmpStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Bmp;
         }

         // A true result from IsTiffStream is reported as MacPICT, not Tiff.
         result = IsTiffStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.MacPICT;
         }

         result = IsGifStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Gif;
         }

         // The TiffReader.IsTiff check, through IsHeaderValidStream, is what yields
         // FileFormat.Tiff.
         result = IsHeaderValidStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Tiff;
         }

         result = IsPdfStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Pdf;
         }

         // A match from IsPostScriptStream is reported as Svg.
         result = IsPostScriptStream(stream);
         stream.Position = position;
         if (result)
         {
            return FileFormat.Svg;
         }
      }
      catch (Exception)
      {
      }

      stream.Position = position;
      return FileFormat.Unknown;
   }

   public static FileFormat DetectFormatFromPath(string path)
   {
      // Path.GetExtension returns the extension with its leading dot, or an empty string when
      // there is none; that value goes straight to FormatFromMimeType.
      return FileFormatRegistry.FormatFromMimeType(Path.GetExtension(path));
   }

   public static ImageBounds LoadFromFile(string path)
   {
      // FileMode.Open throws if the file is missing, and the file stream is closed once the bounds
      // are read.
      using (FileStream stream = new FileStream(path, FileMode.Open))
      {
         return LoadFromStream(stream);
      }
   }

   public static ImageBounds LoadFromStream(Stream stream)
   {
      // Detection restores the position, so the loader starts from the same point the caller left
      // the stream.
      return LoadFromStreamAs(stream, DetectStreamFormat(stream));
   }

   public static ImageBounds LoadFromBytes(byte[] rawData)
   {
      return LoadFromBytesAs(rawData, DetectFormat(rawData));
   }

   public static ImageBounds LoadFromBytesAs(byte[] rawData, FileFormat format)
   {
      return LoadFromStreamAs(new MemoryStream(rawData), format);
   }

   /// <summary>
   /// The stream's starting position is saved so it can be restored after the format reader moves
   /// it.
   /// </summary>
   public static ImageBounds LoadFromStreamAs(Stream stream, FileFormat format)
   {
      long position = stream.Position;

      ImageBounds bounds;
      switch (format)
      {
         case FileFormat.Emf:
         case FileFormat.Wmf:
            // EMF and WMF both use the metafile reader, while other formats go to readers chosen
            // by this mapping; for example MacPICT uses LoadWmfFromStream, Png uses
            // LoadRecordsFromStream and Gif uses LoadPlaceableFromStream.
            bounds = LoadSizedFromStream(stream);
            break;

         case FileFormat.MacPICT:
            bounds = LoadWmfFromStream(stream);
            break;

         case FileFormat.Jpeg:
            bounds = LoadJpegFromStream(stream);
            break;

         case FileFormat.Png:
            bounds = LoadRecordsFromStream(stream);
            break;

         case FileFormat.Bmp:
            bounds = LoadDibFromStream(stream);
            break;

         case FileFormat.Tiff:
            bounds = LoadRasterFromStream(stream);
            break;

         case FileFormat.Gif:
            bounds = LoadPlaceableFromStream(stream);
            break;

         default:
            // Every other format, including Unknown, Pdf and Svg, gets fixed 100 by 100 bounds at
            // 96 DPI instead of an exception.
            bounds = ImageBounds.FromSize(100, 100, 96d, 96d);
            break;
      }

      stream.Position = position;
      return bounds;
   }

   /// <summary>
   /// Returns Invalid for non-EMF data. It returns EmfOnly when the first record after the header
   /// fails the record-type, signature or 16-bit type checks. Otherwise bit 0 of the flags word
   /// selects the result: flags 1 gives EmfPlusDual, flags 0 gives EmfPlusOnly.
   /// </summary>
   public static MfMetafileType ParseEmfType(byte[] rawData)
   {
      if (!IsEmf(rawData))
      {
         return MfMetafileType.Invalid;
      }

      using (MemoryStream stream = new MemoryStream(rawData))
      {
         BinaryReader reader = new BinaryReader(stream);

         // The first uint is skipped and the second is taken as the header size, and seeking to it
         // puts the reader on the first record after the header.
         reader.ReadUInt32();
         uint headerSize = reader.ReadUInt32();
         reader.BaseStream.Position = headerSize;

         uint recordType = reader.ReadUInt32();
         if (recordType != 70u)
         {
            return MfMetafileType.EmfOnly;
         }

         // These two ints come between the record type and the signature and are not used.
         reader.ReadInt32();
         reader.ReadInt32();
         int signature = reader.ReadInt32();
         if (signature != 726027589)
         {
            return MfMetafileType.EmfOnly;
         }

         int plusRecordType = reader.ReadUInt16();
         if (plusRecordType != 16385)
         {
            return MfMetafileType.EmfOnly;
         }

         int flags = reader.ReadUInt16();
         if ((flags & 1) != 1)
         {
            return MfMetafileType.EmfPlusOnly;
         }

         return MfMetafileType.EmfPlusDual;
      }
   }

   /// <summary>
   /// Plain WMF is tested before placeable WMF, and anything else falls through to the EMF
   /// classification, which returns Invalid for unknown data.
   /// </summary>
   public static MfMetafileType ParseMetafileType(byte[] rawData)
   {
      if (IsWmf(rawData))
      {
         return MfMetafileType.Wmf;
      }

      if (IsPlaceableWmf(rawData))
      {
         return MfMetafileType.WmfPlaceable;
      }

      return ParseEmfType(rawData);
   }

   public static MfMetafileType ParseMetafileTypeFromStream(Stream stream)
   {
      stream.Position = 0L;
      // The stream is rewound to 0 and classified from a 512-byte peek, so the caller's earlier
      // position is not kept.
      return ParseMetafileType(CommonUtils.PeekBytes(stream, 512));
   }

   /// <summary>
   /// Reads the info header only to learn its size plus the color table size, then rewinds and
   /// passes the rest of the size on as pixel data. For example, if header.Size is 40 and
   /// GetColorTableSize returns 1024, a size of 5000 becomes headerSize 1064 and dataSize 3936.
   /// </summary>
   public static byte[] ReadEmfRecord(BinaryReader reader, int size)
   {
      int position = (int)reader.BaseStream.Position;
      BitmapInfoHeader header = new BitmapInfoHeader();
      header.ReadHeader(reader);
      reader.BaseStream.Position = position;

      int headerSize = header.Size + header.GetColorTableSize();
      return ReadEmfRecordWithPayload(reader, headerSize, size - headerSize);
   }

   public static byte[] ReadEmfRecordWithPayload(BinaryReader reader, int headerSize, int dataSize)
   {
      int position = (int)reader.BaseStream.Position;
      BitmapInfoHeader header = new BitmapInfoHeader();
      header.ReadHeader(reader);
      // CheckAvailable throws InvalidDataException before reading a color table that is negative
      // or longer than the bytes left.
      byte[] colorTable = reader.ReadBytes(CheckAvailable(reader.BaseStream, header.GetColorTableSize()));
      // The reader jumps to the caller's headerSize offset, so any bytes between the color table
      // and that offset are skipped.
      reader.BaseStream.Position = (position + headerSize);

      return AssembleMetafile(header, colorTable, reader, dataSize);
   }

   internal static byte[] AssembleFile(BitmapInfoHeader header, ArgbColor[] colors, BinaryReader reader, int dataSize)
   {
      return AssembleMetafile(header, ColorsToBytes(colors), reader, dataSize);
   }

   /// <summary>
   /// Packs each color as blue, green, red and a zero fourth byte. Alpha is dropped, and the byte
   /// casts keep only the low 8 bits of each channel.
   /// </summary>
   private static byte[] ColorsToBytes(ArgbColor[] colors)
   {
      byte[] bytes = new byte[colors.Length * 4];

      for (int i = 0; i < colors.Length; i++)
      {
         bytes[4 * i] = (byte)colors[i].Blue;
         bytes[4 * i + 1] = (byte)colors[i].Green;
         bytes[4 * i + 2] = (byte)colors[i].Red;
         bytes[4 * i + 3] = 0;
      }

      return bytes;
   }

   /// <summary>
   /// On a seekable stream with Length 100 and Position 90, a length of 20 throws; a negative
   /// length always throws. A non-seekable stream is checked only for sign.
   /// </summary>
   private static int CheckAvailable(Stream stream, int length)
   {
      if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
      {
         throw new InvalidDataException();
      }

      return length;
   }

   /// <summary>
   /// Builds one buffer of a 14-byte file header, the info header, the color table and the pixel
   /// data. For example, header.Size 40, a 1024-byte table and dataSize 3936 give headersSize 1078
   /// and a 5014-byte buffer.
   /// </summary>
   internal static byte[] AssembleMetafile(BitmapInfoHeader header, byte[] colorTable, BinaryReader reader, int dataSize)
   {
      CheckAvailable(reader.BaseStream, dataSize);
      if (header.Size < 0)
      {
         throw new InvalidDataException();
      }

      int headersSize = 14 + header.Size + colorTable.Length;
      byte[] buffer = new byte[headersSize + dataSize];

      using (MemoryStream stream = new MemoryStream(buffer))
      {
         BinaryWriter writer = new BinaryWriter(stream);

         BitmapFileHeader fileHeader = new BitmapFileHeader();
         fileHeader.DataOffset = (uint)(headersSize + dataSize);
         fileHeader.FileSize = (uint)headersSize;
         fileHeader.Write(writer);

         header.WriteHeader(writer);
         // Flushing pushes the headers into the buffer before the reader fills the tail from
         // offset headersSize.
         writer.Write(colorTable);
         writer.Flush();

         reader.Read(buffer, headersSize, dataSize);
         return buffer;
      }
   }

   /// <summary>
   /// Only one plane at one bit per pixel is accepted, and anything else throws
   /// InvalidOperationException. Rows are written bottom-up into a 62-byte header region followed
   /// by pixel data padded to 4-byte rows.
   /// </summary>
   public static byte[] EncodeBitmapData(int width, int height, int xPixelsPerMeter, int yPixelsPerMeter, int planes, int bitCount, int stride, byte[] data)
   {
      if (planes != 1)
      {
         throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
      }

      if (bitCount != 1)
      {
         throw new InvalidOperationException(PdfNamedAction.DecryptString("", 16));
      }

      // 62 is the sum of the 14-byte file header, a 40-byte info header and two 4-byte palette
      // entries.
      int size = 62 + data.Length * 2;
      byte[] buffer = new byte[size];

      using (MemoryStream stream = new MemoryStream(buffer))
      {
         BinaryWriter writer = new BinaryWriter(stream);

         BitmapFileHeader fileHeader = new BitmapFileHeader();
         fileHeader.DataOffset = (uint)size;
         fileHeader.FileSize = 62u;
         fileHeader.Write(writer);

         BitmapInfoHeader infoHeader = new BitmapInfoHeader();
         infoHeader.Width = width;
         infoHeader.Height = height;
         infoHeader.Planes = (ushort)planes;
         infoHeader.BitCount = (ushort)bitCount;
         infoHeader.XPixelsPerMeter = xPixelsPerMeter;
         infoHeader.YPixelsPerMeter = yPixelsPerMeter;
         infoHeader.WriteHeader(writer);

         // These are the two palette entries: entry 0 is all zero bytes, and entry 1 has its three
         // color bytes at 255 and a zero fourth byte.
         writer.Write(0);
         writer.Write(16777215);
         writer.Flush();

         // Each row is padded to a multiple of 4 bytes; for example, stride 3 rounds up to 4 and
         // leaves 1 padding byte.
         int alignedStride = CommonUtils.RoundUpToMultiple(stride, 4);
         int padding = alignedStride - stride;
         int index = (int)fileHeader.FileSize;

         // The source rows are walked from last to first, so the source's last row is written
         // first after the header.
         for (int row = height - 1; row >= 0; row--)
         {
            for (int column = 0; column < stride; column++)
            {
               buffer[index] = data[row * stride + column];
               index++;
            }

            for (int pad = 0; pad < padding; pad++)
            {
               buffer[index] = 0;
               index++;
            }
         }
      }

      return buffer;
   }

   public static ImageBounds LoadDibFromBytes(byte[] rawData)
   {
      using (MemoryStream stream = new MemoryStream(rawData))
      {
         return LoadDibFromStream(stream);
      }
   }

   /// <summary>
   /// Skips the 14-byte file header and reads the info header. A negative height is made positive,
   /// and each pixels-per-meter value is turned into a per-inch value, so 3780 becomes about 96.01.
   /// </summary>
   public static ImageBounds LoadDibFromStream(Stream stream)
   {
      stream.Position = 14L;
      BinaryReader reader = new BinaryReader(stream);
      BitmapInfoHeader header = new BitmapInfoHeader();
      header.ReadHeader(reader);

      return ImageBounds.FromSize(header.Width, Math.Abs(header.Height), InchesToMeters((long)header.XPixelsPerMeter), InchesToMeters((long)header.YPixelsPerMeter));
   }

   public static ImageBounds LoadPlaceableFromBytes(byte[] rawData)
   {
      using (MemoryStream stream = new MemoryStream(rawData))
      {
         return LoadPlaceableFromStream(stream);
      }
   }

   /// <summary>
   /// Reads two unsigned 16-bit values at offset 6 as width and height and reports a resolution of
   /// 0 on both axes.
   /// </summary>
   public static ImageBounds LoadPlaceableFromStream(Stream stream)
   {
      stream.Position = 6L;
      BinaryReader reader = new BinaryReader(stream);
      ushort width = reader.ReadUInt16();
      ushort height = reader.ReadUInt16();

      return ImageBounds.FromSize((int)width, (int)height, 0d, 0d);
   }

   public static ImageBounds LoadRecordsFromBytes(byte[] rawData)
   {
      using (MemoryStream stream = new MemoryStream(rawData))
      {
         return LoadRecordsFromStream(stream);
      }
   }

   /// <summary>
   /// Walks length-prefixed chunks big-endian from offset 8, comparing each 4-character type with
   /// strings from DecryptString. It stops at end of stream or at either branch that sets done, and
   /// unset values stay 0.
   /// </summary>
   public static ImageBounds LoadRecordsFromStream(Stream stream)
   {
      BigEndianReader2 reader = new BigEndianReader2(stream);
      stream.Position = 8L;

      int width = 0;
      int height = 0;
      double dpiX = 0d;
      double dpiY = 0d;
      bool done = false;

      while (!done && stream.Position < stream.Length)
      {
         uint length = reader.ReadUInt32();
         string chunkType = new string(reader.ReadCharArray(4));

         if (chunkType == PdfNamedAction.DecryptString("", 0))
         {
            width = reader.ReadInt32();
            height = reader.ReadInt32();
            // Stepping back 8 bytes puts the stream where it was after the type field, so the skip
            // below moves past the chunk data and 4 more bytes.
            stream.Seek(-8L, SeekOrigin.Current);
         }
         else if (chunkType == PdfNamedAction.DecryptString("", 0))
         {
            long pixelsX = reader.ReadUInt32();
            long pixelsY = reader.ReadUInt32();
            short unit = reader.ReadByteValue();

            // Density is kept only when the unit byte is 1; any other unit leaves both resolutions
            // 0.
            if (unit == 1)
            {
               dpiX = InchesToMeters(pixelsX);
               dpiY = InchesToMeters(pixelsY);
            }

            done = true;
         }
         else if (chunkType == PdfNamedAction.DecryptString("", 0))
         {
            done = true;
         }

         // Each chunk is skipped as its length plus 4 more bytes; for a length of 13 the seek
         // moves 17 bytes.
         stream.Seek((length + 4u), SeekOrigin.Current);
      }

      return ImageBounds.FromSize(width, height, dpiX, dpiY);
   }

   public static ImageBounds LoadJpegFromBytes(byte[] rawData)
   {
      using (MemoryStream stream = new MemoryStream(rawData))
      {
         return LoadJpegFromStream(stream);
      }
   }

   /// <summary>
   /// Skips the first two bytes and reads markers until one passes the masked test, gathering
   /// density from application segments along the way. The loop exits only by returning, so data
   /// without a matching marker ends in a read exception.
   /// </summary>
   public static ImageBounds LoadJpegFromStream(Stream stream)
   {
      BigEndianReader2 reader = new BigEndianReader2(stream);
      reader.ReadUInt16();
      ushort marker = reader.ReadUInt16();
      PointF dpi = PointF.Empty;

      while (true)
      {
         // The mask keeps the top 12 bits, so markers 65472 through 65487 match except 65476 and
         // 65484. For example, 65473 & 65520 gives 65472, which matches.
         if ((marker & 65520) == 65472 && marker != 65476 && marker != 65484)
         {
            // The 3 skipped bytes are the segment length and one more byte; height is read before
            // width.
            stream.Seek(3L, SeekOrigin.Current);
            int height = reader.ReadUInt16();
            int width = reader.ReadUInt16();
            return ImageBounds.FromSize(width, height, (double)dpi.X, (double)dpi.Y);
         }

         if (!ReadApplicationSegment(marker, reader, ref dpi))
         {
            // Segments not handled as application segments are skipped by their length, which
            // counts its own 2 bytes, hence the minus 2.
            ushort length = reader.ReadUInt16();
            stream.Seek((length - 2), SeekOrigin.Current);
         }

         marker = reader.ReadUInt16();
         // A next word whose high byte is not 255 makes the reader scan forward byte by byte for
         // the next marker.
         if ((marker & 65280) != 65280)
         {
            marker = ReadNextMarker(reader);
         }
      }
   }

   /// <summary>
   /// Only markers 65504 and 65505 are parsed here; returning false tells the caller to skip the
   /// segment by its length.
   /// </summary>
   private static bool ReadApplicationSegment(ushort marker, BigEndianReader2 reader, ref PointF dpi)
   {
      switch (marker)
      {
         case 65504:
            ReadJfifDensity(reader, ref dpi);
            return true;

         case 65505:
            ReadExifDensity(reader, ref dpi);
            return true;

         default:
            return false;
      }
   }

   /// <summary>
   /// Reads the segment length, skips 7 bytes, then reads a unit byte and 16-bit X and Y densities.
   /// </summary>
   private static void ReadJfifDensity(BigEndianReader2 reader, ref PointF dpi)
   {
      ushort size = reader.ReadUInt16();
      reader.BaseStream.Seek(7L, SeekOrigin.Current);

      short units = reader.ReadByteValue();
      ushort x = reader.ReadUInt16();
      ushort y = reader.ReadUInt16();

      // Unit 1 keeps the values, and unit 2 multiplies them by 2.54, so 118 becomes about 299.7.
      // Any other unit leaves dpi unchanged.
      switch (units)
      {
         case 1:
            dpi = new PointF((float)x, (float)y);
            break;

         case 2:
            dpi = new PointF((float)(x * 2.54), (float)(y * 2.54));
            break;
      }

      // The 14 bytes already consumed count the length field itself, so a size of 16 skips the
      // last 2 bytes.
      reader.BaseStream.Seek((size - 14), SeekOrigin.Current);
   }

   private static void ReadExifDensity(BigEndianReader2 reader, ref PointF dpi)
   {
      // The position is saved before the length field, so the final seek lands at the segment end
      // however far TiffReader read.
      long position = reader.BaseStream.Position;
      ushort size = reader.ReadUInt16();
      string header = new string(reader.ReadCharArray(6));

      if (header.StartsWith(PdfNamedAction.DecryptString("", 9)))
      {
         TiffReader tiff = new TiffReader(reader);
         // Resolution is taken only when both axes are positive; otherwise any earlier dpi is
         // kept.
         if (tiff.XResolution > 0d && tiff.YResolution > 0d)
         {
            dpi = new PointF((float)tiff.XResolution, (float)tiff.YResolution);
         }
      }

      reader.BaseStream.Position = position + size;
   }

   /// <summary>
   /// Reads bytes until one has all its low 8 bits set, then combines it as the high byte with the
   /// following byte as the low byte.
   /// </summary>
   private static ushort ReadNextMarker(BigEndianReader2 reader)
   {
      short first;
      do
      {
         first = reader.ReadByteValue();
      } while ((first & 255) != 255);

      short second = reader.ReadByteValue();
      return (ushort)((ushort)(first << 8) | (ushort)second);
   }

   public static ImageBounds LoadRasterFromBytes(byte[] rawData)
   {
      return LoadRasterFromStream(new MemoryStream(rawData));
   }

   public static ImageBounds LoadRasterFromStream(Stream stream)
   {
      TiffReader tiff = new TiffReader(stream);
      return ImageBounds.FromSize(tiff.Width, tiff.Height, tiff.XResolution, tiff.YResolution);
   }

   public static ImageBounds LoadSizedFromBytes(byte[] rawData)
   {
      return LoadSizedFromStream(new MemoryStream(rawData));
   }

   /// <summary>
   /// Width and height come from GetSize and are truncated to int, while GetRawWidth and
   /// GetRawHeight fill the two resolution arguments.
   /// </summary>
   public static ImageBounds LoadSizedFromStream(Stream stream)
   {
      MetafileImage reader = new MetafileImage(stream);
      SizeF size = reader.GetSize();
      return ImageBounds.FromSize((int)size.Width, (int)reader.GetSize().Height, (double)reader.GetRawWidth(), (double)reader.GetRawHeight());
   }

   public static ImageBounds LoadWmfFromBytes(byte[] rawData)
   {
      using (MemoryStream stream = new MemoryStream(rawData))
      {
         return LoadWmfFromStream(stream);
      }
   }

   /// <summary>
   /// Skips one word, then reads top, left, bottom and right with their bytes swapped. The scaled
   /// size is Units.PointsToEmus of right minus left and bottom minus top, so left 0 and right 100
   /// give PointsToEmus(100).
   /// </summary>
   public static ImageBounds LoadWmfFromStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);
      reader.ReadUInt16();

      int top = BitZalnenor.SwapBytes(reader.ReadUInt16());
      int left = BitZalnenor.SwapBytes(reader.ReadUInt16());
      int bottom = BitZalnenor.SwapBytes(reader.ReadUInt16());
      int right = BitZalnenor.SwapBytes(reader.ReadUInt16());

      int scaledWidth = Units.PointsToEmus((right - left));
      int scaledHeight = Units.PointsToEmus((bottom - top));

      return ImageBounds.FromCornersScaled(left, top, right, bottom, scaledWidth, scaledHeight);
   }

   /// <summary>
   /// Prepends a 22-byte header: two key words, a zero handle, four bounds values, the horizontal
   /// resolution, a zero reserved word pair and a checksum. The checksum is the XOR of the nonzero
   /// words, and the ushort cast keeps its low 16 bits.
   /// </summary>
   public static byte[] WrapPlaceableWmf(byte[] rawData, ImageBounds bounds)
   {
      using (MemoryStream stream = new MemoryStream())
      {
         // The Unicode encoding affects only char and string writes, and only numbers and raw
         // bytes are written here.
         BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
         int checksum = 0;

         writer.Write((ushort)52695);
         checksum ^= 52695;
         writer.Write((ushort)39622);
         checksum ^= 39622;
         writer.Write((short)0);
         writer.Write((short)bounds.Left());
         checksum ^= bounds.Left();
         writer.Write((short)bounds.Top());
         checksum ^= bounds.Top();
         writer.Write((short)bounds.Right());
         checksum ^= bounds.Right();
         writer.Write((short)bounds.Bottom());
         checksum ^= bounds.Bottom();
         writer.Write((short)bounds.HorizontalResolution());
         checksum ^= (int)bounds.HorizontalResolution();
         writer.Write((short)0);
         writer.Write((short)0);
         writer.Write((ushort)checksum);
         writer.Write(rawData);

         return stream.ToArray();
      }
   }

   /// <summary>
   /// Removes the 22-byte header written by WrapPlaceableWmf when the data passes IsPlaceableWmf;
   /// otherwise the same array instance is returned.
   /// </summary>
   public static byte[] StripPlaceableHeader(byte[] rawData)
   {
      if (IsPlaceableWmf(rawData))
      {
         byte[] result = new byte[rawData.Length - 22];
         Array.Copy(rawData, 22, result, 0, result.Length);
         return result;
      }

      return rawData;
   }

   /// <summary>
   /// Reads a file header and an info header, steps back 40 bytes, and embeds everything after the
   /// first 14 bytes in a metafile: a 9-word header, sizing records, one record carrying the data,
   /// and closing records. Record sizes are counted in 16-bit words.
   /// </summary>
   public static byte[] WrapEmfAsWmf(byte[] rawData)
   {
      MemoryStream source = new MemoryStream(rawData);
      BinaryReader reader = new BinaryReader(source);

      BitmapFileHeader fileHeader = new BitmapFileHeader();
      fileHeader.Read(reader);
      BitmapInfoHeader infoHeader = new BitmapInfoHeader();
      infoHeader.ReadHeader(reader);
      source.Seek(-40L, SeekOrigin.Current);

      byte[] dib = new byte[rawData.Length - 14];
      source.Read(dib, 0, dib.Length);

      // The record carries 26 bytes of fixed fields plus the data, rounded up to words; 1000 data
      // bytes give (1000 + 27) / 2 = 513 words.
      int recordSize = (dib.Length + 26 + 1) / 2;

      MemoryStream target = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(target);

      writer.Write((ushort)1);
      writer.Write((ushort)9);
      writer.Write((ushort)768);
      // The total word count is 9 header words, 4, 5, 5, 3 and 4 for the records written before
      // the data record, that record, and 4 plus 3 for the two records after it.
      writer.Write((uint)(30 + recordSize + 4 + 3));
      writer.Write((ushort)0);
      writer.Write((uint)recordSize);
      writer.Write((ushort)0);

      writer.Write(4u);
      writer.Write((ushort)259);
      writer.Write((ushort)8);

      writer.Write(5u);
      writer.Write((ushort)523);
      writer.Write((ushort)0);
      writer.Write((ushort)0);

      writer.Write(5u);
      writer.Write((ushort)524);
      writer.Write((ushort)(infoHeader.Height + 1));
      writer.Write((ushort)(infoHeader.Width + 1));

      writer.Write(3u);
      writer.Write((ushort)30);

      writer.Write(4u);
      writer.Write((ushort)263);
      writer.Write((ushort)4);

      writer.Write((uint)recordSize);
      writer.Write((ushort)2881);
      writer.Write(13369376u);
      writer.Write((ushort)infoHeader.Height);
      writer.Write((ushort)infoHeader.Width);
      writer.Write((ushort)0);
      writer.Write((ushort)0);
      writer.Write((ushort)infoHeader.Height);
      writer.Write((ushort)infoHeader.Width);
      writer.Write((ushort)0);
      writer.Write((ushort)0);
      writer.Write(dib);

      // An odd data length gets one zero byte so the next record starts on a word boundary.
      if (CommonUtils.IsOdd(dib.Length))
      {
         writer.Write((byte)0);
      }

      writer.Write(4u);
      writer.Write((ushort)295);
      writer.Write((ushort)65535);

      writer.Write(3u);
      writer.Write((ushort)0);
      writer.Close();

      return target.ToArray();
   }

   /// <summary>
   /// Writes the same 9-word header as WrapEmfAsWmf, with a total of 26 words: 9 plus records of 4,
   /// 5, 5 and 3 words. The largest record is 5 words and the last record's function is 0. Width
   /// and height are written one greater than given.
   /// </summary>
   public static byte[] CreateWmfHeader(int width, int height)
   {
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream);

      writer.Write((ushort)1);
      writer.Write((ushort)9);
      writer.Write((ushort)768);
      writer.Write(26u);
      writer.Write((ushort)0);
      writer.Write(5u);
      writer.Write((ushort)0);

      writer.Write(4u);
      writer.Write((ushort)259);
      writer.Write((ushort)8);

      writer.Write(5u);
      writer.Write((ushort)523);
      writer.Write((ushort)0);
      writer.Write((ushort)0);

      writer.Write(5u);
      writer.Write((ushort)524);
      writer.Write((ushort)(width + 1));
      writer.Write((ushort)(height + 1));

      writer.Write(3u);
      writer.Write((ushort)0);
      writer.Close();

      return stream.ToArray();
   }

   public static Graphics CreateGraphics(Image image)
   {
      return Graphics.FromImage(image);
   }

   public static bool IsOversized(int width, int height)
   {
      // The limit is 20 x 1048576 pixels; 5000 by 5000 gives 25,000,000, which is reported as
      // oversized.
      return width * height > 20971520;
   }

   internal static double InchesToMeters(long value)
   {
      // Dividing a per-meter count by 39.37 gives a per-inch count, so 3780 becomes about 96.01.
      return value / InchesPerMeter;
   }

   internal static int MetersToInches(double value)
   {
      // The product is truncated toward zero, so 96 becomes 3779.
      return (int)(value * InchesPerMeter);
   }

   public static StringCollection ReadComments(byte[] rawData)
   {
      // Only EMF and WMF data are read for strings; every other format, including null or empty
      // input, returns null.
      switch (DetectFormat(rawData))
      {
         case FileFormat.Emf:
            return MetafileStringReader.ReadStrings(rawData);

         case FileFormat.Wmf:
            return WmfTextExtractor.Extract(rawData);

         default:
            return null;
      }
   }

   public static bool IsHeaderValid(byte[] rawData)
   {
      return TiffReader.IsTiff(rawData);
   }

   public static bool IsHeaderValidStream(Stream stream)
   {
      return TiffReader.IsTiff(stream);
   }

   public static bool IsJpeg(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsJpegStream(store);
      }
   }

   /// <summary>
   /// Compares the first two bytes, read little-endian, with one fixed value. BinaryReader throws
   /// EndOfStreamException when fewer than two bytes remain.
   /// </summary>
   public static bool IsJpegStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);

      uint signature = reader.ReadUInt16();

      return signature == 55551u;
   }

   public static bool IsPng(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsPngStream(store);
      }
   }

   /// <summary>
   /// Both 32-bit words are read little-endian, and the second is read only when the first matches.
   /// </summary>
   public static bool IsPngStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);

      uint first = reader.ReadUInt32();
      if (first != 1196314761u)
      {
         return false;
      }

      uint second = reader.ReadUInt32();
      return second == 169478669u;
   }

   public static bool IsBmp(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsBmpStream(store);
      }
   }

   /// <summary>
   /// Checks, in order, the type word and that the data offset is not past a nonzero file size. It
   /// then needs a header size of 12 or at least 16, skips the dimensions, and requires one plane
   /// and a bit count of 1, 4, 8, 16, 24 or 32.
   /// </summary>
   public static bool IsBmpStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);

      uint type = reader.ReadUInt16();
      if (type != 19778u)
      {
         return false;
      }

      uint fileSize = reader.ReadUInt32();
      reader.ReadUInt32();
      uint dataOffset = reader.ReadUInt32();

      if (fileSize != 0u && dataOffset > fileSize)
      {
         return false;
      }

      uint headerSize = reader.ReadUInt32();
      bool isCoreHeader = headerSize == 12u;

      if (!isCoreHeader && headerSize < 16u)
      {
         return false;
      }

      if (isCoreHeader)
      {
         // A 12-byte header stores the dimensions in one 32-bit read, while larger headers use two
         // 32-bit ints.
         reader.ReadUInt32();
      }
      else
      {
         reader.ReadInt32();
         reader.ReadInt32();
      }

      uint planes = reader.ReadUInt16();
      if (planes != 1u)
      {
         return false;
      }

      uint bitCount = reader.ReadUInt16();

      return bitCount == 1u || bitCount == 4u || bitCount == 8u || bitCount == 16u || bitCount == 24u || bitCount == 32u;
   }

   public static bool IsGif(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsGifStream(store);
      }
   }

   public static bool IsGifStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);
      // Masking keeps the low 24 bits, which are the first three bytes, but four bytes must be
      // readable.
      int signature = reader.ReadInt32() & 16777215;
      return signature == 4606279;
   }

   public static bool IsTiff(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsTiffStream(store);
      }
   }

   /// <summary>
   /// Skips five words, then reads a byte-swapped word. 273 is accepted at once; 17 is accepted
   /// only if the next swapped word is 767, and any other value is rejected.
   /// </summary>
   public static bool IsTiffStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);

      reader.ReadUInt16();
      reader.ReadUInt16();
      reader.ReadUInt16();
      reader.ReadUInt16();
      reader.ReadUInt16();

      int opcode = BitZalnenor.SwapBytes(reader.ReadUInt16());
      if (opcode == 273)
      {
         return true;
      }

      if (opcode != 17)
      {
         return false;
      }

      int version = BitZalnenor.SwapBytes(reader.ReadUInt16());
      return version == 767;
   }

   public static bool IsDibHeader(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         BinaryReader reader = new BinaryReader(store);
         // Only the first two bytes are read, little-endian, and compared with 40.
         uint headerSize = reader.ReadUInt16();
         return headerSize == 40u;
      }
   }

   public static bool IsWmf(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsWmfStream(store);
      }
   }

   public static bool IsWmfStream(Stream stream)
   {
      // 18 bytes are exactly the fields read below, and the check uses the total length rather
      // than the bytes left after the current position.
      if (stream.Length < 18L)
      {
         return false;
      }

      BinaryReader reader = new BinaryReader(stream);

      int type = reader.ReadInt16();
      if (type != 0 && type != 1)
      {
         return false;
      }

      int headerSize = reader.ReadInt16();
      if (headerSize != 9)
      {
         return false;
      }

      // The fields between the header size and the last word are read only to move past them.
      reader.ReadInt16();
      reader.ReadInt32();
      reader.ReadInt16();
      reader.ReadInt32();

      int parameters = reader.ReadInt16();
      return parameters == 0;
   }

   public static bool IsPlaceableWmf(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsPlaceableWmfStream(store);
      }
   }

   public static bool IsPlaceableWmfStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);

      // A matching 32-bit key must be followed by a zero 16-bit handle.
      uint key = reader.ReadUInt32();
      if (key != 2596720087u)
      {
         return false;
      }

      int handle = reader.ReadInt16();
      return handle == 0;
   }

   public static bool IsAnyWmf(byte[] rawData)
   {
      if (!IsWmf(rawData))
      {
         return IsPlaceableWmf(rawData);
      }

      return true;
   }

   public static bool IsEmf(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsEmfStream(store);
      }
   }

   public static bool IsEmfStream(Stream stream)
   {
      BinaryReader reader = new BinaryReader(stream);

      uint recordType = reader.ReadUInt32();
      if (recordType != 1u)
      {
         return false;
      }

      // The signature is read at absolute offset 40 regardless of where the stream began, which is
      // why DetectStreamFormat restores the position afterward.
      reader.BaseStream.Position = 40L;
      uint signature = reader.ReadUInt32();
      return signature == 1179469088u;
   }

   /// <summary>
   /// Determines if the format is wmf or emf.
   /// </summary>
   /// <param name="format">Format to test.</param>
   /// <returns>True - if the format is wmf or emf, false otherwise.</returns>
   public static bool IsMetafileFormat(FileFormat format)
   {
      return FileFormat.Wmf == format || FileFormat.Emf == format;
   }

   /// <summary>
   /// Determines if the format of the given raw data is meta format.
   /// </summary>
   /// <param name="rawData">Raw image bytes.</param>
   /// <returns>True - if the format is meta, false otherwise.</returns>
   public static bool IsMetafile(byte[] rawData)
   {
      return IsMetafileFormat(DetectFormat(rawData));
   }

   public static bool IsPdfStream(Stream stream)
   {
      // Only the first four peeked bytes are checked.
      return IsPdf(CommonUtils.PeekBytes(stream, 4));
   }

   /// <summary>
   /// Determines if the format of the given raw data is pdf.
   /// </summary>
   /// <param name="rawData">Raw image data.</param>
   /// <returns>True - format is pdf, false otherwise.</returns>
   public static bool IsPdf(byte[] rawData)
   {
      if (rawData == null || rawData.Length < 4)
      {
         return false;
      }

      // All four leading bytes must equal fixed values; data shorter than four bytes fails
      // earlier.
      if (rawData[0] != 37 || rawData[1] != 80 || rawData[2] != 68)
      {
         return false;
      }

      return rawData[3] == 70;
   }

   public static bool IsPostScript(byte[] rawData)
   {
      using (MemoryStream store = new MemoryStream(rawData))
      {
         return IsPostScriptStream(store);
      }
   }

   public static bool IsPostScriptStream(Stream store)
   {
      // PdfTokenReader reads text from the stream, and the result depends on whether that text
      // contains a string from DecryptString.
      PdfTokenReader helper = new PdfTokenReader(store);
      helper.ReadTextDefault();

      if (helper.TextContains(PdfNamedAction.DecryptString("", 13)))
      {
         return true;
      }

      return helper.TextContains(PdfNamedAction.DecryptString("", 13));
   }
}
