internal partial class PageLayoutReader : ContentBase
{
    /// <summary>
    /// Creates fresh flag holders, a catalog, a codec and a padder. It also creates two-element
    /// code and offset arrays that ReadRegionFlags fills only in one case. A_1 is kept as
    /// preserveOrder, which picks how the finished entry is handed on at the end of the reading
    /// method.
    /// </summary>
    public PageLayoutReader(ContentSource A_0, bool A_1)
        : base(A_0)
    {
        primaryFlags = new PrimaryFlags();
        secondaryFlags = new SecondaryFlags();
        codes = new short[2];
        offsets = new short[2];
        tableCatalog = new TableCatalog();
        codec = new CodeTable();
        padder = new TablePadder();
        preserveOrder = A_1;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // Region flags must be read before anything else, because every later flag read uses the
        // primaryFlags and secondaryFlags values set there.
        base.__n5feceb66ffc86f38d952786c();
        ReadRegionFlags();
        short[] header = new short[4];
        Dispatcher.anyh(header);
        uoq = codec.ppj(header);
        int operationCount = Limits.mvv();
        int[] operationIds = Limits.mvw();
        System.Collections.IList tableOperations = new System.Collections.ArrayList();
        System.Collections.IList blockOperations = new System.Collections.ArrayList();
        int blockCount = 0;
        // Only operations of kind 0 add to blockCount, through their BlockCount. Kind 53
        // operations are gathered apart, and every other kind is skipped.
        for (int operationIndex = 0; operationIndex < operationCount; operationIndex++)
        {
            LoopOperationBase operation = Dispatcher.anyl(operationIds[operationIndex]);
            int kind = operation.Limits.mvt();
            if (kind == 0)
            {
                blockOperations.Add(operation);
                blockCount += ((BlockLayout)operation).BlockCount;
            }
            else if (kind == 53)
            {
                tableOperations.Add(operation);
            }
        }

        // Finds the smallest bitCount with 2^bitCount >= blockCount. For blockCount 5, capacity
        // goes 1, 2, 4, 8, so bitCount is 3. A blockCount of 0 or 1 gives 0.
        int bitCount = 0;
        int capacity = 1;
        while (capacity < blockCount)
        {
            bitCount++;
            capacity <<= 1;
        }

        int position = 0;
        // The array has exactly blockCount slots, so the blocks returned by GetBlocks must total
        // no more than the summed BlockCount values, or the copy throws.
        LayoutEntry[] entries = new LayoutEntry[blockCount];
        foreach (LoopOperationBase operation in blockOperations)
        {
            if (operation.Limits.mvt() == 0)
            {
                LayoutEntry[] blocks = ((BlockLayout)operation).GetBlocks();
                for (int blockIndex = 0; blockIndex < blocks.Length; blockIndex++)
                {
                    entries[position++] = blocks[blockIndex];
                }
            }
        }

        int[][] firstTable = null;
        int[][] secondTable = null;
        int[][] thirdTable = null;
        int[][] fourthTable = null;
        int[][] fifthTable = null;
        int[][] sixthTable = null;
        int[][] seventhTable = null;
        int[][] eighthTable = null;
        bool hasCustomTables = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != 0;
        // With custom tables, eight selector reads in a fixed order pick one catalog table for
        // each slot. A selector with no matching branch leaves that slot null. The fourth to
        // seventh slots all choose between the same pair of tables, and the eighth has only a
        // selector-0 choice.
        if (hasCustomTables)
        {
            int selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                firstTable = tableCatalog.aguv;
            }
            else if (selector == 1)
            {
                firstTable = tableCatalog.aguw;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                secondTable = tableCatalog.agux;
            }
            else if (selector == 1)
            {
                secondTable = tableCatalog.aguy;
            }
            else if (selector == 2)
            {
                secondTable = tableCatalog.aguz;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                thirdTable = tableCatalog.agva;
            }
            else if (selector == 1)
            {
                thirdTable = tableCatalog.agvb;
            }
            else if (selector == 2)
            {
                thirdTable = tableCatalog.agvc;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                fourthTable = tableCatalog.agvd;
            }
            else if (selector == 1)
            {
                fourthTable = tableCatalog.agve;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                fifthTable = tableCatalog.agvd;
            }
            else if (selector == 1)
            {
                fifthTable = tableCatalog.agve;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                sixthTable = tableCatalog.agvd;
            }
            else if (selector == 1)
            {
                sixthTable = tableCatalog.agve;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                seventhTable = tableCatalog.agvd;
            }
            else if (selector == 1)
            {
                seventhTable = tableCatalog.agve;
            }

            selector = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            if (selector == 0)
            {
                eighthTable = tableCatalog.aguq;
            }
        }

        // Both tables have rows of four ints. lengthTable has 36 rows, and entryTable has one row
        // per block plus one extra row at index blockCount.
        int[][] lengthTable = padder.pnp(36, 4);
        int[][] entryTable = padder.pnp(blockCount + 1, 4);
        if (!hasCustomTables)
        {
            // Without custom tables no entry table is built. Instead, DocumentBuilder gets the
            // bitCount needed to address every block.
            entryTable = null;
            DocumentBuilder.aawl(bitCount);
            DocumentBuilder.aawm();
        }
        else
        {
            Dispatcher.anyj();
            // Rows 0–31 pair a symbol equal to the row number with a 4-bit value read from the
            // stream. Rows 32–34 add the symbols 259, 515 and 523 with 2, 3 and 7 in the third
            // column. Row 35 carries the catalog's agup value, and the table is then processed by
            // agvf with 35 as the row count argument.
            for (int row = 0; row < 32; row++)
            {
                lengthTable[row] = new int[] { row, Dispatcher.anyk(4), 0, 0 };
            }
            lengthTable[32] = new int[] { 259, Dispatcher.anyk(4), 2, 0 };
            lengthTable[33] = new int[] { 515, Dispatcher.anyk(4), 3, 0 };
            lengthTable[34] = new int[] { 523, Dispatcher.anyk(4), 7, 0 };
            lengthTable[35] = new int[] { 0, 0, tableCatalog.agup };
            lengthTable = tableCatalog.agvf(lengthTable, 35);

            for (int row = 0; row < blockCount; row++)
            {
                entryTable[row] = new int[] { row, 0, 0, 0 };
            }

            // Fills column 1 of one entry row per block from decoded codes. A code up to 256 is
            // stored as is. A code from 257 to 512 copies the previous row's value code−256 times.
            // A code above 512 writes code−512 zeros. For example, 515 writes three zeros. Both
            // run loops stop at blockCount, so a long run cannot write past the last block.
            int current = 0;
            while (current < blockCount)
            {
                int code = ByteDecoder.agvf(lengthTable).aawu();
                if (code <= 512)
                {
                    if (code <= 256)
                    {
                        entryTable[current++][1] = code;
                    }
                    else
                    {
                        code -= 256;
                        while (code != 0 && current < blockCount)
                        {
                            entryTable[current][1] = entryTable[current - 1][1];
                            current++;
                            code--;
                        }
                    }
                }
                else
                {
                    code -= 512;
                    while (code != 0 && current < blockCount)
                    {
                        entryTable[current++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row gets the agup value in column 2, matching row 35 of the length table,
            // before agvf processes the table with blockCount as its row count argument.
            entryTable[blockCount][1] = 0;
            entryTable[blockCount][2] = tableCatalog.agup;
            entryTable = tableCatalog.agvf(entryTable, blockCount);
            Dispatcher.anyj();
        }

        // Eight settings are read from primaryFlags one after another, all with the same argument.
        // Each read is kept in its own variable, in this fixed order.
        bool hasResource = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != 0;
        int firstSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int secondSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int thirdSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        bool switchSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) != 0;
        int fourthSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int fifthSetting = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        int resourceId = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
        if (hasResource)
        {
            // The resource id is registered with DocumentBuilder only when the resource flag is
            // set, and it is passed with a null handle.
            DocumentBuilder.aavy(resourceId, (ResourceHandle)null);
        }

        LayoutEntry entry = new LayoutEntry(pox, poy, DocumentBuilder, ByteDecoder, kjg);
        // Every value gathered above goes into the new entry in one call. Tables that were not
        // selected stay null, and entryTable is null when custom tables are off.
        entry.amiw(hasCustomTables, hasResource, uoq, firstSetting, blockCount, entryTable, bitCount, entries, secondSetting, thirdSetting, switchSetting, fourthSetting, fifthSetting, firstTable, secondTable, thirdTable, fourthTable, fifthTable, sixthTable, seventhTable, eighthTable, resourceId, codes, offsets, Dispatcher);
        if (preserveOrder)
        {
            // When preserveOrder is set, the new entry is merged into the entry of the region that
            // Dispatcher returns, together with poz, ppa and a level read from ppb. Otherwise the
            // entry gets its amiu value from Limits and is handed straight to Dispatcher.
            RegionBuffer region = Dispatcher.anyg(Limits.mvx());
            LayoutEntry target = region.ssr();
            int level = ppb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
            target.amiw(entry, poz, ppa, (long)level);
        }
        else
        {
            entry.amiu = Limits.mvr();
            Dispatcher.anyh(entry);
        }
        Dispatcher.anyj();
    }

    private void ReadRegionFlags()
    {
        // Two shorts from the stream are combined by the codec into one value that sets all
        // primary flags. If the next flag is zero, no second pair is read and secondaryFlags keeps
        // the state it had from the constructor.
        short[] primaryData = new short[2];
        Dispatcher.anyh(primaryData);
        int value = codec.ppk(primaryData);
        primaryFlags.setFlags(value);
        bool hasSecondary = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3)) != 0;
        if (hasSecondary)
        {
            short[] secondaryData = new short[2];
            Dispatcher.anyh(secondaryData);
            value = codec.ppk(secondaryData);
            secondaryFlags.setFlags(value);
        }

        bool hasCodes = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3)) != 0;
        int mode = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
        // Four values are read only when the codes flag is set and the mode is 0. They alternate
        // between the arrays in the order code 0, offset 0, code 1, offset 1. Otherwise both
        // arrays are left as they were.
        if (hasCodes && mode == 0)
        {
            codes[0] = kjk();
            offsets[0] = kjk();
            codes[1] = kjk();
            offsets[1] = kjk();
        }
    }
}
