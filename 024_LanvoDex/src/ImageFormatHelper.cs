/*
 * Identifies image and metafile formats from their leading bytes and reads each format's pixel
 * size and resolution into an ImageFrame. It also builds bitmap files, placeable headers and small
 * metafile byte streams. DetectFormatFromStream runs a fixed sequence of signature probes and
 * resets the stream position after each one. LoadImageStreamAs then passes the resulting
 * FileFormat to a reader for that format. The byte-array overloads wrap the data in a MemoryStream
 * and call the stream versions, and every member is static, so no state is kept between calls.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;

internal class ImageFormatHelper
{
    /// <summary>
    /// Dividing a pixels-per-meter count by this gives pixels per inch, and multiplying converts
    /// back, as ConvertUnitsToMeters and ConvertMetersToInches do.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;
    /// <summary>
    /// Resolution stamped on every bitmap made by CreateBitmap.
    /// </summary>
    public const float DefaultDpi = 96f;
    public const int PrintDpi = 300;

    /// <summary>
    /// Private so the type cannot be instantiated; every member is static.
    /// </summary>
    private ImageFormatHelper()
    {
    }

    /// <summary>
    /// Returns Unknown for null or empty input without creating a stream; otherwise it probes a
    /// MemoryStream over the array, which is disposed once detection returns.
    /// </summary>
    public static FileFormat DetectFormat(byte[] data)
    {
        if (data == null || data.Length == 0)
        {
            return FileFormat.Unknown;
        }
        using (Stream stream = new MemoryStream(data))
        {
            return DetectFormatFromStream(stream);
        }
    }

    /// <summary>
    /// Always produces 32-bit ARGB pixels at DefaultDpi, whatever the caller's source was.
    /// </summary>
    internal static Bitmap CreateBitmap(int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(DefaultDpi, DefaultDpi);
        return bitmap;
    }

    /// <summary>
    /// Draws the source over a white fill, so transparent or semi-transparent pixels end up
    /// composited on white in the copy.
    /// </summary>
    internal static Bitmap CopyBitmapOnWhite(Bitmap source)
    {
        Bitmap bitmap = CreateBitmap(source.Width, source.Height);
        // Overrides the DefaultDpi set by CreateBitmap. DrawImage at a point scales by the ratio
        // of the two resolutions, so matching them keeps the copy pixel-for-pixel.
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            graphics.DrawImage(source, 0, 0);
        }
        return bitmap;
    }

    /// <summary>
    /// Probes run in a fixed order and the first match wins, so data matching two signatures is
    /// reported as the earlier format. Each probe reads from the current position, and the saved
    /// position is restored after every probe, so later probes and the caller see the stream
    /// unchanged. Any exception from a probe, such as reading past the end of a short stream, is
    /// swallowed, and the result is Unknown.
    /// </summary>
    public static FileFormat DetectFormatFromStream(Stream stream)
    {
        // Reading Length needs a seekable stream; a zero-length stream is Unknown without any
        // probing.
        if (stream == null || stream.Length == 0L)
        {
            return FileFormat.Unknown;
        }
        long position = stream.Position;
        try
        {
            // This probe and the next both map to Wmf, so either header form counts as the same
            // format.
            bool matches = IsIconStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Wmf;
            }

            matches = IsPlaceableWmfStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Wmf;
            }

            matches = IsEmfStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Emf;
            }

            matches = IsJpegStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Jpeg;
            }

            matches = IsPngStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Png;
            }

            matches = IsBitmapStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Bmp;
            }

            // A match here yields MacPICT, which LoadImageStreamAs passes to
            // LoadPlaceableWmfStream.
            matches = IsWmfStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.MacPICT;
            }

            matches = IsGifStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Gif;
            }

            // A match here yields Tiff; IsPostScriptStream defers to TiffImageInfo.IsTiff.
            matches = IsPostScriptStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Tiff;
            }

            matches = IsPdfStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Pdf;
            }

            // Last probe; a match yields Svg.
            matches = HasSignatureStream(stream);
            stream.Position = position;
            if (matches)
            {
                return FileFormat.Svg;
            }
        }
        catch (Exception)
        {
        }
        // Reached after no match or after an exception, so a probe that threw before its own reset
        // still leaves the stream where it began.
        stream.Position = position;
        return FileFormat.Unknown;
    }

    /// <summary>
    /// Path.GetExtension keeps the leading period, so the mapper receives text such as ".png".
    /// </summary>
    public static FileFormat DetectFormatFromExtension(string path)
    {
        return FileExtensionMapper.mnf(Path.GetExtension(path));
    }

    /// <summary>
    /// FileMode.Open requires the file to exist, and the stream is closed as soon as the frame has
    /// been read.
    /// </summary>
    public static ImageFrame LoadImageFile(string path)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return LoadImageStream(stream);
        }
    }

    /// <summary>
    /// Detection leaves the position where it started, so the chosen reader sees the same bytes
    /// that detection saw.
    /// </summary>
    public static ImageFrame LoadImageStream(Stream stream)
    {
        return LoadImageStreamAs(stream, DetectFormatFromStream(stream));
    }

    /// <summary>
    /// Empty data is detected as Unknown and so yields the default frame from LoadImageStreamAs.
    /// </summary>
    public static ImageFrame LoadImageBytesDetected(byte[] data)
    {
        return LoadImageBytesAs(data, DetectFormat(data));
    }

    public static ImageFrame LoadImageBytesAs(byte[] data, FileFormat format)
    {
        return LoadImageStreamAs(new MemoryStream(data), format);
    }

    /// <summary>
    /// The reader is chosen by FileFormat, and each reader may move the stream. The position saved
    /// first is restored before returning, so the caller can reuse the stream.
    /// </summary>
    public static ImageFrame LoadImageStreamAs(Stream stream, FileFormat format)
    {
        long position = stream.Position;
        ImageFrame frame;
        switch (format)
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                // Emf and Wmf are both read through PageInfo in LoadSvgStream.
                frame = LoadSvgStream(stream);
                break;
            case FileFormat.MacPICT:
                frame = LoadPlaceableWmfStream(stream);
                break;
            case FileFormat.Jpeg:
                frame = ParseJpegStream(stream);
                break;
            case FileFormat.Png:
                frame = ParsePngStream(stream);
                break;
            case FileFormat.Bmp:
                // Bmp data goes to LoadWmfStream, which expects a 14-byte file header before the
                // info header.
                frame = LoadWmfStream(stream);
                break;
            case FileFormat.Tiff:
                frame = LoadPostScriptStream(stream);
                break;
            case FileFormat.Gif:
                frame = ReadSizeFromStream(stream);
                break;
            default:
                // Unknown and any unlisted format give a fixed 100 by 100 frame at 96 DPI rather
                // than an error.
                frame = ImageFrame.Create(100, 100, 96d, 96d);
                break;
        }
        stream.Position = position;
        return frame;
    }

    /// <summary>
    /// Returns Invalid unless IsEmfBytes accepts the data. Otherwise it takes the header size from
    /// the second 32-bit field and jumps to the first record after the header. Any of these gives
    /// EmfOnly: a record type other than 70, an identifier other than the fixed constant, or a
    /// different 16-bit type. If all three match, bit 0 of the following 16-bit flags word chooses
    /// between the two dual and plus-only results.
    /// </summary>
    public static MfMetafileType DetectMetafileType(byte[] data)
    {
        if (!IsEmfBytes(data))
        {
            return MfMetafileType.Invalid;
        }
        using (MemoryStream stream = new MemoryStream(data))
        {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadUInt32();
            uint headerSize = reader.ReadUInt32();
            reader.BaseStream.Position = headerSize;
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
            // Flags 0x0001 or 0x0003 give EmfPlusDual; 0x0000 or 0x0002 give EmfPlusOnly.
            int flags = reader.ReadUInt16();
            if ((flags & 1) != 1)
            {
                return MfMetafileType.EmfPlusOnly;
            }
            return MfMetafileType.EmfPlusDual;
        }
    }

    /// <summary>
    /// Checks the 18-byte header form and then the placeable key before falling back to the EMF
    /// inspection, in the same order DetectFormatFromStream uses.
    /// </summary>
    public static MfMetafileType DetectMetafileTypeFromHeader(byte[] data)
    {
        if (IsIconBytes(data))
        {
            return MfMetafileType.Wmf;
        }
        if (IsPlaceableWmfBytes(data))
        {
            return MfMetafileType.WmfPlaceable;
        }
        return DetectMetafileType(data);
    }

    /// <summary>
    /// Always inspects the start of the stream rather than the current position, using the bytes
    /// PeekBytes returns for a 512-byte request.
    /// </summary>
    public static MfMetafileType DetectMetafileTypeFromStream(Stream stream)
    {
        stream.Position = 0L;
        return DetectMetafileTypeFromHeader(GeneralUtils.PeekBytes(stream, 512));
    }

    /// <summary>
    /// Reads the info header only to size it, then rewinds so ReadWmfBody can read it again from
    /// the same start. Pixel data begins after the header and the color table, and the rest of size
    /// is passed on as the data length. Example: size 1000, HeaderSize 40 and a 64-byte color table
    /// give offset 104 and 896 data bytes.
    /// </summary>
    public static byte[] ReadPlaceableBlock(BinaryReader reader, int size)
    {
        int start = (int)reader.BaseStream.Position;
        BitmapInfoHeader2 header = new BitmapInfoHeader2();
        header.Read(reader);
        reader.BaseStream.Position = start;
        int headerSize = header.HeaderSize;
        int colorTableSize = header.ColorTableSize();
        // Summed as long so that two large int values cannot overflow before the comparison with
        // size.
        long headerBytes = (long)headerSize + colorTableSize;
        if (headerSize < 0 || colorTableSize < 0 || headerBytes > size)
        {
            throw new InvalidDataException();
        }
        int offset = (int)headerBytes;
        return ReadWmfBody(reader, offset, size - offset);
    }

    /// <summary>
    /// Expects the reader to sit at an info header. headerOffset is measured from that start and
    /// marks where the pixel data begins, which may lie past the color table. The color table bytes
    /// are copied out first. The position then jumps to start plus headerOffset, and
    /// BuildPlaceableFile copies dataSize bytes from there.
    /// </summary>
    public static byte[] ReadWmfBody(BinaryReader reader, int headerOffset, int dataSize)
    {
        int start = (int)reader.BaseStream.Position;
        BitmapInfoHeader2 header = new BitmapInfoHeader2();
        header.Read(reader);
        int colorTableSize = header.ColorTableSize();
        // Rejects a color table longer than the bytes left after the header, since ReadBytes would
        // otherwise just return fewer bytes.
        if (colorTableSize < 0 || colorTableSize > reader.BaseStream.Length - reader.BaseStream.Position)
        {
            throw new InvalidDataException();
        }
        byte[] colors = reader.ReadBytes(colorTableSize);
        reader.BaseStream.Position = start + headerOffset;
        return BuildPlaceableFile(header, colors, reader, dataSize);
    }

    /// <summary>
    /// Same as BuildPlaceableFile but takes ArgbColor entries, which ColorsToBytes packs at four
    /// bytes each.
    /// </summary>
    internal static byte[] BuildWmfWithColors(BitmapInfoHeader2 header, ArgbColor[] colors, BinaryReader reader, int dataSize)
    {
        return BuildPlaceableFile(header, ColorsToBytes(colors), reader, dataSize);
    }

    /// <summary>
    /// Each color becomes four bytes: abhg, abhf and abhe in that order, each cast to byte,
    /// followed by a zero. Two colors give an 8-byte table.
    /// </summary>
    private static byte[] ColorsToBytes(ArgbColor[] colors)
    {
        byte[] result = new byte[colors.Length * 4];
        for (int i = 0; i < colors.Length; i++)
        {
            result[4 * i] = (byte)colors[i].abhg();
            result[4 * i + 1] = (byte)colors[i].abhf();
            result[4 * i + 2] = (byte)colors[i].abhe();
            result[4 * i + 3] = 0;
        }
        return result;
    }

    /// <summary>
    /// Builds a complete file in memory: a 14-byte BitmapHeader, the info header, the color bytes,
    /// and then dataSize bytes copied from the reader's current position. The total size and the
    /// pixel offset go into the file header. Example: HeaderSize 40, 8 color bytes and 100 data
    /// bytes give offset 62 and a 162-byte array.
    /// </summary>
    internal static byte[] BuildPlaceableFile(BitmapInfoHeader2 header, byte[] colors, BinaryReader reader, int dataSize)
    {
        // The size sum is done in long so an oversized header or data length is caught before the
        // array is allocated; dataSize also may not exceed the bytes left in the reader.
        if (header.HeaderSize < 0 || dataSize < 0
            || 14L + header.HeaderSize + colors.Length + dataSize > int.MaxValue
            || dataSize > reader.BaseStream.Length - reader.BaseStream.Position)
        {
            throw new InvalidDataException();
        }
        int offset = 14 + header.HeaderSize + colors.Length;
        byte[] result = new byte[offset + dataSize];
        using (MemoryStream stream = new MemoryStream(result))
        {
            BinaryWriter writer = new BinaryWriter(stream);
            BitmapHeader fileHeader = new BitmapHeader();
            fileHeader.abhr = (uint)(offset + dataSize);
            fileHeader.abho = (uint)offset;
            fileHeader.Write(writer);
            header.Write(writer);
            writer.Write(colors);
            writer.Flush();
            reader.Read(result, offset, dataSize);
            return result;
        }
    }

    /// <summary>
    /// Only single-plane, 1-bit images are accepted, and anything else throws before output is
    /// built. The fixed pixel offset of 62 covers a 14-byte file header, a 40-byte info header and
    /// the two 4-byte palette entries written below.
    /// </summary>
    public static byte[] BuildBitmapImage(int width, int height, int xPixelsPerMeter, int yPixelsPerMeter, int planes, int bitCount, int stride, byte[] pixels)
    {
        if (planes != 1)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 16));
        }
        if (bitCount != 1)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 16));
        }
        // The buffer holds the 62-byte prefix plus twice the pixel byte count; 100 pixel bytes
        // give a 262-byte array.
        int size = 62 + pixels.Length * 2;
        byte[] result = new byte[size];
        using (MemoryStream stream = new MemoryStream(result))
        {
            BinaryWriter writer = new BinaryWriter(stream);
            BitmapHeader fileHeader = new BitmapHeader();
            fileHeader.abhr = (uint)size;
            fileHeader.abho = 62u;
            fileHeader.Write(writer);
            BitmapInfoHeader2 infoHeader = new BitmapInfoHeader2();
            infoHeader.Width = width;
            infoHeader.Height = height;
            infoHeader.aljk = (ushort)planes;
            infoHeader.BitCount = (ushort)bitCount;
            infoHeader.aljo = xPixelsPerMeter;
            infoHeader.YPixelsPerMeter = yPixelsPerMeter;
            infoHeader.Write(writer);
            // Palette entry 0 is 0 and entry 1 is 16777215, which has all low 24 bits set.
            writer.Write(0);
            writer.Write(16777215);
            writer.Flush();
            int paddedStride = GeneralUtils.RoundDownToMultiple((long)stride, 4);
            int padding = paddedStride - stride;
            int index = (int)fileHeader.abho;
            // Rows are copied from the last row of pixels to the first, so the first row stored
            // after the prefix is the bottom row. Each row copies stride bytes and then writes
            // zero bytes for as long as padding is positive.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < stride; column++)
                {
                    result[index] = pixels[row * stride + column];
                    index++;
                }
                for (int pad = 0; pad < padding; pad++)
                {
                    result[index] = 0;
                    index++;
                }
            }
            return result;
        }
    }

    public static ImageFrame LoadWmfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return LoadWmfStream(stream);
        }
    }

    /// <summary>
    /// Skips the 14-byte file header and reads only the info header. A negative height is made
    /// positive, and both pixels-per-meter fields are converted to dots per inch; 3780 pixels per
    /// meter gives about 96.01.
    /// </summary>
    public static ImageFrame LoadWmfStream(Stream stream)
    {
        stream.Position = 14L;
        BinaryReader reader = new BinaryReader(stream);
        BitmapInfoHeader2 header = new BitmapInfoHeader2();
        header.Read(reader);
        ImageFrame frame = ImageFrame.Create(header.Width, Math.Abs(header.Height), ConvertUnitsToMeters((long)header.aljo), ConvertUnitsToMeters((long)header.YPixelsPerMeter));
        return frame;
    }

    public static ImageFrame ReadSizeFromBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ReadSizeFromStream(stream);
        }
    }

    /// <summary>
    /// Reads two 16-bit values at byte offset 6, width first and then height. No resolution is
    /// read, so both resolutions are 0.
    /// </summary>
    public static ImageFrame ReadSizeFromStream(Stream stream)
    {
        stream.Position = 6L;
        BinaryReader reader = new BinaryReader(stream);
        ushort width = reader.ReadUInt16();
        ushort height = reader.ReadUInt16();
        return ImageFrame.Create((int)width, (int)height, 0d, 0d);
    }

    public static ImageFrame LoadPngBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ParsePngStream(stream);
        }
    }

    /// <summary>
    /// Walks chunks from byte 8. Each chunk starts with a 32-bit length and a 4-character type, and
    /// after handling, the position skips length plus 4 more bytes to reach the next chunk. The
    /// loop stops on the done flag or at the end of the stream. If the matching chunks never
    /// appear, width, height and resolution all stay 0.
    /// </summary>
    public static ImageFrame ParsePngStream(Stream stream)
    {
        BinaryInput input = new BinaryInput(stream);
        stream.Position = 8L;
        int width = 0;
        int height = 0;
        double xDpi = 0d;
        double yDpi = 0d;
        bool done = false;
        while (!done && stream.Position < stream.Length)
        {
            uint length = input.abrp();
            string chunkType = new string(input.abrp(4));
            if (chunkType == PdfNamedAction.b("", 19))
            {
                width = input.abrn();
                height = input.abrn();
                // Steps back over the 8 bytes just read, so the shared skip of length + 4 from the
                // data start still lands on the next chunk.
                stream.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunkType == PdfNamedAction.b("", 19))
            {
                long xPixelsPerUnit = input.abrp();
                long yPixelsPerUnit = input.abrp();
                short unit = input.abru();
                // Only unit 1 converts the counts, treated as per meter, into DPI; any other unit
                // leaves the resolution at 0.
                if (unit == 1)
                {
                    xDpi = ConvertUnitsToMeters(xPixelsPerUnit);
                    yDpi = ConvertUnitsToMeters(yPixelsPerUnit);
                }
                done = true;
            }
            else if (chunkType == PdfNamedAction.b("", 19))
            {
                done = true;
            }
            stream.Seek((long)(length + 4u), SeekOrigin.Current);
        }
        return ImageFrame.Create(width, height, xDpi, yDpi);
    }

    public static ImageFrame LoadJpegBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return ParseJpegStream(stream);
        }
    }

    /// <summary>
    /// Skips the first 16-bit marker, then walks segments until it meets a marker whose top 12 bits
    /// are 0xFFC, excluding 0xFFC4 and 0xFFCC. That return is the only way out of the loop.
    /// Resolution from earlier segments is kept in a PointF that starts at 0,0.
    /// </summary>
    public static ImageFrame ParseJpegStream(Stream stream)
    {
        BinaryInput input = new BinaryInput(stream);
        input.abrr();
        ushort marker = input.abrr();
        PointF resolution = PointF.Empty;
        while (true)
        {
            if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
            {
                // Skips 3 bytes after the marker, then reads height before width.
                stream.Seek(3L, SeekOrigin.Current);
                int height = input.abrr();
                int width = input.abrr();
                return ImageFrame.Create(width, height, (double)resolution.X, (double)resolution.Y);
            }
            // Segments the resolution readers do not consume are skipped by their 16-bit length,
            // which counts its own two bytes; a length of 16 skips 14 more.
            if (!ReadResolutionSegment(marker, input, ref resolution))
            {
                ushort length = input.abrr();
                stream.Seek((long)(length - 2), SeekOrigin.Current);
            }
            marker = input.abrr();
            // A value without 0xFF in its high byte means the walk is out of step, so the input is
            // scanned forward for the next 0xFF.
            if ((marker & 0xFF00) != 0xFF00)
            {
                marker = ReadNextMarker(input);
            }
        }
    }

    /// <summary>
    /// Consumes the whole segment for 0xFFE0 and 0xFFE1 and returns true, so the caller does not
    /// skip that segment a second time.
    /// </summary>
    private static bool ReadResolutionSegment(ushort marker, BinaryInput input, ref PointF resolution)
    {
        if (marker == 0xFFE0)
        {
            ReadJfifResolution(input, ref resolution);
            return true;
        }
        if (marker == 0xFFE1)
        {
            ReadExifResolution(input, ref resolution);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Units 1 keeps the densities as dots per inch, and units 2 multiplies them by 2.54, so 118
    /// per centimeter becomes about 299.7. Any other unit value leaves resolution unchanged. The
    /// final seek moves past the rest of the segment, counting 14 bytes as already consumed.
    /// </summary>
    private static void ReadJfifResolution(BinaryInput input, ref PointF resolution)
    {
        ushort length = input.abrr();
        input.abrm().Seek(7L, SeekOrigin.Current);
        short units = input.abru();
        ushort xDensity = input.abrr();
        ushort yDensity = input.abrr();
        switch (units)
        {
            case 1:
                resolution = new PointF((float)xDensity, (float)yDensity);
                break;
            case 2:
                resolution = new PointF((float)(xDensity * 2.54), (float)(yDensity * 2.54));
                break;
        }
        input.abrm().Seek((long)(length - 14), SeekOrigin.Current);
    }

    /// <summary>
    /// Remembers where the length field starts and always returns to start plus length, so how far
    /// TiffImageInfo reads never affects the caller's position. Resolution is replaced only when
    /// both parsed values are positive.
    /// </summary>
    private static void ReadExifResolution(BinaryInput input, ref PointF resolution)
    {
        long start = input.abrm().Position;
        ushort length = input.abrr();
        string identifier = new string(input.abrp(6));
        if (identifier.StartsWith(PdfNamedAction.b("", 17)))
        {
            TiffImageInfo info = new TiffImageInfo(input);
            if (info.XResolution() > 0d && info.YResolution() > 0d)
            {
                resolution = new PointF((float)info.XResolution(), (float)info.YResolution());
            }
        }
        input.abrm().Position = start + length;
    }

    /// <summary>
    /// Reads values until one has all low 8 bits set, then combines that value shifted left by 8
    /// with the next value read.
    /// </summary>
    private static ushort ReadNextMarker(BinaryInput input)
    {
        short value;
        do
        {
            value = input.abru();
        }
        while ((value & 255) != 255);
        short next = input.abru();
        return (ushort)((ushort)(value << 8) | (ushort)next);
    }

    public static ImageFrame LoadPostScriptBytes(byte[] data)
    {
        return LoadPostScriptStream(new MemoryStream(data));
    }

    /// <summary>
    /// Width, height and both resolutions come straight from TiffImageInfo.
    /// </summary>
    public static ImageFrame LoadPostScriptStream(Stream stream)
    {
        TiffImageInfo info = new TiffImageInfo(stream);
        return ImageFrame.Create(info.Width(), info.Height(), info.XResolution(), info.YResolution());
    }

    public static ImageFrame LoadSvgBytes(byte[] data)
    {
        return LoadSvgStream(new MemoryStream(data));
    }

    /// <summary>
    /// Size and resolution come from PageInfo, and the size is truncated to int.
    /// </summary>
    public static ImageFrame LoadSvgStream(Stream stream)
    {
        PageInfo page = new PageInfo(stream);
        SizeF size = page.aivn();
        return ImageFrame.Create((int)size.Width, (int)page.aivn().Height, (double)page.aivh(), (double)page.aivi());
    }

    public static ImageFrame LoadPlaceableWmfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return LoadPlaceableWmfStream(stream);
        }
    }

    /// <summary>
    /// Skips one 16-bit value, then reads four 16-bit values through BitMath.abrf as top, left,
    /// bottom and right. The frame gets those bounds, plus a width and height from PointsToEmu of
    /// the differences; for example, right 200 and left 50 pass 150.
    /// </summary>
    public static ImageFrame LoadPlaceableWmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        int top = BitMath.abrf(reader.ReadUInt16());
        int left = BitMath.abrf(reader.ReadUInt16());
        int bottom = BitMath.abrf(reader.ReadUInt16());
        int right = BitMath.abrf(reader.ReadUInt16());
        int width = UnitConverter.PointsToEmu((double)(right - left));
        int height = UnitConverter.PointsToEmu((double)(bottom - top));
        return ImageFrame.Create(left, top, right, bottom, width, height);
    }

    /// <summary>
    /// Writes a 22-byte header ahead of data: two 16-bit key words, a zero word, four bound words,
    /// the horizontal resolution, two zero words and a checksum. Written little-endian, the two key
    /// words form the same 32-bit value that IsPlaceableWmfStream checks, and StripPlaceableHeader
    /// removes exactly these 22 bytes.
    /// </summary>
    public static byte[] WritePlaceableBytes(byte[] data, ImageFrame frame)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // Encoding.Unicode only affects character writes, and none are made here.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            // The checksum XORs the key words, the bounds and the resolution; the zero words
            // change nothing, and only the low 16 bits are written.
            int checksum = 0;
            writer.Write((ushort)0xCDD7);
            checksum ^= 0xCDD7;
            writer.Write((ushort)0x9AC6);
            checksum ^= 0x9AC6;
            writer.Write((short)0);
            writer.Write((short)frame.OffsetX());
            checksum ^= frame.OffsetX();
            writer.Write((short)frame.OffsetY());
            checksum ^= frame.OffsetY();
            writer.Write((short)frame.Right());
            checksum ^= frame.Right();
            writer.Write((short)frame.Bottom());
            checksum ^= frame.Bottom();
            writer.Write((short)frame.HorizontalResolution());
            checksum ^= (int)frame.HorizontalResolution();
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write((ushort)checksum);
            writer.Write(data);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Data without the placeable key and zero handle is returned as the same array, not a copy.
    /// </summary>
    public static byte[] StripPlaceableHeader(byte[] data)
    {
        if (IsPlaceableWmfBytes(data))
        {
            byte[] result = new byte[data.Length - 22];
            Array.Copy(data, 22, result, 0, result.Length);
            return result;
        }
        return data;
    }

    /// <summary>
    /// Wraps a bitmap file's contents, minus its 14-byte file header, into a record stream counted
    /// in 16-bit words. The stream holds an 18-byte header, setup records, one record carrying the
    /// DIB, one further record and a closing 3-word record. Each record starts with its own size in
    /// words, counting the size and function fields.
    /// </summary>
    public static byte[] BuildDibWrapper(byte[] data)
    {
        MemoryStream input = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(input);
        BitmapHeader fileHeader = new BitmapHeader();
        fileHeader.Read(reader);
        BitmapInfoHeader2 infoHeader = new BitmapInfoHeader2();
        infoHeader.Read(reader);
        // Moves back 40 bytes to the start of the info header so the copied DIB includes it; the
        // rewind lands exactly there only when the info header is 40 bytes long.
        input.Seek(-40L, SeekOrigin.Current);
        byte[] dib = new byte[data.Length - 14];
        input.Read(dib, 0, dib.Length);
        // Record size in words is the 26 fixed bytes plus the DIB, rounded up; a 1001-byte DIB
        // gives (1001 + 27) / 2 = 514 words.
        int recordSize = (dib.Length + 26 + 1) / 2;
        MemoryStream output = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(output);
        writer.Write((ushort)1);
        writer.Write((ushort)9);
        writer.Write((ushort)768);
        // Total size in words: 9 header words and 21 words of fixed records make 30, followed by
        // the DIB record, a 4-word record and the 3-word end record.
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
        // An odd-length DIB gets one pad byte, so the record fills every word counted in
        // recordSize.
        if (GeneralUtils.IsOdd((long)dib.Length))
        {
            writer.Write((byte)0);
        }
        writer.Write(4u);
        writer.Write((ushort)295);
        writer.Write((ushort)65535);
        writer.Write(3u);
        writer.Write((ushort)0);
        writer.Close();
        byte[] result = output.ToArray();
        return result;
    }

    /// <summary>
    /// Writes only the header and three setup records, with no image data. The 26-word total is 9
    /// header words plus records of 4, 5, 5 and 3 words, and the largest record is 5 words.
    /// </summary>
    public static byte[] CreateBlankDib(int width, int height)
    {
        MemoryStream output = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(output);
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
        byte[] result = output.ToArray();
        return result;
    }

    public static Graphics CreateGraphics(Image image)
    {
        Graphics graphics = Graphics.FromImage(image);
        return graphics;
    }

    /// <summary>
    /// The threshold is 20 × 1024 × 1024 pixels: 5000 by 5000 is 25,000,000 and counts as large,
    /// while 4000 by 4000 is 16,000,000 and does not.
    /// </summary>
    public static bool IsLargeImage(int width, int height)
    {
        return width * height > 20971520;
    }

    /// <summary>
    /// Divides a per-meter count by InchesPerMeter to give a per-inch value; 11811 gives about 300.
    /// </summary>
    internal static double ConvertUnitsToMeters(long value)
    {
        return value / InchesPerMeter;
    }

    /// <summary>
    /// Inverse of ConvertUnitsToMeters, truncated, so 96 gives 3779 rather than 3780.
    /// </summary>
    internal static int ConvertMetersToInches(double value)
    {
        return (int)(value * InchesPerMeter);
    }

    /// <summary>
    /// Only Emf and Wmf data yield strings; every other detected format, Unknown included, returns
    /// null.
    /// </summary>
    public static StringCollection ExtractMetafileStrings(byte[] data)
    {
        FileFormat format = DetectFormat(data);
        switch (format)
        {
            case FileFormat.Emf:
                return MetafileStringReader.rpc(data);
            case FileFormat.Wmf:
                return WmfTextReader.ReadTexts(data);
        }
        return null;
    }

    public static bool IsPostScriptBytes(byte[] data)
    {
        return TiffImageInfo.IsTiff(data);
    }

    public static bool IsPostScriptStream(Stream stream)
    {
        return TiffImageInfo.IsTiff(stream);
    }

    public static bool IsJpegBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsJpegStream(stream);
        }
    }

    /// <summary>
    /// Reads the first two bytes as a little-endian 16-bit value and compares them with a fixed
    /// constant; with fewer than two bytes, ReadUInt16 throws.
    /// </summary>
    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint marker = reader.ReadUInt16();
        return marker == 55551u;
    }

    public static bool IsPngBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsPngStream(stream);
        }
    }

    /// <summary>
    /// Compares the first eight bytes as two little-endian 32-bit words and stops after the first
    /// word if it does not match.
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

    public static bool IsBitmapBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsBitmapStream(stream);
        }
    }

    /// <summary>
    /// Checks more than the 2-byte signature. A nonzero file size must not be smaller than the data
    /// offset, and the header size must be 12 or at least 16. Planes must be 1, and the bit count
    /// must be 1, 4, 8, 16, 24 or 32. A 12-byte header holds 16-bit width and height, read here as
    /// one 32-bit value, while larger headers hold two 32-bit values.
    /// </summary>
    public static bool IsBitmapStream(Stream stream)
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

    public static bool IsGifBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsGifStream(stream);
        }
    }

    /// <summary>
    /// Masks the first 32-bit word down to its low three bytes, so the fourth byte is ignored.
    /// </summary>
    public static bool IsGifStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        int signature = reader.ReadInt32() & 16777215;
        return signature == 4606279;
    }

    public static bool IsWmfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsWmfStream(stream);
        }
    }

    /// <summary>
    /// Skips the first 10 bytes, then reads a 16-bit value through BitMath.abrf. A value of 273
    /// matches at once, and 17 matches only when the next value is 767.
    /// </summary>
    public static bool IsWmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        int version = BitMath.abrf(reader.ReadUInt16());
        if (version == 273)
        {
            return true;
        }
        if (version != 17)
        {
            return false;
        }
        int next = BitMath.abrf(reader.ReadUInt16());
        return next == 767;
    }

    /// <summary>
    /// Reads only a 16-bit value at the start and compares it with 40.
    /// </summary>
    public static bool IsDibHeaderBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            BinaryReader reader = new BinaryReader(stream);
            uint headerSize = reader.ReadUInt16();
            return headerSize == 40u;
        }
    }

    public static bool IsIconBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsIconStream(stream);
        }
    }

    /// <summary>
    /// Accepts the 18-byte header layout that BuildDibWrapper and CreateBlankDib write. That layout
    /// is: type 0 or 1, a header size of 9 words, then version, size, object count and maximum
    /// record fields, which are skipped, and a final parameter count of 0. Streams shorter than 18
    /// bytes are rejected before anything is read.
    /// </summary>
    public static bool IsIconStream(Stream stream)
    {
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

    public static bool IsPlaceableWmfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsPlaceableWmfStream(stream);
        }
    }

    /// <summary>
    /// Compares the first 32 bits with the key that WritePlaceableBytes writes, then requires the
    /// following 16-bit value to be 0.
    /// </summary>
    public static bool IsPlaceableWmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint key = reader.ReadUInt32();
        if (key != 2596720087u)
        {
            return false;
        }
        int handle = reader.ReadInt16();
        return handle == 0;
    }

    /// <summary>
    /// True when either header form that DetectFormat reports as Wmf is present.
    /// </summary>
    public static bool IsIconOrWmfBytes(byte[] data)
    {
        if (!IsIconBytes(data))
        {
            return IsPlaceableWmfBytes(data);
        }
        return true;
    }

    public static bool IsEmfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsEmfStream(stream);
        }
    }

    /// <summary>
    /// Requires a first 32-bit value of 1 and a fixed 32-bit constant at byte offset 40; the jump
    /// to 40 is absolute, not relative to where reading began.
    /// </summary>
    public static bool IsEmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint recordType = reader.ReadUInt32();
        if (recordType != 1u)
        {
            return false;
        }
        reader.BaseStream.Position = 40L;
        uint signature = reader.ReadUInt32();
        return signature == 1179469088u;
    }

    public static bool IsMetafileFormat(FileFormat format)
    {
        if (format != FileFormat.Wmf)
        {
            return format == FileFormat.Emf;
        }
        return true;
    }

    public static bool IsMetafileBytes(byte[] data)
    {
        return IsMetafileFormat(DetectFormat(data));
    }

    public static bool IsPdfStream(Stream stream)
    {
        return IsPdfBytes(GeneralUtils.PeekBytes(stream, 4));
    }

    /// <summary>
    /// Needs at least four bytes and compares them one by one with fixed values; null or shorter
    /// data is false.
    /// </summary>
    public static bool IsPdfBytes(byte[] data)
    {
        if (data == null || data.Length < 4)
        {
            return false;
        }
        if (data[0] != 37 || data[1] != 80 || data[2] != 68)
        {
            return false;
        }
        return data[3] == 70;
    }

    public static bool HasSignatureBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return HasSignatureStream(stream);
        }
    }

    /// <summary>
    /// Reads the stream as text through EncodingSniffingReader and reports a match when its head
    /// contains the marker string from PdfNamedAction.b.
    /// </summary>
    public static bool HasSignatureStream(Stream stream)
    {
        EncodingSniffingReader reader = new EncodingSniffingReader(stream);
        reader.ReadTextWithoutEncoding();
        if (!reader.ContainsInHead(PdfNamedAction.b("", 2)))
        {
            return reader.ContainsInHead(PdfNamedAction.b("", 2));
        }
        return true;
    }
}
