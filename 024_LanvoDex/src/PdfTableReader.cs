/*
 * Parses a region that gathers the tile entries of referenced image blocks into one new
 * PixelBlock. After the base parse, ReadFlags loads two flag sets, the referenced blocks are
 * scanned for kind-0 tiles, and every tile's entries are copied into one array. Tile indices are
 * then coded either by per-tile lengths decoded through a run-length code table or by a fixed bit
 * width. The result is either stored through keu or, in compact mode, merged into a painter's
 * target. Every flag lookup passes the same argument, so the settings are told apart only by the
 * order of the calls.
 */
using System.Collections;
using LanvoDex.Actions;

internal partial class PdfTableReader : ParserBase
{
    public PdfTableReader(ExecutionContext context, bool compact) : base(context)
    {
        flagSetOne = new spr2900();
        flagSetTwo = new spr4038();
        tableShortsA = new short[2];
        tableShortsB = new short[2];
        tableSource = new TableSource();
        flagPacker = new HuffmanBuilder();
        tableBuilder = new GridFactory();
        isCompact = compact;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // ReadFlags must run before any flag lookup here, because it fills both flag sets.
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] numArray = new short[4];
        keu.akzw(numArray);
        tnw = flagPacker.pcn(numArray);
        int blockCount = keq.moe();
        int[] blockIds = keq.mof();
        IList markedBlocks = new ArrayList();
        IList tiles = new ArrayList();
        int tileCount = 0;
        // Kind 0 blocks supply tiles, and their GetTileCount values add up to tileCount. Kind 53
        // blocks go to markedBlocks, and other kinds are skipped.
        for (int blockIndex = 0; blockIndex < blockCount; blockIndex++)
        {
            Block block = keu.alaa(blockIds[blockIndex]);
            int kind = block.keq.moc();
            if (kind == 0)
            {
                tiles.Add(block);
                tileCount += ((ImageDecoder)(object)block).GetTileCount();
            }
            else if (kind == 53)
            {
                markedBlocks.Add(block);
            }
        }

        // bits becomes the smallest width with 2^bits >= tileCount. For 5 tiles, capacity steps
        // through 1, 2, 4 and 8, giving 3 bits, while 0 or 1 tiles give 0.
        int bits = 0;
        int capacity = 1;
        while (capacity < tileCount)
        {
            bits++;
            capacity <<= 1;
        }

        int position = 0;
        // entries is sized from the summed tile counts, so each tile's GetEntries length must
        // match its GetTileCount or position runs past the end of the array.
        PixelBlock[] entries = new PixelBlock[tileCount];
        foreach (Block tile in tiles)
        {
            if (tile.keq.moc() != 0)
            {
                continue;
            }
            PixelBlock[] tileEntries = ((ImageDecoder)(object)tile).GetEntries();
            for (int t = 0; t < tileEntries.Length; t++)
            {
                entries[position] = tileEntries[t];
                position++;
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
        // Each selector picks one predefined table from tableSource. A value with no branch, or
        // useHuffman being false, leaves that table null, and tables four to seven share the same
        // pair of choices.
        bool useHuffman = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int index = 0;
        if (useHuffman)
        {
            int selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table1 = tableSource.aems;
            }
            else if (selector == 1)
            {
                table1 = tableSource.aemt;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table2 = tableSource.aemu;
            }
            else if (selector == 1)
            {
                table2 = tableSource.aemv;
            }
            else if (selector == 2)
            {
                table2 = tableSource.aemw;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table3 = tableSource.aemx;
            }
            else if (selector == 1)
            {
                table3 = tableSource.aemy;
            }
            else if (selector == 2)
            {
                table3 = tableSource.aemz;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table4 = tableSource.aena;
            }
            else if (selector == 1)
            {
                table4 = tableSource.aenb;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table5 = tableSource.aena;
            }
            else if (selector == 1)
            {
                table5 = tableSource.aenb;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table6 = tableSource.aena;
            }
            else if (selector == 1)
            {
                table6 = tableSource.aenb;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table7 = tableSource.aena;
            }
            else if (selector == 1)
            {
                table7 = tableSource.aenb;
            }

            selector = flagSetTwo.GetFlagValue(PdfNamedAction.b("", 13));
            if (selector == 0)
            {
                table8 = tableSource.aemn;
            }
        }

        int[][] codeTable = tableBuilder.paq(36, 4);
        int[][] lengths = tableBuilder.paq(tileCount + 1, 4);
        if (useHuffman)
        {
            keu.akzy();
            int[] row;
            // Rows 0 to 31 are the literal values 0 to 31, each paired with a value read by
            // keu.akzz(4).
            for (index = 0; index < 32; index++)
            {
                row = new int[4];
                row[0] = index;
                row[1] = keu.akzz(4);
                codeTable[index] = row;
            }

            // Rows 32 to 34 carry base values 259, 515 and 523, which fall into the
            // repeat-previous and run-of-zeros branches of the decode loop below, with 2, 3 and 7
            // in their third column.
            row = new int[4];
            row[0] = 259;
            row[1] = keu.akzz(4);
            row[2] = 2;
            codeTable[32] = row;

            row = new int[4];
            row[0] = 515;
            row[1] = keu.akzz(4);
            row[2] = 3;
            codeTable[33] = row;

            row = new int[4];
            row[0] = 523;
            row[1] = keu.akzz(4);
            row[2] = 7;
            codeTable[34] = row;

            row = new int[3];
            row[2] = tableSource.aemm;
            codeTable[35] = row;
            codeTable = tableSource.aenc(codeTable, 35);

            for (index = 0; index < tileCount; index++)
            {
                row = new int[4];
                row[0] = index;
                lengths[index] = row;
            }

            // A decoded symbol above 512 writes that value minus 512 zero lengths, and one above
            // 256 copies the previous length that value minus 256 times. A smaller symbol is a
            // literal length. For example, 515 writes three zeros and 260 repeats the last length
            // four times, and every run stops at tileCount.
            index = 0;
            while (index < tileCount)
            {
                int symbol = ker.aenc(codeTable).zei();
                if (symbol > 512)
                {
                    symbol -= 512;
                    while (symbol != 0 && index < tileCount)
                    {
                        lengths[index++][1] = 0;
                        symbol--;
                    }
                }
                else if (symbol > 256)
                {
                    symbol -= 256;
                    while (symbol != 0 && index < tileCount)
                    {
                        lengths[index][1] = lengths[index - 1][1];
                        index++;
                        symbol--;
                    }
                }
                else
                {
                    lengths[index++][1] = symbol;
                }
            }

            // The extra row at index tileCount gets length 0 and tableSource.aemm in its third
            // column, matching row 35 of codeTable, before lengths is replaced by the result of
            // tableSource.aenc.
            lengths[tileCount][1] = 0;
            lengths[tileCount][2] = tableSource.aemm;
            lengths = tableSource.aenc(lengths, tileCount);
            keu.akzy();
        }
        else
        {
            // Without coded lengths, kes receives the fixed index width computed earlier.
            lengths = null;
            kes.zdz(bits);
            kes.zea();
        }

        // These eight lookups run after the table work. markerValue is read either way but is
        // passed to kes.zdm only when hasMarker is set.
        bool hasMarker = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int settingA = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        int settingB = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        int settingC = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        bool settingD = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int settingE = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        int settingF = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        int markerValue = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        if (hasMarker)
        {
            kes.zdm(markerValue, (Marker3)null);
        }

        PixelBlock result = new PixelBlock(pcc, pcd, kes, ker, ket);
        result.ajnz(useHuffman, hasMarker, tnw, settingA, tileCount, lengths, bits, entries, settingB, settingC, settingD, settingE, settingF,
            table1, table2, table3, table4, table5, table6, table7, table8, markerValue, tableShortsA, tableShortsB, keu);
        // Non-compact mode sets ajnx from keq.moa() and stores the result through keu. Compact
        // mode instead merges the result into the PixelBlock of the painter that keu.akzv returns
        // for keq.mog(), together with pce, pcf and one more flag value.
        if (!isCompact)
        {
            result.ajnx = keq.moa();
            keu.akzw(result);
        }
        else
        {
            Painter painter = keu.akzv(keq.mog());
            PixelBlock target = painter.ryk();
            int flagValue = pcg.GetFlagValue(PdfNamedAction.b("", 13));
            target.ajnz(result, pce, pcf, (long)flagValue);
        }
        keu.akzy();
    }

    private void ReadFlags()
    {
        // The first two shorts are packed into flagSetOne. flagSetTwo is loaded from two more
        // shorts only when a flagSetOne flag is nonzero; otherwise it keeps its constructor state.
        short[] array = new short[2];
        keu.akzw(array);
        int packed = flagPacker.pco(array);
        flagSetOne.setFlags(packed);
        bool hasSecondSet = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        if (hasSecondSet)
        {
            short[] array2 = new short[2];
            keu.akzw(array2);
            packed = flagPacker.pco(array2);
            flagSetTwo.setFlags(packed);
        }

        bool flagValue = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13)) != 0;
        int flagValue2 = flagSetOne.GetFlagValue(PdfNamedAction.b("", 13));
        if (flagValue && flagValue2 == 0)
        {
            // The four kex() values are read interleaved as A[0], B[0], A[1], B[1], so the stream
            // order alternates between the two arrays.
            tableShortsA[0] = kex();
            tableShortsB[0] = kex();
            tableShortsA[1] = kex();
            tableShortsB[1] = kex();
        }
    }
}
