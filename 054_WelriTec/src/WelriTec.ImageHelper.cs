/*
 * Identifies image and metafile formats by reading signature bytes, maps those formats to
 * embedding types, reads page sizes into PageGeometry2 values, and builds bitmap files,
 * placeable-WMF wrappers and fixed WMF record sequences as byte arrays. Each byte-array check
 * wraps its input in a MemoryStream and calls the matching Stream check. Every Stream check reads
 * with BinaryReader, which is little-endian, so a multi-byte constant matches the stream bytes in
 * reverse order. DetectStreamFormat runs the checks in a fixed order, restores the stream position
 * after each one, and returns the first match. ReadMetafileFromStreamAs picks a geometry reader
 * from that format.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

using WelriTec.Documents;
using WelriTec.Documents.Converters;
using ImageFormat = WelriTec.Documents.ImageFormat;

/// <summary>
/// Has only static members and a private constructor, so no code outside the class can create an
/// instance.
/// </summary>
internal class ImageHelper
{
    /// <summary>
    /// Inches in one meter. ConvertInchesToMeters and ConvertMetersToInches use the same value,
    /// written as a literal.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;
    /// <summary>
    /// Equals the resolution CreateBitmap sets and the resolution of the fallback geometry in
    /// ReadMetafileFromStreamAs, both written there as the literal 96.
    /// </summary>
    public const float DefaultDpi = 96f;
    public const int PrintDpi = 300;

    private ImageHelper()
    {
    }

    public static ImageFormat GetImageFormat(byte[] data)
    {
        // Null and zero-length arrays return Unknown without building a stream. Any other array is
        // wrapped in a MemoryStream and passed to DetectStreamFormat, which turns read errors into
        // Unknown.
        if (data == null)
        {
            return ImageFormat.Unknown;
        }
        if (data.Length == 0)
        {
            return ImageFormat.Unknown;
        }
        Stream stream = new MemoryStream(data);
        try
        {
            return DetectStreamFormat(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsEmbeddableFormat(ImageFormat format)
    {
        // Emf, Jpeg, Png and Wmf return true. Every other value, including Bmp, Gif, Tiff, Icon
        // and Unknown, falls through to false.
        switch (format)
        {
            case ImageFormat.Emf:
            case ImageFormat.Jpeg:
            case ImageFormat.Png:
            case ImageFormat.Wmf:
                return true;
        }
        return false;
    }

    public static WelriTec.Documents.BlipImageType ToBlipImageType(ImageFormat format)
    {
        // The variable starts at NoImage, so any format without a case below, such as Gif, Tiff,
        // Icon or Unknown, maps to NoImage.
        WelriTec.Documents.BlipImageType blipType = WelriTec.Documents.BlipImageType.NoImage;
        switch (format)
        {
            case ImageFormat.Bmp:
                blipType = WelriTec.Documents.BlipImageType.Bmp;
                break;
            case ImageFormat.Emf:
                blipType = WelriTec.Documents.BlipImageType.Emf;
                break;
            case ImageFormat.Jpeg:
                blipType = WelriTec.Documents.BlipImageType.Jpeg;
                break;
            case ImageFormat.Png:
                blipType = WelriTec.Documents.BlipImageType.Png;
                break;
            case ImageFormat.Wmf:
                blipType = WelriTec.Documents.BlipImageType.Wmf;
                break;
            case ImageFormat.MacPICT:
                blipType = WelriTec.Documents.BlipImageType.Pict;
                break;
        }
        return blipType;
    }

    internal static Bitmap CreateBitmap(int width, int height)
    {
        // Always uses 32 bits per pixel with an alpha channel, whatever the size. A width or
        // height of zero or less makes the Bitmap constructor throw.
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(96f, 96f);
        return bitmap;
    }

    internal static Bitmap CloneBitmapOnWhite(Bitmap source)
    {
        // CreateBitmap sets 96 dpi, and the next line replaces it with the source's resolution.
        // DrawImage(image, x, y) scales by the ratio of the two resolutions, so matching them
        // keeps the copy pixel-for-pixel.
        Bitmap bitmap = CreateBitmap(source.Width, source.Height);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        Graphics graphics = Graphics.FromImage(bitmap);
        // The white fill goes down before the source is drawn, so transparent or partly
        // transparent source pixels blend over white instead of staying transparent in the copy.
        graphics.Clear(Color.White);
        graphics.DrawImage(source, 0, 0);
        graphics.Dispose();
        return bitmap;
    }

    public static ImageFormat DetectStreamFormat(Stream stream)
    {
        // Null and empty streams return Unknown before Position is touched. Length itself throws
        // on a stream that cannot seek, and that call sits outside the try.
        if (stream == null)
        {
            return ImageFormat.Unknown;
        }
        if (stream.Length == 0L)
        {
            return ImageFormat.Unknown;
        }
        // Each check below reads from wherever the stream currently is. Saving the start position
        // and restoring it after every check means each test starts from the same place, and the
        // caller gets its position back.
        long position = stream.Position;
        try
        {
            // The first check that matches decides the result, so order matters. A stream that
            // passes both the icon test and a later test is reported as Wmf.
            bool matched = IsIconStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Wmf;
            }
            // Needs at least six bytes. On a shorter stream the read throws, the catch below
            // returns Unknown, and no later check is tried.
            matched = IsPlaceableWmfStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Wmf;
            }
            // IsEmfStream jumps to absolute offset 40, not to an offset relative to the saved
            // position.
            matched = IsEmfStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Emf;
            }
            matched = IsJpegStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Jpeg;
            }
            matched = IsPngStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Png;
            }
            matched = IsBmpStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Bmp;
            }
            matched = IsGifStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Gif;
            }
            matched = IsTiffStream(stream);
            stream.Position = position;
            if (matched)
            {
                return ImageFormat.Tiff;
            }
        }
        catch (Exception)
        {
        }
        // Reached when no check matches or any check throws. The position is restored here too,
        // because the throw can happen between a read and its reset.
        stream.Position = position;
        return ImageFormat.Unknown;
    }

    public static ImageFormat GetFormatFromExtension(string fileName)
    {
        // Only the text after the last dot, taken by Path.GetExtension, reaches FormatRegistry. A
        // name without an extension passes an empty string.
        return FormatRegistry.GetImageFormat(Path.GetExtension(fileName));
    }

    public static PageGeometry2 LoadMetafileFromPath(string fileName)
    {
        // Opens for reading only and disposes the file in the finally, even when parsing throws.
        FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        try
        {
            return ReadMetafileFromStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static PageGeometry2 ReadMetafileFromStream(Stream stream)
    {
        // DetectStreamFormat restores the position, so the geometry read starts where the caller
        // left the stream.
        return ReadMetafileFromStreamAs(stream, DetectStreamFormat(stream));
    }

    public static PageGeometry2 ReadMetafileFromBytes(byte[] data)
    {
        return ReadMetafileFromBytesAs(data, GetImageFormat(data));
    }

    public static PageGeometry2 ReadMetafileFromBytesAs(byte[] data, ImageFormat format)
    {
        // The MemoryStream starts at position 0, so every reader sees the data from its first
        // byte.
        return ReadMetafileFromStreamAs(new MemoryStream(data), format);
    }

    public static PageGeometry2 ReadMetafileFromStreamAs(Stream stream, ImageFormat format)
    {
        PageGeometry2 geometry;
        // The readers move the stream, some to absolute offsets, so the position is restored
        // before returning.
        long position = stream.Position;
        switch (format)
        {
            case ImageFormat.Emf:
            case ImageFormat.Wmf:
                // CreateStandardMetafile does not read the stream, so Emf and Wmf both produce
                // PageGeometry2.Empty().
                geometry = CreateStandardMetafile(stream);
                break;
            case ImageFormat.Gif:
                // Takes width and height from the 16-bit words at absolute offsets 6 and 8, with
                // zero resolution.
                geometry = ReadWmfHeaderFromStream(stream);
                break;
            case ImageFormat.Tiff:
                geometry = CreateDefaultMetafile(stream);
                break;
            case ImageFormat.Jpeg:
            case ImageFormat.Png:
            case ImageFormat.Icon:
            default:
                // Jpeg, Png, Icon and any other format get a fixed 100 x 100 geometry at 96 dpi,
                // with nothing read from the stream.
                geometry = PageGeometry2.Create(100, 100, 96.0, 96.0);
                break;
        }
        stream.Position = position;
        return geometry;
    }

    public static MfMetafileType DetectMfMetafileType(byte[] data)
    {
        // IsEmfBytes has already checked the type at offset 0 and the signature at offset 40. Data
        // that fails returns Invalid before any further parsing.
        if (!IsEmfBytes(data))
        {
            return MfMetafileType.Invalid;
        }
        MemoryStream stream = new MemoryStream(data);
        try
        {
            BinaryReader reader = new BinaryReader(stream);
            reader.ReadUInt32();
            // The second 32-bit value is used as an absolute offset: the reader jumps there and
            // reads the next record. For example, a value of 108 means the record type is read
            // from bytes 108 to 111.
            uint headerSize = reader.ReadUInt32();
            reader.BaseStream.Position = headerSize;
            uint recordType = reader.ReadUInt32();
            // Any mismatch in this chain (record type 70, the identifier 0x2B464D45 after two
            // skipped 32-bit values, then the 16-bit value 16385) returns EmfOnly. Unlike
            // DetectStreamFormat, nothing here catches a read past the end.
            if (recordType != 70)
            {
                return MfMetafileType.EmfOnly;
            }
            reader.ReadInt32();
            reader.ReadInt32();
            int commentId = reader.ReadInt32();
            if (commentId != 0x2B464D45)
            {
                return MfMetafileType.EmfOnly;
            }
            ushort plusRecordType = reader.ReadUInt16();
            if (plusRecordType != 16385)
            {
                return MfMetafileType.EmfOnly;
            }
            ushort flags = reader.ReadUInt16();
            // Only bit 0 of the 16-bit flags is tested. For example, flags 0x0001 give EmfPlusDual
            // and flags 0x0000 give EmfPlusOnly.
            if ((flags & 1) == 1)
            {
                return MfMetafileType.EmfPlusDual;
            }
            return MfMetafileType.EmfPlusOnly;
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static MfMetafileType ClassifyMetafileBytes(byte[] data)
    {
        // Runs the icon test, then the placeable test, then the EMF analysis. The first test that
        // matches wins, in the same order DetectStreamFormat uses.
        if (IsIconBytes(data))
        {
            return MfMetafileType.Wmf;
        }
        if (IsPlaceableWmfBytes(data))
        {
            return MfMetafileType.WmfPlaceable;
        }
        return DetectMfMetafileType(data);
    }

    public static MfMetafileType ClassifyMetafileStream(Stream stream)
    {
        // The position is set to 0 and not restored afterwards. The array that StringHelper.gnl
        // returns for 0x200 is what gets classified.
        stream.Position = 0L;
        return ClassifyMetafileBytes(StringHelper.gnl(stream, 0x200));
    }

    public static byte[] ReadBlockBytes(BinaryReader reader, int length)
    {
        // Reads the DIB header once to learn its size and palette size, then rewinds, so
        // ReadBlockBytesWithSize reads the same header again from the same start.
        int position = (int) reader.BaseStream.Position;
        DibHeader header = new DibHeader();
        header.Read(reader);
        reader.BaseStream.Position = position;
        // For example, header.size 40 with a 1024-byte palette gives headerSize 1064. A length of
        // 5000 then leaves 3936 bytes of pixel data.
        int headerSize = header.size + header.GetPaletteSize();
        return ReadBlockBytesWithSize(reader, headerSize, length - headerSize);
    }

    public static byte[] ReadBlockBytesWithSize(BinaryReader reader, int headerSize, int dataSize)
    {
        int position = (int) reader.BaseStream.Position;
        DibHeader header = new DibHeader();
        header.Read(reader);
        // GetPaletteSize is passed to ReadBytes, so it is a byte count.
        byte[] palette = reader.ReadBytes(header.GetPaletteSize());
        // Seeking to the start plus headerSize skips any bytes between the end of the palette and
        // the pixel data that headerSize counts.
        reader.BaseStream.Position = position + headerSize;
        return EncodeDibBody(header, palette, reader, dataSize);
    }

    internal static byte[] EncodeDibWithPalette(DibHeader header, Color[] palette, BinaryReader reader, int dataSize)
    {
        return EncodeDibBody(header, PaletteToBytes(palette), reader, dataSize);
    }

    private static byte[] PaletteToBytes(Color[] palette)
    {
        byte[] buffer = new byte[palette.Length * 4];
        for (int index = 0; index < palette.Length; index++)
        {
            // Each entry takes four bytes in blue, green, red order, and the fourth byte is always
            // 0, so alpha is dropped. For example, Color.FromArgb(255, 10, 20, 30) becomes 30, 20,
            // 10, 0.
            buffer[4 * index] = palette[index].B;
            buffer[(4 * index) + 1] = palette[index].G;
            buffer[(4 * index) + 2] = palette[index].R;
            buffer[(4 * index) + 3] = 0;
        }
        return buffer;
    }

    internal static byte[] EncodeDibBody(DibHeader header, byte[] palette, BinaryReader reader, int dataSize)
    {
        // The 14 bytes before the DIB header must equal what BitmapFileHeader.Write emits, and
        // header.Write must emit header.size bytes. Otherwise the pixel data written at offset
        // would overlap or leave a gap. For example, size 40 with a 1024-byte palette gives offset
        // 1078.
        int offset = 14 + header.size + palette.Length;
        byte[] buffer = new byte[offset + dataSize];
        MemoryStream stream = new MemoryStream(buffer);
        try
        {
            BinaryWriter writer = new BinaryWriter(stream);
            BitmapFileHeader fileHeader = new BitmapFileHeader();
            fileHeader.FileSize = (uint) (offset + dataSize);
            fileHeader.PixelDataOffset = (uint) offset;
            fileHeader.Write(writer);
            header.Write(writer);
            writer.Write(palette);
            writer.Flush();
            // Reads straight into the returned array at the pixel offset. If the reader supplies
            // fewer than dataSize bytes, the rest of the array stays zero.
            reader.Read(buffer, offset, dataSize);
            return buffer;
        }
        finally
        {
            if (stream != null)
            {
                // Disposing the MemoryStream does not invalidate buffer, which is the caller's
                // array and is returned as is.
                stream.Dispose();
            }
        }
    }

    public static PageGeometry2 ReadEmfFromBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            // Uses the same reader as the Gif case in ReadMetafileFromStreamAs: two 16-bit words
            // at offsets 6 and 8.
            return ReadWmfHeaderFromStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static PageGeometry2 ReadWmfHeaderFromStream(Stream stream)
    {
        // The position is set absolutely, so any prior position is ignored. For example, bytes
        // 0x40 0x01 0xC8 0x00 at offsets 6 to 9 give width 320 and height 200.
        stream.Position = 6L;
        BinaryReader reader = new BinaryReader(stream);
        ushort width = reader.ReadUInt16();
        ushort height = reader.ReadUInt16();
        return PageGeometry2.Create((int) width, (int) height, 0.0, 0.0);
    }

    public static PageGeometry2 CreateDefaultMetafileFromBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            // The data is never read, and the result is PageGeometry2.Empty() for any input.
            return PageGeometry2.Empty();
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static PageGeometry2 CreateEmptyMetafileFromBytes(byte[] data)
    {
        return CreateDefaultMetafile(new MemoryStream(data));
    }

    public static PageGeometry2 CreateDefaultMetafile(Stream stream)
    {
        // The stream is not read, and the result is always PageGeometry2.Empty().
        return PageGeometry2.Empty();
    }

    public static PageGeometry2 CreateStandardMetafileFromBytes(byte[] data)
    {
        return CreateStandardMetafile(new MemoryStream(data));
    }

    public static PageGeometry2 CreateStandardMetafile(Stream stream)
    {
        // The stream is not read, so every Emf and Wmf read through ReadMetafileFromStreamAs gets
        // PageGeometry2.Empty().
        return PageGeometry2.Empty();
    }

    public static PageGeometry2 ReadPlaceableMetafileFromBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return ReadPlaceableMetafile(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// The first word is skipped. The four bounds are read in the order top, left, bottom, right.
    /// Width and height come from the differences, converted by UnitConverter.PointsToEmu.
    /// </summary>
    public static PageGeometry2 ReadPlaceableMetafile(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Reads start at the stream's current position. ReadPlaceableMetafileFromBytes supplies a
        // fresh stream at offset 0.
        reader.ReadUInt16();
        int top = BitHelper.ReverseBytes(reader.ReadUInt16());
        int left = BitHelper.ReverseBytes(reader.ReadUInt16());
        int bottom = BitHelper.ReverseBytes(reader.ReadUInt16());
        int right = BitHelper.ReverseBytes(reader.ReadUInt16());
        // The differences are computed in int before conversion. For example, left 0 and right 300
        // pass 300, and top 0 and bottom 200 pass 200.
        int width = UnitConverter.PointsToEmu((right - left));
        int height = UnitConverter.PointsToEmu((bottom - top));
        return PageGeometry2.FromCornersAndResolution(left, top, right, bottom, width, height);
    }

    public static byte[] WritePlaceableWmfBytes(byte[] data, PageGeometry2 geometry)
    {
        MemoryStream stream = new MemoryStream();
        try
        {
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            int checksum = 0;
            // The key is written as two 16-bit words, and the little-endian bytes read back as the
            // single 32-bit value that IsPlaceableWmfStream expects.
            writer.Write((ushort) 0xCDD7);
            // The checksum is the XOR of every header word written before it except the zero
            // words. For example, X 0, Y 0, Right 100, Bottom 50 and resolution 96 give 0x5727.
            checksum ^= 0xcdd7;
            writer.Write((ushort) 0x9AC6);
            checksum ^= 0x9ac6;
            writer.Write((short) 0);
            writer.Write((short) geometry.X);
            checksum ^= geometry.X;
            writer.Write((short) geometry.Y);
            checksum ^= geometry.Y;
            writer.Write((short) geometry.Right);
            checksum ^= geometry.Right;
            writer.Write((short) geometry.Bottom);
            checksum ^= geometry.Bottom;
            writer.Write((short) geometry.HorizontalResolution);
            checksum ^= (int) geometry.HorizontalResolution;
            writer.Write((short) 0);
            writer.Write((short) 0);
            // Only the low 16 bits are written. XOR keeps bits separate, so this equals the XOR of
            // the 16-bit words. The header is 22 bytes, the amount StripPlaceableHeader removes.
            writer.Write((ushort) checksum);
            writer.Write(data);
            return stream.ToArray();
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static byte[] StripPlaceableHeader(byte[] data)
    {
        // Returns the same array, not a copy, when no header is found. On a match, exactly 22
        // bytes (0x16) are dropped from the front.
        if (IsPlaceableWmfBytes(data))
        {
            byte[] buffer = new byte[data.Length - 0x16];
            Array.Copy(data, 0x16, buffer, 0, buffer.Length);
            return buffer;
        }
        return data;
    }

    public static byte[] BuildWmfFromEmfBytes(byte[] data)
    {
        MemoryStream input = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(input);
        BitmapFileHeader fileHeader = new BitmapFileHeader();
        // The two headers are read only to move the reader. None of their fields is used below.
        fileHeader.Read(reader);
        DibHeader header = new DibHeader();
        header.Read(reader);
        // Moves back 40 bytes to the end of the 14-byte file header, provided DibHeader.Read
        // consumed 40 bytes. The body then takes everything after the first 14 bytes, so 1000
        // bytes of input give a 986-byte body.
        input.Seek(-40L, SeekOrigin.Current);
        byte[] body = new byte[data.Length - 14];
        input.Read(body, 0, body.Length);
        MemoryStream output = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(output);
        // Writes a fixed sequence of 16-bit and 32-bit little-endian values that does not depend
        // on the input, then the body, then a fixed tail.
        writer.Write((ushort) 1);
        writer.Write((ushort) 9);
        writer.Write((ushort) 0x300);
        writer.Write((ushort) 0);
        writer.Write((ushort) 0);
        writer.Write((uint) 4);
        writer.Write((ushort) 0x103);
        writer.Write((ushort) 8);
        writer.Write((uint) 5);
        writer.Write((ushort) 0x20b);
        writer.Write((ushort) 0);
        writer.Write((ushort) 0);
        writer.Write((uint) 5);
        writer.Write((ushort) 0x20c);
        writer.Write((uint) 3);
        writer.Write((ushort) 30);
        writer.Write((uint) 4);
        writer.Write((ushort) 0x107);
        writer.Write((ushort) 4);
        writer.Write((ushort) 0xb41);
        writer.Write((uint) 0xCC0020);
        writer.Write((ushort) 0);
        writer.Write((ushort) 0);
        writer.Write((ushort) 0);
        writer.Write((ushort) 0);
        writer.Write(body);
        writer.Write((uint) 4);
        writer.Write((ushort) 0x127);
        writer.Write((ushort) 0xffff);
        writer.Write((uint) 3);
        writer.Write((ushort) 0);
        writer.Close();
        return output.ToArray();
    }

    public static byte[] BuildPlaceableWmfHeader(int width, int height)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write((ushort) 1);
        writer.Write((ushort) 9);
        writer.Write((ushort) 0x300);
        writer.Write((uint) 0x1a);
        writer.Write((ushort) 0);
        writer.Write((uint) 5);
        writer.Write((ushort) 0);
        writer.Write((uint) 4);
        writer.Write((ushort) 0x103);
        writer.Write((ushort) 8);
        writer.Write((uint) 5);
        writer.Write((ushort) 0x20b);
        writer.Write((ushort) 0);
        writer.Write((ushort) 0);
        writer.Write((uint) 5);
        writer.Write((ushort) 0x20c);
        // Width and height are each written plus one, truncated to 16 bits. For example, 99 x 49
        // is written as 100 and 50, and 65535 wraps to 0.
        writer.Write((ushort) (width + 1));
        writer.Write((ushort) (height + 1));
        writer.Write((uint) 3);
        writer.Write((ushort) 0);
        writer.Close();
        return stream.ToArray();
    }

    public static Graphics CreateGraphics(Image image)
    {
        // The caller owns the returned Graphics and must dispose it. GDI+ throws for images with
        // an indexed pixel format.
        return Graphics.FromImage(image);
    }

    /// <summary>
    /// The limit is 0x1400000 = 20,971,520 pixels. For example, 5000 x 5000 = 25,000,000 counts as
    /// too large. The product is computed in long.
    /// </summary>
    public static bool IsImageTooLarge(int width, int height)
    {
        // The comparison is strictly greater than, so exactly 20,971,520 pixels is allowed. For
        // example, 5120 x 4096 returns false.
        return ((((long) width) * height) > 0x1400000);
    }

    internal static double ConvertInchesToMeters(long value)
    {
        // For example, 3937 gives about 99.9998.
        return ((value) / 39.37007874015748);
    }

    internal static int ConvertMetersToInches(double value)
    {
        // The cast truncates toward zero. For example, 100.0 gives 3937.0078, which becomes 3937.
        return (int) (value * 39.37007874015748);
    }

    public static bool IsTiffBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsTiffStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsTiffStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Both accepted values have the same high and low byte, so the little-endian read does not
        // affect the match. Only the first two bytes are compared.
        int byteOrder = reader.ReadInt16();
        if (byteOrder != 0x4949)
        {
            return (byteOrder == 0x4d4d);
        }
        return true;
    }

    public static bool IsJpegBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsJpegStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsJpegStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint marker = reader.ReadUInt16();
        // The reader is little-endian, so this value matches a stream whose first byte is 0xFF and
        // whose second is 0xD8.
        if (marker != 0xd8ff)
        {
            return false;
        }
        return true;
    }

    public static bool IsPngBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsPngStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsPngStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Eight bytes are compared as two little-endian 32-bit values. For example, the lowest
        // byte of the first value, 0x89, must be the first byte in the stream.
        uint first = reader.ReadUInt32();
        if (first != 0x474E5089)
        {
            return false;
        }
        uint second = reader.ReadUInt32();
        if (second != 0x0A1A0A0D)
        {
            return false;
        }
        return true;
    }

    public static bool IsBmpBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsBmpStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsBmpStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint signature = reader.ReadUInt16();
        // This value matches a stream whose first two bytes are 0x42 then 0x4D. Fewer than two
        // bytes throw EndOfStreamException.
        if (signature != 0x4d42)
        {
            return false;
        }
        uint fileSize = reader.ReadUInt32();
        reader.ReadUInt32();
        uint dataOffset = reader.ReadUInt32();
        // A file size of 0 skips the offset test. Otherwise the pixel data offset must not exceed
        // the declared file size.
        if ((fileSize != 0) && (dataOffset > fileSize))
        {
            return false;
        }
        uint headerSize = reader.ReadUInt32();
        // A 12-byte header stores its two dimensions in 16 bits each, hence the single 32-bit
        // skip. Any header of 16 bytes or more skips two 32-bit dimensions. Sizes 13 to 15 and
        // below 12 are rejected.
        bool isCoreHeader = headerSize == 12;
        if (!isCoreHeader && (headerSize < 16))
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
        if (planes != 1)
        {
            return false;
        }
        uint bitCount = reader.ReadUInt16();
        // The bit count must be 1, 4, 8, 16, 24 or 32. Anything else, such as 2 or 0, returns
        // false.
        return (bitCount == 1) || (bitCount == 4) || (bitCount == 8)
            || (bitCount == 16) || (bitCount == 24) || (bitCount == 32);
    }

    public static bool IsGifBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsGifStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsGifStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // Four bytes are read, but the mask keeps the low three, so only the first three stream
        // bytes are compared. A stream of exactly three bytes throws here.
        int signature = reader.ReadInt32() & 0xffffff;
        return (signature == 0x464947);
    }

    public static bool IsMacPictBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            // Runs IsWmfStream on the bytes.
            return IsWmfStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsWmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        // The word at offset 10 is read with BitHelper.ReverseBytes before being compared to the opcodes.
        int opcode = BitHelper.ReverseBytes(reader.ReadUInt16());
        // 0x111 after the reversal matches at once. 0x11 needs the next word, at offset 12, to
        // give 0x2ff. Any other value returns false.
        if (opcode == 0x111)
        {
            return true;
        }
        if (opcode != 0x11)
        {
            return false;
        }
        int version = BitHelper.ReverseBytes(reader.ReadUInt16());
        return (version == 0x2ff);
    }

    public static bool IsDibHeaderBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            BinaryReader reader = new BinaryReader(stream);
            // Only two bytes are read, so the test passes when the low 16 bits of the first field
            // are 40 (0x28), whatever the next two bytes hold.
            uint headerSize = reader.ReadUInt16();
            return (headerSize == 0x28);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsIconBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsIconStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsIconStream(Stream stream)
    {
        // Eighteen bytes cover every read below, so the later reads cannot run past the end when
        // the check starts at offset 0.
        if (stream.Length < 0x12)
        {
            return false;
        }
        BinaryReader reader = new BinaryReader(stream);
        int type = reader.ReadInt16();
        // The first word must be 0 or 1 and the second 9. Twelve bytes are then skipped, and the
        // word at offset 16 must be 0.
        if ((type != 0) && (type != 1))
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
        return (parameterCount == 0);
    }

    public static bool IsPlaceableWmfBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsPlaceableWmfStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsPlaceableWmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        // The stream must start with the same key and zero word that WritePlaceableWmfBytes
        // writes. Nothing after offset 6 is checked.
        uint key = reader.ReadUInt32();
        if (key != 0x9ac6cdd7)
        {
            return false;
        }
        short handle = reader.ReadInt16();
        if (handle != 0)
        {
            return false;
        }
        return true;
    }

    public static bool IsGifOrWmfBytes(byte[] data)
    {
        // Runs the same first two tests as ClassifyMetafileBytes and returns true if either
        // matches.
        if (IsIconBytes(data))
        {
            return true;
        }
        return IsPlaceableWmfBytes(data);
    }

    public static bool IsEmfBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsEmfStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsEmfStream(Stream stream)
    {
        BinaryReader reader = new BinaryReader(stream);
        uint recordType = reader.ReadUInt32();
        if (recordType != 1)
        {
            return false;
        }
        // Jumps to absolute offset 40, whatever position the check started from, and reads the
        // 32-bit signature there.
        reader.BaseStream.Position = 40L;
        uint signature = reader.ReadUInt32();
        return (signature == 0x464D4520);
    }

    public static bool IsWmfOrEmfFormat(ImageFormat format)
    {
        return ((format == ImageFormat.Wmf) || (format == ImageFormat.Emf));
    }

    public static bool IsWmfOrEmfBytes(byte[] data)
    {
        // Goes through full detection, so anything DetectStreamFormat reports as Wmf counts,
        // including data that only passes the icon test.
        return IsWmfOrEmfFormat(GetImageFormat(data));
    }

    public static bool IsPdfStream(Stream stream)
    {
        // Tests the array that StringHelper.gnl returns for 4.
        return IsPdfBytes(StringHelper.gnl(stream, 4));
    }

    public static bool IsPdfBytes(byte[] data)
    {
        // Arrays longer than four bytes are accepted. Only the first four bytes are compared, each
        // against a fixed value.
        if (data == null || data.Length < 4)
        {
            return false;
        }
        if (data[0] != 0x25)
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
        return (data[3] == 70);
    }

    public static bool IsSupportedImageBytes(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        try
        {
            return IsSupportedImageStream(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    public static bool IsSupportedImageStream(Stream stream)
    {
        // Returns false for every stream without reading it, so IsSupportedImageBytes is false for
        // all input.
        return false;
    }
}
