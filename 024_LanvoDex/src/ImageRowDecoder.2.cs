/*
 * Decodes a set of ImageRow bitmaps from the stream read through keg. ReadHeader reads a flag
 * word, optional template positions and two counts. LoadRows then builds one row list with the
 * rows exported by referenced decoders at the front and newly decoded rows after them. New rows
 * arrive in groups of equal height and are decoded directly, by refinement, by aggregation, or as
 * slices of one shared bitmap. Alternating run lengths then choose which rows go into ozv, which
 * GetRows returns, and ozx and ozy can be kept for later decoders.
 */
using System;
using LanvoDex.Actions;

internal partial class ImageRowDecoder : DecoderBase
{
    /// <summary>
    /// Returns ozt, the export count that ReadHeader reads and LoadRows uses to size ozv; other
    /// decoders add it up when they import these rows.
    /// </summary>
    internal int GetColumnCount()
    {
        return ozt;
    }

    /// <summary>
    /// LoadRows sizes ozv from ozt, so a value set here affects the next LoadRows call, not an ozv
    /// that already exists.
    /// </summary>
    internal void SetColumnCount(int A_0)
    {
        ozt = A_0;
    }

    /// <summary>
    /// pac and pad hold up to four template positions, and pae and paf hold two refinement
    /// positions; all start at zero unless ReadHeader fills them.
    /// </summary>
    public ImageRowDecoder(DecodeContext A_0) : base(A_0)
    {
        ozw = new FlagReader();
        ozz = new CodeTables();
        paa = new BitSelector();
        pab = new ArrayBuilder();
        pac = new short[4];
        pad = new short[4];
        pae = new short[2];
        paf = new short[2];
    }

    /// <summary>
    /// Each read consumes stream data, so the order is fixed: header, imported rows, flags, coder
    /// setup, grouped new rows, export runs, and then the retain flag; reordering these changes
    /// what every later read sees.
    /// </summary>
    public override void LoadRows()
    {
        ReadHeader();

        // This first pass only counts rows exported by referenced decoders whose kec.mnn() is 0,
        // so the rows array can be sized before it is filled.
        int importedCount = 0;
        int referenceCount = kec.mnp();
        int[] references = kec.mnq();
        for (int referenceIndex = 0; referenceIndex < referenceCount; referenceIndex++)
        {
            DecoderBase reference = keg.akya(references[referenceIndex]);
            if (reference.kec.mnn() == 0)
            {
                importedCount += ((ImageRowDecoder)reference).ozt;
            }
        }

        // Finds the bits needed to index any row, the smallest n with 2^n >= importedCount + ozu;
        // for example, 5 rows step range through 1, 2 and 4 to 8, giving 3, and a single row gives
        // 0.
        int codeLength = 0;
        for (int range = 1; range < importedCount + ozu; range <<= 1)
        {
            codeLength++;
        }

        // Imported rows fill indices 0 to importedCount-1 in reference order, and new rows go
        // after them at importedCount + index.
        ImageRow[] rows = new ImageRow[importedCount + ozu];
        int rowIndex = 0;
        // Ends as the last qualifying reference; its ozx and ozy contexts can seed this decoder's
        // coders.
        ImageRowDecoder lastImported = null;
        for (int referenceIndex = 0; referenceIndex < referenceCount; referenceIndex++)
        {
            DecoderBase reference = keg.akya(references[referenceIndex]);
            if (reference.kec.mnn() == 0)
            {
                lastImported = (ImageRowDecoder)reference;
                for (int imported = 0; imported < lastImported.ozt; imported++)
                {
                    rows[rowIndex++] = lastImported.ozv[imported];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregateTable = null;
        bool useTables = ozw.GetFlagValue(PdfNamedAction.b("", 16)) != 0;
        int heightTableKind = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        int widthTableKind = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        int sizeTableKind = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        int aggregateTableKind = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        // A table kind of 0 or 1 picks one of two fixed tables from ozz, while the size and
        // aggregate tables are only set for kind 0.
        if (useTables)
        {
            if (heightTableKind == 0)
                heightTable = ozz.aekl;
            else if (heightTableKind == 1)
                heightTable = ozz.aekm;

            if (widthTableKind == 0)
                widthTable = ozz.aekj;
            else if (widthTableKind == 1)
                widthTable = ozz.aekk;

            if (sizeTableKind == 0)
                sizeTable = ozz.aeki;

            if (aggregateTableKind == 0)
                aggregateTable = ozz.aeki;
        }

        int contextUsed = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        int template = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        // Without tables, the coder in kee is set up with the template and either the last
        // imported context (when contextUsed is set) or none, and then with codeLength for row
        // indices.
        if (!useTables)
        {
            if (contextUsed != 0 && lastImported != null)
                kee.zcb(template, lastImported.ozx);
            else
                kee.zcb(template, (ContentSink)null);
            kee.zcb(codeLength);
            kee.zcc();
        }

        int refine = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        int refineTemplate = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        // Refinement coding is set up the same way and reuses the imported context ozy when
        // contextUsed allows it.
        if (refine != 0)
        {
            if (contextUsed != 0 && lastImported != null)
                kee.zbo(refineTemplate, lastImported.ozy);
            else
                kee.zbo(refineTemplate, (ContentSink)null);
        }

        // widths is only filled in the tables-without-refinement case, where slices are cut once
        // the whole group has been read.
        int[] widths = new int[ozu];
        int totalHeight = 0;
        int index = 0;
        // Each pass handles one group of rows of equal height, and totalHeight adds up the deltas;
        // for example, deltas of 4 and then 2 give heights of 4 and 6.
        while (index < ozu)
        {
            int heightDelta = useTables ? ked.aekx(heightTable).zck() : kee.zbo(kee.zbn()).zck();
            totalHeight += heightDelta;
            int rowWidth = 0;
            int collectiveWidth = 0;
            int firstInClass = index;

            // Width deltas add up within the group until the decoded number returns false from
            // zcl(), which ends the group.
            while (true)
            {
                NumberReader widthDelta = useTables ? ked.aekx(widthTable) : kee.zbo(kee.zbo());
                if (!widthDelta.zcl())
                    break;

                rowWidth += widthDelta.zck();
                // With tables and no refinement, only the width is recorded here, because the
                // pixels come later from one bitmap of summed width.
                if (useTables && refine == 0)
                {
                    widths[index] = rowWidth;
                    collectiveWidth += rowWidth;
                }
                else if (refine == 1)
                {
                    int instanceCount = useTables ? ked.aekx(aggregateTable).zck() : kee.zbo(kee.zbq()).zck();
                    // One instance means refining an existing row, chosen by a codeLength-bit
                    // index into rows and placed with x and y offsets.
                    if (instanceCount == 1)
                    {
                        int referenceRow;
                        int offsetX;
                        int offsetY;
                        if (!useTables)
                        {
                            referenceRow = (int)kee.zcb((long)codeLength, kee.zca());
                            offsetX = kee.zbo(kee.zbv()).zck();
                            offsetY = kee.zbo(kee.zbw()).zck();
                        }
                        else
                        {
                            referenceRow = keg.akxz(codeLength);
                            offsetX = ked.aekx(ozz.aekw).zck();
                            offsetY = ked.aekx(ozz.aekw).zck();
                            keg.akxy();
                            kee.zcc();
                        }
                        ImageRow refined = new ImageRow(rowWidth, totalHeight, kee, ked, kef);
                        refined.ajma(refineTemplate, false, rows[referenceRow], offsetX, offsetY, pae, paf);
                        rows[importedCount + index] = refined;
                    }
                    else
                    {
                        ImageRow aggregate = new ImageRow(rowWidth, totalHeight, kee, ked, kef);
                        aggregate.ajma(useTables, true, instanceCount, 0, importedCount + index, (int[][])null, codeLength, rows, 0, 0, false, 1, 0, ozz.aekn, ozz.aekp, ozz.aeks, ozz.aekw, ozz.aekw, ozz.aekw, ozz.aekw, ozz.aeki, refineTemplate, pae, paf, keg);
                        rows[importedCount + index] = aggregate;
                    }
                }
                else
                {
                    ImageRow row = new ImageRow(rowWidth, totalHeight, kee, ked, kef);
                    row.ajma(false, template, false, false, (ImageRow)null, pac, pad, 0);
                    rows[importedCount + index] = row;
                }
                index++;
            }

            // Once the group ends, tables mode decodes one shared bitmap that is collectiveWidth
            // wide and totalHeight tall.
            if (useTables && refine == 0)
            {
                int bitmapSize = ked.aekx(sizeTable).zck();
                keg.akxy();
                ImageRow collective = new ImageRow(collectiveWidth, totalHeight, kee, ked, kef);
                // A nonzero size means compressed data of that size follows, and zero means raw
                // packed lines follow.
                if (bitmapSize != 0)
                {
                    collective.ajma(true, 0, false, false, (ImageRow)null, (short[])null, (short[])null, bitmapSize);
                }
                else
                {
                    // Raw data is read as totalHeight lines of bytesPerLine values, and each value
                    // is unpacked from its most significant bit first, giving pixels from left to
                    // right.
                    int lastBit = collectiveWidth % 8;
                    int bytesPerLine = (int)Math.Ceiling(collectiveWidth / 8d);
                    short[] data = new short[totalHeight * (collectiveWidth + 7 >> 3)];
                    keg.akxw(data);
                    short[][] lines = pab.ozr(totalHeight, bytesPerLine);
                    int position = 0;
                    for (int line = 0; line < totalHeight; line++)
                    {
                        for (int column = 0; column < bytesPerLine; column++)
                        {
                            lines[line][column] = data[position];
                            position++;
                        }
                    }

                    int x = 0;
                    int y = 0;
                    for (int line = 0; line < totalHeight; line++)
                    {
                        for (int column = 0; column < bytesPerLine; column++)
                        {
                            short value = lines[line][column];
                            // The last value of each line is unpacked only from bit 7 down to
                            // lastBit, and then x returns to 0 and y moves to the next line.
                            if (column != bytesPerLine - 1)
                            {
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajma(x, y, pixel);
                                    x++;
                                }
                            }
                            else
                            {
                                for (int bit = 7; bit >= lastBit; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (value & mask) >> bit;
                                    collective.ajma(x, y, pixel);
                                    x++;
                                }
                                y++;
                                x = 0;
                            }
                        }
                    }
                }

                // Cuts the shared bitmap into the group's rows side by side; for example, widths
                // of 3 and 5 give slices starting at x 0 and x 3.
                int offset = 0;
                for (int member = firstInClass; member < index; member++)
                {
                    rows[importedCount + member] = collective.ajma(offset, 0, widths[member], totalHeight);
                    offset += widths[member];
                }
            }
        }

        // Runs alternate between skipping and exporting, starting with a skip, across all imported
        // and new rows; for example, runs of 2 and then 3 skip rows 0 and 1 and export rows 2 to
        // 4.
        ozv = new ImageRow[ozt];
        int exportedCount = 0;
        bool exporting = false;
        index = 0;
        while (index < importedCount + ozu)
        {
            int runLength = useTables ? ked.aekx(ozz.aeki).zck() : kee.zbo(kee.zbp()).zck();
            if (exporting)
            {
                for (int run = 0; run < runLength; run++)
                {
                    ozv[exportedCount++] = rows[index++];
                }
            }
            else
            {
                index += runLength;
            }
            exporting = !exporting;
        }

        // Kept contexts let a later decoder that sets contextUsed start from this decoder's ozx
        // and ozy through its lastImported.
        int retainContext = ozw.GetFlagValue(PdfNamedAction.b("", 16));
        if (!useTables && retainContext == 1)
        {
            ozx = ozx.zch();
            if (refine == 1)
            {
                ozy = ozy.zch();
            }
        }
        keg.akxy();
    }

    /// <summary>
    /// Reads in stream order: two values that make the flag word, then template positions through
    /// kej, then two four-value counts for ozt and ozu.
    /// </summary>
    private void ReadHeader()
    {
        int upper, lower;
        int flag;
        short[] arrayTemp, arrayTemp1;

        arrayTemp = new short[2];
        keg.akxw(arrayTemp);
        flag = paa.pbm(arrayTemp);
        ozw.setFlags(flag);

        int tablesFlag = ozw.GetFlagValue(PdfNamedAction.b("\u0148\u014b\u0156\u0146\u014d", 8));
        int templateFlag = ozw.GetFlagValue(PdfNamedAction.b("\u0148\u014b\u0156\u0146\u014d", 8));
        // Without tables, a nonzero template flag means one position pair is read into pac and
        // pad; otherwise four pairs are read.
        if (tablesFlag == 0)
        {
            if (templateFlag != 0)
            {
                pac[0] = kej();
                pad[0] = kej();
            }
            else
            {
                pac[0] = kej();
                pad[0] = kej();

                pac[1] = kej();
                pad[1] = kej();

                pac[2] = kej();
                pad[2] = kej();

                pac[3] = kej();
                pad[3] = kej();
            }
        }

        int refineFlag = ozw.GetFlagValue(PdfNamedAction.b("\u0148\u014b\u0156\u0146\u014d", 8));
        int refineTemplateFlag = ozw.GetFlagValue(PdfNamedAction.b("\u0148\u014b\u0156\u0146\u014d", 8));
        // Refinement positions are only present when refinement is on and its template flag is 0.
        if (refineFlag != 0 && refineTemplateFlag == 0)
        {
            pae[0] = kej();
            paf[0] = kej();
            pae[1] = kej();
            paf[1] = kej();
        }

        // The first count becomes ozt, the number of rows to export, and the second becomes ozu,
        // the number of new rows to decode.
        arrayTemp = new short[4];
        keg.akxw(arrayTemp);
        upper = paa.pbl(arrayTemp);
        ozt = upper;
        arrayTemp1 = new short[4];
        keg.akxw(arrayTemp1);
        lower = paa.pbl(arrayTemp1);
        ozu = lower;
    }

    /// <summary>
    /// Returns ozv as LoadRows filled it, holding the exported rows in the order the export runs
    /// chose them.
    /// </summary>
    public ImageRow[] GetRows()
    {
        return ozv;
    }
}
