/*
 * Reads the header of a box-structured image from a stream and later writes image dictionary
 * entries through an object writer. All three PdfImageLoader constructors end in the stream
 * constructor, which stores a new spr᭄ built from StreamUtil.ᜀ(stream) in Stream and then calls
 * Parse. Parse reads big-endian integers with ReadInt and walks boxes with ReadBoxHeader, filling
 * width, height, componentCount, bitDepth and either rawData or entries, and it closes source in
 * its finally block. Save writes its entries once, guarded by isFinished, and then releases the
 * buffers. The file also holds a space layout span, a DOM node collection that reruns its query on
 * every access, and an orientation media feature.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Dom.Iterator;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.Graphics;

internal sealed partial class PdfImageLoader : PdfImage
{
    internal override System.Drawing.Image Thumbnail
    {
        // Always null; this image type produces no thumbnail.
        get { return null; }
    }

    public override int Width
    {
        get { return width; }
    }

    public override int Height
    {
        get { return height; }
    }

    public override float ᜊ
    {
        get { return PdfUnitConvertor.dzt; }
    }

    public override float ᜋ
    {
        get { return PdfUnitConvertor.ᜁ; }
    }

    public PdfImageLoader(string path)
        : this(System.IO.File.ReadAllBytes(path))
    {
    }

    public PdfImageLoader(byte[] bytes)
        : this(new System.IO.MemoryStream(bytes))
    {
    }

    public PdfImageLoader(System.IO.Stream stream)
    {
        // -1 means no value was read; only the second header branch of Parse sets it, and Save
        // writes its extra entries only when it is above zero.
        pendingOffset = -1;
        // A depth of 1 holds until Parse reads a depth byte or sets 8 in its second branch.
        bitDepth = 1;
        source = stream;
        Stream = new spr᭄(StreamUtil.ᜀ(stream));
        // Parse runs during construction, so a malformed stream makes the constructor throw, and
        // source is closed either way.
        Parse();
    }

    /// <summary>
    /// Reads byteCount bytes, most significant first: shift counts down and shift &lt;&lt; 3 turns
    /// it into a bit offset, so the bytes 00 00 01 02 with byteCount 4 give 1 &lt;&lt; 8 plus 2,
    /// which is 258.
    /// </summary>
    private int ReadInt(int byteCount)
    {
        int result = 0;
        for (int shift = byteCount - 1; shift >= 0; shift--)
        {
            result += source.ReadByte() << (shift << 3);
        }

        return result;
    }

    /// <summary>
    /// Reads a box header into chunkLength and chunkType. A length of 1 means an eight-byte length
    /// follows; only its low four bytes are kept, so the high four must be zero and a zero low part
    /// is rejected. A plain length of 0 is rejected as well.
    /// </summary>
    private void ReadBoxHeader()
    {
        int num = 1;
        chunkLength = ReadInt(4);
        chunkType = ReadInt(4);
        if (chunkLength == 1)
        {
            if (ReadInt(4) != 0)
            {
                throw new System.IO.IOException(PdfNamedAction.b("", num));
            }

            chunkLength = ReadInt(4);
            if (chunkLength == 0)
            {
                throw new System.ArgumentException(PdfNamedAction.b("", num));
            }
        }
        else if (chunkLength == 0)
        {
            throw new System.IO.IOException(PdfNamedAction.b("", num));
        }
    }

    private void Parse()
    {
        int num = 18;
        try
        {
            chunkLength = ReadInt(4);
            // A first length of 12 selects the box layout; otherwise the same four bytes are
            // compared against a single value that selects the second layout, and anything else
            // throws.
            if (chunkLength == 12)
            {
                // isLoaded is set as soon as the 12-byte first box is seen, before its type and
                // payload are checked.
                isLoaded = true;
                chunkType = ReadInt(4);
                if (1783636000 != chunkType)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", num));
                }

                // The first box's four-byte payload must equal a fixed value.
                if (218793738 != ReadInt(4))
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", num));
                }

                ReadBoxHeader();
                if (1718909296 != chunkType)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", num));
                }

                // Skips the rest of this box; with a plain header chunkLength includes the eight
                // header bytes, so chunkLength - 8 is the payload left to skip.
                ByteFilter.ᜀ(source, chunkLength - 8);
                ReadBoxHeader();
                // Skips boxes until the wanted type appears; meeting the other type tested inside
                // the loop first is an error.
                while (1785737832 != chunkType)
                {
                    if (chunkType == 1785737827)
                    {
                        throw new System.IO.IOException(PdfNamedAction.b("", num));
                    }

                    ByteFilter.ᜀ(source, chunkLength - 8);
                    ReadBoxHeader();
                }

                // The next header is read at once, so the box checked below must come directly
                // after the header of the box found by the loop.
                ReadBoxHeader();
                if (1768449138 != chunkType)
                {
                    throw new System.IO.IOException(PdfNamedAction.b("", num));
                }

                // Height comes before width here, then a two-byte component count and a one-byte
                // depth, after which three bytes are skipped.
                height = ReadInt(4);
                width = ReadInt(4);
                componentCount = ReadInt(2);
                bitDepth = ReadInt(1);
                ByteFilter.ᜀ(source, 3);
                ReadBoxHeader();
                // Either a single box whose whole payload goes into rawData, or a run of boxes of
                // one type that ReadEntry turns into PixelRow items.
                if (chunkType == 1651532643)
                {
                    // The length is checked before the buffer is allocated, so a length larger
                    // than the remaining data throws instead of allocating.
                    CheckBoxLength(chunkLength - 8);
                    rawData = new byte[chunkLength - 8];
                    source.Read(rawData, 0, chunkLength - 8);
                }
                else
                {
                    while (chunkType == 1668246642)
                    {
                        if (entries == null)
                        {
                            entries = new List<PixelRow>();
                        }

                        entries.Add(ReadEntry());
                        try
                        {
                            ReadBoxHeader();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            else if (chunkLength == -11534511)
            {
                // Second layout: after four skipped bytes come four 4-byte values, and each size
                // is reduced by its offset, so xSize 640 with xOffset 40 gives a width of 600.
                ByteFilter.ᜀ(source, 4);
                int xSize = ReadInt(4);
                int ySize = ReadInt(4);
                int xOffset = ReadInt(4);
                int yOffset = ReadInt(4);
                ByteFilter.ᜀ(source, 16);
                // Save later switches on this two-byte value; depth is fixed at 8 for this layout.
                pendingOffset = ReadInt(2);
                bitDepth = 8;
                height = ySize - yOffset;
                width = xSize - xOffset;
            }
            else
            {
                throw new System.IO.IOException(PdfNamedAction.b("", num));
            }
        }
        finally
        {
            // Runs after success and failure alike; errors from Close are ignored, and source is
            // nulled so ReleaseResources does not dispose it again.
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

    /// <summary>
    /// Parses the current box's payload into a PixelRow: three one-byte values, then a four-byte
    /// value if the first is 1 or a 0 placeholder otherwise, so the row always holds four items.
    /// consumed starts at 8 for the header, so with chunkLength 20 and a first value of 1, 8 + 3 +
    /// 4 = 15 bytes are counted and the remaining 5 become the row's data.
    /// </summary>
    private PixelRow ReadEntry()
    {
        int consumed = 8;
        PixelRow row = new PixelRow();
        for (int i = 0; i < 3; i++)
        {
            row.Add(ReadInt(1));
            consumed++;
        }

        int? first = row.GetFirst();
        if (first == 1)
        {
            row.Add(ReadInt(4));
            consumed += 4;
        }
        else
        {
            row.Add(0);
        }

        if (chunkLength - consumed > 0)
        {
            CheckBoxLength(chunkLength - consumed);
            byte[] data = new byte[chunkLength - consumed];
            source.Read(data, 0, chunkLength - consumed);
            row.SetData(data);
        }

        return row;
    }

    /// <summary>
    /// Throws for a negative length and, only when the stream can seek, for a length larger than
    /// the bytes left; on a non-seekable stream only the sign is checked.
    /// </summary>
    private void CheckBoxLength(int length)
    {
        int num = 18;
        if (length < 0 || (source.CanSeek && length > source.Length - source.Position))
        {
            throw new System.IO.IOException(PdfNamedAction.b("", num));
        }
    }

    private int GetComponentCount()
    {
        return componentCount;
    }

    private byte[] GetRawData()
    {
        return rawData;
    }

    private List<PixelRow> GetEntries()
    {
        return entries;
    }

    private bool IsLoaded()
    {
        return isLoaded;
    }

    /// <summary>
    /// Disposes source if it is still open and drops the parsed buffers; Save calls this as its
    /// last step.
    /// </summary>
    private void ReleaseResources()
    {
        if (source != null)
        {
            source.Dispose();
            source = null;
        }

        rawData = null;
        if (entries != null)
        {
            entries.Clear();
            entries = null;
        }
    }

    /// <summary>
    /// Writes entries through the IObjectWriter view of Stream: two names, the width, the height
    /// and a further name, then, only when pendingOffset is above zero, a name chosen by its value
    /// (1, 3 or any other) followed by bitDepth. After the first call isFinished makes later calls
    /// return at once.
    /// </summary>
    internal override void Save()
    {
        int num = 15;
        if (isFinished)
        {
            return;
        }

        IObjectWriter writer = (IObjectWriter)Stream;
        writer.ᜀ(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
        writer.ᜀ(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
        writer.ᜀ(PdfNamedAction.b("", num), new PdfNumber(Width));
        writer.ᜀ(PdfNamedAction.b("", num), new PdfNumber(Height));
        writer.ᜀ(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
        if (pendingOffset > 0)
        {
            switch (pendingOffset)
            {
                case 1:
                    writer.ᜀ(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
                    break;
                case 3:
                    writer.ᜀ(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
                    break;
                default:
                    writer.ᜀ(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
                    break;
            }

            writer.ᜀ(PdfNamedAction.b("", num), new PdfNumber(bitDepth));
        }

        isFinished = true;
        Stream.ᜀ(false);
        ReleaseResources();
    }

    /// <summary>
    /// The level argument is ignored.
    /// </summary>
    internal override void Save(int level)
    {
        Save();
    }

    internal partial class PixelRow : List<int?>
    {
        /// <summary>
        /// Each getter returns null instead of throwing when the row is too short; rows built by
        /// ReadEntry always hold four items.
        /// </summary>
        public int? GetFirst()
        {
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

        public byte[] Data()
        {
            return data;
        }

        internal void SetData(byte[] value)
        {
            data = value;
        }

        public PixelRow()
        {
        }
    }
}

/// <summary>
/// Holds no data of its own and only reports the Space span type.
/// </summary>
internal class SpaceLayoutSpan : sprᴒ
{
    public override BasicLayoutSpanType SpanType
    {
        get { return BasicLayoutSpanType.Space; }
    }

    public SpaceLayoutSpan()
    {
    }
}

[System.Reflection.DefaultMember("Item")]
internal partial class DomNodeCollection : sprᾙ, System.IDisposable
{
    public DomNodeCollection(DomNode node)
    {
        owner = node;
        query = null;
    }

    public DomNodeCollection(DomNode node, string tagName)
    {
        owner = node;
        // The tag name is upper-cased before it goes into the query.
        query = new NodeQuery(tagName.ToUpper(), node.hcm().ᜏ().Add(PdfNamedAction.b("", 14)));
    }

    public DomNodeCollection(DomNode node, string tagName, IEnumerable<KeyValuePair<string, string>> attributes,
        AttributeFilterOptions options)
    {
        owner = node;
        query = new FilteredNodeQuery(tagName.ToUpper(), attributes, options, node.hcm().ᜏ().Add(PdfNamedAction.b("", 14)));
    }

    public DomNodeCollection(DomNode node, IEnumerable<string> tagNames)
    {
        owner = node;
        query = new NodeQuery(tagNames, node.hcm().ᜏ().Add(PdfNamedAction.b("", 4)));
    }

    public DomNodeCollection(DomNode node, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
    {
        owner = node;
        query = new FilteredNodeQuery(filters, options, node.hcm().ᜏ().Add(PdfNamedAction.b("", 5)));
    }

    public DomNodeCollection(DomNode node, string namespaceUri, string tagName)
    {
        owner = node;
        query = new NodeQuery(namespaceUri, tagName, node.hcm().ᜏ().Add(PdfNamedAction.b("", 10)));
    }

    public DomNodeCollection(DomNode node, string namespaceUri, string tagName, IEnumerable<KeyValuePair<string, string>> attributes,
        AttributeFilterOptions options)
    {
        owner = node;
        query = new FilteredNodeQuery(namespaceUri, tagName, attributes, options, node.hcm().ᜏ().Add(PdfNamedAction.b("", 5)));
    }

    public DomNodeCollection(DomNode node, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
    {
        owner = node;
        query = new NodeQuery(qualifiedNames, node.hcm().ᜏ().Add(PdfNamedAction.b("", 3)));
    }

    public DomNodeCollection(DomNode node, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options)
    {
        owner = node;
        query = new FilteredNodeQuery(filters, options, node.hcm().ᜏ().Add(PdfNamedAction.b("", 14)));
    }

    /// <summary>
    /// Opens a fresh cursor and returns the node reached after skipping index nodes, so each lookup
    /// walks from the start; the range check also reads Count, which walks the whole result once
    /// more.
    /// </summary>
    public override DomNode GetNodeAt(int index)
    {
        if (index < 0 || index > Count)
        {
            return null;
        }

        using (NodeCursor cursor = ((QueryProvider)owner.hcm()).ᜁ(owner, 1, query, false))
        {
            while (true)
            {
                DomNode node = cursor.ᜋ();
                if (index == 0)
                {
                    return node;
                }

                index--;
            }
        }
    }

    /// <summary>
    /// Not cached: every read opens a new cursor and counts nodes until ᜋ returns null, so the
    /// value reflects the tree at that moment.
    /// </summary>
    public override int Count
    {
        get
        {
            int count = 0;
            using (NodeCursor cursor = ((QueryProvider)owner.hcm()).ᜁ(owner, 1, query, false))
            {
                while (cursor.ᜋ() != null)
                {
                    count++;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// The cursor is not disposed here; it is handed to the NodeEnumerator.
    /// </summary>
    public override IEnumerator<DomNode> GetEnumerator()
    {
        NodeCursor firstState = ((QueryProvider)owner.hcm()).ᜁ(owner, 1, query, false);
        return new NodeEnumerator(firstState);
    }

    /// <summary>
    /// Only clears references; afterwards Count, GetNodeAt and GetEnumerator cannot be used, since
    /// each of them dereferences owner.
    /// </summary>
    public void Dispose()
    {
        owner = null;
        query = null;
    }
}

internal partial class OrientationMediaFeature : ia, sprề
{
    public OrientationMediaFeature(aol name, aol value)
        : base(name, value)
    {
        // The value is converted to an Orientation once, at construction, and ᜀ then compares
        // against the stored result.
        orientation = akj.ᜁ<Orientation>().ᜀ(value.ᜄ());
    }

    /// <summary>
    /// Determines whether the specified orientation is supported.
    /// </summary>
    /// <param name="device">The orientation.</param>
    /// <returns>
    /// <c>true</c> if the specified orientation is supported; otherwise, <c>false</c>.
    /// </returns>
    public override bool ᜀ(sprύ device)
    {
        return orientation == device.ᜂ();
    }
}
