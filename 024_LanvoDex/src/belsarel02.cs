/*
 * Decodes one segment whose layout follows the order of reads below. TableLoader first loads one
 * or two flag words, then a four-short header and a list of referenced elements. It gathers the
 * pages of every kind-0 element into one array and either picks code tables and decodes a list of
 * per-page lengths, or sets kpe up with a fixed bit width. It then passes all of this to a new
 * Block, which is either added as a record or merged into an existing section's block. RecordList
 * holds a length-prefixed run of SprmRecord entries that it reads and writes as a unit and
 * compares in order.
 */
using System;

internal partial class TableLoader : FilterBase
{

    /// <summary>
    /// Creates empty flag holders and two two-slot short arrays, which ReadFlags fills only when
    /// refinement with template 0 is set. isExchange decides, at the end of decoding, between
    /// adding a new record and merging into an existing section.
    /// </summary>
    public TableLoader(DocumentReader cos, bool isExchange) : base(cos)
    {
        this.vfk = new PrimaryFlags();
        this.vfl = new SecondaryFlags();
        this.vfo = new short[2];
        this.vfp = new short[2];
        this.vfq = new HeaderReader();
        this.vfr = new ByteLayout();
        this.vfs = new ChannelLookup();
        this.vfn = isExchange;
    }

    /// <summary>
    /// The reads from kpg follow the stream layout in order, so steps that read from it cannot be
    /// moved around.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c()
    {
        int offset3 = 16;
        base.__n5feceb66ffc86f38d952786c();
        // ReadFlags must run before anything else here, because every later GetFlagValue call on
        // vfk and vfl reads the words it loads.
        ReadFlags();
        short[] header = new short[4];
        kpg.ReadShorts(header);
        this.vfm = this.vfr.pzf(header);
        int elementCount = kpc.ndq();
        int[] elementIds = kpc.ndr();
        System.Collections.IList otherElements = new System.Collections.ArrayList();
        System.Collections.IList imageElements = new System.Collections.ArrayList();
        int pageCount = 0;
        // Only kinds 0 and 53 are kept. A kind-0 element is cast to ImageTileSet and its pages are
        // counted, so pageCount is the total over all image elements.
        for (int index = 0; index < elementCount; index++)
        {
            Element2 element = kpg.FindElement(elementIds[index]);
            int kind = element.kpc.ndo();
            if (kind == 0)
            {
                imageElements.Add(element);
                pageCount += ((ImageTileSet)(object)element).PageCount();
            }
            else if (kind == 53)
            {
                otherElements.Add(element);
            }
        }

        // codeLength is the ceiling of log2(pageCount), the bits needed to index every page. For 5
        // pages, limit goes 1, 2, 4, 8 and codeLength ends at 3; for 0 or 1 page it stays 0.
        int codeLength = 0;
        for (int limit = 1; limit < pageCount; limit <<= 1)
        {
            codeLength++;
        }

        // The pages of all image elements are copied in element order, so page indices run across
        // elements in that order.
        Block[] pages = new Block[pageCount];
        int pageIndex = 0;
        System.Collections.IEnumerator enumerator = imageElements.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Element2 imageElement = (Element2)enumerator.Current;
            if (imageElement.kpc.ndo() == 0)
            {
                Block[] tiles = ((ImageTileSet)(object)imageElement).GetPages();
                for (int tileIndex = 0; tileIndex < tiles.Length; tileIndex++)
                {
                    pages[pageIndex] = tiles[tileIndex];
                    pageIndex++;
                }
            }
        }

        int[][] tableFirstS = null;
        int[][] tableDeltaS = null;
        int[][] tableDeltaT = null;
        int[][] tableRefDw = null;
        int[][] tableRefDh = null;
        int[][] tableRefDx = null;
        int[][] tableRefDy = null;
        int[][] tableRefSize = null;
        // When this flag is set, each of the eight tables below is chosen from those vfq holds by
        // a selection read from vfl. A selection value with no branch leaves that table null.
        bool useHuffman = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3)) != 0;
        if (useHuffman)
        {
            int selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableFirstS = vfq.ahpv;
            }
            else if (selection == 1)
            {
                tableFirstS = vfq.ahpw;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableDeltaS = vfq.ahpx;
            }
            else if (selection == 1)
            {
                tableDeltaS = vfq.ahpy;
            }
            else if (selection == 2)
            {
                tableDeltaS = vfq.ahpz;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableDeltaT = vfq.ahqa;
            }
            else if (selection == 1)
            {
                tableDeltaT = vfq.ahqb;
            }
            else if (selection == 2)
            {
                tableDeltaT = vfq.ahqc;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableRefDw = vfq.ahqd;
            }
            else if (selection == 1)
            {
                tableRefDw = vfq.ahqe;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableRefDh = vfq.ahqd;
            }
            else if (selection == 1)
            {
                tableRefDh = vfq.ahqe;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableRefDx = vfq.ahqd;
            }
            else if (selection == 1)
            {
                tableRefDx = vfq.ahqe;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableRefDy = vfq.ahqd;
            }
            else if (selection == 1)
            {
                tableRefDy = vfq.ahqe;
            }

            selection = this.vfl.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            if (selection == 0)
            {
                tableRefSize = vfq.ahpq;
            }
        }

        // codeTable has 36 rows and entries has pageCount + 1 rows, so there is one spare row past
        // the last page.
        int[][] codeTable = vfs.pxi(36, 4);
        int[][] entries = vfs.pxi(pageCount + 1, 4);
        // Without Huffman tables, entries is dropped and kpe is set up with codeLength instead.
        if (!useHuffman)
        {
            entries = null;
            kpe.abos(codeLength);
            kpe.abot();
        }
        else
        {
            kpg.AlignToByte();
            // Each of the first 32 rows pairs a value from 0 to 31 with a 4-bit length read from
            // the stream. Rows 32 to 34 pair 259, 515 and 523 with their lengths and with 2, 3 and
            // 7 in the third column. Row 35 is a three-element end row carrying vfq.ahpp, and only
            // the first 35 rows are passed to vfq.ahqf.
            for (int codeIndex = 0; codeIndex < 32; codeIndex++)
            {
                codeTable[codeIndex] = new int[4] { codeIndex, kpg.ReadBitsValue(4), 0, 0 };
            }
            codeTable[32] = new int[4] { 259, kpg.ReadBitsValue(4), 2, 0 };
            codeTable[33] = new int[4] { 515, kpg.ReadBitsValue(4), 3, 0 };
            codeTable[34] = new int[4] { 523, kpg.ReadBitsValue(4), 7, 0 };
            codeTable[35] = new int[3] { 0, 0, vfq.ahpp };
            codeTable = vfq.ahqf(codeTable, 35);

            // Each entry starts as its own page index with a zero length in column 1.
            for (int entryIndex = 0; entryIndex < pageCount; entryIndex++)
            {
                entries[entryIndex] = new int[4] { entryIndex, 0, 0, 0 };
            }

            // Decodes one value per step and fills column 1 of entries until pageCount values are
            // set; any run is cut off at pageCount.
            int position = 0;
            while (position < pageCount)
            {
                int code = kpd.ahqf(codeTable).abpb();
                // A value above 512 is a run of zeros: 515 writes 0 into the next three entries.
                if (code > 512)
                {
                    code -= 512;
                    while (code != 0 && position < pageCount)
                    {
                        entries[position++][1] = 0;
                        code--;
                    }
                }
                else if (code <= 256)
                {
                    // A value up to 256 is stored directly as that entry's length.
                    entries[position++][1] = code;
                }
                else
                {
                    // A value from 257 to 512 repeats the previous entry's length: 259 copies it
                    // into the next three entries.
                    code -= 256;
                    while (code != 0 && position < pageCount)
                    {
                        entries[position][1] = entries[position - 1][1];
                        position++;
                        code--;
                    }
                }
            }

            // The spare row at index pageCount gets length 0 and vfq.ahpp in column 2, like
            // codeTable's end row, before the table is built from the first pageCount rows.
            entries[pageCount][1] = 0;
            entries[pageCount][2] = vfq.ahpp;
            entries = vfq.ahqf(entries, pageCount);
            // Returns to a byte boundary after the bit-level reading so the following flag reads
            // start aligned.
            kpg.AlignToByte();
        }

        bool refine = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3)) != 0;
        int stripSetting = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
        int cornerSetting = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
        int modeSetting = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
        bool defaultPixel = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3)) != 0;
        int combineSetting = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
        int offsetSetting = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
        int templateSetting = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
        // With refinement on, kpe is set up for the template read above before the Block uses it.
        if (refine)
        {
            kpe.abof(templateSetting, (ImageSink)null);
        }

        Block highlight = new Block(this.pyu, this.pyv, this.kpe, this.kpd, this.kpf);
        // All settings, tables, pages and the two value pairs from ReadFlags go to the Block in
        // one call; a table left null is passed as null.
        highlight.anhu(useHuffman, refine, this.vfm, stripSetting, pageCount, entries, codeLength, pages, cornerSetting, modeSetting, defaultPixel, combineSetting, offsetSetting, tableFirstS, tableDeltaS, tableDeltaT, tableRefDw, tableRefDh, tableRefDx, tableRefDy, tableRefSize, templateSetting, vfo, vfp, kpg);
        // Without isExchange, the Block becomes a new record tagged with kpc.ndm(). Otherwise it
        // is merged into the block of the section that kpc.nds() names, using an operation value
        // read from pyy.
        if (!this.vfn)
        {
            highlight.anhs = kpc.ndm();
            kpg.AddRecord(highlight);
        }
        else
        {
            Processor processor = kpg.FindSection(kpc.nds());
            Block target = processor.tec();
            int operation = this.pyy.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset3));
            target.anhu(highlight, this.pyw, this.pyx, (long)operation);
        }
        kpg.AlignToByte();
    }

    /// <summary>
    /// Reads a two-short flag word into vfk and, when one of its flags is set, a second word into
    /// vfl. Then, only when refinement is on with template 0, it reads four values through kpj in
    /// the order vfo[0], vfp[0], vfo[1], vfp[1], so the two arrays hold two interleaved pairs.
    /// </summary>
    private void ReadFlags()
    {
        int offset = 7;
        short[] primary = new short[2];
        kpg.ReadShorts(primary);
        int flags = this.vfr.pzg(primary);
        this.vfk.setFlags(flags);
        bool hasSecondary = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset)) != 0;
        if (hasSecondary)
        {
            short[] secondary = new short[2];
            kpg.ReadShorts(secondary);
            flags = this.vfr.pzg(secondary);
            this.vfl.setFlags(flags);
        }
        bool refine = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset)) != 0;
        int template = this.vfk.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", offset));
        if (refine && template == 0)
        {
            this.vfo[0] = kpj();
            this.vfp[0] = kpj();
            this.vfo[1] = kpj();
            this.vfp[1] = kpj();
        }
    }
}

internal partial class RecordList : RecordBase
{
    /// <summary>
    /// Returns the stored list itself, so a caller that adds to it changes this record's contents.
    /// </summary>
    public System.Collections.ArrayList Records()
    {
        return vli;
    }

    public void SetRecords(System.Collections.ArrayList value)
    {
        vli = value;
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // Reads a length prefix, then parses SprmRecords until the stream position reaches start
        // plus that length. A record that runs past the end is still kept, and the loop stops
        // after it. Records are appended, so entries already in the list stay in front.
        int length = BinaryHelper.hyh(reader);
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end)
        {
            SprmRecord record = new SprmRecord();
            record.__n5feceb66ffc86f38d952786c(reader);
            Records().Add(record);
        }
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // The prefix must equal the summed Size() of all records, because ReadFields uses it to
        // find where the list ends. An empty list writes a prefix of 0 and nothing else.
        int size = 0;
        foreach (SprmRecord record in Records())
        {
            size += record.Size();
        }
        BinaryHelper.hyf(writer, size);
        foreach (SprmRecord record in Records())
        {
            record.__n06de973bb45531d52cdbd483(writer);
        }
    }

    public override bool Equals2(object obj)
    {
        // Equal only to another RecordList with the same count and pairwise-equal records in the
        // same order, so a reordered list is not equal.
        RecordList other = obj as RecordList;
        if (other == null)
        {
            return false;
        }
        if (Records().Count != other.Records().Count)
        {
            return false;
        }
        for (int index = 0; index < Records().Count; index++)
        {
            if (!Records()[index].Equals(other.Records()[index]))
            {
                return false;
            }
        }
        return true;
    }

    public RecordList()
    {
        // Starts with an empty list so Records() is non-null until SetRecords replaces it.
        vli = new System.Collections.ArrayList();
    }
}
