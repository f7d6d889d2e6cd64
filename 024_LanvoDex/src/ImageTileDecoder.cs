/*
 * Decodes a dictionary of glyph bitmaps from a segment. ReadHeader reads, in order, the flag
 * field, optional code pairs, and the exported and new counts, so it must run before any flag is
 * used. Decode then builds one glyph list: first the exported parts of referred decoders, then
 * newly decoded glyphs read class by class, with each class sharing one height. A final run-length
 * pass chooses which glyphs become this decoder's parts. Later decoders import those parts, so a
 * decoder must be decoded before any decoder that refers to it.
 */
using LanvoDex.Actions;
using System;

internal partial class ImageTileDecoder : DecoderBase
{
    /// <summary>
    /// Exposes partCount, the number of glyphs this decoder exports; ReadHeader overwrites it from
    /// the segment data during Decode.
    /// </summary>
    internal int ColumnCount
    {
        get
        {
            return this.partCount;
        }
        set
        {
            this.partCount = value;
        }
    }

    /// <summary>
    /// Array sizes match ReadHeader: xCodes and yCodes hold up to four code pairs for generic
    /// decoding, and firstCodes and secondCodes hold two pairs for refinement.
    /// </summary>
    public ImageTileDecoder(Context context) : base(context)
    {
        this.flagReader = new FlagReader();
        this.sourceTables = new TableProvider();
        this.codeTable = new BitReader();
        this.pixelMap = new PlaneBufferPool();
        this.xCodes = new short[4];
        this.yCodes = new short[4];
        this.firstCodes = new short[2];
        this.secondCodes = new short[2];
    }

    public override void Decode()
    {
        this.ReadHeader();
        int importedCount = 0;
        // Only referred segments whose khh.mqs() is 0 are treated as glyph dictionaries; they are
        // cast to ImageTileDecoder and their parts are read, so they must already be decoded.
        int referredCount = this.khh.mqu();
        int[] referredSegments = this.khh.mqv();
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase segment = this.khl.alhi(referredSegments[index]);
            if (segment.khh.mqs() == 0)
            {
                importedCount += ((ImageTileDecoder)segment).partCount;
            }
        }

        // codeLength is the number of bits needed to index every imported and new glyph; for 5
        // glyphs the limit goes 1, 2, 4, 8, giving 3 bits, and a total of 0 or 1 gives 0 bits.
        int codeLength = 0;
        for (int limit = 1; limit < importedCount + this.groupCount; limit <<= 1)
        {
            codeLength++;
        }

        Glyph[] glyphs = new Glyph[importedCount + this.groupCount];
        int glyphIndex = 0;
        // Holds the last qualifying referred dictionary, whose retained callbacks may seed this
        // decoder's contexts below.
        ImageTileDecoder lastDictionary = null;
        for (int index = 0; index < referredCount; index++)
        {
            DecoderBase segment = this.khl.alhi(referredSegments[index]);
            if (segment.khh.mqs() == 0)
            {
                lastDictionary = (ImageTileDecoder)segment;
                for (int part = 0; part < lastDictionary.partCount; part++)
                {
                    glyphs[glyphIndex++] = lastDictionary.parts[part];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // The huffman flag chooses, throughout Decode, between table-driven reads through khi and
        // the khj path.
        bool huffman = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5)) != 0;
        int heightSelection = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        int widthSelection = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        int sizeSelection = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        int aggregateSelection = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        // Selection values other than those tested leave the matching table null; the size and
        // aggregate tables are set only when their selection is 0.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = this.sourceTables.aewq;
            }
            else if (heightSelection == 1)
            {
                heightTable = this.sourceTables.aewr;
            }
            if (widthSelection == 0)
            {
                widthTable = this.sourceTables.aewo;
            }
            else if (widthSelection == 1)
            {
                widthTable = this.sourceTables.aewp;
            }
            if (sizeSelection == 0)
            {
                sizeTable = this.sourceTables.aewn;
            }
            if (aggregateSelection == 0)
            {
                aggregateTable = this.sourceTables.aewn;
            }
        }

        int contextUsed = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        int template = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        // In the khj path the template is configured with the last referred dictionary's
        // firstCallback only when contextUsed is set and such a dictionary exists; otherwise null
        // is passed.
        if (!huffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                this.khj.zmg(template, lastDictionary.firstCallback);
            }
            else
            {
                this.khj.zmg(template, (Callback)null);
            }
            this.khj.zmg(codeLength);
            this.khj.zmh();
        }

        int refinement = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        int refinementTemplate = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        if (refinement != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                this.khj.zlt(refinementTemplate, lastDictionary.secondCallback);
            }
            else
            {
                this.khj.zlt(refinementTemplate, (Callback)null);
            }
        }

        // widths is filled only in Huffman mode without refinement, where it is needed to slice
        // the shared class bitmap into separate glyphs.
        int[] widths = new int[this.groupCount];
        int classHeight = 0;
        int symbol = 0;
        // Each outer pass is one height class: a height delta is added to the running classHeight,
        // then width deltas are read until the decoded state reports the end of the class.
        while (symbol < this.groupCount)
        {
            int heightDelta;
            if (huffman)
            {
                heightDelta = this.khi.aexc(heightTable).zmp();
            }
            else
            {
                heightDelta = this.khj.zlt(this.khj.zls()).zmp();
            }
            classHeight += heightDelta;
            int symbolWidth = 0;
            int classWidth = 0;
            int classStart = symbol;
            while (true)
            {
                CursorState state;
                if (huffman)
                {
                    state = this.khi.aexc(widthTable);
                }
                else
                {
                    state = this.khj.zlt(this.khj.zlt());
                }
                if (!state.zmq())
                {
                    break;
                }
                // This check rejects a class that would yield more glyphs than the header's
                // new-glyph count.
                if (symbol >= this.groupCount)
                {
                    throw new InvalidOperationException("Symbol count exceeds the declared number of new symbols.");
                }
                // Widths are deltas within a class, so width deltas of 4 then 2 give glyph widths
                // 4 and 6.
                symbolWidth += state.zmp();

                if (huffman && refinement == 0)
                {
                    widths[symbol] = symbolWidth;
                    classWidth += symbolWidth;
                }
                else if (refinement == 1)
                {
                    int instanceCount;
                    if (huffman)
                    {
                        instanceCount = this.khi.aexc(aggregateTable).zmp();
                    }
                    else
                    {
                        instanceCount = this.khj.zlt(this.khj.zlv()).zmp();
                    }

                    // One instance means a refinement of a single existing glyph placed at the
                    // decoded offsets; any other count builds an aggregate from instanceCount
                    // existing glyphs.
                    if (instanceCount == 1)
                    {
                        int symbolId;
                        int offsetX;
                        int offsetY;
                        if (huffman)
                        {
                            symbolId = this.khl.alhh(codeLength);
                            offsetX = this.khi.aexc(this.sourceTables.aexb).zmp();
                            offsetY = this.khi.aexc(this.sourceTables.aexb).zmp();
                            this.khl.alhg();
                            this.khj.zmh();
                        }
                        else
                        {
                            symbolId = (int)this.khj.zmg((long)codeLength, this.khj.zmf());
                            offsetX = this.khj.zlt(this.khj.zma()).zmp();
                            offsetY = this.khj.zlt(this.khj.zmb()).zmp();
                        }
                        // A reference may only point at an imported glyph or a new glyph decoded
                        // earlier, so valid ids run from 0 to importedCount + symbol - 1.
                        if (symbolId < 0 || symbolId >= importedCount + symbol || glyphs[symbolId] == null)
                        {
                            throw new InvalidOperationException("Symbol identifier is out of range.");
                        }
                        Glyph reference = glyphs[symbolId];
                        Glyph refined = new Glyph(symbolWidth, classHeight, this.khj, this.khi, this.khk);
                        refined.ajvd(refinementTemplate, false, reference, offsetX, offsetY, this.firstCodes, this.secondCodes);
                        // New glyphs are stored after the imported ones, at importedCount +
                        // symbol.
                        glyphs[importedCount + symbol] = refined;
                    }
                    else
                    {
                        Glyph aggregate = new Glyph(symbolWidth, classHeight, this.khj, this.khi, this.khk);
                        aggregate.ajvd(huffman, true, instanceCount, 0, importedCount + symbol, (int[][])null, codeLength, glyphs, 0, 0, false, 1, 0, this.sourceTables.aews, this.sourceTables.aewu, this.sourceTables.aewx, this.sourceTables.aexb, this.sourceTables.aexb, this.sourceTables.aexb, this.sourceTables.aexb, this.sourceTables.aewn, refinementTemplate, this.firstCodes, this.secondCodes, this.khl);
                        glyphs[importedCount + symbol] = aggregate;
                    }
                }
                else
                {
                    // Without refinement, and outside Huffman mode, each glyph is decoded on its
                    // own using the template and the xCodes and yCodes pairs.
                    Glyph generic = new Glyph(symbolWidth, classHeight, this.khj, this.khi, this.khk);
                    generic.ajvd(false, template, false, false, (Glyph)null, this.xCodes, this.yCodes, 0);
                    glyphs[importedCount + symbol] = generic;
                }
                symbol++;
            }

            // In Huffman mode without refinement, the whole class is read as one bitmap of
            // classWidth by classHeight. A nonzero size selects coded decoding of that many bytes,
            // and a zero size selects raw bytes.
            if (huffman && refinement == 0)
            {
                int bitmapSize = this.khi.aexc(sizeTable).zmp();
                this.khl.alhg();
                Glyph collective = new Glyph(classWidth, classHeight, this.khj, this.khi, this.khk);
                if (bitmapSize != 0)
                {
                    collective.ajvd(true, 0, false, false, (Glyph)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    // Raw rows are padded to whole bytes. For a width of 13, lastBits is 5,
                    // lowestBit is 3 and rowBytes is 2, so the last byte yields bits 7 to 3, which
                    // is 5 pixels, for 8 + 5 = 13 pixels.
                    int lastBits = classWidth % 8;
                    int lowestBit = lastBits == 0 ? 0 : 8 - lastBits;
                    int rowBytes = (int)Math.Ceiling(classWidth / 8d);
                    // This equals classHeight * rowBytes, so the copy loop below consumes the
                    // buffer exactly.
                    int dataSize = classHeight * (classWidth + 7 >> 3);
                    short[] data = new short[dataSize];
                    this.khl.alhe(data);
                    short[][] rows = this.pixelMap.pdm(classHeight, rowBytes);
                    int offset = 0;
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = data[offset];
                            offset++;
                        }
                    }

                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < classHeight; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            short value = rows[row][column];
                            if (column != rowBytes - 1)
                            {
                                // Full bytes are unpacked most significant bit first, which gives
                                // eight pixels left to right.
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajvd(x, y, pixel);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= lowestBit; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajvd(x, y, pixel);
                                    x++;
                                }
                                // The last byte of a row ends that row, so y advances and x
                                // returns to 0 only here.
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // The class bitmap is cut into consecutive glyphs at increasing x. With widths 4
                // and 6, the slices start at 0 and 4.
                int position = 0;
                for (int member = classStart; member < symbol; member++)
                {
                    glyphs[importedCount + member] = collective.ajvd(position, 0, widths[member], classHeight);
                    position += widths[member];
                }
            }
        }

        this.parts = new Glyph[this.partCount];
        int exported = 0;
        int current = 0;
        bool exportRun = false;
        // Export flags are run lengths that alternate between skip and export, starting with skip.
        // With 5 glyphs and runs 2, 3, glyphs 0 and 1 are skipped and glyphs 2 to 4 are exported.
        while (current < importedCount + this.groupCount)
        {
            int runLength;
            if (huffman)
            {
                runLength = this.khi.aexc(this.sourceTables.aewn).zmp();
            }
            else
            {
                runLength = this.khj.zlt(this.khj.zlu()).zmp();
            }

            // A run may be zero, which only toggles the mode, but it may never pass the end of the
            // glyph list.
            if (runLength < 0 || runLength > importedCount + this.groupCount - current)
            {
                throw new InvalidOperationException("Export run length is out of range.");
            }

            if (exportRun)
            {
                // The total exported may not exceed partCount, the size of parts.
                if (runLength > this.parts.Length - exported)
                {
                    throw new InvalidOperationException("Exported symbol count exceeds the declared number of exported symbols.");
                }
                for (int count = 0; count < runLength; count++)
                {
                    this.parts[exported++] = glyphs[current++];
                }
            }
            else
            {
                current += runLength;
            }
            exportRun = !exportRun;
        }

        int contextRetained = this.flagReader.GetFlagValue(PdfNamedAction.b("", 5));
        // When contexts are retained in the khj path, the callbacks are replaced by their zmm()
        // results so that a later decoder using this one as its last dictionary can reuse them.
        if (!huffman && contextRetained == 1)
        {
            this.firstCallback = this.firstCallback.zmm();
            if (refinement == 1)
            {
                this.secondCallback = this.secondCallback.zmm();
            }
        }
        this.khl.alhg();
    }

    /// <summary>
    /// Reads must stay in this order because each alhe call consumes the next bytes of the segment.
    /// </summary>
    private void ReadHeader()
    {
        short[] flagBytes = new short[2];
        this.khl.alhe(flagBytes);
        int flags = this.codeTable.pff(flagBytes);
        this.flagReader.setFlags(flags);
        int huffman = this.flagReader.GetFlagValue(PdfNamedAction.b("", 2));
        int template = this.flagReader.GetFlagValue(PdfNamedAction.b("", 2));

        // Generic code pairs are present only outside Huffman mode: template 0 reads four pairs
        // and any other template reads one.
        if (huffman == 0)
        {
            if (template != 0)
            {
                this.xCodes[0] = this.kho();
                this.yCodes[0] = this.kho();
            }
            else
            {
                this.xCodes[0] = this.kho();
                this.yCodes[0] = this.kho();
                this.xCodes[1] = this.kho();
                this.yCodes[1] = this.kho();
                this.xCodes[2] = this.kho();
                this.yCodes[2] = this.kho();
                this.xCodes[3] = this.kho();
                this.yCodes[3] = this.kho();
            }
        }

        int refinement = this.flagReader.GetFlagValue(PdfNamedAction.b("", 2));
        int refinementTemplate = this.flagReader.GetFlagValue(PdfNamedAction.b("", 2));
        // Refinement code pairs, two of them, are read only when refinement is on with refinement
        // template 0.
        if (refinement != 0 && refinementTemplate == 0)
        {
            this.firstCodes[0] = this.kho();
            this.secondCodes[0] = this.kho();
            this.firstCodes[1] = this.kho();
            this.secondCodes[1] = this.kho();
        }

        short[] exportedBytes = new short[4];
        this.khl.alhe(exportedBytes);
        // Both counts are 4-byte fields: first the exported count (partCount), then the new-glyph
        // count (groupCount).
        this.partCount = this.codeTable.pfe(exportedBytes);
        short[] newBytes = new short[4];
        this.khl.alhe(newBytes);
        this.groupCount = this.codeTable.pfe(newBytes);
    }

    /// <summary>
    /// Returns the exported glyphs filled in by Decode; the array length is partCount.
    /// </summary>
    public Glyph[] GetBlocks()
    {
        return this.parts;
    }
}
