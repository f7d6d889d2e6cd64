/*
 * Reads the header of a JPEG 2000 image, either a JP2 file made of boxes or a bare codestream, and
 * later writes the image dictionary entries for it. The file and byte-array constructors both lead
 * to the stream constructor, which wraps the stream in a ContentStream and calls ReadHeader once.
 * ReadHeader walks the data with ReadInt and ReadBoxHeader, which share the current box length and
 * type in uht and uhu, and records width, height, component data and colour specifications before
 * closing the source stream. Save writes the dictionary once and then drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Represents a JPEG 2000 image.
/// </summary>
internal sealed partial class EmbeddedImage : PdfImage
{
    /// <summary>
    /// The box type constants are four-byte big-endian codes compared against ReadInt(4);
    /// SignatureBoxLength is the fixed total length of the signature box that opens a JP2 file.
    /// </summary>
    private const int SignatureBoxLength = 12;
    private const int SignatureBoxType = 0x6A502020;
    private const int SignatureBoxContent = 0x0D0A870A;
    private const int FileTypeBoxType = 0x66747970;
    private const int HeaderBoxType = 0x6A703268;
    private const int CodestreamBoxType = 0x6A703263;
    private const int ImageHeaderBoxType = 0x69686472;
    private const int BitsPerComponentBoxType = 0x62706363;
    private const int ColourSpecificationBoxType = 0x636F6C72;
    /// <summary>
    /// Cast unchecked because the value exceeds int.MaxValue; ReadInt(4) on the bytes FF 4F FF 51
    /// yields the same negative int, so the comparison in ReadHeader still matches.
    /// </summary>
    private const int CodestreamStart = unchecked((int)0xFF4FFF51);

    /// <summary>
    /// No decoded bitmap is produced for this image type, so callers receive null.
    /// </summary>
    internal override System.Drawing.Image GetBitmap()
    {
        return null;
    }
    /// <summary>
    /// Gets the width of the image.
    /// </summary>
    public override int GetWidth()
    {
        return this.uia;
    }
    /// <summary>
    /// Gets the height of the image.
    /// </summary>
    public override int GetHeight()
    {
        return this.uib;
    }
    /// <summary>
    /// Gets the horizontal resolution, in dots per inch, of the image.
    /// </summary>
    public override float GetHorizontalDpi()
    {
        return PdfUnitConvertor.cme;
    }
    /// <summary>
    /// Gets the vertical resolution, in dots per inch, of the image.
    /// </summary>
    public override float GetVerticalDpi()
    {
        return PdfUnitConvertor.cmg;
    }

    /// <summary>
    /// Construct a Pdf image from file.
    /// </summary>
    /// <param name="filename">A file name.</param>
    public EmbeddedImage(string filename)
        :
        this(File.ReadAllBytes(filename))
    {
    }
    /// <summary>
    /// Construct a Pdf image from byte[].
    /// </summary>
    /// <param name="bytes">Array of bytes.</param>
    public EmbeddedImage(byte[] bytes)
        :
        this(new MemoryStream(bytes))
    {
    }
    /// <summary>
    /// Construct a Pdf image from stream.
    /// </summary>
    /// <param name="stream">A stream.</param>
    public EmbeddedImage(Stream stream)
    {
        // uhz stays -1 unless a bare codestream is parsed, which keeps Save from writing the
        // component-based ColorSpace and BitsPerComponent entries; uic starts at 1.
        uhz = -1;

        uic = 1;
        uhs = stream;
        // The content stream is built before ReadHeader runs, because ReadHeader closes uhs, this
        // same stream object, in its finally block and sets it to null.
        this.Stream = new ContentStream(StreamFactory.pcr(stream));

        ReadHeader();
    }
    /// <summary>
    /// Combines count bytes as a big-endian value; bytes 00 00 00 0C with count 4 give 12. With
    /// count 4, a first byte of 0x80 or more gives a negative int.
    /// </summary>
    private int ReadInt(int count)
    {
        int value = 0;
        for (int shift = count - 1; shift >= 0; shift--)
        {
            value += uhs.ReadByte() << (shift << 3);
        }
        return value;
    }
    /// <summary>
    /// Rejects a negative length and, on seekable streams only, a length larger than the bytes left
    /// after the current position; non-seekable streams are checked for sign alone.
    /// </summary>
    private int CheckBoxDataLength(int length)
    {
        if (length < 0 || (uhs.CanSeek && length > uhs.Length - uhs.Position))
        {
            throw new System.IO.IOException(PdfNamedAction.b("", 7));
        }
        return length;
    }
    /// <summary>
    /// Reads an 8-byte box header into uht (length) and uhu (type). A length of 1 means a 64-bit
    /// length follows; only values whose high 32 bits are zero are accepted, and the low half
    /// replaces uht. A length of 0 is rejected.
    /// </summary>
    private void ReadBoxHeader()
    {
        uht = ReadInt(4);
        uhu = ReadInt(4);
        if (uht == 1)
        {
            if (ReadInt(4) != 0)
            {
                throw new System.IO.IOException(PdfNamedAction.b("", 19));
            }
            uht = ReadInt(4);
            if (uht == 0)
            {
                throw new System.ArgumentException(PdfNamedAction.b("", 19));
            }
        }
        else if (uht == 0)
        {
            throw new System.IO.IOException(PdfNamedAction.b("", 19));
        }
    }
    private void ReadHeader()
    {
        // The finally block closes and clears uhs whether parsing succeeds or throws, so the
        // header can be read only once per instance.
        try
        {
            uht = ReadInt(4);
            // A first word of 12 marks a JP2 file: the signature box must carry the expected type
            // and content, and the file type box must come right after it.
            if (uht == SignatureBoxLength)
            {
                uhx = true;
                uhu = ReadInt(4);
                if (uhu != SignatureBoxType)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", 7));
                }
                if (ReadInt(4) != SignatureBoxContent)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", 7));
                }
                ReadBoxHeader();
                if (uhu != FileTypeBoxType)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", 7));
                }
                // uht includes the 8 header bytes, so uht - 8 is the body length handed to
                // BitUtil.akpo.
                BitUtil.akpo(uhs, uht - 8);
                ReadBoxHeader();
                // Boxes ahead of the header box are passed over; meeting the codestream box first
                // means there is no header box, and the file is rejected.
                while (uhu != HeaderBoxType)
                {
                    if (uhu == CodestreamBoxType)
                    {
                        throw new System.IO.IOException(PdfNamedAction.b("", 7));
                    }
                    BitUtil.akpo(uhs, uht - 8);
                    ReadBoxHeader();
                }
                ReadBoxHeader();
                if (uhu != ImageHeaderBoxType)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", 7));
                }
                // Image header body order: height, width, a two-byte component count and a
                // one-byte bits-per-component value; the three one-byte fields after them are not
                // kept.
                uib = ReadInt(4);
                uia = ReadInt(4);
                uhv = ReadInt(2);
                uic = ReadInt(1);
                BitUtil.akpo(uhs, 3);
                ReadBoxHeader();
                // Only the box right after the image header is examined: either a
                // bits-per-component box, whose body is kept in uhy, or a run of consecutive
                // colour specification boxes collected into uhw.
                if (uhu == BitsPerComponentBoxType)
                {
                    int dataLength = CheckBoxDataLength(uht - 8);
                    uhy = new byte[dataLength];
                    uhs.Read(uhy, 0, dataLength);
                }
                else if (uhu == ColourSpecificationBoxType)
                {
                    do
                    {
                        if (uhw == null)
                        {
                            uhw = new List<NullableIntList>();
                        }
                        uhw.Add(ReadColourSpecification());
                        // A failure to read the next box header is swallowed; the loop then goes
                        // on only if uhu still holds the colour specification type.
                        try
                        {
                            ReadBoxHeader();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    while (uhu == ColourSpecificationBoxType);
                }
            }
            else if (uht == CodestreamStart)
            {
                // Bare codestream: the reads follow the SIZ segment layout, with the segment
                // length and capabilities before the sizes and offsets, then the tile size and
                // tile offset before the two-byte component count stored in uhz.
                BitUtil.akpo(uhs, 4);
                int xSize = ReadInt(4);
                int ySize = ReadInt(4);
                int xOffset = ReadInt(4);
                int yOffset = ReadInt(4);
                BitUtil.akpo(uhs, 16);
                uhz = ReadInt(2);
                uic = 8;
                // Size is the reference grid size minus the image offset; Xsiz 1024 with XOsiz 24
                // gives a width of 1000. uic is fixed at 8 on this path.
                uib = ySize - yOffset;
                uia = xSize - xOffset;
            }
            else
            {
                throw new System.IO.IOException(PdfNamedAction.b("", 7));
            }
        }
        finally
        {
            if (uhs != null)
            {
                try
                {
                    uhs.Close();
                }
                catch { }
                uhs = null;
            }
        }
    }
    /// <summary>
    /// Reads one colour specification body after its 8-byte header: three one-byte fields, then a
    /// four-byte value when the first field is 1 or a 0 placeholder otherwise, so the list always
    /// holds four entries.
    /// </summary>
    private NullableIntList ReadColourSpecification()
    {
        NullableIntList chunk = new NullableIntList();
        int bytesRead = 8;
        int bytesToRead = 0;

        while (bytesToRead < 3)
        {
            chunk.Add(ReadInt(1));
            bytesRead++;
            bytesToRead++;
        }
        int? method = chunk.GetFirst();
        if (method == 1)
        {
            chunk.Add(ReadInt(4));
            bytesRead += 4;
        }
        else
        {
            chunk.Add(0);
        }
        // Bytes left in the box are kept through SetBytes; for a 15-byte box with method 1, 8 + 3
        // + 4 = 15 leaves nothing to read.
        if (uht - bytesRead > 0)
        {
            int dataLength = CheckBoxDataLength(uht - bytesRead);
            byte[] channelIndexBuffer = new byte[dataLength];
            uhs.Read(channelIndexBuffer, 0, dataLength);
            chunk.SetBytes(channelIndexBuffer);
        }
        return chunk;
    }
    private int GetComponentCount()
    {
        return uhv;
    }
    private byte[] GetBitsPerComponentData()
    {
        return uhy;
    }
    private List<NullableIntList> GetColourSpecifications()
    {
        return uhw;
    }
    private bool IsJp2File()
    {
        return uhx;
    }
    /// <summary>
    /// Disposes the stream if it is still open and drops the parsed box data; Save calls this after
    /// the dictionary is written.
    /// </summary>
    private void ReleaseResources()
    {
        if (uhs != null)
        {
            uhs.Dispose();
            uhs = null;
        }
        if (uhy != null)
        {
            uhy = null;
        }
        if (uhw != null)
        {
            uhw.Clear();
            uhw = null;
        }
    }

    /// <summary>
    /// Runs once per instance, guarded by uid.
    /// </summary>
    internal override void Save()
    {
        if (uid)
        {
            return;
        }
        this.Stream.jml("Filter", new NameToken("AHx"));
        this.Stream.jml("ColorSpace", new NameToken("DeviceRGB"));
        this.Stream.jml("Width", new IntegerItem(Width));
        this.Stream.jml("Height", new IntegerItem(Height));
        this.Stream.jml("Decode", new NameToken("D"));
        // uhz is positive only after a bare codestream was parsed; a component count of 3 writes
        // DeviceRGB, 1 or any other count writes Indexed, and BitsPerComponent gets uic.
        if (uhz > 0)
        {
            switch (uhz)
            {
                case 1:
                    this.Stream.jml("ColorSpace", new NameToken("Indexed"));
                    break;
                case 3:
                    this.Stream.jml("ColorSpace", new NameToken("DeviceRGB"));
                    break;
                default:
                    this.Stream.jml("ColorSpace", new NameToken("Indexed"));
                    break;
            }
            this.Stream.jml("BitsPerComponent", new IntegerItem(uic));
        }
        // Setting uid before releasing resources makes later Save calls, including Save(int),
        // return at once.
        uid = true;
        Stream.sdt(false);
        ReleaseResources();
    }

    /// <summary>
    /// The index is ignored; this defers to the parameterless Save.
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    internal partial class NullableIntList : List<int?>
    {
        /// <summary>
        /// GetFirst through GetFourth return null instead of throwing when the list has too few
        /// entries.
        /// </summary>
        public int? GetFirst()
        {
            if (Count <= 0)
            {
                return null;
            }
            return this[0];
        }
        public int? GetSecond()
        {
            if (Count <= 1)
            {
                return null;
            }
            return this[1];
        }
        public int? GetThird()
        {
            if (Count <= 2)
            {
                return null;
            }
            return this[2];
        }
        public int? GetFourth()
        {
            if (Count <= 3)
            {
                return null;
            }
            return this[3];
        }
        public byte[] GetBytes()
        {
            return uim;
        }
        internal void SetBytes(byte[] bytes)
        {
            uim = bytes;
        }
    }
}
