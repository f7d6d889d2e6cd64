/*
 * Builds a set of bitmap slots from a flag header and a coded stream, using either table-driven
 * codes or the hdy coder, as a header flag chooses. BuildLayout first calls ReadHeader, which sets
 * the exported count lmt and the new count lmu. It then copies the exported slots of referenced
 * layouts, decodes lmu new slots grouped by height, and picks the exported subset into lmv by
 * alternating runs. It reads lmt and lmv of each referenced layout whose jfv() is 0, so those
 * layouts must have been built first.
 */
using System;

internal partial class TileLayout : LayoutBase
{
    /// <summary>
    /// Exported slot count set by ReadHeader; BuildLayout sizes lmv with it, and layouts that
    /// reference this one add it to their own slot total.
    /// </summary>
    internal int SlotCount
    {
        get => lmt;
        set => lmt = value;
    }

    /// <summary>
    /// lnc and lnd (four entries) and lne and lnf (two entries) receive the hed() values that
    /// ReadHeader may read; BuildLayout passes lnc and lnd to direct slot decoding and lne and lnf
    /// to refinement decoding.
    /// </summary>
    public TileLayout(ExecutionContext context) : base(context)
    {
        lmw = new FlagReader();
        lmz = new CodeTables();
        lna = new BitPacker();
        lnb = new SlotCodec();
        lnc = new short[4];
        lnd = new short[4];
        lne = new short[2];
        lnf = new short[2];
    }

    public override void BuildLayout()
    {
        int flagKey = 0;
        // The header must come first, because lmu sizes the slot array and bounds the decode loop
        // below.
        ReadHeader();

        // Referenced slots take the first referencedCount positions of the slot array, ahead of
        // the lmu new ones, so their count is summed before any decoding.
        int referencedCount = 0;
        int layoutCount = hdw.jfx();
        int[] layoutIds = hdw.jfy();
        for (int layoutIndex = 0; layoutIndex < layoutCount; layoutIndex++)
        {
            LayoutBase layout = hea.adjp(layoutIds[layoutIndex]);
            if (layout.hdw.jfv() == 0)
            {
                referencedCount += ((TileLayout)layout).lmt;
            }
        }

        // codeLength is the smallest n with 2^n not below the total slot count, so any slot index
        // fits in n bits; e.g. 5 referenced and 3 new give limits 1, 2, 4 and stop at 8, so n is
        // 3; a total of 1 gives 0.
        int codeLength = 0;
        for (int limit = 1; limit < referencedCount + lmu; limit <<= 1)
        {
            codeLength++;
        }

        PixelGrid[] slots = new PixelGrid[referencedCount + lmu];
        int filled = 0;
        TileLayout lastReferenced = null;
        // Referenced slots are copied in layout order; lastReferenced ends as the last such
        // layout, whose stored contexts lmx and lmy may be reused below.
        for (int sourceIndex = 0; sourceIndex < layoutCount; sourceIndex++)
        {
            LayoutBase source = hea.adjp(layoutIds[sourceIndex]);
            if (source.hdw.jfv() == 0)
            {
                lastReferenced = (TileLayout)source;
                for (int slot = 0; slot < lastReferenced.lmt; slot++)
                {
                    slots[filled++] = lastReferenced.lmv[slot];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] bitmapSizeTable = null;
        int[][] instanceTable = null;
        // When this flag is set, codes are read through hdx with tables from lmz; otherwise every
        // value is decoded through hdy.
        bool huffman = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) != 0;
        int heightSelection = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int widthSelection = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int bitmapSizeSelection = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int instanceSelection = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        // A selection of 0 or 1 picks one of two fixed tables, and any other value leaves that
        // table null; the size and instance tables are chosen only by a selection of 0.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = lmz.xry;
            }
            else if (heightSelection == 1)
            {
                heightTable = lmz.xrz;
            }

            if (widthSelection == 0)
            {
                widthTable = lmz.xrw;
            }
            else if (widthSelection == 1)
            {
                widthTable = lmz.xrx;
            }

            bitmapSizeTable = bitmapSizeSelection == 0 ? lmz.xrv : null;
            instanceTable = instanceSelection == 0 ? lmz.xrv : null;
        }

        int contextFlag = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int contextTemplate = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (!huffman)
        {
            // The hdy coder starts from the last referenced layout's saved context only when
            // contextFlag is set and such a layout exists; otherwise it starts from null.
            if (contextFlag != 0 && lastReferenced != null)
            {
                hdy.sxx(contextTemplate, lastReferenced.lmx);
            }
            else
            {
                hdy.sxx(contextTemplate, (Marker2)null);
            }

            hdy.sxx(codeLength);
            hdy.sxy();
        }

        int refinement = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int refinementTemplate = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (refinement != 0)
        {
            // The refinement template likewise reuses the saved lmy only under contextFlag with a
            // referenced layout present.
            if (contextFlag != 0 && lastReferenced != null)
            {
                hdy.sxk(refinementTemplate, lastReferenced.lmy);
            }
            else
            {
                hdy.sxk(refinementTemplate, (Marker2)null);
            }
        }

        // Per-slot widths are kept only for the table-driven path without refinement, where slots
        // are later cut from one shared bitmap.
        int[] widths = new int[lmu];
        int height = 0;
        int index = 0;
        // Each outer pass decodes one height class; heights accumulate deltas, so deltas 10 then 2
        // give classes of height 10 and 12.
        while (index < lmu)
        {
            int heightDelta = huffman ? hdx.xsk(heightTable).syg() : hdy.sxk(hdy.sxj()).syg();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int classStart = index;
            // Widths within a class also accumulate deltas (deltas 4 then 1 give widths 4 and 5),
            // and the class ends at the first width code whose syh() is false.
            while (true)
            {
                Cursor widthCode = huffman ? hdx.xsk(widthTable) : hdy.sxk(hdy.sxk());
                if (!widthCode.syh())
                {
                    break;
                }

                width += widthCode.syg();
                // Three cases follow: record the width for a shared bitmap, decode the slot
                // directly, or, when refinement is 1, build it from earlier slots.
                if (huffman && refinement == 0)
                {
                    widths[index] = width;
                    totalWidth += width;
                }
                else if (refinement != 1)
                {
                    PixelGrid grid = new PixelGrid(width, height, hdy, hdx, hdz);
                    grid.acep(false, contextTemplate, false, false, (PixelGrid)null, lnc, lnd, 0);
                    slots[referencedCount + index] = grid;
                }
                else
                {
                    // An instance count other than 1 has acep compose the slot from the slots
                    // array using codeLength-bit indices; a count of exactly 1 refines one earlier
                    // slot at an offset.
                    int instanceCount = huffman ? hdx.xsk(instanceTable).syg() : hdy.sxk(hdy.sxm()).syg();
                    if (instanceCount != 1)
                    {
                        PixelGrid grid = new PixelGrid(width, height, hdy, hdx, hdz);
                        grid.acep(huffman, true, instanceCount, 0, referencedCount + index, (int[][])null, codeLength, slots, 0, 0, false, 1, 0, lmz.xsa, lmz.xsc, lmz.xsf, lmz.xsj, lmz.xsj, lmz.xsj, lmz.xsj, lmz.xrv, refinementTemplate, lne, lnf, hea);
                        slots[referencedCount + index] = grid;
                    }
                    else
                    {
                        int referenceIndex;
                        int deltaX;
                        int deltaY;
                        // Both paths yield a slot index of codeLength bits and x and y offsets;
                        // the table path reads the offsets with lmz.xsj and then calls hea.adjn
                        // and hdy.sxy.
                        if (huffman)
                        {
                            referenceIndex = hea.adjo(codeLength);
                            deltaX = hdx.xsk(lmz.xsj).syg();
                            deltaY = hdx.xsk(lmz.xsj).syg();
                            hea.adjn();
                            hdy.sxy();
                        }
                        else
                        {
                            referenceIndex = (int)hdy.sxx((long)codeLength, hdy.sxw());
                            deltaX = hdy.sxk(hdy.sxr()).syg();
                            deltaY = hdy.sxk(hdy.sxs()).syg();
                        }

                        PixelGrid reference = slots[referenceIndex];
                        PixelGrid refined = new PixelGrid(width, height, hdy, hdx, hdz);
                        refined.acep(refinementTemplate, false, reference, deltaX, deltaY, lne, lnf);
                        slots[referencedCount + index] = refined;
                    }
                }

                // The index advances once per decoded width, so new slots are numbered
                // consecutively across all height classes.
                index++;
            }

            // Here the whole class is one bitmap, totalWidth wide and height tall; a nonzero
            // bitmapSize has acep decode it using that size, and zero means the pixels are read as
            // packed bytes.
            if (huffman && refinement == 0)
            {
                int bitmapSize = hdx.xsk(bitmapSizeTable).syg();
                hea.adjn();
                PixelGrid collective = new PixelGrid(totalWidth, height, hdy, hdx, hdz);
                if (bitmapSize != 0)
                {
                    collective.acep(true, 0, false, false, (PixelGrid)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    // Each row takes bytesPerRow = ceil(totalWidth / 8) bytes, bits most
                    // significant first; e.g. totalWidth 13 and height 3 give 2 bytes per row and
                    // 6 bytes read.
                    int remainder = totalWidth % 8;
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    short[] data = new short[height * (totalWidth + 7 >> 3)];
                    hea.adjl(data);
                    short[][] rows = lnb.lmr(height, bytesPerRow);
                    int position = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            rows[row][column] = data[position];
                            position++;
                        }
                    }

                    // Bits are set pixel by pixel; x returns to 0 and y advances after the last
                    // byte of each row.
                    int y = 0;
                    int x = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            short value = rows[row][column];
                            if (column != bytesPerRow - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    collective.acep(x, y, (value & mask) >> bit);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= remainder; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    collective.acep(x, y, (value & mask) >> bit);
                                    x++;
                                }

                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // The class's slots are cut left to right from the shared bitmap, each taking its
                // recorded width from a running offset; widths 4 and 5 take columns 0 to 3 and 4
                // to 8.
                int offset = 0;
                for (; classStart < index; classStart++)
                {
                    slots[referencedCount + classStart] = collective.acep(offset, 0, widths[classStart], height);
                    offset += widths[classStart];
                }
            }
        }

        // Run lengths alternate between skipping and exporting, starting with a skip, across all
        // referenced and new slots; runs 2, 3, 1 over 6 slots skip 0 and 1, export 2 to 4, and
        // skip 5.
        lmv = new PixelGrid[lmt];
        int exported = 0;
        index = 0;
        bool exporting = false;
        while (index < referencedCount + lmu)
        {
            int run = huffman ? hdx.xsk(lmz.xrv).syg() : hdy.sxk(hdy.sxl()).syg();
            if (exporting)
            {
                for (int count = 0; count < run; count++)
                {
                    lmv[exported++] = slots[index++];
                }
            }
            else
            {
                index += run;
            }

            exporting = !exporting;
        }

        // The contexts kept here are what a later layout reads as lastReferenced.lmx and lmy when
        // its contextFlag is set.
        int retainContext = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (!huffman && retainContext == 1)
        {
            lmx = lmx.syd();
            if (refinement == 1)
            {
                lmy = lmy.syd();
            }
        }

        hea.adjn();
    }

    /// <summary>
    /// Hands out the lmv array itself, which BuildLayout fills with lmt exported slots.
    /// </summary>
    public PixelGrid[] GetSlots()
    {
        return lmv;
    }

    /// <summary>
    /// Reads the flag word from two values, then optional coordinate values, then the exported and
    /// new slot counts from four values each, in that stream order.
    /// </summary>
    private void ReadHeader()
    {
        int flagKey = 7;
        short[] flagBits = new short[2];
        hea.adjl(flagBits);
        int flags = lna.lol(flagBits);
        lmw.setFlags(flags);
        int firstFlag = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int shortFirst = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        // Four lnc and lnd pairs are read when both flags are 0, only the first pair when just
        // shortFirst is set, and none when firstFlag is nonzero, in which case the arrays keep
        // their prior contents.
        if (firstFlag == 0)
        {
            if (shortFirst == 0)
            {
                lnc[0] = hed();
                lnd[0] = hed();
                lnc[1] = hed();
                lnd[1] = hed();
                lnc[2] = hed();
                lnd[2] = hed();
                lnc[3] = hed();
                lnd[3] = hed();
            }
            else
            {
                lnc[0] = hed();
                lnd[0] = hed();
            }
        }

        int secondFlag = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int skipSecond = lmw.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        // The two lne and lnf pairs are read only when secondFlag is set and skipSecond is 0.
        if (secondFlag != 0 && skipSecond == 0)
        {
            lne[0] = hed();
            lnf[0] = hed();
            lne[1] = hed();
            lnf[1] = hed();
        }

        // These counts come last in the stream; lmt sizes the exported slot array and lmu is the
        // number of new slots BuildLayout decodes.
        short[] exportedBits = new short[4];
        hea.adjl(exportedBits);
        lmt = lna.lok(exportedBits);
        short[] newBits = new short[4];
        hea.adjl(newBits);
        lmu = lna.lok(newBits);
    }
}
