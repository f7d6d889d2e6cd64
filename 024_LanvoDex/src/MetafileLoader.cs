/*
 * Identifies image and metafile data by its leading bytes, reads pixel size and resolution from
 * each recognised layout into a Metafile2, and builds or rewraps byte layouts: ones led by a
 * 14-byte file header, a 22-byte prefixed header, and word-counted record streams.
 * DetectFormatFromStream runs the Is*Stream probes in a fixed order from one saved position.
 * ReadMetafileAs then dispatches on the returned FileFormat to one Read* method. The probe that
 * matched and the format returned are paired by that table, not by name: IsTiffStream yields Emf,
 * which ReadTiffMetafile reads. Byte-array overloads wrap a MemoryStream around the stream
 * versions. Probes and readers move the stream position, and several seek to absolute offsets.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

/// <summary>
/// Holds only static members; the private constructor keeps it from being instantiated.
/// </summary>
internal class MetafileLoader
{
    /// <summary>
    /// Inches in one meter (1 / 0.0254); InchesToMeters and MetersToInches use the same value
    /// written literally.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;

    /// <summary>
    /// CreateBitmap writes the same 96 literally rather than reading this constant.
    /// </summary>
    public const float DefaultDpi = 96f;

    public const int DefaultResolution = 300;

    private MetafileLoader()
    {
    }

    /// <summary>
    /// Null and empty arrays go straight to Unknown; anything else is probed through
    /// DetectFormatFromStream on a MemoryStream over the array.
    /// </summary>
    public static LanvoDex.General.Paper.Base.FileFormat DetectFormatFromBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            return LanvoDex.General.Paper.Base.FileFormat.Unknown;
        }
        if (bytes.Length == 0)
        {
            return LanvoDex.General.Paper.Base.FileFormat.Unknown;
        }
        using (Stream stream = new MemoryStream(bytes))
        {
            return DetectFormatFromStream(stream);
        }
    }

    internal static Bitmap CreateBitmap(int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        // New bitmaps carry 96 dpi whatever the display is; callers that need another resolution
        // override it, as CloneOnWhiteBackground does.
        bitmap.SetResolution(96f, 96f);
        return bitmap;
    }

    /// <summary>
    /// Flattens transparency: the copy is cleared to white and the source drawn over it, so
    /// transparent pixels come out white and partly transparent ones are blended with white.
    /// </summary>
    internal static Bitmap CloneOnWhiteBackground(Bitmap source)
    {
        Bitmap bitmap = CreateBitmap(source.Width, source.Height);
        // Copying the source resolution matters because Graphics.DrawImage(image, x, y) scales by
        // the ratio of the two resolutions; with equal values the source lands pixel for pixel.
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            graphics.DrawImage(source, 0, 0);
        }
        return bitmap;
    }

    /// <summary>
    /// Requires a seekable stream. Length is read before the try block, so a non-seekable stream's
    /// NotSupportedException escapes from here. Any exception from a probe, such as
    /// EndOfStreamException on data shorter than a probe reads, is swallowed and gives Unknown.
    /// </summary>
    public static LanvoDex.General.Paper.Base.FileFormat DetectFormatFromStream(Stream stream)
    {
        if (stream == null)
        {
            return LanvoDex.General.Paper.Base.FileFormat.Unknown;
        }
        if (stream.Length == 0L)
        {
            return LanvoDex.General.Paper.Base.FileFormat.Unknown;
        }
        // Saved so every probe starts on the same byte, since each probe advances the stream and
        // some seek to absolute offsets.
        long position = stream.Position;
        try
        {
            // The first probe that matches wins, so data satisfying two probes gets the earlier
            // format; IsRasterHeaderStream and IsPlaceableWmfStream both map to Wmf.
            bool matched = IsRasterHeaderStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Wmf;
            }
            matched = IsPlaceableWmfStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Wmf;
            }
            // IsTiffStream seeks to absolute offset 40, so this probe assumes the data starts at
            // stream offset 0.
            matched = IsTiffStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Emf;
            }
            matched = IsJpegStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Jpeg;
            }
            matched = IsPngStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Png;
            }
            matched = IsBmpStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Bmp;
            }
            matched = IsWmfStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.MacPICT;
            }
            matched = IsTripleByteSignatureStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Gif;
            }
            matched = IsEmfStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Tiff;
            }
            // HasPdfMagicStream yields Pdf; the later IsPdfStream scan yields Svg.
            matched = HasPdfMagicStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Pdf;
            }
            matched = IsPdfStream(stream);
            stream.Position = position;
            if (matched)
            {
                return LanvoDex.General.Paper.Base.FileFormat.Svg;
            }
        }
        catch (Exception)
        {
        }
        // Restored again because an exception can leave the position wherever the failing probe
        // stopped.
        stream.Position = position;
        return LanvoDex.General.Paper.Base.FileFormat.Unknown;
    }

    /// <summary>
    /// Uses only the extension, with the leading dot that Path.GetExtension keeps, or an empty
    /// string when there is none; the file's contents are not read.
    /// </summary>
    public static LanvoDex.General.Paper.Base.FileFormat DetectFormatFromExtension(string path)
    {
        return ExtensionResolver.mel(Path.GetExtension(path));
    }

    /// <summary>
    /// FileMode.Open throws if the file does not exist; the stream is closed once the reader
    /// returns.
    /// </summary>
    public static Metafile2 LoadMetafileFromFile(string path)
    {
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return LoadMetafileFromStream(stream);
        }
    }

    /// <summary>
    /// Detection leaves the position where it was, so the chosen reader starts on the same byte the
    /// probes did.
    /// </summary>
    public static Metafile2 LoadMetafileFromStream(Stream stream)
    {
        return ReadMetafileAs(stream, DetectFormatFromStream(stream));
    }

    public static Metafile2 LoadMetafileFromBytes(byte[] bytes)
    {
        return LoadMetafileFromBytesAs(bytes, DetectFormatFromBytes(bytes));
    }

    /// <summary>
    /// Skips detection, so the caller's format alone picks the reader; a wrong format makes that
    /// reader parse foreign bytes.
    /// </summary>
    public static Metafile2 LoadMetafileFromBytesAs(byte[] bytes, LanvoDex.General.Paper.Base.FileFormat format)
    {
        return ReadMetafileAs(new MemoryStream(bytes), format);
    }

    /// <summary>
    /// Emf and Wmf both go to ReadTiffMetafile, MacPICT to ReadPlaceableBounds, Png to
    /// ReadPictMetafile, Tiff to ReadEmfMetafile and Gif to ReadWmfHeaderSize. When the reader
    /// returns normally, the position is put back so the same stream can be read again.
    /// </summary>
    public static Metafile2 ReadMetafileAs(Stream stream, LanvoDex.General.Paper.Base.FileFormat format)
    {
        Metafile2 result;
        long position = stream.Position;
        switch (format)
        {
            case LanvoDex.General.Paper.Base.FileFormat.Emf:
            case LanvoDex.General.Paper.Base.FileFormat.Wmf:
                result = ReadTiffMetafile(stream);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.MacPICT:
                result = ReadPlaceableBounds(stream);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
                result = ReadJpegMetafile(stream);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Png:
                result = ReadPictMetafile(stream);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Bmp:
                result = ReadDibMetafile(stream);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Tiff:
                result = ReadEmfMetafile(stream);
                break;
            case LanvoDex.General.Paper.Base.FileFormat.Gif:
                result = ReadWmfHeaderSize(stream);
                break;
            default:
                // Every other value, including Pdf, Svg and Unknown, gets a 100 by 100 placeholder
                // at 96 by 96.
                result = Metafile2.jfd(100, 100, 96.0, 96.0);
                break;
        }
        stream.Position = position;
        return result;
    }

    /// <summary>
    /// Accepts only data passing IsTiffBytes. The uint at offset 4 is used as the offset of the
    /// next record, and the record found there is classified. A type other than 70, a signature
    /// other than 726027589 or a version other than 16385 gives EmfOnly. After that, bit 0 of the
    /// following ushort separates EmfPlusDual (set) from EmfPlusOnly (clear). Truncated data throws
    /// EndOfStreamException.
    /// </summary>
    public static LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType DetectEmfVariant(byte[] bytes)
    {
        if (!IsTiffBytes(bytes))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.Invalid;
        }
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadUInt32();
            uint headerSize = reader.ReadUInt32();
            reader.BaseStream.Position = headerSize;
            uint recordType = reader.ReadUInt32();
            if (recordType != 70u)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfOnly;
            }
            reader.ReadInt32();
            reader.ReadInt32();
            int signature = reader.ReadInt32();
            if (signature != 726027589)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfOnly;
            }
            int version = reader.ReadUInt16();
            if (version != 16385)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfOnly;
            }
            int flags = reader.ReadUInt16();
            if ((flags & 1) != 1)
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfPlusOnly;
            }
            return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.EmfPlusDual;
        }
    }

    /// <summary>
    /// Tests run in the same order as in DetectFormatFromStream: the 18-byte raster header first,
    /// then the placeable key, and only then the record walk of DetectEmfVariant.
    /// </summary>
    public static LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType DetectWmfVariant(byte[] bytes)
    {
        if (IsRasterHeaderBytes(bytes))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.Wmf;
        }
        if (IsPlaceableWmfBytes(bytes))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType.WmfPlaceable;
        }
        return DetectEmfVariant(bytes);
    }

    /// <summary>
    /// Rewinds to offset 0 first, so the caller's position is lost; classification runs on the
    /// array StringHelper.zot(stream, 512) returns, not on the stream.
    /// </summary>
    public static LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MfMetafileType DetectMetafileTypeFromStream(Stream stream)
    {
        stream.Position = 0L;
        return DetectWmfVariant(StringHelper.zot(stream, 512));
    }

    /// <summary>
    /// Reads the header once to learn its length, aifp plus aifu(), and rewinds to where it began.
    /// ReadRecordBytes then skips that many bytes and copies length minus that. With aifp 40,
    /// aifu() 8 and length 100, headerLength is 48 and 52 bytes are copied.
    /// </summary>
    public static byte[] ReadPlaceableHeaderBytes(BinaryReader reader, int length)
    {
        int start = (int)reader.BaseStream.Position;
        MetafileHeader header = new MetafileHeader();
        header.aifu(reader);
        reader.BaseStream.Position = (long)start;
        int headerLength = header.aifp + header.aifu();
        return ReadRecordBytes(reader, headerLength, length - headerLength);
    }

    /// <summary>
    /// The reader must sit on the header when this is called. It reads the header and the aifu()
    /// bytes after it as the palette, jumps to start plus offset (counted from where the header
    /// began), and hands the copy to BuildWmfBytes.
    /// </summary>
    public static byte[] ReadRecordBytes(BinaryReader reader, int offset, int count)
    {
        int start = (int)reader.BaseStream.Position;
        MetafileHeader header = new MetafileHeader();
        header.aifu(reader);
        byte[] palette = reader.ReadBytes(header.aifu());
        reader.BaseStream.Position = (long)(start + offset);
        return BuildWmfBytes(header, palette, reader, count);
    }

    /// <summary>
    /// Ends like ReadRecordBytes, but the palette comes from ArgbColor values packed by
    /// PaletteToBytes.
    /// </summary>
    internal static byte[] ComposeDibWithPalette(MetafileHeader header, ArgbColor[] colors, BinaryReader reader, int count)
    {
        return BuildWmfBytes(header, PaletteToBytes(colors), reader, count);
    }

    /// <summary>
    /// Packs four bytes per color in the order zgt, zgs, zgr, then zero; two colors give eight
    /// bytes.
    /// </summary>
    private static byte[] PaletteToBytes(ArgbColor[] colors)
    {
        byte[] array = new byte[colors.Length * 4];
        for (int i = 0; i < colors.Length; i++)
        {
            array[4 * i] = (byte)colors[i].zgt();
            array[4 * i + 1] = (byte)colors[i].zgs();
            array[4 * i + 2] = (byte)colors[i].zgr();
            array[4 * i + 3] = 0;
        }
        return array;
    }

    /// <summary>
    /// Lays out a 14-byte file header, then the header, the palette, and count bytes copied from
    /// the reader's current position. zhc holds the total length and zgz the offset of the copied
    /// data: aifp 40, an 8-byte palette and count 52 give zgz 62 and zhc 114.
    /// </summary>
    internal static byte[] BuildWmfBytes(MetafileHeader header, byte[] palette, BinaryReader reader, int count)
    {
        if (header.aifp < 0 || count < 0)
        {
            throw new InvalidDataException();
        }
        Stream source = reader.BaseStream;
        // On a seekable source, a count beyond the remaining bytes or a header larger than the
        // whole stream is rejected before anything is allocated.
        if (source.CanSeek && (count > source.Length - source.Position || header.aifp > source.Length))
        {
            throw new InvalidDataException();
        }
        // Summed in long so a large count cannot wrap around int before the comparison.
        if (14L + header.aifp + palette.Length + count > int.MaxValue)
        {
            throw new InvalidDataException();
        }
        int headerLength = 14 + header.aifp + palette.Length;
        byte[] array = new byte[headerLength + count];
        using (MemoryStream output = new MemoryStream(array))
        {
            BinaryWriter binaryWriter = new BinaryWriter(output);
            RecordHeader2 fileHeader = new RecordHeader2();
            fileHeader.zhc = (uint)(headerLength + count);
            fileHeader.zgz = (uint)headerLength;
            fileHeader.zhe(binaryWriter);
            header.aifu(binaryWriter);
            binaryWriter.Write(palette);
            binaryWriter.Flush();
            // Copies straight into the tail of array; any bytes Read does not supply stay zero.
            reader.Read(array, headerLength, count);
        }
        return array;
    }

    /// <summary>
    /// Accepts only one plane at one bit per pixel and throws InvalidOperationException otherwise.
    /// The array holds 62 plus twice the pixel count. Every written row is rowBytes plus padding
    /// long, so height times that width must fit after offset 62, or an IndexOutOfRangeException
    /// follows.
    /// </summary>
    public static byte[] BuildBitmapBytes(int width, int height, int horizontalResolution, int verticalResolution, int planes, int bitsPerPixel, int rowBytes, byte[] pixels)
    {
        int key = 18;
        if (planes != 1)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ҼȈ" + '瘫' + 'Ⓠ' + '嗰', key));
        }
        if (bitsPerPixel != 1)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        int size = 62 + pixels.Length * 2;
        byte[] array = new byte[size];
        using (MemoryStream output = new MemoryStream(array))
        {
            BinaryWriter binaryWriter = new BinaryWriter(output);
            RecordHeader2 fileHeader = new RecordHeader2();
            fileHeader.zhc = (uint)size;
            // Pixel data starts at offset 62; the rows below are written straight into array from
            // here, independent of where the writer stopped.
            fileHeader.zgz = 62u;
            fileHeader.zhe(binaryWriter);
            MetafileHeader header = new MetafileHeader();
            header.aifr = width;
            header.aifn = height;
            header.aifo = (ushort)planes;
            header.aifj = (ushort)bitsPerPixel;
            header.aifs = horizontalResolution;
            header.aift = verticalResolution;
            header.aifu(binaryWriter);
            // Two four-byte palette entries follow the header: 0 first, then 16777215.
            binaryWriter.Write(0);
            binaryWriter.Write(16777215);
            binaryWriter.Flush();
            // Each row is filled out with zeros to StringHelper.zot(rowBytes, 4) bytes; padding is
            // the difference.
            int alignedRowBytes = StringHelper.zot((long)rowBytes, 4);
            int padding = alignedRowBytes - rowBytes;
            int offset = (int)fileHeader.zgz;
            // Rows go out bottom-up: with height 2 and rowBytes 3, pixels[3..5] (row 1) are
            // written first, then pixels[0..2].
            for (int row = height - 1; row >= 0; row--)
            {
                for (int column = 0; column < rowBytes; column++)
                {
                    int index = row * rowBytes + column;
                    array[offset] = pixels[index];
                    offset++;
                }
                for (int pad = 0; pad < padding; pad++)
                {
                    array[offset] = 0;
                    offset++;
                }
            }
        }
        return array;
    }

    public static Metafile2 LoadDibFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadDibMetafile(memoryStream);
        }
    }

    /// <summary>
    /// Assumes a 14-byte file header in front, as BuildWmfBytes and BuildBitmapBytes write, and
    /// seeks to absolute offset 14. A negative aifn is made positive by Math.Abs. aifs and aift
    /// pass through InchesToMeters, so 3780 becomes about 96.01.
    /// </summary>
    public static Metafile2 ReadDibMetafile(Stream stream)
    {
        stream.Position = 14L;
        BinaryReader reader = new BinaryReader(stream);
        MetafileHeader header = new MetafileHeader();
        header.aifu(reader);
        Metafile2 result = Metafile2.jfd(header.aifr, Math.Abs(header.aifn), InchesToMeters((long)header.aifs), InchesToMeters((long)header.aift));
        return result;
    }

    public static Metafile2 LoadWmfRecordsFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadWmfHeaderSize(memoryStream);
        }
    }

    /// <summary>
    /// Reads just two little-endian ushorts at absolute offset 6 as width and height and reports
    /// resolution 0; ReadMetafileAs uses it for Gif.
    /// </summary>
    public static Metafile2 ReadWmfHeaderSize(Stream stream)
    {
        stream.Position = 6L;
        BinaryReader binaryReader = new BinaryReader(stream);
        ushort width = binaryReader.ReadUInt16();
        ushort height = binaryReader.ReadUInt16();
        return Metafile2.jfd((int)width, (int)height, 0.0, 0.0);
    }

    public static Metafile2 LoadPictFromBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return ReadPictMetafile(memoryStream);
        }
    }

    /// <summary>
    /// Walks length-and-type chunks from absolute offset 8 until done is set or the stream ends.
    /// Width and height stay 0 when no chunk matches. ReadMetafileAs uses it for Png.
    /// </summary>
    public static Metafile2 ReadPictMetafile(Stream stream)
    {
        int key = 14;
        ByteReader2 reader = new ByteReader2(stream);
        stream.Position = 8L;
        int width = 0;
        int height = 0;
        double resolutionX = 0.0;
        double resolutionY = 0.0;
        bool done = false;
        while (!done && stream.Position < stream.Length)
        {
            // Each chunk begins with a uint length from zrf() and four characters from zrf(4); the
            // names compared against come from PdfNamedAction.b.
            uint chunkLength = reader.zrf();
            string chunkType = new string(reader.zrf(4));
            if (chunkType == LanvoDex.Actions.PdfNamedAction.b("" + '\0' + 'ͫ' + '堵' + '渷', key))
            {
                width = reader.zrd();
                height = reader.zrd();
                // Steps back over the eight bytes just read so the common skip below lands past
                // the chunk.
                stream.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunkType == LanvoDex.Actions.PdfNamedAction.b("" + 'ʴ' + '呶' + '墸' + '渺' + 'ᵼ' + '㕾' + '挬' + '浨' + '愪' + '簬' + 'ꉮ' + '롰' + '懲', key))
            {
                long pixelsPerUnitX = reader.zrf();
                long pixelsPerUnitY = reader.zrf();
                short unit = reader.zrk();
                // Only unit 1 fills the resolution, through InchesToMeters; otherwise both values
                // stay 0.
                if (unit == 1)
                {
                    resolutionX = InchesToMeters(pixelsPerUnitX);
                    resolutionY = InchesToMeters(pixelsPerUnitY);
                }
                done = true;
            }
            else if (chunkType == LanvoDex.Actions.PdfNamedAction.b("" + '\0' + 'ͫ' + '堵' + '渷', key))
            {
                done = true;
            }
            // Skips chunkLength plus four bytes, counted from wherever the branch left the
            // position.
            stream.Seek((long)(chunkLength + 4u), SeekOrigin.Current);
        }
        return Metafile2.jfd(width, height, resolutionX, resolutionY);
    }

    public static Metafile2 LoadJpegFromBytes(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return ReadJpegMetafile(stream);
        }
    }

    /// <summary>
    /// Discards the first ushort, then steps marker by marker until one falls in 65472–65487 and is
    /// neither 65476 nor 65484. It skips three bytes of that segment and reads height, then width,
    /// as ushorts. The resolution stays (0, 0) unless an application segment supplies it.
    /// </summary>
    public static Metafile2 ReadJpegMetafile(Stream stream)
    {
        ByteReader2 reader = new ByteReader2(stream);
        reader.zrh();
        ushort marker = reader.zrh();
        PointF resolution = PointF.Empty;
        // The mask keeps the top 12 bits: 65473 & 65520 = 65472 ends the loop, while 65476 also
        // masks to 65472 but is excluded explicitly.
        while ((marker & 65520) != 65472 || marker == 65476 || marker == 65484)
        {
            if (!TryReadJpegApplicationSegment(marker, reader, ref resolution))
            {
                // The segment length counts its own two bytes, so a length of 16 skips 14 more.
                ushort length = reader.zrh();
                stream.Seek((long)(length - 2), SeekOrigin.Current);
            }
            marker = reader.zrh();
            // A value whose high byte is not 255 is no marker, so the bytes are scanned for the
            // next one.
            if ((marker & 65280) != 65280)
            {
                marker = ReadNextMarker(reader);
            }
        }
        // Skips the segment length and one more byte before the height.
        stream.Seek(3L, SeekOrigin.Current);
        int height = reader.zrh();
        int width = reader.zrh();
        return Metafile2.jfd(width, height, (double)resolution.X, (double)resolution.Y);
    }

    /// <summary>
    /// 65504 and 65505 are parsed for resolution and their segments consumed; any other marker
    /// returns false, so the caller skips its segment by length.
    /// </summary>
    private static bool TryReadJpegApplicationSegment(ushort marker, ByteReader2 reader, ref PointF resolution)
    {
        if (marker == 65504)
        {
            ReadJfifDensity(reader, ref resolution);
            return true;
        }
        if (marker == 65505)
        {
            ReadExifResolution(reader, ref resolution);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The final seek of length minus 14 assumes 14 bytes of the segment, the length field
    /// included, have been consumed by then. Units 1 keeps the densities as they are; units 2
    /// multiplies by 2.54, so 118 becomes 299.72. Any other unit leaves resolution untouched.
    /// </summary>
    private static void ReadJfifDensity(ByteReader2 reader, ref PointF resolution)
    {
        ushort length = reader.zrh();
        reader.zrc().Seek(7L, SeekOrigin.Current);
        short units = reader.zrk();
        ushort densityX = reader.zrh();
        ushort densityY = reader.zrh();
        switch (units)
        {
            case 1:
                resolution = new PointF((float)densityX, (float)densityY);
                break;
            case 2:
                resolution = new PointF((float)(densityX * 2.54), (float)(densityY * 2.54));
                break;
        }
        reader.zrc().Seek((long)(length - 14), SeekOrigin.Current);
    }

    /// <summary>
    /// Remembers where the length field began and afterwards sets the position to start plus
    /// length, so the segment ends correctly whatever EmfMetafileInfo consumed: start 20 with
    /// length 100 ends at 120. Resolution is taken only when both values are positive.
    /// </summary>
    private static void ReadExifResolution(ByteReader2 reader, ref PointF resolution)
    {
        int key = 18;
        long start = reader.zrc().Position;
        ushort length = reader.zrh();
        string identifier = new string(reader.zrf(6));
        if (identifier.StartsWith(LanvoDex.Actions.PdfNamedAction.b("" + 'ٯ' + '蕱' + '噳' + '伵', key)))
        {
            EmfMetafileInfo info = new EmfMetafileInfo(reader);
            if (info.aies() > 0.0 && info.aiet() > 0.0)
            {
                resolution = new PointF((float)info.aies(), (float)info.aiet());
            }
        }
        reader.zrc().Position = start + length;
    }

    /// <summary>
    /// Reads values until one has 255 in its low byte, then reads the code and returns the prefix
    /// shifted left by 8, ORed with the code.
    /// </summary>
    private static ushort ReadNextMarker(ByteReader2 reader)
    {
        short prefix;
        do
        {
            prefix = reader.zrk();
        }
        while ((prefix & 255) != 255);
        short code = reader.zrk();
        return (ushort)((ushort)(prefix << 8) | (ushort)code);
    }

    public static Metafile2 LoadEmfFromBytes(byte[] bytes)
    {
        return ReadEmfMetafile(new MemoryStream(bytes));
    }

    /// <summary>
    /// ReadMetafileAs routes Tiff here; size and resolution are whatever EmfMetafileInfo reports
    /// through aieq, aier, aies and aiet.
    /// </summary>
    public static Metafile2 ReadEmfMetafile(Stream stream)
    {
        EmfMetafileInfo info = new EmfMetafileInfo(stream);
        return Metafile2.jfd(info.aieq(), info.aier(), info.aies(), info.aiet());
    }

    public static Metafile2 LoadTiffFromBytes(byte[] bytes)
    {
        return ReadTiffMetafile(new MemoryStream(bytes));
    }

    /// <summary>
    /// ReadMetafileAs routes Emf and Wmf here; the int cast truncates agbg's width and height
    /// toward zero, so 99.9 becomes 99.
    /// </summary>
    public static Metafile2 ReadTiffMetafile(Stream stream)
    {
        TiffMetafileInfo info = new TiffMetafileInfo(stream);
        SizeF size = info.agbg();
        return Metafile2.jfd((int)size.Width, (int)info.agbg().Height, (double)info.agba(), (double)info.agbb());
    }

    public static Metafile2 LoadBoundsMetafileFromBytes(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return ReadPlaceableBounds(stream);
        }
    }

    /// <summary>
    /// ReadMetafileAs routes MacPICT here. It reads from the current position, not an absolute
    /// offset. After one skipped ushort, four ushorts pass through WordConverter.zqv as top, left,
    /// bottom and right. The size is UnitConverter.aite of right minus left and of bottom minus
    /// top.
    /// </summary>
    public static Metafile2 ReadPlaceableBounds(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        int top = WordConverter.zqv(reader.ReadUInt16());
        int left = WordConverter.zqv(reader.ReadUInt16());
        int bottom = WordConverter.zqv(reader.ReadUInt16());
        int right = WordConverter.zqv(reader.ReadUInt16());
        int width = UnitConverter.aite((double)(right - left));
        int height = UnitConverter.aite((double)(bottom - top));
        return Metafile2.jfd(left, top, right, bottom, width, height);
    }

    /// <summary>
    /// Prefixes records with a 22-byte header: two key words, a zero word, jem, jen, jeo, jep and
    /// jes, two zero words and a checksum. The key words read back as the uint 39622 × 65536 +
    /// 52695 = 2596720087, followed by the zero word. That is exactly what IsPlaceableWmfStream
    /// accepts, and 22 is what StripPlaceableHeader removes.
    /// </summary>
    public static byte[] WritePlaceableWmf(byte[] records, Metafile2 metafile)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            // XORs every non-zero word written before the checksum; the zero words would not
            // change an XOR, so they are left out, and the ushort cast keeps the low 16 bits.
            int checksum = 0;
            writer.Write((ushort)52695);
            checksum ^= 52695;
            writer.Write((ushort)39622);
            checksum ^= 39622;
            writer.Write((short)0);
            writer.Write((short)metafile.jem());
            checksum ^= metafile.jem();
            writer.Write((short)metafile.jen());
            checksum ^= metafile.jen();
            writer.Write((short)metafile.jeo());
            checksum ^= metafile.jeo();
            writer.Write((short)metafile.jep());
            checksum ^= metafile.jep();
            writer.Write((short)metafile.jes());
            checksum ^= (int)metafile.jes();
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write((ushort)checksum);
            writer.Write(records);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Input that does not match is returned as the same array instance, not a copy.
    /// </summary>
    public static byte[] StripPlaceableHeader(byte[] bytes)
    {
        if (IsPlaceableWmfBytes(bytes))
        {
            byte[] array = new byte[bytes.Length - 22];
            Array.Copy(bytes, 22, array, 0, array.Length);
            return array;
        }
        return bytes;
    }

    /// <summary>
    /// Wraps everything after a 14-byte file header into one embedded record of a word-counted
    /// stream. Each record starts with a uint size in words and a ushort function number. The sizes
    /// add up: 9 header words, 21 words in five setup records, recordSize for the embedded record,
    /// and 4 and 3 for the closing two. That gives the 30 + recordSize + 4 + 3 written as the
    /// total.
    /// </summary>
    public static byte[] WrapInDibContainer(byte[] bytes)
    {
        MemoryStream input = new MemoryStream(bytes);
        BinaryReader reader = new BinaryReader(input);
        RecordHeader2 fileHeader = new RecordHeader2();
        fileHeader.zhe(reader);
        MetafileHeader header = new MetafileHeader();
        header.aifu(reader);
        // Steps back 40 bytes, so dib begins right after the 14-byte file header when the header
        // read consumed 40 bytes.
        input.Seek(-40L, SeekOrigin.Current);
        byte[] dib = new byte[bytes.Length - 14];
        input.Read(dib, 0, dib.Length);
        // The embedded record's fixed part is 26 bytes (size, function, a uint and eight ushorts);
        // adding 1 before halving rounds up to whole words, so a 101-byte dib gives (101 + 27) / 2
        // = 64 words.
        int recordSize = (dib.Length + 26 + 1) / 2;
        MemoryStream output = new MemoryStream();
        BinaryWriter h = new BinaryWriter(output);
        // Nine-word header; the first uint is the whole stream's length in words and the second
        // holds recordSize, the largest record written.
        h.Write((ushort)1);
        h.Write((ushort)9);
        h.Write((ushort)768);
        h.Write((uint)(30 + recordSize + 4 + 3));
        h.Write((ushort)0);
        h.Write((uint)recordSize);
        h.Write((ushort)0);
        h.Write(4u);
        h.Write((ushort)259);
        h.Write((ushort)8);
        h.Write(5u);
        h.Write((ushort)523);
        h.Write((ushort)0);
        h.Write((ushort)0);
        h.Write(5u);
        h.Write((ushort)524);
        h.Write((ushort)(header.aifn + 1));
        h.Write((ushort)(header.aifr + 1));
        h.Write(3u);
        h.Write((ushort)30);
        h.Write(4u);
        h.Write((ushort)263);
        h.Write((ushort)4);
        h.Write((uint)recordSize);
        h.Write((ushort)2881);
        h.Write(13369376u);
        h.Write((ushort)header.aifn);
        h.Write((ushort)header.aifr);
        h.Write((ushort)0);
        h.Write((ushort)0);
        h.Write((ushort)header.aifn);
        h.Write((ushort)header.aifr);
        h.Write((ushort)0);
        h.Write((ushort)0);
        h.Write(dib);
        if (StringHelper.zot((long)dib.Length))
        {
            h.Write((byte)0);
        }
        h.Write(4u);
        h.Write((ushort)295);
        h.Write((ushort)65535);
        h.Write(3u);
        h.Write((ushort)0);
        h.Close();
        byte[] result = output.ToArray();
        return result;
    }

    /// <summary>
    /// Builds a stream with no drawing content. The 9 header words plus records of 4, 5, 5 and 3
    /// words make the 26 written as the total, and 5 is the largest record. The last record,
    /// function 0, ends the stream.
    /// </summary>
    public static byte[] CreateBlankWmfBytes(int width, int height)
    {
        MemoryStream a = new MemoryStream();
        BinaryWriter b = new BinaryWriter(a);
        b.Write((ushort)1);
        b.Write((ushort)9);
        b.Write((ushort)768);
        b.Write(26u);
        b.Write((ushort)0);
        b.Write(5u);
        b.Write((ushort)0);
        b.Write(4u);
        b.Write((ushort)259);
        b.Write((ushort)8);
        b.Write(5u);
        b.Write((ushort)523);
        b.Write((ushort)0);
        b.Write((ushort)0);
        b.Write(5u);
        b.Write((ushort)524);
        b.Write((ushort)(width + 1));
        b.Write((ushort)(height + 1));
        b.Write(3u);
        b.Write((ushort)0);
        b.Close();
        byte[] c = a.ToArray();
        return c;
    }

    /// <summary>
    /// Graphics.FromImage throws for images with an indexed pixel format; the caller owns and must
    /// dispose the result.
    /// </summary>
    public static Graphics CreateGraphicsFrom(Image image)
    {
        Graphics a = Graphics.FromImage(image);
        return a;
    }

    /// <summary>
    /// Taken in long so large sides cannot overflow int: 5000 × 5000 = 25,000,000 exceeds 20971520
    /// and counts as oversized; 4096 × 4096 = 16,777,216 does not.
    /// </summary>
    public static bool IsOversizedImage(int width, int height)
    {
        return (long)width * height > 20971520;
    }

    /// <summary>
    /// Divides by the inches-per-meter figure: 3780 gives about 96.01.
    /// </summary>
    internal static double InchesToMeters(long value)
    {
        return value / 39.37007874015748;
    }

    /// <summary>
    /// Multiplies and truncates toward zero: 96.0 gives 3779.52, returned as 3779.
    /// </summary>
    internal static int MetersToInches(double value)
    {
        return (int)(value * 39.37007874015748);
    }

    /// <summary>
    /// Only the Emf and Wmf results of DetectFormatFromBytes yield a collection; every other
    /// result, Unknown included, returns null.
    /// </summary>
    public static StringCollection ExtractMetafileStrings(byte[] bytes)
    {
        LanvoDex.General.Paper.Base.FileFormat format = DetectFormatFromBytes(bytes);
        switch (format)
        {
            case LanvoDex.General.Paper.Base.FileFormat.Emf:
                return MetafileTextExtractor.qto(bytes);
            case LanvoDex.General.Paper.Base.FileFormat.Wmf:
                return ByteTextExtractor.abky(bytes);
        }
        return null;
    }

    public static bool IsEmfBytes(byte[] bytes)
    {
        return EmfMetafileInfo.aifa(bytes);
    }

    public static bool IsEmfStream(Stream stream)
    {
        return EmfMetafileInfo.aifa(stream);
    }

    public static bool IsJpegBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsJpegStream(memoryStream);
        }
    }

    /// <summary>
    /// Matches when the first two bytes, read little-endian, equal 55551; fewer than two bytes
    /// throw EndOfStreamException.
    /// </summary>
    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        uint num = binaryReader.ReadUInt16();
        if (num != 55551u)
        {
            return false;
        }
        return true;
    }

    public static bool IsPngBytes(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return IsPngStream(stream);
        }
    }

    /// <summary>
    /// Needs eight bytes: two little-endian uints compared in turn, the second read only after the
    /// first matches.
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

    public static bool IsBmpBytes(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return IsBmpStream(stream);
        }
    }

    /// <summary>
    /// Checks header fields in order: signature 19778, a data offset no larger than a non-zero file
    /// size, a header size of 12 or at least 16, one plane, and a bit count of 1, 4, 8, 16, 24 or
    /// 32.
    /// </summary>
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
        if (fileSize != 0u && dataOffset > fileSize)
        {
            return false;
        }
        uint headerSize = reader.ReadUInt32();
        // A 12-byte header keeps width and height in one uint (two 16-bit fields) and larger ones
        // in two ints, so the skip before the planes field differs.
        bool isCoreHeader = headerSize == 12u;
        if (!isCoreHeader && headerSize < 16u)
        {
            return false;
        }
        if (!isCoreHeader)
        {
            reader.ReadInt32();
            reader.ReadInt32();
        }
        else
        {
            reader.ReadUInt32();
        }
        uint planes = reader.ReadUInt16();
        if (planes != 1u)
        {
            return false;
        }
        uint bitCount = reader.ReadUInt16();
        return bitCount == 1u || bitCount == 4u || bitCount == 8u || bitCount == 16u || bitCount == 24u || bitCount == 32u;
    }

    public static bool IsTripleByteSignatureBytes(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return IsTripleByteSignatureStream(stream);
        }
    }

    /// <summary>
    /// Keeps the low 24 bits of the first little-endian int, which are the first three bytes; four
    /// bytes must still be readable.
    /// </summary>
    public static bool IsTripleByteSignatureStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        int num = reader.ReadInt32() & 16777215;
        return num == 4606279;
    }

    public static bool IsWmfBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsWmfStream(memoryStream);
        }
    }

    /// <summary>
    /// Skips five ushorts and reads the sixth through WordConverter.zqv: 273 matches at once, and
    /// 17 matches only when the next value is 767. DetectFormatFromStream reports a match here as
    /// MacPICT.
    /// </summary>
    public static bool IsWmfStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        int version = WordConverter.zqv(binaryReader.ReadUInt16());
        if (version == 273)
        {
            return true;
        }
        if (version != 17)
        {
            return false;
        }
        int next = WordConverter.zqv(binaryReader.ReadUInt16());
        return next == 767;
    }

    /// <summary>
    /// Looks only at the first little-endian ushort, so 40 at the start matches whatever follows.
    /// </summary>
    public static bool IsDibHeaderBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            BinaryReader binaryReader = new BinaryReader(memoryStream);
            uint num = binaryReader.ReadUInt16();
            return num == 40u;
        }
    }

    public static bool IsRasterHeaderBytes(byte[] bytes)
    {
        using (MemoryStream stream = new MemoryStream(bytes))
        {
            return IsRasterHeaderStream(stream);
        }
    }

    /// <summary>
    /// The seven fields read span exactly 18 bytes, which is why shorter streams are rejected up
    /// front. It requires a first short of 0 or 1, a second of 9 and a last of 0.
    /// </summary>
    public static bool IsRasterHeaderStream(Stream stream)
    {
        if (stream.Length < 18L)
        {
            return false;
        }
        BinaryReader binaryReader = new BinaryReader(stream);
        int type = binaryReader.ReadInt16();
        if (type != 0 && type != 1)
        {
            return false;
        }
        int headerSize = binaryReader.ReadInt16();
        if (headerSize != 9)
        {
            return false;
        }
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        int parameterCount = binaryReader.ReadInt16();
        return parameterCount == 0;
    }

    public static bool IsPlaceableWmfBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsPlaceableWmfStream(memoryStream);
        }
    }

    /// <summary>
    /// Requires the uint 2596720087 followed by a zero short, the same six bytes WritePlaceableWmf
    /// begins with.
    /// </summary>
    public static bool IsPlaceableWmfStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        uint key = binaryReader.ReadUInt32();
        if (key != 2596720087u)
        {
            return false;
        }
        int handle = binaryReader.ReadInt16();
        return handle == 0;
    }

    public static bool IsWmfFamilyBytes(byte[] bytes)
    {
        if (!IsRasterHeaderBytes(bytes))
        {
            return IsPlaceableWmfBytes(bytes);
        }
        return true;
    }

    public static bool IsTiffBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsTiffStream(memoryStream);
        }
    }

    /// <summary>
    /// The first uint must be 1. The second test seeks to absolute offset 40, not relative to the
    /// starting position, and needs the uint there to be 1179469088.
    /// </summary>
    public static bool IsTiffStream(Stream stream)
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

    public static bool IsEmfOrWmfFormat(LanvoDex.General.Paper.Base.FileFormat format)
    {
        if (format != LanvoDex.General.Paper.Base.FileFormat.Wmf)
        {
            return format == LanvoDex.General.Paper.Base.FileFormat.Emf;
        }
        return true;
    }

    public static bool IsEmfOrWmfBytes(byte[] bytes)
    {
        return IsEmfOrWmfFormat(DetectFormatFromBytes(bytes));
    }

    public static bool HasPdfMagicStream(Stream stream)
    {
        return HasPdfMagicBytes(StringHelper.zot(stream, 4));
    }

    /// <summary>
    /// The first four bytes must be 37, 80, 68 and 70 in order. Null returns false, but an array
    /// shorter than four throws IndexOutOfRangeException, which DetectFormatFromStream turns into
    /// Unknown.
    /// </summary>
    public static bool HasPdfMagicBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            return false;
        }
        if (bytes[0] != 37)
        {
            return false;
        }
        if (bytes[1] != 80)
        {
            return false;
        }
        if (bytes[2] != 68)
        {
            return false;
        }
        return bytes[3] == 70;
    }

    public static bool IsPdfBytes(byte[] bytes)
    {
        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            return IsPdfStream(memoryStream);
        }
    }

    /// <summary>
    /// PdfHeaderScanner.anez runs first, then aner is tried with two strings from PdfNamedAction.b,
    /// and either match counts; DetectFormatFromStream reports a match here as Svg.
    /// </summary>
    public static bool IsPdfStream(Stream stream)
    {
        int key = 4;
        PdfHeaderScanner scanner = new PdfHeaderScanner(stream);
        scanner.anez();
        if (!scanner.aner(LanvoDex.Actions.PdfNamedAction.b("" + '\0' + 'ͫ' + '堵' + '渷', key)))
        {
            return scanner.aner(LanvoDex.Actions.PdfNamedAction.b("" + '੯' + 'ற' + '偳' + '棵', key));
        }
        return true;
    }
}
