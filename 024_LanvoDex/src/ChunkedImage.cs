/*
 * Fills a PDF image stream's dictionary from the header of a box-structured image file or a bare
 * codestream, without decoding any pixels. The constructor gives the PdfStream a memory copy of
 * the input and then calls Parse, which reads header fields from the source stream and closes it.
 * For boxed input, Parse walks length/type boxes to the header box and reads height, width,
 * component count, bit depth and an optional bit-depth or colour-specification box. For a
 * codestream, it takes each size minus its offset, along with the component count. Save writes the
 * dictionary entries once, guarded by isSaved, and then drops the parsed state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

internal sealed class ChunkedImage : LanvoDex.Graphics.PdfImage
{
    private const int SignatureBoxLength = 12;
    /// <summary>
    /// Box type values are compared with the 4-byte big-endian type field returned by
    /// ReadBigEndian(4).
    /// </summary>
    private const int SignatureBoxType = 1783636000;
    private const int SignatureContent = 218793738;
    private const int FileTypeBoxType = 1718909296;
    private const int HeaderBoxType = 1785737832;
    private const int CodestreamBoxType = 1785737827;
    private const int ImageHeaderBoxType = 1768449138;
    private const int BitsPerComponentBoxType = 1651532643;
    private const int ColourSpecificationBoxType = 1668246642;
    /// <summary>
    /// This value is compared with the first four bytes when they are not the signature box length;
    /// it is negative because a leading byte of 0x80 or above yields a negative int.
    /// </summary>
    private const int CodestreamMarker = -11534511;

    /// <summary>
    /// The stream is used only during Parse and is set to null in its finally block, so it cannot
    /// be read after construction.
    /// </summary>
    private Stream sourceStream;
    private int boxLength;
    private int boxType;
    private int componentCount;
    private List<ChunkRow> colourSpecifications;
    private bool isBoxed;
    private byte[] bitsPerComponentData;
    private int codestreamComponents;
    private int imageWidth;
    private int imageHeight;
    private int bitsPerComponent;
    private bool isSaved;

    internal override Image ReadImage()
    {
        return null;
    }

    public override int GetWidth()
    {
        return imageWidth;
    }

    public override int GetHeight()
    {
        return imageHeight;
    }

    public override float GetHorizontalUnit()
    {
        return LanvoDex.Graphics.PdfUnitConvertor.axez;
    }

    public override float GetVerticalUnit()
    {
        return LanvoDex.Graphics.PdfUnitConvertor.axfa;
    }

    public ChunkedImage(string path) : this(File.ReadAllBytes(path))
    {
    }

    public ChunkedImage(byte[] data) : this(new MemoryStream(data))
    {
    }

    public ChunkedImage(Stream stream)
    {
        // A value of -1 means no codestream component count was read; Save writes colour entries
        // only when this is above zero, so boxed input never gets them.
        codestreamComponents = -1;
        // This default bit depth is overwritten by the image header for boxed input, and
        // codestream input sets it to 8.
        bitsPerComponent = 1;
        sourceStream = stream;
        Stream = new PdfStream(PdfStringHelpers.CopyStreamToMemory(stream));
        Parse();
    }

    /// <summary>
    /// Bytes are combined most significant first, shifting each by 8 times its remaining position;
    /// for example, bytes 00 00 01 02 with byteCount 4 use shifts 24, 16, 8 and 0 and give 258.
    /// </summary>
    private int ReadBigEndian(int byteCount)
    {
        int value = 0;
        for (int shift = byteCount - 1; shift >= 0; shift--)
        {
            value += sourceStream.ReadByte() << (shift << 3);
        }
        return value;
    }

    /// <summary>
    /// A length of 1 means an extended 8-byte length follows; it is accepted only when its high
    /// four bytes are zero, and headerLength becomes 16. A length of 0 is rejected.
    /// </summary>
    private void ReadBoxHeader()
    {
        int key = 7;
        int headerLength = 8;
        boxLength = ReadBigEndian(4);
        boxType = ReadBigEndian(4);
        if (boxLength == 1)
        {
            headerLength = 16;
            if (ReadBigEndian(4) != 0)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            boxLength = ReadBigEndian(4);
            if (boxLength == 0)
            {
                throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }
        else if (boxLength == 0)
        {
            throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        // On seekable streams, a box whose content is longer than the remaining bytes is rejected;
        // for example, length 100 with an 8-byte header and 50 bytes left throws.
        if (boxLength < 8 || (sourceStream.CanSeek && (long)boxLength - headerLength > sourceStream.Length - sourceStream.Position))
        {
            throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
    }

    private void Parse()
    {
        int key = 1;
        try
        {
            boxLength = ReadBigEndian(4);
            // Four leading bytes equal to 12 mark the boxed layout, which must continue with the
            // signature type and content.
            if (boxLength == SignatureBoxLength)
            {
                isBoxed = true;
                boxType = ReadBigEndian(4);
                if (boxType != SignatureBoxType)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                if (ReadBigEndian(4) != SignatureContent)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                ReadBoxHeader();
                if (boxType != FileTypeBoxType)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                // This skips the file-type box content, which is its length minus the 8 header
                // bytes.
                StreamReadUtil.SkipBytes(sourceStream, boxLength - 8);
                ReadBoxHeader();
                // Boxes are skipped until the header box; a codestream box found before it is
                // treated as an error.
                while (boxType != HeaderBoxType)
                {
                    if (boxType == CodestreamBoxType)
                    {
                        throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                    }
                    StreamReadUtil.SkipBytes(sourceStream, boxLength - 8);
                    ReadBoxHeader();
                }
                // The header box is not skipped, so the next header read is its first child, which
                // must be the image header.
                ReadBoxHeader();
                if (boxType != ImageHeaderBoxType)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                // The fields are read in a fixed order: 4-byte height, 4-byte width, 2-byte
                // component count and 1-byte bit depth; the 3 remaining bytes are skipped.
                imageHeight = ReadBigEndian(4);
                imageWidth = ReadBigEndian(4);
                componentCount = ReadBigEndian(2);
                bitsPerComponent = ReadBigEndian(1);
                StreamReadUtil.SkipBytes(sourceStream, 3);
                ReadBoxHeader();
                // Only one optional box after the image header is examined, so when a
                // bits-per-component box comes first, no colour specifications are read.
                if (boxType == BitsPerComponentBoxType)
                {
                    bitsPerComponentData = new byte[boxLength - 8];
                    sourceStream.Read(bitsPerComponentData, 0, boxLength - 8);
                }
                else if (boxType == ColourSpecificationBoxType)
                {
                    // Colour specifications are collected while consecutive boxes have that type;
                    // an exception from reading the next header is caught, and the loop ends once
                    // boxType no longer matches.
                    do
                    {
                        if (colourSpecifications == null)
                        {
                            colourSpecifications = new List<ChunkRow>();
                        }
                        colourSpecifications.Add(ReadColourSpecification());
                        try
                        {
                            ReadBoxHeader();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    while (boxType == ColourSpecificationBoxType);
                }
            }
            else
            {
                if (boxLength != CodestreamMarker)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                // The value read as 4 bytes is followed by four 4-byte values and 16 skipped
                // bytes, then the 2-byte component count; for example, xSize 640 with xOffset 0
                // gives width 640, and ySize 480 with yOffset 10 gives height 470.
                StreamReadUtil.SkipBytes(sourceStream, 4);
                int xSize = ReadBigEndian(4);
                int ySize = ReadBigEndian(4);
                int xOffset = ReadBigEndian(4);
                int yOffset = ReadBigEndian(4);
                StreamReadUtil.SkipBytes(sourceStream, 16);
                codestreamComponents = ReadBigEndian(2);
                bitsPerComponent = 8;
                imageHeight = ySize - yOffset;
                imageWidth = xSize - xOffset;
            }
        }
        finally
        {
            // The source is closed whether parsing succeeds or throws, and it is set to null so
            // ReleaseResources does not dispose it again.
            if (sourceStream != null)
            {
                try
                {
                    sourceStream.Close();
                }
                catch
                {
                }
                sourceStream = null;
            }
        }
    }

    /// <summary>
    /// Counting starts at 8 for the box header. Three 1-byte values are read, plus a 4-byte value
    /// when the first is 1, and otherwise 0 is added, so the row always holds four entries. Any
    /// remaining bytes become the payload: length 15 with first byte 1 leaves none, while length
    /// 100 with first byte 2 leaves 89.
    /// </summary>
    private ChunkRow ReadColourSpecification()
    {
        int consumed = 8;
        ChunkRow row = new ChunkRow();
        for (int i = 0; i < 3; i++)
        {
            row.Add(ReadBigEndian(1));
            consumed++;
        }
        if (row.FirstValue() == 1)
        {
            row.Add(ReadBigEndian(4));
            consumed += 4;
        }
        else
        {
            row.Add(0);
        }
        if (boxLength - consumed > 0)
        {
            byte[] payload = new byte[boxLength - consumed];
            sourceStream.Read(payload, 0, boxLength - consumed);
            row.SetPayload(payload);
        }
        return row;
    }

    private int GetComponentCount()
    {
        return componentCount;
    }

    private byte[] GetBitsPerComponentData()
    {
        return bitsPerComponentData;
    }

    private List<ChunkRow> GetColourSpecifications()
    {
        return colourSpecifications;
    }

    private bool IsBoxed()
    {
        return isBoxed;
    }

    /// <summary>
    /// Parsed header data is dropped after Save, because only the stream dictionary is needed from
    /// then on.
    /// </summary>
    private void ReleaseResources()
    {
        if (sourceStream != null)
        {
            sourceStream.Dispose();
            sourceStream = null;
        }
        bitsPerComponentData = null;
        if (colourSpecifications != null)
        {
            colourSpecifications.Clear();
            colourSpecifications = null;
        }
    }

    internal override void Save()
    {
        int key = 16;
        // Repeat calls return at once, so the entries are written and the resources released only
        // once.
        if (isSaved)
        {
            return;
        }
        Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Width));
        Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Height));
        Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        // Colour entries are written only for codestream input; a count of 1 or 3 selects its own
        // name, and every other count, including 2, falls to the shared default.
        if (codestreamComponents > 0)
        {
            switch (codestreamComponents)
            {
                case 1:
                    Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
                case 3:
                    Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
                case 2:
                default:
                    Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
            }
            // The bit depth entry is written only in this branch, together with the colour entry.
            Stream.SetValue2(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(bitsPerComponent));
        }
        isSaved = true;
        Stream.IsNew = false;
        ReleaseResources();
    }

    /// <summary>
    /// The index is ignored, and the call behaves exactly like Save().
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// A list of nullable ints whose accessors return null instead of throwing when the position is
    /// past the end, with an optional byte payload attached.
    /// </summary>
    internal class ChunkRow : List<int?>
    {
        private byte[] payload;

        /// <summary>
        /// A position counts as missing when Count does not exceed it; for example, an empty row
        /// returns null here.
        /// </summary>
        public int? FirstValue()
        {
            if (Count <= 0)
            {
                return null;
            }
            return base[0];
        }

        public int? SecondValue()
        {
            if (Count <= 1)
            {
                return null;
            }
            return base[1];
        }

        public int? ThirdValue()
        {
            if (Count <= 2)
            {
                return null;
            }
            return base[2];
        }

        public int? FourthValue()
        {
            if (Count <= 3)
            {
                return null;
            }
            return base[3];
        }

        public byte[] GetPayload()
        {
            return payload;
        }

        internal void SetPayload(byte[] value)
        {
            payload = value;
        }

        public ChunkRow()
        {
        }
    }
}
