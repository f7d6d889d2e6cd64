/*
 * Decodes one glyph region and builds its bitmap cell. Build first calls ReadHeaderFlags, which
 * loads the flag sets into uij and uik and may fill uin and uio, so every later flag lookup
 * depends on that call coming first. It then gathers the kind-0 items as raster tiles and flattens
 * their segments into one cell array. Next it picks optional decoding tables, and either decodes a
 * per-tile run table from the stream or gives kko the tile index width. The finished BitmapCell is
 * either stored through kkq or composed into the display context's target, depending on the flag
 * given to the constructor.
 */
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// Builds a bitmap glyph region from the header flags, the decoding tables
/// and the decoded tiles.
/// </summary>
internal partial class GlyphTableBuilder : GlyphTableBase
{
    #region Constructs

    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphTableBuilder"/> class.
    /// </summary>
    /// <param name="action">The decode context.</param>
    /// <param name="isAutoFlip">Selects whether the result is drawn into the display context.</param>
    public GlyphTableBuilder(DecodeContext action, bool isAutoFlip) : base(action)
    {
        uij = new FlagReader();
        uik = new FlagWriter();
        // ReadHeaderFlags fills these two-element arrays only when its position flag is set and
        // the position mode is 0; otherwise they keep their default zeros and are still handed to
        // the cell.
        uin = new short[2];
        uio = new short[2];
        uip = new OffsetTable();
        uiq = new RecordPacker();
        uir = new RowBuffer();
        // Chooses the final step of Build: false stores the cell through kkq, true composes it
        // into the display context's target.
        uim = isAutoFlip;
    }
    #endregion Constructs
    #region Methods
    /// <summary>
    /// Reads the region and builds its bitmap.
    /// </summary>
    public override void Build()
    {
        int stringKey = 18;

        // The base build runs before any header is read, and ReadHeaderFlags must come before
        // every uij or uik flag lookup below.
        base.Build();
        ReadHeaderFlags();

        short[] header = new short[4];
        kkq.aniu(header);
        uil = uiq.plx(header);

        int itemCount = kkm.mut();
        int[] itemIds = kkm.muu();
        IList tiles = new ArrayList();
        int tileCount = 0;

        // Only items whose kind is 0 are treated as raster tiles, and their tile counts are
        // summed, so tileCount is the total across all of them. A kind-0 item that is not a
        // RasterTileDecoder makes the cast throw.
        for (int index = 0; index < itemCount; index++)
        {
            GlyphItem item = kkq.aniy(itemIds[index]);
            int kind = item.kkm.mur();
            if (kind == 0)
            {
                tiles.Add(item);
                tileCount += ((RasterTileDecoder)item).TileCount();
            }
        }

        // bitCount is the smallest b with 2^b >= tileCount: for 5 tiles the limit goes 1, 2, 4 and
        // stops at 8, giving 3; 8 tiles also give 3; 0 or 1 tile leaves it at 0.
        int bitCount = 0;
        for (int limit = 1; limit < tileCount; limit <<= 1)
        {
            bitCount++;
        }

        int cellIndex = 0;
        // The array is sized by the summed TileCount values, so each tile's GetSegments must
        // return exactly TileCount cells for the copy below to fill it without overrunning.
        BitmapCell[] cells = new BitmapCell[tileCount];
        foreach (GlyphItem tile in tiles)
        {
            if (tile.kkm.mur() != 0)
            {
                continue;
            }
            BitmapCell[] segments = ((RasterTileDecoder)tile).GetSegments();
            for (int segmentIndex = 0; segmentIndex < segments.Length; segmentIndex++)
            {
                cells[cellIndex] = segments[segmentIndex];
                cellIndex++;
            }
        }

        int[][] tableA = null;
        int[][] tableB = null;
        int[][] tableC = null;
        int[][] tableD = null;
        int[][] tableE = null;
        int[][] tableF = null;
        int[][] tableG = null;
        int[][] tableH = null;
        // When this flag is 0, every table stays null and no run table is read from the stream.
        bool useCustomTables = uij.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;

        if (useCustomTables)
        {
            // Each selector is a separate read of the uik flags, and a value with no matching
            // branch leaves that table null. tableD to tableG share the same two choices, and only
            // selector 0 sets tableH.
            int selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableA = uip.aghz;
            }
            else if (selector == 1)
            {
                tableA = uip.agia;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableB = uip.agib;
            }
            else if (selector == 1)
            {
                tableB = uip.agic;
            }
            else if (selector == 2)
            {
                tableB = uip.agid;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableC = uip.agie;
            }
            else if (selector == 1)
            {
                tableC = uip.agif;
            }
            else if (selector == 2)
            {
                tableC = uip.agig;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableD = uip.agih;
            }
            else if (selector == 1)
            {
                tableD = uip.agii;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableE = uip.agih;
            }
            else if (selector == 1)
            {
                tableE = uip.agii;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableF = uip.agih;
            }
            else if (selector == 1)
            {
                tableF = uip.agii;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableG = uip.agih;
            }
            else if (selector == 1)
            {
                tableG = uip.agii;
            }

            selector = uik.GetFlagValue(PdfNamedAction.b("", stringKey));
            if (selector == 0)
            {
                tableH = uip.aghu;
            }
        }

        int[][] lengthTable = uir.pke(36, 4);
        int[][] runTable = uir.pke(tileCount + 1, 4);

        if (useCustomTables)
        {
            kkq.aniw();

            // The first 32 rows pair each index with a 4-bit value read from the stream, and three
            // more rows follow before the table is passed to uip.agij.
            for (int index = 0; index < 32; index++)
            {
                lengthTable[index] = new int[] { index, kkq.anix(4), 0, 0 };
            }
            lengthTable[32] = new int[] { 259, kkq.anix(4), 2, 0 };
            lengthTable[33] = new int[] { 515, kkq.anix(4), 3, 0 };
            lengthTable[34] = new int[] { 523, kkq.anix(4), 7, 0 };
            lengthTable[35] = new int[] { 0, 0, uip.aght };
            lengthTable = uip.agij(lengthTable, 35);

            for (int index = 0; index < tileCount; index++)
            {
                runTable[index] = new int[] { index, 0, 0, 0 };
            }

            // Decoded values are expanded into per-tile entries. A value up to 256 is stored for
            // the current tile; 257 to 512 copies the previous tile's entry (value - 256) times;
            // anything larger writes zeros (value - 512) times. For example, 259 repeats the
            // previous entry three times and 515 writes three zeros. Both kinds of run stop early
            // at tileCount.
            int position = 0;
            while (position < tileCount)
            {
                int length = kkn.agij(lengthTable).aaok();
                if (length <= 256)
                {
                    runTable[position++][1] = length;
                }
                else if (length <= 512)
                {
                    length -= 256;
                    while (length != 0 && position < tileCount)
                    {
                        runTable[position][1] = runTable[position - 1][1];
                        position++;
                        length--;
                    }
                }
                else
                {
                    length -= 512;
                    while (length != 0 && position < tileCount)
                    {
                        runTable[position++][1] = 0;
                        length--;
                    }
                }
            }

            // The extra row at index tileCount is filled in before the table is passed to
            // uip.agij.
            runTable[tileCount][1] = 0;
            runTable[tileCount][2] = uip.aght;
            runTable = uip.agij(runTable, tileCount);
            kkq.aniw();
        }
        else
        {
            // Without custom tables no run table is passed, and kko is given the index width
            // computed above instead.
            runTable = null;
            kko.aaob(bitCount);
            kko.aaoc();
        }

        // These eight values are read in this order from the uij flags and passed straight to the
        // cell. contentIndex is also used at once when hasContent is set.
        bool hasContent = uij.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int valueA = uij.GetFlagValue(PdfNamedAction.b("", stringKey));
        int valueB = uij.GetFlagValue(PdfNamedAction.b("", stringKey));
        int valueC = uij.GetFlagValue(PdfNamedAction.b("", stringKey));
        bool flagD = uij.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int valueE = uij.GetFlagValue(PdfNamedAction.b("", stringKey));
        int valueF = uij.GetFlagValue(PdfNamedAction.b("", stringKey));
        int contentIndex = uij.GetFlagValue(PdfNamedAction.b("", stringKey));

        if (hasContent)
        {
            kko.aano(contentIndex, (ContentSink)null);
        }

        BitmapCell cell = new BitmapCell(plm, pln, kko, kkn, kkp);
        cell.altj(
            useCustomTables,
            hasContent,
            uil,
            valueA,
            tileCount,
            runTable,
            bitCount,
            cells,
            valueB,
            valueC,
            flagD,
            valueE,
            valueF,
            tableA,
            tableB,
            tableC,
            tableD,
            tableE,
            tableF,
            tableG,
            tableH,
            contentIndex,
            uin,
            uio,
            kkq
        );

        // In the compose path, a further flag value read from plq is widened to long for the call.
        if (!uim)
        {
            cell.alth = kkm.mup();
            kkq.aniu(cell);
        }
        else
        {
            DisplayContext context = kkq.anit(kkm.muv());
            BitmapCell target = context.soc();
            int flagValue = plq.GetFlagValue(PdfNamedAction.b("", stringKey));
            target.altj(cell, plo, plp, (long)flagValue);
        }

        kkq.aniw();
    }

    /// <summary>
    /// Reads a two-short header and packs it into uij's flags. Only when the first flag lookup is
    /// non-zero is a second two-short header packed into uik. The four kkt reads happen in stream
    /// order uin[0], uio[0], uin[1], uio[1], so reordering them would assign the values to the
    /// wrong slots.
    /// </summary>
    private void ReadHeaderFlags()
    {
        int stringKey = 6;

        short[] header = new short[2];
        kkq.aniu(header);
        int packed = uiq.ply(header);
        uij.setFlags(packed);

        bool hasSecondHeader = uij.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        if (hasSecondHeader)
        {
            short[] secondHeader = new short[2];
            kkq.aniu(secondHeader);
            packed = uiq.ply(secondHeader);
            uik.setFlags(packed);
        }

        bool readsPositions = uij.GetFlagValue(PdfNamedAction.b("", stringKey)) != 0;
        int positionMode = uij.GetFlagValue(PdfNamedAction.b("", stringKey));
        if (readsPositions && positionMode == 0)
        {
            uin[0] = kkt();
            uio[0] = kkt();
            uin[1] = kkt();
            uio[1] = kkt();
        }
    }
    #endregion Methods
}
