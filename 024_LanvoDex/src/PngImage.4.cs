/*
 * Reads the header of an image in one of two layouts, a box-structured container or a bare
 * codestream, and records its pixel size and a few format fields. It then writes matching image
 * dictionary entries into a PDF content stream. The constructor wraps the decoded input in an
 * ImageContentStream and calls Load, which parses through ReadInt, ReadBoxHeader, ReadChunk and
 * PayloadSize. Load closes the source stream whether it finishes or fails. Save later fills the
 * dictionary once and releases what loading gathered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class PngImage : PdfImage {

    /// <summary>
    /// Four-byte box type codes and a marker that Load compares against big-endian integers from
    /// ReadInt.
    /// </summary>
    private const int SignatureBox = 0x6A502020;

    private const int SignatureContent = 0x0D0A870A;

    private const int FileTypeBox = 0x66747970;

    private const int HeaderBox = 0x6A703268;

    private const int CodestreamBox = 0x6A703263;

    private const int ImageHeaderBox = 0x69686472;

    private const int BitsPerComponentBox = 0x62706363;

    private const int ColourBox = 0x636F6C72;

    private const int CodestreamMarker = unchecked((int)0xFF4FFF51);

    private List<ImageChunkList> entryList;

    private byte[] imageData;

    private int chunkLength;

    private int chunkType;

    private int pixelWidth;

    private int pixelHeight;

    private int bitDepth;

    private int colorType;

    private int version;

    private System.IO.Stream sourceStream;

    private bool isSaved;

    private bool loaded;

    internal override System.Drawing.Image Thumbnail { get { return null; } }

    public override int Width { get { return this.pixelWidth; } }

    public override int Height { get { return this.pixelHeight; } }

    public override float HorizontalResolution { get { return PdfUnitConvertor.HorizontalDpi; } }

    public override float VerticalResolution { get { return PdfUnitConvertor.VerticalDpi; } }

    public PngImage(string path) : this(File.ReadAllBytes(path)) { }

    public PngImage(byte[] data) : this(new MemoryStream(data)) { }

    public PngImage(System.IO.Stream stream) {
        // A bitDepth of -1 means no depth was parsed. Save writes colour space and bits only when
        // it is positive, and only the codestream branch of Load can set it.
        this.bitDepth = -1;
        this.colorType = 1;
        this.sourceStream = stream;
        this.Stream = new ImageContentStream(StreamDecoder.Decode(stream));
        this.Load();
    }

    /// <summary>
    /// Builds a big-endian integer from length bytes, with the first byte shifted furthest left:
    /// bytes 00 00 00 0C give 12. At end of stream ReadByte returns -1, which is shifted and added
    /// too, so truncated input gives a skewed value rather than an exception.
    /// </summary>
    private int ReadInt(int length) {
        int result = 0;
        for (int shift = length - 1; shift >= 0; shift--) {
            result += this.sourceStream.ReadByte() << (shift << 3);
        }
        return result;
    }

    /// <summary>
    /// Reads an 8-byte header into chunkLength and chunkType; lengths include these 8 bytes, hence
    /// the chunkLength - 8 skips. A length of 1 announces an extended length: the next 4 bytes must
    /// be zero and the 4 after them become the length. A zero length is rejected in both cases.
    /// </summary>
    private void ReadBoxHeader() {
        this.chunkLength = this.ReadInt(4);
        this.chunkType = this.ReadInt(4);
        if (this.chunkLength == 1) {
            if (this.ReadInt(4) != 0)
                throw new IOException("Illegal format verification field of PngIcHeader:");
            this.chunkLength = this.ReadInt(4);
            if (this.chunkLength == 0)
                throw new ArgumentException("Illegal value for zero byte of PNGIcHeader:");
        } else if (this.chunkLength == 0) {
            throw new IOException("Illegal value for bitIcConverted:");
        }
    }

    private void Load() {
        try {
            this.chunkLength = this.ReadInt(4);
            // A first word of 12 is taken as the signature box length and selects the box layout.
            // The codestream marker selects the bare layout, and anything else is rejected.
            if (this.chunkLength == 12) {
                this.loaded = true;
                this.chunkType = this.ReadInt(4);
                if (this.chunkType != SignatureBox)
                    throw new IOException(PdfNamedAction.b("", 11));
                if (this.ReadInt(4) != SignatureContent)
                    throw new IOException(PdfNamedAction.b("", 11));
                this.ReadBoxHeader();
                if (this.chunkType != FileTypeBox)
                    throw new IOException(PdfNamedAction.b("", 11));
                BitZalnenor.Skip(this.sourceStream, this.chunkLength - 8);
                this.ReadBoxHeader();
                // Boxes before the header box are skipped. Reaching the codestream first means no
                // header was found, which is an error.
                while (this.chunkType != HeaderBox) {
                    if (this.chunkType == CodestreamBox)
                        throw new IOException(PdfNamedAction.b("", 11));
                    BitZalnenor.Skip(this.sourceStream, this.chunkLength - 8);
                    this.ReadBoxHeader();
                }
                // The header box is entered rather than skipped, and its first child must be the
                // image header box.
                this.ReadBoxHeader();
                if (this.chunkType != ImageHeaderBox)
                    throw new IOException(PdfNamedAction.b("", 11));
                // Height is read before width. After the version and colour fields, the last 3
                // bytes of the 14-byte payload are skipped.
                this.pixelHeight = this.ReadInt(4);
                this.pixelWidth = this.ReadInt(4);
                this.version = this.ReadInt(2);
                this.colorType = this.ReadInt(1);
                BitZalnenor.Skip(this.sourceStream, 3);
                this.ReadBoxHeader();
                if (this.chunkType == BitsPerComponentBox) {
                    int size = this.PayloadSize(8);
                    this.imageData = new byte[size];
                    this.sourceStream.Read(this.imageData, 0, size);
                } else if (this.chunkType == ColourBox) {
                    // Reads consecutive colour boxes. A failure to read the next header is
                    // swallowed, so the loop ends on whatever chunkType then holds.
                    do {
                        if (this.entryList == null)
                            this.entryList = new List<ImageChunkList>();
                        this.entryList.Add(this.ReadChunk());
                        try {
                            this.ReadBoxHeader();
                        } catch (Exception) {
                        }
                    } while (this.chunkType == ColourBox);
                }
            } else if (this.chunkLength == CodestreamMarker) {
                BitZalnenor.Skip(this.sourceStream, 4);
                int width = this.ReadInt(4);
                int height = this.ReadInt(4);
                int offsetX = this.ReadInt(4);
                int offsetY = this.ReadInt(4);
                BitZalnenor.Skip(this.sourceStream, 16);
                this.bitDepth = this.ReadInt(2);
                this.colorType = 8;
                // Visible size is the extent minus the offset: a width of 1024 with offsetX 24
                // gives 1000 pixels.
                this.pixelHeight = height - offsetY;
                this.pixelWidth = width - offsetX;
            } else {
                throw new IOException(PdfNamedAction.b("", 11));
            }
        } finally {
            // Closing and nulling here leaves no stream to read once construction ends.
            if (this.sourceStream != null) {
                try {
                    this.sourceStream.Close();
                } catch {
                }
                this.sourceStream = null;
            }
        }
    }

    /// <summary>
    /// Position starts at 8 for the header. Three single bytes are read; when the first is 1 a
    /// 4-byte value follows, otherwise 0 is added, so every list holds four numbers. For example, a
    /// length of 20 with a first byte of 2 leaves 20 - 11 = 9 payload bytes.
    /// </summary>
    private ImageChunkList ReadChunk() {
        int position = 8;
        ImageChunkList chunk = new ImageChunkList();

        for (int count = 0; count < 3; count++) {
            chunk.Add(this.ReadInt(1));
            position += 1;
        }

        int? method = chunk.First();
        if (method == 1) {
            chunk.Add(this.ReadInt(4));
            position += 4;
        } else {
            chunk.Add(0);
        }

        if (this.chunkLength - position > 0) {
            int size = this.PayloadSize(position);
            byte[] payload = new byte[size];
            this.sourceStream.Read(payload, 0, size);
            chunk.SetPayload(payload);
        }
        return chunk;
    }

    /// <summary>
    /// Returns the bytes left in the current box after consumed: a length of 30 with 8 consumed
    /// gives 22. A negative size is rejected, and on seekable streams so is one larger than what
    /// remains.
    /// </summary>
    private int PayloadSize(int consumed) {
        int size = this.chunkLength - consumed;
        if (size < 0 || (this.sourceStream.CanSeek && size > this.sourceStream.Length - this.sourceStream.Position))
            throw new IOException(PdfNamedAction.b("", 11));
        return size;
    }

    private void ReleaseResources() {
        if ((this.sourceStream) != null) {
            (this.sourceStream).Dispose();
            this.sourceStream = null;
        }

        if ((this.imageData) != null)
            this.imageData = null;

        if ((this.entryList) != null) {
            this.entryList.Clear();
            this.entryList = null;
        }
    }

    /// <summary>
    /// isSaved makes the dictionary get written at most once, so repeat calls return at once.
    /// </summary>
    internal override void Save() {
        if (this.isSaved)
            return;

        ContentWriter writer = (ContentWriter)this.Stream;
        writer.SetProperty("/Type", new PdfName("/XObject"));
        writer.SetProperty("/Subtype", new PdfName("/Image"));
        writer.SetProperty("/Width", new PdfInteger(this.Width));
        writer.SetProperty("/Height", new PdfInteger(this.Height));
        writer.SetProperty("/Filter", new PdfName("/FlateDecode"));

        // A depth of 1 gets a /Decode entry instead of a colour space, and any other positive
        // depth gets /DeviceRGB. The bits entry comes from colorType, which the codestream branch
        // sets to 8.
        if (this.bitDepth > 0) {
            switch (this.bitDepth) {
                case 1:
                    writer.SetProperty("/Decode", new PdfName("[1 0]"));
                    break;
                case 3:
                    writer.SetProperty("/ColorSpace", new PdfName("/DeviceRGB"));
                    break;
                default:
                    writer.SetProperty("/ColorSpace", new PdfName("/DeviceRGB"));
                    break;
            }
            writer.SetProperty("/BitsPerComponent", new PdfInteger(this.colorType));
        }

        this.isSaved = true;
        this.Stream.SetCompressed(false);
        // After saving, only the dimensions and flags remain. The stream, image bytes and colour
        // entries are dropped.
        this.ReleaseResources();
    }

    /// <summary>
    /// The index is ignored, and every call goes to the parameterless Save.
    /// </summary>
    internal override void Save(int index) {
        this.Save();
    }

    /// <summary>
    /// A list of nullable numbers with an optional payload. The position accessors return null when
    /// the list is too short, such as Second on a one-item list.
    /// </summary>
    internal class ImageChunkList : List<int?> {

        private byte[] payload;

        public int? First() {
            if (this.Count <= 0)
                return null;
            return this[0];
        }

        public int? Second() {
            if (this.Count <= 1)
                return null;
            return this[1];
        }

        public int? Third() {
            if (this.Count <= 2)
                return null;
            return this[2];
        }

        public int? Fourth() {
            if (this.Count <= 3)
                return null;
            return this[3];
        }

        public byte[] Payload() {
            return this.payload;
        }

        internal void SetPayload(byte[] value) {
            this.payload = value;
        }

        public ImageChunkList() {
        }
    }
}
