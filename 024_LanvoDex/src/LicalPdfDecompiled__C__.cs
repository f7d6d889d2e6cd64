/*
 * EncodedPdfImage reads the header of a box-structured image file, or of a bare codestream that
 * starts with a marker, to learn its width, height, bits per component and optional row records.
 * When saved, it writes dictionary entries into its PDF content stream and drops the parsed state.
 * The constructor hands the stream to ImageDataSource.ReadAll for the PDF stream body and then
 * parses the header from that same stream. The remaining classes are small: a colour filter that
 * shifts an offset, a span that reports the space type, a live element list that re-runs a
 * filtered iterator on every access, and an orientation media condition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Graphics;

internal sealed class EncodedPdfImage : PdfImage {
    /// <summary>
    /// Each value is compared with a four-byte big-endian integer returned by ReadInt;
    /// CodestreamStartMarker is negative because the int it is matched against has its top bit set.
    /// </summary>
    private const int SignatureBox = 1783636000;
    private const int SignatureValue = 218793738;
    private const int FileTypeBox = 1718909296;
    private const int HeaderBox = 1785737832;
    private const int CodestreamBox = 1785737827;
    private const int ImageHeaderBox = 1768449138;
    private const int BitsPerComponentBox = 1651532643;
    private const int ColourSpecificationBox = 1668246642;
    private const int CodestreamStartMarker = -11534511;

    /// <summary>
    /// Used only while the constructor runs: ReadHeader's finally block closes it and sets it to
    /// null, and this also closes a stream the caller passed in.
    /// </summary>
    private System.IO.Stream sourceStream;
    /// <summary>
    /// chunkLength and chunkType always hold the most recently read box header, and the parsing
    /// steps depend on that shared state.
    /// </summary>
    private int chunkLength;
    private byte[] pixelData;
    /// <summary>
    /// Starts at -1 and is set only on the codestream path, so Save writes its colour entries only
    /// for images parsed that way.
    /// </summary>
    private int rowCount;
    private int height;
    private int width;
    /// <summary>
    /// Defaults to 1; the box path overwrites it with a one-byte field and the codestream path
    /// forces it to 8.
    /// </summary>
    private int bitsPerComponent;
    /// <summary>
    /// Makes Save run its work at most once.
    /// </summary>
    private bool isSaved;
    private int chunkType;
    private int revisionNumber;
    /// <summary>
    /// Created lazily, so it stays null unless at least one colour specification box is read.
    /// </summary>
    private List<ImageRow> rowList;
    private bool loadedFlag;

    internal override System.Drawing.Image PreviewImage {
        get { return null; }
    }

    public override int Height {
        get { return height; }
    }

    public override int Width {
        get { return width; }
    }

    /// <summary>
    /// Resolution comes from PdfUnitConvertor, not from the image data.
    /// </summary>
    public override float HorizontalDpi {
        get { return PdfUnitConvertor.HorizontalDpi; }
    }

    public override float VerticalDpi {
        get { return PdfUnitConvertor.VerticalDpi; }
    }

    /// <summary>
    /// The whole file is loaded into memory, and the byte-array overload wraps the bytes in a
    /// MemoryStream.
    /// </summary>
    public EncodedPdfImage(string path) : this(File.ReadAllBytes(path)) {
    }

    public EncodedPdfImage(byte[] data) : this(new MemoryStream(data)) {
    }

    public EncodedPdfImage(System.IO.Stream stream) {
        rowCount = -1;
        bitsPerComponent = 1;
        sourceStream = stream;
        Stream = new PdfImageStream(ImageDataSource.ReadAll(stream));
        ReadHeader();
    }

    /// <summary>
    /// Builds a big-endian value, where shift &lt;&lt; 3 is the bit offset; for example, with
    /// byteCount 2 and bytes 0x01 0x02 the result is (1 &lt;&lt; 8) + 2 = 258.
    /// </summary>
    private int ReadInt(int byteCount) {
        int value = 0;
        for (int shift = byteCount - 1; shift >= 0; shift--) {
            value += sourceStream.ReadByte() << (shift << 3);
        }
        return value;
    }

    /// <summary>
    /// A length of 1 means the real length is in the next eight bytes; only values whose high four
    /// bytes are zero are accepted, so the length must fit in an int. A length of 0 is rejected in
    /// either form.
    /// </summary>
    private void ReadBoxHeader() {
        chunkLength = ReadInt(4);
        chunkType = ReadInt(4);
        if (chunkLength == 1) {
            if (ReadInt(4) != 0) {
                throw new IOException("");
            }
            chunkLength = ReadInt(4);
            if (chunkLength == 0) {
                throw new ArgumentException("");
            }
        } else if (chunkLength == 0) {
            throw new IOException("");
        }
    }

    /// <summary>
    /// The first four bytes choose the format: 12 starts a signature box, CodestreamStartMarker
    /// starts a bare codestream, and any other value throws. The finally block closes the stream
    /// whether parsing succeeds or fails.
    /// </summary>
    private void ReadHeader() {
        try {
            chunkLength = ReadInt(4);
            if (chunkLength == 12) {
                loadedFlag = true;
                chunkType = ReadInt(4);
                if (chunkType != SignatureBox) {
                    throw new IOException("");
                }
                if (ReadInt(4) != SignatureValue) {
                    throw new IOException("");
                }
                ReadBoxHeader();
                if (chunkType != FileTypeBox) {
                    throw new IOException("");
                }
                // Skips the file type payload; the 8 subtracted is the length and type fields
                // already read.
                ImageStreamHelper.Skip(sourceStream, chunkLength - 8);
                ReadBoxHeader();
                // Skips unrelated boxes until the header box; reaching the codestream box first
                // means no header was found, which is an error.
                while (chunkType != HeaderBox) {
                    if (chunkType == CodestreamBox) {
                        throw new IOException("");
                    }
                    ImageStreamHelper.Skip(sourceStream, chunkLength - 8);
                    ReadBoxHeader();
                }
                // The header box contains other boxes, so the next header read is its first child,
                // which must be the image header.
                ReadBoxHeader();
                if (chunkType != ImageHeaderBox) {
                    throw new IOException("");
                }
                // The image header payload is 14 bytes: a four-byte width, a four-byte height, a
                // two-byte field, a one-byte bits value and three skipped bytes.
                width = ReadInt(4);
                height = ReadInt(4);
                revisionNumber = ReadInt(2);
                bitsPerComponent = ReadInt(1);
                ImageStreamHelper.Skip(sourceStream, 3);
                ReadBoxHeader();
                // The next child is either a bits-per-component box, whose payload is kept raw, or
                // a run of colour specification boxes, each parsed by ReadRow.
                if (chunkType == BitsPerComponentBox) {
                    pixelData = ReadBlock(chunkLength - 8);
                } else if (chunkType == ColourSpecificationBox) {
                    do {
                        if (rowList == null) {
                            rowList = new List<ImageRow>();
                        }
                        rowList.Add(ReadRow());
                        try {
                            ReadBoxHeader();
                        } catch (Exception) {
                        }
                    } while (chunkType == ColourSpecificationBox);
                }
            } else if (chunkLength == CodestreamStartMarker) {
                // After the first four bytes, it skips four more and reads two size/offset pairs.
                // Width is taken from the second pair and height from the first; for example,
                // ySize 480 with yOffset 0 gives width 480.
                ImageStreamHelper.Skip(sourceStream, 4);
                int xSize = ReadInt(4);
                int ySize = ReadInt(4);
                int xOffset = ReadInt(4);
                int yOffset = ReadInt(4);
                ImageStreamHelper.Skip(sourceStream, 16);
                rowCount = ReadInt(2);
                bitsPerComponent = 8;
                width = ySize - yOffset;
                height = xSize - xOffset;
            } else {
                throw new IOException("");
            }
        } finally {
            if (sourceStream != null) {
                try {
                    sourceStream.Close();
                } catch {
                }
                sourceStream = null;
            }
        }
    }

    /// <summary>
    /// consumed starts at 8 to count the box header. Every row ends up with four entries, because a
    /// 0 placeholder is added when the first value is not 1. For example, with chunkLength 20 and a
    /// first value of 2, consumed is 11, so 9 trailing bytes are stored as the row data.
    /// </summary>
    private ImageRow ReadRow() {
        int consumed = 8;
        ImageRow row = new ImageRow();
        for (int i = 0; i < 3; i++) {
            row.Add(ReadInt(1));
            consumed++;
        }
        if (row.FirstValue() == 1) {
            row.Add(ReadInt(4));
            consumed += 4;
        } else {
            row.Add(0);
        }
        if (chunkLength - consumed > 0) {
            byte[] data = ReadBlock(chunkLength - consumed);
            row.SetData(data);
        }
        return row;
    }

    /// <summary>
    /// On a seekable stream, a count larger than the bytes left is rejected before any buffer is
    /// allocated. Reading happens in pieces of at most 81920 bytes, and a read returning zero
    /// throws rather than returning a short array.
    /// </summary>
    private byte[] ReadBlock(int count) {
        if (count < 0) {
            throw new IOException("");
        }
        if (sourceStream.CanSeek && count > sourceStream.Length - sourceStream.Position) {
            throw new IOException("");
        }
        using (MemoryStream buffer = new MemoryStream()) {
            byte[] chunk = new byte[Math.Min(count, 81920)];
            int remaining = count;
            while (remaining > 0) {
                int read = sourceStream.Read(chunk, 0, Math.Min(remaining, chunk.Length));
                if (read <= 0) {
                    throw new IOException("");
                }
                buffer.Write(chunk, 0, read);
                remaining -= read;
            }
            return buffer.ToArray();
        }
    }

    /// <summary>
    /// Runs after Save; sourceStream is normally already null because ReadHeader cleared it.
    /// </summary>
    private void ReleaseResources() {
        if (sourceStream != null) {
            sourceStream.Dispose();
            sourceStream = null;
        }
        if (pixelData != null) {
            pixelData = null;
        }
        if (rowList != null) {
            rowList.Clear();
            rowList = null;
        }
    }

    /// <summary>
    /// Later calls return at once. The colour entry and the bits entry are written only when
    /// rowCount is positive, with counts 1, 3 and anything else each selecting its own name object.
    /// Compression is turned off before the parsed data is released.
    /// </summary>
    internal override void Save() {
        if (isSaved) {
            return;
        }
        PdfContentStream stream = (PdfContentStream)Stream;
        stream.SetProperty("", new PdfNameObject(""));
        stream.SetProperty("", new PdfNameObject(""));
        stream.SetProperty("", new PdfNumericObject(Width));
        stream.SetProperty("", new PdfNumericObject(Height));
        stream.SetProperty("", new PdfNameObject(""));
        if (rowCount > 0) {
            switch (rowCount) {
                case 1:
                    stream.SetProperty("", new PdfNameObject(""));
                    break;
                case 3:
                    stream.SetProperty("", new PdfNameObject(""));
                    break;
                default:
                    stream.SetProperty("", new PdfNameObject(""));
                    break;
            }
            stream.SetProperty("", new PdfNumericObject(bitsPerComponent));
        }
        isSaved = true;
        Stream.SetCompression(false);
        ReleaseResources();
    }

    /// <summary>
    /// options is ignored and the call behaves like the parameterless Save.
    /// </summary>
    internal override void Save(int options) {
        Save();
    }

    /// <summary>
    /// The accessors return null instead of throwing when the list is too short. Rows built by
    /// ReadRow always hold four entries, plus optional trailing bytes.
    /// </summary>
    internal class ImageRow : List<int?> {
        private byte[] rowBytes;

        public int? FirstValue() {
            if (Count <= 0) {
                return null;
            }
            return this[0];
        }

        public int? SecondValue() {
            if (Count <= 1) {
                return null;
            }
            return this[1];
        }

        public int? ThirdValue() {
            if (Count <= 2) {
                return null;
            }
            return this[2];
        }

        public int? FourthValue() {
            if (Count <= 3) {
                return null;
            }
            return this[3];
        }

        public byte[] GetData() {
            return rowBytes;
        }

        internal void SetData(byte[] data) {
            rowBytes = data;
        }
    }
}

internal class OffsetLayoutStep : ColorFilter {
    /// <summary>
    /// Wraps the colour in a LayoutMeasure, adds the step's value to its offset and builds a new
    /// colour in the original space from the adjusted components.
    /// </summary>
    public override Color Adjust(Color color) {
        LayoutMeasure measure = new LayoutMeasure(color);
        measure.SetOffset(measure.GetOffset() + GetStep().GetValue());
        return new Color(color.GetSpace(), measure.GetComponents());
    }

    /// <summary>
    /// Returns a new instance; the class has no fields of its own to copy.
    /// </summary>
    protected override ColorFilter Clone() {
        return new OffsetLayoutStep();
    }
}

/// <summary>
/// Only reports its span type as Space.
/// </summary>
internal class SpaceSpanLayout : LayoutSpan {
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType {
        get { return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space; }
    }
}

/// <summary>
/// Nothing is cached. Count, the indexer and enumeration each create a fresh iterator from the
/// owner document over context with query, so results follow the current tree. Each indexer call
/// walks the list again, so looping over indexes costs quadratic time.
/// </summary>
internal class ElementSelection : DomNodeList, IDisposable {
    private DocumentContext context;
    private DomNodeFilter query;

    public ElementSelection(DocumentContext context) {
        this.context = context;
        // A null query is passed through unchanged to the iterator.
        query = null;
    }

    public ElementSelection(DocumentContext context, string tagName) {
        this.context = context;
        // A single tag name is upper-cased before matching, and the sequence overloads pass their
        // names through unchanged.
        query = new SelectorFilter(tagName.ToUpper(), context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        this.context = context;
        query = new AttributeFilter(tagName.ToUpper(), attributes, options, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, IEnumerable<string> tagNames) {
        this.context = context;
        query = new SelectorFilter(tagNames, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        this.context = context;
        query = new AttributeFilter(filters, options, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, string localName, string namespaceUri) {
        this.context = context;
        query = new SelectorFilter(localName, namespaceUri, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, string localName, string namespaceUri, IEnumerable<KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        this.context = context;
        query = new AttributeFilter(localName, namespaceUri, attributes, options, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, IEnumerable<KeyValuePair<string, string>> qualifiedNames) {
        this.context = context;
        query = new SelectorFilter(qualifiedNames, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public ElementSelection(DocumentContext context, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        this.context = context;
        query = new AttributeFilter(filters, options, context.GetOwnerDocument().GetNameTable().Add(""));
    }

    public override DocumentContext this[int index] {
        get {
            // Calling Count here walks the whole list before the search even starts.
            if (index < 0 || index > Count) {
                return null;
            }
            using (DomNodeIterator iterator = ((DomIteratorFactory)context.GetOwnerDocument()).CreateIterator(context, 1, query, false)) {
                // Counts index down once per node, so the node returned is the one at the
                // requested position.
                while (true) {
                    DocumentContext node = iterator.NextNode();
                    if (index == 0) {
                        return node;
                    }
                    index--;
                }
            }
        }
    }

    public override int Count {
        get {
            int count = 0;
            using (DomNodeIterator iterator = ((DomIteratorFactory)context.GetOwnerDocument()).CreateIterator(context, 1, query, false)) {
                while (iterator.NextNode() != null) {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// The iterator is handed to the enumerator and is not disposed here.
    /// </summary>
    public override IEnumerator<DocumentContext> GetEnumerator() {
        DomNodeIterator iterator = ((DomIteratorFactory)context.GetOwnerDocument()).CreateIterator(context, 1, query, false);
        return new DomNodeEnumerator(iterator);
    }

    /// <summary>
    /// Only drops references and does not dispose any iterator.
    /// </summary>
    public void Dispose() {
        context = null;
        query = null;
    }
}

internal class OrientationMediaFeature : MediaFeature, IMediaCondition {
    private LanvoDex.General.Paper.Css.Orientation orientation;

    public OrientationMediaFeature(CssValue name, CssValue value) : base(name, value) {
        // The value text is converted to an orientation once, so Matches is just an equality test
        // against the device.
        orientation = EnumConverter.Get<LanvoDex.General.Paper.Css.Orientation>().Convert(value.GetText());
    }

    public override bool Matches(RenderDevice device) {
        return orientation == device.GetOrientation();
    }
}
