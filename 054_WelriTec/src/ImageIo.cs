/*
 * Identifies image and metafile formats from their leading bytes, reads minimal size data from a
 * few of them, and builds bitmap file and metafile byte arrays. DetectFormat and the Load* entry
 * points pass through DetectStreamFormat, which runs a fixed chain of signature checks from the
 * identification region and rewinds the stream after each one. LoadImageStreamAs then picks a
 * loader by format and restores the caller's position. The DIB helpers ReadColorTable,
 * ReadPixelData and EncodePixels all end in BuildBitmapData, which prefixes a 14-byte file header.
 * WriteImageBytes and StripFileHeader add and remove the same 22-byte prefix that IsWmfStream
 * recognizes. Every method is static and no mutable state is shared.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using ImageFormat = WelriTec.Documents.ImageFormat;

/// <summary>
///     Helpfull graphics related stuff.
/// </summary>
internal class ImageIo
{
    /// <summary>
    ///     Inches per Meter
    /// </summary>
    private const double
        InchesPerMeter = 39.37007874015748;

    /// <summary>
    ///     Display resolution with wich to compute display size.
    /// </summary>
    public const float
        DefaultDpi
        = 96.0F; // pixel per inch

    /// <summary>
    ///     Image resolution to output.
    /// </summary>
    public const int
        PrintDpi = 300; // pixel per inch

    /// <summary>
    ///     Prevent instanciation
    /// </summary>
    private ImageIo()
    {
    }

    /// <summary>
    ///     Determine image format for the given image buffer.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static ImageFormat DetectFormat(byte[] data)
    {
        ImageFormat a;

        // A null or empty buffer returns Unknown before any MemoryStream is built.
        if (data == null || data.Length == 0)
            return ImageFormat.
                         Unknown;

        // The MemoryStream wraps the array without copying it and starts at position 0, so
        // detection always looks at the first bytes of data.
        using (System.IO.Stream s = new System.IO.MemoryStream(data))
            a = DetectStreamFormat(s);

        return a;
    }

    /// <summary>
    ///     Check if the given format is one of the compressed or metafile formats.
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    public static bool IsCompressedFormat(ImageFormat format)
    {
        // Bmp, Gif, Tiff, Pict and any other value fall to the default and count as not
        // compressed.
        switch (format)
        {
            case ImageFormat.Emf:
            case ImageFormat.Jpeg:
            case ImageFormat.Png:
            case ImageFormat.Wmf:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    ///     Map the given image format to its color depth kind.
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    public static ColorDepth GetColorDepth(ImageFormat format)
    {
        // Each listed format maps to the ColorDepth of the same name, except Bmp, which maps to
        // Dib. Gif, Tiff and any unlisted value give ColorDepth.Unknown.
        switch (format)
        {
            case ImageFormat.Bmp:
                return ColorDepth.Dib;
            case ImageFormat.Emf:
                return ColorDepth.Emf;
            case ImageFormat.Jpeg:
                return ColorDepth.Jpeg;
            case ImageFormat.Png:
                return ColorDepth.Png;
            case ImageFormat.Wmf:
                return ColorDepth.Wmf;
            case ImageFormat.Pict:
                return ColorDepth.Pict;
            default:
                return ColorDepth.Unknown;
        }
    }

    /// <summary>
    ///     Create a new bitmap with current screen resolution.
    /// </summary>
    /// <returns></returns>
    internal static System.Drawing.Bitmap CreateBitmap(int width, int height)
    {
        // The pixel format is always 32-bit ARGB, so Graphics.FromImage works on the result. The
        // dpi is set to DefaultDpi, so the size in inches is the pixel count divided by 96.
        Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        result.SetResolution(DefaultDpi, DefaultDpi);
        return result;
    }

    /// <summary>
    ///     Create a bitmap from the given bitmap using destination screen resolution.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    internal static System.Drawing.Bitmap CloneBitmap(System.Drawing.Bitmap source)
    {
        System.Drawing.Bitmap result = CreateBitmap(source.Width, source.Height);

        // The source dpi must be copied before drawing, because DrawImage(image, x, y) scales by
        // the ratio of the two resolutions. With the 96 dpi left in place, a 600-pixel-wide source
        // at 300 dpi (2 inches) would be drawn only 192 pixels wide.
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);

        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(result))
        {
            // Clearing to white first means transparent or partly transparent source pixels are
            // blended onto white rather than onto the zero-initialized transparent background.
            g.Clear(System.Drawing.Color.White);
            g.DrawImage(source, 0, 0);
        }

        // The caller owns the returned bitmap and must dispose it; source is only read.
        return result;
    }

    /// <summary>
    ///     Dettect the image type of the given stream.
    ///     The current position of the stream won't be modified.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static ImageFormat DetectStreamFormat(System.IO.Stream stream)
    {
        // A null or empty stream returns Unknown before Position is touched. Any other stream must
        // support Length and Position, that is, be seekable.
        if (stream == null || stream.Length == 0)
            return ImageFormat.
                         Unknown;

        // Every check below reads from the current position. The caller's position is therefore
        // saved and restored after each check, so the next check starts at the same offset.
        long position = stream.Position;

        // Any exception from a check ends the whole chain with Unknown. For example, a 3-byte
        // stream at position 0 fails CheckSignatureStream on its length, and then IsWmfStream
        // throws EndOfStreamException on ReadUInt32, so the JPEG, PNG and GIF tests never run.
        try
        {
            // The order decides ties. Two metafile tests come first and both map to Wmf: a bare
            // header with type 0 or 1 and header size 9, then the 22-byte prefix. They are
            // followed by the enhanced-metafile header, JPEG, PNG, BMP, the three-byte check
            // mapped to Gif, and TIFF last.
            bool found = CheckSignatureStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Wmf;

            found = IsWmfStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Wmf;

            found = HasAuxHeaderStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Emf;

            found = IsJpegStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Jpeg;

            found = IsPngStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Png;

            found = IsBmpStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Bmp;

            found = CheckHeaderStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Gif;

            found = IsTiffStream(stream);
            stream.Position = position;
            if (found)
                return ImageFormat.
                             Tiff;
        }
        catch (System.Exception)
        {
        }

        // This also restores the position on the catch path, where a check may have stopped
        // partway through a read.
        stream.Position = position;

        return ImageFormat.
                   Unknown;
    }

    /// <summary>
    ///     Determine the image type for the given file (by name).
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static ImageFormat GetFormatFromPath(string path)
    {
        // Path.GetExtension returns the extension including its leading dot (for example ".png"),
        // or an empty string when there is none. All interpretation of that text is left to
        // CodeNameTables.ParseTertiaryCode.
        return CodeNameTables.ParseTertiaryCode(System.IO.Path.GetExtension(path));
    }

    /// <summary>
    ///     Open an image from file.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static ImageData2 LoadImageFile(string path)
    {
        // FileMode.Open with read access throws if the file does not exist. The file is closed as
        // soon as LoadImageStream returns.
        using (System.IO.FileStream a = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            return LoadImageStream(a);
    }

    /// <summary>
    ///     Open an image from stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static ImageData2 LoadImageStream(System.IO.Stream stream)
    {
        // Detection restores the position, so LoadImageStreamAs starts reading where the caller
        // left the stream.
        return LoadImageStreamAs(stream, DetectStreamFormat(stream));
    }

    /// <summary>
    ///     Open an image from buffer.
    /// </summary>
    /// <param name="data"></param>
    public static ImageData2 LoadImageBytes(byte[] data)
    {
        // Null data passes detection as Unknown but then throws in LoadImageAs, because the
        // MemoryStream constructor rejects a null buffer.
        return LoadImageAs(data, DetectFormat(data));
    }

    /// <summary>
    ///     Open an image from buffer.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="format"></param>
    public static ImageData2 LoadImageAs(byte[] data, ImageFormat format)
    {
        // The MemoryStream is not disposed here; it holds only managed memory.
        return LoadImageStreamAs(new System.IO.MemoryStream(data), format);
    }

    /// <summary>
    ///     Open an image from stream. 
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="format"></param>
    public static ImageData2 LoadImageStreamAs(System.IO.Stream stream, ImageFormat format)
    {
        ImageData2 img;
        // The position is saved so it can be put back after any loader, including
        // ReadBitmapHeader, which seeks to absolute offset 6.
        long position = stream.Position;

        // Only Emf, Wmf, Gif and Tiff have their own branch. Jpeg, Png, Bmp, Pict and Unknown all
        // take the default branch.
        switch (format)
        {
            case ImageFormat.
                       Emf:
            case ImageFormat.
                       Wmf:
                {
                    img = LoadBlankStream(stream);
                    break;
                }
            case ImageFormat.
                       Gif:
                {
                    img = ReadBitmapHeader(stream);
                    break;
                }
            case ImageFormat.
                       Tiff:
                {
                    img = LoadEmptyStream(stream);
                    break;
                }
            default:
                {
                    // The default result is a fixed 100 by 100 description at 96 dpi in both
                    // directions, whatever the stream holds.
                    img = ImageData2.Create(100, 100, 96, 96);
                    break;
                }
        }

        // The restore happens only on a normal return. An exception from a loader, such as a GIF
        // shorter than ten bytes, leaves the position wherever the read stopped.
        stream.Position = position;

        return img;
    }

    /// <summary>
    ///     Determine the kind of the given enhanced metafile.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static ImageKind ReadImageKind(byte[] data)
    {
        // Data shorter than four bytes throws EndOfStreamException here rather than returning
        // Unknown. So does data that starts with the value 1 but is shorter than 44 bytes.
        if (!HasAuxHeaderBytes(data))
            return ImageKind.
                         Unknown;

        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
        {
            System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
            // The first field, the record type, was already checked by HasAuxHeaderBytes and is
            // skipped.
            reader.ReadUInt32();
            // The second field is the size of the header record in bytes, so seeking to it lands
            // on the first record after the header.
            uint headerSize = reader.ReadUInt32();

            reader.BaseStream.Position = headerSize;

            // Only a following record of type 70 is inspected further; any other type means plain
            // Emf.
            uint recordType = reader.ReadUInt32();

            if (recordType == 70)
            {
                // Two 32-bit fields are skipped to reach the identifier.
                reader.ReadInt32();
                reader.ReadInt32();

                int identifier = reader.ReadInt32();

                // Any other identifier means the record carries something else, and the data
                // counts as plain Emf.
                if (identifier != 0x2B464D45)
                    return ImageKind.
                                 Emf;

                int plus_record_type = reader.ReadUInt16();

                if (plus_record_type != 0x4001)
                    return ImageKind.
                                 Emf;

                // Bit 0 of the flags decides the kind. Flags 0x0001 or 0x0003 give EmfPlusDual,
                // while 0x0000 or 0x0002 give EmfPlusOnly.
                int flags = reader.ReadUInt16();

                if ((flags & 1) != 1)
                    return ImageKind.
                                 EmfPlusOnly;

                return ImageKind.
                           EmfPlusDual;
            }

            return ImageKind.
                       Emf;
        }
    }

    /// <summary>
    ///     Determine the metafile kind of the given data.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static ImageKind ClassifyImageBytes(byte[] data)
    {
        // Bare-header metafiles are classified as Wmf and prefixed ones as PlaceableWmf, tested in
        // that order. Anything else goes to ReadImageKind, which returns Unknown when the enhanced
        // header is missing.
        if (CheckHeaderBytes(data))
            return ImageKind.
                         Wmf;
        // Nothing here catches exceptions, unlike DetectStreamFormat. Data shorter than 18 bytes
        // passes CheckHeaderBytes as false, but fewer than four bytes then makes IsWmfBytes throw.
        if (IsWmfBytes(data))
            return ImageKind.
                         PlaceableWmf;
        return ReadImageKind(data);
    }

    /// <summary>
    ///     Determine the metafile kind of the given stream, read from its beginning.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static ImageKind ClassifyImageStream(System.IO.Stream stream)
    {
        // Classification always starts at offset 0, whatever the caller's position was.
        stream.Position = 0;
        // Only the buffer read here, requested as 512 bytes, is classified. The header-size jump
        // in ReadImageKind must land inside it.
        byte[] buffer = StringHelper.ReadBytes(stream, 512);
        return ClassifyImageBytes(buffer);
    }

    /// <summary>
    ///     Reads a device independent bitmap and returns it as bitmap file data.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="blockSize"></param>
    /// <returns></returns>
    public static byte[] ReadColorTable(System.IO.BinaryReader reader, int blockSize)
    {
        // stream_end holds the position where the DIB header starts. ReadPixelData measures its
        // offset from this point.
        int stream_end = (int)reader.BaseStream.Position;
        DibHeader bitmap_header = new DibHeader();
        // The header is read only to learn its size and palette size. The position is then rewound
        // so ReadPixelData can read the header again itself.
        bitmap_header.Read(reader);

        reader.BaseStream.Position = stream_end;
        // Pixel data is taken to follow the header and palette directly. For example, a header
        // size of 40 with GetPaletteSize giving 1024 yields an offset of 1064, and a blockSize of
        // 5000 leaves 3936 pixel bytes. A blockSize below the offset goes negative, and
        // BuildBitmapData then throws ArgumentOutOfRangeException.
        int data_offset = bitmap_header.size + bitmap_header.GetPaletteSize();
        return ReadPixelData(reader, data_offset, blockSize - data_offset);
    }

    /// <summary>
    ///     Reads a device independent bitmap with its pixel data at the given offset
    ///     and returns it as bitmap file data.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="pos"></param>
    /// <param name="blockSize"></param>
    /// <returns></returns>
    public static byte[] ReadPixelData(System.IO.BinaryReader reader, int pos, int blockSize)
    {
        // This is the start of the DIB header; pos is relative to it, not to the stream origin.
        int stream_end = (int)reader.BaseStream.Position;
        DibHeader bitmap_header = new DibHeader();
        bitmap_header.Read(reader);

        // The palette read is capped at the bytes left in the stream, so a truncated palette comes
        // back shorter instead of throwing. BuildBitmapData sizes its output from the bytes
        // actually read.
        byte[] palette = reader.ReadBytes(Math.Min(bitmap_header.GetPaletteSize(), RemainingBytes(reader.BaseStream)));

        // This jumps to the pixel data, which may lie beyond the end of the palette just read.
        reader.BaseStream.Position = stream_end + pos;

        return BuildBitmapData(bitmap_header, palette, reader, blockSize);
    }

    /// <summary>
    ///     Returns bitmap file data for the given header, palette and pixel data.
    /// </summary>
    /// <param name="header"></param>
    /// <param name="palette"></param>
    /// <param name="reader"></param>
    /// <param name="blockSize"></param>
    /// <returns></returns>
    internal static byte[] EncodePixels(DibHeader header, System.Drawing.Color[] palette, System.IO.BinaryReader reader, int blockSize)
    {
        // The palette colors are first packed into four-byte entries by GetPaletteBytes.
        return BuildBitmapData(header, GetPaletteBytes(palette), reader, blockSize);
    }

    /// <summary>
    /// Returns the unread byte count of a seekable stream, clamped to 0 when the position is past
    /// the end and to int.MaxValue for longer remainders.
    /// </summary>
    private static int RemainingBytes(System.IO.Stream stream)
    {
        long remaining = stream.Length - stream.Position;
        return remaining <= 0 ? 0 : (int)Math.Min(remaining, int.MaxValue);
    }

    /// <summary>
    /// Each Color becomes four bytes in blue, green, red, zero order, and alpha is dropped. For
    /// example, Color.FromArgb(128, 10, 20, 30) becomes 30, 20, 10, 0.
    /// </summary>
    private static byte[] GetPaletteBytes(System.Drawing.Color[] palette)
    {
        byte[] result = new byte[palette.Length * 4];

        for (int i = 0; i < palette.Length; i++)
        {
            result[4 * i] = palette[i].B;
            result[4 * i + 1] = palette[i].G;
            result[4 * i + 2] = palette[i].R;
            result[4 * i + 3] = 0;
        }

        return result;
    }

    /// <summary>
    ///     Returns bitmap file data for the given header, palette and pixel data.
    /// </summary>
    /// <param name="header"></param>
    /// <param name="palette"></param>
    /// <param name="reader"></param>
    /// <param name="blockSize"></param>
    /// <returns></returns>
    internal static byte[] BuildBitmapData(DibHeader header, byte[] palette, System.IO.BinaryReader reader, int blockSize)
    {
        // This is how ReadColorTable's negative count, for a block smaller than header plus
        // palette, surfaces.
        if (blockSize < 0)
            throw new ArgumentOutOfRangeException("blockSize");
        // On a seekable stream the pixel count is clamped to what remains. A non-seekable stream
        // keeps the caller's count.
        if (reader.BaseStream.CanSeek)
            blockSize = Math.Min(blockSize, RemainingBytes(reader.BaseStream));

        // The output layout is a 14-byte file header, the DIB header, the palette, then the
        // pixels. For example, 14 + 40 + 1024 = 1078 header bytes and 3936 pixel bytes give a
        // FileSize of 5014 and a PixelDataOffset of 1078.
        int header_length = 14 + header.size + palette.Length;
        byte[] result = new byte[header_length + blockSize];
        // The MemoryStream wraps the fixed-size result array, so the offsets assume header.Write
        // emits exactly header.size bytes. Writing past the array throws.
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(result))
        {
            System.IO.BinaryWriter w = new System.IO.BinaryWriter(ms);
            BitmapFileHeader fileHeader = new BitmapFileHeader();

            fileHeader.FileSize = (uint)(header_length + blockSize);
            fileHeader.PixelDataOffset = (uint)header_length;

            fileHeader.Write(w);

            header.Write(w);
            w.Write(palette);
            w.Flush();

            // A single Read fills the tail of the array. If it delivers fewer bytes, the rest of
            // the array stays zero.
            reader.Read(result, header_length, blockSize);
            return result;
        }
    }

    /// <summary>
    ///     Reads the logical screen size from the given image buffer.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static ImageData2 LoadBitmapBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return ReadBitmapHeader(s);
    }

    /// <summary>
    ///     Reads the logical screen size stored at offset 6 of the given stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static ImageData2 ReadBitmapHeader(System.IO.Stream stream)
    {
        // The offset is absolute, so the two 16-bit little-endian values always come from bytes 6
        // to 9 of the whole stream, whatever its current position.
        stream.Position = 6;
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

        ushort width = reader.ReadUInt16();
        ushort height = reader.ReadUInt16();

        // Both dpi arguments are zero here, unlike the 96 used in the default branch of
        // LoadImageStreamAs.
        return ImageData2.Create(width, height, 0, 0);
    }

    public static ImageData2 LoadBlankBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return ImageData2.Create();
    }

    public static ImageData2 LoadEmptyBytes(byte[] data)
    {
        return LoadEmptyStream(new System.IO.MemoryStream(data));
    }

    public static ImageData2 LoadEmptyStream(System.IO.Stream stream)
    {
        return ImageData2.Create();
    }

    public static ImageData2 LoadBlankStreamBytes(byte[] data)
    {
        return LoadBlankStream(new System.IO.MemoryStream(data));
    }

    public static ImageData2 LoadBlankStream(System.IO.Stream stream)
    {
        // Returns the parameterless ImageData2.Create() without reading the stream, the same as
        // LoadEmptyStream. LoadImageStreamAs uses this overload for Emf and Wmf.
        return ImageData2.Create();
    }

    public static ImageData2 LoadDibBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return ReadDibStream(s);
    }

    public static ImageData2 ReadDibStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

        reader.ReadUInt16();   // key
        // Four 16-bit corner values follow the first word. Each is read little-endian and then
        // passed through BitHelper.ReverseBytes.
        int x_left = BitHelper.ReverseBytes(reader.ReadUInt16());
        int y_lower = BitHelper.ReverseBytes(reader.ReadUInt16());
        int x_right = BitHelper.ReverseBytes(reader.ReadUInt16());
        int y_upper = BitHelper.ReverseBytes(reader.ReadUInt16());

        // The extents are upper minus lower and right minus left, converted by
        // UnitConverter2.ToPixels. For example, left 0, right 1440, lower 0 and upper 720 give
        // spans of 1440 and 720 before conversion.
        int h = UnitConverter2.ToPixels(y_upper - y_lower);
        int w = UnitConverter2.ToPixels(x_right - x_left);

        // The argument order is lower, left, upper, right, then height before width.
        return ImageData2.Create(y_lower, x_left, y_upper, x_right, h, w);
    }

    /// <summary>
    ///     Create a wmf (placeable) - data begin after 22 bytes
    /// </summary>
    /// <param name="data"></param>
    /// <param name="image"></param>
    /// <returns></returns>
    public static byte[] WriteImageBytes(byte[] data, ImageData2 image)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            // Encoding.Unicode affects only char and string writes, and none occur here. Every
            // value goes out as a little-endian integer.
            System.IO.BinaryWriter reader = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);

            // The checksum is the XOR of the ten words written before it. With left and top 0,
            // right and bottom both 100, and GetInch 1440, the two 100s cancel and 0xCDD7 ^ 0x9AC6
            // ^ 0x05A0 gives 0x52B1.
            int checksum = 0;

            // Written as two 16-bit words, these produce the same four bytes that IsWmfStream
            // reads back as one 32-bit value. The zero word that follows is the one IsWmfStream
            // requires.
            reader.Write((ushort)0xcdd7);
            checksum ^= 0xcdd7;
            reader.Write((ushort)0x9ac6);
            checksum ^= 0x9ac6;
            reader.Write((short)0);
            checksum = checksum ^ (int)0;
            reader.Write((short)image.GetLeft());
            checksum ^= image.GetLeft();
            reader.Write((short)image.GetTop());
            checksum ^= image.GetTop();
            reader.Write((short)image.GetRight());
            checksum ^= image.GetRight();
            reader.Write((short)image.GetBottom());
            checksum ^= image.GetBottom();
            reader.Write((short)image.GetInch());
            checksum ^= (int)image.GetInch();

            reader.Write((short)0);
            checksum = checksum ^ (int)0;

            reader.Write((short)0);
            checksum = checksum ^ (int)0;

            // Only the low 16 bits are written. Because XOR works bit by bit, they equal the XOR
            // of the truncated 16-bit words even when a coordinate exceeds the short range.
            reader.Write((ushort)checksum);

            reader.Write(data);

            // The result holds 22 + data.Length bytes.
            return stream.ToArray();
        }
    }

    /// <summary>
    ///     Remove the placeable header from the given metafile data.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] StripFileHeader(byte[] data)
    {
        // Only data with the 22-byte prefix is trimmed; anything else is returned as the same
        // array, not a copy. Data shorter than four bytes makes IsWmfBytes throw.
        if (IsWmfBytes(data))
        {
            //Windows Meta File (WMF)
            byte[] result = new byte[data.Length - 22];
            System.Array.Copy(data, 22, result, 0, result.Length);
            return result;
        }
        return data;
    }

    /// <summary>
    ///     Create a wmf (no header) - data begin at 0
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] BuildIconBytes(byte[] data)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

        BitmapFileHeader fileHeader = new BitmapFileHeader();
        fileHeader.Read(reader);
        DibHeader dibHeader = new DibHeader();
        dibHeader.Read(reader);
        stream.Seek(-40, SeekOrigin.Current);

        byte[] dib = new byte[data.Length - 14];
        stream.Read(dib, 0, dib.Length);

        System.IO.MemoryStream PmStream = new System.IO.MemoryStream();
        System.IO.BinaryWriter PmWriter = new System.IO.BinaryWriter(PmStream);

        // Each value goes out little-endian, uint values as four bytes and ushort values as two.
        PmWriter.Write((ushort)0x0001);
        PmWriter.Write((ushort)0x0009);
        PmWriter.Write((ushort)0x0300);
        PmWriter.Write((ushort)0x0000);
        PmWriter.Write((ushort)0x0000);
        PmWriter.Write((uint)4);
        PmWriter.Write((ushort)0x0103);
        PmWriter.Write((ushort)8);
        PmWriter.Write((uint)5);
        PmWriter.Write((ushort)0x020B);
        PmWriter.Write((ushort)0);
        PmWriter.Write((ushort)0);
        PmWriter.Write((uint)5);
        PmWriter.Write((ushort)0x020C);
        PmWriter.Write((uint)3);
        PmWriter.Write((ushort)0x001E);
        PmWriter.Write((uint)4);
        PmWriter.Write((ushort)0x0107);
        PmWriter.Write((ushort)4);
        PmWriter.Write((ushort)0x0B41);
        PmWriter.Write((uint)0x00CC0020);
        PmWriter.Write((ushort)0);
        PmWriter.Write((ushort)0);
        PmWriter.Write((ushort)0);
        PmWriter.Write((ushort)0);
        PmWriter.Write((uint)4);
        PmWriter.Write((ushort)0x0127);
        PmWriter.Write((ushort)0xFFFF);
        PmWriter.Write((uint)3);
        PmWriter.Write((ushort)0);

        PmWriter.Close();

        // MemoryStream.ToArray still works after Close, which is why the writer can be closed
        // before the bytes are taken.
        byte[] RetData = PmStream.ToArray();
        return RetData;
    }

    /// <summary>
    ///     Returns a WMF header for the given width/height.
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static byte[] BuildHeaderBytes(int width, int height)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);

        // The output is 52 bytes. Its first 18 bytes satisfy CheckSignatureStream (1, then 9, and
        // zero at offset 16), so DetectStreamFormat reports the result as Wmf.
        writer.Write((ushort)0x0001);
        writer.Write((ushort)0x0009);
        writer.Write((ushort)0x0300);
        // 26 is the 52-byte output length counted in 16-bit words.
        writer.Write((uint)26);
        writer.Write((ushort)0);
        writer.Write((uint)5);
        writer.Write((ushort)0);
        writer.Write((uint)4);
        writer.Write((ushort)0x0103);
        writer.Write((ushort)8);
        writer.Write((uint)5);
        writer.Write((ushort)523);
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write((uint)5);
        writer.Write((ushort)524);
        // Each value is one more than its argument and wraps at 16 bits: width 640 writes 641, and
        // width 65535 writes 0.
        writer.Write((ushort)(width + 1));
        writer.Write((ushort)(height + 1));
        writer.Write((uint)3);
        writer.Write((ushort)0);

        writer.Close();

        byte[] result = stream.ToArray();
        return result;
    }

    /// <summary>
    ///     Create a Graphics from an image without reseting theh resolution to 96dpi.
    /// </summary>
    /// <param name="image">The image to create the graphics for.</param>
    public static System.Drawing.Graphics GetGraphics(System.Drawing.Image image)
    {
        // The caller must dispose the Graphics. FromImage throws for images with an indexed pixel
        // format.
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        return graphics;
    }

    /// <summary>
    ///     Check if the given size is too big for a bitmap.
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public static bool ExceedsSizeLimit(int width, int height)
    {
        // The product is taken as a long so large sides cannot overflow: 50000 × 50000 =
        // 2,500,000,000 would wrap in int. The limit is 20 × 1024 × 1024 pixels, so 5000 × 5000 =
        // 25,000,000 exceeds it while 4096 × 4096 = 16,777,216 does not.
        return (long)width * height > 20971520;
    }

    internal static double ConvertToInches(long value)
    {
        // Divides a per-meter count by about 39.37 to get a per-inch count. For example, 11811
        // pixels per meter gives about 300.
        return value / InchesPerMeter;
    }

    internal static int ConvertFromInches(double value)
    {
        // Multiplies back and truncates toward zero: 96 gives 3779.527…, so the result is 3779.
        return (int)(value * InchesPerMeter);
    }

    #region Identification of formats

    public static bool IsTiffBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return IsTiffStream(s);
    }

    public static bool IsTiffStream(System.IO.Stream stream)
    {
        // The first two bytes must both be 0x49 or both be 0x4D. Since each pair repeats one byte,
        // reading them little-endian does not change the comparison.
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        int orientation = reader.ReadInt16();
        if (orientation != 0x4949)
        {
            return orientation == 0x4d4d;
        }
        return true;
    }

    public static bool IsJpegBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return IsJpegStream(s);
    }

    public static bool IsJpegStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        // The read is little-endian, so this matches bytes FF then D8 at the start.
        if (reader.ReadUInt16() != 0xD8FF)
        {
            return false;
        }

        return true;
    }

    public static bool IsPngBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return IsPngStream(s);
    }

    public static bool IsPngStream(System.IO.Stream stream)
    {
        uint key1;
        uint key2;
        System.IO.BinaryReader reader;

        reader = new System.IO.BinaryReader(stream);

        // The two little-endian reads together match a fixed eight-byte sequence. The second read
        // is skipped when the first four bytes already differ.
        key1 = reader.ReadUInt32();
        if (key1 != 0x474E5089)
        {
            return false;
        }
        key2 = reader.ReadUInt32();
        if (key2 != 0x0A1A0A0D)
        {
            return false;
        }

        return true;
    }

    public static bool IsBmpBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return IsBmpStream(s);
    }

    public static bool IsBmpStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader;
        uint fileSize;
        uint dataOffset;
        uint headerSize;
        uint planeCount;
        uint bitCount;
        bool have_bmih;

        reader = new System.IO.BinaryReader(stream);

        if (reader.ReadUInt16() != 0x4D42)
        { // BMP file signature.
            return false;
        }
        fileSize = reader.ReadUInt32();
        reader.ReadUInt32();
        dataOffset = reader.ReadUInt32();

        // A zero file size skips this test. Otherwise, a pixel data offset beyond the stated file
        // size rejects the data.
        if (fileSize != 0 && dataOffset > fileSize)
        {
            return false;
        }

        headerSize = reader.ReadUInt32();
        // A header size of exactly 12 selects the short layout, whose 16-bit width and height are
        // skipped as one 32-bit read. Other sizes must be at least 16 and have 32-bit width and
        // height, so sizes 0 to 11 and 13 to 15 are rejected.
        have_bmih = (headerSize == 12);

        if (!have_bmih && headerSize < 16)
        {
            return false;
        }

        if (have_bmih)
        {
            reader.ReadUInt32();
        }
        else
        {
            reader.ReadInt32();
            reader.ReadInt32();
        }

        // The plane count therefore sits at byte 22 for a 12-byte header and at byte 26 otherwise.
        planeCount = reader.ReadUInt16();
        if (planeCount != 1)
        {
            return false;
        }

        bitCount = reader.ReadUInt16();
        // Any other bit count is rejected, including 0 and 2.
        return bitCount == 1 || bitCount == 4 || bitCount == 8 ||
               bitCount == 16 || bitCount == 24 || bitCount == 32;
    }

    public static bool CheckHeaderPrefixBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return CheckHeaderStream(s);
    }

    public static bool CheckHeaderStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader;
        int key;

        reader = new System.IO.BinaryReader(stream);
        // Four bytes are read but the mask keeps only the first three. A stream of exactly three
        // bytes therefore throws instead of matching. DetectStreamFormat maps a match to Gif.
        key = reader.ReadInt32() & 0x00ffffff;
        return key == 0x464947;
    }

    public static bool CheckTiffBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return CheckTiffStream(s);
    }

    public static bool CheckTiffStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader;
        int word6, word7;

        reader = new System.IO.BinaryReader(stream);
        // The first ten bytes are skipped. Data must reach offset 12 to give any answer, and
        // offset 14 when the word at offset 10 is 0x0011; shorter input throws
        // EndOfStreamException.
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        word6 = BitHelper.ReverseBytes(reader.ReadUInt16());
        if (word6 == 0x0111)
        {
            return true;
        }
        if (word6 != 0x0011)
        {
            return false;
        }
        word7 = BitHelper.ReverseBytes(reader.ReadUInt16());

        return word7 == 0x02FF;
    }

    public static bool CheckIconBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
        {
            System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
            // Only the first two bytes are compared, read little-endian, so data starting 28 00
            // matches whatever follows.
            uint headerSize = reader.ReadUInt16();
            return headerSize == 40;
        }
    }

    public static bool CheckHeaderBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return CheckSignatureStream(s);
    }

    public static bool CheckSignatureStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader;
        int type, headerSize, objectCount;

        // This test uses the total length, not the bytes remaining. A stream positioned near its
        // end can pass it and then throw on the reads below, which DetectStreamFormat catches.
        if (stream.Length < 18)
        {
            return false;
        }

        reader = new System.IO.BinaryReader(stream);

        type = reader.ReadInt16();
        if (type != 0 && type != 1)
        {
            return false;
        }

        headerSize = reader.ReadInt16();
        if (headerSize != 9)
        {
            return false;
        }

        // The skipped fields bring the reader to byte 16, where the 16-bit value must be zero.
        // Exactly 18 bytes are read in all, matching the length guard.
        reader.ReadInt16();
        reader.ReadInt32();
        reader.ReadInt16();
        reader.ReadInt32();
        objectCount = reader.ReadInt16();

        return objectCount == 0;
    }

    public static bool IsWmfBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return IsWmfStream(s);
    }

    public static bool IsWmfStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader;
        uint key;

        reader = new System.IO.BinaryReader(stream);

        // Data shorter than four bytes throws here. Four or five bytes with the matching value
        // throw on the next read.
        key = reader.ReadUInt32();
        if (key != 0x9AC6CDD7)
        {
            return false;
        }

        int handle = reader.ReadInt16();
        return handle == 0;
    }

    public static bool CheckSignatureBytes(byte[] data)
    {
        // This is true for either metafile form. Data under 18 bytes fails the bare-header check
        // and falls through to IsWmfBytes, which throws below four bytes.
        if (!CheckHeaderBytes(data))
        {
            return IsWmfBytes(data);
        }

        return true;
    }

    public static bool HasAuxHeaderBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return HasAuxHeaderStream(s);
    }

    public static bool HasAuxHeaderStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader reader;
        uint key1;

        reader = new System.IO.BinaryReader(stream);

        key1 = reader.ReadUInt32();

        if (key1 != 1)
        { //EMR_HEADER
            return false;
        }

        // The jump is to absolute offset 40, so the check assumes the header record starts at the
        // beginning of the stream. A stream that starts with 1 but is shorter than 44 bytes
        // throws.
        reader.BaseStream.Position = 40;

        uint key2 = reader.ReadUInt32();

        if (key2 != 0x464D4520)
        { //" EMF" signature
            return false;
        }

        return true;
    }

    public static bool IsSpecialFormat(ImageFormat format)
    {
        return format == ImageFormat.
                          Wmf || format == ImageFormat.
                                             Emf;
    }

    public static bool IsSpecialFormatBytes(byte[] data)
    {
        // DetectFormat returns Unknown for null or empty input, so this returns false for it
        // rather than throwing.
        return IsSpecialFormat(DetectFormat(data));
    }

    public static bool IsPdfStream(System.IO.Stream stream)
    {
        return IsPdfBytes(StringHelper.ReadBytes(stream, 4));
    }

    public static bool IsPdfBytes(byte[] data)
    {
        // The comparison promotes each byte and char to int, so each byte must equal the
        // character's code exactly.
        if (data == null || data.Length < 4)
            return false;
        return (data[0] == '%' && data[1] == 'P' && data[2] == 'D' && data[3] == 'F');
    }

    public static bool IsUnknownBytes(byte[] data)
    {
        using (System.IO.MemoryStream s = new System.IO.MemoryStream(data))
            return IsUnknownStream(s);
    }

    public static bool IsUnknownStream(System.IO.Stream stream)
    {
        // This is always false, so IsUnknownBytes is false for any non-null buffer. A null buffer
        // throws in the MemoryStream constructor first.
        return false;
    }
    #endregion
}
