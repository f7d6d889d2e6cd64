/*
 * Finds an image's format and pixel size from the first bytes of a seekable stream, then keeps a
 * copy of the whole stream as raw bytes. The constructor runs DetectFormat, which tries each
 * signature test in a fixed order and then calls the size reader for the first match. Every probe
 * rewinds the stream first, so the tests share one stream position and can run one after another.
 * If no test matches, the constructor throws. Dispose releases the stream, so the reader owns the
 * stream it was given.
 */
using System;
using System.Drawing;
using System.IO;

internal class ImageSizeReader : IDisposable
{
    private const string GifSignature = "GIF8";
    private const int TiffMagicNumber = 42;

    private Stream stream;
    private int height;
    private int width;
    private WelriTec.Documents.ImageFormat format;
    private byte[] rawData;
    private float scale;

    private byte[] pngSignature = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
    private byte[] jpegSignature = new byte[] { 0xFF, 0xD8 };
    private byte[] bmpSignature = new byte[] { (byte)66, (byte)77 };
    private byte[] tiffLittleEndianSignature = new byte[] { (byte)73, (byte)73 };
    private byte[] tiffBigEndianSignature = new byte[] { (byte)77, (byte)77 };

    /// <summary>
    /// Both checks come first because detection rewinds and sets Position again and again; a stream
    /// that can't seek or read would fail partway through.
    /// </summary>
    public ImageSizeReader(Stream A_0)
    {
        if (!A_0.CanRead)
        {
            throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        }
        if (!A_0.CanSeek)
        {
            throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        }
        stream = A_0;
        // Fills format, width, height and rawData. If no signature matches, format keeps its
        // initial value and the check below throws.
        DetectFormat();
        if (format == WelriTec.Documents.ImageFormat.Undefined)
        {
            throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        }
    }

    internal ImageSizeReader()
    {
    }

    /// <summary>
    /// The first test that matches wins, so the order matters. The metafile test looks only for a
    /// first 32-bit value of 1 and comes after PNG, JPEG and GIF. The icon test accepts any stream
    /// that starts with a zero word followed by 1. The BMP and TIFF tests run only when the earlier
    /// tests fail.
    /// </summary>
    private void DetectFormat()
    {
        if (IsPng())
        {
            format = WelriTec.Documents.ImageFormat.Png;
            ReadPngSize();
        }
        else if (IsJpeg())
        {
            format = WelriTec.Documents.ImageFormat.Jpeg;
            ReadJpegSize();
        }
        else if (IsGif())
        {
            format = WelriTec.Documents.ImageFormat.Gif;
            ReadGifSize();
        }
        else if (IsMetafileHeader())
        {
            // IsMetafileHeader sets format to Emf or Wmf itself, so there is no assignment here.
            ReadMetafileSize();
        }
        else if (IsIcon())
        {
            format = WelriTec.Documents.ImageFormat.Icon;
            ReadIconSize();
        }
        else if (IsBmp())
        {
            format = WelriTec.Documents.ImageFormat.Bmp;
            ReadBmpSize();
        }
        else if (IsTiff())
        {
            format = WelriTec.Documents.ImageFormat.Tiff;
            ReadTiffSize();
        }

        if (format != WelriTec.Documents.ImageFormat.Undefined)
        {
            // The size readers leave the position anywhere, so the stream is rewound before the
            // whole stream, from offset 0, is copied into rawData.
            this.Reset();
            rawData = new byte[stream.Length];
            stream.Read(rawData, 0, rawData.Length);
        }
    }

    public int Width
    {
        get { return width; }
    }

    public int Height
    {
        get { return height; }
    }

    public WelriTec.Documents.ImageFormat Format
    {
        get { return format; }
    }

    public Size Size
    {
        get { return new Size(width, height); }
    }

    internal byte[] RawData
    {
        get { return rawData; }
    }

    public WelriTec.Documents.ImageFormat DetectedFormat
    {
        get { return format; }
    }

    public float Scale
    {
        get { return scale; }
    }

    public bool IsMetafile
    {
        get
        {
            switch (DetectedFormat)
            {
                case WelriTec.Documents.ImageFormat.Wmf:
                case WelriTec.Documents.ImageFormat.Emf:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Reads three bytes. Either two-byte order mark is accepted, but the third byte must equal 42.
    /// </summary>
    private bool IsTiff()
    {
        this.Reset();
        byte[] header = new byte[3];
        this.stream.Read(header, 0, header.Length);
        bool littleEndian = header[0] == tiffLittleEndianSignature[0] && header[1] == tiffLittleEndianSignature[1];
        bool bigEndian = header[0] == tiffBigEndianSignature[0] && header[1] == tiffBigEndianSignature[1];
        if (!littleEndian && !bigEndian)
        {
            return false;
        }
        if (header[2] != 42)
        {
            return false;
        }
        return true;
    }

    private bool IsBmp()
    {
        this.Reset();
        for (int i = 0; i < bmpSignature.Length; i++)
        {
            if (bmpSignature[i] != this.stream.ReadByte())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The first 14 bytes are skipped. The 32-bit value at offset 14 is read and discarded, and the
    /// width and height are the little-endian int32 values at offsets 18 and 22.
    /// </summary>
    private void ReadBmpSize()
    {
        this.Reset();
        int num = 14;
        byte[] fileHeader = new byte[num];
        this.stream.Read(fileHeader, 0, num);
        this.ReadInt32LittleEndian();
        this.width = this.ReadInt32LittleEndian();
        this.height = this.ReadInt32LittleEndian();
    }

    /// <summary>
    /// Matches when the word at offset 0 is 0 and the word at offset 2 is 1. Both words are read
    /// before either is checked.
    /// </summary>
    private bool IsIcon()
    {
        this.Reset();
        int reserved = this.ReadWord();
        int type = this.ReadWord();
        if (reserved != 0)
        {
            return false;
        }
        if (type != 1)
        {
            return false;
        }
        return true;
    }

    private bool IsPng()
    {
        this.Reset();
        for (int i = 0; i < pngSignature.Length; i++)
        {
            if (pngSignature[i] != this.stream.ReadByte())
            {
                return false;
            }
        }
        return true;
    }

    private bool IsJpeg()
    {
        this.Reset();
        for (int i = 0; i < jpegSignature.Length; i++)
        {
            if (jpegSignature[i] != this.stream.ReadByte())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Leaves the stream at offset 6, and ReadGifSize reads from that position without rewinding.
    /// </summary>
    private bool IsGif()
    {
        this.Reset();
        string header = this.ReadString(6);
        if (!header.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 3)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A first little-endian int32 of 1 selects Emf. Otherwise the stream is rewound and the same
    /// four bytes are compared with the fixed value to select Wmf.
    /// </summary>
    private bool IsMetafileHeader()
    {
        this.Reset();
        if (ReadInt32LittleEndian() == 1)
        {
            this.format = WelriTec.Documents.ImageFormat.Emf;
            return true;
        }
        this.Reset();
        if (ReadInt32LittleEndian() == -1698247209)
        {
            this.format = WelriTec.Documents.ImageFormat.Wmf;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the size by decoding the whole stream with System.Drawing's Bitmap rather than parsing
    /// headers. ReadJpegSize works the same way.
    /// </summary>
    private void ReadPngSize()
    {
        this.Reset();
        Bitmap bitmap = new Bitmap(stream);
        this.width = bitmap.Width;
        this.height = bitmap.Height;
    }

    private void ReadJpegSize()
    {
        this.Reset();
        Bitmap bitmap = new Bitmap(stream);
        this.width = bitmap.Width;
        this.height = bitmap.Height;
    }

    /// <summary>
    /// Reads two unsigned 16-bit little-endian values at offsets 6 and 8. This relies on IsGif
    /// having just read the first six bytes.
    /// </summary>
    private void ReadGifSize()
    {
        this.width = this.ReadUInt16LittleEndian();
        this.height = this.ReadUInt16LittleEndian();
    }

    /// <summary>
    /// Skips the six-byte header and takes single bytes at offsets 6 and 7. The width and height
    /// are therefore in the range 0 to 255.
    /// </summary>
    private void ReadIconSize()
    {
        this.Reset();
        byte[] header = new byte[6];
        this.stream.Read(header, 0, header.Length);
        this.width = this.stream.ReadByte();
        this.height = this.stream.ReadByte();
    }

    /// <summary>
    /// For EMF, the width and height are the int32 values at offsets 16 and 20. For WMF, they are
    /// signed 16-bit values at offsets 10 and 12, so a stored 0xFFFF gives -1.
    /// </summary>
    private void ReadMetafileSize()
    {
        this.Reset();
        byte[] header;
        if (this.format == WelriTec.Documents.ImageFormat.Emf)
        {
            header = new byte[16];
            this.stream.Read(header, 0, header.Length);
            this.width = ReadInt32LittleEndian();
            this.height = ReadInt32LittleEndian();
            return;
        }
        // Only Emf and Wmf reach this method. Any other format returns with the size left
        // unchanged.
        if (Format != WelriTec.Documents.ImageFormat.Wmf)
        {
            return;
        }
        header = new byte[10];
        this.stream.Read(header, 0, header.Length);
        this.width = this.ReadInt16LittleEndian();
        this.height = this.ReadInt16LittleEndian();
    }

    /// <summary>
    /// Reads the 32-bit offset at byte 4 as little-endian and rejects it if it falls outside the
    /// stream.
    /// </summary>
    private void ReadTiffSize()
    {
        int widthTag = 256;
        int heightTag = 257;
        this.stream.Position = 4;
        int offset = this.ReadInt32LittleEndian();
        if (offset < 0 || offset > this.stream.Length)
        {
            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", 14));
        }
        // The + 2 skips the two-byte entry count, which puts the position on the first 12-byte
        // entry.
        this.stream.Position = (long)offset + 2;
        // Each entry is a 2-byte tag, a 2-byte type, a 4-byte count and a 4-byte value. For
        // example, tag 256 with value 640 sets width to 640.
        while (this.stream.Position < this.stream.Length)
        {
            int tag = this.ReadUInt16LittleEndian();
            this.ReadUInt16LittleEndian();
            this.ReadInt32LittleEndian();
            int value = this.ReadInt32LittleEndian();
            if (tag == widthTag)
            {
                this.width = value;
            }
            else if (tag == heightTag)
            {
                this.height = value;
            }
            else if (this.height != 0)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Example: bytes 00 00 01 00 give 256.
    /// </summary>
    private int ReadInt32BigEndian()
    {
        byte[] buffer = new byte[4];
        this.stream.Read(buffer, 0, 4);
        return (buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3];
    }

    /// <summary>
    /// Example: bytes 01 00 00 00 give 1, and bytes 00 01 00 00 give 256.
    /// </summary>
    private int ReadInt32LittleEndian()
    {
        byte[] buffer = new byte[4];
        this.stream.Read(buffer, 0, 4);
        return buffer[0] + (buffer[1] << 8) + (buffer[2] << 16) + (buffer[3] << 24);
    }

    private int ReadUInt16BigEndian()
    {
        byte[] buffer = new byte[2];
        this.stream.Read(buffer, 0, 2);
        return (buffer[0] << 8) + buffer[1];
    }

    private int ReadUInt16LittleEndian()
    {
        byte[] buffer = new byte[2];
        this.stream.Read(buffer, 0, 2);
        return (buffer[0] | buffer[1] << 8);
    }

    /// <summary>
    /// Low byte plus the high byte shifted left by 8, masked to 16 bits. Example: bytes 34 12 give
    /// 0x1234.
    /// </summary>
    private int ReadWord()
    {
        int num = this.stream.ReadByte();
        return (num + (this.stream.ReadByte() << 8) & 65535);
    }

    /// <summary>
    /// Turns the unsigned word into a signed value. Example: 65535 becomes 65535 - 65536 = -1.
    /// </summary>
    private int ReadInt16LittleEndian()
    {
        int num = this.ReadWord();
        if (num > 32767)
        {
            num = num - 65536;
        }
        return num;
    }

    private string ReadString(int A_0)
    {
        char[] chars = new char[A_0];
        for (int i = 0; i < A_0; i++)
        {
            chars[i] = (char)this.stream.ReadByte();
        }
        return new string(chars);
    }

    /// <summary>
    /// Every probe and most size readers start here, because each one assumes offsets counted from
    /// the start of the stream.
    /// </summary>
    private void Reset()
    {
        this.stream.Position = 0;
    }

    /// <summary>
    /// Wraps the public constructor, so an unrecognized stream still throws.
    /// </summary>
    internal static ImageSizeReader Create(MemoryStream A_0)
    {
        return new ImageSizeReader(A_0);
    }

    internal void Prepare(MemoryStream A_0, WelriTec.Documents.ImageFormat A_1)
    {
    }

    /// <summary>
    /// Disposes the stream that was passed in and clears the cached bytes. The null check allows an
    /// instance built with the parameterless constructor, which has no stream.
    /// </summary>
    public void Dispose()
    {
        this.rawData = null;
        if (this.stream != null)
        {
            this.stream.Dispose();
            this.stream = null;
        }
    }
}
