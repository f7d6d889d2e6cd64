/*
 * Decodes a dictionary of symbol bitmaps. ReadHeader reads the flags, the pixel-offset pairs and
 * the exported and new symbol counts. Decode then gathers the exported symbols of every referred
 * segment whose hfa.jgz() is 0 and decodes the new symbols one height class at a time, through
 * either the hfb path or the hfc path chosen by the value named huffman. Finally it picks which
 * imported and new symbols to export by reading alternating run lengths. The result lands in lns,
 * with its length in lnq; later dictionaries read lns, lnq, lnu and lnv of earlier ones directly,
 * so Decode must finish before any of them is used.
 */
using System;
using System.IO;

internal partial class PageDecoder : DecoderBase
{
    /// <summary>
    /// Returns lnq, the exported symbol count set by ReadHeader and used as the length of lns in
    /// Decode.
    /// </summary>
    internal int GetBlockCount()
    {
        return lnq;
    }

    internal void SetBlockCount(int value)
    {
        lnq = value;
    }

    /// <summary>
    /// Allocates the flag reader and table helpers, plus four-entry lnz/loa and two-entry lob/lod
    /// arrays sized for the most offset pairs ReadHeader fills.
    /// </summary>
    public PageDecoder(DecodeContext context) : base(context)
    {
        lnt = new BitFieldReader();
        lnw = new TableProvider();
        lnx = new CodeTable();
        lny = new HuffmanTables();
        lnz = new short[4];
        loa = new short[4];
        lob = new short[2];
        lod = new short[2];
    }

    /// <summary>
    /// ReadHeader runs first because the counts lnq and lnr it sets bound every array and check
    /// below.
    /// </summary>
    public override void Decode()
    {
        int stringKey = 7;
        ReadHeader();

        int importedCount = 0;
        // Imported symbols are counted before allocation so that the new symbols can be placed
        // after them in one array.
        int referredCount = hfa.jhb();
        int[] referredSegments = hfa.jhc();
        for (int segmentIndex = 0; segmentIndex < referredCount; segmentIndex++)
        {
            DecoderBase referred = hfe.adhc(referredSegments[segmentIndex]);
            if (referred.hfa.jgz() == 0)
            {
                importedCount += ((PageDecoder)referred).lnq;
            }
        }

        // The first test keeps importedCount + lnr from overflowing int; the second rejects
        // exporting more symbols than exist in total.
        if (lnr > int.MaxValue - importedCount || lnq > importedCount + lnr)
        {
            throw new InvalidDataException("Invalid symbol count.");
        }

        // codeLength is the bit width needed to index any symbol, the smallest n with 2^n >=
        // importedCount + lnr: a total of 5 gives 3, and a total of 1 gives 0.
        int codeLength = 0;
        for (int size = 1; size < importedCount + lnr; size <<= 1)
        {
            codeLength++;
        }

        BitPlane[] symbols = new BitPlane[importedCount + lnr];
        int symbolIndex = 0;
        // Imported symbols keep the order of the referred segments, and lastDictionary ends as the
        // last referred dictionary, whose contexts may be reused below.
        PageDecoder lastDictionary = null;
        for (int segmentIndex = 0; segmentIndex < referredCount; segmentIndex++)
        {
            DecoderBase segment = hfe.adhc(referredSegments[segmentIndex]);
            if (segment.hfa.jgz() == 0)
            {
                lastDictionary = (PageDecoder)segment;
                for (int p = 0; p < lastDictionary.lnq; p++)
                {
                    symbols[symbolIndex++] = lastDictionary.lns[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] bitmapSizeTable = null;
        int[][] aggregateTable = null;
        // The value named huffman picks the table-driven hfb path for all later decoding;
        // otherwise hfc is used.
        bool huffman = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0;
        int heightSelection = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int widthSelection = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int bitmapSizeSelection = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int aggregateSelection = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // A selection of 0 or 1 picks one of two lnw tables; any other value leaves that table
        // null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = lnw.xpj;
            }
            else if (heightSelection == 1)
            {
                heightTable = lnw.xpk;
            }

            if (widthSelection == 0)
            {
                widthTable = lnw.xph;
            }
            else if (widthSelection == 1)
            {
                widthTable = lnw.xpi;
            }

            if (bitmapSizeSelection == 0)
            {
                bitmapSizeTable = lnw.xpg;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = lnw.xpg;
            }
        }

        int contextUsed = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // On the non-huffman path the hfc setup must precede any symbol decoding. It takes the
        // context from the last dictionary only when contextUsed is set and such a dictionary
        // exists, then codeLength, then syk.
        if (!huffman)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                hfc.syj(template, lastDictionary.lnu);
            }
            else
            {
                hfc.syj(template, (NodeRef)null);
            }
            hfc.syj(codeLength);
            hfc.syk();
        }

        int refinementAggregation = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Refinement setup likewise reuses lastDictionary.lnv only when contextUsed is set and a
        // dictionary was found.
        if (refinementAggregation != 0)
        {
            if (contextUsed != 0 && lastDictionary != null)
            {
                hfc.sxw(refinementTemplate, lastDictionary.lnv);
            }
            else
            {
                hfc.sxw(refinementTemplate, (NodeRef)null);
            }
        }

        // widths is filled only on the huffman path without refinement, where it later slices the
        // shared collective bitmap.
        int[] widths = new int[lnr];
        int height = 0;
        int newIndex = 0;
        // Each outer pass is one height class. height is a running sum of deltas, so a delta of 3
        // after a class of height 10 gives height 13.
        while (newIndex < lnr)
        {
            int deltaHeight;
            if (huffman)
            {
                deltaHeight = hfb.xpv(heightTable).sys();
            }
            else
            {
                deltaHeight = hfc.sxw(hfc.sxv()).sys();
            }
            height += deltaHeight;
            int width = 0;
            int totalWidth = 0;
            int firstIndex = newIndex;

            // Widths also accumulate within the class, and a deltaWidth whose syt() is true ends
            // the class before any count check or symbol is made.
            while (true)
            {
                Counter deltaWidth;
                if (huffman)
                {
                    deltaWidth = hfb.xpv(widthTable);
                }
                else
                {
                    deltaWidth = hfc.sxw(hfc.sxw());
                }
                if (deltaWidth.syt())
                {
                    break;
                }
                // Guards against the stream describing more new symbols than lnr.
                if (newIndex >= lnr)
                {
                    throw new InvalidDataException("Invalid symbol count.");
                }
                width += deltaWidth.sys();

                // A symbol is built in one of three ways: deferred into the collective bitmap,
                // refined or aggregated from earlier symbols, or decoded directly with the
                // template and the lnz/loa offsets.
                if (huffman && refinementAggregation == 0)
                {
                    widths[newIndex] = width;
                    totalWidth += width;
                }
                else if (refinementAggregation == 1)
                {
                    int instanceCount;
                    if (huffman)
                    {
                        instanceCount = hfb.xpv(aggregateTable).sys();
                    }
                    else
                    {
                        instanceCount = hfc.sxw(hfc.sxy()).sys();
                    }

                    // An instance count of 1 means a single refinement of one earlier symbol; any
                    // other count builds the symbol by aggregation.
                    if (instanceCount == 1)
                    {
                        int referenceId;
                        int offsetX;
                        int offsetY;
                        if (huffman)
                        {
                            referenceId = hfe.adhb(codeLength);
                            offsetX = hfb.xpv(lnw.xpu).sys();
                            offsetY = hfb.xpv(lnw.xpu).sys();
                            hfe.adha();
                            hfc.syk();
                        }
                        else
                        {
                            referenceId = (int)hfc.syj((long)codeLength, hfc.syi());
                            offsetX = hfc.sxw(hfc.syd()).sys();
                            offsetY = hfc.sxw(hfc.sye()).sys();
                        }
                        // A reference must point at an imported symbol or at a new one already
                        // decoded, so a symbol cannot refer to itself or to later ones.
                        if (referenceId < 0 || referenceId >= importedCount + newIndex)
                        {
                            throw new InvalidDataException("Invalid symbol reference.");
                        }
                        BitPlane reference = symbols[referenceId];
                        BitPlane refined = new BitPlane(width, height, hfc, hfb, hfd);
                        refined.accb(refinementTemplate, false, reference, offsetX, offsetY, lob, lod);
                        symbols[importedCount + newIndex] = refined;
                    }
                    else
                    {
                        BitPlane aggregate = new BitPlane(width, height, hfc, hfb, hfd);
                        // The aggregate may draw on all symbols decoded so far, since
                        // importedCount + newIndex is passed as the usable count.
                        aggregate.accb(huffman, true, instanceCount, 0, importedCount + newIndex, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0,
                            lnw.xpl, lnw.xpn, lnw.xpq, lnw.xpu, lnw.xpu, lnw.xpu, lnw.xpu, lnw.xpg, refinementTemplate, lob, lod, hfe);
                        symbols[importedCount + newIndex] = aggregate;
                    }
                }
                else
                {
                    BitPlane symbol = new BitPlane(width, height, hfc, hfb, hfd);
                    symbol.accb(false, template, false, false, (BitPlane)null, lnz, loa, 0);
                    symbols[importedCount + newIndex] = symbol;
                }
                newIndex++;
            }

            // After a class ends, its symbols share one bitmap of totalWidth by height. A
            // bitmapSize of 0 means raw bytes follow; otherwise bitmapSize is handed to accb,
            // which decodes the bitmap.
            if (huffman && refinementAggregation == 0)
            {
                int bitmapSize = hfb.xpv(bitmapSizeTable).sys();
                hfe.adha();
                BitPlane collective = new BitPlane(totalWidth, height, hfc, hfb, hfd);
                if (bitmapSize != 0)
                {
                    collective.accb(true, 0, false, false, (BitPlane)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    // Raw rows are padded to whole bytes, rowBytes = ceil(totalWidth / 8). For
                    // example, width 17 gives 3 bytes per row, and height 2 reads 6 bytes.
                    int lastBits = totalWidth % 8;
                    int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
                    int byteCount = height * ((totalWidth + 7) >> 3);
                    short[] data = new short[byteCount];
                    hfe.adgy(data);
                    short[][] rows = lny.lno(height, rowBytes);
                    int dataIndex = 0;
                    // The bytes arrive row-major in data and are copied into per-row arrays.
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            rows[row][column] = data[dataIndex];
                            dataIndex++;
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < rowBytes; column++)
                        {
                            // Only the final byte of a row uses lastBits as its lower bit bound.
                            // When totalWidth is a multiple of 8, lastBits is 0 and that byte is
                            // read whole. Finishing it moves to the next row and resets pixelX.
                            if (column == rowBytes - 1)
                            {
                                short value = rows[row][column];
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.accb(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                                pixelY++;
                                pixelX = 0;
                            }
                            else
                            {
                                short value = rows[row][column];
                                // Bits are taken from most to least significant, so bit 7 becomes
                                // the leftmost pixel of the byte.
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.accb(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                        }
                    }
                }

                // Each symbol is cut from the collective bitmap at a running x offset; for
                // example, widths 3 and 5 start at x 0 and x 3.
                int offset = 0;
                for (int k = firstIndex; k < newIndex; k++)
                {
                    symbols[importedCount + k] = collective.accb(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        // Export runs alternate, starting with a run to skip. With 2 imported and 3 new symbols,
        // runs 1, 2, 2 skip symbol 0, export 1 and 2, then skip 3 and 4.
        lns = new BitPlane[lnq];
        int exportIndex = 0;
        bool exporting = false;
        int index = 0;
        while (index < importedCount + lnr)
        {
            int runLength;
            if (huffman)
            {
                runLength = hfb.xpv(lnw.xpg).sys();
            }
            else
            {
                runLength = hfc.sxw(hfc.sxx()).sys();
            }

            // Rejects negative runs, runs past the end of symbols, and export runs that would
            // overfill lns.
            if (runLength < 0 || runLength > importedCount + lnr - index || (exporting && runLength > lnq - exportIndex))
            {
                throw new InvalidDataException("Invalid export run length.");
            }

            if (exporting)
            {
                for (int k = 0; k < runLength; k++)
                {
                    lns[exportIndex++] = symbols[index++];
                }
            }
            else
            {
                index += runLength;
            }
            exporting = !exporting;
        }

        // When the value is 1 on the non-huffman path, lnu (and lnv when refinement is on) are
        // replaced by their syp() results, so a later dictionary can pick them up through its
        // contextUsed branch.
        int contextRetained = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        if (!huffman && contextRetained == 1)
        {
            lnu = lnu.syp();
            if (refinementAggregation == 1)
            {
                lnv = lnv.syp();
            }
        }
        hfe.adha();
    }

    /// <summary>
    /// The two flag bytes are read first because the later header fields depend on those flags.
    /// </summary>
    private void ReadHeader()
    {
        int stringKey = 7;
        short[] flagBytes = new short[2];
        hfe.adgy(flagBytes);
        int flags = lnx.lpf(flagBytes);
        lnt.setFlags(flags);

        int huffman = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Offset pairs are read only on the non-huffman path: four lnz/loa pairs for template 0
        // and one pair otherwise. They alternate lnz then loa in stream order.
        if (huffman == 0)
        {
            if (template == 0)
            {
                lnz[0] = hfh();
                loa[0] = hfh();
                lnz[1] = hfh();
                loa[1] = hfh();
                lnz[2] = hfh();
                loa[2] = hfh();
                lnz[3] = hfh();
                loa[3] = hfh();
            }
            else
            {
                lnz[0] = hfh();
                loa[0] = hfh();
            }
        }

        int refinementAggregation = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = lnt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        // Refinement offsets are present only when refinement is on with template 0, as two
        // lob/lod pairs.
        if (refinementAggregation != 0 && refinementTemplate == 0)
        {
            lob[0] = hfh();
            lod[0] = hfh();
            lob[1] = hfh();
            lod[1] = hfh();
        }

        // The exported and new counts follow as four bytes each, in that order. Negative values
        // are rejected so the later array sizes stay valid.
        short[] exportedBytes = new short[4];
        hfe.adgy(exportedBytes);
        lnq = lnx.lpe(exportedBytes);
        short[] newBytes = new short[4];
        hfe.adgy(newBytes);
        lnr = lnx.lpe(newBytes);
        if (lnq < 0 || lnr < 0)
        {
            throw new InvalidDataException("Invalid symbol count.");
        }
    }

    /// <summary>
    /// Returns the lns array itself, as filled by Decode.
    /// </summary>
    public BitPlane[] GetBlocks()
    {
        return lns;
    }
}
