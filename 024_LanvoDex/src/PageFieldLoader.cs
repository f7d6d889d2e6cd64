internal partial class PageFieldLoader : FieldNodeBase
{
    /// <summary>
    /// Wraps oxs, the exported widget count that ReadHeader sets; LoadPages sizes its oxu array
    /// from it, and other loaders that list this one add it to their inherited count.
    /// </summary>
    internal int PageCount
    {
        get
        {
            return oxs;
        }
        set
        {
            oxs = value;
        }
    }

    public
    PageFieldLoader(DecodeContext context)
        : base(context)
    {
        // oxv holds the flag word, oxz turns byte arrays into integers, and the short arrays
        // receive the value pairs read by ReadHeader: up to four pairs in oyb/oyc and two in
        // oyd/oye.
        oxv = new spr3274();
        oxy = new TableBuilder2();
        oxz = new ChecksumProvider();
        oya = new MatrixBuilder();
        oyb = new short[4];
        oyc = new short[4];
        oyd = new short[2];
        oye = new short[2];
    }

    /// <summary>
    /// Runs ReadHeader, collects the widgets exported by referenced kind-0 loaders, decodes oxt new
    /// widgets grouped by height, then reads alternating run lengths to choose which of all the
    /// widgets go into oxu.
    /// </summary>
    public override
    void LoadPages()
    {
        // Every flag lookup in this method uses key 12; ReadHeader uses key 10.
        int stringKey = 12;

        ReadHeader();
        System.Collections.IList nestedNodes = new System.Collections.ArrayList();
        int inheritedCount = 0;
        // Each referenced id is resolved through BufferHelper.akxf. Kind-0 nodes add their
        // exported count to inheritedCount, and kind-53 nodes go into nestedNodes.
        int nodeCount = Counters.mla();
        int[] nodeIds = Counters.mlb();

        for (int nodeIndex = 0; nodeIndex < nodeCount; nodeIndex++)
        {
            FieldNodeBase node = BufferHelper.akxf(nodeIds[nodeIndex]);
            int kind = node.Counters.mky();
            if (kind == 0)
            {
                // The cast assumes that every kind-0 node is a PageFieldLoader; any other type
                // throws InvalidCastException.
                inheritedCount += ((PageFieldLoader)node).oxs;
            }
            else if (kind == 53)
            {
                nestedNodes.Add((object)node);
            }
        }

        int codeLength = 0;
        // codeLength is the smallest n with 2^n at least the total widget count. Example: for 5
        // widgets, limit takes the values 1, 2 and 4 before reaching 8, so codeLength is 3. A
        // total of 0 or 1 gives 0.
        for (int limit = 1; limit < inheritedCount + oxt; limit <<= 1)
        {
            codeLength++;
        }

        // Inherited widgets fill the front of the array in node order, and the new widgets follow
        // from index inheritedCount.
        FieldWidget[] widgets = new FieldWidget[inheritedCount + oxt];
        int widgetIndex = 0;
        PageFieldLoader source = null;
        for (int nodeIndex = 0; nodeIndex < nodeCount; nodeIndex++)
        {
            FieldNodeBase other = BufferHelper.akxf(nodeIds[nodeIndex]);
            if (other.Counters.mky() == 0)
            {
                // When several kind-0 nodes exist, source ends as the last one, and its oxw and
                // oxx states are the ones used below.
                source = (PageFieldLoader)other;
                for (int k = 0; k < source.oxs; k++)
                {
                    widgets[widgetIndex++] = source.oxu[k];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] bitmapSizeTable = null;
        int[][] aggregateTable = null;
        // A nonzero first flag selects table decoding through SummaryCalculator, while zero
        // selects decoding through StatusReporter; the next four flags choose the tables.
        bool useHuffman = !(oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) == 0);
        int heightSelection = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int widthSelection = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int bitmapSizeSelection = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int aggregateSelection = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        if (useHuffman)
        {
            // A selection of 0 or 1 picks one of two tables from oxy; any other value leaves the
            // table null.
            if (heightSelection == 0)
            {
                heightTable = oxy.aejp;
            }
            else if (heightSelection == 1)
            {
                heightTable = oxy.aejq;
            }
            else
            {
                heightTable = null;
            }

            if (widthSelection == 0)
            {
                widthTable = oxy.aejn;
            }
            else if (widthSelection == 1)
            {
                widthTable = oxy.aejo;
            }
            else
            {
                widthTable = null;
            }

            // The bitmap-size and aggregate selections each accept only 0, which picks oxy.aejm;
            // any other value leaves them null.
            if (bitmapSizeSelection == 0)
            {
                bitmapSizeTable = oxy.aejm;
            }
            else
            {
                bitmapSizeTable = null;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = oxy.aejm;
            }
            else
            {
                aggregateTable = null;
            }
        }

        int contextUsed = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int contextRetained = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        // On the non-table path, StatusReporter is set up with the inherited oxw state when
        // contextUsed is nonzero and a source exists, and with null otherwise; it is then given
        // codeLength before zax is called.
        if (!useHuffman)
        {
            if (contextUsed != 0 && source != null)
            {
                StatusReporter.zaw(contextRetained, source.oxw);
            }
            else
            {
                StatusReporter.zaw(contextRetained, (FieldAction)null);
            }

            StatusReporter.zaw(codeLength);
            StatusReporter.zax();
        }

        int refinement = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        // The refinement state is handled the same way, with source.oxx taken in place of oxw.
        if (refinement != 0)
        {
            if (contextUsed != 0 && source != null)
            {
                StatusReporter.zaj(refinementTemplate, source.oxx);
            }
            else
            {
                StatusReporter.zaj(refinementTemplate, (FieldAction)null);
            }
        }

        // widths keeps each new widget's width so that the collective bitmap of its height group
        // can be sliced later; only the table path without refinement fills it.
        int[] widths = new int[oxt];
        int height = 0;
        int index = 0;

        // Each pass handles one height group, and heights are cumulative: deltas 5 then 3 give
        // groups of height 5 and 8.
        while (index < oxt)
        {
            int heightDelta = 0;
            if (!useHuffman)
            {
                heightDelta = StatusReporter.zaj(StatusReporter.zai()).zbf();
            }
            else
            {
                heightDelta = SummaryCalculator.aekb(heightTable).zbf();
            }

            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int classStart = index;

            // Widths are read until zbg() is false, which ends the group. Width is cumulative and
            // starts again at 0 for each group: deltas 4 then 2 give widths 4 and 6.
            while (true)
            {
                spr4602 widthValue;
                if (!useHuffman)
                {
                    widthValue = StatusReporter.zaj(StatusReporter.zaj());
                }
                else
                {
                    widthValue = SummaryCalculator.aekb(widthTable);
                }

                if (!widthValue.zbg())
                {
                    break;
                }

                int widthDelta = widthValue.zbf();
                width += widthDelta;

                // There are three cases. Table decoding without refinement only records widths,
                // because one shared bitmap is decoded after the group. Any other case without
                // refinement decodes each widget on its own. With refinement equal to 1, an
                // instance count is read first.
                if (useHuffman && refinement == 0)
                {
                    widths[index] = width;
                    totalWidth += width;
                }
                else if (refinement != 1)
                {
                    FieldWidget symbol = new FieldWidget(width, height, StatusReporter, SummaryCalculator, kbp);
                    symbol.ajlc(false, contextRetained, false, false, (FieldWidget)null, oyb, oyc, 0);
                    widgets[inheritedCount + index] = symbol;
                }
                else
                {
                    int instanceCount = 0;
                    if (!useHuffman)
                    {
                        instanceCount = StatusReporter.zaj(StatusReporter.zal()).zbf();
                    }
                    else
                    {
                        instanceCount = SummaryCalculator.aekb(aggregateTable).zbf();
                    }

                    // A count other than 1 builds an aggregate from the widgets decoded so far. A
                    // count of exactly 1 refines a single existing widget placed at the offsets
                    // that are read.
                    if (instanceCount != 1)
                    {
                        FieldWidget aggregate = new FieldWidget(width, height, StatusReporter, SummaryCalculator, kbp);
                        aggregate.ajlc(useHuffman, true, instanceCount, 0, inheritedCount + index, (int[][])null, codeLength, widgets, 0, 0, false, 1, 0,
                            oxy.aejr, oxy.aejt, oxy.aejw, oxy.aeka, oxy.aeka, oxy.aeka,
                            oxy.aeka, oxy.aejm, refinementTemplate, oyd, oye, BufferHelper);

                        widgets[inheritedCount + index] = aggregate;
                    }
                    else
                    {
                        int referenceIndex = 0;
                        int offsetX = 0;
                        int offsetY = 0;

                        if (!useHuffman)
                        {
                            // referenceIndex is read in codeLength bits, so it can name any
                            // inherited or new slot; slots that are not decoded yet are still
                            // null.
                            referenceIndex = (int)StatusReporter.zaw((long)codeLength, StatusReporter.zav());
                            offsetX = StatusReporter.zaj(StatusReporter.zaq()).zbf();
                            offsetY = StatusReporter.zaj(StatusReporter.zar()).zbf();
                        }
                        else
                        {
                            referenceIndex = BufferHelper.akxe(codeLength);
                            offsetX = SummaryCalculator.aekb(oxy.aeka).zbf();
                            offsetY = SummaryCalculator.aekb(oxy.aeka).zbf();
                            BufferHelper.akxd();
                            StatusReporter.zax();
                        }

                        FieldWidget reference = widgets[referenceIndex];
                        FieldWidget refined = new FieldWidget(width, height, StatusReporter, SummaryCalculator, kbp);
                        refined.ajlc(refinementTemplate, false, reference, offsetX, offsetY, oyd, oye);
                        widgets[inheritedCount + index] = refined;
                    }
                }

                index++;
            }

            if (useHuffman && refinement == 0)
            {
                // A nonzero bitmapSize makes the collective widget decode itself from that many
                // bytes; zero means uncompressed rows follow.
                int bitmapSize = SummaryCalculator.aekb(bitmapSizeTable).zbf();
                BufferHelper.akxd();
                FieldWidget collective = new FieldWidget(totalWidth, height, StatusReporter, SummaryCalculator, kbp);

                if (bitmapSize != 0)
                {
                    collective.ajlc(true, 0, false, false, (FieldWidget)null, (short[])null,
                        (short[])null, bitmapSize);
                }
                else
                {
                    int lastBits = totalWidth % 8;
                    // bytesPerRow and byteCount both round the width up to whole bytes; for
                    // example, a totalWidth of 16 gives 2 bytes per row.
                    int bytesPerRow = (int)System.Math.Ceiling(totalWidth / 8d);
                    int byteCount = height * (totalWidth + 7 >> 3);
                    short[] bytes = new short[byteCount];
                    BufferHelper.akxb(bytes);
                    // The flat byte buffer is copied row-major into the 2D rows from oya.oxq.
                    short[][] rows = oya.oxq(height, bytesPerRow);
                    int byteIndex = 0;

                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = bytes[byteIndex];
                            byteIndex++;
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;

                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            // Every byte but the last in a row gives 8 pixels, most significant
                            // bit first. The last byte gives bits 7 down to lastBits, and then
                            // moves pixelY to the next row and resets pixelX.
                            if (column != bytesPerRow - 1)
                            {
                                short currentByte = rows[row][column];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (currentByte & mask) >> bit;
                                    collective.ajlc(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                            else
                            {
                                short lastByte = rows[row][column];
                                for (int bit = 7; bit >= lastBits; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (lastByte & mask) >> bit;
                                    collective.ajlc(pixelX, pixelY, pixel);
                                    pixelX++;
                                }

                                pixelY++;
                                pixelX = 0;
                            }
                        }
                    }
                }

                // Each member widget becomes a region of the collective bitmap that spans its full
                // height. Example: widths 4 and 6 give regions at x offsets 0 and 4.
                int offset = 0;
                for (int member = classStart; member < index; member++)
                {
                    widgets[inheritedCount + member] = collective.ajlc(offset, 0, widths[member], height);
                    offset += widths[member];
                }
            }
        }

        // Run lengths alternate between skip and copy, starting with skip, and cover the inherited
        // widgets and then the new ones. Example: with 5 widgets and runs 2 and 3, widgets 2, 3
        // and 4 are exported.
        oxu = new FieldWidget[oxs];
        int exportIndex = 0;
        index = 0;
        bool exporting = false;

        while (index < inheritedCount + oxt)
        {
            int runLength = 0;
            if (!useHuffman)
            {
                runLength = StatusReporter.zaj(StatusReporter.zak()).zbf();
            }
            else
            {
                runLength = SummaryCalculator.aekb(oxy.aejm).zbf();
            }

            if (!exporting)
            {
                index += runLength;
            }
            else
            {
                for (int k = 0; k < runLength; k++)
                {
                    oxu[exportIndex++] = widgets[index++];
                }
            }

            exporting = !exporting;
        }

        int retained = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        // On the non-table path, a retained flag of 1 replaces oxw with oxw.zbc(), and also oxx
        // when refinement is 1. These are the states a later loader takes up through its source.
        if (!useHuffman && retained == 1)
        {
            oxw = oxw.zbc();
            if (refinement == 1)
            {
                oxx = oxx.zbc();
            }
        }

        BufferHelper.akxd();
    }

    /// <summary>
    /// Reads the two-byte flag word into oxv. On the non-table path it then reads one kbt pair when
    /// the template is nonzero, or four pairs when it is zero. Two refinement pairs follow only for
    /// refinement with template 0. The two four-byte counts come last: oxs for exported widgets and
    /// oxt for new ones.
    /// </summary>
    private
    void ReadHeader()
    {
        int stringKey = 10;

        short[] flagBytes = new short[2];
        BufferHelper.akxb(flagBytes);
        // ozl converts the two flag bytes, while ozk is used below for the four-byte counts.
        int flags = oxz.ozl(flagBytes);
        oxv.setFlags(flags);
        int huffman = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int template = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        if (huffman == 0)
        {
            if (template != 0)
            {
                oyb[0] = kbt();
                oyc[0] = kbt();
            }
            else
            {
                oyb[0] = kbt();
                oyc[0] = kbt();
                oyb[1] = kbt();
                oyc[1] = kbt();
                oyb[2] = kbt();
                oyc[2] = kbt();
                oyb[3] = kbt();
                oyc[3] = kbt();
            }
        }

        int refinement = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        int refinementTemplate = oxv.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));

        if (refinement != 0 && refinementTemplate == 0)
        {
            oyd[0] = kbt();
            oye[0] = kbt();
            oyd[1] = kbt();
            oye[1] = kbt();
        }

        short[] exportedBytes = new short[4];
        BufferHelper.akxb(exportedBytes);
        int exportedCount = oxz.ozk(exportedBytes);
        oxs = exportedCount;
        short[] newBytes = new short[4];
        BufferHelper.akxb(newBytes);
        int newCount = oxz.ozk(newBytes);
        oxt = newCount;
    }

    /// <summary>
    /// Returns the oxu array itself; it stays unset until LoadPages has run.
    /// </summary>
    public
    FieldWidget[] GetPages()
    {
        return oxu;
    }
}
