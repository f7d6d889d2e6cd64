/*
 * Reads only the start of a seekable image stream to work out its format and pixel size, then
 * keeps a full copy of the stream's bytes. The constructor runs analyzeFormat, which tries each
 * signature test in a fixed order and, on the first match, calls the matching size extractor.
 * Every test and extractor shares one stream position: each rewinds to byte zero through Seek and
 * then reads forward with small little-endian helpers. Width, height and format are stored in
 * fields that the properties expose read-only, and Dispose releases both the byte copy and the
 * source stream.
 */
using System;
using System.IO;
using System.Drawing;
using WelriTec.Documents;

internal class ImageHeaderReader : IDisposable
{
    /// <summary>
    /// Compared with the first four characters of the six-character header that IsGif reads.
    /// </summary>
    private const string GIF_MAGIC = "GIF8";
    /// <summary>
    /// Checked against the third header byte in IsTiff.
    /// </summary>
    private const int TIFF_MAGIC = 42;
    private Stream m_source;
    private int m_heightInPixels;
    private int m_widthInPixels;
    private ImageFormat m_imageFormat;
    private byte[] m_imageData;
    private float m_horizontalResolution;


    public int Width
    {
        get { return m_widthInPixels; }
    }

    public int Height
    {
        get { return m_heightInPixels; }
    }

    public ImageFormat Format
    {
        get { return m_imageFormat; }
    }

    public Size Size
    {
        // Builds a new Size from the stored width and height on each read.
        get { return new Size(m_widthInPixels, m_heightInPixels); }
    }

    internal byte[] RawBytes
    {
        get { return m_imageData; }
    }

    /// <summary>
    /// Returns the same field as Format.
    /// </summary>
    public ImageFormat DetectedFormat
    {
        get { return m_imageFormat; }
    }

    public float Resolution
    {
        get { return m_horizontalResolution; }
    }

    public bool IsMetafile
    {
        // True only when the metafile test matched, which sets either Emf or Wmf.
        get { return DetectedFormat == ImageFormat.Emf || DetectedFormat == ImageFormat.Wmf; }
    }

    /// <summary>
    /// Fixed eight-byte signature that IsPng compares byte by byte against the stream start.
    /// </summary>
    private byte[] PngMagic = new byte[] { 137, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 };

    private byte[] JpegMagic = new byte[] { 255, 216 };

    private byte[] BmpMagic = new byte[] { (byte)'B', (byte)'M' };

    private byte[] TiffLittleEndianMagic = new byte[] { (byte)'I', (byte)'I' };

    private byte[] TiffBigEndianMagic = new byte[] { (byte)'M', (byte)'M' };

    /// <summary>
    /// The stream must be readable and seekable because detection rewinds it many times; the stream
    /// is kept and later disposed by Dispose.
    /// </summary>
    public ImageHeaderReader(Stream source)
    {
        if (!source.CanRead)
            throw new ArgumentException("Source stream must be seekable.");

        if (!source.CanSeek)
            throw new ArgumentException("Source stream must be seekable.");

        m_source = source;

        analyzeFormat();

        // A stream that matches no signature leaves the format as Undefined and is rejected here.
        if (m_imageFormat == ImageFormat.Undefined)
            throw new ArgumentException("Source stream must be image.");
    }

    /// <summary>
    /// Leaves every field at its default, so no stream is read and the format stays at its default
    /// value.
    /// </summary>
    internal ImageHeaderReader()
    {

    }

    /// <summary>
    /// Tests run in this order and the first match wins, so a stream that fits several signatures
    /// is classed by the earliest test.
    /// </summary>
    private void analyzeFormat()
    {
        if (IsPng() == true)
        {
            m_imageFormat = ImageFormat.Png;
            ExtracPngSize();
        }
        else if (IsJpeg() == true)
        {
            m_imageFormat = ImageFormat.Jpeg;
            ExtractJpegSize();
        }
        else if (IsGif() == true)
        {
            m_imageFormat = ImageFormat.Gif;
            ExtractGifSize();
        }
        else if (IsWindowsMetafile() == true)
        {
            // IsWindowsMetafile has already set Emf or Wmf, so no format is assigned in this
            // branch.
            ExtractVmlEmfSize();
        }
        else if (IsIcon() == true)
        {
            m_imageFormat = ImageFormat.Icon;
            ExtractIconSize();
        }
        else if (IsBmp() == true)
        {
            m_imageFormat = ImageFormat.Bmp;
            ExtractBmpSize();
        }
        else if (IsTiff() == true)
        {
            m_imageFormat = ImageFormat.Tiff;
            ExtractTiffSize();
        }

        if (m_imageFormat != ImageFormat.Undefined)
        {
            // After detection the whole stream, from byte zero to its length, is copied into
            // RawBytes.
            Seek(0, SeekOrigin.Begin);
            m_imageData = new byte[m_source.Length];
            m_source.Read(m_imageData, 0, m_imageData.Length);
        }
    }

    private bool IsTiff()
    {
        Seek(0, SeekOrigin.Begin);
        byte[] buff = new byte[3];
        m_source.Read(buff, 0, buff.Length);
        bool isTiff = (buff[0] == TiffLittleEndianMagic[0] && buff[1] == TiffLittleEndianMagic[1])
            || (buff[0] == TiffBigEndianMagic[0] && buff[1] == TiffBigEndianMagic[1]);
        return isTiff && buff[2] == TIFF_MAGIC;
    }

    private bool IsBmp()
    {
        byte[] buff = new byte[BmpMagic.Length];
        Seek(0, SeekOrigin.Begin);
        for (int i = 0; i < buff.Length; i++)
        {
            // ReadByte returns -1 at the end of the stream, which never equals a signature byte,
            // so a short stream fails the test.
            if (BmpMagic[i] != m_source.ReadByte())
            {
                return false;
            }
        }
        return true;
    }

    private void ExtractBmpSize()
    {
        // Skips the 14-byte file header and a 4-byte value, then reads width and height as
        // little-endian 32-bit integers at offsets 18 and 22.
        Seek(0, SeekOrigin.Begin);
        byte[] buff = new byte[14];
        m_source.Read(buff, 0, 14);
        ReadInt32();
        m_widthInPixels = ReadInt32();
        m_heightInPixels = ReadInt32();
    }

    private bool IsIcon()
    {
        Seek(0, SeekOrigin.Begin);
        // Matches when the first two little-endian words are 0 and then 1.
        int reserved = ReadWord();
        int type = ReadWord();
        return reserved == 0 && type == 1;
    }

    private bool IsPng()
    {
        Seek(0, SeekOrigin.Begin);
        for (int i = 0; i < PngMagic.Length; i++)
        {
            if (PngMagic[i] != m_source.ReadByte())
            {
                return false;
            }
        }
        return true;
    }

    private bool IsJpeg()
    {
        Seek(0, SeekOrigin.Begin);
        for (int i = 0; i < JpegMagic.Length; i++)
        {
            if (JpegMagic[i] != m_source.ReadByte())
            {
                return false;
            }
        }
        return true;
    }

    private bool IsGif()
    {
        //GIF8
        Seek(0, SeekOrigin.Begin);

        string string6 = ReadString(6);

        return string6.StartsWith(GIF_MAGIC);
    }

    private bool IsWindowsMetafile()
    {
        Seek(0, SeekOrigin.Begin);
        // A first little-endian 32-bit value of 1 marks the stream as Emf.
        if (ReadInt32() == 1)
        {
            m_imageFormat = ImageFormat.Emf;
            return true;
        }
        Seek(0, SeekOrigin.Begin);
        // Otherwise a fixed 32-bit key marks it as Wmf; both branches set the format as a side
        // effect before returning.
        if (ReadInt32() == unchecked((int)0x9AC6CDD7))
        {
            m_imageFormat = ImageFormat.Wmf;
            return true;
        }
        return false;
    }

    private void ExtracPngSize()
    {
        Seek(0, SeekOrigin.Begin);

        // Width and height come from decoding the stream with System.Drawing rather than from
        // parsing the header.
        Bitmap bitmap = new Bitmap(m_source);

        m_widthInPixels = bitmap.Width;
        m_heightInPixels = bitmap.Height;
    }

    private void ExtractJpegSize()
    {
        Seek(0, SeekOrigin.Begin);

        Bitmap bitmap = new Bitmap(m_source);

        m_widthInPixels = bitmap.Width;
        m_heightInPixels = bitmap.Height;


    }

    /// <summary>
    /// No rewind here: IsGif has just read six bytes, so width and height are the little-endian
    /// 16-bit values at offsets 6 and 8.
    /// </summary>
    private void ExtractGifSize()
    {
        m_widthInPixels = ReadInt16();
        m_heightInPixels = ReadInt16();
    }

    private void ExtractIconSize()
    {
        // Skips the six-byte header and reads width and height as single bytes from the first
        // directory entry.
        Seek(0, SeekOrigin.Begin);
        byte[] buff = new byte[6];
        m_source.Read(buff, 0, buff.Length);
        m_widthInPixels = m_source.ReadByte();
        m_heightInPixels = m_source.ReadByte();
    }

    private void ExtractVmlEmfSize()
    {
        Seek(0, SeekOrigin.Begin);
        if (m_imageFormat == ImageFormat.Emf)
        {
            // For Emf, width and height are the 32-bit values at offsets 16 and 20.
            byte[] buff = new byte[16];
            m_source.Read(buff, 0, 16);
            this.m_widthInPixels = ReadInt32();
            this.m_heightInPixels = ReadInt32();
        }
        else if (Format == ImageFormat.Wmf)
        {
            // For Wmf, they are the signed 16-bit values at offsets 10 and 12.
            byte[] buff = new byte[10];
            m_source.Read(buff, 0, 10);

            this.m_widthInPixels = ReadSignedInt16();
            this.m_heightInPixels = ReadSignedInt16();
        }

    }

    private void ExtractTiffSize()
    {
        int TAG_IMAGE_WIDTH = 256;
        int TAG_IMAGE_LENGTH = 257;
        // The first directory's offset is the 32-bit value at byte 4; the two bytes skipped at
        // that offset hold the entry count.
        m_source.Position = 4;
        int ifdOffset = ReadInt32();
        if (ifdOffset > m_source.Length)
        {
            throw new Exception("Did not find tag :256 (ImageWidth) for image");
        }
        m_source.Position = ifdOffset + 2;
        // Each pass reads a 12-byte entry: tag, type, count and value. The scan ends at the stream
        // end or at the first other tag seen after the height is set.
        while (m_source.Position < m_source.Length)
        {
            int tag = ReadInt16();
            ReadInt16();
            ReadInt32();
            int value = ReadInt32();
            if (tag == TAG_IMAGE_WIDTH)
            {
                this.m_widthInPixels = value;
            }
            else if (tag == TAG_IMAGE_LENGTH)
            {
                this.m_heightInPixels = value;
            }
            else if (m_heightInPixels != 0)
            {
                return;
            }
        }
    }

    private int ReadInt32BE()
    {
        byte[] buff = new byte[4];
        m_source.Read(buff, 0, 4);
        return (buff[0] << 24) + (buff[1] << 16) + (buff[2] << 8) + (buff[3] << 0);
    }

    private int ReadInt32()
    {
        byte[] buff = new byte[4];
        m_source.Read(buff, 0, 4);
        // Little-endian: bytes 01 02 00 00 give 1 + 2×256 = 513.
        return (buff[0] << 0) + (buff[1] << 8) + (buff[2] << 16) + (buff[3] << 24);
    }

    private int ReadInt16BE()
    {
        byte[] buff = new byte[2];
        m_source.Read(buff, 0, 2);
        return (buff[0] << 8) + (buff[1] << 0);
    }

    private int ReadInt16()
    {
        byte[] buff = new byte[2];
        m_source.Read(buff, 0, 2);
        return (buff[0] << 0) + (buff[1] << 8);
    }

    private int ReadWord()
    {
        int low = m_source.ReadByte();
        // The mask keeps the result within 0 to 65535.
        return (low + (m_source.ReadByte() << 8)) & 0xFFFF;
    }

    private int ReadSignedInt16()
    {
        int rt = ReadWord();
        // Converts to signed: 0xFFFE (65534) becomes 65534 − 65536 = −2.
        if (rt > 0X7FFF)
        {
            rt -= 0X10000;
        }
        return rt;
    }

    private string ReadString(int length)
    {
        char[] chars = new char[length];
        int read = 0;
        while (read < length)
        {
            // Each byte becomes one char directly, so a byte of 71 gives the character 'G'.
            chars[read] = (char)m_source.ReadByte();
            read++;
        }
        return new string(chars);
    }

    private void Seek(long offset, SeekOrigin origin)
    {
        // Every caller uses this to return to byte zero before reading a header.
        m_source.Position = 0;
    }

    internal static ImageHeaderReader Create(MemoryStream stream)
    {
        return new ImageHeaderReader(stream);
    }

    internal void Initialize(MemoryStream stream, ImageFormat format)
    {

    }

    /// <summary>
    /// Disposes the source stream, so the caller must not use it after this reader is disposed.
    /// </summary>
    public void Dispose()
    {
        m_imageData = null;
        if (m_source != null)
        {
            m_source.Dispose();
            m_source = null;
        }
    }
}

internal sealed class PictureFileCalriRiaor : ImageHeaderReader
{
    /// <summary>
    /// Chains to the parameterless base constructor, so no detection runs on the given stream.
    /// </summary>
    public PictureFileCalriRiaor(Stream source)
    { }

    public BoundsProvider GetImageInfo()
    {
        return null;
    }
}
