/*
 * Decodes a dictionary of bitmaps from the segment stream. ReadHeader reads the flags, adaptive
 * offsets and the exported and new counts. BuildTiles then gathers bitmaps from referred
 * dictionaries, decodes new ones grouped by height with either table decoding or the arithmetic
 * decoder, and picks which of all these to export into tiles. Imported bitmaps fill the front of
 * one combined array and new ones follow, so symbol identifiers index both. The last referred
 * dictionary can supply its saved generic and refinement statistics, and GetTiles returns null
 * until BuildTiles has run.
 */
using System;
using System.Collections;

internal partial class TileSet : FrameHandle
{
    /// <summary>
    /// The exported count sizes tiles, and dictionaries that refer to this one add it to their
    /// imported total.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int TileCount() { return tileCount; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void TileCount(int value) { tileCount = value; }

    public TileSet(ExecutionContext context) : base(context)
    {
        flags = new FlagReader();
        tables = new CodeTables();
        sizeCoder = new SizeCoder();
        rowDecoder = new RowDecoder();
        // Adaptive arrays hold four pairs and refinement arrays hold two pairs, which is the most
        // ReadHeader reads into them.
        adaptiveX = new short[4];
        adaptiveY = new short[4];
        refinementX = new short[2];
        refinementY = new short[2];
    }

    /// <summary>
    /// Needs referred segments to be reachable through LoopBody.FindSegment, since imported bitmaps
    /// are copied from their tiles arrays.
    /// </summary>
    public override void BuildTiles()
    {
        // Header fields come first because every later step depends on the flags and counts they
        // set.
        ReadHeader();

        ArrayList related = new ArrayList();
        int importedCount = 0;
        int referredCount = DataSources.ReferredCount();
        int[] referredIds = DataSources.ReferredIds();

        // The first pass only sums the exported counts of referred type 0 segments, so the
        // combined array can be sized.
        for (int e = 0; e < referredCount; e++)
        {
            FrameHandle referred = LoopBody.FindSegment(referredIds[e]);
            int type = referred.DataSources.SegmentType();
            if (type == 0)
            {
                importedCount += ((TileSet)referred).tileCount;
            }
            else if (type == 53)
            {
                related.Add(referred);
            }
        }

        // Rejects negative counts and a combined total beyond int.MaxValue, checked in long so the
        // sum cannot wrap. It also rejects exporting more bitmaps than exist.
        if (importedCount < 0 || newTileCount < 0 || tileCount < 0 || (long)importedCount + newTileCount > int.MaxValue || tileCount > importedCount + newTileCount)
        {
            throw new FormatException("Invalid symbol dictionary size.");
        }

        // codeLength is the smallest n with 2^n >= total, the bits needed to number every bitmap.
        // For a total of 5, i goes 1, 2, 4, 8 and codeLength ends at 3. A total of 0 or 1 gives 0.
        int codeLength = 0;
        for (int i = 1; i < importedCount + newTileCount; i <<= 1)
        {
            codeLength++;
        }

        // Imported bitmaps fill slots 0 to importedCount - 1 in referral order, and new bitmap k
        // goes to slot importedCount + k.
        CodecFrame[] allTiles = new CodecFrame[importedCount + newTileCount];
        int filled = 0;
        TileSet previous = null;

        // The second pass copies the imported bitmaps. previous ends up as the last type 0 segment
        // referred to, and its statistics may be reused below.
        for (int i = 0; i < referredCount; i++)
        {
            FrameHandle referred = LoopBody.FindSegment(referredIds[i]);
            if (referred.DataSources.SegmentType() == 0)
            {
                previous = (TileSet)referred;
                for (int p = 0; p < previous.tileCount; p++)
                {
                    // Fails if a referred dictionary holds more bitmaps than the first pass
                    // counted, or has not built its tiles.
                    if (filled >= importedCount || previous.tiles == null || p >= previous.tiles.Length)
                    {
                        throw new FormatException("Invalid referred symbol dictionary.");
                    }
                    allTiles[filled++] = previous.tiles[p];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregationTable = null;
        bool huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)) != 0;
        int heightSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        int widthSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        int sizeSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        int aggregationSelection = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));

        // Only selection values 0 and 1 map to a standard table here, so any other value leaves
        // that table null.
        if (huffman)
        {
            if (heightSelection == 0)
            {
                heightTable = tables.Table4;
            }
            else if (heightSelection == 1)
            {
                heightTable = tables.Table5;
            }

            if (widthSelection == 0)
            {
                widthTable = tables.Table2;
            }
            else if (widthSelection == 1)
            {
                widthTable = tables.Table3;
            }

            if (sizeSelection == 0)
            {
                sizeTable = tables.Table1;
            }

            if (aggregationSelection == 0)
            {
                aggregationTable = tables.Table1;
            }
        }

        int contextUsed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        int genericTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));

        // In arithmetic mode the statistics are reset before decoding. They are seeded from the
        // previous dictionary's saved generic statistics when contextUsed is set and such a
        // dictionary exists.
        if (!huffman)
        {
            if (contextUsed != 0 && previous != null)
            {
                Arithmetic.ResetGenericStats(genericTemplate, previous.genericStats);
            }
            else
            {
                Arithmetic.ResetGenericStats(genericTemplate, null);
            }

            Arithmetic.ResetSymbolIdStats(codeLength);
            Arithmetic.ResetIntStats();
        }

        int refinement = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));

        // Refinement statistics are reset the same way in either mode, whenever refinement is on.
        if (refinement != 0)
        {
            if (contextUsed != 0 && previous != null)
            {
                Arithmetic.ResetRefinementStats(refinementTemplate, previous.refinementStats);
            }
            else
            {
                Arithmetic.ResetRefinementStats(refinementTemplate, null);
            }
        }

        // widths keeps each new bitmap's width so a height class's collective bitmap can be cut
        // apart later.
        int[] widths = new int[newTileCount];
        int height = 0;
        int index = 0;

        // Each pass handles one height class: one height delta, then width deltas until the
        // decoder yields no value.
        while (index < newTileCount)
        {
            int deltaHeight;
            if (huffman)
            {
                deltaHeight = TableDecoder.Decode(heightTable).Value();
            }
            else
            {
                deltaHeight = Arithmetic.DecodeInt(Arithmetic.HeightStats()).Value();
            }

            // Height accumulates across classes, so deltas 5 then 2 give heights 5 and 7. A
            // negative running height is rejected.
            height += deltaHeight;
            if (height < 0)
            {
                throw new FormatException("Invalid symbol height.");
            }
            // width restarts at 0 for each height class and accumulates deltas within it.
            // firstIndex marks the class's first new bitmap.
            int width = 0;
            int totalWidth = 0;
            int firstIndex = index;

            while (true)
            {
                TileCursor cursor;
                if (huffman)
                {
                    cursor = TableDecoder.Decode(widthTable);
                }
                else
                {
                    cursor = Arithmetic.DecodeInt(Arithmetic.WidthStats());
                }

                // A cursor without a value ends the current height class.
                if (!cursor.HasValue())
                {
                    break;
                }

                width += cursor.Value();

                // Guards against more bitmaps than newTileCount announced, and against a width
                // driven negative.
                if (index >= newTileCount || width < 0)
                {
                    throw new FormatException("Invalid symbol dictionary data.");
                }

                // In table mode without refinement, bitmaps are not decoded one by one. Only their
                // widths are recorded and summed, for the collective bitmap read after the class.
                if (huffman && refinement == 0)
                {
                    widths[index] = width;
                    totalWidth += width;
                }
                else if (refinement == 1)
                {
                    int instances;
                    if (huffman)
                    {
                        instances = TableDecoder.Decode(aggregationTable).Value();
                    }
                    else
                    {
                        instances = Arithmetic.DecodeInt(Arithmetic.AggregationStats()).Value();
                    }

                    // One instance means refining a single earlier bitmap picked by symbolId and
                    // shifted by deltaX, deltaY. More instances are decoded as a text region drawn
                    // from the already known bitmaps.
                    if (instances == 1)
                    {
                        int symbolId;
                        int deltaX;
                        int deltaY;
                        if (huffman)
                        {
                            // In table mode the identifier is read raw in codeLength bits and both
                            // offsets come from Table15. Byte alignment and ResetIntStats follow,
                            // in that order.
                            symbolId = LoopBody.ReadBits(codeLength);
                            deltaX = TableDecoder.Decode(tables.Table15).Value();
                            deltaY = TableDecoder.Decode(tables.Table15).Value();
                            LoopBody.AlignByte();
                            Arithmetic.ResetIntStats();
                        }
                        else
                        {
                            symbolId = (int)Arithmetic.DecodeSymbolId((long)codeLength, Arithmetic.SymbolIdStats());
                            deltaX = Arithmetic.DecodeInt(Arithmetic.RefinementXStats()).Value();
                            deltaY = Arithmetic.DecodeInt(Arithmetic.RefinementYStats()).Value();
                        }

                        // Only imported bitmaps and new ones already decoded here may be
                        // referenced. With 3 imported and index 2, valid identifiers are 0 to 4.
                        if (symbolId < 0 || symbolId >= importedCount + index || allTiles[symbolId] == null)
                        {
                            throw new FormatException("Invalid symbol identifier.");
                        }

                        CodecFrame reference = allTiles[symbolId];
                        CodecFrame refined = new CodecFrame(width, height, Arithmetic, TableDecoder, BitSource);
                        refined.ReadRefinement(refinementTemplate, false, reference, deltaX, deltaY, refinementX, refinementY);
                        allTiles[importedCount + index] = refined;
                    }
                    else
                    {
                        CodecFrame aggregate = new CodecFrame(width, height, Arithmetic, TableDecoder, BitSource);
                        // Passing importedCount + index as the symbol count limits the aggregate
                        // to bitmaps decoded before it.
                        aggregate.ReadText(huffman, true, instances, 0, importedCount + index, null, codeLength, allTiles, 0, 0, false, 1, 0, tables.Table6, tables.Table8, tables.Table11, tables.Table15, tables.Table15, tables.Table15, tables.Table15, tables.Table1, refinementTemplate, refinementX, refinementY, LoopBody);
                        allTiles[importedCount + index] = aggregate;
                    }
                }
                else
                {
                    // Otherwise each bitmap is decoded on its own, using the generic template and
                    // the adaptive offsets read by ReadHeader.
                    CodecFrame bitmap = new CodecFrame(width, height, Arithmetic, TableDecoder, BitSource);
                    bitmap.ReadGeneric(false, genericTemplate, false, false, null, adaptiveX, adaptiveY, 0);
                    allTiles[importedCount + index] = bitmap;
                }

                index++;
            }

            // After a table-mode class without refinement, one bitmap as wide as all of the
            // class's widths combined is read and then split.
            if (huffman && refinement == 0)
            {
                // A byteCount of 0 means the collective bitmap is stored as plain bytes. Otherwise
                // byteCount is passed to ReadGeneric as the length of its data.
                int byteCount = TableDecoder.Decode(sizeTable).Value();
                LoopBody.AlignByte();
                CodecFrame collective = new CodecFrame(totalWidth, height, Arithmetic, TableDecoder, BitSource);

                if (byteCount != 0)
                {
                    collective.ReadGeneric(true, 0, false, false, null, null, null, byteCount);
                }
                else
                {
                    // Rows are padded to whole bytes. A totalWidth of 10 gives columns 2 and
                    // length height * 2, since totalWidth + 7 >> 3 parses as (totalWidth + 7) >>
                    // 3.
                    int remainder = totalWidth % 8;
                    int columns = (int)Math.Ceiling(totalWidth / 8d);
                    int length = height * (totalWidth + 7 >> 3);
                    short[] data = new short[length];
                    LoopBody.ReadBytes(data);
                    short[][] rows = rowDecoder.CreateRows(height, columns);
                    int dataIndex = 0;

                    // Copies the flat byte array into rows in row-major order.
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < columns; column++)
                        {
                            rows[row][column] = data[dataIndex++];
                        }
                    }

                    int pixelY = 0;
                    int pixelX = 0;

                    // Pixels are unpacked most significant bit first. After each row's last byte,
                    // pixelX returns to 0 and pixelY advances.
                    for (int row = 0; row < height; row++)
                    {
                        for (int column = 0; column < columns; column++)
                        {
                            if (column == columns - 1)
                            {
                                short lastByte = rows[row][column];
                                for (int bit = 7; bit >= remainder; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (lastByte & mask) >> bit;
                                    collective.SetPixel(pixelX, pixelY, pixel);
                                    pixelX++;
                                }

                                pixelY++;
                                pixelX = 0;
                            }
                            else
                            {
                                short currentByte = rows[row][column];
                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int pixel = (currentByte & mask) >> bit;
                                    collective.SetPixel(pixelX, pixelY, pixel);
                                    pixelX++;
                                }
                            }
                        }
                    }
                }

                // Slices the collective bitmap left to right, each slice the full class height.
                // Widths 3 and 5 give bitmaps at offsets 0 and 3.
                int offset = 0;
                for (; firstIndex < index; firstIndex++)
                {
                    allTiles[importedCount + firstIndex] = collective.Extract(offset, 0, widths[firstIndex], height);
                    offset += widths[firstIndex];
                }
            }
        }

        // Export choices are coded as alternating run lengths over all imported and new bitmaps,
        // starting with a run that is not exported.
        tiles = new CodecFrame[tileCount];
        int exported = 0;
        index = 0;
        bool export = false;

        while (index < importedCount + newTileCount)
        {
            int run;
            if (huffman)
            {
                run = TableDecoder.Decode(tables.Table1).Value();
            }
            else
            {
                run = Arithmetic.DecodeInt(Arithmetic.ExportStats()).Value();
            }

            // Each run must fit in the remaining bitmaps, and an exported run must fit in the
            // remaining slots of tiles. With 5 bitmaps and runs 2 then 3, indices 0 and 1 are
            // skipped and 2 to 4 are exported.
            if (run < 0 || run > importedCount + newTileCount - index || (export && run > tileCount - exported))
            {
                throw new FormatException("Invalid symbol export run.");
            }

            if (export)
            {
                for (int r = 0; r < run; r++)
                {
                    tiles[exported++] = allTiles[index++];
                }
            }
            else
            {
                index += run;
            }

            export = !export;
        }

        // When the retained flag is 1 in arithmetic mode, the generic and refinement statistics
        // fields are replaced with the result of Copy. Later dictionaries reach these fields
        // through previous when their contextUsed flag is set.
        int retained = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        if (!huffman && retained == 1)
        {
            genericStats = genericStats.Copy();
            if (refinement == 1)
            {
                refinementStats = refinementStats.Copy();
            }
        }

        // Leaves the stream on a byte boundary for whatever is read next.
        LoopBody.AlignByte();
    }

    /// <summary>
    /// Reads header fields in stream order, so the order of the reads below must match the data
    /// layout.
    /// </summary>
    private void ReadHeader()
    {
        // The flags arrive as two bytes combined by ReadShort.
        short[] flagBytes = new short[2];
        LoopBody.ReadBytes(flagBytes);
        int flagValue = sizeCoder.ReadShort(flagBytes);
        flags.setFlags(flagValue);

        int huffman = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));

        // Adaptive offsets are present only in arithmetic mode: four ReadSignedByte pairs for
        // template 0, one pair for any other template.
        if (huffman == 0)
        {
            if (template != 0)
            {
                adaptiveX[0] = ReadSignedByte();
                adaptiveY[0] = ReadSignedByte();
            }
            else
            {
                adaptiveX[0] = ReadSignedByte();
                adaptiveY[0] = ReadSignedByte();
                adaptiveX[1] = ReadSignedByte();
                adaptiveY[1] = ReadSignedByte();
                adaptiveX[2] = ReadSignedByte();
                adaptiveY[2] = ReadSignedByte();
                adaptiveX[3] = ReadSignedByte();
                adaptiveY[3] = ReadSignedByte();
            }
        }

        int refinement = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        int refinementTemplate = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));

        // Two refinement offset pairs follow only when refinement is on and the refinement
        // template is 0.
        if (refinement != 0 && refinementTemplate == 0)
        {
            refinementX[0] = ReadSignedByte();
            refinementY[0] = ReadSignedByte();
            refinementX[1] = ReadSignedByte();
            refinementY[1] = ReadSignedByte();
        }

        // The exported count, then the new count, each come as four bytes combined by ReadInt.
        short[] exportedBytes = new short[4];
        LoopBody.ReadBytes(exportedBytes);
        tileCount = sizeCoder.ReadInt(exportedBytes);

        short[] newBytes = new short[4];
        LoopBody.ReadBytes(newBytes);
        newTileCount = sizeCoder.ReadInt(newBytes);
    }

    /// <summary>
    /// Returns null until BuildTiles has run. Afterwards the array has tileCount slots, filled by
    /// the export runs.
    /// </summary>
    public CodecFrame[] GetTiles()
    {
        return tiles;
    }
}
