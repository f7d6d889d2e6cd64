/*
 * Works out what kind of image or metafile a byte array or stream holds by testing its leading
 * bytes, reads each kind's pixel size and resolution into a BoxDimensions, and builds bitmap-file
 * and WMF byte arrays. Every member is static and no state is shared. LoadImageStream,
 * LoadImageBytes and LoadImageFile first call DetectFormatStream, which runs the Is… probes in a
 * fixed order and restores the stream position after each one. The detected format then goes to
 * LoadImageStreamAs, which picks one Load… reader and restores the position again. The bitmap
 * helpers chain ReadBitmapAt to ReadBitmapFile to WriteBitmapFile, and each step repositions the
 * shared BinaryReader.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
using LanvoDex.General.Paper.Base;
using System.Collections.Specialized;

/// <summary> 
/// Определяет форматы изображений и читает их параметры.
/// </summary> 
internal class PaperFormatLoader
{
    /// <summary>
    /// Inches in one metre. UnitsToMeters and MetersToUnits repeat the same literal instead of
    /// referring to this constant.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;
    public const float ScreenDpi = 96f;
    public const int PrintDpi = 300;

    /// <summary>
    /// The private constructor means the class is never instantiated; everything is reached through
    /// static members.
    /// </summary>
    private PaperFormatLoader() { }

    /// <summary>
    /// An empty array gives a null stream, and a using block accepts null, so DetectFormatStream
    /// returns Unknown for empty input just as this method does for a null array.
    /// </summary>
    public static FileFormat DetectFormat(byte[] data)
    {
        if (data == null)
        {
            return FileFormat.Unknown;
        }
        using (Stream stream = ((data.Length != 0) ? new MemoryStream(data) : null))
        {
            return DetectFormatStream(stream);
        }
    }

    /// <summary>
    /// Creates blank bitmap.
    /// </summary>
    /// <param name="width">Width</param>
    /// <param name="height">Height</param>
    internal static Bitmap CreateBitmap(int width, int height)
    {
        // New bitmaps always have 32-bit ARGB pixels and 96 dpi in both directions, whatever
        // resolution the caller later needs.
        var img = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        img.SetResolution(96f, 96f);
        return img;
    }

    /// <summary>
    /// Fixes bitmap:
    /// Adds background color,
    /// Keeps the resolution of the source.
    /// </summary>
    internal static Bitmap FlattenOnWhite(Bitmap source)
    {
        Bitmap val = CreateBitmap(source.Width, source.Height);
        // Copying the source resolution matters because Graphics.DrawImage(Image, int, int) scales
        // by the ratio of source to target resolution. With equal values each source pixel lands
        // on one target pixel. Transparent or partly transparent source pixels are blended over
        // the white background.
        val.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        var graphics = Graphics.FromImage((Image)val);
        using (graphics)
        {
            graphics.Clear(Color.White);
            graphics.DrawImage((Image)source, 0, 0);
        }

        return val;
    }

    public static FileFormat DetectFormatStream(Stream stream)
    {
        if (stream == null)
        {
            return FileFormat.Unknown;
        }
        // The starting position is saved so that every probe reads from the same offset and the
        // caller gets the stream back where it was.
        long position = stream.Position;
        if (stream.Length == 0)
        {
            return FileFormat.Unknown;
        }
        // The first probe that matches wins, so reordering these checks can change the result for
        // input that more than one probe accepts. Each probe reads ahead and may throw on a short
        // stream, which is why the position is reset after every call. The catch below also resets
        // it and then falls through to Unknown.
        try
        {
            bool flag = IsWmfStreamHeader(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Wmf;
            }
            flag = IsPlaceableWmfStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Wmf;
            }
            flag = IsEmfStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Emf;
            }
            flag = IsJpegStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Jpeg;
            }
            flag = IsPngStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Png;
            }
            flag = IsBmpStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Bmp;
            }
            flag = IsAldusHeaderStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.MacPICT;
            }
            flag = IsGifStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Gif;
            }
            flag = IsPlaceableStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Tiff;
            }
            flag = IsPdfHeaderStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Pdf;
            }
            flag = IsSvgStream(stream);
            stream.Position = position;
            if (flag)
            {
                return FileFormat.Svg;
            }
        }
        catch (Exception)
        {
            stream.Position = position;
        }
        return FileFormat.Unknown;
    }

    public static FileFormat DetectFormatFromExtension(string fileName)
    {
        // The extension is passed on with its leading dot, as Path.GetExtension returns it. A name
        // without an extension passes an empty string.
        return FileFormatMapper.mol(Path.GetExtension(fileName));
    }

    /// <summary>
    /// Reads image parameters from a file.
    /// </summary>
    /// <param name="fileName">File name.</param>
    public static BoxDimensions LoadImageFile(string fileName)
    {
        // The file stream is closed once the size has been read, so the returned BoxDimensions
        // holds no reference to the file.
        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            return LoadImageStream(stream);
    }

    /// <summary>
    /// Reads image parameters from a stream.
    /// </summary>
    public static BoxDimensions LoadImageStream(Stream stream)
    {
        // Detection and reading share one stream. Both restore the position, so the reader starts
        // at the same offset as the probes.
        return LoadImageStreamAs(stream, DetectFormatStream(stream));
    }

    /// <summary>
    /// Reads image parameters from a byte array.
    /// </summary>
    public static BoxDimensions LoadImageBytes(byte[] data)
    {
        return LoadImageBytesAs(data, DetectFormat(data));
    }

    /// <summary>
    /// Reads image size from a byte array with a predefined type of the image.
    /// </summary>
    public static BoxDimensions LoadImageBytesAs(byte[] data, FileFormat format)
    {
        return LoadImageStreamAs(new MemoryStream(data), format);
    }

    /// <summary>
    /// Each case hands the stream to one format-specific reader. Pdf, Svg, Unknown and any other
    /// format have no reader and get a fixed 100 by 100 size at 96 dpi.
    /// </summary>
    public static BoxDimensions LoadImageStreamAs(Stream stream, FileFormat format)
    {
        long position = stream.Position;
        BoxDimensions val;
        switch (format)
        {
            case FileFormat.MacPICT:
                val = LoadWmfHeaderStream(stream);
                break;
            case FileFormat.Gif:
                val = LoadSizedStream(stream);
                break;
            case FileFormat.Jpeg:
                val = LoadJpegStream(stream);
                break;
            case FileFormat.Bmp:
                val = LoadPlaceableWmfStream(stream);
                break;
            case FileFormat.Png:
                val = LoadTaggedMetafileStream(stream);
                break;
            case FileFormat.Tiff:
                val = LoadPlaceableStream(stream);
                break;
            case FileFormat.Wmf:
            case FileFormat.Emf:
                val = LoadImageInfoStream(stream);
                break;
            default:
                val = BoxDimensions.Create(100, 100, 96d, 96d);
                break;
        }
        // Readers such as the GIF and BMP ones seek to absolute offsets, so the position is put
        // back here so that callers can reuse the stream.
        stream.Position = position;
        return val;
    }

    /// <summary>
    /// Returns metafile type of the image.
    /// </summary>
    public static MfMetafileType ClassifyEmfStructure(byte[] data)
    {
        if (!IsEmfBytes(data))
        {
            return MfMetafileType.Invalid;
        }
        using (var stream = new MemoryStream(data))
        {
            var reader = new BinaryReader(stream);
            // The first value of the EMF header is skipped. The second is the header record's byte
            // size, so seeking to it lands on the first record after the header.
            reader.ReadUInt32();
            UInt32 startPosition = reader.ReadUInt32();
            reader.BaseStream.Position = startPosition;
            UInt32 check = reader.ReadUInt32();
            if (check != 0x00000046) //EMF comment record
            {
                return MfMetafileType.EmfOnly;
            }
            reader.ReadInt32(); //record size
            reader.ReadInt32(); //data size
            int recordSign = reader.ReadInt32();
            if (recordSign != 0x2B464D45) //Emf+ comment identifier
            {
                return MfMetafileType.EmfOnly;
            }
            int recordType = reader.ReadUInt16();
            if (recordType != 0x4001) //Emf+ header record
            {
                return MfMetafileType.EmfOnly;
            }
            // Only bit 0 of the header flags is tested. When it is set the file is reported as
            // dual, holding both EMF and EMF+ records; otherwise it is EMF+ only.
            int recordFlags = reader.ReadUInt16();
            if ((recordFlags & 0x0001) == 0x0001)
            {
                return MfMetafileType.EmfPlusDual;
            }
            return MfMetafileType.EmfPlusOnly;
        }
    }

    /// <summary>
    /// Returns metafile type of the WMF image.
    /// </summary>
    public static MfMetafileType ClassifyMetafileBytes(byte[] data)
    {
        // Plain WMF is tested before placeable WMF. EMF is considered only when neither matches,
        // and anything that fails all three checks comes back as Invalid from
        // ClassifyEmfStructure.
        if (IsWmfFileBytes(data)) return MfMetafileType.Wmf;
        if (IsPlaceableWmfBytes(data)) return MfMetafileType.WmfPlaceable;
        return ClassifyEmfStructure(data);
    }

    /// <summary>
    /// Returns metafile type of the WMF image.
    /// </summary>
    public static MfMetafileType ClassifyMetafileStream(Stream stream)
    {
        // The stream is always rewound to 0 rather than read from its current position.
        // Classification then runs on the byte array that FontNameHelper.abqi returns for the
        // stream and 512.
        stream.Position = 0;
        return ClassifyMetafileBytes(FontNameHelper.abqi(stream, 512));
    }

    /// <summary>
    /// Reads a device-independent bitmap from a stream as a bitmap file.
    /// </summary>
    public static byte[] ReadBitmapAt(BinaryReader reader, int size)
    {
        // The header is parsed only to learn its sizes. The position is then restored so that
        // ReadBitmapFile parses it again from the same start.
        long pos = reader.BaseStream.Position;
        WmfHeader emrHeader = new WmfHeader();
        emrHeader.allc(reader);
        reader.BaseStream.Position = pos;
        // sizeOfHeader is where the pixel bits begin relative to the header start, and the rest of
        // size is taken as bit data. For example, size 1000 with a sizeOfHeader of 104 passes
        // offset 104 and 896 bytes of bits.
        int sizeOfHeader = emrHeader.alkx + emrHeader.allc();
        return ReadBitmapFile(reader, sizeOfHeader, size - sizeOfHeader);
    }

    /// <summary>
    /// Reads a device-independent bitmap from a stream as a bitmap file.
    /// </summary>
    public static byte[] ReadBitmapFile(BinaryReader reader, int bitsOffset, int bitsLength)
    {
        long pos = reader.BaseStream.Position;
        WmfHeader headerBase = new WmfHeader();
        headerBase.allc(reader);
        // The bytes read after the fixed header are copied verbatim into the output between the
        // header and the bits.
        var headerPay = reader.ReadBytes(headerBase.allc());
        // bitsOffset is measured from the position where this method started, not from the end of
        // what was just read, so any gap between header data and bits is skipped.
        reader.BaseStream.Position = pos + bitsOffset;
        return WriteBitmapFile(headerBase, headerPay, reader, bitsLength);
    }

    /// <summary>
    /// Builds a bitmap file with the given palette.
    /// </summary>
    internal static byte[] BuildBitmapWithPalette(WmfHeader header, ActionValue[] palette, BinaryReader reader, int bitsLength)
    {
        return WriteBitmapFile(header, PaletteToBytes(palette), reader, bitsLength);
    }

    /// <summary>
    /// Each palette entry becomes four bytes: the values of abik, abij and abii, each truncated to
    /// a byte, followed by a zero. For example, two entries produce an 8-byte array.
    /// </summary>
    private static byte[] PaletteToBytes(ActionValue[] palette)
    {
        byte[] array = new byte[palette.Length * 4];
        for (int i = 0; i < palette.Length; i++)
        {
            array[4 * i] = (byte)palette[i].abik();
            array[4 * i + 1] = (byte)palette[i].abij();
            array[4 * i + 2] = (byte)palette[i].abii();
            array[4 * i + 3] = 0;
        }
        return array;
    }

    internal static byte[] WriteBitmapFile(WmfHeader header, byte[] headerData, BinaryReader reader, int bitsLength)
    {
        // num is the offset of the bits: the 14 bytes the file header takes in this layout, plus
        // header.alkx, plus the extra header data. For example, an alkx of 40 with 8 bytes of
        // palette gives 62.
        int num = 14 + header.alkx + headerData.Length;
        long available = reader.BaseStream.Length - reader.BaseStream.Position;
        // The requested bit length is clamped to what is left in the stream, and to zero if the
        // position is past the end. A truncated source therefore yields a shorter file instead of
        // a read past the end.
        if (bitsLength > available)
        {
            bitsLength = (int)Math.Max(0L, available);
        }
        byte[] array = new byte[num + bitsLength];
        var stream = new MemoryStream(array);
        using (stream)
        {
            var binaryWriter = new BinaryWriter(stream);
            var fileHeader = new BitmapFileHeader();
            // The file header records the full array length and the offset num at which the bits
            // begin, matching how the array is laid out below.
            fileHeader.abiv = (uint)(num + bitsLength);
            fileHeader.abis = (uint)num;
            fileHeader.abix(binaryWriter);
            header.allc(binaryWriter);
            binaryWriter.Write(headerData);
            binaryWriter.Flush();
            // The bits are read straight from the source into the tail of the array, after the
            // headers the writer has flushed into the same buffer.
            reader.Read(array, num, bitsLength);
            byte[] result = array;
            return result;
        }
    }

    public static byte[] BuildEmfFromPixels(int width, int height, int horizontalResolution, int verticalResolution, int planes, int bitCount, int stride, byte[] pixels)
    {
        // Only single-plane, one-bit-per-pixel input is accepted. Anything else throws before any
        // buffer is allocated.
        if (planes != 1)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        if (bitCount != 1)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
        // The pixel rows start at offset 62, after the file header, the info header and the two
        // four-byte palette entries written below. The array is sized at 62 plus twice the pixel
        // count, which leaves room for the row padding.
        int num = 62 + pixels.Length * 2;
        byte[] array = new byte[num];
        var stream = new MemoryStream(array);
        using (stream)
        {
            var binaryWriter = new BinaryWriter(stream);
            var fileHeader = new BitmapFileHeader
            {
                abiv = (uint)num,
                abis = 62u
            };
            fileHeader.abix(binaryWriter);
            new WmfHeader 
            { 
                alkz = width, 
                alkv = height, 
                alkw = (ushort)planes, 
                alkr = (ushort)bitCount, 
                alla = horizontalResolution, 
                allb = verticalResolution 
            }.allc(binaryWriter);
            // Two palette entries follow the header: 0 first, then 16777215 (0xFFFFFF). Pixel bit
            // value 0 therefore maps to the first entry and 1 to the second.
            binaryWriter.Write(0);
            binaryWriter.Write(16777215);
            binaryWriter.Flush();
            // num2 is the padded row length that FontNameHelper.abqi returns for stride and 4, and
            // num3 is the number of zero bytes appended to each row to reach it.
            int num2 = FontNameHelper.abqi((long)stride, 4);
            int num3 = num2 - stride;
            int num4 = (int)fileHeader.abis;
            // Rows are copied from the last source row to the first, so the bitmap is stored
            // bottom-up. Each row copies stride bytes from pixels and then num3 zeros.
            for (int num5 = height - 1; num5 >= 0; num5--)
            {
                for (int i = 0; i < stride; i++)
                {
                    int num6 = num5 * stride + i;
                    array[num4] = pixels[num6];
                    num4++;
                }
                for (int j = 0; j < num3; j++)
                {
                    array[num4] = 0;
                    num4++;
                }
            }

            return array;
        }
    }

    /// <summary>
    /// Reads BMP image parameters from a byte array.
    /// </summary>
    public static BoxDimensions LoadPlaceableWmfBytes(byte[] data)
    {
        using (var stream = new MemoryStream(data))
            return LoadPlaceableWmfStream(stream);
    }

    /// <summary>
    /// Reads BMP image parameters from a stream.
    /// </summary>
    public static BoxDimensions LoadPlaceableWmfStream(Stream stream)
    {
        // Reading starts at absolute offset 14, skipping the 14-byte file header whatever the
        // stream's current position was.
        stream.Position = 14L;
        var binaryReader = new BinaryReader(stream);
        WmfHeader info = new WmfHeader();
        info.allc(binaryReader);
        // The height is made positive with Math.Abs, so a header with a negative height gives the
        // same size as a positive one. Both resolution fields go through UnitsToMeters; for
        // example, 3780 becomes about 96.01.
        BoxDimensions val = BoxDimensions.Create(info.alkz, System.Math.Abs(info.alkv), UnitsToMeters((long)info.alla), UnitsToMeters((long)info.allb));
        
       return val;
    }

    /// <summary>
    /// Reads GIF image parameters from a byte array.
    /// </summary>
    public static BoxDimensions LoadSizedBytes(byte[] data)
    {
        using (var stream = new MemoryStream(data))
            return LoadSizedStream(stream);
    }

    /// <summary>
    /// Reads GIF image parameters from a stream.
    /// </summary>
    public static BoxDimensions LoadSizedStream(Stream stream)
    {
        // Offset 6 skips the six signature bytes. The width and height that follow are 16-bit
        // values read little-endian, and no resolution is returned (both are 0).
        stream.Position = 6L;
        BinaryReader val = new BinaryReader(stream);
        UInt16 width = val.ReadUInt16();
        UInt16 height = val.ReadUInt16();
        return BoxDimensions.Create((int)width, (int)height, 0d, 0d);
    }

    /// <summary>
    /// Reads PNG image parameters from a byte array.
    /// </summary>
    public static BoxDimensions LoadTaggedMetafileBytes(byte[] data)
    {
        using (var stream = new MemoryStream(data))
            return LoadTaggedMetafileStream(stream);
    }

    /// <summary>
    /// Reads PNG image parameters from the stream.
    /// </summary>
    public static BoxDimensions LoadTaggedMetafileStream(Stream stream)
    {
        var data = new BigEndianReader(stream);
        // Chunk parsing starts at absolute offset 8, after the signature that IsPngStream checks.
        stream.Position = 8L;
        int width = 0;
        int height = 0;
        double horizontal = 0d;
        double vertical = 0d;
        bool finished = false;
        // Each pass reads a big-endian 4-byte length and a 4-character chunk type, then skips
        // length plus 4 bytes, which is the chunk data plus its trailing 4-byte CRC. The loop
        // stops when a branch sets finished or the stream runs out.
        while (!finished && stream.Position < stream.Length)
        {
            uint length = data.absu();
            string chunk = new string(data.absu(4));
            if (chunk == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                width = data.abss();
                height = data.abss();
                // Moving back 8 bytes undoes the two 4-byte reads, so the shared skip at the
                // bottom of the loop still covers the whole chunk.
                stream.Seek(-8L, SeekOrigin.Current);
            }
            else if (chunk == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                long x = data.absu();
                long y = data.absu();
                short unit = data.absz();
                // The two values are converted only when the unit byte is 1. Otherwise both
                // resolutions stay 0, but the scan still ends.
                if (unit == 1)
                {
                    horizontal = UnitsToMeters(x);
                    vertical = UnitsToMeters(y);
                }
                finished = true;
            }
            else if (chunk == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                finished = true;
            }
            stream.Seek((long)(length + 4u), SeekOrigin.Current);
        }
        return BoxDimensions.Create(width, height, horizontal, vertical);
    }

    /// <summary>
    /// Reads JPEG image parameters from a byte array.
    /// </summary>
    public static BoxDimensions LoadJpegBytes(byte[] data)
    {
        using (var stream = new MemoryStream(data))
            return LoadJpegStream(stream);
    }

    /// <summary>
    /// Reads JPEG image parameters from the stream.
    /// </summary>
    public static BoxDimensions LoadJpegStream(Stream stream)
    {
        var data = new BigEndianReader(stream);
        // The first 16-bit big-endian value is discarded. The marker scan starts with the second
        // one.
        data.absw();
        ushort propId = data.absw();
        PointF point = PointF.Empty;
        while (true)
        {
            // Any marker from 0xFFC0 to 0xFFCF except 0xFFC4 and 0xFFCC ends the scan. The 3-byte
            // seek skips the segment's 2-byte length and one more byte, and then height comes
            // before width. The returned resolution is whatever an earlier segment stored, or 0 if
            // none did.
            if ((propId & 0xFFF0) == 0xFFC0 && propId != 0xFFC4 && propId != 0xFFCC)
            {
                stream.Seek(3L, SeekOrigin.Current);
                int height = data.absw();
                int width = data.absw();
                return BoxDimensions.Create(width, height, (double)point.X, (double)point.Y);
            }
            long segmentStart = stream.Position;
            // Marker segments for which ReadResolutionMarker returns true move the stream
            // themselves. Any other segment is skipped using its 16-bit length, which counts the
            // length field itself, hence the minus 2.
            if (!ReadResolutionMarker(propId, data, ref point))
            {
                ushort length = data.absw();
                if (length < 2)
                {
                    throw new InvalidDataException();
                }
                stream.Seek((long)(length - 2), SeekOrigin.Current);
            }
            // The scan throws unless the position has moved forward and is still inside the
            // stream. This stops a zero-length skip from looping forever and stops reading past
            // the end before a size is found.
            if (stream.Position <= segmentStart || stream.Position >= stream.Length)
            {
                throw new EndOfStreamException();
            }
            propId = data.absw();
            // A value without 0xFF in its high byte is not a marker, so the bytes are scanned
            // forward until one is found.
            if ((propId & 0xFF00) != 0xFF00)
            {
                propId = ReadNextMarker(data);
            }
        }
    }

    private static bool ReadResolutionMarker(ushort marker, BigEndianReader reader, ref PointF resolution)
    {
        // 65504 is 0xFFE0 and 65505 is 0xFFE1. Any other marker returns false and is skipped by
        // the caller.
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

    private static void ReadJfifResolution(BigEndianReader reader, ref PointF resolution)
    {
        ushort length = reader.absw();
        reader.absr().Seek(7L, SeekOrigin.Current);
        short units = reader.absz();
        ushort xDensity = reader.absw();
        ushort yDensity = reader.absw();
        // Only units 1 and 2 change the resolution. Unit 1 values are stored as they are, and unit
        // 2 values are multiplied by 2.54, so 118 becomes about 299.7. Any other unit leaves the
        // earlier value in place.
        switch (units)
        {
            case 1:
                resolution = new PointF((float)xDensity, (float)yDensity);
                break;
            case 2:
                resolution = new PointF((float)(xDensity * 2.54), (float)(yDensity * 2.54));
                break;
        }
        // Subtracting 14 accounts for the bytes this method has already consumed from the segment,
        // counting its two-byte length field. A segment length of 16 therefore skips 2 more bytes.
        reader.absr().Seek((long)(length - 14), SeekOrigin.Current);
    }

    private static void ReadExifResolution(BigEndianReader reader, ref PointF resolution)
    {
        // The saved position is the start of the length field. Because the length counts itself,
        // position plus num is the first byte after the segment, whether or not the prefix
        // matched.
        long position = reader.absr().Position;
        ushort num = reader.absw();
        string text = new string(reader.absu(6));
        if (text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 10)))
        {
            PlaceableHeader val = new PlaceableHeader(reader);
            // The resolution is replaced only when both values from PlaceableHeader are positive,
            // so an earlier segment's resolution survives zero or negative values.
            if (val.alka() > 0.0 && val.alkb() > 0.0)
            {
                resolution = new PointF((float)val.alka(), (float)val.alkb());
            }
        }
        reader.absr().Position = position + num;
    }

    private static ushort ReadNextMarker(BigEndianReader reader)
    {
        short num;
        // Bytes are read one value at a time until one has 0xFF in its low 8 bits, throwing if the
        // stream ends first. That value and the next are then joined into a 16-bit marker, the
        // first as the high byte.
        do
        {
            if (reader.absr().Position >= reader.absr().Length)
            {
                throw new EndOfStreamException();
            }
            num = reader.absz();
        }
        while ((num & 0xFF) != 255);
        short num2 = reader.absz();
        return (ushort)((ushort)(num << 8) | (ushort)num2);
    }

    public static BoxDimensions LoadPlaceableBytes(byte[] data)
    {
        using (var stream = new MemoryStream(data))
            return LoadPlaceableStream(stream);
    }

    public static BoxDimensions LoadPlaceableStream(Stream stream)
    {
        PlaceableHeader val = new PlaceableHeader(stream);
        return BoxDimensions.Create(val.aljy(), val.aljz(), val.alka(), val.alkb());
    }

    public static BoxDimensions LoadImageInfoBytes(byte[] data)
    {
        using (var stream = new MemoryStream(data))
            return LoadImageInfoStream(stream);
    }

    public static BoxDimensions LoadImageInfoStream(Stream stream)
    {
        MetafileSource val = new MetafileSource(stream);
        var size = val.aixa();
        // The metafile's size is truncated toward zero to whole units, and its two resolution
        // values are passed on as doubles.
        return BoxDimensions.Create((int)size.Width, (int)val.aixa().Height, (double)val.aiwu(), (double)val.aiwv());
    }

    public static BoxDimensions LoadWmfHeaderBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
            return LoadWmfHeaderStream(stream);
    }

    public static BoxDimensions LoadWmfHeaderStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first 16-bit value is skipped. The next four are each passed through
        // MetafileCoordinates.absk, and the two differences (fourth minus second, third minus
        // first) are passed through MathUtil.alym. For example, words 10, 20, 110 and 220 give
        // alym(200) and alym(100).
        binaryReader.ReadUInt16();
        int num = MetafileCoordinates.absk(binaryReader.ReadUInt16());
        int num2 = MetafileCoordinates.absk(binaryReader.ReadUInt16());
        int num3 = MetafileCoordinates.absk(binaryReader.ReadUInt16());
        int num4 = MetafileCoordinates.absk(binaryReader.ReadUInt16());
        int num5 = MathUtil.alym((double)(num4 - num2));
        int num6 = MathUtil.alym((double)(num3 - num));
        // The second word is passed before the first, and the fourth before the third, so the
        // argument order differs from the read order.
        return BoxDimensions.Create(num2, num, num4, num3, num5, num6);
    }

    /// <summary>
    /// A 22-byte header is written in front of the data: two 16-bit key words, a zero 16-bit value,
    /// four bounds, a resolution, four zero bytes and a checksum. StripPlaceableHeader relies on
    /// that length.
    /// </summary>
    public static byte[] AddPlaceableHeader(byte[] data, BoxDimensions dimensions)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
            int num = 0;
            // Read back as one little-endian uint32, 52695 followed by 39622 equals 2596720087,
            // the value IsPlaceableWmfStream tests, and the zero written next passes its second
            // check.
            binaryWriter.Write((ushort)52695);
            num ^= 52695;
            binaryWriter.Write((ushort)39622);
            num ^= 39622;
            binaryWriter.Write((short)0);
            binaryWriter.Write((short)dimensions.Left());
            // The checksum XORs every nonzero word written before it, since zero words do not
            // change an XOR. XORing the full ints and truncating at the end gives the same low 16
            // bits as XORing the truncated shorts.
            num ^= dimensions.Left();
            binaryWriter.Write((short)dimensions.Top());
            num ^= dimensions.Top();
            binaryWriter.Write((short)dimensions.Right());
            num ^= dimensions.Right();
            binaryWriter.Write((short)dimensions.Bottom());
            num ^= dimensions.Bottom();
            binaryWriter.Write((short)dimensions.HorizontalDpi());
            num ^= (int)dimensions.HorizontalDpi();
            binaryWriter.Write((short)0);
            binaryWriter.Write((short)0);
            binaryWriter.Write((ushort)num);
            binaryWriter.Write(data);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Data without the header is returned as the same array instance, not a copy.
    /// </summary>
    public static byte[] StripPlaceableHeader(byte[] data)
    {
        if (IsPlaceableWmfBytes(data))
        {
            // The 22 bytes removed are the same header length that AddPlaceableHeader writes.
            byte[] array = new byte[data.Length - 22];
            Array.Copy(data, 22, array, 0, array.Length);
            return array;
        }
        return data;
    }

    public static byte[] WrapBitmapAsMetafile(byte[] data)
    {
        var memoryStream = new MemoryStream(data);
        var binaryReader = new BinaryReader(memoryStream);
        var fileHeader = new BitmapFileHeader();
        WmfHeader emrHeaderBase = new WmfHeader();
        fileHeader.abix(binaryReader);
        emrHeaderBase.allc(binaryReader);
        // Seeking back 40 bytes from the end of the parsed headers lands the stream at offset 14,
        // just after the file header. The array then holds everything from there to the end: the
        // info header, palette and bits.
        memoryStream.Seek(-40, SeekOrigin.Current);
        var array = new byte[data.Length - 14];
        memoryStream.Read(array, 0, array.Length);
        // num is the size in 16-bit words of the record carrying the bitmap: 26 bytes of record
        // fields plus the bitmap bytes, rounded up. For example, 1001 bitmap bytes give (1001 +
        // 27) / 2 = 514 words.
        int num = (array.Length + 26 + 1) / 2;
        var memoryStream2 = new MemoryStream();
        var binaryWriter = new BinaryWriter(memoryStream2);
        binaryWriter.Write((UInt16)1);
        binaryWriter.Write((UInt16)9);
        binaryWriter.Write((UInt16)768);
        // The total size in words is 30 for the 9-word header and the five fixed records before
        // the bitmap (4 + 5 + 5 + 3 + 4), plus num, plus 4 and 3 for the two records after it. num
        // is also stored as the largest record.
        binaryWriter.Write((UInt32)(30 + num + 4 + 3));
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write((UInt32)num);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write(Convert.ToUInt32(4));
        binaryWriter.Write((UInt16)259);
        binaryWriter.Write((UInt16)8);
        binaryWriter.Write(Convert.ToUInt32(5));
        binaryWriter.Write((UInt16)523);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write(Convert.ToUInt32(5));
        binaryWriter.Write((UInt16)524);
        // These values are the bitmap's alkv and alkz fields, each plus one.
        binaryWriter.Write((UInt16)(emrHeaderBase.alkv + 1));
        binaryWriter.Write((UInt16)(emrHeaderBase.alkz + 1));
        binaryWriter.Write(Convert.ToUInt32(3));
        binaryWriter.Write((UInt16)30);
        binaryWriter.Write(Convert.ToUInt32(4));
        binaryWriter.Write((UInt16)263);
        binaryWriter.Write((UInt16)4);
        binaryWriter.Write((UInt32)num);
        binaryWriter.Write((UInt16)2881);
        binaryWriter.Write(Convert.ToUInt32(13369376));
        binaryWriter.Write((ushort)emrHeaderBase.alkv);
        binaryWriter.Write((ushort)emrHeaderBase.alkz);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write((UInt16)emrHeaderBase.alkv);
        binaryWriter.Write((UInt16)emrHeaderBase.alkz);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write(array);
        // A single zero byte is written when FontNameHelper.abqi returns true for the bitmap
        // length, so the record can fill the whole-word size counted in num.
        if (FontNameHelper.abqi((long)array.Length))
        {
            binaryWriter.Write((byte)0);
        }
        
        binaryWriter.Write(Convert.ToUInt32(4));
        binaryWriter.Write((UInt16)295);
        binaryWriter.Write((UInt16)65535);
        binaryWriter.Write(Convert.ToUInt32(3));
        binaryWriter.Write((UInt16)0);
        
        binaryWriter.Close();
        var result = memoryStream2.ToArray();
        return result;
    }

    /// <summary>
    /// Builds an empty WMF of the specified size.
    /// </summary>
    public static byte[] BuildEmptyMetafile(int width, int height)
    {
        var memoryStream = new MemoryStream();
        var binaryWriter = new BinaryWriter(memoryStream);
        binaryWriter.Write((UInt16)1);
        binaryWriter.Write((UInt16)9);
        binaryWriter.Write((UInt16)768);
        // The total of 26 words is the 9-word header plus four records of 4, 5, 5 and 3 words. The
        // largest record, 5 words, is written next.
        binaryWriter.Write(Convert.ToUInt32(26));
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write(Convert.ToUInt32(5));
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write(Convert.ToUInt32(4));
        binaryWriter.Write((UInt16)259);
        binaryWriter.Write((UInt16)8);
        binaryWriter.Write(Convert.ToUInt32(5));
        binaryWriter.Write((UInt16)523);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write((UInt16)0);
        binaryWriter.Write(Convert.ToUInt32(5));
        binaryWriter.Write((UInt16)524);
        // The size written here is width plus one and then height plus one. No drawing records
        // follow before the last record.
        binaryWriter.Write((UInt16)(width + 1));
        binaryWriter.Write((UInt16)(height + 1));
        binaryWriter.Write(Convert.ToUInt32(3));
        binaryWriter.Write((UInt16)0);
        binaryWriter.Close();
        var result = memoryStream.ToArray();
        return result;
    }
    
    /// <summary>
    /// Cretaes graphics object for the image.
    /// </summary>
    public static Graphics CreateGraphics(System.Drawing.Image image)
    {
        Graphics graphics = System.Drawing.Graphics.FromImage((Image)image);
        return graphics;
    }

    public static bool IsOversizedImage(int width, int height)
    {
        // The multiplication is done in long, so large sizes cannot overflow int. The limit is
        // 20971520 pixels (20 × 1024 × 1024); for example, 5000 × 5000 = 25,000,000 counts as
        // oversized.
        return (long)width * height > 20971520;
    }

    /// <summary>
    /// Divides by the number of inches in a metre, so a value per metre becomes a value per inch;
    /// 3780 gives about 96.01.
    /// </summary>
    internal static double UnitsToMeters(long value)
    {
        return (double)value / 39.37007874015748;
    }

    internal static int MetersToUnits(double value)
    {
        // Multiplies by inches per metre and truncates toward zero, so 96.0 becomes 3779, not
        // 3780.
        return (int)(value * 39.37007874015748);
    }

    public static StringCollection ExtractMetafileText(byte[] data)
    {
        // Only data detected as EMF or WMF is handed to a text extractor. Every other format,
        // including empty or null data, returns null.
        switch (DetectFormat(data))
        {
            case FileFormat.Emf:
                return EmfTextExtractor.rqh(data);
            case FileFormat.Wmf:
                return WmfTextExtractor.adoj(data);
        }
        return null;
    }

    public static bool IsPlaceableBytes(byte[] data)
    {
        return PlaceableHeader.alki(data);
    }

    public static bool IsPlaceableStream(Stream stream)
    {
        return PlaceableHeader.alki(stream);
    }

    public static bool IsJpegBytes(byte[] data)
    {
        using (var memoryStream = new MemoryStream(data))
            return IsJpegStream(memoryStream);
    }

    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first two bytes are read as one little-endian value. A stream shorter than two bytes
        // throws instead of returning false.
        uint num = binaryReader.ReadUInt16();
        if (num != 55551)
        {
            return false;
        }
        return true;
    }

    public static bool IsPngBytes(byte[] data)
    {
       using (var memoryStream = new MemoryStream(data))
           return IsPngStream(memoryStream);
    }

    public static bool IsPngStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first eight bytes are compared as two little-endian uint32 values, and the second is
        // read only when the first matches.
        uint num = binaryReader.ReadUInt32();
        if (num == 1196314761u)
        {
            uint num2 = binaryReader.ReadUInt32();
            if (num2 == 169478669u)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsBmpBytes(byte[] data)
    {
        using (var memoryStream = new MemoryStream(data))
            return IsBmpStream(memoryStream);
    }

    public static bool IsBmpStream(Stream stream)
    {
        var binaryReader = new BinaryReader(stream);
        uint num = binaryReader.ReadUInt16();
        if (num != 19778u)
        {
            return false;
        }
        uint bfSize = binaryReader.ReadUInt32();
        binaryReader.ReadUInt32();
        uint offBits = binaryReader.ReadUInt32();
        // A nonzero file size that is smaller than the bits offset is rejected. A size of zero
        // skips this check.
        if (bfSize != 0 && offBits > bfSize)
        {
            return false;
        }
        uint biSize = binaryReader.ReadUInt32();
        // A 12-byte header stores width and height as 16-bit values, read here together as one
        // uint32. Other accepted sizes, 16 or more, store them as two 32-bit values. Sizes from 13
        // to 15, and below 12, are rejected.
        bool isCoreHeader = biSize == 12;
        if (!isCoreHeader && biSize < 16)
        {
            return false;
        }
        if (!isCoreHeader)
        {
            binaryReader.ReadInt32();
            binaryReader.ReadInt32();
        }
        else
        {
            binaryReader.ReadUInt32();
        }
        uint planes = binaryReader.ReadUInt16();
        if (planes != 1)
        {
            return false;
        }
        uint bitCount = binaryReader.ReadUInt16();
        // After the plane count must equal 1, only bit counts of 1, 4, 8, 16, 24 and 32 are
        // accepted.
        return bitCount == 1 || bitCount == 4 || bitCount == 8 || bitCount == 16 || bitCount == 24 || bitCount == 32;
    }

    public static bool IsGifBytes(byte[] data)
    {
        using (var memoryStream = new MemoryStream(data))
                return IsGifStream(memoryStream);
    }

    public static bool IsGifStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        int num = binaryReader.ReadInt32();
        // Masking the little-endian int with 0xFFFFFF keeps just the first three bytes of the
        // stream; the fourth byte is ignored.
        int num2 = num & 0xFFFFFF;
        return num2 == 4606279;
    }

    public static bool IsAldusBytes(byte[] data)
    {
        using (var memoryStream = new MemoryStream(data))
            return IsAldusHeaderStream(memoryStream);
    }

    public static bool IsAldusHeaderStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // Five 16-bit values (10 bytes) are skipped, and the sixth is passed through
        // MetafileCoordinates.absk. A result of 273 matches at once, while 17 matches only if the
        // next value also maps to 767.
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        binaryReader.ReadUInt16();
        int num = MetafileCoordinates.absk(binaryReader.ReadUInt16());
        if (num == 273)
        {
            return true;
        }
        if (num != 17)
        {
            return false;
        }
        int num2 = MetafileCoordinates.absk(binaryReader.ReadUInt16());
        return num2 == 767;
    }

    public static bool IsDibBytes(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            // Only the first two bytes are compared with 40. Arrays shorter than two bytes throw
            // instead of returning false.
            uint num = new BinaryReader(memoryStream).ReadUInt16();
            return num == 40;
        }
    }

    public static bool IsWmfFileBytes(byte[] data)
    {
        using (var memoryStream = new MemoryStream(data))
        {
            return IsWmfStreamHeader(memoryStream);
        }
    }

    public static bool IsWmfStreamHeader(Stream stream)
    {
        // The 18-byte minimum equals what this method reads: five 16-bit and two 32-bit fields. It
        // is checked against the whole stream length, not the bytes left after the current
        // position.
        if (stream.Length < 18L)
        {
            return false;
        }
        var binaryReader = new BinaryReader(stream);
        var num = binaryReader.ReadInt16();
        // The first value must be 0 or 1, the second must be 9, and after skipping four fields the
        // last 16-bit value must be 0.
        if (num != 0 && num != 1)
        {
            return false;
        }
        var headerSize = binaryReader.ReadInt16();
        if (headerSize != 9)
        {
            return false;
        }
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        var num3 = binaryReader.ReadInt16();
        if (num3 == 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsPlaceableWmfBytes(byte[] data)
    {
        using (var memoryStream = new MemoryStream(data))
        {
            return IsPlaceableWmfStream(memoryStream);
        }
    }

    public static bool IsPlaceableWmfStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first four bytes, read little-endian, must equal the key that AddPlaceableHeader
        // writes, and the next 16-bit value must be zero.
        uint num = binaryReader.ReadUInt32();
        if (num != 2596720087u)
        {
            return false;
        }
        int num2 = binaryReader.ReadInt16();
        if (num2 != 0)
        {
            return false;
        }
        return true;
    }

    public static bool IsWmfAnyBytes(byte[] data)
    {
        if (!IsWmfFileBytes(data))
        {
            return IsPlaceableWmfBytes(data);
        }
        return true;
    }

    public static bool IsEmfBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
            return IsEmfStream(stream);
    }

    public static bool IsEmfStream(Stream stream)
    {
        BinaryReader binaryReader = new BinaryReader(stream);
        // The first uint32 must be 1. The second check reads at absolute offset 40, whatever
        // position the stream started at.
        uint num = binaryReader.ReadUInt32();
        if (num != 1u)
            return false;
        binaryReader.BaseStream.Position = 40L;
        uint num2 = binaryReader.ReadUInt32();
        if (num2 != 1179469088)
            return false;
        return true;
    }

    public static bool IsWmfOrEmfFormat(FileFormat format)
    {
        if (format != FileFormat.Wmf)
        {
            return format == FileFormat.Emf;
        }
        return true;
    }

    public static bool IsWmfOrEmfBytes(byte[] data)
    {
        return IsWmfOrEmfFormat(DetectFormat(data));
    }

    public static bool IsPdfHeaderStream(Stream stream)
    {
        return IsPdfHeaderBytes(FontNameHelper.abqi(stream, 4));
    }

    public static bool IsPdfHeaderBytes(byte[] data)
    {
        // Null or fewer than four bytes count as no match. Otherwise the first four bytes are
        // compared one by one with fixed values.
        if (data == null)
        {
            return false;
        }
        if (data.Length < 4)
        {
            return false;
        }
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
        if (data[3] != 70)
        {
            return false;
        }
        return true;
    }

    public static bool IsSvgBytes(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
            return IsSvgStream(stream);
    }

    public static bool IsSvgStream(Stream stream)
    {
        var binaryReader = new SvgDocumentReader(stream);
        // The reader is prepared with arct. The result is true if either arcl call returns true.
        binaryReader.arct();
        if (!binaryReader.arcl(LanvoDex.Actions.PdfNamedAction.b("", 11)))
        {
            return binaryReader.arcl(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        return true;
    }
}
