/*
 * Reads the box structure at the start of the image data to learn its width, height, component
 * count and bits per component, and writes those values as stream properties when saved. Every
 * constructor ends in the stream constructor, which copies the data into the PdfStream and then
 * calls ParseHeader once. ParseHeader reads big-endian fields through ReadBigEndian and
 * ReadBoxHeader, and its finally block closes the source stream whether or not parsing succeeds.
 * Two layouts are accepted: a boxed layout that opens with a 12-byte signature box, and a bare
 * layout that opens with a fixed marker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// Represents a JPEG 2000 image.
/// </summary>
internal sealed class ChunkedImage : PdfImage
{
    /// <summary>
    /// ParseHeader treats a first length value equal to this as the boxed layout. Any other first
    /// value must equal CodestreamMarker.
    /// </summary>
    private const int SignatureBoxLength = 12;
    private const int SignatureBoxType = 1783636000;
    private const int SignatureBoxContent = 218793738;
    private const int FileTypeBoxType = 1718909296;
    private const int HeaderBoxType = 1785737832;
    private const int CodestreamBoxType = 1785737827;
    private const int ImageHeaderBoxType = 1768449138;
    private const int BitsPerComponentBoxType = 1651532643;
    private const int ColorSpecificationBoxType = 1668246642;
    private const int CodestreamMarker = -11534511;

    /// <summary>
    /// Used only while parsing; ParseHeader closes it and sets it to null before the constructor
    /// returns.
    /// </summary>
    private Stream m_stream;
    /// <summary>
    /// Holds the length and type of the most recent box header. The length counts the 8 header
    /// bytes, so a box's content is the length minus 8.
    /// </summary>
    private int m_boxLength;
    private int m_boxType;
    private int m_componentCount;
    private List<PixelRow> m_colorSpecs;
    private bool m_isJp2;
    private byte[] m_bitsPerComponentData;
    /// <summary>
    /// Stays -1 in the boxed layout because only the bare-layout branch assigns it, and Save writes
    /// the color space and bit depth only when this is above zero.
    /// </summary>
    private int m_codestreamComponents;
    private float m_width;
    private float m_height;
    private int m_bitsPerComponent;
    private bool m_saved;

    internal override Image GetSourceImage()
    {
        return null;
    }

    public override int GetPixelWidth()
    {
        return (int)m_width;
    }

    public override int GetPixelHeight()
    {
        return (int)m_height;
    }

    public override float GetHorizontalDpi()
    {
        return PdfUnitConvertor.HorizontalDpi;
    }

    public override float GetVerticalDpi()
    {
        return PdfUnitConvertor.VerticalDpi;
    }

    #region constructor

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="fileName">image file path</param>
    public ChunkedImage(string fileName)
    :this(File.ReadAllBytes(fileName))
    {
    }

    /// <summary>
    /// Ctor with image bytes.
    /// </summary>
    /// <param name="bytes"></param>
    public ChunkedImage(byte[] bytes)
    : this(new MemoryStream(bytes))
    {
    }

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="stream"></param>
    public ChunkedImage(Stream stream)
    {
        m_codestreamComponents = -1;
        m_bitsPerComponent = 1;
        m_stream = stream;
        // The data is copied into the PdfStream before ParseHeader runs, because ParseHeader
        // closes m_stream.
        this.Stream = new PdfStream(TextUtilities.CopyToMemory(stream));
        ParseHeader();
    }

    #endregion

    private int ReadBigEndian(int count)
    {
        int result = 0;
        // Builds the value from the most significant byte down; shift << 3 is the bit offset. For
        // example, count 2 with bytes 0x01 and 0x02 gives (1 << 8) + 2 = 258.
        for (int shift = count - 1; shift >= 0; shift--)
        {
            result += m_stream.ReadByte() << (shift << 3);
        }
        return result;
    }

    private void ReadBoxHeader()
    {
        m_boxLength = ReadBigEndian(4);
        m_boxType = ReadBigEndian(4);
        // A length of 1 means an 8-byte length follows. Its upper four bytes must be zero, so only
        // the lower 32 bits are kept, and a zero result is rejected.
        if (m_boxLength == 1)
        {
            if (ReadBigEndian(4) != 0)
            {
                throw new IOException("");
            }
            m_boxLength = ReadBigEndian(4);
            if (m_boxLength == 0)
            {
                throw new ArgumentException("");
            }
        }
        else if (m_boxLength == 0)
        {
            // A length of 0 is rejected here rather than read as a box that runs to the end of the
            // data.
            throw new IOException("");
        }
    }

    private void ParseHeader()
    {
        try
        {
            m_boxLength = ReadBigEndian(4);
            if (m_boxLength == SignatureBoxLength)
            {
                m_isJp2 = true;
                m_boxType = ReadBigEndian(4);
                if (m_boxType != SignatureBoxType)
                {
                    throw new IOException("");
                }
                if (ReadBigEndian(4) != SignatureBoxContent)
                {
                    throw new IOException("");
                }
                ReadBoxHeader();
                if (m_boxType != FileTypeBoxType)
                {
                    throw new IOException("");
                }
                // Skips the file type box's content, which is its length minus the 8 header bytes
                // already read.
                StreamHelper.Skip(m_stream, m_boxLength - 8);
                ReadBoxHeader();
                // Skips boxes until the header box appears; reaching a codestream box first means
                // the header box is absent, which is an error.
                while (m_boxType != HeaderBoxType)
                {
                    if (m_boxType == CodestreamBoxType)
                    {
                        throw new IOException("");
                    }
                    StreamHelper.Skip(m_stream, m_boxLength - 8);
                    ReadBoxHeader();
                }
                // The first box inside the header box must be the image header.
                ReadBoxHeader();
                if (m_boxType != ImageHeaderBoxType)
                {
                    throw new IOException("");
                }
                // Height is read before width, then a 2-byte component count and a 1-byte bit
                // depth; the 3 skipped bytes finish the image header content.
                m_height = ReadBigEndian(4);
                m_width = ReadBigEndian(4);
                m_componentCount = ReadBigEndian(2);
                m_bitsPerComponent = -1;
                m_bitsPerComponent = ReadBigEndian(1);
                StreamHelper.Skip(m_stream, 3);
                ReadBoxHeader();
                // Only the box right after the image header is examined; any other type leaves
                // both the bits-per-component data and the color specs null.
                if (m_boxType == BitsPerComponentBoxType)
                {
                    m_bitsPerComponentData = ReadBoxContent(m_boxLength - 8);
                }
                else if (m_boxType == ColorSpecificationBoxType)
                {
                    do
                    {
                        if (m_colorSpecs == null)
                        {
                            m_colorSpecs = new List<PixelRow>();
                        }
                        m_colorSpecs.Add(ReadColorSpec());
                        // Any exception while reading the next header is discarded, and the loop
                        // then tests whatever box type is stored.
                        try
                        {
                            ReadBoxHeader();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    while (m_boxType == ColorSpecificationBoxType);
                }
            }
            else
            {
                // The bare layout has no boxes, so the first four bytes must equal the marker
                // constant itself.
                if (m_boxLength != CodestreamMarker)
                {
                    throw new IOException("");
                }
                StreamHelper.Skip(m_stream, 4);
                // Reads the four 4-byte values as named, skips 16 bytes, then reads a 2-byte
                // component count; bit depth is fixed at 8 here.
                int x1 = ReadBigEndian(4);
                int y1 = ReadBigEndian(4);
                int x0 = ReadBigEndian(4);
                int y0 = ReadBigEndian(4);
                StreamHelper.Skip(m_stream, 16);
                m_codestreamComponents = ReadBigEndian(2);
                m_bitsPerComponent = 8;
                // The size is the difference of the named coordinates, so x1 = 640 and x0 = 0 give
                // a width of 640.
                m_height = y1 - y0;
                m_width = x1 - x0;
            }
        }
        finally
        {
            // Runs after success or failure, so the source stream is never left open. Errors from
            // Close are ignored.
            if (m_stream != null)
            {
                try
                {
                    m_stream.Close();
                }
                catch
                {
                }
                m_stream = null;
            }
        }
    }

    private PixelRow ReadColorSpec()
    {
        // Starts at 8 because m_boxLength includes the box header, so the remainder computed below
        // covers only unread content.
        int read = 8;
        PixelRow spec = new PixelRow();
        for (int i = 0; i < 3; i++)
        {
            spec.Add(ReadBigEndian(1));
            read++;
        }
        // A first value of 1 is followed by a 4-byte value; otherwise 0 is stored, so every spec
        // holds four entries in the same positions.
        if (spec.GetFirst() == 1)
        {
            spec.Add(ReadBigEndian(4));
            read += 4;
        }
        else
        {
            spec.Add(0);
        }
        // Any content left after the counted fields is kept as raw bytes. For example, a box
        // length of 15 with a first value of 1 counts 8 + 3 + 4 = 15, so no bytes are kept.
        if (m_boxLength - read > 0)
        {
            byte[] bytes = ReadBoxContent(m_boxLength - read);
            spec.SetBytes(bytes);
        }
        return spec;
    }

    private byte[] ReadBoxContent(int length)
    {
        // Rejects negative lengths, and on seekable streams rejects lengths longer than the
        // remaining data, before allocating the buffer.
        if (length < 0 || (m_stream.CanSeek && length > m_stream.Length - m_stream.Position))
        {
            throw new IOException("");
        }
        byte[] bytes = new byte[length];
        m_stream.Read(bytes, 0, length);
        return bytes;
    }

    private int GetComponentCount()
    {
        return m_componentCount;
    }

    private byte[] GetBitsPerComponentData()
    {
        return m_bitsPerComponentData;
    }

    private List<PixelRow> GetColorSpecs()
    {
        return m_colorSpecs;
    }

    private bool IsJp2()
    {
        return m_isJp2;
    }

    /// <summary>
    /// Called by Save after the properties are written. m_stream is normally already null because
    /// ParseHeader closed it.
    /// </summary>
    private void ReleaseResources()
    {
        if (m_stream != null)
        {
            m_stream.Dispose();
            m_stream = null;
        }
        if (m_bitsPerComponentData != null)
        {
            m_bitsPerComponentData = null;
        }
        if (m_colorSpecs != null)
        {
            m_colorSpecs.Clear();
            m_colorSpecs = null;
        }
    }

    internal override void Save()
    {
        // Later calls return at once, so the properties are written and the resources are released
        // only once per instance.
        if (m_saved)
        {
            return;
        }
        this.Stream.SetProperty("", new PdfName2(""));
        this.Stream.SetProperty("", new PdfName2(""));
        this.Stream.SetProperty("", new PdfNumber(Width));
        this.Stream.SetProperty("", new PdfNumber(Height));
        this.Stream.SetProperty("", new PdfName2(""));
        // The color space is picked from the component count: 1, 3 and every other positive count
        // each map to their own name.
        if (m_codestreamComponents > 0)
        {
            switch (m_codestreamComponents)
            {
                case 1:
                    this.Stream.SetProperty("", new PdfName2(""));
                    break;
                case 3:
                    this.Stream.SetProperty("", new PdfName2(""));
                    break;
                default:
                    this.Stream.SetProperty("", new PdfName2(""));
                    break;
            }
            this.Stream.SetProperty("", new PdfNumber(m_bitsPerComponent));
        }
        m_saved = true;
        this.Stream.SetIsEmpty(false);
        // Drops the parsed color specs and bits-per-component data, so the private getters return
        // null after saving.
        ReleaseResources();
    }

    internal override void Save(int mode)
    {
        // The mode argument is ignored; this overload behaves exactly like Save().
        Save();
    }

    /// <summary>
    /// A list of nullable ints with positional getters plus an optional raw byte payload.
    /// ReadColorSpec fills one per color specification box.
    /// </summary>
    internal class PixelRow : List<int?>
    {
        private byte[] m_bytes;

        public int? GetFirst()
        {
            // Each getter returns null when the list is too short to hold that position, instead
            // of throwing.
            if (Count <= 0)
            {
                return null;
            }
            return base[0];
        }

        public int? GetSecond()
        {
            if (Count <= 1)
            {
                return null;
            }
            return base[1];
        }

        public int? GetThird()
        {
            if (Count <= 2)
            {
                return null;
            }
            return base[2];
        }

        public int? GetFourth()
        {
            if (Count <= 3)
            {
                return null;
            }
            return base[3];
        }

        public byte[] GetBytes()
        {
            return m_bytes;
        }

        internal void SetBytes(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public PixelRow()
        {
        }
    }
}
