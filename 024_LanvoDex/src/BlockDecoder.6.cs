/*
 * Decodes one region record from a sequential input stream and either stores the resulting frame
 * or draws it straight onto a page frame, with a small fixed-layout binary record type alongside.
 * BlockDecoder reads its flag words and optional table selections first, then the instance count,
 * then gathers the tile frames from the segments this one refers to into a single symbol array. It
 * builds the per-symbol code lengths from the stream when the Huffman flag is set, configures the
 * remaining decoders from the flags and hands everything to a new CodecFrame. FlagRecord packs an
 * identifier, a hidden bit, an offset and a priority into eight bytes.
 */
using System.Collections;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Holds the flag state read by ReadFlags so the main decode method can pick tables and parameters
/// from it afterwards; one instance decodes one region.
/// </summary>
internal class BlockDecoder : RasterizerBase
{
    /// <summary>
    /// Filled by ReadFlags from the first flag word; read again later for the Huffman, refinement
    /// and placement settings.
    /// </summary>
    private spr2380 regionFlags;
    /// <summary>
    /// Only set when the region flags select Huffman coding; otherwise its selections are never
    /// read.
    /// </summary>
    private spr9383 huffmanFlags;
    private int instanceCount;
    /// <summary>
    /// Chooses the final step: true composes the region onto the page now, false stores it for
    /// later use.
    /// </summary>
    private bool immediate;
    /// <summary>
    /// Two adaptive-template offsets per axis, read only when refinement is on with template 0;
    /// left as zeros otherwise and passed on unchanged.
    /// </summary>
    private short[] refinementAtX;
    private short[] refinementAtY;
    private CodeTables codeTables;
    private SizeCoder sizeCoder;
    private RowDecoder rowDecoder;

    public BlockDecoder(ExecutionContext context, bool immediate)
        : base(context)
    {
        regionFlags = new spr2380();
        huffmanFlags = new spr9383();
        refinementAtX = new short[2];
        refinementAtY = new short[2];
        codeTables = new CodeTables();
        sizeCoder = new SizeCoder();
        rowDecoder = new RowDecoder();
        this.immediate = immediate;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        int stringKey = 11;

        // The base step must run first, then ReadFlags, because every value here comes from one
        // stream in a fixed order.
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();

        // Four bytes are read and combined into the instance count after the flag words.
        short[] countBytes = new short[4];
        kds.akxe(countBytes);
        instanceCount = sizeCoder.paz(countBytes);

        int referredCount = kdo.mnb();
        int[] referredSegments = kdo.mnc();
        IList tableSegments = new ArrayList();
        IList symbolSegments = new ArrayList();
        int symbolCount = 0;

        // Walks the referred segments once: type 0 ones supply tiles and add to the symbol total,
        // type 53 ones are collected separately.
        for (int referenceIndex = 0; referenceIndex < referredCount; referenceIndex++)
        {
            FrameHandle segment = kds.akxi(referredSegments[referenceIndex]);
            int segmentType = segment.kdo.mmz();
            if (segmentType == 0)
            {
                symbolSegments.Add(segment);
                symbolCount += ((TileSet)(object)segment).TileCount();
            }
            else if (segmentType == 53)
            {
                tableSegments.Add(segment);
            }
        }

        // Smallest bit width that can index every symbol; for 5 symbols limit goes 1, 2, 4, 8,
        // giving 3, and 0 or 1 symbols give 0.
        int codeLength = 0;
        int limit = 1;
        while (limit < symbolCount)
        {
            codeLength++;
            limit <<= 1;
        }

        // Copies the tiles in reference order into one flat array, stopping at symbolCount so a
        // segment whose array is longer than its reported count cannot overflow it.
        int symbolIndex = 0;
        CodecFrame[] symbols = new CodecFrame[symbolCount];
        foreach (FrameHandle symbolSegment in symbolSegments)
        {
            if (symbolSegment.kdo.mmz() == 0)
            {
                CodecFrame[] tiles = ((TileSet)(object)symbolSegment).GetTiles();
                for (int tileIndex = 0; tileIndex < tiles.Length && symbolIndex < symbolCount; tileIndex++)
                {
                    symbols[symbolIndex] = tiles[tileIndex];
                    symbolIndex++;
                }
            }
        }

        int[][] firstSTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refinementWidthTable = null;
        int[][] refinementHeightTable = null;
        int[][] refinementXTable = null;
        int[][] refinementYTable = null;
        int[][] refinementSizeTable = null;
        bool useHuffman = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int index = 0;

        // Each selection is read in this fixed order; a value outside the handled cases leaves
        // that table null.
        if (useHuffman)
        {
            int firstSSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (firstSSelection == 0)
            {
                firstSTable = codeTables.aekg;
            }
            else if (firstSSelection == 1)
            {
                firstSTable = codeTables.aekh;
            }

            int deltaSSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (deltaSSelection == 0)
            {
                deltaSTable = codeTables.aeki;
            }
            else if (deltaSSelection == 1)
            {
                deltaSTable = codeTables.aekj;
            }
            else if (deltaSSelection == 2)
            {
                deltaSTable = codeTables.aekk;
            }

            int deltaTSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (deltaTSelection == 0)
            {
                deltaTTable = codeTables.aekl;
            }
            else if (deltaTSelection == 1)
            {
                deltaTTable = codeTables.aekm;
            }
            else if (deltaTSelection == 2)
            {
                deltaTTable = codeTables.aekn;
            }

            int refinementWidthSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (refinementWidthSelection == 0)
            {
                refinementWidthTable = codeTables.aeko;
            }
            else if (refinementWidthSelection == 1)
            {
                refinementWidthTable = codeTables.aekp;
            }

            int refinementHeightSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (refinementHeightSelection == 0)
            {
                refinementHeightTable = codeTables.aeko;
            }
            else if (refinementHeightSelection == 1)
            {
                refinementHeightTable = codeTables.aekp;
            }

            int refinementXSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (refinementXSelection == 0)
            {
                refinementXTable = codeTables.aeko;
            }
            else if (refinementXSelection == 1)
            {
                refinementXTable = codeTables.aekp;
            }

            int refinementYSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (refinementYSelection == 0)
            {
                refinementYTable = codeTables.aeko;
            }
            else if (refinementYSelection == 1)
            {
                refinementYTable = codeTables.aekp;
            }

            int refinementSizeSelection = huffmanFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (refinementSizeSelection == 0)
            {
                refinementSizeTable = codeTables.aekb;
            }
        }

        // Both tables have four ints per row; the symbol table gets one extra row that acts as the
        // terminating entry.
        int[][] runCodeTable = rowDecoder.ozc(36, 4);
        int[][] symbolCodeTable = rowDecoder.ozc(symbolCount + 1, 4);

        if (useHuffman)
        {
            // Stream access is reset here before the code-length fields are read, and again after
            // the tables are built.
            kds.akxg();
            for (index = 0; index < 32; index++)
            {
                // Rows 0 to 31 give each literal value a 4-bit length taken from the stream.
                runCodeTable[index] = new int[] { index, kds.akxh(4), 0, 0 };
            }

            runCodeTable[32] = new int[] { 259, kds.akxh(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, kds.akxh(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, kds.akxh(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, codeTables.aeka };
            // Turns the row lengths into a usable code table, with row 35 as the end marker.
            runCodeTable = codeTables.aekq(runCodeTable, 35);

            for (index = 0; index < symbolCount; index++)
            {
                symbolCodeTable[index] = new int[] { index, 0, 0, 0 };
            }

            index = 0;
            // Values up to 256 set one length directly, 257 to 512 repeat the previous length, and
            // above 512 write zeros; loops stop at symbolCount so a long run cannot overrun.
            while (index < symbolCount)
            {
                int code = kdp.aekq(runCodeTable).zcb();
                if (code <= 512)
                {
                    if (code <= 256)
                    {
                        symbolCodeTable[index++][1] = code;
                    }
                    else
                    {
                        // A repeat has no previous length to copy for the first symbol, so this
                        // input is rejected.
                        if (index == 0)
                        {
                            throw new InvalidDataException();
                        }

                        // For example 259 becomes 3 and copies the previous symbol's length into
                        // the next three entries.
                        code -= 256;
                        while (code != 0 && index < symbolCount)
                        {
                            symbolCodeTable[index][1] = symbolCodeTable[index - 1][1];
                            index++;
                            code--;
                        }
                    }
                }
                else
                {
                    // For example 515 becomes 3 and gives the next three symbols length 0.
                    code -= 512;
                    while (code != 0 && index < symbolCount)
                    {
                        symbolCodeTable[index++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row closes the table before it is converted, mirroring row 35 of the run
            // table.
            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = codeTables.aeka;
            symbolCodeTable = codeTables.aekq(symbolCodeTable, symbolCount);
            kds.akxg();
        }
        else
        {
            // Without Huffman coding no symbol table is passed on; symbols are instead decoded
            // with the fixed width codeLength computed above.
            symbolCodeTable = null;
            kdq.zbs(codeLength);
            kdq.zbt();
        }

        bool refine = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int logStrips = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int referenceCorner = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int transposed = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        bool defaultPixel = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int combinationOperator = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int offset = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        int refinementTemplate = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));

        // The refinement decoder is only set up when refinement is on, using the template read
        // from the flags.
        if (refine)
        {
            kdq.zbf(refinementTemplate, (RenderSettings)null);
        }

        // All decoded settings, tables and the symbol array go into the new frame in one call, so
        // argument order must match ajli's parameters.
        CodecFrame region = new CodecFrame(pao, pap, kdq, kdp, kdr);
        region.ajli(useHuffman, refine, instanceCount, logStrips, symbolCount, symbolCodeTable, codeLength, symbols,
            referenceCorner, transposed, defaultPixel, combinationOperator, offset,
            firstSTable, deltaSTable, deltaTTable, refinementWidthTable, refinementHeightTable,
            refinementXTable, refinementYTable, refinementSizeTable,
            refinementTemplate, refinementAtX, refinementAtY, kds);

        // A stored region is tagged with this segment's number before being handed to kds; an
        // immediate one is combined into the page frame at paq, par using the operation from pas.
        if (!immediate)
        {
            region.ajlg = kdo.mmx();
            kds.akxe(region);
        }
        else
        {
            FrameWriter page = kds.akxd(kdo.mnd());
            CodecFrame pageFrame = page.rwt();
            int operation = pas.GetFlagValue(PdfNamedAction.b("", stringKey));
            pageFrame.ajli(region, paq, par, (long)operation);
        }

        // Closes stream access after the region is finished, matching the earlier calls that
        // bracket the code-length fields.
        kds.akxg();
    }

    /// <summary>
    /// Reads the two-byte region flag word, then a two-byte Huffman flag word only when Huffman
    /// coding is on, then four offset values only for refinement with template 0; the reads must
    /// stay in this order.
    /// </summary>
    private void ReadFlags()
    {
        int stringKey = 15;

        short[] flagBytes = new short[2];
        kds.akxe(flagBytes);
        // The two shorts are merged by pba into one integer before the individual flags are taken
        // from it.
        int flags = sizeCoder.pba(flagBytes);
        regionFlags.setFlags(flags);

        bool useHuffman = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        if (useHuffman)
        {
            short[] huffmanBytes = new short[2];
            kds.akxe(huffmanBytes);
            flags = sizeCoder.pba(huffmanBytes);
            huffmanFlags.setFlags(flags);
        }

        bool refine = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int refinementTemplate = regionFlags.GetFlagValue(PdfNamedAction.b("", stringKey));
        // The four kdv calls interleave x and y, so the stream order is x0, y0, x1, y1.
        if (refine && refinementTemplate == 0)
        {
            refinementAtX[0] = kdv();
            refinementAtY[0] = kdv();
            refinementAtX[1] = kdv();
            refinementAtY[1] = kdv();
        }
    }
}

/// <summary>
/// Eight bytes on the wire: a packed 16-bit word, a 32-bit offset, then a 16-bit word holding the
/// priority.
/// </summary>
internal class FlagRecord : RecordBase
{
    private short identifier;
    private bool isHidden;
    private uint offset;
    private short priority;

    public short Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public uint Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    public short Priority
    {
        get { return priority; }
        set { priority = value; }
    }

    /// <summary>
    /// The low 12 bits are the identifier and bit 12 the hidden flag; bits 13 to 15 of the first
    /// word and the low 4 bits of the last word are dropped.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        ushort value = reader.ReadUInt16();
        // For example 0x1005 gives identifier 5 and hidden true.
        identifier = (short)(value & 4095);
        isHidden = (value >> 12 & 1) == 1;
        offset = reader.ReadUInt32();
        value = reader.ReadUInt16();
        // For example 0x0120 gives priority 18; the low nibble 0 is discarded.
        priority = (short)(value >> 4);
    }

    /// <summary>
    /// Identifier and priority must stay within 0 to 4095 to read back unchanged, since each is
    /// packed into 12 bits.
    /// </summary>
    protected override void WriteFields(BinaryWriter writer)
    {
        // Bits 13 to 15 are always written as zero, so any values read there are not preserved.
        ushort value = (ushort)(identifier | (isHidden ? 4096 : 0));
        writer.Write(value);
        writer.Write(offset);
        writer.Write((ushort)(priority << 4));
    }

    public FlagRecord()
    {
    }
}
