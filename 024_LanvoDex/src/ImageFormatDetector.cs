/*
 * Identifies image and document formats from their leading bytes, reads pixel size and resolution
 * from the headers of several formats, and builds or rewrites metafile and bitmap byte blocks.
 * Detection runs a fixed sequence of signature probes over one seekable stream, rewinding to the
 * starting position after each probe, and the first probe that matches decides the FileFormat.
 * Information reading then dispatches on that format to a per-format header parser and restores
 * the stream position afterwards. The byte-array entry points wrap their input in a MemoryStream
 * and call the stream versions. The class holds only constants, so its methods can be called in
 * any order.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class ImageFormatDetector
{
    /// <summary>
    /// The value is the number of inches in one meter, so dividing a pixels-per-meter figure by it
    /// gives dots per inch: 3780 px/m gives about 96.01 dpi.
    /// </summary>
    private const double dInchInMM = 39.37007874015748;
    /// <summary>
    /// Resolution stamped on every bitmap made by CreateBitmap, and the resolution used by the
    /// fallback size in ReadImageInfoAsStream.
    /// </summary>
    public const float DefaultDpi = 96f;
    public const int PrintDpi = 300;

    /// <summary>
    /// The private constructor blocks instances, so every member is reached statically.
    /// </summary>
    private ImageFormatDetector()
    {

    }

    #region Format Detection Methods

    /// <summary>
    /// A null or empty buffer returns Unknown before any stream is created. Otherwise the bytes are
    /// probed at position zero of a MemoryStream that is disposed as soon as detection ends.
    /// </summary>
    public static FileFormat DetectFormat(byte[] buffer)
    {
        if (buffer == null || buffer.Length == 0) return FileFormat.Unknown;
        using (Stream stm = new MemoryStream(buffer))
        {
            return DetectFormatFromStream(stm);
        }
    }

    /// <summary>
    /// Always produces a 32 bits-per-pixel ARGB bitmap, whatever format the caller's source image
    /// has, with a fixed 96 dpi resolution.
    /// </summary>
    internal static Bitmap CreateBitmap(int width, int height)
    {
        Bitmap img = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        img.SetResolution(DefaultDpi, DefaultDpi); //set default resolution
        return img;
    }

    /// <summary>
    /// The copy is made by drawing rather than by copying pixel data, which converts any source
    /// pixel format into 32 bpp ARGB.
    /// </summary>
    internal static Bitmap CloneBitmap(Bitmap img)
    {
        Bitmap imgnew = CreateBitmap(img.Width, img.Height);
        // DrawImage at a point scales by the ratio of the two resolutions, so matching them keeps
        // the copy at one destination pixel per source pixel.
        imgnew.SetResolution(img.HorizontalResolution, img.VerticalResolution);
        // Clearing to white before drawing means transparent source pixels come out white over an
        // opaque background instead of staying transparent.
        Graphics g = Graphics.FromImage(imgnew);
        try
        {
            //clearing
            g.Clear(Color.White);

            //draw
            g.DrawImage(img, 0, 0);
        }
        finally
        {
            // The Graphics is released even when clearing or drawing throws, and the exception
            // still reaches the caller.
            if (g != null) g.Dispose();
        }

        return imgnew;
    }

    /// <summary>
    /// Retrieves the format of the image.
    /// </summary>
    /// <param name="stream">Stream containing image data. Must support seek.</param>
    /// <returns>Image format</returns>
    public static FileFormat DetectFormatFromStream(Stream stream)
    {
        long pos;
        // A null stream and a zero-length stream both return Unknown without reading. Reading
        // Length requires the stream to support it.
        if (stream == null)
        {
            return FileFormat.Unknown;
        }

        if (stream.Length == 0)
        {
            return FileFormat.Unknown;
        }

        // The starting position is saved so each probe can be undone. The caller's stream ends
        // where it began, and each later probe reads the same bytes as the first.
        pos = stream.Position;

        try
        {
            bool matched;

            // Probes run in this fixed order and the first match wins, so moving a probe earlier
            // changes which format is reported for input that fits more than one signature.
            matched = IsWmfStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Wmf;

            matched = IsWmfPlaceableStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Wmf;

            matched = IsEmfStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Emf;

            matched = IsJpegStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Jpeg;

            matched = IsPngStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Png;

            matched = IsBmpStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Bmp;

            // A match from IsTiffStream is reported as MacPICT, and ReadImageInfoAsStream reads
            // MacPICT through ReadWmfPlaceableBounds.
            matched = IsTiffStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.MacPICT;

            matched = IsGifStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Gif;

            // This probe defers entirely to TiffInfoReader.IsTiff, and its match is reported as
            // Tiff.
            matched = IsSpireBinaryStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Tiff;

            matched = IsPdfStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Pdf;

            // This is the final probe: if neither of the signatures checked by
            // NamedSignatureReader is present, detection falls through to Unknown.
            matched = IsNamedSignatureStream(stream);
            stream.Position = pos;
            if (matched) return FileFormat.Svg;

            stream.Position = pos;
            return FileFormat.Unknown;
        }
        catch (Exception)
        {
            // Any exception thrown by a probe ends detection here, including the end-of-stream
            // error BinaryReader raises on a stream shorter than the probe reads. Later probes are
            // not tried, the position is restored, and Unknown is returned.
            stream.Position = pos;
            return FileFormat.Unknown;
        }
    }

    public static FileFormat FormatFromExtension(string filename)
    {
        // Path.GetExtension keeps the leading dot, so "a.png" passes ".png". A name without an
        // extension passes an empty string.
        return FormatMapper.ExtensionToFileFormat(Path.GetExtension(filename));
    }
    #endregion

    #region Image Information Loading

    public static DpiRect ReadImageInfoFromFile(string filename)
    {
        // The file is opened read-only. The stream is disposed in the finally block even when
        // detection or parsing throws.
        FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
        try
        {
            return ReadImageInfoFromStream(fs);
        }
        finally
        {
            if (fs != null) fs.Dispose();
        }
    }

    public static DpiRect ReadImageInfoFromStream(Stream stm)
    {
        // Detection and parsing each restore the position, so the caller's stream ends where it
        // started unless a parser throws.
        return ReadImageInfoAsStream(stm, DetectFormatFromStream(stm));
    }

    public static DpiRect ReadImageInfoFromBytes(byte[] buffer)
    {
        // DetectFormat turns a null buffer into Unknown, but ReadImageInfoAsBytes then wraps that
        // null in a MemoryStream, which throws ArgumentNullException.
        return ReadImageInfoAsBytes(buffer, DetectFormat(buffer));
    }

    public static DpiRect ReadImageInfoAsBytes(byte[] buffer, FileFormat format)
    {
        return ReadImageInfoAsStream(new MemoryStream(buffer), format);
    }

    public static DpiRect ReadImageInfoAsStream(Stream stm, FileFormat format)
    {
        // The position is restored only on normal return. If a parser throws, the exception
        // propagates and the stream is left wherever that parser stopped reading.
        long pos = stm.Position;
        DpiRect info;

        switch (format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                // EMF and WMF sizes come from PageContext3 rather than from a header read here.
                info = ReadSizedImageInfo(stm);
                break;
            case FileFormat.MacPICT:
                info = ReadWmfPlaceableBounds(stm);
                break;
            case FileFormat.Jpeg:
                info = ReadJpegInfo(stm);
                break;
            case FileFormat.Png:
                info = ReadPngInfo(stm);
                break;
            case FileFormat.Bmp:
                info = ReadWmfPlaceableHeader(stm);
                break;
            case FileFormat.Tiff:
                info = ReadTiffInfo(stm);
                break;
            case FileFormat.Gif:
                info = ReadGifInfo(stm);
                break;
            default:
                // Every format without a parser, including Unknown, Pdf and Svg, gets a fixed 100
                // by 100 size at 96 dpi, so callers get a size even for data they cannot measure.
                info = DpiRect.Create(100, 100, 96d, 96d);
                break;
        }

        stm.Position = pos;
        return info;
    }

    public static DpiRect ReadWmfPlaceableFromBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return ReadWmfPlaceableHeader(ms);
        }
    }

    public static DpiRect ReadWmfPlaceableHeader(Stream stream)
    {
        // The offset is absolute from the start of the stream, skipping the 14-byte file header
        // that ComposeRecordData also reserves, so the data must begin at offset zero.
        stream.Position = 14;
        BinaryReader br = new BinaryReader(stream);
        MetafileHeader2 header = new MetafileHeader2();
        header.Read(br);

        // Math.Abs makes a negative stored height a positive size. Each pixels-per-meter value is
        // converted to dpi, so 2835 becomes about 72.0.
        return DpiRect.Create(header.Width, Math.Abs(header.Height),
            PixelsPerMeterToDpi((long)header.XPixelsPerMeter),
            PixelsPerMeterToDpi((long)header.YPixelsPerMeter));
    }

    public static DpiRect ReadGifInfoFromBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return ReadGifInfo(ms);
        }
    }

    public static DpiRect ReadGifInfo(Stream stream)
    {
        // Width and height are read as little-endian 16-bit values from absolute offset 6. Bytes
        // 0x20 0x01 0x10 0x00 give a width of 288 and a height of 16.
        stream.Position = 6;
        BinaryReader br = new BinaryReader(stream);
        ushort width = br.ReadUInt16();
        ushort height = br.ReadUInt16();
        // Both resolutions are returned as 0 because nothing here reads a density from the data.
        return DpiRect.Create(width, height, 0d, 0d);
    }

    public static DpiRect ReadPngInfoFromBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return ReadPngInfo(ms);
        }
    }

    public static DpiRect ReadPngInfo(Stream stream)
    {
        // Multi-byte chunk fields are read big-endian through BigEndianReader, and parsing starts
        // at absolute offset 8, right after the signature that IsPngStream checks.
        BigEndianReader reader = new BigEndianReader(stream);
        stream.Position = 8;

        int width = 0;
        int height = 0;
        double dpiX = 0d;
        double dpiY = 0d;
        bool done = false;

        // Each pass reads one chunk's length and four-character type. The loop ends at the end of
        // the stream, or when one of the two branches that set done is taken.
        while (!done && stream.Position < stream.Length)
        {
            uint chunkLength = reader.ReadUInt32();
            string chunkType = new string(reader.ReadChars(4));

            if (chunkType == "")
            {
                // Width and height are the first two 32-bit values of this chunk's data.
                width = reader.ReadInt32();
                height = reader.ReadInt32();
                // Stepping back over the eight bytes just read puts the stream at the start of the
                // chunk data, so the shared skip below covers the full chunk.
                stream.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunkType == "")
            {
                long pixelsPerUnitX = reader.ReadUInt32();
                long pixelsPerUnitY = reader.ReadUInt32();
                // Only a unit byte of 1 is converted as per-meter. With any other unit both dpi
                // values stay 0 while width and height are still returned.
                short unit = reader.ReadByte();
                if (unit == 1)
                {
                    dpiX = PixelsPerMeterToDpi(pixelsPerUnitX);
                    dpiY = PixelsPerMeterToDpi(pixelsPerUnitY);
                }
                done = true;
            }
            else if (chunkType == "")
            {
                done = true;
            }

            // skip the chunk data and its CRC
            stream.Seek((long)(chunkLength + 4u), SeekOrigin.Current);
        }

        return DpiRect.Create(width, height, dpiX, dpiY);
    }

    public static DpiRect ReadJpegInfoFromBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return ReadJpegInfo(ms);
        }
    }

    public static DpiRect ReadJpegInfo(Stream stream)
    {
        BigEndianReader reader = new BigEndianReader(stream);
        // The leading two-byte start marker is consumed without being checked, and parsing begins
        // with the marker that follows it.
        reader.ReadUInt16();
        ushort marker = reader.ReadUInt16();
        PointF dpi = PointF.Empty;

        // The loop returns only when it reaches a start-of-frame marker. Resolution segments met
        // before that frame fill dpi, and dpi stays zero when none appear.
        while (true)
        {
            // start of frame, except DHT and DAC
            if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
            {
                // The three skipped bytes are the segment length and the sample precision, and the
                // frame stores height before width.
                stream.Seek(3L, SeekOrigin.Current);
                int height = reader.ReadUInt16();
                int width = reader.ReadUInt16();
                return DpiRect.Create(width, height, (double)dpi.X, (double)dpi.Y);
            }

            if (!ReadResolutionSegment(marker, reader, ref dpi))
            {
                // A segment's length counts its own two bytes, so a length of 0x0010 skips 14 more
                // bytes to reach the next marker.
                ushort length = reader.ReadUInt16();
                stream.Seek((long)(length - 2), SeekOrigin.Current);
            }

            marker = reader.ReadUInt16();
            if ((marker & 0xFF00) != 0xFF00)
            {
                // When the next two bytes do not start with 0xFF, the stream is scanned forward
                // byte by byte for the next marker.
                marker = FindNextMarker(reader);
            }
        }
    }

    /// <summary>
    /// Returns true when the segment was fully consumed by a resolution reader, which tells
    /// ReadJpegInfo not to skip it by its length a second time.
    /// </summary>
    private static bool ReadResolutionSegment(ushort marker, BigEndianReader reader, ref PointF dpi)
    {
        if (marker == 0xFFE0)
        {
            ReadJfifResolution(reader, ref dpi);
            return true;
        }

        if (marker == 0xFFE1)
        {
            ReadExifResolution(reader, ref dpi);
            return true;
        }

        return false;
    }

    private static void ReadJfifResolution(BigEndianReader reader, ref PointF dpi)
    {
        ushort length = reader.ReadUInt16();
        // The seven skipped bytes come before the units byte. Together with the length, units and
        // two densities this reads 14 bytes of the segment, which is why 14 is subtracted below.
        reader.BaseStream.Seek(7L, SeekOrigin.Current);
        short units = reader.ReadByte();
        ushort densityX = reader.ReadUInt16();
        ushort densityY = reader.ReadUInt16();

        switch (units)
        {
            case 1:
                dpi = new PointF((float)densityX, (float)densityY);
                break;
            case 2:
                // Unit 2 is converted from per-centimeter to per-inch: a density of 118 gives
                // 299.72 dpi. Any unit other than 1 or 2 leaves dpi as it was.
                dpi = new PointF((float)(densityX * 2.54), (float)(densityY * 2.54));
                break;
        }

        reader.BaseStream.Seek((long)(length - 14), SeekOrigin.Current);
    }

    private static void ReadExifResolution(BigEndianReader reader, ref PointF dpi)
    {
        // The start is taken at the length field, and the segment length includes that field, so
        // start plus length is the first byte after the segment.
        long start = reader.BaseStream.Position;
        ushort length = reader.ReadUInt16();
        string identifier = new string(reader.ReadChars(6));

        if (identifier.StartsWith(""))
        {
            TiffInfoReader tiff = new TiffInfoReader(reader);
            // A resolution from this segment replaces dpi only when both axes are positive, so a
            // zero resolution here keeps any value from an earlier segment.
            if (tiff.DpiX() > 0d && tiff.DpiY() > 0d)
            {
                dpi = new PointF((float)tiff.DpiX(), (float)tiff.DpiY());
            }
        }

        // Jumping to the segment end by absolute position does not depend on how far
        // TiffInfoReader read.
        reader.BaseStream.Position = start + length;
    }

    private static ushort FindNextMarker(BigEndianReader reader)
    {
        short high;
        do
        {
            // Bytes are discarded until one equals 0xFF, and that byte with the one after it form
            // the marker: 0x12 0xFF 0xDA yields 0xFFDA.
            high = reader.ReadByte();
        } while ((high & 255) != 255);

        short low = reader.ReadByte();
        return (ushort)((ushort)(high << 8) | (ushort)low);
    }

    public static DpiRect ReadTiffInfoFromBytes(byte[] buffer)
    {
        return ReadTiffInfo(new MemoryStream(buffer));
    }

    public static DpiRect ReadTiffInfo(Stream stream)
    {
        // All of the parsing, including width, height and both resolutions, is done by
        // TiffInfoReader.
        TiffInfoReader tiff = new TiffInfoReader(stream);
        return DpiRect.Create(tiff.Width(), tiff.Height(), tiff.DpiX(), tiff.DpiY());
    }

    public static DpiRect ReadSizedImageInfoFromBytes(byte[] buffer)
    {
        return ReadSizedImageInfo(new MemoryStream(buffer));
    }

    public static DpiRect ReadSizedImageInfo(Stream stream)
    {
        PageContext3 context = new PageContext3(stream);
        SizeF size = context.GetSize();
        // The fractional size from PageContext3 is truncated toward zero, so a width of 100.9
        // becomes 100.
        return DpiRect.Create((int)size.Width, (int)context.GetSize().Height,
            (double)context.GetDpiX(), (double)context.GetDpiY());
    }

    public static DpiRect ReadWmfPlaceableBoundsFromBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return ReadWmfPlaceableBounds(ms);
        }
    }

    public static DpiRect ReadWmfPlaceableBounds(Stream stream)
    {
        BinaryReader br = new BinaryReader(stream);
        // One 16-bit value is skipped. The four that follow are byte-swapped by
        // FlagHelper.SwapBytes because they are stored with the high byte first.
        br.ReadUInt16();
        int top = FlagHelper.SwapBytes(br.ReadUInt16());
        int left = FlagHelper.SwapBytes(br.ReadUInt16());
        int bottom = FlagHelper.SwapBytes(br.ReadUInt16());
        int right = FlagHelper.SwapBytes(br.ReadUInt16());
        // The size in pixels comes from UnitConverter.ToPixels applied to the coordinate
        // differences. With top 0, left 0, bottom 200 and right 300, it converts 300 for width and
        // 200 for height.
        int width = UnitConverter.ToPixels((double)(right - left));
        int height = UnitConverter.ToPixels((double)(bottom - top));
        return DpiRect.FromCorners(left, top, right, bottom, width, height);
    }

    #endregion

    #region Utility methods for working with metafiles

    /// <summary>
    /// Classifies an EMF by its first record after the header. A buffer that is not EMF gives
    /// Invalid. If any of the three checks below fails the result is EmfOnly, and bit 0 of the EMF+
    /// header flags chooses between EmfPlusDual and EmfPlusOnly.
    /// </summary>
    public static MfMetafileType DetectMetafileType(byte[] buffer)
    {
        if (!IsEmfBytes(buffer))
        {
            return MfMetafileType.Invalid;
        }

        // check for Dual EMF+ file
        using (MemoryStream metafileStream = new MemoryStream(buffer))
        {
            BinaryReader br = new BinaryReader(metafileStream);
            br.ReadUInt32(); // record type
            uint headerSize = br.ReadUInt32();
            // The second field of the EMF header is its size, so seeking to it lands on the first
            // record after the header.
            br.BaseStream.Position = (long)headerSize;

            uint recordType = br.ReadUInt32();
            if (recordType != 70u) // comment record
            {
                return MfMetafileType.EmfOnly;
            }

            // If the buffer ends before these fields, BinaryReader throws, and the exception is
            // not caught here.
            br.ReadInt32(); // record size
            br.ReadInt32(); // data size
            int commentIdentifier = br.ReadInt32();
            if (commentIdentifier != 0x2B464D45) // "EMF+"
            {
                return MfMetafileType.EmfOnly;
            }

            int plusRecordType = br.ReadUInt16();
            if (plusRecordType != 0x4001) // EMF+ header record
            {
                return MfMetafileType.EmfOnly;
            }

            int plusFlags = br.ReadUInt16();
            if ((plusFlags & 1) != 1)
            {
                return MfMetafileType.EmfPlusOnly;
            }

            return MfMetafileType.EmfPlusDual;
        }
    }

    /// <summary>
    /// The plain WMF check runs before the placeable check, and only input matching neither reaches
    /// the EMF classification.
    /// </summary>
    public static MfMetafileType DetectWmfOrPlaceableType(byte[] buffer)
    {
        if (IsWmfBytes(buffer))
        {
            return MfMetafileType.Wmf;
        }
        else if (IsWmfPlaceableBytes(buffer))
        {
            return MfMetafileType.WmfPlaceable;
        }
        return DetectMetafileType(buffer);
    }

    public static MfMetafileType DetectMetafileTypeFromStream(Stream metafileStream)
    {
        // The stream is rewound to zero before reading and is not restored, so it is left after
        // the bytes Guard.ReadBytes consumed.
        metafileStream.Position = 0;
        return DetectWmfOrPlaceableType(Guard.ReadBytes(metafileStream, 512));
    }

    /// <summary>
    /// The header is read only to learn its size and the palette size, and the stream is rewound
    /// before ReadRecordBytes reads it again. With a 40-byte header, an 8-byte palette and a length
    /// of 1000, the data offset is 48 and 952 data bytes are requested.
    /// </summary>
    public static byte[] ReadPaddedBlock(BinaryReader reader, int length)
    {
        int initPos = (int)reader.BaseStream.Position;

        MetafileHeader2 header = new MetafileHeader2();
        header.Read(reader);
        reader.BaseStream.Position = initPos;

        int offsetToData = header.Size + header.GetColorTableSize();
        return ReadRecordBytes(reader, offsetToData, length - offsetToData);
    }

    /// <summary>
    /// Reads the header and palette from the current position, then jumps to offsetToData measured
    /// from that same starting point, so the pixel data can sit apart from the header.
    /// </summary>
    public static byte[] ReadRecordBytes(BinaryReader reader, int offsetToData, int length)
    {
        int initPos = (int)reader.BaseStream.Position;

        MetafileHeader2 header = new MetafileHeader2();
        header.Read(reader);
        byte[] palette = reader.ReadBytes(header.GetColorTableSize());
        reader.BaseStream.Position = initPos + offsetToData;

        return ComposeRecordData(header, palette, reader, length);
    }

    internal static byte[] ComposeWithPalette(MetafileHeader2 header, ColorValue[] palette, BinaryReader reader, int length)
    {
        return ComposeRecordData(header, PaletteToBytes(palette), reader, length);
    }

    /// <summary>
    /// Each palette entry becomes four bytes in blue, green, red order with a zero fourth byte, so
    /// two entries give 8 bytes.
    /// </summary>
    private static byte[] PaletteToBytes(ColorValue[] palette)
    {
        byte[] bytes = new byte[palette.Length * 4];
        for (int i = 0; i < palette.Length; i++)
        {
            bytes[4 * i] = (byte)palette[i].GetBlue();
            bytes[4 * i + 1] = (byte)palette[i].GetGreen();
            bytes[4 * i + 2] = (byte)palette[i].GetRed();
            bytes[4 * i + 3] = 0;
        }
        return bytes;
    }

    internal static byte[] ComposeRecordData(MetafileHeader2 header, byte[] palette, BinaryReader reader, int length)
    {
        // The block is laid out as 14 bytes for the file header, then the info header and then the
        // palette. A 40-byte header with an 8-byte palette puts the data at 62, and FileSize
        // becomes 62 plus length.
        int offsetToData = 14 + header.Size + palette.Length;
        byte[] buffer = new byte[offsetToData + length];
        MemoryStream ms = new MemoryStream(buffer);

        try
        {
            BinaryWriter bw = new BinaryWriter(ms);
            MetafileRecordHeader fileHeader = new MetafileRecordHeader();
            fileHeader.FileSize = (uint)(offsetToData + length);
            fileHeader.DataOffset = (uint)offsetToData;
            fileHeader.Write(bw);
            // The header is written back as it was read, so any size and resolution fields it
            // carries pass through unchanged.
            header.Write(bw);
            bw.Write(palette);
            bw.Flush();
            // The pixel bytes are read straight into the fixed buffer after the headers. If the
            // reader has fewer than length bytes left, the tail of the buffer stays zero.
            reader.Read(buffer, offsetToData, length);
            return buffer;
        }
        finally
        {
            if (ms != null) ms.Dispose();
        }
    }

    public static byte[] BuildDibFile(int width, int height, int xPixelsPerMeter, int yPixelsPerMeter,
        int planes, int bitCount, int rowLength, byte[] pixels)
    {
        // Only one plane at one bit per pixel is accepted. Any other value throws
        // InvalidOperationException before anything is allocated.
        if (planes != 1)
        {
            throw new InvalidOperationException("");
        }

        if (bitCount != 1)
        {
            throw new InvalidOperationException("");
        }

        int fileSize = 62 + pixels.Length * 2;
        byte[] buffer = new byte[fileSize];
        MemoryStream ms = new MemoryStream(buffer);

        try
        {
            BinaryWriter bw = new BinaryWriter(ms);
            MetafileRecordHeader fileHeader = new MetafileRecordHeader();
            fileHeader.FileSize = (uint)fileSize;
            // 62 is the data offset written into the file header. Pixel rows are copied into the
            // buffer starting there, after the header and the two palette entries.
            fileHeader.DataOffset = 62u;
            fileHeader.Write(bw);

            MetafileHeader2 header = new MetafileHeader2();
            header.Width = width;
            header.Height = height;
            header.Planes = (ushort)planes;
            header.BitCount = (ushort)bitCount;
            header.XPixelsPerMeter = xPixelsPerMeter;
            header.YPixelsPerMeter = yPixelsPerMeter;
            header.Write(bw);

            // two-entry palette: black and white
            bw.Write(0);
            bw.Write(16777215);
            bw.Flush();

            int alignedRowLength = Guard.AlignUp((long)rowLength, 4);
            // Padding is the gap between the aligned row length returned by Guard.AlignUp and
            // rowLength. Each output row is followed by that many zero bytes.
            int padding = alignedRowLength - rowLength;
            int index = (int)fileHeader.DataOffset;

            // rows are stored bottom-up
            for (int row = height - 1; row >= 0; row--)
            {
                for (int col = 0; col < rowLength; col++)
                {
                    buffer[index] = pixels[row * rowLength + col];
                    index++;
                }

                for (int pad = 0; pad < padding; pad++)
                {
                    buffer[index] = 0;
                    index++;
                }
            }

            return buffer;
        }
        finally
        {
            if (ms != null) ms.Dispose();
        }
    }

    /// <summary>
    /// Builds a simple WMF header
    /// </summary>
    /// <param name="content">Content that goes after the header</param>
    /// <param name="bounds">Bounding box and resolution of the content</param>
    public static byte[] PrependPlaceableHeader(byte[] content, DpiRect bounds)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            // The header is 22 bytes: two key words, the handle word, four bounding-box words, the
            // resolution word, two reserved words and the checksum. StripPlaceableHeader removes
            // exactly this length.
            BinaryWriter bw = new BinaryWriter(ms, Encoding.Unicode);
            int checkSum = 0;

            // key
            bw.Write((ushort)0xCDD7);
            checkSum ^= 0xCDD7;
            bw.Write((ushort)0x9AC6);
            checkSum ^= 0x9AC6;
            // hwmf
            bw.Write((Int16)0);
            checkSum ^= 0;
            // bounding box
            bw.Write((Int16)bounds.X());
            checkSum ^= bounds.X();
            bw.Write((Int16)bounds.Y());
            checkSum ^= bounds.Y();
            bw.Write((Int16)bounds.Right());
            checkSum ^= bounds.Right();
            bw.Write((Int16)bounds.Bottom());
            checkSum ^= bounds.Bottom();
            // inch
            bw.Write((Int16)bounds.DpiX());
            checkSum ^= (int)bounds.DpiX();
            // reserved
            bw.Write((Int16)0);
            checkSum ^= 0;
            // reserved
            bw.Write((Int16)0);
            checkSum ^= 0;
            // check sum
            bw.Write((ushort)checkSum);

            bw.Write(content);

            return ms.ToArray();
        }
    }

    public static byte[] StripPlaceableHeader(byte[] buffer)
    {
        // A buffer shorter than the six bytes the placeable probe reads makes it throw. Input
        // without the signature is returned as the same array, not a copy.
        if (IsWmfPlaceableBytes(buffer))
        {
            byte[] newBuffer = new byte[buffer.Length - 22];
            Array.Copy(buffer, 22, newBuffer, 0, newBuffer.Length);
            return newBuffer;
        }
        else
        {
            return buffer;
        }
    }

    public static byte[] WrapBitmapAsWmf(byte[] bitmapData)
    {
        MemoryStream source = new MemoryStream(bitmapData);
        BinaryReader br = new BinaryReader(source);
        MetafileRecordHeader fileHeader = new MetafileRecordHeader();
        fileHeader.Read(br);
        MetafileHeader2 header = new MetafileHeader2();
        header.Read(br);
        // Seeking back 40 bytes leaves the stream right after the file header, so the DIB copied
        // below includes the info header that was just read.
        source.Seek(-40L, SeekOrigin.Current);

        // everything after the bitmap file header
        byte[] dib = new byte[bitmapData.Length - 14];
        source.Read(dib, 0, dib.Length);
        // The stretch record takes 26 bytes before the DIB: a 6-byte record header and 20 bytes of
        // parameters. Adding 1 before halving rounds up to whole words, so a 1001-byte DIB needs
        // 514 words.
        int dibRecordWords = (dib.Length + 26 + 1) / 2;

        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        // metafile header
        bw.Write((ushort)1);
        bw.Write((ushort)9);
        bw.Write((ushort)0x0300);
        // The total size in words is 30 fixed words (the 9-word header plus the four records
        // before the stretch), then the stretch record, then the 4-word restore and the 3-word end
        // record.
        bw.Write((uint)(30 + dibRecordWords + 4 + 3));
        bw.Write((ushort)0);
        // The largest record is the stretch record, so its size is stored as the maximum record
        // size, and the zero parameter count after it is what IsWmfStream requires.
        bw.Write((uint)dibRecordWords);
        bw.Write((ushort)0);

        // set map mode
        bw.Write(4u);
        bw.Write((ushort)0x0103);
        bw.Write((ushort)8);

        // set window origin
        bw.Write(5u);
        bw.Write((ushort)0x020B);
        bw.Write((ushort)0);
        bw.Write((ushort)0);

        // set window extent
        bw.Write(5u);
        bw.Write((ushort)0x020C);
        bw.Write((ushort)(header.Height + 1));
        bw.Write((ushort)(header.Width + 1));

        // save device context
        bw.Write(3u);
        bw.Write((ushort)0x001E);

        // set stretch mode
        bw.Write(4u);
        bw.Write((ushort)0x0107);
        bw.Write((ushort)4);

        // stretch DIB
        bw.Write((uint)dibRecordWords);
        bw.Write((ushort)0x0B41);
        bw.Write(13369376u);
        // Source and destination extents are both the bitmap's own height and width with zero
        // origins, so the image is drawn at its stored size.
        bw.Write((ushort)header.Height);
        bw.Write((ushort)header.Width);
        bw.Write((ushort)0);
        bw.Write((ushort)0);
        bw.Write((ushort)header.Height);
        bw.Write((ushort)header.Width);
        bw.Write((ushort)0);
        bw.Write((ushort)0);
        bw.Write(dib);
        // An odd-length DIB gets one pad byte so the record fills the whole number of words
        // counted in dibRecordWords.
        if (Guard.IsOdd((long)dib.Length))
        {
            bw.Write((byte)0);
        }

        // restore device context
        bw.Write(4u);
        bw.Write((ushort)0x0127);
        // 65535 is -1 as a 16-bit value.
        bw.Write((ushort)65535);

        // end of file
        bw.Write(3u);
        bw.Write((ushort)0);
        // Closing the writer also closes the MemoryStream, but ToArray still returns its contents
        // after closing.
        bw.Close();

        return ms.ToArray();
    }

    public static byte[] CreateBlankWmf(int width, int height)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        // metafile header
        bw.Write((ushort)1);
        bw.Write((ushort)9);
        bw.Write((ushort)0x0300);
        // 26 words cover the 9-word header, the 4-word and two 5-word records and the 3-word end
        // record. The largest record, 5 words, is stored as the maximum record size.
        bw.Write(26u);
        bw.Write((ushort)0);
        bw.Write(5u);
        bw.Write((ushort)0);

        // set map mode
        bw.Write(4u);
        bw.Write((ushort)0x0103);
        bw.Write((ushort)8);

        // set window origin
        bw.Write(5u);
        bw.Write((ushort)0x020B);
        bw.Write((ushort)0);
        bw.Write((ushort)0);

        // set window extent
        bw.Write(5u);
        bw.Write((ushort)0x020C);
        bw.Write((ushort)(width + 1));
        bw.Write((ushort)(height + 1));

        // end of file
        bw.Write(3u);
        bw.Write((ushort)0);
        bw.Close();

        return ms.ToArray();
    }

    public static Graphics GetGraphicsFromImage(Image image)
    {
        // The caller owns the returned Graphics and must dispose it. Graphics.FromImage throws for
        // images with an indexed pixel format.
        Graphics g = Graphics.FromImage(image);
        return g;
    }

    public static bool ExceedsMemoryLimit(int width, int height)
    {
        // The test is strictly greater-than, so a pixel count equal to the limit does not exceed
        // it.
        return width * height > 20971520;
    }

    #endregion

    #region Conversion Methods

    public static StringCollection ExtractMetafileComments(byte[] buffer)
    {
        // A placeable WMF is also detected as Wmf, so it reaches MetafileStringReader with its
        // placeable header still attached.
        FileFormat fmt = DetectFormat(buffer);

        switch (fmt)
        {
            case FileFormat.Emf:
                return EmfCommentExtractor.ExtractComments(buffer);

            case FileFormat.Wmf:
                return MetafileStringReader.ReadStrings(buffer);
        }

        // Any format other than EMF or WMF, including Unknown, yields null rather than an empty
        // collection.
        return null;
    }

    #endregion

    #region Signature Detection Methods

    public static bool IsSpireBinaryBytes(byte[] buffer)
    {
        return TiffInfoReader.IsTiff(buffer);
    }

    public static bool IsSpireBinaryStream(Stream stream)
    {
        return TiffInfoReader.IsTiff(stream);
    }

    public static bool IsJpegBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsJpegStream(ms);
        }
    }

    public static bool IsJpegStream(Stream stream)
    {
        // The readers in these probes are never disposed, because disposing a BinaryReader would
        // close the caller's stream.
        BinaryReader br = new BinaryReader(stream);
        uint thisid = br.ReadUInt16();

        // A little-endian read of the two bytes FF D8 yields 0xd8ff, so this checks the first two
        // bytes in file order. A stream under two bytes throws instead of returning false.
        if (thisid != 0xd8ff)
        {
            return false;
        }
        return true;
    }

    public static bool IsPngBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsPngStream(ms);
        }
    }

    public static bool IsPngStream(Stream stream)
    {
        BinaryReader br = new BinaryReader(stream);
        uint first = br.ReadUInt32();

        // The signature is checked as two little-endian 32-bit reads, and the second four bytes
        // are read only when the first four match.
        if (first != 0x474E5089)
        {
            return false;
        }

        uint second = br.ReadUInt32();
        return second == 0x0A1A0A0D;
    }

    /// <summary>
    /// Verifies the image is a BMP.
    /// </summary>
    /// <param name="buffer">Buffer containing image data</param>
    /// <returns>True if image is valid BMP</returns>
    public static bool IsBmpBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsBmpStream(ms);
        }
    }

    public static bool IsBmpStream(Stream stream)
    {
        BinaryReader br = new BinaryReader(stream);

        uint id = br.ReadUInt16();
        if (id != 19778)
        {
            return false;
        }

        uint fileSize = br.ReadUInt32();
        br.ReadUInt32(); // reserved
        uint dataOffset = br.ReadUInt32();

        // A file size of zero skips the offset check. Otherwise a data offset past the stated file
        // size rejects the data.
        if (fileSize != 0 && dataOffset > fileSize)
        {
            return false;
        }

        uint headerSize = br.ReadUInt32();
        // A 12-byte core header stores width and height as 16-bit values, so both fit in one
        // 32-bit read. Any other header must be at least 16 bytes to hold the fields read below.
        bool isCoreHeader = headerSize == 12;

        if (!isCoreHeader && headerSize < 16)
        {
            return false;
        }

        if (!isCoreHeader)
        {
            br.ReadInt32(); // width
            br.ReadInt32(); // height
        }
        else
        {
            br.ReadUInt32(); // width and height
        }

        uint planes = br.ReadUInt16();
        if (planes != 1)
        {
            return false;
        }

        uint bitCount = br.ReadUInt16();
        // A 40-byte header with one plane and 24 bits per pixel passes. Any bit count outside
        // these six values fails.
        return bitCount == 1 || bitCount == 4 || bitCount == 8
            || bitCount == 16 || bitCount == 24 || bitCount == 32;
    }

    public static bool IsGifBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsGifStream(ms);
        }
    }

    public static bool IsGifStream(Stream stream)
    {
        BinaryReader br = new BinaryReader(stream);
        // Four bytes are read but only the low three are compared, so the check covers the first
        // three bytes and a three-byte stream throws.
        int sig = br.ReadInt32() & 0xffffff;
        return sig == 0x464947;
    }

    public static bool IsTiffBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsTiffStream(ms);
        }
    }

    public static bool IsTiffStream(Stream stream)
    {
        BinaryReader br = new BinaryReader(stream);
        // Ten bytes are skipped before the byte-swapped 16-bit value that decides the match.
        br.ReadUInt16();
        br.ReadUInt16();
        br.ReadUInt16();
        br.ReadUInt16();
        br.ReadUInt16();

        int opcode = FlagHelper.SwapBytes(br.ReadUInt16());
        if (opcode == 0x0111)
        {
            return true;
        }

        if (opcode != 0x0011)
        {
            return false;
        }

        // When the first value is 0x0011, the next swapped word must be 0x02FF for a match.
        int version = FlagHelper.SwapBytes(br.ReadUInt16());
        return version == 0x02FF;
    }

    public static bool IsDibBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            BinaryReader br = new BinaryReader(ms);
            // Only the low 16 bits of the header size are read and compared.
            uint headerSize = br.ReadUInt16();
            return headerSize == 40;
        }
    }

    public static bool IsWmfBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsWmfStream(ms);
        }
    }

    public static bool IsWmfStream(Stream stream)
    {
        // Eighteen bytes is exactly what the checks below read, so a shorter stream returns false
        // here instead of throwing.
        if (stream.Length < 18) return false;

        BinaryReader br = new BinaryReader(stream);
        int type = br.ReadInt16();

        // memory or disk metafile
        if (type != 0 && type != 1)
        {
            return false;
        }

        int headerSize = br.ReadInt16();
        if (headerSize != 9)
        {
            return false;
        }

        // Version, total size, object count and maximum record size are skipped, and only the
        // parameter count that follows them is checked.
        br.ReadInt16();
        br.ReadInt32();
        br.ReadInt16();
        br.ReadInt32();
        int parameterCount = br.ReadInt16();

        return parameterCount == 0;
    }

    public static bool IsWmfPlaceableBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsWmfPlaceableStream(ms);
        }
    }

    public static bool IsWmfPlaceableStream(Stream wmfStream)
    {
        BinaryReader br = new BinaryReader(wmfStream);
        // The first four bytes must equal the key PrependPlaceableHeader writes, and the handle
        // word after it must be zero.
        if (br.ReadUInt32() != 0x9AC6CDD7)
        {
            return false;
        }

        int hwmf = br.ReadInt16();
        return hwmf == 0;
    }

    public static bool IsWmfAnyBytes(byte[] buffer)
    {
        // The plain WMF check runs first. The placeable check runs only when it fails.
        if (!IsWmfBytes(buffer))
        {
            return IsWmfPlaceableBytes(buffer);
        }
        return true;
    }

    public static bool IsEmfBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsEmfStream(ms);
        }
    }

    public static bool IsEmfStream(Stream stream)
    {
        BinaryReader br = new BinaryReader(stream);
        // The first record must have type 1. The signature is then read from absolute offset 40 of
        // the stream.
        uint recordType = br.ReadUInt32();

        if (recordType != 1)
        {
            return false;
        }

        br.BaseStream.Position = 40;
        uint signature = br.ReadUInt32();
        return signature == 0x464D4520;
    }

    public static bool IsEmfOrWmf(FileFormat format)
    {
        return format == FileFormat.Wmf || format == FileFormat.Emf;
    }

    public static bool IsEmfOrWmfBytes(byte[] buffer)
    {
        // Placeable WMF input also counts, because DetectFormat reports it as Wmf.
        return IsEmfOrWmf(DetectFormat(buffer));
    }

    public static bool IsPdfStream(Stream stream)
    {
        // The PDF check looks only at the first four bytes returned by Guard.ReadBytes.
        return IsPdfBytes(Guard.ReadBytes(stream, 4));
    }

    public static bool IsPdfBytes(byte[] buffer)
    {
        if (buffer == null)
        {
            return false;
        }

        // A buffer shorter than four bytes throws IndexOutOfRangeException rather than returning
        // false.
        return buffer[0] == 37 && buffer[1] == 80 && buffer[2] == 68 && buffer[3] == 70;
    }

    public static bool IsNamedSignatureBytes(byte[] buffer)
    {
        using (MemoryStream ms = new MemoryStream(buffer))
        {
            return IsNamedSignatureStream(ms);
        }
    }

    public static bool IsNamedSignatureStream(Stream stream)
    {
        NamedSignatureReader reader = new NamedSignatureReader(stream);
        reader.ReadHeader();
        // NamedSignatureReader must read its header before HasSignature is asked about either of
        // the two signatures.
        return reader.HasSignature("") || reader.HasSignature("");
    }
    #endregion

    #region Utilty conversion

    internal static double PixelsPerMeterToDpi(long pixelsPerMeter)
    {
        // Dividing by the inches-per-meter value gives dots per inch, so 3780 gives about 96.01.
        return (pixelsPerMeter / dInchInMM);
    }

    internal static int DpiToPixelsPerMeter(double dpi)
    {
        // The product is truncated, so 96 dpi gives 3779 rather than 3780, and converting back
        // gives about 95.99.
        return (int)(dpi * dInchInMM);
    }

    #endregion
}
