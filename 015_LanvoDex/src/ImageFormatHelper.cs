/*
 * Identifies image and metafile formats by probing header bytes, reads basic dimensions and
 * resolution for each format, and builds raw bitmap, placeable and metafile byte blocks.
 * DetectFormatFromStream runs a fixed sequence of signature checks and rewinds the stream after
 * each one. LoadImageStreamAs then uses the resulting FileFormat to pick a header reader that
 * returns an ImageData2. The writer methods share layout with the checks: WrapWithPlaceableHeader
 * produces the 22-byte prefix that StripPlaceableHeader removes, and BuildEmfBitmapRecord and
 * BuildBitmapHeader write a header that IsCompressedStream accepts. The detection and loading
 * methods set Position, so they need seekable streams.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

/// <summary>
/// Helper methods for dealing with images.
/// </summary>
internal class ImageFormatHelper
{
    /// <summary>
    /// Number of inches in one meter.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;

    /// <summary>
    /// Default DPI for screen resolution.
    /// </summary>
    public const float DefaultDpi = 96f;

    /// <summary>
    /// Default DPI for printer resolution.
    /// </summary>
    public const int PrintDpi = 300;

    /// <summary>
    /// Prevents a default instance of the ImageFormatHelper class from being created.
    /// </summary>
    private ImageFormatHelper()
    {
    }

    /// <summary>
    /// Gets the FileFormat of an image.
    /// </summary>
    /// <param name="image">An image.</param>
    /// <returns>File format.</returns>
    public static FileFormat DetectFormat(byte[] image)
    {
        // Null and zero-length arrays both yield Unknown without creating a stream; anything else
        // is wrapped in a MemoryStream and probed from offset 0.
        if (image != null && image.Length > 0)
        {
            using (Stream stream = new MemoryStream(image))
            {
                return DetectFormatFromStream(stream);
            }
        }

        return FileFormat.Unknown;
    }

    /// <summary>
    /// Creates a 32-bit ARGB bitmap stamped with 96 DPI, so its physical size is width / 96 by
    /// height / 96 inches; the caller owns the bitmap and must dispose it.
    /// </summary>
    internal static Bitmap CreateBitmap(int width, int height)
    {
        Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bmp.SetResolution(DefaultDpi, DefaultDpi);
        return bmp;
    }

    internal static Bitmap CloneBitmap(Bitmap source)
    {
        Bitmap bmp = CreateBitmap(source.Width, source.Height);
        // The source resolution replaces the 96 DPI default because DrawImage at a point scales by
        // physical size. Without it, a 300 DPI source would come out at 96/300 of its pixel size.
        bmp.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics gfx = Graphics.FromImage(bmp))
        {
            // Clearing to white first means transparent or partly transparent source pixels are
            // blended over white, not over the new bitmap's transparent background.
            gfx.Clear(Color.White);
            gfx.DrawImage(source, 0, 0);
        }
        return bmp;
    }

    /// <summary>
    /// Gets the file format of a stream.
    /// </summary>
    /// <param name="stream">An image stream.</param>
    /// <returns>Format of the image.</returns>
    public static FileFormat DetectFormatFromStream(Stream stream)
    {
        // A null or empty stream yields Unknown without reading or moving Position; otherwise the
        // stream must support Length and Position.
        if (stream == null || stream.Length == 0)
        {
            return FileFormat.Unknown;
        }

        // The entry position is saved so that every probe starts at the same offset. The stream is
        // handed back at that position whether detection matches, fails or throws.
        long initialPosition = stream.Position;

        // The first check that returns true wins, so order decides when data passes more than one
        // check. Each check reads forward, hence the rewind after each one; two different checks
        // both map to Wmf.
        try
        {
            bool isWmf = IsCompressedStream(stream);
            stream.Position = initialPosition;

            if (isWmf) return FileFormat.Wmf;

            bool isPlaceableWmf = IsPcxStream(stream);
            stream.Position = initialPosition;

            if (isPlaceableWmf) return FileFormat.Wmf;

            bool isEmf = IsDcxStream(stream);
            stream.Position = initialPosition;

            if (isEmf) return FileFormat.Emf;

            bool jpeg = HasJpegSoiStream(stream);
            stream.Position = initialPosition;

            if (jpeg) return FileFormat.Jpeg;

            bool png = HasPngSignatureStream(stream);
            stream.Position = initialPosition;

            if (png) return FileFormat.Png;

            bool bmp = IsBmpStream(stream);
            stream.Position = initialPosition;

            if (bmp) return FileFormat.Bmp;

            bool pict = HasTiffHeaderStream(stream);
            stream.Position = initialPosition;

            if (pict) return FileFormat.MacPICT;

            bool gif = HasSignature24Stream(stream);
            stream.Position = initialPosition;

            if (gif) return FileFormat.Gif;

            bool tiff = IsJfifStream(stream);
            stream.Position = initialPosition;

            if (tiff) return FileFormat.Tiff;

            bool pdf = IsEpsStream(stream);
            stream.Position = initialPosition;

            if (pdf) return FileFormat.Pdf;

            bool xml = IsGifStream(stream);
            stream.Position = initialPosition;

            if (xml) return FileFormat.Svg;
        }
        catch (Exception)
        {
        }

        // A check that throws, for example a BinaryReader reaching the end of a stream shorter
        // than the bytes it reads, ends detection at once with Unknown. The later checks then
        // never run for that stream.
        stream.Position = initialPosition;
        return FileFormat.Unknown;
    }

    /// <summary>
    /// Gets the file format from a file's extension.
    /// </summary>
    /// <param name="file">Path to a file.</param>
    /// <returns>File format.</returns>
    public static FileFormat DetectFormatFromExtension(string file)
    {
        // Path.GetExtension returns the extension with its leading dot, and FileExtensionMap turns
        // that into a FileFormat; the file itself is not opened.
        return FileExtensionMap.FileFormatFromExtension(Path.GetExtension(file));
    }

    /// <summary>
    /// Opens the file read-only and detects its format from its content, not its extension. The
    /// file stream is disposed once the header has been read.
    /// </summary>
    public static ImageData2 LoadImageFile(string filename)
    {
        using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
        {
            return LoadImageStream(fs);
        }
    }

    /// <summary>
    /// Detection restores the entry position, so the chosen loader starts from the same offset that
    /// detection saw.
    /// </summary>
    public static ImageData2 LoadImageStream(Stream stream)
    {
        return LoadImageStreamAs(stream, DetectFormatFromStream(stream));
    }

    /// <summary>
    /// A null array gets Unknown from DetectFormat but then reaches the MemoryStream constructor in
    /// LoadImageBytesAs, which throws ArgumentNullException.
    /// </summary>
    public static ImageData2 LoadImageBytes(byte[] bytes)
    {
        return LoadImageBytesAs(bytes, DetectFormat(bytes));
    }

    public static ImageData2 LoadImageBytesAs(byte[] bytes, FileFormat format)
    {
        return LoadImageStreamAs(new MemoryStream(bytes), format);
    }

    public static ImageData2 LoadImageStreamAs(Stream stream, FileFormat format)
    {
        ImageData2 retval;
        // Several loaders jump to fixed absolute offsets, so the entry position is restored after
        // dispatch; this lets a caller detect and load the same stream in turn.
        long pos = stream.Position;
        // Each FileFormat goes to a fixed loader: Emf and Wmf share LoadGifStream, MacPICT uses
        // LoadWmfStream, Tiff uses LoadJfifStream and Gif uses LoadPlaceableStream.
        switch (format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                retval = LoadGifStream(stream);
                break;
            case FileFormat.MacPICT:
                retval = LoadWmfStream(stream);
                break;
            case FileFormat.Jpeg:
                retval = LoadJpegStream(stream);
                break;
            case FileFormat.Png:
                retval = LoadPngStream(stream);
                break;
            case FileFormat.Bmp:
                retval = LoadDibFromStream(stream);
                break;
            case FileFormat.Tiff:
                retval = LoadJfifStream(stream);
                break;
            case FileFormat.Gif:
                retval = LoadPlaceableStream(stream);
                break;
            default:
                // Unrecognised formats get a 100 by 100 placeholder at 96 DPI rather than an
                // exception.
                retval = ImageData2.Create(100, 100, 96d, 96d);
                break;
        }
        stream.Position = pos;
        return retval;
    }

    /// <summary>
    /// Classifies a buffer that passes IsPcxBytes by inspecting the record after the first one. The
    /// second 32-bit value is taken as the first record's size and used as the absolute offset of
    /// the next record.
    /// </summary>
    public static MfMetafileType ParseMetafileType(byte[] bytes)
    {
        if (!IsPcxBytes(bytes))
        {
            return MfMetafileType.Invalid;
        }

        using (MemoryStream strm = new MemoryStream(bytes))
        {
            BinaryReader reader = new BinaryReader(strm);
            reader.ReadUInt32();
            uint rSize = reader.ReadUInt32();
            // When rSize points past the end of the buffer, the following ReadUInt32 throws
            // EndOfStreamException.
            reader.BaseStream.Position = rSize;
            uint recordType = reader.ReadUInt32();
            // A record type other than 70, a different signature or a different 16-bit type each
            // fall back to EmfOnly; only a buffer that passes all three reaches the flag test.
            if (recordType != 70u)
            {
                return MfMetafileType.EmfOnly;
            }

            // Two 32-bit fields between the record type and the signature are skipped unread.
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
            // Bit 0 of the flags decides the result: set gives EmfPlusDual and clear gives
            // EmfPlusOnly. For example, flags 1 or 3 give Dual, and 0 or 2 give PlusOnly.
            if ((flags & 1) != 1)
            {
                return MfMetafileType.EmfPlusOnly;
            }
            return MfMetafileType.EmfPlusDual;
        }
    }

    public static MfMetafileType GetMetafileType(byte[] bytes)
    {
        // A buffer that passes IsCompressedBytes is reported as Wmf even if it would also pass the
        // later tests. HasTiffHeaderBytes is tried next, and everything else goes to
        // ParseMetafileType, which returns Invalid for unrecognised data.
        if (IsCompressedBytes(bytes))
        {
            return MfMetafileType.Wmf;
        }
        if (HasTiffHeaderBytes(bytes))
        {
            return MfMetafileType.WmfPlaceable;
        }
        return ParseMetafileType(bytes);
    }

    public static MfMetafileType GetMetafileTypeFromStream(Stream stream)
    {
        // Rewinds to the start regardless of the current position, then classifies the bytes that
        // StreamHelper.ReadBytesFromStream returns for a 512-byte request. ParseMetafileType can
        // only see a second record that starts within those bytes.
        stream.Position = 0L;
        return GetMetafileType(StreamHelper.ReadBytesFromStream(stream, 512));
    }

    public static byte[] ReadTrailingBytes(BinaryReader reader, int metafileSizeInBytes)
    {
        // Reads the info header once only to learn where the pixel bits start, at header size plus
        // palette size, then rewinds so ReadFramedPayload can read it again.
        int start = (int)reader.BaseStream.Position;
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);

        reader.BaseStream.Position = start;
        // metafileSizeInBytes covers header, palette and bits together, so the bits get what
        // remains. Example: a 40-byte header and a 1024-byte palette in a 5000-byte block give
        // bitsOffset 1064 and 3936 bytes of bits.
        int size = header.Size + header.GetPaletteSize();
        return ReadFramedPayload(reader, size, metafileSizeInBytes - size);
    }

    /// <summary>
    /// Reads the header and palette, then jumps to start + bitsOffset, which may skip bytes between
    /// the palette and the bits. ComposeRecordWithPayload then turns them into a complete bitmap
    /// file.
    /// </summary>
    public static byte[] ReadFramedPayload(BinaryReader reader, int bitsOffset, int metafileSizeInBytes)
    {
        int start = (int)reader.BaseStream.Position;
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);

        // The palette read is clamped to the bytes left in the stream, so a truncated palette
        // yields a shorter array rather than an exception.
        byte[] palette = reader.ReadBytes(LimitToRemaining(reader, header.GetPaletteSize()));
        reader.BaseStream.Position = start + bitsOffset;
        return ComposeRecordWithPayload(header, palette, reader, metafileSizeInBytes);
    }

    internal static byte[] BuildDibWithPalette(BitmapInfoHeader header, Color2[] palette, BinaryReader reader, int metafileSizeInBytes)
    {
        return ComposeRecordWithPayload(header, PaletteToBytes(palette), reader, metafileSizeInBytes);
    }

    /// <summary>
    /// Writes each colour as four bytes in blue, green, red order with the fourth byte zero; an
    /// empty palette gives an empty array.
    /// </summary>
    private static byte[] PaletteToBytes(Color2[] palette)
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

    /// <summary>
    /// Returns the smaller of count and the bytes left after the current position, with the
    /// remaining figure never below zero. Example: length 100, position 90 and count 50 give 10. A
    /// negative count comes back unchanged, and ComposeRecordWithPayload then rejects it.
    /// </summary>
    private static int LimitToRemaining(BinaryReader reader, int count)
    {
        long remaining = Math.Max(0L, reader.BaseStream.Length - reader.BaseStream.Position);
        return (int)Math.Min((long)count, remaining);
    }

    /// <summary>
    /// Builds a whole bitmap file in one buffer: a 14-byte file header, the info header, the
    /// palette bytes, and then the payload read from reader into the tail.
    /// </summary>
    internal static byte[] ComposeRecordWithPayload(BitmapInfoHeader header, byte[] headerBits, BinaryReader reader, int metafileSizeInBytes)
    {
        metafileSizeInBytes = LimitToRemaining(reader, metafileSizeInBytes);
        // The test runs after clamping, so a negative requested size or a negative header size
        // throws, while a request larger than what remains is shortened.
        if (metafileSizeInBytes < 0 || header.Size < 0)
        {
            throw new InvalidOperationException("");
        }
        // Example: a 40-byte header and a 1024-byte palette give a data offset of 14 + 40 + 1024 =
        // 1078; with 3936 payload bytes, the file size field is 5014.
        int totalHeaderSize = 14 + header.Size + headerBits.Length;
        byte[] buffer = new byte[totalHeaderSize + metafileSizeInBytes];

        using (MemoryStream strm = new MemoryStream(buffer))
        {
            BinaryWriter writer = new BinaryWriter(strm);
            BitmapHeader2 fileHeader = new BitmapHeader2();
            fileHeader.FileSize = (uint)(totalHeaderSize + metafileSizeInBytes);
            fileHeader.DataOffset = (uint)totalHeaderSize;
            fileHeader.Write(writer);
            header.Write(writer);
            writer.Write(headerBits);
            writer.Flush();
            // The payload bypasses the writer: reader.Read fills the buffer from totalHeaderSize
            // onward, after the writer has flushed the headers into the same array.
            reader.Read(buffer, totalHeaderSize, metafileSizeInBytes);
        }
        return buffer;
    }

    /// <summary>
    /// Packs rows of one bit per pixel into a bitmap file with a two-entry palette; any plane count
    /// other than 1 or any other bit depth throws.
    /// </summary>
    public static byte[] BuildDibFromPixels(int width, int height, int xPelsPerMeter, int yPelsPerMeter, int planes, int bitCount, int stride, byte[] pixels)
    {
        if (planes != 1)
        {
            throw new InvalidOperationException("");
        }
        if (bitCount != 1)
        {
            throw new InvalidOperationException("");
        }

        // The 62 bytes before the pixel data are the 14-byte file header, the info header and the
        // two 4-byte palette entries written below.
        int fileSize = 62 + pixels.Length * 2;
        byte[] buffer = new byte[fileSize];

        using (MemoryStream strm = new MemoryStream(buffer))
        {
            BinaryWriter writer = new BinaryWriter(strm);

            BitmapHeader2 fileHeader = new BitmapHeader2();
            fileHeader.FileSize = (uint)fileSize;
            fileHeader.DataOffset = 62u;
            fileHeader.Write(writer);

            BitmapInfoHeader infoHeader = new BitmapInfoHeader();
            infoHeader.Width = width;
            infoHeader.Height = height;
            infoHeader.Planes = (ushort)planes;
            infoHeader.BitCount = (ushort)bitCount;
            infoHeader.XPelsPerMeter = xPelsPerMeter;
            infoHeader.YPelsPerMeter = yPelsPerMeter;
            infoHeader.Write(writer);

            // The two palette entries are colour 0 and colour 16777215, so clear bits use the
            // first entry and set bits use the second.
            writer.Write(0);
            writer.Write(16777215);
            writer.Flush();

            // Each row is padded with zeros from stride up to StreamHelper.Align(stride, 4) bytes.
            int alignedStride = StreamHelper.Align(stride, 4);
            int padding = alignedStride - stride;
            int index = (int)fileHeader.DataOffset;
            // Rows are written last-first, so row height - 1 of pixels lands at the data offset;
            // this is the bottom-up row order of a bitmap with positive height.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int col = 0; col < stride; col++)
                {
                    buffer[index] = pixels[row * stride + col];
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

    /// <summary>
    /// Reads the bytes with LoadDibFromStream, so they must start with a 14-byte file header
    /// followed by an info header.
    /// </summary>
    public static ImageData2 LoadMetafileBytes(byte[] bytes)
    {
        using (MemoryStream strm = new MemoryStream(bytes))
        {
            return LoadDibFromStream(strm);
        }
    }

    public static ImageData2 LoadDibFromStream(Stream stream)
    {
        // Skips the 14-byte file header by absolute position, so the bitmap must start at offset
        // 0. Only dimensions and resolution are read, not pixels.
        stream.Position = 14L;
        BinaryReader reader = new BinaryReader(stream);
        BitmapInfoHeader header = new BitmapInfoHeader();
        header.Read(reader);
        // Height is taken as its absolute value because a negative height only marks top-down
        // rows. Pixels per meter become DPI, so 3780 gives about 96.01.
        ImageData2 data = ImageData2.Create(header.Width, Math.Abs(header.Height), ConvertUnitsToInches(header.XPelsPerMeter), ConvertUnitsToInches(header.YPelsPerMeter));
        return data;
    }

    public static ImageData2 LoadPlaceableBytes(byte[] bytes)
    {
        using (MemoryStream strm = new MemoryStream(bytes))
        {
            return LoadPlaceableStream(strm);
        }
    }

    public static ImageData2 LoadPlaceableStream(Stream stream)
    {
        // Reads two little-endian 16-bit values at absolute offsets 6 and 8 as width and height;
        // resolution is left at 0.
        stream.Position = 6L;
        BinaryReader reader = new BinaryReader(stream);
        ushort width = reader.ReadUInt16();
        ushort height = reader.ReadUInt16();
        return ImageData2.Create(width, height, 0d, 0d);
    }

    public static ImageData2 LoadPngBytes(byte[] bytes)
    {
        using (MemoryStream strm = new MemoryStream(bytes))
        {
            return LoadPngStream(strm);
        }
    }

    public static ImageData2 LoadPngStream(Stream stream)
    {
        // Walks chunks from offset 8, each one read as a 4-byte length and a 4-character type,
        // until one of two chunk types sets done or the stream ends. Width, height and DPI stay 0
        // when their chunks are not found.
        BinaryFontReader reader = new BinaryFontReader(stream);
        stream.Position = 8L;
        int width = 0;
        int height = 0;
        double dpiX = 0d;
        double dpiY = 0d;
        bool done = false;

        while (!done && stream.Position < stream.Length)
        {
            uint chunkLength = reader.ReadUInt32();
            string chunkType = new string(reader.ReadChars(4));

            if (chunkType == "")
            {
                width = reader.ReadInt32();
                height = reader.ReadInt32();
                // Seeking back over the 8 bytes just read keeps the shared skip at the end of the
                // loop correct for this chunk.
                stream.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunkType == "")
            {
                long pixelsPerUnitX = reader.ReadUInt32();
                long pixelsPerUnitY = reader.ReadUInt32();
                short unit = reader.ReadInt16();
                // Only unit 1 converts the per-unit counts to DPI; any other unit leaves DPI at 0
                // but still stops the walk.
                if (unit == 1)
                {
                    dpiX = ConvertUnitsToInches(pixelsPerUnitX);
                    dpiY = ConvertUnitsToInches(pixelsPerUnitY);
                }
                done = true;
            }
            else if (chunkType == "")
            {
                done = true;
            }

            // Skips chunkLength data bytes plus the 4 bytes that follow each chunk's data, which
            // lands on the next chunk's length field.
            stream.Seek(chunkLength + 4u, SeekOrigin.Current);
        }

        return ImageData2.Create(width, height, dpiX, dpiY);
    }

    public static ImageData2 LoadJpegBytes(byte[] bytes)
    {
        using (MemoryStream strm = new MemoryStream(bytes))
        {
            return LoadJpegStream(strm);
        }
    }

    public static ImageData2 LoadJpegStream(Stream stream)
    {
        // Scans segments from the current position after skipping one 16-bit value, and stops at a
        // frame marker to read its height and width. Resolution stays empty unless
        // ReadResolutionSegment fills it.
        BinaryFontReader reader = new BinaryFontReader(stream);
        reader.ReadUInt16();
        ushort marker = reader.ReadUInt16();
        PointF resolution = PointF.Empty;

        while (true)
        {
            // (marker & 65520) == 65472 accepts the 16 values 65472 to 65487; 65476 and 65484 from
            // that range are excluded and keep the scan going.
            if ((marker & 65520) == 65472 && marker != 65476 && marker != 65484)
            {
                break;
            }

            // Segments that ReadResolutionSegment does not handle are skipped by their length
            // field, which counts its own 2 bytes, hence length - 2.
            if (!ReadResolutionSegment(marker, reader, ref resolution))
            {
                ushort length = reader.ReadUInt16();
                stream.Seek(length - 2, SeekOrigin.Current);
            }

            marker = reader.ReadUInt16();
            // A value whose high byte is not 255 is not taken as a marker, so FindNextMarker
            // searches forward for one.
            if ((marker & 65280) != 65280)
            {
                marker = FindNextMarker(reader);
            }
        }

        // Skips 3 bytes of the frame segment to reach its height, which comes before its width.
        stream.Seek(3L, SeekOrigin.Current);
        int height = reader.ReadUInt16();
        int width = reader.ReadUInt16();
        return ImageData2.Create(width, height, resolution.X, resolution.Y);
    }

    /// <summary>
    /// Returns true when it consumed the segment for marker 65504 or 65505, so the caller skips
    /// only the segments it did not read.
    /// </summary>
    private static bool ReadResolutionSegment(ushort marker, BinaryFontReader reader, ref PointF resolution)
    {
        if (marker == 65504)
        {
            ReadJfifSegment(reader, ref resolution);
            return true;
        }
        if (marker == 65505)
        {
            ReadExifSegment(reader, ref resolution);
            return true;
        }
        return false;
    }

    private static void ReadJfifSegment(BinaryFontReader reader, ref PointF resolution)
    {
        // After seven skipped bytes, the units field decides the result: units 1 uses the
        // densities as they are, units 2 multiplies both by 2.54, and any other value leaves
        // resolution untouched.
        ushort length = reader.ReadUInt16();
        reader.GetBaseStream().Seek(7L, SeekOrigin.Current);
        short units = reader.ReadInt16();
        ushort densityX = reader.ReadUInt16();
        ushort densityY = reader.ReadUInt16();
        switch (units)
        {
            case 1:
                resolution = new PointF(densityX, densityY);
                break;
            case 2:
                resolution = new PointF((float)(densityX * 2.54), (float)(densityY * 2.54));
                break;
        }
        reader.GetBaseStream().Seek(length - 14, SeekOrigin.Current);
    }

    private static void ReadExifSegment(BinaryFontReader reader, ref PointF resolution)
    {
        // start is taken before the length field and length counts those 2 bytes, so the final
        // reposition lands after the segment however much JfifInfoReader consumed.
        long start = reader.GetBaseStream().Position;
        ushort length = reader.ReadUInt16();
        string identifier = new string(reader.ReadChars(6));
        if (identifier.StartsWith(""))
        {
            JfifInfoReader info = new JfifInfoReader(reader);
            // The resolution is replaced only when both DPI values are positive, so a segment
            // without usable values keeps any earlier result.
            if (info.GetDpiX() > 0d && info.GetDpiY() > 0d)
            {
                resolution = new PointF((float)info.GetDpiX(), (float)info.GetDpiY());
            }
        }
        reader.GetBaseStream().Position = start + length;
    }

    /// <summary>
    /// Reads in 16-bit steps until one has 255 in its low byte. The marker is then that byte moved
    /// to the high byte, OR-ed with the next 16-bit value read.
    /// </summary>
    private static ushort FindNextMarker(BinaryFontReader reader)
    {
        short value;
        do
        {
            value = reader.ReadInt16();
        }
        while ((value & 255) != 255);
        short next = reader.ReadInt16();
        return (ushort)((ushort)(value << 8) | (ushort)next);
    }

    public static ImageData2 LoadJfifBytes(byte[] bytes)
    {
        return LoadJfifStream(new MemoryStream(bytes));
    }

    public static ImageData2 LoadJfifStream(Stream stream)
    {
        // Dimensions and DPI come entirely from JfifInfoReader, which reads the stream itself.
        JfifInfoReader info = new JfifInfoReader(stream);
        return ImageData2.Create(info.GetWidth(), info.GetHeight(), info.GetDpiX(), info.GetDpiY());
    }

    public static ImageData2 LoadGifBytes(byte[] bytes)
    {
        return LoadGifStream(new MemoryStream(bytes));
    }

    public static ImageData2 LoadGifStream(Stream stream)
    {
        // The float size from GifInfoReader is truncated toward zero when cast to int.
        GifInfoReader info = new GifInfoReader(stream);
        SizeF size = info.GetSize();
        return ImageData2.Create((int)size.Width, (int)info.GetSize().Height, info.GetDpiX(), info.GetDpiY());
    }

    public static ImageData2 LoadWmfBytes(byte[] bytes)
    {
        using (MemoryStream strm = new MemoryStream(bytes))
        {
            return LoadWmfStream(strm);
        }
    }

    public static ImageData2 LoadWmfStream(Stream stream)
    {
        // Reads from the current position. After one skipped 16-bit value, it reads top, left,
        // bottom and right through BitTester.FromBigEndian, then computes width as right - left
        // and height as bottom - top. For example, left 10 and right 650 give width 640.
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        int top = BitTester.FromBigEndian(reader.ReadUInt16());
        int left = BitTester.FromBigEndian(reader.ReadUInt16());
        int bottom = BitTester.FromBigEndian(reader.ReadUInt16());
        int right = BitTester.FromBigEndian(reader.ReadUInt16());
        int width = MathHelper.Round(right - left);
        int height = MathHelper.Round(bottom - top);
        // This ImageData2.Create overload keeps the bounds as well as the size.
        return ImageData2.Create(left, top, right, bottom, width, height);
    }

    /// <summary>
    /// Prefixes metafileBits with a 22-byte header: two fixed 16-bit words, a zero, the four
    /// bounds, the inch value, two zero words and a checksum.
    /// </summary>
    public static byte[] WrapWithPlaceableHeader(byte[] metafileBits, ImageData2 image)
    {
        using (MemoryStream strm = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(strm, Encoding.Unicode);
            // The checksum is the XOR of the header words before it. Zero words are left out
            // because XOR with 0 changes nothing, and the ushort cast keeps the low 16 bits.
            int checksum = 0;
            // Read back as one little-endian 32-bit value, these two words give 2596720087.
            // Together with the zero word after them, they are exactly what IsPcxStream tests, so
            // HasTiffHeaderBytes recognises this output.
            writer.Write((ushort)52695);
            checksum ^= 52695;
            writer.Write((ushort)39622);
            checksum ^= 39622;
            writer.Write((short)0);
            writer.Write((short)image.GetLeft());
            checksum ^= image.GetLeft();
            writer.Write((short)image.GetTop());
            checksum ^= image.GetTop();
            writer.Write((short)image.GetRight());
            checksum ^= image.GetRight();
            writer.Write((short)image.GetBottom());
            checksum ^= image.GetBottom();
            writer.Write((short)image.GetInch());
            checksum ^= (int)image.GetInch();
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write((ushort)checksum);
            writer.Write(metafileBits);
            return strm.ToArray();
        }
    }

    public static byte[] StripPlaceableHeader(byte[] bytes)
    {
        // Drops the first 22 bytes, the size of the header WrapWithPlaceableHeader writes, only
        // when HasTiffHeaderBytes matches; other input is returned as the same array, not a copy.
        if (HasTiffHeaderBytes(bytes))
        {
            byte[] result = new byte[bytes.Length - 22];
            Array.Copy(bytes, 22, result, 0, result.Length);
            return result;
        }
        return bytes;
    }

    /// <summary>
    /// Turns a bitmap file into a record stream: a 9-word header, fixed records, one record
    /// carrying the DIB and two closing records. Each record starts with its size in 16-bit words
    /// as a uint, followed by a 16-bit function value.
    /// </summary>
    public static byte[] BuildEmfBitmapRecord(byte[] bitmap)
    {
        MemoryStream source = new MemoryStream(bitmap);
        BinaryReader reader = new BinaryReader(source);
        BitmapHeader2 fileHeader = new BitmapHeader2();
        fileHeader.Read(reader);
        BitmapInfoHeader infoHeader = new BitmapInfoHeader();
        infoHeader.Read(reader);
        // Seeking back 40 bytes returns to the start of the info header, so dib holds everything
        // after the 14-byte file header, info header included.
        source.Seek(-40L, SeekOrigin.Current);
        byte[] dib = new byte[bitmap.Length - 14];
        source.Read(dib, 0, dib.Length);
        // The DIB record has 26 bytes before the DIB: size, function, a 32-bit value and eight
        // 16-bit values. Adding 1 before halving rounds up, so 1001 DIB bytes give (1001 + 27) / 2
        // = 514 words.
        int recordWords = (dib.Length + 26 + 1) / 2;

        MemoryStream target = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(target);
        // This header passes IsCompressedStream: the first word is 1, the second is 9, and the
        // word at offset 16 is 0.
        writer.Write((ushort)1);
        writer.Write((ushort)9);
        writer.Write((ushort)768);
        // The total in words is the 9 header words plus 28 words of fixed records (4 + 5 + 5 + 3 +
        // 4 + 4 + 3) plus the DIB record, which is what 30 + recordWords + 4 + 3 adds up to.
        writer.Write((uint)(30 + recordWords + 4 + 3));
        writer.Write((ushort)0);
        // The largest-record field holds recordWords because the DIB record, at 13 words or more,
        // is the biggest one written.
        writer.Write((uint)recordWords);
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
        // Height is written before width, each plus 1; the same order is used again in the DIB
        // record below.
        writer.Write((ushort)(infoHeader.Height + 1));
        writer.Write((ushort)(infoHeader.Width + 1));

        writer.Write(3u);
        writer.Write((ushort)30);

        writer.Write(4u);
        writer.Write((ushort)263);
        writer.Write((ushort)4);

        writer.Write((uint)recordWords);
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
        // An odd DIB length gets one zero byte so the stream stays a whole number of 16-bit words,
        // matching the rounded-up recordWords.
        if (StreamHelper.IsOdd(dib.Length))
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
    /// Writes the same 9-word header as BuildEmfBitmapRecord followed only by the fixed records and
    /// the closing record, with no bitmap data.
    /// </summary>
    public static byte[] BuildBitmapHeader(int height, int width)
    {
        MemoryStream strm = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(strm);
        writer.Write((ushort)1);
        writer.Write((ushort)9);
        writer.Write((ushort)768);
        // 26 words is the 9 header words plus records of 4, 5, 5 and 3 words, and the
        // largest-record field below is therefore 5.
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
        writer.Write((ushort)(height + 1));
        writer.Write((ushort)(width + 1));

        writer.Write(3u);
        writer.Write((ushort)0);
        writer.Close();
        return strm.ToArray();
    }

    public static Graphics CreateGraphics(Image image)
    {
        // The returned Graphics is owned by the caller and must be disposed; Graphics.FromImage
        // throws for images with an indexed pixel format.
        return Graphics.FromImage(image);
    }

    public static bool IsTooLarge(int width, int height)
    {
        // The limit is 20 * 1024 * 1024 = 20971520 pixels. For example, 5000 by 5000 is 25000000
        // and counts as too large, while 4000 by 4000 is 16000000 and does not; a product exactly
        // at the limit is not too large.
        return width * height > 20 * 1024 * 1024;
    }

    internal static double ConvertUnitsToInches(long value)
    {
        // Divides a pixels-per-meter count by inches per meter to get pixels per inch; for
        // example, 3780 gives about 96.01.
        return value / InchesPerMeter;
    }

    internal static int ConvertInchesToUnits(double value)
    {
        // Truncates toward zero, so 96 DPI becomes 3779 (from 3779.53), and a round trip through
        // ConvertUnitsToInches gives about 95.99 rather than 96.
        return (int)(value * InchesPerMeter);
    }

    /// <summary>
    /// Gets a header for a certain image.
    /// </summary>
    /// <param name="image">An image.</param>
    /// <returns>StringCollection with all information in the image.</returns>
    public static StringCollection GetMetafileStrings(byte[] image)
    {
        // Null or empty input is detected as Unknown and returns null; only Emf and Wmf produce
        // strings, each through its own reader.
        switch (DetectFormat(image))
        {
            case FileFormat.Emf:
                return EmfMetafileReader.FromImageByteArray(image);
            case FileFormat.Wmf:
                return WmfTextExtractor.ExtractText(image);
            default:
                return null;
        }
    }

    public static bool IsJfifBytes(byte[] header)
    {
        return JfifInfoReader.IsValid(header);
    }

    public static bool IsJfifStream(Stream stream)
    {
        return JfifInfoReader.IsValid(stream);
    }

    public static bool HasJpegSoiBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return HasJpegSoiStream(strm);
        }
    }

    public static bool HasJpegSoiStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Reads the first two bytes as one little-endian value and compares it with 55551; a
        // stream with fewer than two bytes throws EndOfStreamException.
        uint marker = reader.ReadUInt16();
        return marker == 55551u;
    }

    public static bool IsPngBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return HasPngSignatureStream(strm);
        }
    }

    public static bool HasPngSignatureStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Tests the first eight bytes as two little-endian 32-bit values and stops after the first
        // if it does not match.
        uint first = reader.ReadUInt32();
        if (first != 1196314761u)
        {
            return false;
        }
        uint second = reader.ReadUInt32();
        return second == 169478669u;
    }

    public static bool IsBmpBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return IsBmpStream(strm);
        }
    }

    public static bool IsBmpStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Checks the file header and the start of the info header, not only the two-byte
        // signature.
        uint signature = reader.ReadUInt16();
        if (signature != 19778u)
        {
            return false;
        }

        uint fileSize = reader.ReadUInt32();
        reader.ReadUInt32();
        uint dataOffset = reader.ReadUInt32();
        // A nonzero file size must not be smaller than the data offset; a file size of 0 skips
        // this test.
        if (fileSize != 0u && dataOffset > fileSize)
        {
            return false;
        }

        uint headerSize = reader.ReadUInt32();
        // Header size 12 takes the short form, whose two 16-bit dimensions are consumed by one
        // 32-bit read; any other size must be at least 16 and has two 32-bit dimensions.
        bool isCoreHeader = headerSize == 12u;
        if (!isCoreHeader && headerSize < 16u)
        {
            return false;
        }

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
        // Only bit depths 1, 4, 8, 16, 24 and 32 are accepted.
        return bitCount == 1u || bitCount == 4u || bitCount == 8u || bitCount == 16u || bitCount == 24u || bitCount == 32u;
    }

    public static bool HasSignature24Bytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return HasSignature24Stream(strm);
        }
    }

    public static bool HasSignature24Stream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Masks to the low 24 bits, so only the first three bytes decide, but a fourth byte must
        // still exist or the read throws.
        int signature = reader.ReadInt32() & 0xffffff;
        return signature == 4606279;
    }

    public static bool HasPngSignatureBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return HasTiffHeaderStream(strm);
        }
    }

    public static bool HasTiffHeaderStream(Stream stream)
    {
        // Skips the first ten bytes, then reads words through BitTester.FromBigEndian: 273 matches
        // at once, 17 matches only when the next word is 767, and anything else fails.
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        int word1 = BitTester.FromBigEndian(reader.ReadUInt16());
        if (word1 == 273)
        {
            return true;
        }
        if (word1 != 17)
        {
            return false;
        }
        int word2 = BitTester.FromBigEndian(reader.ReadUInt16());
        return word2 == 767;
    }

    public static bool IsDibHeaderBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            BinaryReader reader = new BinaryReader(strm);
            // Reads the first two bytes as the header size and compares them with 40.
            uint headerSize = reader.ReadUInt16();
            return headerSize == 40u;
        }
    }

    public static bool IsCompressedBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return IsCompressedStream(strm);
        }
    }

    public static bool IsCompressedStream(Stream stream)
    {
        // Needs at least 18 bytes, the span of the fields read below; the first word must be 0 or
        // 1, the second 9, and the word at offset 16 must be 0.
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

        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        int parameterCount = reader.ReadInt16();
        return parameterCount == 0;
    }

    public static bool HasTiffHeaderBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return IsPcxStream(strm);
        }
    }

    public static bool IsPcxStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint key = reader.ReadUInt32();
        // Matches the first four bytes as one little-endian value, then requires the following
        // 16-bit value to be 0; WrapWithPlaceableHeader writes exactly this prefix.
        if (key != 2596720087u)
        {
            return false;
        }
        int handle = reader.ReadInt16();
        return handle == 0;
    }

    public static bool IsMetafileOrEmfBytes(byte[] header)
    {
        // Accepts either of the two header forms that GetMetafileType reports as Wmf or
        // WmfPlaceable.
        return IsCompressedBytes(header) || HasTiffHeaderBytes(header);
    }

    public static bool IsPcxBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return IsDcxStream(strm);
        }
    }

    public static bool IsDcxStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint recordType = reader.ReadUInt32();
        if (recordType != 1u)
        {
            return false;
        }
        // Offset 40 is absolute, so the signature test assumes the data begins at stream position
        // 0, while the first read starts at the current position.
        reader.BaseStream.Position = 40L;
        uint signature = reader.ReadUInt32();
        return signature == 1179469088u;
    }

    public static bool IsMetafileFormat(FileFormat format)
    {
        return format == FileFormat.Wmf || format == FileFormat.Emf;
    }

    public static bool IsDcxBytes(byte[] imageData)
    {
        // Runs full format detection, so a buffer counts only when the probe order in
        // DetectFormatFromStream settles on Wmf or Emf.
        return IsMetafileFormat(DetectFormat(imageData));
    }

    public static bool IsEpsStream(Stream stream)
    {
        return IsEpsBytes(StreamHelper.ReadBytesFromStream(stream, 4));
    }

    public static bool IsEpsBytes(byte[] data)
    {
        if (data == null)
        {
            return false;
        }
        // Needs at least four bytes; a shorter array makes the indexing throw
        // IndexOutOfRangeException, which DetectFormatFromStream catches.
        return data[0] == 37 && data[1] == 80 && data[2] == 68 && data[3] == 70;
    }

    public static bool IsGifBytes(byte[] header)
    {
        using (MemoryStream strm = new MemoryStream(header))
        {
            return IsGifStream(strm);
        }
    }

    public static bool IsGifStream(Stream stream)
    {
        // Skips leading whitespace before asking the scanner for either of two texts, so content
        // after blank lines still matches; DetectFormatFromStream maps a match to Svg.
        StreamScanner scanner = new StreamScanner(stream);
        scanner.SkipWhitespace();
        if (scanner.Contains(""))
        {
            return true;
        }
        return scanner.Contains("");
    }
}
