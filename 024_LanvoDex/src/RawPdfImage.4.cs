/*
 * Reads only the header of an image given as a file, byte array or stream to learn its pixel size,
 * bit depth and, on one path, its channel count, without building a System.Drawing image. The
 * stream constructor first wraps the stream as the PDF content stream and then runs Parse, which
 * reads big-endian fields from the same source and closes it on every exit. Parse follows one of
 * two layouts chosen by the first four bytes: a flat header read directly, or a chain of
 * length-and-tag boxes walked with ReadBoxHeader. Save later writes size and colour fields into
 * the stream's dictionary once and releases what parsing kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Annotations;

internal sealed partial class RawPdfImage : PdfImage
{
    /// <summary>
    /// No raster image is built, so this always returns null.
    /// </summary>
    override internal Image Image
    {
        get
        {
            return null;
        }
    }

    override public int Width
    {
        get
        {
            return pixelWidth;
        }
    }

    override public int Height
    {
        get
        {
            return pixelHeight;
        }
    }

    override public float HorizontalResolution
    {
        get
        {
            return PdfUnitConvertor.chf;
        }
    }

    override public float VerticalResolution
    {
        get
        {
            return PdfUnitConvertor.ᜁ;
        }
    }

    public RawPdfImage(string path)
        : this(System.IO.File.ReadAllBytes(path))
    { }

    public RawPdfImage(byte[] data)
        : this(new MemoryStream(data))
    { }

    /// <summary>
    /// Fields are set before Parse runs; channelCount stays -1 unless the flat-header path reads
    /// it, and Save uses that to decide whether to write colour entries.
    /// </summary>
    public RawPdfImage(Stream stream)
        : base()
    {
        channelCount = -1;
        bitDepth = 1;
        source = stream;
        Stream = new ContentStream(BufferStreams.ᜀ(stream));
        Parse();
    }

    /// <summary>
    /// Builds a big-endian integer from byteCount bytes, most significant first; shift &lt;&lt; 3
    /// is the bit offset, so bytes 00 00 00 0C give 12. With four bytes, a first byte of 0x80 or
    /// more lands in the sign bit and gives a negative int, which is how the negative constant in
    /// Parse can match.
    /// </summary>
    private int ReadInt(int byteCount)
    {
        int value = 0;
        for (int shift = byteCount - 1; shift >= 0; shift--)
        {
            value += source.ReadByte() << (shift << 3);
        }
        return value;
    }

    /// <summary>
    /// Reads an 8-byte header into chunkLength and chunkTag. A length of 1 means an 8-byte length
    /// follows, whose upper four bytes must be zero and whose lower four replace chunkLength, which
    /// then must not be zero. A plain length of 0 is rejected.
    /// </summary>
    private void ReadBoxHeader()
    {
        int key = 2;
        chunkLength = ReadInt(4);
        chunkTag = ReadInt(4);
        if (chunkLength == 1)
        {
            if (ReadInt(4) != 0)
            {
                throw new IOException(Pdf3DRendermode.b("兏媑崪ᑇ⩯", key));
            }
            chunkLength = ReadInt(4);
            if (chunkLength == 0)
            {
                throw new ArgumentException(Pdf3DRendermode.b("兏媑悪", key));
            }
        }
        else if (chunkLength == 0)
        {
            throw new IOException(Pdf3DRendermode.b("兏嬑庪ᑇᥕ", key));
        }
    }

    private void Parse()
    {
        int key = 0;
        try
        {
            chunkLength = ReadInt(4);
            // Any first value other than 12 or the constant below is rejected; 12 selects the box
            // path further down.
            if (chunkLength != 12)
            {
                if (chunkLength != -11534511)
                {
                    throw new IOException(Pdf3DRendermode.b("\u000e丑嬑崪ᑇ⩯カ岅䀇䈉ⱋㄍ", key));
                }
                // Flat-header path: four 4-byte values are read, and each size is a pair's
                // difference, so a = 1024 and c = 0 give a width of 1024.
                sprᩙ.ᜀ(source, 4);
                int a = ReadInt(4);
                int b = ReadInt(4);
                int c = ReadInt(4);
                int d = ReadInt(4);
                sprᩙ.ᜀ(source, 16);
                // Only this path sets channelCount, from a two-byte field, and it fixes bitDepth
                // at 8; the return still runs the finally block that closes source.
                channelCount = ReadInt(2);
                bitDepth = 8;
                pixelHeight = b - d;
                pixelWidth = a - c;
                return;
            }

            // Box path: the first box must carry the expected tag and the expected next four
            // bytes, and the following header must match another tag; chunkLength - 8 is that
            // box's size minus its 8-byte header.
            encoded = true;
            chunkTag = ReadInt(4);
            if (1783636000 != chunkTag)
            {
                throw new IOException(Pdf3DRendermode.b("兏丑嬑崪ᑇ⩯カ岅䀇䈉ⱋㄍ㐏ば㘓㜕㠗㤙㬛㰝㴟ἡ⼣㼥㿧慩楫ㄭ㈯䌱堳圵਷ॹ୻", key));
            }
            if (218793738 != ReadInt(4))
            {
                throw new IOException(Pdf3DRendermode.b("兏丑嬑崪ᑇ⩯カ岅䀇䈉ⱋㄍ㐏ば㘓㜕㠗㤙㬛㰝㴟ἡ⼣㼥㿧慩楫ㄭ㈯䌱堳圵਷ॹ୻", key));
            }
            ReadBoxHeader();
            if (1718909296 != chunkTag)
            {
                throw new IOException(Pdf3DRendermode.b("\u000e丑嬑崪ᑇ⩯カ岅䀇䈉ⱋㄍ", key));
            }
            sprᩙ.ᜀ(source, chunkLength - 8);
            ReadBoxHeader();
            // Walks headers until the wanted tag appears; meeting one other tag first is treated
            // as an error.
            while (1785737832 != chunkTag)
            {
                if (1785737827 == chunkTag)
                {
                    throw new IOException(Pdf3DRendermode.b("兏丑嬑崪ᑇ⩯カ岅䀇䈉ⱋㄍ㐏ば㘓㜕㠗㤙㬛㰝㴟ἡ⼣㼥㿧慩楫ㄭ㈯䌱堳圵਷ॹ୻", key));
                }
                sprᩙ.ᜀ(source, chunkLength - 8);
                ReadBoxHeader();
            }
            ReadBoxHeader();
            if (1768449138 != chunkTag)
            {
                throw new IOException(Pdf3DRendermode.b("\u000e丑嬑崪ᑇ⩯カ岅䀇䈉ⱋㄍ", key));
            }
            // Height is read before width here, then a two-byte flags field and a one-byte bit
            // depth.
            pixelHeight = ReadInt(4);
            pixelWidth = ReadInt(4);
            flags = ReadInt(2);
            bitDepth = -1;
            bitDepth = ReadInt(1);
            sprᩙ.ᜀ(source, 3);
            ReadBoxHeader();
            // One tag stores the body as payload; otherwise each consecutive box with the other
            // tag becomes one NullableIntList in entries, which is created on first use.
            if (chunkTag == 1651532643)
            {
                payload = ReadBoxData(chunkLength - 8);
            }
            else
            {
                while (chunkTag == 1668246642)
                {
                    if (entries == null)
                    {
                        entries = new List<NullableIntList>();
                    }
                    entries.Add(ReadEntry());
                    try
                    {
                        ReadBoxHeader();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        finally
        {
            // Closing here on success and on any exception means source is no longer open after
            // construction; a failing Close is ignored and the field is cleared either way.
            if (source != null)
            {
                try
                {
                    source.Close();
                }
                catch
                {
                }
                source = null;
            }
        }
    }

    private NullableIntList ReadEntry()
    {
        // Starts at 8 to count the box header already read.
        int consumed = 8;
        NullableIntList entry = new NullableIntList();
        for (int i = 0; i < 3; i++)
        {
            entry.Add(ReadInt(1));
            consumed++;
        }
        // When the first byte is 1, a 4-byte value follows; otherwise 0 is added, so each entry
        // holds four numbers. With chunkLength 15 and a first byte of 2, consumed is 11 and the
        // last 4 bytes become the entry's data.
        if (entry.First() == 1)
        {
            entry.Add(ReadInt(4));
            consumed += 4;
        }
        else
        {
            entry.Add(0);
        }
        if (chunkLength - consumed > 0)
        {
            byte[] d = ReadBoxData(chunkLength - consumed);
            entry.SetData(d);
        }
        return entry;
    }

    private byte[] ReadBoxData(int count)
    {
        // Refuses negative counts and, on seekable streams, counts larger than the bytes left.
        if (count < 0 || (source.CanSeek && count > source.Length - source.Position))
        {
            throw new IOException("Invalid box length.");
        }
        byte[] buffer = new byte[count];
        source.Read(buffer, 0, count);
        return buffer;
    }

    private int GetFlags()
    {
        return flags;
    }

    private byte[] GetPayload()
    {
        return payload;
    }

    private List<NullableIntList> GetEntries()
    {
        return entries;
    }

    private bool IsEncoded()
    {
        return encoded;
    }

    /// <summary>
    /// Drops the source if still open, along with the parsed payload and entries; Save calls this
    /// last.
    /// </summary>
    private void ReleaseResources()
    {
        if (source != null)
        {
            source.Dispose();
            source = null;
        }
        if (payload != null)
        {
            payload = null;
        }
        if (entries != null)
        {
            entries.Clear();
            entries = null;
        }
    }

    override internal void Save()
    {
        // disposed makes Save run its body once; later calls return here.
        if (disposed)
        {
            return;
        }
        int key = 5;
        IPdfDictionary dictionary = (IPdfDictionary)Stream;

        dictionary.ᜀ(Pdf3DRendermode.b("t", key), new PdfName(Pdf3DRendermode.b("m_", key)));
        dictionary.ᜀ(Pdf3DRendermode.b("t", key), new PdfName(Pdf3DRendermode.b("m_", key)));
        dictionary.ᜀ(Pdf3DRendermode.b("t", key), new PdfNumber(Width));
        dictionary.ᜀ(Pdf3DRendermode.b("-*6*", key), new PdfNumber(Height));
        dictionary.ᜀ(Pdf3DRendermode.b("t", key), new PdfName(Pdf3DRendermode.b("m_", key)));

        // Colour entries are written only when channelCount was read, which happens only on the
        // flat-header path: counts 1 and 3 each get their own name, and any other count gets a
        // third.
        if (channelCount > 0)
        {
            switch (channelCount)
            {
                case 1:
                    dictionary.ᜀ(Pdf3DRendermode.b("~+7/9-:", key), new PdfName(Pdf3DRendermode.b(".<;,~*,,", key)));
                    break;
                case 3:
                    dictionary.ᜀ(Pdf3DRendermode.b("~+7/9-:", key), new PdfName(Pdf3DRendermode.b("3--9(324,,,,", key)));
                    break;
                default:
                    dictionary.ᜀ(Pdf3DRendermode.b("~+7/9-:", key), new PdfName(Pdf3DRendermode.b("~,:/.//3*)-4", key)));
                    break;
            }
            dictionary.ᜀ(Pdf3DRendermode.b("?4:5.$$", key), new PdfNumber(bitDepth));
        }

        // Set before the stream call and the release, so a second call stops at the check above.
        disposed = true;
        Stream.ᜀ(false);
        ReleaseResources();
    }

    /// <summary>
    /// The parameter is ignored; this does the same as Save().
    /// </summary>
    override internal void Save(int parameter)
    {
        Save();
    }


    internal partial class NullableIntList : List<int?>
    {
        /// <summary>
        /// Each accessor returns null instead of throwing when the list is shorter than its
        /// position; ReadEntry fills four items.
        /// </summary>
        public int? First()
        {
            return Count > 0 ? this[0] : default(int?);
        }

        public int? Second()
        {
            return Count > 1 ? this[1] : null;
        }

        public int? Third()
        {
            return Count > 2 ? this[2] : null;
        }

        public int? Fourth()
        {
            return Count > 3 ? this[3] : default(int?);
        }

        /// <summary>
        /// Holds the box bytes left after the numeric fields, or null when none remained.
        /// </summary>
        public byte[] GetData()
        {
            return data;
        }

        internal void SetData(byte[] value)
        {
            data = value;
        }
    }

}
