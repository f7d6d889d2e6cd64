/*
 * Builds a DataBlock from a header of flag words and from the tiles of the context's decoders,
 * then either stores the block or merges it into an existing bitmap's block. The entry method runs
 * the base step first, then ReadHeaderFlags, which loads mainFlags and, when a flag is set,
 * auxFlags, plus optional range bounds; every later flag read depends on that state. Tiles come
 * from decoders of kind 0. Optional code tables are chosen, and a per-tile entry table is decoded
 * from run values. All of it goes to DataBlock.amnb, and the extended switch picks the output
 * path.
 */
using System.Collections;

internal partial class FontTableBuilder : BitmapProcessorBase
{
    /// <summary>
    /// The two range arrays start zeroed and hold those zeros unless ReadHeaderFlags reads ranges.
    /// The extended argument picks the merge path at the end of the entry method.
    /// </summary>
    public FontTableBuilder(BitmapContext context, bool extended)
        : base(context)
    {
        mainFlags = new FlagSet();
        auxFlags = new FlagReader();
        rangeStarts = new short[2];
        rangeEnds = new short[2];
        tableSource = new ReferenceTables();
        checksumCalculator = new CodeTable();
        matrixFactory = new MatrixFactory();

        isExtended = extended;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Every flag lookup in this method passes this same key index and string, so the variables
        // they fill differ only by the order of the calls; keep that order.
        int keyIndex = 6;
        // The base step runs before any header is read. ReadHeaderFlags must follow it, because
        // every GetFlagValue call below reads the flag sets it fills.
        base.__n5feceb66ffc86f38d952786c();
        ReadHeaderFlags();
        short[] header = new short[4];
        kmw.aocm(header);
        // The four header values are reduced by checksumCalculator.ptg into usj, which is later
        // passed to amnb.
        usj = checksumCalculator.ptg(header);
        int decoderCount = kms.mzk();
        int[] decoderIds = kms.mzl();
        IList primaryDecoders = new ArrayList();
        int tileCount = 0;

        // Only decoders of kind 0 are kept. tileCount is the sum of their column counts and sizes
        // the tiles array below.
        for (int index = 0; index < decoderCount; index++)
        {
            DecoderBase decoder = kmw.aocq(decoderIds[index]);
            int kind = decoder.kms.mzi();
            if (kind == 0)
            {
                primaryDecoders.Add(decoder);
                tileCount += ((ImageStreamDecoder)decoder).get_ColumnCount();
            }
        }

        // tileBits is the smallest b with 2^b >= tileCount. For 5 tiles, limit goes 1, 2, 4, 8 and
        // tileBits ends at 3; 0 or 1 tiles give 0.
        int tileBits = 0;
        int limit = 1;
        while (limit < tileCount)
        {
            tileBits++;
            limit <<= 1;
        }

        // Copies each kept decoder's tiles in list order. This relies on GetTiles returning
        // exactly ColumnCount blocks per decoder, since tiles was sized from those counts.
        int tilePos = 0;
        DataBlock[] tiles = new DataBlock[tileCount];
        IEnumerator enumerator = primaryDecoders.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DecoderBase current = (DecoderBase)enumerator.Current;
            if (current.kms.mzi() != 0)
            {
                continue;
            }
            DataBlock[] decoderTiles = ((ImageStreamDecoder)current).GetTiles();
            for (int tileIndex = 0; tileIndex < decoderTiles.Length; tileIndex++)
            {
                tiles[tilePos] = decoderTiles[tileIndex];
                tilePos++;
            }
        }

        int[][] table1 = null;
        int[][] table2 = null;
        int[][] table3 = null;
        int[][] table4 = null;
        int[][] table5 = null;
        int[][] table6 = null;
        int[][] table7 = null;
        int[][] table8 = null;
        // When this flag is clear, table1 to table8 stay null and no entry table is decoded.
        bool hasCodes = !(mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex)) == 0);
        if (hasCodes)
        {
            // Eight auxFlags reads pick one reference table per slot. A choice outside the listed
            // values leaves that slot null.
            int choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table1 = tableSource.agyw;
            }
            else if (choice == 1)
            {
                table1 = tableSource.agyx;
            }

            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table2 = tableSource.agyy;
            }
            else if (choice == 1)
            {
                table2 = tableSource.agyz;
            }
            else if (choice == 2)
            {
                table2 = tableSource.agza;
            }

            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table3 = tableSource.agzb;
            }
            else if (choice == 1)
            {
                table3 = tableSource.agzc;
            }
            else if (choice == 2)
            {
                table3 = tableSource.agzd;
            }

            // Slots 4 to 7 all choose from the same pair, agze or agzf.
            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table4 = tableSource.agze;
            }
            else if (choice == 1)
            {
                table4 = tableSource.agzf;
            }

            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table5 = tableSource.agze;
            }
            else if (choice == 1)
            {
                table5 = tableSource.agzf;
            }

            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table6 = tableSource.agze;
            }
            else if (choice == 1)
            {
                table6 = tableSource.agzf;
            }

            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table7 = tableSource.agze;
            }
            else if (choice == 1)
            {
                table7 = tableSource.agzf;
            }

            // table8 has a single option, so any nonzero choice leaves it null.
            choice = auxFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            if (choice == 0)
            {
                table8 = tableSource.agyr;
            }
        }

        // codeTable gets 36 rows. entryTable gets one row per tile plus a closing row.
        int[][] codeTable = matrixFactory.pri(36, 4);
        int[][] entryTable = matrixFactory.pri(tileCount + 1, 4);
        if (hasCodes)
        {
            kmw.aoco();
            int pos;
            // Rows 0 to 31 map symbol pos to a 4-bit value read from the stream. Rows 32 to 34 add
            // three fixed symbols. Row 35 is a three-element closing row carrying agyq, the same
            // marker later put in entryTable's closing row.
            for (pos = 0; pos < 32; pos++)
            {
                codeTable[pos] = new int[4] { pos, kmw.aocp(4), 0, 0 };
            }
            codeTable[32] = new int[4] { 259, kmw.aocp(4), 2, 0 };
            codeTable[33] = new int[4] { 515, kmw.aocp(4), 3, 0 };
            codeTable[34] = new int[4] { 523, kmw.aocp(4), 7, 0 };
            codeTable[35] = new int[3] { 0, 0, tableSource.agyq };
            // agzg is given 35, the number of rows before the closing row.
            codeTable = tableSource.agzg(codeTable, 35);

            for (pos = 0; pos < tileCount; pos++)
            {
                entryTable[pos] = new int[4] { pos, 0, 0, 0 };
            }

            pos = 0;
            // Decodes one value per tile from symbols read with codeTable. A value above 512
            // writes that value minus 512 zeros, one above 256 repeats the previous tile's value
            // that value minus 256 times, and anything else becomes the tile's own value. For
            // example, 515 writes three zeros and 258 copies the prior value twice. Both runs stop
            // at tileCount.
            while (pos < tileCount)
            {
                int run = kmt.agzg(codeTable).abap();
                if (run > 512)
                {
                    run -= 512;
                    while (run != 0 && pos < tileCount)
                    {
                        entryTable[pos++][1] = 0;
                        run--;
                    }
                }
                else if (run > 256)
                {
                    run -= 256;
                    while (run != 0 && pos < tileCount)
                    {
                        entryTable[pos][1] = entryTable[pos - 1][1];
                        pos++;
                        run--;
                    }
                }
                else
                {
                    entryTable[pos++][1] = run;
                }
            }

            // Closes entryTable the same way codeTable was closed, then passes agzg the tile count
            // as its row count.
            entryTable[tileCount][1] = 0;
            entryTable[tileCount][2] = tableSource.agyq;
            entryTable = tableSource.agzg(entryTable, tileCount);
            kmw.aoco();
        }
        else
        {
            // Without codes there is no entry table; tileBits is handed to kmu instead.
            entryTable = null;
            kmu.abag(tileBits);
            kmu.abah();
        }

        // bufferParam is read whether or not hasBuffer is set, but it reaches kmu.aazt only when
        // hasBuffer is true.
        bool hasBuffer = !(mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex)) == 0);
        int mode = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        int option1 = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        int option2 = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        bool optionFlag = !(mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex)) == 0);
        int option3 = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        int option4 = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        int bufferParam = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        if (hasBuffer)
        {
            kmu.aazt(bufferParam, (BufferRef)null);
        }

        // amnb receives every value gathered above, including the range bounds from
        // ReadHeaderFlags and any tables left null.
        DataBlock block = new DataBlock(pst, psu, kmu, kmt, kmv);
        block.amnb(hasCodes, hasBuffer, usj, mode, tileCount, entryTable, tileBits, tiles, option1, option2, optionFlag, option3, option4, table1, table2, table3, table4, table5, table6, table7, table8, bufferParam, rangeStarts, rangeEnds, kmw);
        // In the non-extended path, the block takes kms.mzg() as ammz and is written through kmw.
        // In the extended path, it is merged into the DataBlock of the bitmap that kmw.aocl
        // returns for kms.mzm(), together with one more flag read from psx.
        if (!isExtended)
        {
            block.ammz = kms.mzg();
            kmw.aocm(block);
        }
        else
        {
            DeviceBitmap bitmap = kmw.aocl(kms.mzm());
            DataBlock target = bitmap.swl();
            int targetFlag = psx.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
            target.amnb(block, psv, psw, targetFlag);
        }
        kmw.aoco();
    }

    /// <summary>
    /// Reads two values, turns them into an index with pth and loads mainFlags. A second pair is
    /// consumed, and auxFlags loaded, only when the first flag read is nonzero.
    /// </summary>
    private void ReadHeaderFlags()
    {
        int keyIndex = 9;
        short[] a = new short[2];
        kmw.aocm(a);
        int index = checksumCalculator.pth(a);
        mainFlags.setFlags(index);
        bool flag = !(mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex)) == 0);
        if (flag)
        {
            short[] b = new short[2];
            kmw.aocm(b);
            index = checksumCalculator.pth(b);
            auxFlags.setFlags(index);
        }

        bool hasRanges = !(mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex)) == 0);
        int rangeMode = mainFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0013التفك !", keyIndex));
        // Four bounds are read in the order start, end, start, end, and only when ranges are
        // present and rangeMode is 0. Otherwise the arrays keep their earlier contents.
        if (hasRanges && rangeMode == 0)
        {
            rangeStarts[0] = kmz();
            rangeEnds[0] = kmz();
            rangeStarts[1] = kmz();
            rangeEnds[1] = kmz();
        }
    }
}
