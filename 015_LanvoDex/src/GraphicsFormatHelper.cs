/*
 * Detects image and metafile formats from their leading bytes, reads pixel size and resolution
 * from their headers, and builds BMP and WMF byte streams. GetFileFormat runs a fixed chain of
 * signature tests and rewinds the stream after each one, so the first test that matches decides
 * the result. GetImageInfo then passes that format to a header reader for the format and restores
 * the caller's stream position. Most byte-array overloads wrap the data in a MemoryStream and call
 * the stream version. The BMP and WMF builders write their headers into memory with BinaryWriter
 * and then copy the pixel data in after them.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Static helper class; the private constructor keeps it from being instantiated, since every
/// member is static.
/// </summary>
internal class GraphicsFormatHelper
{
    /// <summary>
    /// Reciprocal of 0.0254 metres per inch, so dividing a per-metre count by it gives a per-inch
    /// count.
    /// </summary>
    private const double InchesPerMeter = 39.37007874015748;

    /// <summary>
    /// Resolution given to new bitmaps and used as the fallback in GetImageInfo.
    /// </summary>
    public const float DefaultDpi = 96f;

    public const int PrintDpi = 300;

    private GraphicsFormatHelper()
    {
    }

    /// <summary>
    /// An empty array returns Unknown without building a stream. A non-empty array is wrapped in a
    /// MemoryStream, which the finally block disposes after detection.
    /// </summary>
    public static FileFormat GetFileFormat(byte[] A_0)
    {
        if ((A_0 == null))
        {
            return FileFormat.Unknown;
        }

        Stream a = default;
        try
        {
            if ((A_0.Length != 0))
            {
                a = new MemoryStream(A_0);
                return GetFileFormat(a);
            }
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }

        return FileFormat.Unknown;
    }

    /// <summary>
    /// Creates a 32-bit ARGB bitmap with its resolution set to 96 dpi in both directions.
    /// </summary>
    internal static Bitmap CreateBitmap(int A_0, int A_1)
    {
        Bitmap a = new Bitmap(A_0, A_1, PixelFormat.Format32bppArgb);
        a.SetResolution(DefaultDpi, DefaultDpi);
        return a;
    }

    /// <summary>
    /// Draws the source over a white background on a new ARGB bitmap, so transparent pixels come
    /// out white. The new bitmap copies the source resolution before drawing, which lets DrawImage
    /// at (0,0) map the pixels one to one.
    /// </summary>
    internal static Bitmap FlattenBitmap(Bitmap A_0)
    {
        Bitmap a = CreateBitmap(A_0.Width, A_0.Height);
        a.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
        Graphics b = Graphics.FromImage(a);
        b.Clear(Color.White);
        b.DrawImage(A_0, 0, 0);
        return a;
    }

    /// <summary>
    /// The stream must be seekable, because Length and Position are read and reset. Order matters:
    /// the WMF tests run first and SVG runs last. Any exception, such as reading past the end of a
    /// short stream, is swallowed, the position is restored and Unknown is returned.
    /// </summary>
    public static FileFormat GetFileFormat(Stream A_0)
    {
        if ((A_0 == null))
        {
            return FileFormat.Unknown;
        }

        if ((A_0.Length == 0))
        {
            return FileFormat.Unknown;
        }

        long a = A_0.Position;
        try
        {
            // Every test reads from the current position, so the position is put back after each
            // one before the next test runs.
            bool b = IsWmf(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Wmf;
            }

            b = IsPlaceableWmf(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Wmf;
            }

            b = IsEmf(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Emf;
            }

            b = IsJpeg(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Jpeg;
            }

            b = IsPng(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Png;
            }

            b = IsBmp(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Bmp;
            }

            b = IsPict(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.MacPICT;
            }

            b = IsGif(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Gif;
            }

            b = IsTiff(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Tiff;
            }

            b = IsPdf(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Pdf;
            }

            b = IsSvg(A_0);
            A_0.Position = a;
            if (b)
            {
                return FileFormat.Svg;
            }

            A_0.Position = a;
            return FileFormat.Unknown;
        }
        catch
        {
            A_0.Position = a;
        }

        return FileFormat.Unknown;
    }

    /// <summary>
    /// Only the extension is used, so the file is never opened. ExtensionMapper maps that extension
    /// to a format.
    /// </summary>
    public static FileFormat GetFileFormatByExtension(string A_0)
    {
        return ExtensionMapper.GetFormat(Path.GetExtension(A_0));
    }

    public static ImageInfo GetImageInfo(string A_0)
    {
        // FileMode.Open throws if the file does not exist. The stream is disposed once the header
        // has been read.
        FileStream a = new FileStream(A_0, FileMode.Open);
        try
        {
            return GetImageInfo(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// GetFileFormat leaves the position where it found it, so the header reader then starts at the
    /// same point. The readers seek to absolute offsets, so the image data must start at stream
    /// position 0.
    /// </summary>
    public static ImageInfo GetImageInfo(Stream A_0)
    {
        return GetImageInfo(A_0, GetFileFormat(A_0));
    }

    public static ImageInfo GetImageInfo(byte[] A_0)
    {
        return GetImageInfo(A_0, GetFileFormat(A_0));
    }

    public static ImageInfo GetImageInfo(byte[] A_0, FileFormat A_1)
    {
        return GetImageInfo(new MemoryStream(A_0), A_1);
    }

    /// <summary>
    /// The position is saved and restored around the reader call, so callers get their stream back
    /// where it was. PDF, SVG and Unknown fall to the default case, which is a 100×100 placeholder
    /// at 96 dpi.
    /// </summary>
    public static ImageInfo GetImageInfo(Stream A_0, FileFormat A_1)
    {
        ImageInfo a = default;
        long b = A_0.Position;
        switch (A_1) 
        {
            case FileFormat.Bmp:
                a = GetBmpInfo(A_0);
                break;
            case FileFormat.Gif:
                a = GetGifInfo(A_0);
                break;
            case FileFormat.Jpeg:
                a = GetJpegInfo(A_0);
                break;
            case FileFormat.MacPICT:
                a = GetPictInfo(A_0);
                break;
            case FileFormat.Png:
                a = GetPngInfo(A_0);
                break;
            case FileFormat.Tiff:
                a = GetTiffInfo(A_0);
                break;
            case FileFormat.Wmf:
            case FileFormat.Emf:
                a = GetMetafileInfo(A_0);
                break;
            default:
                a = ImageInfo.Create(100, 100, DefaultDpi, DefaultDpi);
                break;
        }

        A_0.Position = b;
        return a;
    }

    /// <summary>
    /// After the EMF check, the first uint is skipped and the second is used as the offset of the
    /// next record. That record is tested for a record type, then (after two more ints) an
    /// identifier, then a 16-bit type. If all match, the low bit of the following flags word
    /// chooses EmfPlusDual over EmfPlusOnly. Any mismatch gives EmfOnly.
    /// </summary>
    public static MfMetafileType GetEmfType(byte[] A_0)
    {
        if ((IsEmf(A_0) == false))
        {
            return MfMetafileType.Invalid;
        }

        MemoryStream a = new MemoryStream(A_0);
        try
        {
            BinaryReader b = new BinaryReader(a);
            b.ReadUInt32();
            uint c = b.ReadUInt32();
            b.BaseStream.Position = c;
            uint d = b.ReadUInt32();
            if ((d == 70))
            {
                b.ReadInt32();
                b.ReadInt32();
                int e = b.ReadInt32();
                if ((e == 726027589))
                {
                    ushort f = b.ReadUInt16();
                    if ((f == 16385))
                    {
                        ushort g = b.ReadUInt16();
                        if (((g & 1) == 1))
                        {
                            return MfMetafileType.EmfPlusDual;
                        }
                        else
                        {
                            return MfMetafileType.EmfPlusOnly;
                        }
                    }

                    return MfMetafileType.EmfOnly;
                }
                else
                {
                    return MfMetafileType.EmfOnly;
                }
            }

            return MfMetafileType.EmfOnly;
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Plain WMF is checked before placeable WMF; anything else goes to GetEmfType, which returns
    /// Invalid for non-EMF data.
    /// </summary>
    public static MfMetafileType GetMetafileType(byte[] A_0)
    {
        if (IsWmf(A_0))
        {
            return MfMetafileType.Wmf;
        }
        else if (IsPlaceableWmf(A_0))
        {
            return MfMetafileType.WmfPlaceable;
        }
        else
        {
            return GetEmfType(A_0);
        }
    }

    public static MfMetafileType GetMetafileType(Stream A_0)
    {
        // The stream is rewound to 0 and only the first 512 bytes are examined.
        A_0.Position = 0;
        return GetMetafileType(DataUtils.PeekBytes(A_0, 512));
    }

    /// <summary>
    /// Reads the info header to find how large the header and palette are, then rewinds to where it
    /// started. The remaining bytes are treated as pixel data. For example, a 40-byte header with a
    /// 1024-byte palette and A_1 = 5000 gives an offset of 1064 and 3936 pixel bytes.
    /// </summary>
    public static byte[] CreateBmpFromDib(BinaryReader A_0, int A_1)
    {
        int a = ((int)(A_0.BaseStream.Position));
        PlaceableHeader b = new PlaceableHeader();
        b.Read(A_0);
        A_0.BaseStream.Position = a;
        int c = (b.Size + b.GetPaletteSize());
        return CreateBmpFromDib(A_0, c, (A_1 - c));
    }

    /// <summary>
    /// A_1 is the offset of the pixel bits from the start of the header, and A_2 is their length.
    /// The palette size is checked against the bytes left in the stream before it is read, so a
    /// corrupt header raises InvalidDataException instead of a short or huge read.
    /// </summary>
    public static byte[] CreateBmpFromDib(BinaryReader A_0, int A_1, int A_2)
    {
        int a = ((int)(A_0.BaseStream.Position));
        PlaceableHeader b = new PlaceableHeader();
        b.Read(A_0);
        int d = b.GetPaletteSize();
        if (((d < 0) 
                    || (d > (A_0.BaseStream.Length - A_0.BaseStream.Position))))
        {
            throw new InvalidDataException();
        }

        byte[] c = A_0.ReadBytes(d);
        A_0.BaseStream.Position = (a + A_1);
        return CreateBmp(b, c, A_0, A_2);
    }

    internal static byte[] CreateBmp(PlaceableHeader A_0, Brush2[] A_1, BinaryReader A_2, int A_3)
    {
        return CreateBmp(A_0, PaletteToBytes(A_1), A_2, A_3);
    }

    /// <summary>
    /// Each palette entry becomes four bytes in blue, green, red, zero order, the BMP colour-table
    /// layout.
    /// </summary>
    private static byte[] PaletteToBytes(Brush2[] A_0)
    {
        byte[] a = new byte[(A_0.Length * 4)];
        for (int b = 0; (b < A_0.Length); b++)
        {
            a[(4 * b)] = ((byte)(A_0[b].GetBlue()));
            a[((4 * b) + 1)] = ((byte)(A_0[b].GetGreen()));
            a[((4 * b) + 2)] = ((byte)(A_0[b].GetRed()));
            a[((4 * b) + 3)] = 0;
        }

        return a;
    }

    /// <summary>
    /// The output is laid out as a 14-byte file header, then the info header, then the palette,
    /// then A_3 pixel bytes copied from the reader's current position. With a 40-byte header and a
    /// 256-entry (1024-byte) palette, the data offset is 14 + 40 + 1024 = 1078 and the file size is
    /// 1078 + A_3.
    /// </summary>
    internal static byte[] CreateBmp(PlaceableHeader A_0, byte[] A_1, BinaryReader A_2, int A_3)
    {
        // The pixel length must fit in what is left of the source stream.
        if (((A_3 < 0) 
                    || (A_3 > (A_2.BaseStream.Length - A_2.BaseStream.Position))))
        {
            throw new InvalidDataException();
        }

        int a = ((14 + A_0.Size) 
                    + A_1.Length);
        byte[] b = new byte[(a + A_3)];
        MemoryStream c = new MemoryStream(b);
        try
        {
            BinaryWriter d = new BinaryWriter(c);
            DibHeader e = new DibHeader();
            e.FileSize = ((uint)((a + A_3)));
            e.DataOffset = ((uint)(a));
            e.Write(d);
            A_0.Write(d);
            d.Write(A_1);
            d.Flush();
            A_2.Read(b, a, A_3);
            return b;
        }
        finally
        {
            if ((c != null))
            {
                c.Dispose();
            }
        }
    }

    /// <summary>
    /// Writes a 1-bit BMP whose pixel data starts at byte 62. The arguments are width, height,
    /// horizontal and vertical pixels per metre, planes, bits per pixel, the source row length in
    /// bytes, and the packed rows. Planes and bit count must both be 1, or an
    /// InvalidOperationException is thrown.
    /// </summary>
    public static byte[] CreateMonochromeBmp(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, byte[] A_7)
    {
        if ((A_4 != 1))
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("YjlUVkJeYfFviCCMmYk", 1));
        }

        if ((A_5 != 1))
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("Yvm1cILenfGzsCS8z8Y", 1));
        }

        int a = (62 + (A_7.Length * 2));
        byte[] b = new byte[a];
        MemoryStream c = new MemoryStream(b);
        try
        {
            BinaryWriter d = new BinaryWriter(c);
            DibHeader e = new DibHeader();
            e.FileSize = ((uint)(a));
            e.DataOffset = 62;
            e.Write(d);
            PlaceableHeader f = new PlaceableHeader();
            f.Width = A_0;
            f.Height = A_1;
            f.Planes = ((ushort)(A_4));
            f.BitCount = ((ushort)(A_5));
            f.XPelsPerMeter = A_2;
            f.YPelsPerMeter = A_3;
            f.Write(d);
            // Two palette entries are written as ints: 0, then 16777215, which is stored as bytes
            // 255, 255, 255, 0. Entry 0 is therefore black and entry 1 is white.
            d.Write(0);
            d.Write(16777215);
            d.Flush();
            // Pad bytes per row are the rounded stride minus the source row length; the inner loop
            // below writes that many zeros after each row.
            int g = DataUtils.RoundDownToMultiple(((long)(A_6)), 4);
            int h = (g - A_6);
            int i = ((int)(e.DataOffset));
            // Source rows are copied last to first, so the BMP is stored bottom-up with a positive
            // height.
            for (int j = (A_1 - 1); (j >= 0); j--)
            {
                int k = 0;
                while ((k < A_6))
                {
                    int l = ((j * A_6) 
                                + k);
                    b[i] = A_7[l];
                    i++;
                    k++;
                }

                int m = 0;
                while ((m < h))
                {
                    b[i] = 0;
                    i++;
                    m++;
                }
            }

            return b;
        }
        finally
        {
            if ((c != null))
            {
                c.Dispose();
            }
        }
    }

    public static ImageInfo GetBmpInfo(byte[] A_0)
    {
        MemoryStream a = new MemoryStream(A_0);
        try
        {
            return GetBmpInfo(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Skips the 14-byte file header and reads the info header. Height is taken as an absolute
    /// value because a negative BMP height marks top-down row order. Pixels per metre are converted
    /// to dpi.
    /// </summary>
    public static ImageInfo GetBmpInfo(Stream A_0)
    {
        A_0.Position = 14;
        BinaryReader a = new BinaryReader(A_0);
        PlaceableHeader b = new PlaceableHeader();
        b.Read(a);
        ImageInfo c = ImageInfo.Create(b.Width, Math.Abs(b.Height), PixelsPerMeterToDpi(((long)(b.XPelsPerMeter))), PixelsPerMeterToDpi(((long)(b.YPelsPerMeter))));
        return c;
    }

    public static ImageInfo GetGifInfo(byte[] A_0)
    {
        MemoryStream a = new MemoryStream(A_0);
        try
        {
            return GetGifInfo(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Width and height are the two little-endian 16-bit words at byte 6. No resolution is read, so
    /// both dpi values are 0.
    /// </summary>
    public static ImageInfo GetGifInfo(Stream A_0)
    {
        A_0.Position = 6;
        BinaryReader a = new BinaryReader(A_0);
        ushort b = a.ReadUInt16();
        ushort c = a.ReadUInt16();
        return ImageInfo.Create(b, c, 0, 0);
    }

    public static ImageInfo GetPngInfo(byte[] A_0)
    {
        MemoryStream a = new MemoryStream(A_0);
        try
        {
            return GetPngInfo(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Walks the chunks starting after the 8-byte signature. Each chunk gives its data length and a
    /// four-character type, and the reader skips the data plus the 4-byte CRC. Width and height
    /// stay 0 if the size chunk is never seen. The dpi values stay 0 unless a resolution chunk with
    /// unit byte 1 is found. The loop stops at the end of the stream or when one of the two later
    /// chunk types is reached.
    /// </summary>
    public static ImageInfo GetPngInfo(Stream A_0)
    {
        uint g = default;
        string h = default;
        long i = default;
        long l = default;
        short m = default;
        BinaryReaderSource a = new BinaryReaderSource(A_0);
        A_0.Position = 8;
        int b = 0;
        int c = 0;
        double d = 0;
        double e = 0;
        bool f = false;
        while ((f == false))
        {
            if ((A_0.Length <= A_0.Position))
            {
                break;
            }

            g = a.ReadUInt32();
            h = new string(a.ReadChars(4));
            if ((h == PdfNamedAction.DecryptString("SElQTw", 7)))
            {
                b = a.ReadInt32();
                c = a.ReadInt32();
                // Steps back over the two ints just read, so the generic skip of length + 4 below
                // lands on the next chunk.
                A_0.Seek(-8, SeekOrigin.Current);
            }
            else if ((h == PdfNamedAction.DecryptString("TFxv1OGd8QkoBaZkPhQTJw", 7)))
            {
                i = a.ReadUInt32();
                l = a.ReadUInt32();
                m = a.ReadByteValue();
                if ((m == 1))
                {
                    // A unit of 1 means per-metre counts; 3780 gives about 96.01 dpi.
                    d = PixelsPerMeterToDpi(i);
                    e = PixelsPerMeterToDpi(l);
                }

                f = true;
            }
            else if ((h == PdfNamedAction.DecryptString("W%2bd1OGd8QkoBaZkPhQTJw", 7)))
            {
                f = true;
            }

            A_0.Seek((g + 4), SeekOrigin.Current);
        }

        return ImageInfo.Create(b, c, d, e);
    }

    public static ImageInfo GetJpegInfo(byte[] A_0)
    {
        MemoryStream a = new MemoryStream(A_0);
        try
        {
            return GetJpegInfo(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// The first marker is read and ignored. Every segment is then handled until a frame marker is
    /// found. Frame markers are those from 65472 to 65487, except 65476 and 65484. Height comes
    /// before width in the frame header, so they are swapped when passed to ImageInfo.Create.
    /// Resolution stays (0,0) unless an application segment set it.
    /// </summary>
    public static ImageInfo GetJpegInfo(Stream A_0)
    {
        BinaryReaderSource a = new BinaryReaderSource(A_0);
        a.ReadUInt16();
        ushort b = a.ReadUInt16();
        System.Drawing.PointF c = System.Drawing.PointF.Empty;
        bool d = false;
        while (true)
        {
            if ((((b & 65520) == 65472) 
                        && (b != 65476) 
                        && (b != 65484)))
            {
                // Skips the 2-byte segment length and the 1-byte precision to reach height and
                // width.
                A_0.Seek(3, SeekOrigin.Current);
                int g = a.ReadUInt16();
                int h = a.ReadUInt16();
                return ImageInfo.Create(h, g, c.X, c.Y);
            }

            d = ReadApplicationSegment(b, a, ref c);
            if ((d == false))
            {
                // The segment length includes its own two bytes, so seeking length − 2 skips
                // exactly the rest of the segment.
                ushort e = a.ReadUInt16();
                A_0.Seek((e - 2), SeekOrigin.Current);
            }

            b = a.ReadUInt16();
            // If the next word does not have a high byte of 255, it is not a marker, and
            // ReadMarker scans forward to one.
            if (((b & 65280) != 65280))
            {
                b = ReadMarker(a);
            }
        }
    }

    /// <summary>
    /// Returns true only for the two application markers it parses; those helpers consume the whole
    /// segment, so the caller must not skip it again.
    /// </summary>
    private static bool ReadApplicationSegment(ushort A_0, BinaryReaderSource A_1, ref System.Drawing.PointF A_2)
    {
        switch (A_0) 
        {
            case 65504:
                ReadJfifDensity(A_1, ref A_2);
                return true;
            case 65505:
                ReadExifResolution(A_1, ref A_2);
                return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the length, skips 7 bytes, then reads a unit byte and two 16-bit densities. Unit 1 is
    /// used as dpi directly. Unit 2 is multiplied by 2.54, so 118 becomes about 299.7. Any other
    /// unit leaves the point unchanged. 2+7+1+2+2 = 14 bytes have been consumed, so seeking length
    /// − 14 reaches the end of the segment.
    /// </summary>
    private static void ReadJfifDensity(BinaryReaderSource A_0, ref System.Drawing.PointF A_1)
    {
        int a = A_0.ReadUInt16();
        A_0.GetStream().Seek(7, SeekOrigin.Current);
        short b = A_0.ReadByteValue();
        ushort c = A_0.ReadUInt16();
        ushort d = A_0.ReadUInt16();
        switch (b) 
        {
            case 1:
                A_1 = new System.Drawing.PointF(c, d);
                break;
            case 2:
                A_1 = new System.Drawing.PointF(((float)((c * 2.54))), ((float)((d * 2.54))));
                break;
        }

        A_0.GetStream().Seek((a - 14), SeekOrigin.Current);
    }

    /// <summary>
    /// Saves the segment start, reads the length and a 6-character identifier, and parses the rest
    /// only if the identifier matches. Resolution is set only when both dpi values are positive.
    /// The position is then reset to start + length, so the next marker is read correctly however
    /// far the parser advanced.
    /// </summary>
    private static void ReadExifResolution(BinaryReaderSource A_0, ref System.Drawing.PointF A_1)
    {
        long a = A_0.GetStream().Position;
        ushort b = A_0.ReadUInt16();
        string c = new string(A_0.ReadChars(6));
        if ((c.StartsWith(PdfNamedAction.DecryptString("9glwdFqX7uP3QCOBRbXxGg", 16)) == true))
        {
            MetafileImage d = new MetafileImage(A_0);
            if ((d.GetDpiX() > 0))
            {
                if ((d.GetDpiY() > 0))
                {
                    A_1 = new System.Drawing.PointF(((float)(d.GetDpiX())), ((float)(d.GetDpiY())));
                }
            }
        }

        A_0.GetStream().Position = (a + b);
    }

    /// <summary>
    /// Skips bytes until one with all low 8 bits set, then joins it with the next byte. For
    /// example, bytes 18, 255, 192 give (255 &lt;&lt; 8) | 192 = 65472.
    /// </summary>
    private static ushort ReadMarker(BinaryReaderSource A_0)
    {
        short a;
        do
        {
            a = A_0.ReadByteValue();
        }
        while (((a & 255) != 255));

        short b = A_0.ReadByteValue();
        return ((ushort)(((ushort)((a << 8)) 
                    | ((ushort)(b)))));
    }

    public static ImageInfo GetTiffInfo(byte[] A_0)
    {
        return GetTiffInfo(new System.IO.MemoryStream(A_0));
    }

    /// <summary>
    /// Width, height and both dpi values come from the MetafileImage parsed from the stream.
    /// </summary>
    public static ImageInfo GetTiffInfo(Stream A_0)
    {
        MetafileImage a = new MetafileImage(A_0);
        return ImageInfo.Create(a.GetWidth(), a.GetHeight(), a.GetDpiX(), a.GetDpiY());
    }

    public static ImageInfo GetMetafileInfo(byte[] A_0)
    {
        return GetMetafileInfo(new MemoryStream(A_0));
    }

    /// <summary>
    /// The size is truncated to whole units; the dpi values come from the same parsed context.
    /// </summary>
    public static ImageInfo GetMetafileInfo(Stream A_0)
    {
        DocumentContext2 a = new DocumentContext2(A_0);
        SizeF b = a.GetSize();
        return ImageInfo.Create(((int)(b.Width)), ((int)(a.GetSize().Height)), a.GetDpiX(), a.GetDpiY());
    }

    public static ImageInfo GetPictInfo(byte[] A_0)
    {
        MemoryStream a = new MemoryStream(A_0);
        try
        {
            return GetPictInfo(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Skips one word, then reads four big-endian words by swapping bytes. The first size value is
    /// the fourth word minus the second, and the second is the third word minus the first. For
    /// example, words 0, 0, 300, 400 give 400 and 300.
    /// </summary>
    public static ImageInfo GetPictInfo(Stream A_0)
    {
        BinaryReader a = new BinaryReader(A_0);
        a.ReadUInt16();
        int b = UnitConverter.SwapBytes(a.ReadUInt16());
        int c = UnitConverter.SwapBytes(a.ReadUInt16());
        int d = UnitConverter.SwapBytes(a.ReadUInt16());
        int e = UnitConverter.SwapBytes(a.ReadUInt16());
        int f = MathUtil2.Round(((double)((e - c))));
        int g = MathUtil2.Round(((double)((d - b))));
        return ImageInfo.Create(c, b, e, d, f, g);
    }

    /// <summary>
    /// Prepends a 22-byte placeable header: two key words, a zero handle, four bounds, units per
    /// inch, two zero reserved words and a checksum. The checksum is the XOR of the preceding
    /// 16-bit words; the zero words are left out because they do not change an XOR. The two key
    /// words, read back as one little-endian uint, give 39622 × 65536 + 52695 = 2596720087, the
    /// value IsPlaceableWmf expects.
    /// </summary>
    public static byte[] AddPlaceableHeader(byte[] A_0, ImageInfo A_1)
    {
        MemoryStream a = new MemoryStream();
        try
        {
            BinaryWriter b = new BinaryWriter(a, System.Text.Encoding.Unicode);
            int c = 0;
            b.Write(((ushort)(52695)));
            c = (c ^ 52695);
            b.Write(((ushort)(39622)));
            c = (c ^ 39622);
            b.Write(((short)(0)));
            b.Write(((short)(A_1.GetLeft())));
            c = (c ^ A_1.GetLeft());
            b.Write(((short)(A_1.GetTop())));
            c = (c ^ A_1.GetTop());
            b.Write(((short)(A_1.GetRight())));
            c = (c ^ A_1.GetRight());
            b.Write(((short)(A_1.GetBottom())));
            c = (c ^ A_1.GetBottom());
            b.Write(((short)(A_1.GetUnitsPerInch())));
            c = (c ^ ((int)(A_1.GetUnitsPerInch())));
            b.Write(((short)(0)));
            b.Write(((short)(0)));
            b.Write(((ushort)(c)));
            b.Write(A_0);
            byte[] d = a.ToArray();
            return d;
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Drops the 22 bytes AddPlaceableHeader writes; input without the placeable key is returned as
    /// the same array.
    /// </summary>
    public static byte[] RemovePlaceableHeader(byte[] A_0)
    {
        if (IsPlaceableWmf(A_0))
        {
            byte[] a = new byte[(A_0.Length - 22)];
            System.Array.Copy(A_0, 22, a, 0, a.Length);
            return a;
        }

        return A_0;
    }

    /// <summary>
    /// Wraps a BMP file in a WMF. After the file and info headers are read, the stream steps back
    /// 40 bytes, so the copied block holds the info header, palette and pixels, which is the file
    /// minus its first 14 bytes. That step-back assumes a 40-byte info header. Every record begins
    /// with its size in 16-bit words and a function number.
    /// </summary>
    public static byte[] ConvertBmpToWmf(byte[] A_0)
    {
        MemoryStream a = new MemoryStream(A_0);
        BinaryReader b = new BinaryReader(a);
        DibHeader c = new DibHeader();
        c.Read(b);
        PlaceableHeader d = new PlaceableHeader();
        d.Read(b);
        a.Seek(-40, SeekOrigin.Current);
        byte[] e = new byte[(A_0.Length - 14)];
        a.Read(e, 0, e.Length);
        // The size of the DIB record in 16-bit words is the 26 bytes of fixed fields plus the
        // data, rounded up. For example, 101 data bytes give (101 + 27) / 2 = 64 words = 128
        // bytes, and the odd-length pad byte below fills the last one.
        int f = ((e.Length + 27) 
                    / 2);
        System.IO.MemoryStream g = new System.IO.MemoryStream();
        System.IO.BinaryWriter h = new System.IO.BinaryWriter(g);
        h.Write(((ushort)(1)));
        h.Write(((ushort)(9)));
        h.Write(((ushort)(768)));
        // The total file size in words is the 9-word header plus records of 4, 5, 5, 3 and 4
        // words, the DIB record, and then 4 and 3 words. That is 9 + 28 + f, written as 30 + f +
        // 7.
        h.Write(((uint)((30 
                        + (f 
                        + (4 + 3))))));
        h.Write(((ushort)(0)));
        h.Write(((uint)(f)));
        h.Write(((ushort)(0)));
        h.Write(((uint)(4)));
        h.Write(((ushort)(259)));
        h.Write(((ushort)(8)));
        h.Write(((uint)(5)));
        h.Write(((ushort)(523)));
        h.Write(((ushort)(0)));
        h.Write(((ushort)(0)));
        h.Write(((uint)(5)));
        h.Write(((ushort)(524)));
        // The window extent is written height + 1 first, then width + 1, matching the
        // height-before-width order of the source and destination sizes in the DIB record.
        h.Write(((ushort)((d.Height + 1))));
        h.Write(((ushort)((d.Width + 1))));
        h.Write(((uint)(3)));
        h.Write(((ushort)(30)));
        h.Write(((uint)(4)));
        h.Write(((ushort)(263)));
        h.Write(((ushort)(4)));
        h.Write(((uint)(f)));
        h.Write(((ushort)(2881)));
        h.Write(((uint)(13369376)));
        h.Write(((ushort)(d.Height)));
        h.Write(((ushort)(d.Width)));
        h.Write(((ushort)(0)));
        h.Write(((ushort)(0)));
        h.Write(((ushort)(d.Height)));
        h.Write(((ushort)(d.Width)));
        h.Write(((ushort)(0)));
        h.Write(((ushort)(0)));
        h.Write(e);
        // Records must end on a 16-bit boundary, so an odd-length block gets one zero byte, which
        // the rounding in f already counted.
        if (DataUtils.IsOddValue(((long)(e.Length))))
        {
            h.Write(((byte)(0)));
        }

        h.Write(((uint)(4)));
        h.Write(((ushort)(295)));
        h.Write(((ushort)(65535)));
        h.Write(((uint)(3)));
        h.Write(((ushort)(0)));
        h.Close();
        byte[] i = g.ToArray();
        return i;
    }

    /// <summary>
    /// Writes a WMF with only the header and the fixed leading records. The 26-word size is 9 for
    /// the header plus records of 4, 5, 5 and 3 words, and the largest record is 5 words. The two
    /// arguments are written, each plus one, in the order given.
    /// </summary>
    public static byte[] CreateEmptyWmf(int A_0, int A_1)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream();
        System.IO.BinaryWriter b = new System.IO.BinaryWriter(a);
        b.Write(((ushort)(1)));
        b.Write(((ushort)(9)));
        b.Write(((ushort)(768)));
        b.Write(((uint)(26)));
        b.Write(((ushort)(0)));
        b.Write(((uint)(5)));
        b.Write(((ushort)(0)));
        b.Write(((uint)(4)));
        b.Write(((ushort)(259)));
        b.Write(((ushort)(8)));
        b.Write(((uint)(5)));
        b.Write(((ushort)(523)));
        b.Write(((ushort)(0)));
        b.Write(((ushort)(0)));
        b.Write(((uint)(5)));
        b.Write(((ushort)(524)));
        b.Write(((ushort)((A_0 + 1))));
        b.Write(((ushort)((A_1 + 1))));
        b.Write(((uint)(3)));
        b.Write(((ushort)(0)));
        b.Close();
        byte[] c = a.ToArray();
        return c;
    }

    public static Graphics CreateGraphics(Image A_0)
    {
        Graphics a = Graphics.FromImage(A_0);
        return a;
    }

    /// <summary>
    /// Compares the pixel count with 20971520 (20 × 1024 × 1024). For example, 5000×4000 =
    /// 20,000,000 passes, and 5000×5000 = 25,000,000 is too large.
    /// </summary>
    public static bool IsTooLarge(int A_0, int A_1)
    {
        return ((A_0 * A_1) 
                    > 20971520);
    }

    /// <summary>
    /// 3780 pixels per metre / 39.37 ≈ 96.01 dpi.
    /// </summary>
    internal static double PixelsPerMeterToDpi(long A_0)
    {
        return (A_0 / InchesPerMeter);
    }

    /// <summary>
    /// The result is truncated, so 96 dpi gives 3779.53, which becomes 3779 and not 3780.
    /// </summary>
    internal static int DpiToPixelsPerMeter(double A_0)
    {
        return ((int)((A_0 * InchesPerMeter)));
    }

    /// <summary>
    /// Text is extracted only from WMF and EMF data; every other format returns null, not an empty
    /// collection.
    /// </summary>
    public static System.Collections.Specialized.StringCollection ExtractText(byte[] A_0)
    {
        FileFormat a = GetFileFormat(A_0);
        switch (a) 
        {
            case FileFormat.Wmf:
                return TextMetafileReader.ReadText(A_0);
            case FileFormat.Emf:
                return EmfTextReader.ReadText(A_0);
        }

        return null;
    }

    public static bool IsTiff(byte[] A_0)
    {
        return MetafileImage.IsValid(A_0);
    }

    public static bool IsTiff(Stream A_0)
    {
        return MetafileImage.IsValid(A_0);
    }

    public static bool IsJpeg(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsJpeg(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Matches when the first little-endian 16-bit word equals 55551. Two bytes are read from the
    /// current position.
    /// </summary>
    public static bool IsJpeg(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        uint b = a.ReadUInt16();
        if ((b != 55551))
        {
            return false;
        }

        return true;
    }

    public static bool IsPng(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsPng(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Both of the first two little-endian uints must match fixed values, which covers the 8-byte
    /// signature.
    /// </summary>
    public static bool IsPng(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        uint b = a.ReadUInt32();
        if ((b != 1196314761))
        {
            return false;
        }

        uint c = a.ReadUInt32();
        if ((c != 169478669))
        {
            return false;
        }

        return true;
    }

    public static bool IsBmp(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsBmp(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Checks the 2-byte type, then rejects a file whose pixel-data offset lies past a stated
    /// non-zero file size. A 12-byte info header is the core form, with 16-bit width and height
    /// read as one uint. Any other header must be at least 16 bytes and has 32-bit width and
    /// height. Planes must be 1, and the bit count must be 1, 4, 8, 16, 24 or 32.
    /// </summary>
    public static bool IsBmp(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        uint b = a.ReadUInt16();
        if ((b != 19778))
        {
            return false;
        }

        uint c = a.ReadUInt32();
        a.ReadUInt32();
        uint d = a.ReadUInt32();
        if (((c != 0) 
                    && (d > c)))
        {
            return false;
        }

        uint e = a.ReadUInt32();
        bool f = (e == 12);
        if (((f == false) 
                    && (e < 16)))
        {
            return false;
        }

        if ((f == false))
        {
            a.ReadInt32();
            a.ReadInt32();
        }
        else
        {
            a.ReadUInt32();
        }

        uint g = a.ReadUInt16();
        if ((g != 1))
        {
            return false;
        }

        uint h = a.ReadUInt16();
        if ((h == 1))
        {
            return true;
        }

        if ((h == 4))
        {
            return true;
        }

        if ((h == 8))
        {
            return true;
        }

        if ((h == 16))
        {
            return true;
        }

        if ((h == 24))
        {
            return true;
        }

        if ((h == 32))
        {
            return true;
        }

        return false;
    }

    public static bool IsGif(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsGif(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Masks the first four bytes down to the low three, so only the first three bytes of the file
    /// are compared.
    /// </summary>
    public static bool IsGif(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        int b = (a.ReadInt32() & 16777215);
        return (b == 4606279);
    }

    public static bool IsPict(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsPict(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Skips five words, then reads a big-endian word. The value 273 matches on its own. The value
    /// 17 matches only if the next big-endian word is 767. Anything else fails.
    /// </summary>
    public static bool IsPict(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        a.ReadUInt16();
        a.ReadUInt16();
        a.ReadUInt16();
        a.ReadUInt16();
        a.ReadUInt16();
        int b = UnitConverter.SwapBytes(a.ReadUInt16());
        if ((b == 273))
        {
            return true;
        }

        if ((b != 17))
        {
            return false;
        }

        int c = UnitConverter.SwapBytes(a.ReadUInt16());
        return (c == 767);
    }

    /// <summary>
    /// Treats data as a bare DIB when its first 16-bit word is 40; no file header is expected.
    /// </summary>
    public static bool IsDib(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            System.IO.BinaryReader b = new System.IO.BinaryReader(a);
            uint c = b.ReadUInt16();
            return (c == 40);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    public static bool IsWmf(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsWmf(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Needs at least the 18-byte header. The first two shorts must be 0 or 1 and then 9. The
    /// middle fields are skipped, and the final short must be 0.
    /// </summary>
    public static bool IsWmf(Stream A_0)
    {
        if ((A_0.Length < 18))
        {
            return false;
        }

        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        int b = a.ReadInt16();
        if (((b != 0) 
                    && (b != 1)))
        {
            return false;
        }

        int c = a.ReadInt16();
        if ((c != 9))
        {
            return false;
        }

        a.ReadInt16();
        a.ReadInt32();
        a.ReadInt16();
        a.ReadInt32();
        int d = a.ReadInt16();
        if ((d != 0))
        {
            return false;
        }

        return true;
    }

    public static bool IsPlaceableWmf(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsPlaceableWmf(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// Only the 4-byte key and the zero handle word after it are checked; the bounds and checksum
    /// are not verified.
    /// </summary>
    public static bool IsPlaceableWmf(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        uint b = a.ReadUInt32();
        if ((b != 2596720087))
        {
            return false;
        }

        int c = a.ReadInt16();
        if ((c != 0))
        {
            return false;
        }

        return true;
    }

    public static bool IsAnyWmf(byte[] A_0)
    {
        if (IsWmf(A_0))
        {
            return true;
        }

        return IsPlaceableWmf(A_0);
    }

    public static bool IsEmf(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsEmf(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// The first uint must be 1 and the uint at absolute offset 40 must match a fixed value.
    /// Because of that absolute seek, the EMF must start at stream position 0.
    /// </summary>
    public static bool IsEmf(Stream A_0)
    {
        System.IO.BinaryReader a = new System.IO.BinaryReader(A_0);
        uint b = a.ReadUInt32();
        if ((b != 1))
        {
            return false;
        }

        a.BaseStream.Position = 40;
        uint c = a.ReadUInt32();
        if ((c != 1179469088))
        {
            return false;
        }

        return true;
    }

    public static bool IsMetafile(FileFormat A_0)
    {
        switch (A_0) 
        {
            case FileFormat.Wmf:
            case FileFormat.Emf:
                return true;
        }

        return false;
    }

    public static bool IsMetafile(byte[] A_0)
    {
        return IsMetafile(GetFileFormat(A_0));
    }

    /// <summary>
    /// The four bytes are only peeked, and the result is handed to the array overload.
    /// </summary>
    public static bool IsPdf(Stream A_0)
    {
        return IsPdf(DataUtils.PeekBytes(A_0, 4));
    }

    /// <summary>
    /// A null array returns false. Callers must pass at least four bytes, or indexing throws;
    /// inside GetFileFormat that exception is caught and gives Unknown. All four bytes must equal
    /// the fixed values.
    /// </summary>
    public static bool IsPdf(byte[] A_0)
    {
        if ((A_0 == null))
        {
            return false;
        }

        if ((A_0[0] != 37))
        {
            return false;
        }

        if ((A_0[1] != 80))
        {
            return false;
        }

        if ((A_0[2] != 68))
        {
            return false;
        }

        return (A_0[3] == 70);
    }

    public static bool IsSvg(byte[] A_0)
    {
        System.IO.MemoryStream a = new System.IO.MemoryStream(A_0);
        try
        {
            return IsSvg(a);
        }
        finally
        {
            if ((a != null))
            {
                a.Dispose();
            }
        }
    }

    /// <summary>
    /// ImageStreamChecker reads a header from the stream, and the result depends only on whether
    /// that header contains the given text.
    /// </summary>
    public static bool IsSvg(Stream A_0)
    {
        ImageStreamChecker a = new ImageStreamChecker(A_0);
        a.ReadHeader();
        if ((a.Contains(".png") == true))
        {
            return true;
        }

        return a.Contains(".png");
    }
}
