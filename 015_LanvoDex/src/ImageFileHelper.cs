/*
 * Identifies image and metafile data from their leading bytes and reads pixel size and resolution
 * from each recognised layout. It also builds bitmap file images, placeable-header wrappers and
 * small metafile record streams. Most checks come in pairs: a byte-array form wraps the data in a
 * MemoryStream and calls the stream form, which reads with a BinaryReader or big-endian reader
 * from the current position. DetectFormatFromStream runs the stream checks in a fixed order and
 * restores the position after each one, and LoadImageInfoFromStream uses the detected format to
 * choose a reader. All members are static and no state is shared between calls.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class ImageFileHelper
{
    /// <summary>
    /// Used by ToUnits; ToMetres divides by the same literal value.
    /// </summary>
    private const double InchesPerMetre = 39.37007874015748;
    /// <summary>
    /// Resolution given to every bitmap made by CreateBitmap.
    /// </summary>
    public const float DefaultDpi = 96f;
    public const int HighDpi = 300;

    /// <summary>
    /// Private so the class cannot be instantiated; every member is static.
    /// </summary>
    private ImageFileHelper()
    {
    }

    public static FileFormat DetectFileFormat(byte[] data)
    {
        // Null and empty input both give Unknown without creating a stream.
        if (data == null)
        {
            return FileFormat.Unknown;
        }
        if (data.Length == 0)
        {
            return FileFormat.Unknown;
        }
        using (Stream stream = new MemoryStream(data))
        {
            return DetectFormatFromStream(stream);
        }
    }

    internal static Bitmap CreateBitmap(int width, int height)
    {
        // Always 32-bit ARGB at 96 dpi, whatever the caller later draws into it.
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(DefaultDpi, DefaultDpi);
        return bitmap;
    }

    internal static Bitmap CloneBitmap(Bitmap source)
    {
        Bitmap bitmap = CreateBitmap(source.Width, source.Height);
        // Matching the source resolution keeps DrawImage(source, 0, 0) from rescaling by a dpi
        // ratio, so the copy keeps the source's pixel size.
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            // Filling with white first means transparent source pixels come out white in the copy
            // rather than transparent.
            graphics.Clear(Color.White);
            graphics.DrawImage(source, 0, 0);
        }

        return bitmap;
    }

    /// <summary>
    /// The stream must be seekable and report Length. Each probe reads from the starting position,
    /// and the position is put back before the next probe. The first match wins, so reordering the
    /// checks changes which format overlapping signatures map to. A match from IsWmfHeaderStream
    /// yields MacPICT, IsMagicStream yields Gif, IsDibStream yields Tiff, and IsPdfStream yields
    /// Svg.
    /// </summary>
    public static FileFormat DetectFormatFromStream(Stream stream)
    {
        if (stream == null)
        {
            return FileFormat.Unknown;
        }
        if (stream.Length == 0L)
        {
            return FileFormat.Unknown;
        }

        long position = stream.Position;
        try
        {
            // Both the structured-header test and the placeable-key test below map to Wmf.
            bool found = IsStructuredHeaderStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Wmf;
            }

            found = IsPlaceableStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Wmf;
            }

            found = IsRiffStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Emf;
            }

            found = IsJpegStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Jpeg;
            }

            found = IsPngStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Png;
            }

            found = IsBmpStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Bmp;
            }

            found = IsWmfHeaderStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.MacPICT;
            }

            found = IsMagicStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Gif;
            }

            found = IsDibStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Tiff;
            }

            found = IsPdfHeaderStream(stream);
            stream.Position = position;
            if (found)
            {
                return FileFormat.Pdf;
            }

            found = IsPdfStream(stream);
            stream.Position = position;
            if (found)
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

    public static FileFormat DetectFormatFromExtension(string path)
    {
        // Path.GetExtension returns the extension with its leading dot, or an empty string when
        // there is none, and passes it unchanged to FileFormatRegistry.lbj.
        return FileFormatRegistry.lbj(Path.GetExtension(path));
    }

    public static TileMetrics LoadImageInfoFromFile(string path)
    {
        // FileMode.Open throws if the file does not exist; the stream is closed once the metrics
        // are read.
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return ReadImageInfoFromStream(stream);
        }
    }

    public static TileMetrics ReadImageInfoFromStream(Stream stream)
    {
        // Detection restores the stream position, so the chosen reader starts where the caller
        // left the stream.
        return LoadImageInfoFromStream(stream, DetectFormatFromStream(stream));
    }

    public static TileMetrics ReadImageInfoFromBytes(byte[] data)
    {
        return LoadImageInfoFromBytes(data, DetectFileFormat(data));
    }

    public static TileMetrics LoadImageInfoFromBytes(byte[] data, FileFormat format)
    {
        return LoadImageInfoFromStream(new MemoryStream(data), format);
    }

    /// <summary>
    /// Each reader moves the stream freely; the starting position is saved and restored so callers
    /// can reuse the stream. Formats without a reader here, such as Pdf, Svg and Unknown, get a
    /// fixed 100 by 100 result at 96 dpi.
    /// </summary>
    public static TileMetrics LoadImageInfoFromStream(Stream stream, FileFormat format)
    {
        long position = stream.Position;
        TileMetrics metrics;
        switch (format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                metrics = ReadVectorInfoFromStream(stream);
                break;
            case FileFormat.MacPICT:
                metrics = ReadWmfPlaceableInfoFromStream(stream);
                break;
            case FileFormat.Jpeg:
                metrics = ReadJpegInfoFromStream(stream);
                break;
            case FileFormat.Png:
                metrics = ReadChunkedInfoFromStream(stream);
                break;
            case FileFormat.Bmp:
                metrics = ReadPlaceableInfoFromStream(stream);
                break;
            case FileFormat.Tiff:
                metrics = ReadBitmapInfoFromStream(stream);
                break;
            case FileFormat.Gif:
                metrics = ReadSimpleInfoFromStream(stream);
                break;
            default:
                metrics = TileMetrics.Create(100, 100, 96d, 96d);
                break;
        }

        stream.Position = position;
        return metrics;
    }

    /// <summary>
    /// Returns Invalid unless IsRiffBytes matches. It then reads the header size from the second
    /// 32-bit word and jumps past the header to the first record. EmfPlusOnly or EmfPlusDual is
    /// returned only if that record's type, identifier and record type all match fixed values. Bit
    /// 0 of the flags word then picks Dual over PlusOnly; any earlier mismatch gives EmfOnly.
    /// </summary>
    public static MfMetafileType DetectEmfKind(byte[] data)
    {
        if (!IsRiffBytes(data))
        {
            return MfMetafileType.Invalid;
        }

        using (MemoryStream stream = new MemoryStream(data))
        {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadUInt32();
            uint headerSize = reader.ReadUInt32();
            reader.BaseStream.Position = (long)headerSize;
            uint recordType = reader.ReadUInt32();
            if (recordType != 70u)
            {
                return MfMetafileType.EmfOnly;
            }

            // Skips the two 32-bit fields between the record type and the identifier.
            reader.ReadInt32();
            reader.ReadInt32();
            int identifier = reader.ReadInt32();
            if (identifier != 726027589)
            {
                return MfMetafileType.EmfOnly;
            }

            int plusRecordType = reader.ReadUInt16();
            if (plusRecordType != 16385)
            {
                return MfMetafileType.EmfOnly;
            }

            int flags = reader.ReadUInt16();
            if ((flags & 1) == 1)
            {
                return MfMetafileType.EmfPlusDual;
            }
            return MfMetafileType.EmfPlusOnly;
        }
    }

    public static MfMetafileType DetectMetafileKindFromBytes(byte[] data)
    {
        // The structured-header check comes first, so data that passes both tests is reported as
        // Wmf rather than WmfPlaceable.
        if (IsStructuredHeaderBytes(data))
        {
            return MfMetafileType.Wmf;
        }
        if (IsPlaceableBytes(data))
        {
            return MfMetafileType.WmfPlaceable;
        }
        return DetectEmfKind(data);
    }

    public static MfMetafileType DetectMetafileKindFromStream(Stream stream)
    {
        // Always rewinds to 0 and does not restore the position, so the caller's stream is left
        // wherever PeekBytes leaves it.
        stream.Position = 0L;
        return DetectMetafileKindFromBytes(DataUtilities.PeekBytes(stream, 512));
    }

    /// <summary>
    /// Reads the info header once only to learn its size and colour-table size, then rewinds so
    /// ReadSizedBlock can read it again. For example, a 40-byte header with an 8-byte colour table
    /// and length 108 gives headerLength 48 and dataLength 60.
    /// </summary>
    public static byte[] ReadLengthPrefixedBlock(BinaryReader reader, int length)
    {
        int position = (int)reader.BaseStream.Position;
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);
        reader.BaseStream.Position = (long)position;
        int headerLength = header.Size + header.ColorTableSize();
        return ReadSizedBlock(reader, headerLength, length - headerLength);
    }

    public static byte[] ReadSizedBlock(BinaryReader reader, int headerLength, int dataLength)
    {
        int position = (int)reader.BaseStream.Position;
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);
        // ColorTableSize is used as a byte count; it is checked against the bytes left so a
        // corrupt header cannot request more than the stream holds.
        int colorTableSize = header.ColorTableSize();
        if (colorTableSize < 0 || colorTableSize > reader.BaseStream.Length - reader.BaseStream.Position)
        {
            throw new InvalidDataException();
        }
        byte[] colorTable = reader.ReadBytes(colorTableSize);
        // Jumps to headerLength past the block start rather than continuing from the colour table,
        // so any bytes between the table and the pixel data are skipped.
        reader.BaseStream.Position = (long)(position + headerLength);
        return AssembleRecordWithTrailer(header, colorTable, reader, dataLength);
    }

    internal static byte[] AssembleRecordPayload(BitmapInfoHeader header, ArgbColor[] palette, BinaryReader reader, int dataLength)
    {
        // Lets a caller supply the palette as colours; PaletteToBytes converts it to the 4-byte
        // layout written into the file image.
        return AssembleRecordWithTrailer(header, PaletteToBytes(palette), reader, dataLength);
    }

    private static byte[] PaletteToBytes(ArgbColor[] palette)
    {
        // Four bytes per entry in blue, green, red order, with the fourth byte always zero, so any
        // alpha in the palette is dropped.
        byte[] bytes = new byte[palette.Length * 4];
        for (int i = 0; i < palette.Length; i++)
        {
            bytes[4 * i] = (byte)palette[i].Blue;
            bytes[4 * i + 1] = (byte)palette[i].Green;
            bytes[4 * i + 2] = (byte)palette[i].Red;
            bytes[4 * i + 3] = 0;
        }
        return bytes;
    }

    /// <summary>
    /// Builds a complete bitmap file image: a 14-byte BitmapFileHeader, the info header, the colour
    /// table, then dataLength bytes copied straight from the reader. The offsets assume
    /// header.Write emits exactly header.Size bytes. For a 40-byte header, an 8-byte table and 60
    /// data bytes, dataOffset is 62 and the buffer holds 122 bytes.
    /// </summary>
    internal static byte[] AssembleRecordWithTrailer(BitmapInfoHeader header, byte[] colorTable, BinaryReader reader, int dataLength)
    {
        long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
        if (header.Size < 0 || dataLength < 0 || dataLength > remaining)
        {
            throw new InvalidDataException();
        }
        // Summed as long so an oversized header or data length is rejected instead of wrapping the
        // int buffer size.
        long total = 14L + header.Size + colorTable.Length + dataLength;
        if (total > int.MaxValue)
        {
            throw new InvalidDataException();
        }
        int dataOffset = 14 + header.Size + colorTable.Length;
        byte[] buffer = new byte[dataOffset + dataLength];
        using (MemoryStream stream = new MemoryStream(buffer))
        {
            BinaryWriter writer = new BinaryWriter(stream);
            BitmapFileHeader fileHeader = new BitmapFileHeader();
            fileHeader.fileSize = (uint)(dataOffset + dataLength);
            fileHeader.dataOffset = (uint)dataOffset;
            fileHeader.Write(writer);
            header.Write(writer);
            writer.Write(colorTable);
            // Flushes the headers into the buffer before the pixel bytes are read in after them at
            // dataOffset.
            writer.Flush();
            reader.Read(buffer, dataOffset, dataLength);
            return buffer;
        }
    }

    public static byte[] EncodeRasterRecords(int width, int height, int xPelsPerMetre, int yPelsPerMetre, int planes, int bitCount, int stride, byte[] pixels)
    {
        // Only single-plane, 1-bit images are accepted; any other combination throws before
        // anything is written.
        if (planes != 1)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
        if (bitCount != 1)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }

        // Sized as the 62-byte header area plus twice the pixel bytes, which leaves room for row
        // padding.
        int fileSize = 62 + pixels.Length * 2;
        byte[] buffer = new byte[fileSize];
        using (MemoryStream stream = new MemoryStream(buffer))
        {
            BinaryWriter writer = new BinaryWriter(stream);
            BitmapFileHeader fileHeader = new BitmapFileHeader();
            fileHeader.fileSize = (uint)fileSize;
            fileHeader.dataOffset = 62u;
            fileHeader.Write(writer);
            BitmapInfoHeader infoHeader = new BitmapInfoHeader();
            infoHeader.Width = width;
            infoHeader.Height = height;
            infoHeader.Planes = (ushort)planes;
            infoHeader.BitCount = (ushort)bitCount;
            infoHeader.XPelsPerMeter = xPelsPerMetre;
            infoHeader.YPelsPerMeter = yPelsPerMetre;
            infoHeader.Write(writer);
            // Two 4-byte palette entries, 0 and 16777215, fill the space between the info header
            // and the pixel data at offset 62.
            writer.Write(0);
            writer.Write(16777215);
            writer.Flush();

            // Padding is the aligned value minus stride; when that is zero or negative the padding
            // loop writes nothing.
            int alignedStride = DataUtilities.AlignDown((long)stride, 4);
            int padding = alignedStride - stride;
            int offset = (int)fileHeader.dataOffset;
            // Rows are copied from the last source row to the first, so the top row of pixels ends
            // up last in the file.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < stride; column++)
                {
                    buffer[offset] = pixels[row * stride + column];
                    offset++;
                }
                for (int i = 0; i < padding; i++)
                {
                    buffer[offset] = 0;
                    offset++;
                }
            }
        }
        return buffer;
    }

    public static TileMetrics ReadPlaceableInfoFromBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ReadPlaceableInfoFromStream(stream);
        }
    }

    public static TileMetrics ReadPlaceableInfoFromStream(Stream stream)
    {
        // Skips the 14-byte file header and reads the info header directly; the stream is assumed
        // to start at the file's first byte.
        stream.Position = 14L;
        BinaryReader reader = new BinaryReader(stream);
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);
        // Height is made positive because the info header can store it negated. Pixels per metre
        // become pixels per inch through ToMetres, so 3780 gives about 96.01.
        return TileMetrics.Create(header.Width, Math.Abs(header.Height), ToMetres((long)header.XPelsPerMeter), ToMetres((long)header.YPelsPerMeter));
    }

    public static TileMetrics ReadSimpleInfoFromBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ReadSimpleInfoFromStream(stream);
        }
    }

    public static TileMetrics ReadSimpleInfoFromStream(Stream stream)
    {
        // Reads two little-endian 16-bit values at offset 6 as width and height; resolution is
        // left at 0 because this layout supplies none.
        stream.Position = 6L;
        BinaryReader reader = new BinaryReader(stream);
        ushort width = reader.ReadUInt16();
        ushort height = reader.ReadUInt16();
        return TileMetrics.Create((int)width, (int)height, 0d, 0d);
    }

    public static TileMetrics ReadChunkedInfoFromBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ReadChunkedInfoFromStream(stream);
        }
    }

    /// <summary>
    /// Walks length-prefixed chunks from offset 8, comparing each 4-character type against strings
    /// from PdfNamedAction.b. The first matching branch reads big-endian width and height. The
    /// second reads two per-unit densities and a unit byte, then stops the walk; the third stops it
    /// without reading. Values not found stay 0.
    /// </summary>
    public static TileMetrics ReadChunkedInfoFromStream(Stream stream)
    {
        int key = 3;
        BigEndianReader3 reader = new BigEndianReader3(stream);
        stream.Position = 8L;
        int width = 0;
        int height = 0;
        double dpiX = 0d;
        double dpiY = 0d;
        bool done = false;
        while (!done && stream.Position < stream.Length)
        {
            uint length = reader.ReadBigEndianUInt32();
            string chunkType = new string(reader.ReadChars(4));
            if (chunkType == PdfNamedAction.b("", key))
            {
                width = reader.ReadBigEndianInt32();
                height = reader.ReadBigEndianInt32();
                // Steps back over the 8 bytes just read so the skip at the end of the loop still
                // lands on the next chunk.
                stream.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunkType == PdfNamedAction.b("", key))
            {
                long pixelsPerUnitX = reader.ReadBigEndianUInt32();
                long pixelsPerUnitY = reader.ReadBigEndianUInt32();
                short unit = reader.ReadUInt8();
                if (unit == 1)
                {
                    // Densities are converted only when the unit byte is 1; otherwise resolution
                    // stays 0.
                    dpiX = ToMetres(pixelsPerUnitX);
                    dpiY = ToMetres(pixelsPerUnitY);
                }
                done = true;
            }
            else if (chunkType == PdfNamedAction.b("", key))
            {
                done = true;
            }
            // Skips the chunk's data and the 4 bytes that follow it, measured from just after the
            // type field.
            stream.Seek((long)(length + 4u), SeekOrigin.Current);
        }
        return TileMetrics.Create(width, height, dpiX, dpiY);
    }

    public static TileMetrics ReadJpegInfoFromBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ReadJpegInfoFromStream(stream);
        }
    }

    /// <summary>
    /// Skips the first 16-bit word, then walks segments until a marker with (marker &amp; 65520) ==
    /// 65472 that is neither 65476 nor 65484. Resolution segments update the result on the way;
    /// other segments are skipped using their length field, which counts its own two bytes.
    /// Resolution stays 0,0 if no segment supplies one.
    /// </summary>
    public static TileMetrics ReadJpegInfoFromStream(Stream stream)
    {
        BigEndianReader3 reader = new BigEndianReader3(stream);
        reader.ReadBigEndianUInt16();
        ushort marker = reader.ReadBigEndianUInt16();
        PointF resolution = PointF.Empty;
        while ((marker & 65520) != 65472 || marker == 65476 || marker == 65484)
        {
            if (!TryReadResolutionSegment(marker, reader, ref resolution))
            {
                ushort length = reader.ReadBigEndianUInt16();
                stream.Seek((long)(length - 2), SeekOrigin.Current);
            }
            marker = reader.ReadBigEndianUInt16();
            // A word whose high byte is not 255 is not a marker, so the reader scans forward byte
            // by byte for the next one.
            if ((marker & 65280) != 65280)
            {
                marker = ReadNextMarker(reader);
            }
        }
        // Skips three bytes of the stopping segment, then reads height before width, both
        // big-endian.
        stream.Seek(3L, SeekOrigin.Current);
        int height = reader.ReadBigEndianUInt16();
        int width = reader.ReadBigEndianUInt16();
        return TileMetrics.Create(width, height, (double)resolution.X, (double)resolution.Y);
    }

    /// <summary>
    /// Returns true only when it has consumed the whole segment itself, so the caller must not skip
    /// it again.
    /// </summary>
    private static bool TryReadResolutionSegment(ushort marker, BigEndianReader3 reader, ref PointF resolution)
    {
        if (marker == 65504)
        {
            ReadJfifResolution(reader, ref resolution);
            return true;
        }
        if (marker == 65505)
        {
            ReadExifResolution(reader, ref resolution);
            return true;
        }
        return false;
    }

    private static void ReadJfifResolution(BigEndianReader3 reader, ref PointF resolution)
    {
        ushort length = reader.ReadBigEndianUInt16();
        reader.BaseStream.Seek(7L, SeekOrigin.Current);
        short units = reader.ReadUInt8();
        ushort densityX = reader.ReadBigEndianUInt16();
        ushort densityY = reader.ReadBigEndianUInt16();
        // Unit 1 keeps the densities as they are; unit 2 multiplies by 2.54, so 38 becomes 96.52.
        // Any other unit leaves the resolution unchanged.
        switch (units)
        {
            case 1:
                resolution = new PointF((float)densityX, (float)densityY);
                break;
            case 2:
                resolution = new PointF((float)(densityX * 2.54), (float)(densityY * 2.54));
                break;
        }
        // So far 14 bytes of the segment have been read (length 2, skipped 7, unit 1, densities
        // 4), so this lands at the segment's end.
        reader.BaseStream.Seek((long)(length - 14), SeekOrigin.Current);
    }

    private static void ReadExifResolution(BigEndianReader3 reader, ref PointF resolution)
    {
        // Saved at the length field so the jump at the end reaches the segment's end however far
        // TiffDecoder reads.
        long position = reader.BaseStream.Position;
        ushort length = reader.ReadBigEndianUInt16();
        string identifier = new string(reader.ReadChars(6));
        if (identifier.StartsWith(PdfNamedAction.b("", 11)))
        {
            TiffDecoder decoder = new TiffDecoder(reader);
            // Resolution is replaced only when both values are positive, keeping any value found
            // earlier otherwise.
            if (decoder.XResolution > 0d && decoder.YResolution > 0d)
            {
                resolution = new PointF((float)decoder.XResolution, (float)decoder.YResolution);
            }
        }
        reader.BaseStream.Position = position + length;
    }

    /// <summary>
    /// Discards bytes until one equals 255, then pairs it with the next byte. For example, 255
    /// followed by 216 returns 65496.
    /// </summary>
    private static ushort ReadNextMarker(BigEndianReader3 reader)
    {
        short high;
        do
        {
            high = reader.ReadUInt8();
        } while ((high & 255) != 255);
        short low = reader.ReadUInt8();
        return (ushort)((ushort)(high << 8) | (ushort)low);
    }

    public static TileMetrics ReadBitmapInfoFromBytes(byte[] data)
    {
        return ReadBitmapInfoFromStream(new MemoryStream(data));
    }

    public static TileMetrics ReadBitmapInfoFromStream(Stream stream)
    {
        TiffDecoder decoder = new TiffDecoder(stream);
        // The width, length and resolutions come straight from TiffDecoder's parsed fields.
        return TileMetrics.Create(decoder.ImageWidth, decoder.ImageLength, decoder.XResolution, decoder.YResolution);
    }

    public static TileMetrics ReadVectorInfoFromBytes(byte[] data)
    {
        return ReadVectorInfoFromStream(new MemoryStream(data));
    }

    public static TileMetrics ReadVectorInfoFromStream(Stream stream)
    {
        MetafileImage image = new MetafileImage(stream);
        SizeF size = image.GetSize();
        // Sizes are truncated to int, and the raw width and height fill the two resolution
        // arguments of TileMetrics.Create.
        return TileMetrics.Create((int)size.Width, (int)image.GetSize().Height, (double)image.GetRawWidth(), (double)image.GetRawHeight());
    }

    public static TileMetrics ReadWmfPlaceableInfoFromBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ReadWmfPlaceableInfoFromStream(stream);
        }
    }

    /// <summary>
    /// After a skipped first word, reads four 16-bit bounds with their bytes swapped, in top, left,
    /// bottom, right order. Width and height are the bound differences passed through
    /// UnitConverter.PointsToEmuRounded, and all six values go to the six-argument
    /// TileMetrics.Create.
    /// </summary>
    public static TileMetrics ReadWmfPlaceableInfoFromStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        int top = BitUtilities.SwapBytes(reader.ReadUInt16());
        int left = BitUtilities.SwapBytes(reader.ReadUInt16());
        int bottom = BitUtilities.SwapBytes(reader.ReadUInt16());
        int right = BitUtilities.SwapBytes(reader.ReadUInt16());
        int width = UnitConverter.PointsToEmuRounded((double)(right - left));
        int height = UnitConverter.PointsToEmuRounded((double)(bottom - top));
        return TileMetrics.Create(left, top, right, bottom, width, height);
    }

    /// <summary>
    /// Prepends a 22-byte header to data: two key words, a zero word, four bounds, DpiX, two zero
    /// words and a checksum. Read back as one little-endian 32-bit value, the two key words equal
    /// the key IsPlaceableStream tests, so the result is recognised by IsPlaceableBytes and
    /// StripPlaceableHeader.
    /// </summary>
    public static byte[] EncodePlaceableHeader(byte[] data, TileMetrics metrics)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // The encoding only affects string writes; every value written here is numeric.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            int checksum = 0;
            writer.Write((ushort)52695);
            checksum ^= 52695;
            writer.Write((ushort)39622);
            checksum ^= 39622;
            writer.Write((short)0);
            writer.Write((short)metrics.OriginX());
            // The checksum XORs full int values while the file stores 16-bit truncations; the low
            // 16 bits of an XOR depend only on the low 16 bits of its inputs, so the final ushort
            // cast still matches the stored words. The zero words are left out because XOR with
            // zero changes nothing.
            checksum ^= metrics.OriginX();
            writer.Write((short)metrics.OriginY());
            checksum ^= metrics.OriginY();
            writer.Write((short)metrics.Right());
            checksum ^= metrics.Right();
            writer.Write((short)metrics.Bottom());
            checksum ^= metrics.Bottom();
            writer.Write((short)metrics.DpiX());
            checksum ^= (int)metrics.DpiX();
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write((ushort)checksum);
            writer.Write(data);
            return stream.ToArray();
        }
    }

    public static byte[] StripPlaceableHeader(byte[] data)
    {
        if (IsPlaceableBytes(data))
        {
            // Drops exactly the 22-byte header EncodePlaceableHeader adds; data without the key is
            // returned as the same array, not a copy.
            byte[] result = new byte[data.Length - 22];
            Array.Copy(data, 22, result, 0, result.Length);
            return result;
        }
        return data;
    }

    /// <summary>
    /// Wraps a bitmap file image in a sequence of metafile records. Each record starts with a
    /// 32-bit size in 16-bit words and a 16-bit function number, followed by its parameters. The
    /// bitmap is copied without its 14-byte file header and embedded in one large record after five
    /// fixed setup records. The sequence ends with one more record and a 3-word terminator.
    /// </summary>
    public static byte[] WrapAsMetafileFile(byte[] data)
    {
        MemoryStream input = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(input);
        BitmapFileHeader fileHeader = new BitmapFileHeader();
        fileHeader.Read(reader);
        BitmapInfoHeader infoHeader = new BitmapInfoHeader();
        infoHeader.Read(reader);
        // Steps back 40 bytes to the start of the info header, so an info header of any other size
        // would misplace the copy.
        input.Seek(-40L, SeekOrigin.Current);
        byte[] bitmap = new byte[data.Length - 14];
        input.Read(bitmap, 0, bitmap.Length);
        // The record size in words, rounded up. The 26 fixed bytes are the size and function (6),
        // the 32-bit value 13369376 (4) and eight 16-bit dimensions (16). For a 101-byte bitmap,
        // (101 + 26 + 1) / 2 gives 64.
        int recordSize = (bitmap.Length + 26 + 1) / 2;

        MemoryStream output = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(output);
        writer.Write((ushort)1);
        writer.Write((ushort)9);
        writer.Write((ushort)768);
        // Total length in words. The 30 counts the 9-word header plus the five setup records (4 +
        // 5 + 5 + 3 + 4); the large record and the closing records of 4 and 3 words are added.
        writer.Write((uint)(30 + recordSize + 4 + 3));
        writer.Write((ushort)0);
        // The largest record in the file is the embedded bitmap record, so its size is stored
        // here.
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
        // Parameters are written height first, then width, each one larger than the image.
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
        writer.Write(bitmap);
        // A pad byte keeps the next record on a 16-bit boundary; recordSize already rounded up to
        // include it.
        if (DataUtilities.IsOdd((long)bitmap.Length))
        {
            writer.Write((byte)0);
        }
        writer.Write(4u);
        writer.Write((ushort)295);
        writer.Write((ushort)65535);
        writer.Write(3u);
        writer.Write((ushort)0);
        writer.Close();
        return output.ToArray();
    }

    /// <summary>
    /// Writes the same 9-word header and first three setup records as WrapAsMetafileFile, then a
    /// terminator. The total of 26 words is 9 + 4 + 5 + 5 + 3, and 5 is the largest record. Here
    /// width + 1 is written before height + 1.
    /// </summary>
    public static byte[] BuildFixedHeader(int width, int height)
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

    public static Graphics CreateGraphicsFromImage(Image image)
    {
        // Graphics is IDisposable; the caller owns the returned object and must dispose it.
        return Graphics.FromImage(image);
    }

    public static bool IsLargeImage(int width, int height)
    {
        // The product is computed in int: 5000 by 5000 gives 25,000,000, which exceeds the limit,
        // while 4096 by 4096 gives 16,777,216, which does not.
        return width * height > 20971520;
    }

    internal static double ToMetres(long value)
    {
        // Divides by inches per metre, so a pixels-per-metre value becomes pixels per inch: 3780
        // gives about 96.01.
        return (double)value / 39.37007874015748;
    }

    internal static int ToUnits(double value)
    {
        // The inverse of ToMetres, truncated: 96 gives 3779.
        return (int)(value * InchesPerMetre);
    }

    public static StringCollection GetFormatNames(byte[] data)
    {
        // Null is returned for every detected format other than Emf and Wmf, including Unknown.
        switch (DetectFileFormat(data))
        {
            case FileFormat.Emf:
                return EmfCommentReader.ParseComments(data);
            case FileFormat.Wmf:
                return WmfTextExtractor.ExtractText(data);
        }
        return null;
    }

    public static bool IsDibBytes(byte[] data)
    {
        return TiffDecoder.IsTiffFile(data);
    }

    public static bool IsDibStream(Stream stream)
    {
        return TiffDecoder.IsTiffFile(stream);
    }

    public static bool IsJpegBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsJpegStream(stream);
        }
    }

    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Reads two bytes little-endian and compares them with a fixed value; a stream shorter
        // than two bytes makes BinaryReader throw.
        uint signature = reader.ReadUInt16();
        return signature == 55551u;
    }

    public static bool IsPngBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsPngStream(stream);
        }
    }

    public static bool IsPngStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Both 32-bit words are read little-endian and must match, so all eight leading bytes are
        // checked.
        uint first = reader.ReadUInt32();
        if (first != 1196314761u)
        {
            return false;
        }
        uint second = reader.ReadUInt32();
        return second == 169478669u;
    }

    public static bool IsBmpBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsBmpStream(stream);
        }
    }

    public static bool IsBmpStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint signature = reader.ReadUInt16();
        if (signature != 19778u)
        {
            return false;
        }

        uint fileSize = reader.ReadUInt32();
        reader.ReadUInt32();
        uint dataOffset = reader.ReadUInt32();
        // A zero file size is allowed; otherwise the data offset must not point past the declared
        // size.
        if (fileSize != 0u && dataOffset > fileSize)
        {
            return false;
        }

        uint headerSize = reader.ReadUInt32();
        // A 12-byte header is accepted as a distinct short form; any other header size below 16 is
        // rejected.
        bool isCoreHeader = headerSize == 12u;
        if (!isCoreHeader && headerSize < 16u)
        {
            return false;
        }

        // The short form stores its dimensions in one 32-bit word, the longer forms in two 32-bit
        // ints, so this keeps the planes field aligned for both.
        if (isCoreHeader)
        {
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
        // Only these six bit depths pass; any other depth rejects the data even when the earlier
        // fields match.
        return bitCount == 1u || bitCount == 4u || bitCount == 8u || bitCount == 16u || bitCount == 24u || bitCount == 32u;
    }

    public static bool IsMagicBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsMagicStream(stream);
        }
    }

    public static bool IsMagicStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // The mask keeps the low 24 bits, so only the first three bytes are compared, though four
        // must be readable.
        int signature = reader.ReadInt32() & 16777215;
        return signature == 4606279;
    }

    public static bool IsWmfHeaderBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsWmfHeaderStream(stream);
        }
    }

    public static bool IsWmfHeaderStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Skips the first five 16-bit words before reading the byte-swapped version word.
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        int version = BitUtilities.SwapBytes(reader.ReadUInt16());
        // 273 matches on its own; 17 matches only when the next byte-swapped word is 767.
        if (version == 273)
        {
            return true;
        }
        if (version != 17)
        {
            return false;
        }
        int extended = BitUtilities.SwapBytes(reader.ReadUInt16());
        return extended == 767;
    }

    public static bool IsDibHeaderBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            BinaryReader reader = new BinaryReader(stream);
            // Reads only the first two bytes, as a little-endian ushort, and compares them with
            // 40.
            uint headerSize = reader.ReadUInt16();
            return headerSize == 40u;
        }
    }

    public static bool IsStructuredHeaderBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsStructuredHeaderStream(stream);
        }
    }

    public static bool IsStructuredHeaderStream(Stream stream)
    {
        // 18 bytes are needed to reach the 16-bit field at offset 16 that is tested last.
        if (stream.Length < 18L)
        {
            return false;
        }

        BinaryReader reader = new BinaryReader(stream);
        int type = reader.ReadInt16();
        // The first two 16-bit fields must be 0 or 1 and exactly 9; any other value fails before
        // the rest is read.
        if (type != 0 && type != 1)
        {
            return false;
        }

        int headerSize = reader.ReadInt16();
        if (headerSize != 9)
        {
            return false;
        }

        // Skips 14 bytes of fields (2 + 4 + 2 + 4 + 2) to reach offset 16.
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        int parameters = reader.ReadInt16();
        return parameters == 0;
    }

    public static bool IsPlaceableBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsPlaceableStream(stream);
        }
    }

    public static bool IsPlaceableStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint key = reader.ReadUInt32();
        // The first 32-bit word must equal this key, and the 16-bit word after it must be zero.
        if (key != 2596720087u)
        {
            return false;
        }
        int handle = reader.ReadInt16();
        return handle == 0;
    }

    public static bool IsEmfOrWmfBytes(byte[] data)
    {
        // True when either the structured-header check or the placeable-key check matches; the
        // structured check runs first.
        if (!IsStructuredHeaderBytes(data))
        {
            return IsPlaceableBytes(data);
        }
        return true;
    }

    public static bool IsRiffBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsRiffStream(stream);
        }
    }

    public static bool IsRiffStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // The first 32-bit word must be 1 before the second test is tried.
        uint recordType = reader.ReadUInt32();
        if (recordType != 1u)
        {
            return false;
        }
        // Jumps to absolute offset 40, not an offset from where the stream started;
        // DetectFormatFromStream restores the position afterwards.
        reader.BaseStream.Position = 40L;
        uint signature = reader.ReadUInt32();
        return signature == 1179469088u;
    }

    public static bool IsMetafileFormat(FileFormat format)
    {
        // Only Wmf and Emf count; every other format value gives false.
        if (format == FileFormat.Wmf)
        {
            return true;
        }
        return format == FileFormat.Emf;
    }

    public static bool IsMetafileBytes(byte[] data)
    {
        return IsMetafileFormat(DetectFileFormat(data));
    }

    public static bool IsPdfHeaderStream(Stream stream)
    {
        // Checks only the first four bytes that PeekBytes returns.
        return IsPdfHeaderBytes(DataUtilities.PeekBytes(stream, 4));
    }

    public static bool IsPdfHeaderBytes(byte[] data)
    {
        if (data == null)
        {
            return false;
        }
        // Compares the four bytes one at a time; fewer than four bytes makes the indexing throw
        // IndexOutOfRangeException, which DetectFormatFromStream catches.
        if (data[0] != 37)
        {
            return false;
        }
        if (data[1] != 80)
        {
            return false;
        }
        if (data[2] != 68)
        {
            return false;
        }
        return data[3] == 70;
    }

    public static bool IsPdfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsPdfStream(stream);
        }
    }

    public static bool IsPdfStream(Stream stream)
    {
        // Calls amcd on a StreamLexer, then tests ambv with a string from PdfNamedAction.b. If
        // that fails, it makes one more ambv call with a string produced by the same call.
        int key = 1;
        StreamLexer lexer = new StreamLexer(stream);
        lexer.amcd();
        if (!lexer.ambv(PdfNamedAction.b("", key)))
        {
            return lexer.ambv(PdfNamedAction.b("", key));
        }
        return true;
    }
}
