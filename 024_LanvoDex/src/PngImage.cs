/*
 * Parses the header of a box-structured image stream to learn its pixel size and bit settings,
 * then writes image entries into its stream dictionary when saved. The file-name and byte-array
 * constructors reduce their input to a Stream. The stream constructor builds the content Stream
 * and then calls Read, which branches on the first four bytes and closes sourceStream in every
 * case. ReadInt, ReadChunk_Head and readChunk share the chunkLength and chunkType fields: each
 * header read overwrites them, and the next body read relies on them. Save runs once, then Dispose
 * discards the parsed chunks and data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class PngImage : PdfImage
{
    #region private fields

    /// <summary>
    /// These lengths and type codes are compared against four-byte big-endian values from ReadInt.
    /// SignatureBoxLength selects the box path in Read, and CodestreamMarker selects the
    /// fixed-header path.
    /// </summary>
    private const int SignatureBoxLength = 12;
    /// <summary>
    /// ReadInt shifts the first byte into bits 24 to 31, so a first byte of 128 or more gives a
    /// negative result, which is how this negative constant can match.
    /// </summary>
    private const int CodestreamMarker = -11534511;
    private const int SignatureBoxType = 1783636000;
    private const int SignatureContent = 218793738;
    private const int FileTypeBoxType = 1718909296;
    private const int HeaderBoxType = 1785737832;
    private const int CodestreamBoxType = 1785737827;
    private const int ImageHeaderBoxType = 1768449138;
    private const int BitsPerComponentBoxType = 1651532643;
    private const int ColourSpecificationBoxType = 1668246642;

    private Stream sourceStream;
    /// <summary>
    /// These hold the length and type from the most recent ReadChunk_Head. The length counts the 8
    /// header bytes themselves.
    /// </summary>
    private int chunkLength;
    private int chunkType;
    private byte[] imageData = null;
    private List<PngChunk> chunks = null;
    private bool hasPalette;

    private int pixelWidth;
    private int pixelHeight;
    /// <summary>
    /// Stays -1 unless the CodestreamMarker path of Read sets it, and Save writes its colour
    /// entries only when it is above zero.
    /// </summary>
    private int bitDepth = -1;
    private int bitsPerComponent = 1;
    private int filterMethod;
    /// <summary>
    /// Makes Save one-shot.
    /// </summary>
    private bool isSaved = false;
    #endregion
    #region Override Members

    internal override System.Drawing.Image Thumbnail
    {
        get { return null; }
    }

    public override int Width
    {
        get { return pixelWidth; }
    }

    public override int Height
    {
        get { return pixelHeight; }
    }

    public override float HorizontalResolution
    {
        get { return PdfUnitConvertor.dzs; }
    }

    public override float VerticalResolution
    {
        get { return PdfUnitConvertor.ᜁ; }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Reads the whole file into memory and parses it through the byte-array constructor.
    /// </summary>
    public PngImage(string filename) : this(File.ReadAllBytes(filename)) { }

    public PngImage(byte[] pdfImageData) : this(new MemoryStream(pdfImageData)) { }

    public PngImage(Stream pdfImageData)
    {
        sourceStream = pdfImageData;
        // The content stream is built from the input before Read runs, since Read closes
        // sourceStream in its finally block.
        Stream = new ContentStream(FontNameUtility.ᜀ(pdfImageData));
        Read();
    }
    #endregion
    /// <summary>
    /// Reads n bytes big-endian: the first byte is shifted left by 8*(n-1) bits and each later byte
    /// by 8 fewer. For example, bytes 00 00 01 02 with n = 4 give 258.
    /// </summary>
    private int ReadInt(int n)
    {
        int res = 0;
        int shift = n - 1;
        for (int i = 0; i < n; i++)
        {
            res += (sourceStream.ReadByte()) << (shift << 3);
            shift--;
        }
        return res;
    }

    /// <summary>
    /// A length of 1 means an extended length follows in eight bytes: the upper four must be zero,
    /// and the lower four become chunkLength. Every length below 8 is rejected, which keeps the
    /// chunkLength - 8 body sizes used by Read from going negative.
    /// </summary>
    private void ReadChunk_Head()
    {
        chunkLength = ReadInt(4);
        chunkType = ReadInt(4);
        if (chunkLength == 1)
        {
            if (ReadInt(4) != 0)
                throw new IOException(PdfNamedAction.b("", 13));
            chunkLength = ReadInt(4);
            if (chunkLength == 0)
                throw new ArgumentException(PdfNamedAction.b("", 13));
        }
        else if (chunkLength == 0)
        {
            throw new IOException(PdfNamedAction.b("", 13));
        }
        if (chunkLength < 8)
            throw new IOException(PdfNamedAction.b("", 13));
    }

    /// <summary>
    /// The bound against the remaining bytes is checked only on seekable streams; on other streams
    /// only a negative count is refused.
    /// </summary>
    private void EnsureAvailable(int count)
    {
        if (count < 0 || (sourceStream.CanSeek && count > sourceStream.Length - sourceStream.Position))
            throw new IOException(PdfNamedAction.b("", 13));
    }

    private void Read()
    {
        try
        {
            chunkLength = ReadInt(4);
            // A first value equal to SignatureBoxLength selects the box path: a signature box,
            // then the FileTypeBoxType box, then boxes skipped until HeaderBoxType.
            if (chunkLength == SignatureBoxLength)
            {
                hasPalette = true;
                chunkType = ReadInt(4);
                if (chunkType != SignatureBoxType)
                    throw new IOException(PdfNamedAction.b("", 3));
                if (ReadInt(4) != SignatureContent)
                    throw new IOException(PdfNamedAction.b("", 3));
                this.ReadChunk_Head();
                if (chunkType != FileTypeBoxType)
                    throw new IOException(PdfNamedAction.b("", 3));
                // Skips the body only, because chunkLength includes the 8 header bytes already
                // read.
                StreamReadHelpers.SkipBytes(sourceStream, chunkLength - 8);
                this.ReadChunk_Head();
                while (chunkType != HeaderBoxType)
                {
                    // Meeting CodestreamBoxType before HeaderBoxType ends the parse with an error.
                    if (chunkType == CodestreamBoxType)
                        throw new IOException(PdfNamedAction.b("", 3));
                    StreamReadHelpers.SkipBytes(sourceStream, chunkLength - 8);
                    this.ReadChunk_Head();
                }
                // HeaderBoxType is entered rather than skipped, so this next header is its first
                // child, which must be ImageHeaderBoxType.
                this.ReadChunk_Head();
                if (chunkType != ImageHeaderBoxType)
                    throw new IOException(PdfNamedAction.b("", 3));
                // Height comes before width in this box. The next two bytes go to filterMethod,
                // one byte goes to bitsPerComponent, and three more are skipped.
                pixelHeight = this.ReadInt(4);
                pixelWidth = this.ReadInt(4);
                this.filterMethod = this.ReadInt(2);
                this.bitsPerComponent = this.ReadInt(1);
                StreamReadHelpers.SkipBytes(sourceStream, 3);
                this.ReadChunk_Head();
                // The box after the image header decides what is kept. A BitsPerComponentBoxType
                // body is read whole into imageData, while a run of ColourSpecificationBoxType
                // boxes is collected through readChunk into chunks.
                if (chunkType == BitsPerComponentBoxType)
                {
                    EnsureAvailable(chunkLength - 8);
                    imageData = new byte[chunkLength - 8];
                    sourceStream.Read(imageData, 0, chunkLength - 8);
                }
                else if (chunkType == ColourSpecificationBoxType)
                {
                    do
                    {
                        if (chunks == null)
                            chunks = new List<PngChunk>();
                        chunks.Add(readChunk());
                        try
                        {
                            // A failing header read here is swallowed, so reaching the end of the
                            // run does not abort Read. The loop goes on only while chunkType is
                            // still ColourSpecificationBoxType.
                            ReadChunk_Head();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    while (chunkType == ColourSpecificationBoxType);
                }
            }
            else if (chunkLength == CodestreamMarker)
            {
                // On the CodestreamMarker path the header fields sit at fixed offsets: four
                // skipped bytes, four 4-byte size and offset values, sixteen skipped bytes, then a
                // 2-byte value for bitDepth.
                StreamReadHelpers.SkipBytes(sourceStream, 4);
                int xSize = this.ReadInt(4);
                int ySize = this.ReadInt(4);
                int xOffset = this.ReadInt(4);
                int yOffset = this.ReadInt(4);
                StreamReadHelpers.SkipBytes(sourceStream, 16);
                this.bitDepth = this.ReadInt(2);
                this.bitsPerComponent = 8;
                // The visible size is the full size minus the offset; for example, an xSize of 640
                // with an xOffset of 0 gives a width of 640.
                pixelHeight = ySize - yOffset;
                pixelWidth = xSize - xOffset;
            }
            else
            {
                throw new IOException(PdfNamedAction.b("", 3));
            }
        }
        finally
        {
            // Runs on success and failure alike. Afterwards sourceStream is null, so any later
            // read through it meets null, and Dispose skips it.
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
    /// Must follow ReadChunk_Head, since it sizes the body from chunkLength. count starts at 8 for
    /// the header and three single bytes are stored. A fourth, 4-byte value is read only when the
    /// first byte is 1; otherwise 0 is stored. The rest of the box becomes the chunk data. With
    /// chunkLength 15 and a first byte of 2, count reaches 11 and 4 data bytes are read; with a
    /// first byte of 1, count reaches 15 and no data is set.
    /// </summary>
    private PngChunk readChunk()
    {
        int count = 8;
        PngChunk chunk = new PngChunk();
        int read = 0;
        while (read < 3)
        {
            chunk.Add(new int?(this.ReadInt(1)));
            count++;
            read++;
        }
        if (chunk.GetFirst() == 1)
        {
            chunk.Add(new int?(this.ReadInt(4)));
            count += 4;
        }
        else
        {
            chunk.Add(new int?(0));
        }
        if (this.chunkLength - count > 0)
        {
            EnsureAvailable(this.chunkLength - count);
            byte[] array = new byte[this.chunkLength - count];
            this.sourceStream.Read(array, 0, this.chunkLength - count);
            chunk.SetData(array);
        }
        return chunk;
    }

    private int readByte()
    {
        return filterMethod;
    }

    private byte[] readData_Img()
    {
        return imageData;

    }

    private List<PngChunk> readParameters()
    {
        return chunks;
    }

    private bool noIendFlag()
    {
        return hasPalette;
    }

    /// <summary>
    /// Releases the stream if it is still open and drops the parsed chunks and data. Save calls it,
    /// so nothing parsed survives a save.
    /// </summary>
    private void Dispose()
    {
        if (sourceStream != null)
        {
            sourceStream.Dispose();
            sourceStream = null;
        }
        if (chunks != null)
        {
            chunks.Clear();
            chunks = null;
        }
        if (imageData != null)
        {
            imageData = null;
        }
    }

    /// <summary>
    /// Returns at once after the first call.
    /// </summary>
    internal override void Save()
    {
        if (isSaved)
            return;

        ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
        ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
        ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new NumericPrimitive(Width));
        ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new NumericPrimitive(Height));
        ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));

        // bitDepth is only positive after the CodestreamMarker path, so images read through the
        // box path get no entries from this block.
        if (bitDepth > 0)
        {
            // The value of bitDepth picks one of three names: one for 1, one for 3 and one for
            // anything else.
            switch (bitDepth)
            {
                case 1:
                    ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
                    break;

                case 3:
                    ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
                    break;

                default:
                    ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new PdfName(PdfNamedAction.b("", 16)));
                    break;
            }
            ((PdfDictionary)this.Stream).ᜀ(PdfNamedAction.b("", 16), new NumericPrimitive(bitsPerComponent));
        }

        // Marks the stream clean after writing the dictionary entries, then drops the parsed
        // state.
        isSaved = true;
        Stream.IsDirty = false;

        Dispose();
    }

    /// <summary>
    /// The index is ignored.
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// Holds, in order, the small integer fields readChunk reads from a box, plus the box's
    /// remaining body bytes. readChunk always adds four entries.
    /// </summary>
    internal class PngChunk : List<int?>
    {
        private byte[] data;

        /// <summary>
        /// Each getter returns null instead of throwing when the list is shorter than its position.
        /// </summary>
        public int? GetFirst()
        {
            if (0 < Count)
                return this[0];
            return null;
        }

        public int? GetSecond()
        {
            if (1 < Count)
                return this[1];
            return null;
        }

        public int? GetThird()
        {
            if (2 < Count)
                return this[2];
            return null;
        }

        public int? GetFourth()
        {
            if (3 < Count)
                return this[3];
            return null;
        }

        public byte[] GetData()
        {
            return data;
        }

        internal void SetData(byte[] content)
        {
            data = content;
        }

    }
}
