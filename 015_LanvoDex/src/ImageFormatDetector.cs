/*
 * Identifies image and metafile formats from their leading bytes, reads each format's pixel size
 * and resolution into an ImageMetrics, and builds bitmap and metafile byte sequences.
 * DetectStreamFormat runs a fixed series of signature predicates against one stream and rewinds to
 * the caller's position after every probe. The FileFormat it returns then selects a reader in
 * LoadImage(Stream, FileFormat). The byte-array entry points wrap their input in a MemoryStream
 * and go through the stream versions. EncodeWithHeader adds a 22-byte prefix to a metafile, and
 * StripHeader removes a prefix of that same size.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class ImageFormatDetector
{
    /// <summary>
    /// Divisor that turns a per-meter count into a per-inch count; UnitsToMeters and MetersToUnits
    /// use the same literal.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;

    /// <summary>
    ///   DPI support
    /// </summary>
    public const float DefaultDpi = 96f;

    public const int PrintDpi = 300;

    /// <summary>
    /// Every member is static, so the private constructor keeps the class from being instantiated.
    /// </summary>
    private ImageFormatDetector()
    {
    }

    public static FileFormat DetectFormat(byte[] bytes)
    {
        // Null and empty input both give Unknown without probing, so DetectStreamFormat is only
        // reached with at least one byte.
        if (bytes == null)
            return FileFormat.Unknown;

        if (bytes.Length != 0)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return DetectStreamFormat(stream);
            }
        }

        return FileFormat.Unknown;
    }

    /// <summary>
    /// Every bitmap from here is 32-bit ARGB tagged at DefaultDpi. CloneBitmap overwrites that
    /// resolution with the source's.
    /// </summary>
    internal static Bitmap CreateBitmap(int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height, global::System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        bitmap.SetResolution(DefaultDpi, DefaultDpi);
        return bitmap;
    }

    internal static Bitmap CloneBitmap(Bitmap source)
    {
        Bitmap bitmap = CreateBitmap(source.Width, source.Height);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        // The clear runs before the draw, so transparent or partly transparent source pixels end
        // up composited onto white. The graphics object is disposed as the method returns, and the
        // caller owns the returned bitmap.
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            graphics.DrawImage(source, 0, 0);
            return bitmap;
        }
    }

    public static FileFormat DetectStreamFormat(Stream stream)
    {
        // Empty or null streams are rejected before any probe reads, so the predicates below never
        // start on a zero-length stream.
        if (stream == null || stream.Length == 0)
            return FileFormat.Unknown;

        // Each probe reads from wherever the stream currently is, and some jump to absolute
        // offsets. Restoring this saved position after every probe lets the next one start from
        // the same place. The first probe that matches decides the result, so reordering these
        // blocks changes what mixed or ambiguous input is reported as.
        long position = stream.Position;
        try
        {
            bool matched = IsWmfHeaderStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Wmf;

            matched = IsWmfPlaceableStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Wmf;

            // A match from IsGifStream is reported as Emf.
            matched = IsGifStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Emf;

            matched = IsJpegStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Jpeg;

            matched = IsPngStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Png;

            matched = IsBmpStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Bmp;

            // A match from IsWmfStream is reported as MacPICT.
            matched = IsWmfStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.MacPICT;

            // A match from HasSignature24 is reported as Gif, one from IsEpsStream as Tiff, and
            // one from IsPdfStream as Svg.
            matched = HasSignature24(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Gif;

            matched = IsEpsStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Tiff;

            matched = IsPdfStreamHeader(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Pdf;

            matched = IsPdfStream(stream);
            stream.Position = position;
            if (matched)
                return FileFormat.Svg;
        }
        catch (Exception)
        {
        }
        // Any exception thrown by a probe, such as a read past the end of a short stream, is
        // swallowed here. The stream is then rewound and Unknown returned.
        stream.Position = position;
        return FileFormat.Unknown;
    }

    public static FileFormat DetectFormatByExtension(string path)
    {
        // Only the extension text is used, so a file whose name does not match its content is
        // classified by its name.
        return FileFormatExtensions.FromExtension(Path.GetExtension(path));
    }

    public static ImageMetrics LoadImage(string path)
    {
        ImageMetrics result;
        // The file is opened for reading only long enough to gather metrics. FileMode.Open throws
        // if the path does not exist.
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            result = LoadImageFromStream(stream);
        }
        return result;
    }

    public static ImageMetrics LoadImageFromStream(Stream stream)
    {
        return LoadImage(stream, DetectStreamFormat(stream));
    }

    public static ImageMetrics LoadImageFromBytes(byte[] bytes)
    {
        return LoadImage(bytes, DetectFormat(bytes));
    }

    public static ImageMetrics LoadImage(byte[] bytes, FileFormat format)
    {
        return LoadImage(new MemoryStream(bytes), format);
    }

    public static ImageMetrics LoadImage(Stream stream, FileFormat format)
    {
        // Each reader moves the stream, often to absolute offsets. Restoring the entry position
        // afterwards lets the caller reuse the stream.
        long position = stream.Position;
        ImageMetrics image;
        switch (format)
        {
            case FileFormat.Gif:
                image = ReadGifStream(stream);
                break;
            case FileFormat.Tiff:
                image = ReadEpsImage(stream);
                break;
            case FileFormat.Png:
                image = ReadPngImage(stream);
                break;
            case FileFormat.Jpeg:
                image = ReadJpegImage(stream);
                break;
            case FileFormat.Bmp:
                image = LoadBmpStream(stream);
                break;
            case FileFormat.Emf:
            case FileFormat.Wmf:
                image = ReadSvgImage(stream);
                break;
            case FileFormat.MacPICT:
                image = ReadWmfPlaceable(stream);
                break;
            // Unknown and any format without a reader get a placeholder 100 x 100 image at 96 DPI
            // instead of an exception.
            default:
                image = ImageMetrics.Create(100, 100, 96.0, 96.0);
                break;
        }
        stream.Position = position;
        return image;
    }

    public static MfMetafileType DetectEmfType(byte[] bytes)
    {
        // IsGifBytes acts as the gate for the EMF path here. Input that fails it is reported as
        // Invalid.
        if (IsGifBytes(bytes))
        {
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                BinaryReader binaryReader = new BinaryReader(memoryStream);
                binaryReader.ReadUInt32();
                // The second 32-bit value is used as the byte offset of the first record after the
                // header, so the reader jumps straight to that record.
                uint headerSize = binaryReader.ReadUInt32();
                binaryReader.BaseStream.Position = headerSize;
                uint recordType = binaryReader.ReadUInt32();
                // The dual-or-plus distinction is drawn only when the first record and the
                // following identifier both match fixed values. Any mismatch falls through to
                // EmfOnly.
                if (recordType == 70)
                {
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt32();
                    int identifier = binaryReader.ReadInt32();
                    if (identifier == 726027589)
                    {
                        ushort plusRecordType = binaryReader.ReadUInt16();
                        if (plusRecordType == 16385)
                        {
                            ushort flags = binaryReader.ReadUInt16();
                            // Bit 0 of the flags word decides the result: set gives EmfPlusDual,
                            // clear gives EmfPlusOnly.
                            return ((flags & 1) == 1) ? MfMetafileType.EmfPlusDual : MfMetafileType.EmfPlusOnly;
                        }
                    }
                }
                return MfMetafileType.EmfOnly;
            }
        }
        return MfMetafileType.Invalid;
    }

    public static MfMetafileType DetectMetafileType(byte[] bytes)
    {
        // The two WMF checks run before the EMF one, and the first match wins.
        if (IsWmfHeaderBytes(bytes))
        {
            return MfMetafileType.Wmf;
        }
        if (IsWmfPlaceableBytes(bytes))
        {
            return MfMetafileType.WmfPlaceable;
        }
        return DetectEmfType(bytes);
    }

    public static MfMetafileType DetectMetafileTypeFromStream(Stream stream)
    {
        // The stream is rewound to its absolute start, whatever position the caller left it at.
        // Only a 512-byte prefix read by NameComparer.ReadBytes is classified.
        stream.Position = 0L;
        return DetectMetafileType(NameComparer.ReadBytes(stream, 512));
    }

    public static byte[] ReadPlaceableImage(BinaryReader reader, int length)
    {
        // The info header is read once only to learn its size and palette length, then the reader
        // is rewound so ReadWrappedImage can read it again from the same start. Example: Size 40
        // and a 1024-byte palette give an offset of 1064, so a length of 5000 leaves 3936 bytes of
        // pixel data.
        int position = (int)reader.BaseStream.Position;
        var infoHeader = new BitmapInfoHeader();
        infoHeader.Read(reader);
        reader.BaseStream.Position = position;
        var offset = infoHeader.Size + infoHeader.GetPaletteByteCount();
        return ReadWrappedImage(reader, offset, length - offset);
    }

    public static byte[] ReadWrappedImage(BinaryReader reader, int dataOffset, int dataLength)
    {
        var position = (int)reader.BaseStream.Position;
        var infoHeader = new BitmapInfoHeader();
        infoHeader.Read(reader);
        var palette = reader.ReadBytes(infoHeader.GetPaletteByteCount());
        // The pixel data is located relative to the start of the info header, not to where the
        // palette read stopped.
        reader.BaseStream.Position = position + dataOffset;
        return AssembleImage(infoHeader, palette, reader, dataLength);
    }

    internal static byte[] AssembleWithPalette(BitmapInfoHeader infoHeader, Color2[] palette, BinaryReader reader, int dataLength)
    {
        return AssembleImage(infoHeader, PaletteToBytes(palette), reader, dataLength);
    }

    private static byte[] PaletteToBytes(Color2[] palette)
    {
        // Each palette entry becomes four bytes in blue, green, red, zero order. The fourth byte
        // is always written as 0.
        byte[] array = new byte[(palette.Length * 4)];
        for (int i = 0; i < palette.Length; i++)
        {
            array[4 * i] = (byte)palette[i].Blue();
            array[4 * i + 1] = (byte)palette[i].Green();
            array[4 * i + 2] = (byte)palette[i].Red();
            array[4 * i + 3] = 0;
        }
        return array;
    }

    internal static byte[] AssembleImage(BitmapInfoHeader infoHeader, byte[] palette, BinaryReader reader, int dataLength)
    {
        // The 14 counts the file header that precedes the info header. Example: a 40-byte info
        // header with a 1024-byte palette gives pixel data at offset 1078.
        int headerLength = 14 + infoHeader.Size + palette.Length;
        long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
        // The requested length is clamped to the bytes left in the reader, never below zero. A
        // truncated source therefore yields a shorter array instead of a buffer with trailing
        // unread zeros.
        dataLength = (int)System.Math.Min((long)dataLength, System.Math.Max(0L, remaining));
        byte[] array = new byte[headerLength + dataLength];
        using (MemoryStream memoryStream = new MemoryStream(array))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            BitmapFileHeader fileHeader = new BitmapFileHeader();
            fileHeader.FileSize = (uint)(headerLength + dataLength);
            fileHeader.BitsOffset = (uint)headerLength;
            fileHeader.Write(binaryWriter);
            infoHeader.Write(binaryWriter);
            binaryWriter.Write(palette);
            binaryWriter.Flush();
            // The headers fill the array up to headerLength first, and the pixel bytes are then
            // read straight into the rest of it.
            reader.Read(array, headerLength, dataLength);
            return array;
        }
    }

    public static byte[] BuildBitmapBytes(int width, int height, int xPelsPerMeter, int yPelsPerMeter, int planes, int bitCount, int stride, byte[] data)
    {
        // Only single-plane, 1-bit input is accepted. Anything else throws before a buffer is
        // allocated.
        if (planes != 1)
        {
            throw new InvalidOperationException("");
        }
        if (bitCount != 1)
        {
            throw new InvalidOperationException("");
        }
        // 62 bytes are reserved for the headers and the two four-byte palette entries written
        // below. The pixel area is sized at twice the input length, and BitsOffset matches the 62.
        int length = 62 + data.Length * 2;
        byte[] array = new byte[length];
        using (MemoryStream memoryStream = new MemoryStream(array))
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            BitmapFileHeader fileHeader = new BitmapFileHeader();
            fileHeader.FileSize = (uint)length;
            fileHeader.BitsOffset = 62u;
            fileHeader.Write(binaryWriter);
            BitmapInfoHeader infoHeader = new BitmapInfoHeader();
            infoHeader.Width = width;
            infoHeader.Height = height;
            infoHeader.Planes = (ushort)planes;
            infoHeader.BitCount = (ushort)bitCount;
            infoHeader.XPelsPerMeter = xPelsPerMeter;
            infoHeader.YPelsPerMeter = yPelsPerMeter;
            infoHeader.Write(binaryWriter);
            binaryWriter.Write(0);
            binaryWriter.Write(16777215);
            binaryWriter.Flush();
            // Each row is padded up to a multiple of 4 bytes. Example: a stride of 3 aligns to 4,
            // so one zero byte follows each row.
            int alignedStride = (int)NameComparer.AlignUp((long)stride, 4);
            int padding = alignedStride - stride;
            int offset = (int)fileHeader.BitsOffset;
            // Rows are copied from the last input row to the first, so the output is stored
            // bottom-up.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < stride; column++)
                {
                    int index = row * stride + column;
                    array[offset] = data[index];
                    offset++;
                }
                for (int k = 0; k < padding; k++)
                {
                    array[offset] = 0;
                    offset++;
                }
            }
        }
        return array;
    }

    public static ImageMetrics LoadBmpFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return LoadBmpStream(memoryStream);
        }
    }

    public static ImageMetrics LoadBmpStream(Stream stream)
    {
        // The reader skips the 14-byte file header and starts at the info header.
        stream.Position = 14L;
        BinaryReader binaryReader = new BinaryReader(stream);
        var infoHeader = new BitmapInfoHeader();
        infoHeader.Read(binaryReader);
        // The absolute value of the height is taken because a negative BMP height only marks
        // top-down row order. Per-meter resolutions become per-inch through UnitsToMeters, e.g.
        // 3780 gives about 96.01.
        return ImageMetrics.Create(infoHeader.Width, System.Math.Abs(infoHeader.Height), UnitsToMeters((long)infoHeader.XPelsPerMeter), UnitsToMeters((long)infoHeader.YPelsPerMeter));
    }

    public static ImageMetrics LoadGifFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadGifStream(memoryStream);
        }
    }

    public static ImageMetrics ReadGifStream(Stream stream)
    {
        // Width and height are the two 16-bit values starting at byte 6. The resolution is
        // reported as 0 because none is read.
        stream.Position = 6L;
        BinaryReader binaryReader = new BinaryReader(stream);
        ushort width = binaryReader.ReadUInt16();
        ushort height = binaryReader.ReadUInt16();
        return ImageMetrics.Create(width, height, 0.0, 0.0);
    }

    public static ImageMetrics LoadPngFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadPngImage(memoryStream);
        }
    }

    public static ImageMetrics ReadPngImage(Stream stream)
    {
        BinaryValueReader reader = new BinaryValueReader(stream);
        // The reader skips the 8-byte signature and then walks the chunks, each laid out as a
        // length, a 4-character type, the data and a 4-byte trailer.
        stream.Position = 8L;
        int width = 0;
        int height = 0;
        double dpiX = 0.0;
        double dpiY = 0.0;
        bool done = false;
        uint chunkLength = 0u;
        string chunkType = "";
        while (stream.Position < stream.Length)
        {
            chunkLength = reader.ReadUnsignedInt();
            chunkType = new string(reader.ReadChars(4));
            switch (chunkType)
            {
                case "IHDR":
                    width = reader.ReadSignedInt();
                    height = reader.ReadSignedInt();
                    // The reader steps back over the 8 bytes just read, so the shared seek below
                    // skips this chunk's data and trailer exactly.
                    stream.Seek(-8L, SeekOrigin.Current);
                    break;
                case "pHYs":
                    {
                        long pixelsPerUnitX = reader.ReadUnsignedInt();
                        long pixelsPerUnitY = reader.ReadUnsignedInt();
                        short unit = reader.ReadByte();
                        // Unit 1 means the counts are per meter. For any other unit the resolution
                        // stays 0. The scan stops after the first pHYs whatever its unit, so the
                        // extra 9 bytes read here are never a problem for a later chunk.
                        if (unit == 1)
                        {
                            dpiX = UnitsToMeters(pixelsPerUnitX);
                            dpiY = UnitsToMeters(pixelsPerUnitY);
                        }
                        done = true;
                        break;
                    }
                case "IEND":
                    done = true;
                    break;
            }
            // The reader skips the chunk's data plus its 4-byte trailer. Width and height stay 0
            // if no IHDR chunk comes before the loop ends.
            stream.Seek((long)chunkLength + 4L, SeekOrigin.Current);

            if (done)
            {
                break;
            }
        }
        return ImageMetrics.Create(width, height, dpiX, dpiY);
    }

    public static ImageMetrics LoadJpegFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadJpegImage(memoryStream);
        }
    }

    public static ImageMetrics ReadJpegImage(Stream stream)
    {
        BinaryValueReader reader = new BinaryValueReader(stream);
        // The first two bytes are skipped unread.
        reader.ReadUnsignedShort();
        ushort marker = reader.ReadUnsignedShort();
        PointF resolution = PointF.Empty;
        // The loop walks segments until it reaches a marker in the 0xFFC0 to 0xFFCF range, other
        // than 65476 and 65484. That segment's header is then read for the size.
        while ((marker & 0xFFF0) != 0xFFC0 || marker == 65476 || marker == 65484)
        {
            if (!TryReadDensity(marker, reader, ref resolution))
            {
                // The segment length counts its own two bytes, so anything below 2 is rejected and
                // the skip is length minus 2.
                ushort segmentLength = reader.ReadUnsignedShort();
                if (segmentLength < 2)
                {
                    throw new InvalidDataException();
                }
                stream.Seek((long)(segmentLength - 2), SeekOrigin.Current);
            }
            if (stream.Position >= stream.Length)
            {
                throw new EndOfStreamException();
            }
            marker = reader.ReadUnsignedShort();
            // If the next value does not start with 0xFF, the reader scans forward byte by byte
            // until it finds a marker.
            if ((marker & 0xFF00) != 0xFF00)
            {
                marker = ReadMarker(reader);
            }
        }
        // The reader skips the 2-byte length and one more byte. The height comes before the width
        // in this segment.
        stream.Seek(3L, SeekOrigin.Current);
        int height = reader.ReadUnsignedShort();
        int width = reader.ReadUnsignedShort();
        return ImageMetrics.Create(width, height, resolution.X, resolution.Y);
    }

    /// <summary>
    /// Returns true only for the two markers whose segments it consumes fully. For any other
    /// marker, ReadJpegImage skips the segment itself.
    /// </summary>
    private static bool TryReadDensity(ushort marker, BinaryValueReader reader, ref PointF resolution)
    {
        switch (marker)
        {
            case 65504:
                ReadJfifDensity(reader, ref resolution);
                return true;
            case 65505:
                ReadExifDensity(reader, ref resolution);
                return true;
            default:
                return false;
        }
    }

    private static void ReadJfifDensity(BinaryValueReader reader, ref PointF resolution)
    {
        var length = reader.ReadUnsignedShort();
        // The fields read here take 14 bytes including the length word, so a shorter segment is
        // rejected.
        if (length < 14)
        {
            throw new InvalidDataException();
        }
        reader.BaseStream().Seek(7L, SeekOrigin.Current);
        var units = reader.ReadByte();
        var densityX = reader.ReadUnsignedShort();
        var densityY = reader.ReadUnsignedShort();
        // Unit 0 leaves the resolution unchanged. Unit 2 values are multiplied by 2.54, e.g. 118
        // becomes 299.72. Any other unit also leaves it unchanged.
        switch (units)
        {
            case 0:
                break;
            case 1:
                resolution = new PointF(densityX, densityY);
                break;
            case 2:
                resolution = new PointF((float)(densityX * 2.54), (float)(densityY * 2.54));
                break;
        }
        // The reader skips whatever follows the 14 bytes consumed above, landing at the next
        // marker.
        reader.BaseStream().Seek((long)(length - 14), SeekOrigin.Current);
    }

    private static void ReadExifDensity(BinaryValueReader reader, ref PointF resolution)
    {
        // The position is saved before the length word so the final seek lands right after the
        // segment, however much BmpHeaderReader consumed.
        long position = reader.BaseStream().Position;
        ushort length = reader.ReadUnsignedShort();
        if (length < 2)
        {
            throw new InvalidDataException();
        }
        string identifier = new string(reader.ReadChars(6));
        if (identifier.StartsWith("Exif"))
        {
            var exifReader = new BmpHeaderReader(reader);
            // A parsed resolution is kept only when both axes are positive.
            if (exifReader.DpiX() > 0.0 && exifReader.DpiY() > 0.0)
            {
                resolution = new PointF((float)exifReader.DpiX(), (float)exifReader.DpiY());
            }
        }
        reader.BaseStream().Position = position + length;
    }

    private static ushort ReadMarker(BinaryValueReader reader)
    {
        short high;
        do
        {
            // End of stream while searching throws instead of looping forever.
            if (reader.BaseStream().Position >= reader.BaseStream().Length)
            {
                throw new EndOfStreamException();
            }
            high = reader.ReadByte();
        }
        while ((high & 0xFF) != 255);
        short low = reader.ReadByte();
        // The byte that ended the search becomes the high byte, and the byte after it the low
        // byte.
        return (ushort)((ushort)(high << 8) | low);
    }

    public static ImageMetrics LoadEpsFromBytes(byte[] bytes)
    {
        return ReadEpsImage(new MemoryStream(bytes));
    }

    public static ImageMetrics ReadEpsImage(Stream stream)
    {
        var headerReader = new BmpHeaderReader(stream);
        // Size and resolution come entirely from BmpHeaderReader.
        return ImageMetrics.Create(headerReader.Width(), headerReader.Height(), headerReader.DpiX(), headerReader.DpiY());
    }

    public static ImageMetrics LoadSvgFromBytes(byte[] bytes)
    {
        return ReadSvgImage(new MemoryStream(bytes));
    }

    public static ImageMetrics ReadSvgImage(Stream stream)
    {
        var byteReader = new ByteReader(stream);
        var size = byteReader.Size();
        // The fractional size values are truncated toward zero by the int casts.
        return ImageMetrics.Create((int)size.Width, (int)byteReader.Size().Height, byteReader.DpiX(), byteReader.DpiY());
    }

    public static ImageMetrics LoadWmfFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadWmfPlaceable(memoryStream);
        }
    }

    public static ImageMetrics ReadWmfPlaceable(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first 16-bit value is skipped. The next four are byte-swapped through
        // BitMath.SwapBytes and taken as top, left, bottom and right.
        binaryReader.ReadUInt16();
        int top = BitMath.SwapBytes(binaryReader.ReadUInt16());
        int left = BitMath.SwapBytes(binaryReader.ReadUInt16());
        int bottom = BitMath.SwapBytes(binaryReader.ReadUInt16());
        int right = BitMath.SwapBytes(binaryReader.ReadUInt16());
        // The EMU sizes are computed from the coordinate differences treated as points. Example:
        // left 0 and right 72 give width 72 passed to PointsToRoundedEmus.
        int widthEmus = UnitConverter.PointsToRoundedEmus((double)(right - left));
        int heightEmus = UnitConverter.PointsToRoundedEmus((double)(bottom - top));
        return ImageMetrics.Create(left, top, right, bottom, widthEmus, heightEmus);
    }

    public static byte[] EncodeWithHeader(byte[] metafile, ImageMetrics metrics)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, System.Text.Encoding.Unicode))
            {
                // The checksum is the XOR of every 16-bit word written before it. XORing the full
                // int values and truncating at the end leaves the same low 16 bits. The prefix is
                // ten words plus this checksum, 22 bytes, which is the length StripHeader removes.
                int checksum = 0;
                binaryWriter.Write((ushort)52695);
                checksum ^= 52695;
                binaryWriter.Write((ushort)39622);
                checksum ^= 39622;
                binaryWriter.Write((short)0);
                checksum ^= 0;
                binaryWriter.Write((short)metrics.X());
                checksum ^= metrics.X();
                binaryWriter.Write((short)metrics.Y());
                checksum ^= metrics.Y();
                binaryWriter.Write((short)metrics.Right());
                checksum ^= metrics.Right();
                binaryWriter.Write((short)metrics.Bottom());
                checksum ^= metrics.Bottom();
                binaryWriter.Write((short)metrics.DpiX());
                checksum ^= (int)metrics.DpiX();
                binaryWriter.Write((short)0);
                checksum ^= 0;
                binaryWriter.Write((short)0);
                checksum ^= 0;
                binaryWriter.Write((ushort)checksum);
                binaryWriter.Write(metafile);
                return memoryStream.ToArray();
            }
        }
    }

    public static byte[] StripHeader(byte[] bytes)
    {
        // The 22 bytes are removed only when the placeable check matches. Otherwise the same array
        // is returned, not a copy.
        if (IsWmfPlaceableBytes(bytes))
        {
            byte[] array = new byte[bytes.Length - 22];
            Array.Copy(bytes, 22, array, 0, array.Length);
            return array;
        }
        return bytes;
    }

    public static byte[] WrapAsDib(byte[] bytes)
    {
        MemoryStream memoryStream = new MemoryStream(bytes);
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        BitmapFileHeader fileHeader = new BitmapFileHeader();
        fileHeader.Read(binaryReader);
        BitmapInfoHeader infoHeader = new BitmapInfoHeader();
        infoHeader.Read(binaryReader);
        // The reader steps back over the 40 bytes just read, so the copy below starts at the info
        // header. Everything after the 14-byte file header is copied.
        memoryStream.Seek(-40L, SeekOrigin.Current);
        byte[] array = new byte[bytes.Length - 14];
        memoryStream.Read(array, 0, array.Length);
        // The embedded-bitmap record holds 26 bytes of fields plus the copied bytes, counted in
        // 16-bit words rounded up. Example: 100 copied bytes give (100 + 27) / 2 = 63 words.
        int recordSize = (array.Length + 26 + 1) / 2;
        MemoryStream memoryStream2 = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream2);
        binaryWriter.Write((ushort)1);
        binaryWriter.Write((ushort)9);
        binaryWriter.Write((ushort)768);
        // The total size in words is 30 for the header and the four fixed records before the
        // bitmap, then the bitmap record, then the 4-word and 3-word records after it. With 63
        // this gives 100.
        binaryWriter.Write((uint)(30 + recordSize + 4 + 3));
        binaryWriter.Write((ushort)0);
        binaryWriter.Write((uint)recordSize);
        binaryWriter.Write((ushort)0);
        // Each record below starts with its length in 16-bit words, then a function number, then
        // its parameters.
        binaryWriter.Write(4u);
        binaryWriter.Write((ushort)259);
        binaryWriter.Write((ushort)8);
        binaryWriter.Write(5u);
        binaryWriter.Write((ushort)523);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(5u);
        binaryWriter.Write((ushort)524);
        binaryWriter.Write((ushort)(infoHeader.Height + 1));
        binaryWriter.Write((ushort)(infoHeader.Width + 1));
        binaryWriter.Write(3u);
        binaryWriter.Write((ushort)30);
        binaryWriter.Write(4u);
        binaryWriter.Write((ushort)263);
        binaryWriter.Write((ushort)4);
        binaryWriter.Write((uint)recordSize);
        binaryWriter.Write((ushort)2881);
        binaryWriter.Write(13369376u);
        binaryWriter.Write((ushort)infoHeader.Height);
        binaryWriter.Write((ushort)infoHeader.Width);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write((ushort)infoHeader.Height);
        binaryWriter.Write((ushort)infoHeader.Width);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(array);
        // An odd byte count gets one zero pad byte, matching the rounding up in recordSize.
        if (NameComparer.IsOdd((long)array.Length))
        {
            binaryWriter.Write((byte)0);
        }
        binaryWriter.Write(4u);
        binaryWriter.Write((ushort)295);
        binaryWriter.Write(ushort.MaxValue);
        binaryWriter.Write(3u);
        binaryWriter.Write((ushort)0);
        binaryWriter.Close();
        byte[] result = memoryStream2.ToArray();
        return result;
    }

    /// <summary>
    /// Writes a header plus three setup records and a closing 3-word record, with no image data.
    /// The declared total of 26 words is 9 header words plus 4, 5, 5 and 3.
    /// </summary>
    public static byte[] BuildBmpHeader(int width, int height)
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
        binaryWriter.Write((ushort)1);
        binaryWriter.Write((ushort)9);
        binaryWriter.Write((ushort)768);
        binaryWriter.Write(26u);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(5u);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(4u);
        binaryWriter.Write((ushort)259);
        binaryWriter.Write((ushort)8);
        binaryWriter.Write(5u);
        binaryWriter.Write((ushort)523);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(5u);
        binaryWriter.Write((ushort)524);
        // The width and height are each written increased by 1.
        binaryWriter.Write((ushort)(width + 1));
        binaryWriter.Write((ushort)(height + 1));
        binaryWriter.Write(3u);
        binaryWriter.Write((ushort)0);
        binaryWriter.Close();
        byte[] result = memoryStream.ToArray();
        return result;
    }

    /// <summary>
    /// The returned Graphics is disposable and belongs to the caller.
    /// </summary>
    public static Graphics GetGraphics(Image image)
    {
        return Graphics.FromImage(image);
    }

    public static bool IsImageTooLarge(int width, int height)
    {
        // The limit applies to the pixel count. Example: 5000 x 5000 = 25,000,000 exceeds
        // 20971520, so the result is true.
        return width * height > 20971520;
    }

    /// <summary>
    /// Despite the name, this divides a per-meter count by inches per meter and returns a per-inch
    /// value, e.g. 3780 gives about 96.01.
    /// </summary>
    internal static double UnitsToMeters(long value)
    {
        return value / 39.37007874015748;
    }

    internal static int MetersToUnits(double value)
    {
        // This is the inverse of UnitsToMeters, truncated. Example: 96 gives 3779.53, returned as
        // 3779.
        return (int)(value * 39.37007874015748);
    }

    /// <summary>
    /// Gets the wmf records from metafile in byte array
    /// </summary>
    public static StringCollection ReadMetafileStrings(byte[] bytes)
    {
        // Detection goes through DetectFormat, so IsGifStream decides the Emf case here. Any
        // format other than Emf or Wmf returns null instead of an empty collection.
        switch (DetectFormat(bytes))
        {
            case FileFormat.Emf:
                return EmfStringReader.Extract(bytes);
            case FileFormat.Wmf:
                return WmfTextExtractor.Extract(bytes);
            default:
                return null;
        }
    }

    public static bool IsEpsBytes(byte[] bytes)
    {
        return BmpHeaderReader.IsMatch(bytes);
    }

    public static bool IsEpsStream(Stream stream)
    {
        return BmpHeaderReader.IsMatch(stream);
    }

    public static bool IsJpegBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsJpegStream(memoryStream);
        }
    }

    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // Only the first two bytes, read as a little-endian 16-bit value, are compared.
        uint signature = binaryReader.ReadUInt16();
        if (signature == 55551)
        {
            return true;
        }
        return false;
    }

    public static bool IsPngBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsPngStream(memoryStream);
        }
    }

    public static bool IsPngStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // Two consecutive 32-bit values must both match. The second is read only after the first
        // matches.
        uint first = binaryReader.ReadUInt32();
        if (first == 1196314761)
        {
            uint second = binaryReader.ReadUInt32();
            if (second == 169478669)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsBmpBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsBmpStream(memoryStream);
        }
    }

    public static bool IsBmpStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        uint signature = binaryReader.ReadUInt16();
        if (signature != 19778)
        {
            return false;
        }
        // The data offset may not exceed the declared file size. A file size of 0 skips that
        // check.
        uint fileSize = binaryReader.ReadUInt32();
        binaryReader.ReadUInt32();
        uint bitsOffset = binaryReader.ReadUInt32();
        if (fileSize != 0 && bitsOffset > fileSize)
        {
            return false;
        }
        uint headerSize = binaryReader.ReadUInt32();
        // A 12-byte header stores width and height as 16-bit values, which are skipped here as one
        // 32-bit read. Any other header must be at least 16 bytes and stores them as two 32-bit
        // values.
        bool isCoreHeader = headerSize == 12;
        if (!isCoreHeader && headerSize < 16)
        {
            return false;
        }
        if (isCoreHeader)
        {
            binaryReader.ReadUInt32();
        }
        else
        {
            binaryReader.ReadInt32();
            binaryReader.ReadInt32();
        }
        uint planes = binaryReader.ReadUInt16();
        if (planes != 1)
        {
            return false;
        }
        uint bitCount = binaryReader.ReadUInt16();
        // Only one plane is accepted, with a bit count of 1, 4, 8, 16, 24 or 32.
        return bitCount == 1 || bitCount == 4 || bitCount == 8 || bitCount == 16 || bitCount == 24 || bitCount == 32;
    }

    public static bool HasSignature24(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return HasSignature24(memoryStream);
        }
    }

    public static bool HasSignature24(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The top byte is masked off, so only the first three bytes of the stream are compared.
        int signature = binaryReader.ReadInt32() & 0xFFFFFF;
        return signature == 4606279;
    }

    public static bool IsWmfBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsWmfStream(memoryStream);
        }
    }

    public static bool IsWmfStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first ten bytes are skipped. The next value is byte-swapped and compared; one value
        // matches on its own, and the other matches only when the following swapped value also
        // matches.
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        int version = BitMath.SwapBytes(binaryReader.ReadUInt16());
        if (version == 273)
        {
            return true;
        }
        if (version == 17)
        {
            int versionNumber = BitMath.SwapBytes(binaryReader.ReadUInt16());
            if (versionNumber == 767)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsDibBytes(byte[] bytes)
    {
        var flag = false;
        using (var memoryStream = new MemoryStream(bytes))
        {
            var binaryReader = new BinaryReader(memoryStream);
            // Only a 16-bit read of the first two bytes is compared with 40.
            var headerSize = binaryReader.ReadUInt16();
            if (headerSize == 40)
            {
                flag = true;
            }
        }
        return flag;
    }

    public static bool IsWmfHeaderBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsWmfHeaderStream(memoryStream);
        }
    }

    public static bool IsWmfHeaderStream(Stream stream)
    {
        // The reads below take exactly 18 bytes, so shorter streams are rejected before any read.
        if (stream.Length >= 18)
        {
            BinaryReader binaryReader = new BinaryReader(stream);
            int fileType = binaryReader.ReadInt16();
            if (fileType == 0 || fileType == 1)
            {
                int headerSize = binaryReader.ReadInt16();
                if (headerSize == 9)
                {
                    binaryReader.ReadInt16();
                    binaryReader.ReadInt32();
                    binaryReader.ReadInt16();
                    binaryReader.ReadInt32();
                    int parameterCount = binaryReader.ReadInt16();
                    // The last 16-bit field must be 0 for a match.
                    return parameterCount == 0;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    public static bool IsWmfPlaceableBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsWmfPlaceableStream(memoryStream);
        }
    }

    public static bool IsWmfPlaceableStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        uint key = binaryReader.ReadUInt32();
        // The fixed first value must be followed by a 16-bit zero.
        if (key == 2596720087u)
        {
            int handle = binaryReader.ReadInt16();
            if (handle == 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public static bool IsTiffBytes(byte[] bytes)
    {
        // True when either the header check or the placeable check matches, in that order.
        if (!IsWmfHeaderBytes(bytes))
        {
            return IsWmfPlaceableBytes(bytes);
        }
        return true;
    }

    public static bool IsGifBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsGifStream(memoryStream);
        }
    }

    public static bool IsGifStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        uint recordType = binaryReader.ReadUInt32();
        if (recordType == 1u)
        {
            // The jump to byte 40 is absolute, so a stream not positioned at 0 on entry is still
            // checked at offset 40.
            binaryReader.BaseStream.Position = 40L;
            uint signature = binaryReader.ReadUInt32();
            if (signature == 1179469088u)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsMetafileFormat(FileFormat format)
    {
        // Only Wmf and Emf count as metafile formats.
        if (format != FileFormat.Wmf)
        {
            return format == FileFormat.Emf;
        }
        return true;
    }

    public static bool IsFormatDetected(byte[] bytes)
    {
        return IsMetafileFormat(DetectFormat(bytes));
    }

    public static bool IsPdfStreamHeader(Stream stream)
    {
        // Only four bytes are taken from the stream, and all four must match fixed values.
        return IsPdfBytes(NameComparer.ReadBytes(stream, 4));
    }

    public static bool IsPdfBytes(byte[] bytes)
    {
        if (bytes != null && bytes[0] == 37 && bytes[1] == 80 && bytes[2] == 68)
        {
            return bytes[3] == 70;
        }
        return false;
    }

    public static bool IsPdfContent(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsPdfStream(memoryStream);
        }
    }

    public static bool IsPdfStream(Stream stream)
    {
        PdfReader reader = new PdfReader(stream);
        // Leading whitespace is skipped. A match on either PdfReader test makes the result true.
        reader.SkipWhitespace();
        if (!reader.Match(""))
        {
            return reader.Match("");
        }
        return true;
    }
}
