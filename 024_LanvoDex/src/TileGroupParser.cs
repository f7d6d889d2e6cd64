/*
 * Decodes a group of new tile bitmaps and chooses which tiles this group exports, drawing on both
 * those new tiles and the tiles exported by referenced groups. BuildTiles first calls ReadHeader,
 * which sets the flags, the offset arrays pll, plm, pln and plo, and the counts plc and pld. It
 * then gathers input tiles from referenced frames and decodes pld new tiles one height class at a
 * time, using either klg with code tables or klh. Last, it reads alternating skip and export runs
 * to fill ple. Groups that reference this one read its plc, ple, plg and plh directly.
 */
using System;

internal partial class TileGroupParser : ImageFrame
{
    /// <summary>
    /// Count of tiles this group exports. ReadHeader sets it, and it sizes ple.
    /// </summary>
    internal int TileCount
    {
        get { return this.plc; }
        set { this.plc = value; }
    }

    /// <summary>
    /// The offset arrays are sized to the most that ReadHeader writes: four pll/plm pairs and two
    /// pln/plo pairs.
    /// </summary>
    public TileGroupParser(DecodeContext context)
        : base(context)
    {
        plf = new FlagReader();
        pli = new CodeTable();
        plj = new BitDecoder();
        plk = new RowPacker();
        this.pll = new short[4];
        this.plm = new short[4];
        this.pln = new short[2];
        this.plo = new short[2];
    }

    public override void BuildTiles()
    {
        int flagKey = 7;
        // ReadHeader must run first, because plc and pld, used in the checks and array sizes
        // below, are set there.
        this.ReadHeader();

        // This first pass only counts input tiles. A referenced frame counts only when its
        // klf.mvk() is 0; it is then cast to TileGroupParser and adds its plc.
        int inputCount = 0;
        int referenceCount = klf.mvm();
        int[] references = klf.mvn();
        for (int r = 0; r < referenceCount; r++)
        {
            ImageFrame referred = klj.anjr(references[r]);
            if (referred.klf.mvk() == 0)
            {
                inputCount += ((TileGroupParser)referred).plc;
            }
        }

        // Rejects negative counts, an inputCount + pld sum that would overflow int, and more
        // exports than tiles available. For example, inputCount 2 and pld 3 allow plc up to 5.
        if (pld < 0 || plc < 0 || inputCount < 0 || inputCount > int.MaxValue - pld || plc > inputCount + pld)
        {
            throw new IndexOutOfRangeException();
        }

        // codeLength is the smallest n with 2^n >= inputCount + pld. For 5 tiles, limit goes 1, 2,
        // 4, 8 and codeLength ends at 3; a total of 0 or 1 gives 0.
        int codeLength = 0;
        for (int limit = 1; limit < inputCount + pld; limit <<= 1)
        {
            codeLength++;
        }

        // Input tiles fill slots 0 to inputCount - 1, and new tile number decoded goes to slot
        // inputCount + decoded.
        BitmapPlane[] tiles = new BitmapPlane[inputCount + pld];
        int tileIndex = 0;
        TileGroupParser lastInput = null;
        // This second pass copies input tiles in reference order and throws if a group's ple is
        // missing or shorter than its plc. lastInput ends as the last such group and supplies
        // saved state below.
        for (int r = 0; r < referenceCount; r++)
        {
            ImageFrame referred = klj.anjr(references[r]);
            if (referred.klf.mvk() == 0)
            {
                lastInput = (TileGroupParser)referred;
                for (int p = 0; p < lastInput.plc; p++)
                {
                    if (tileIndex >= inputCount || lastInput.ple == null || p >= lastInput.ple.Length)
                    {
                        throw new IndexOutOfRangeException();
                    }
                    tiles[tileIndex++] = lastInput.ple[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        // The first flag turns table decoding on. The next four choose the tables for height
        // deltas, widths, collective sizes and aggregate instance counts.
        bool useHuffman = !(plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey)) == 0);
        int heightSelect = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int widthSelect = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int sizeSelect = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int aggregateSelect = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (useHuffman)
        {
            // Selector 0 or 1 picks one of two fixed tables from pli; any other value leaves the
            // table null.
            if (heightSelect == 0)
            {
                heightTable = pli.agiv;
            }
            else if (heightSelect == 1)
            {
                heightTable = pli.agiw;
            }
            else
            {
                heightTable = null;
            }

            if (widthSelect == 0)
            {
                widthTable = pli.agit;
            }
            else if (widthSelect == 1)
            {
                widthTable = pli.agiu;
            }
            else
            {
                widthTable = null;
            }

            // The size and aggregate tables are set only for selector 0.
            sizeTable = (sizeSelect == 0) ? pli.agis : null;
            aggregateTable = (aggregateSelect == 0) ? pli.agis : null;
        }

        int contextUsed = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int templateFlag = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (!useHuffman)
        {
            // With contextUsed nonzero and an input group present, klh starts from that group's
            // saved plg; otherwise it gets null. codeLength is then passed to klh before aaoz().
            if (contextUsed != 0 && lastInput != null)
            {
                klh.aaoy(templateFlag, lastInput.plg);
            }
            else
            {
                klh.aaoy(templateFlag, (Cell)null);
            }
            klh.aaoy(codeLength);
            klh.aaoz();
        }

        int refineAggregate = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        int refineTemplate = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        // Refinement state is set up only when refineAggregate is nonzero, seeded the same way
        // from lastInput.plh.
        if (refineAggregate != 0)
        {
            if (contextUsed != 0 && lastInput != null)
            {
                klh.aaol(refineTemplate, lastInput.plh);
            }
            else
            {
                klh.aaol(refineTemplate, (Cell)null);
            }
        }

        // widths is filled only on the table path without refinement, where the tiles of a class
        // are later cut from one collective bitmap.
        int[] widths = new int[pld];
        int height = 0;
        int decoded = 0;
        // Each outer pass is one height class, and heights accumulate, so deltas 5 then 2 give
        // classes of height 5 and 7.
        while (decoded < pld)
        {
            int heightDelta;
            if (!useHuffman)
            {
                heightDelta = klh.aaol(klh.aaok()).aaph();
            }
            else
            {
                heightDelta = klg.agjh(heightTable).aaph();
            }
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            // classStart marks the first new tile of this class, for slicing the collective bitmap
            // later.
            int classStart = decoded;

            // Widths also accumulate within a class. The loop ends when the decoded code's aapi()
            // is false, before decoded advances.
            while (true)
            {
                ImageDataSource widthCode;
                if (!useHuffman)
                {
                    widthCode = klh.aaol(klh.aaol());
                }
                else
                {
                    widthCode = klg.agjh(widthTable);
                }
                if (!widthCode.aapi())
                {
                    break;
                }
                width += widthCode.aaph();
                // Throws once the classes together try to decode more than pld new tiles.
                if (decoded >= pld)
                {
                    throw new IndexOutOfRangeException();
                }

                // A tile is made in one of three ways: record its width only (table path without
                // refinement), decode it directly unless refineAggregate is exactly 1, or refine
                // or aggregate it.
                if (useHuffman && refineAggregate == 0)
                {
                    widths[decoded] = width;
                    totalWidth += width;
                }
                else if (refineAggregate != 1)
                {
                    BitmapPlane tile = new BitmapPlane(width, height, klh, klg, kli);
                    tile.aluc(false, templateFlag, false, false, (BitmapPlane)null, pll, plm, 0);
                    tiles[inputCount + decoded] = tile;
                }
                else
                {
                    int instanceCount;
                    if (!useHuffman)
                    {
                        instanceCount = klh.aaol(klh.aaon()).aaph();
                    }
                    else
                    {
                        instanceCount = klg.agjh(aggregateTable).aaph();
                    }

                    // An instance count other than 1 builds the tile through the long aluc
                    // overload, which receives the whole tiles array along with inputCount +
                    // decoded and codeLength.
                    if (instanceCount != 1)
                    {
                        BitmapPlane tile = new BitmapPlane(width, height, klh, klg, kli);
                        tile.aluc(useHuffman, true, instanceCount, 0, inputCount + decoded, (int[][])null, codeLength, tiles, 0, 0, false, 1, 0, pli.agix, pli.agiz, pli.agjc, pli.agjg, pli.agjg, pli.agjg, pli.agjg, pli.agis, refineTemplate, pln, plo, klj);
                        tiles[inputCount + decoded] = tile;
                    }
                    else
                    {
                        // A count of exactly 1 refines a single earlier tile. referenceIndex must
                        // be below inputCount + decoded, meaning an input tile or a new tile
                        // already placed, and offsetX and offsetY are passed with it.
                        int referenceIndex;
                        int offsetX;
                        int offsetY;
                        if (!useHuffman)
                        {
                            referenceIndex = (int)klh.aaoy((long)codeLength, klh.aaox());
                            offsetX = klh.aaol(klh.aaos()).aaph();
                            offsetY = klh.aaol(klh.aaot()).aaph();
                        }
                        else
                        {
                            referenceIndex = klj.anjq(codeLength);
                            offsetX = klg.agjh(pli.agjg).aaph();
                            offsetY = klg.agjh(pli.agjg).aaph();
                            klj.anjp();
                            klh.aaoz();
                        }
                        if (referenceIndex < 0 || referenceIndex >= inputCount + decoded)
                        {
                            throw new IndexOutOfRangeException();
                        }
                        BitmapPlane reference = tiles[referenceIndex];
                        BitmapPlane tile = new BitmapPlane(width, height, klh, klg, kli);
                        tile.aluc(refineTemplate, false, reference, offsetX, offsetY, pln, plo);
                        tiles[inputCount + decoded] = tile;
                    }
                }
                decoded++;
            }

            // Once a table-path class without refinement is done, all of its tiles come from one
            // bitmap that is totalWidth wide and height tall.
            if (useHuffman && refineAggregate == 0)
            {
                int sizeLength = klg.agjh(sizeTable).aaph();
                klj.anjp();
                BitmapPlane collective = new BitmapPlane(totalWidth, height, klh, klg, kli);
                // A nonzero sizeLength is passed to aluc; zero means the bitmap arrives as raw
                // bytes read through klj.anjn.
                if (sizeLength != 0)
                {
                    collective.aluc(true, 0, false, false, (BitmapPlane)null, (short[])null, (short[])null, sizeLength);
                }
                else
                {
                    int padding = totalWidth % 8;
                    int rowBytes = (int)System.Math.Ceiling(totalWidth / 8d);
                    // byteCount equals height * rowBytes, since (totalWidth + 7) >> 3 is the same
                    // ceiling. For example, width 16 and height 3 give 2 bytes per row and 6 bytes
                    // in all.
                    int byteCount = height * (totalWidth + 7 >> 3);
                    short[] data = new short[byteCount];
                    klj.anjn(data);
                    short[][] rows = plk.pla(height, rowBytes);
                    int offset = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < rowBytes; col++)
                        {
                            rows[row][col] = data[offset];
                            offset++;
                        }
                    }

                    int y = 0;
                    int x = 0;
                    // Bits are taken most significant first. The last byte of each row ends that
                    // row, resetting x and advancing y, so every row starts on a fresh byte.
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < rowBytes; col++)
                        {
                            short value = rows[row][col];
                            if (col != rowBytes - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.aluc(x, y, pixel);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= padding; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.aluc(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // Slices the collective bitmap left to right by the recorded widths; widths 3 and
                // 5 give tiles starting at x 0 and 3.
                int position = 0;
                for (int k = classStart; k < decoded; k++)
                {
                    tiles[inputCount + k] = collective.aluc(position, 0, widths[k], height);
                    position += widths[k];
                }
            }
        }

        // Skip runs and export runs alternate over all input and new tiles, starting with a skip.
        // With 5 tiles and plc 2, runs 1, 2, 2 skip tile 0, export tiles 1 and 2, and skip tiles 3
        // and 4.
        ple = new BitmapPlane[plc];
        int exported = 0;
        int index = 0;
        bool exportRun = false;
        while (index < inputCount + pld)
        {
            int runLength;
            if (!useHuffman)
            {
                runLength = klh.aaol(klh.aaom()).aaph();
            }
            else
            {
                runLength = klg.agjh(pli.agis).aaph();
            }

            // A run must fit in the tiles left, and an export run must also fit in the room left
            // in ple. A zero run only flips the mode.
            if (runLength < 0 || runLength > inputCount + pld - index)
            {
                throw new IndexOutOfRangeException();
            }
            if (exportRun && runLength > plc - exported)
            {
                throw new IndexOutOfRangeException();
            }

            if (exportRun)
            {
                for (int k = 0; k < runLength; k++)
                {
                    ple[exported++] = tiles[index++];
                }
            }
            else
            {
                index += runLength;
            }
            exportRun = !exportRun;
        }

        // After klh decoding with this flag at 1, plg (and plh too when refineAggregate is 1) is
        // replaced by its aape() result, which groups referring to this one pick up as starting
        // state.
        int retainContext = plf.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", flagKey));
        if (!useHuffman && retainContext == 1)
        {
            plg = plg.aape();
            if (refineAggregate == 1)
            {
                plh = plh.aape();
            }
        }
        klj.anjp();
    }

    /// <summary>
    /// Reads the header in a fixed order: two bytes turned into flags by plj.pmr, then the optional
    /// offset pairs, then four bytes each for plc and pld. The order of the klm() calls decides
    /// which slot gets each value.
    /// </summary>
    private void ReadHeader()
    {
        short[] array = new short[2];
        klj.anjn(array);
        int flags = plj.pmr(array);
        plf.setFlags(flags);
        int flagValue = plf.GetFlagValue("_flgC");
        int flagValue2 = plf.GetFlagValue("_flgC");
        // When the first flag is 0, one pll/plm pair is read if the second flag is nonzero, and
        // four pairs otherwise.
        if (flagValue == 0)
        {
            if (flagValue2 != 0)
            {
                this.pll[0] = this.klm();
                this.plm[0] = this.klm();
            }
            else
            {
                this.pll[0] = this.klm();
                this.plm[0] = this.klm();
                this.pll[1] = this.klm();
                this.plm[1] = this.klm();
                this.pll[2] = this.klm();
                this.plm[2] = this.klm();
                this.pll[3] = this.klm();
                this.plm[3] = this.klm();
            }
        }

        int refineAggregate = plf.GetFlagValue("_flgC");
        int refineTemplate = plf.GetFlagValue("_flgC");
        // Two pln/plo pairs are present only when the refinement flag is set and its template flag
        // is 0.
        if (refineAggregate != 0 && refineTemplate == 0)
        {
            this.pln[0] = this.klm();
            this.plo[0] = this.klm();
            this.pln[1] = this.klm();
            this.plo[1] = this.klm();
        }

        short[] exportBytes = new short[4];
        klj.anjn(exportBytes);
        // plc is the exported tile count and pld the new tile count. Both go through plj.pmq, and
        // BuildTiles checks them for sign and overflow.
        this.plc = plj.pmq(exportBytes);
        short[] newBytes = new short[4];
        klj.anjn(newBytes);
        this.pld = plj.pmq(newBytes);
    }

    /// <summary>
    /// Returns the ple array itself, so callers share it with this group.
    /// </summary>
    public BitmapPlane[] GetTiles()
    {
        return this.ple;
    }
}
