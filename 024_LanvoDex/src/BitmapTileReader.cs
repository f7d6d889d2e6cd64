/*
 * Decodes a set of tiles, adding new ones to those taken from other readers this one refers to.
 * ReadHeader fills the flags, offset arrays and the two counts. Decode then gathers the tiles of
 * referenced readers whose kind is 0 and decodes the new tiles one height class at a time, through
 * either the gsg tables or the gsh contexts. Finally it reads alternating skip and export runs
 * that pick which records end up in tiles. Decode relies on ReadHeader having set count, tileCount
 * and flags first, and it does this by calling ReadHeader itself.
 */
using System;
using System.Collections;
using System.IO;

internal partial class BitmapTileReader : BitmapHandle
{
    /// <summary>
    /// Number of tiles this reader exports; ReadHeader sets it, it sizes tiles, and readers that
    /// refer to this one add it to their imported total.
    /// </summary>
    internal int Count
    {
        get { return count; }
        set { count = value; }
    }

    // Methods
    public BitmapTileReader(CacheContext context)
        : base(context)
    {
        flags = new BitFlagReader();
        tables = new TableSet();
        huffman = new Codec();
        runLengths = new RunLengthTable();
        // Four slots because ReadHeader fills all four pairs when the template flag is 0 and only
        // the first pair otherwise.
        xOffsets = new short[4];
        yOffsets = new short[4];
        // Two slots, filled as pairs by ReadHeader when the refinement branch there applies.
        xPairs = new short[2];
        yPairs = new short[2];
    }

    /// <summary>
    /// Builds records with imported tiles first, in reference order, followed by new tiles at
    /// importedCount + i, and then copies the exported subset into tiles.
    /// </summary>
    public override void Decode()
    {
        ReadHeader();

        IList selected = new ArrayList();
        int importedCount = 0;
        // The references are walked twice: once here to size the record array, and again below to
        // copy the imported tiles into it.
        int referenceCount = BitmapFactory.hwc();
        int[] references = BitmapFactory.hwd();
        for (int index = 0; index < referenceCount; index++)
        {
            BitmapHandle referred = BitmapCodec.abgb(references[index]);
            int kind = referred.BitmapFactory.hwa();
            if (kind == 0)
            {
                // A kind-0 reference is cast to BitmapTileReader, so a handle of any other type
                // with that kind makes the cast throw.
                importedCount += ((BitmapTileReader)referred).count;
            }
            else if (kind == 53)
            {
                selected.Add(referred);
            }
        }

        // Bits needed to index every record, the ceiling of log2 of the total: 5 records loop with
        // limit 1, 2, 4, giving 3; a total of 1 or 0 gives 0.
        int codeLength = 0;
        for (int limit = 1; limit < importedCount + tileCount; limit <<= 1)
        {
            codeLength++;
        }

        PageRecord[] records = new PageRecord[importedCount + tileCount];
        int recordIndex = 0;
        // Ends up as the last kind-0 reference, whose saved cursor and marker seed the contexts
        // below when usesContext is set.
        BitmapTileReader lastReader = null;
        for (int index = 0; index < referenceCount; index++)
        {
            BitmapHandle referred = BitmapCodec.abgb(references[index]);
            if (referred.BitmapFactory.hwa() == 0)
            {
                lastReader = (BitmapTileReader)referred;
                for (int p = 0; p < lastReader.count; p++)
                {
                    records[recordIndex++] = lastReader.tiles[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool useHuffman = flags.GetFlagValue("K") != 0;
        int heightSelection = flags.GetFlagValue("K");
        int widthSelection = flags.GetFlagValue("Columns");
        int sizeSelection = flags.GetFlagValue("Rows");
        int aggregateSelection = flags.GetFlagValue("BlackIs1");
        // A selection value with no matching branch leaves its table null.
        if (useHuffman)
        {
            if (heightSelection == 0)
            {
                heightTable = tables.vst;
            }
            else if (heightSelection == 1)
            {
                heightTable = tables.vsu;
            }

            if (widthSelection == 0)
            {
                widthTable = tables.vsr;
            }
            else if (widthSelection == 1)
            {
                widthTable = tables.vss;
            }

            if (sizeSelection == 0)
            {
                sizeTable = tables.vsq;
            }

            if (aggregateSelection == 0)
            {
                aggregateTable = tables.vsq;
            }
        }

        int usesContext = flags.GetFlagValue("DecodeParms");
        int template = flags.GetFlagValue("BlackIs1");
        if (!useHuffman)
        {
            // The coding contexts either continue from the last referenced reader's saved cursor
            // or start fresh.
            if (usesContext != 0 && lastReader != null)
            {
                gsh.rdz(template, lastReader.cursor);
            }
            else
            {
                gsh.rdz(template, (CacheOptions)null);
            }

            // The record index width is passed on so that later reference indices are read with
            // codeLength bits.
            gsh.rdz(codeLength);
            gsh.rea();
        }

        int refinement = flags.GetFlagValue("Globals");
        int refinementTemplate = flags.GetFlagValue("ColumnsForDictionary");
        if (refinement != 0)
        {
            if (usesContext != 0 && lastReader != null)
            {
                gsh.rdm(refinementTemplate, lastReader.marker);
            }
            else
            {
                gsh.rdm(refinementTemplate, (CacheOptions)null);
            }
        }

        // Widths are only stored in the Huffman path without refinement, where they slice the
        // class's collective bitmap afterwards.
        int[] widths = new int[tileCount];
        int height = 0;
        int i = 0;
        // Each pass decodes one height class, and height accumulates across classes: deltas 5 then
        // 3 give classes of height 5 and 8.
        while (i < tileCount)
        {
            int heightDelta = useHuffman ? gsg.vtf(heightTable).rek() : gsh.rdm(gsh.rdl()).rek();
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstIndex = i;

            // Width deltas are read until rel() returns false, which closes the class; width
            // accumulates within a class and restarts at 0 for the next one.
            while (true)
            {
                BitRow delta = useHuffman ? gsg.vtf(widthTable) : gsh.rdm(gsh.rdm());
                if (!delta.rel())
                {
                    break;
                }

                width += delta.rek();
                // Three cases: record the width for a later collective bitmap, decode the bitmap
                // directly, or build it by refinement.
                if (useHuffman && refinement == 0)
                {
                    widths[i] = width;
                    totalWidth += width;
                }
                else if (refinement != 1)
                {
                    PageRecord record = new PageRecord(width, height, gsh, gsg, gsi);
                    record.aabj(false, template, false, false, (PageRecord)null, xOffsets, yOffsets, 0);
                    records[importedCount + i] = record;
                }
                else
                {
                    int instances = useHuffman ? gsg.vtf(aggregateTable).rek() : gsh.rdm(gsh.rdo()).rek();
                    // A count other than 1 builds an aggregate from existing records; exactly 1
                    // refines a single referenced record by an offset.
                    if (instances != 1)
                    {
                        PageRecord aggregate = new PageRecord(width, height, gsh, gsg, gsi);
                        aggregate.aabj(useHuffman, true, instances, 0, importedCount + i, (int[][])null, codeLength, records, 0, 0, false, 1, 0, tables.vsv, tables.vsx, tables.vta, tables.vte, tables.vte, tables.vte, tables.vte, tables.vsq, refinementTemplate, xPairs, yPairs, BitmapCodec);
                        records[importedCount + i] = aggregate;
                    }
                    else
                    {
                        int referenceIndex;
                        int deltaX;
                        int deltaY;
                        if (useHuffman)
                        {
                            referenceIndex = BitmapCodec.abga(codeLength);
                            deltaX = gsg.vtf(tables.vte).rek();
                            deltaY = gsg.vtf(tables.vte).rek();
                            BitmapCodec.abfz();
                            gsh.rea();
                        }
                        else
                        {
                            referenceIndex = (int)gsh.rdz((long)codeLength, gsh.rdy());
                            deltaX = gsh.rdm(gsh.rdt()).rek();
                            deltaY = gsh.rdm(gsh.rdu()).rek();
                        }

                        // The reference must point to a record that is already filled, either
                        // imported or an earlier new tile, so forward or missing references are
                        // rejected.
                        if (referenceIndex < 0 || referenceIndex >= importedCount + i || records[referenceIndex] == null)
                        {
                            throw new InvalidDataException("Symbol reference index out of range.");
                        }

                        PageRecord reference = records[referenceIndex];
                        PageRecord refined = new PageRecord(width, height, gsh, gsg, gsi);
                        refined.aabj(refinementTemplate, false, reference, deltaX, deltaY, xPairs, yPairs);
                        records[importedCount + i] = refined;
                    }
                }

                i++;
            }

            // After the class ends, one bitmap covering the summed width is decoded and cut into
            // per-tile slices.
            if (useHuffman && refinement == 0)
            {
                int collectiveSize = gsg.vtf(sizeTable).rek();
                BitmapCodec.abfz();
                PageRecord collective = new PageRecord(totalWidth, height, gsh, gsg, gsi);
                // A nonzero size means the collective bitmap is decoded from that many bytes; zero
                // means raw packed rows follow.
                if (collectiveSize != 0)
                {
                    collective.aabj(true, 0, false, false, (PageRecord)null, (short[])null, (short[])null, collectiveSize);
                }
                else
                {
                    int remainder = totalWidth % 8;
                    // Rows are padded to whole bytes: totalWidth 13 gives 2 bytes per row, so data
                    // holds height * 2 values.
                    int bytesPerRow = (int)Math.Ceiling(totalWidth / 8d);
                    short[] data = new short[height * ((totalWidth + 7) >> 3)];
                    BitmapCodec.abfx(data);
                    short[][] rows = runLengths.kas(height, bytesPerRow);
                    int dataIndex = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            // Copies the flat, row-major data into the per-row arrays.
                            rows[row][column] = data[dataIndex];
                            dataIndex++;
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < bytesPerRow; column++)
                        {
                            short value = rows[row][column];
                            // Every byte but the last in a row gives 8 pixels, most significant
                            // bit first; the last stops at bit remainder and moves on to the next
                            // row.
                            if (column != bytesPerRow - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.aabj(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= remainder; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.aabj(pixelX, pixelY, pixel);
                                    pixelX++;
                                }

                                pixelY++;
                                pixelX = 0;
                            }
                        }
                    }
                }

                // Slices follow the order of the widths: widths 3 and 5 give slices at x 0 width 3
                // and x 3 width 5.
                int offset = 0;
                for (int k = firstIndex; k < i; k++)
                {
                    records[importedCount + k] = collective.aabj(offset, 0, widths[k], height);
                    offset += widths[k];
                }
            }
        }

        tiles = new PageRecord[count];
        int exported = 0;
        i = 0;
        bool exporting = false;
        // Runs alternate between skip and export, starting with skip: runs 0, 2, 3 over 5 records
        // export records 0 and 1.
        while (i < importedCount + tileCount)
        {
            int run = useHuffman ? gsg.vtf(tables.vsq).rek() : gsh.rdm(gsh.rdn()).rek();
            // Stops a run from going past the end of records or, while exporting, past the free
            // space left in tiles.
            if (run < 0 || run > importedCount + tileCount - i || (exporting && run > count - exported))
            {
                throw new InvalidDataException("Export run length out of range.");
            }

            if (exporting)
            {
                for (int k = 0; k < run; k++)
                {
                    tiles[exported++] = records[i++];
                }
            }
            else
            {
                i += run;
            }

            exporting = !exporting;
        }

        int retained = flags.GetFlagValue("");
        // Saves the coding state so that a later reader that refers to this one can continue from
        // it through its cursor and marker.
        if (!useHuffman && retained == 1)
        {
            cursor = cursor.reh();
            if (refinement == 1)
            {
                marker = marker.reh();
            }
        }

        BitmapCodec.abfz();
    }

    /// <summary>
    /// Reads the flag field, then the context offsets that the flags ask for, then the exported
    /// count and the new tile count, in this fixed order.
    /// </summary>
    private void ReadHeader()
    {
        short[] header = new short[2];
        BitmapCodec.abfx(header);
        int flagBits = huffman.kcj(header);
        flags.setFlags(flagBits);
        int huffmanFlag = flags.GetFlagValue("K");
        int template = flags.GetFlagValue("Columns");
        if (huffmanFlag == 0)
        {
            if (template == 0)
            {
                // The values are read in sequence, so the x, y alternation sets which slot each
                // value lands in.
                xOffsets[0] = gsm();
                yOffsets[0] = gsm();
                xOffsets[1] = gsm();
                yOffsets[1] = gsm();
                xOffsets[2] = gsm();
                yOffsets[2] = gsm();
                xOffsets[3] = gsm();
                yOffsets[3] = gsm();
            }
            else
            {
                xOffsets[0] = gsm();
                yOffsets[0] = gsm();
            }
        }

        int refinement = flags.GetFlagValue("Rows");
        int refinementTemplate = flags.GetFlagValue("Rows");
        if (refinement != 0 && refinementTemplate == 0)
        {
            xPairs[0] = gsm();
            yPairs[0] = gsm();
            xPairs[1] = gsm();
            yPairs[1] = gsm();
        }

        short[] exportedHeader = new short[4];
        BitmapCodec.abfx(exportedHeader);
        count = huffman.kci(exportedHeader);
        short[] newHeader = new short[4];
        BitmapCodec.abfx(newHeader);
        tileCount = huffman.kci(newHeader);
        // Negative counts are rejected here because Decode uses them as array sizes.
        if (count < 0 || tileCount < 0)
        {
            throw new InvalidDataException("Symbol count out of range.");
        }
    }

    /// <summary>
    /// Returns the array that Decode filled, not a copy.
    /// </summary>
    public PageRecord[] GetTiles()
    {
        return tiles;
    }
}
