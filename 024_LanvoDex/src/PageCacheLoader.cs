/*
 * Decodes one region's parameters and assembles them into a CacheEntry. The main method first
 * reads the region flags, with ReadRegionFlags filling gdb, gdc, gdf and gdg. It then gathers
 * tiles and a total symbol count from the referenced blocks of type 0 and derives a code length
 * from that count. Depending on a flag, it either reads a coded table of symbol lengths or passes
 * the code length to gcp. The entry is then merged into a device's target entry or stored through
 * gcr, as chosen by the constructor's renderToDevice argument.
 */
using System.Collections;

    internal partial class PageCacheLoader : CacheBase
    {
        /// <summary>
        /// gdf and gdg get two slots each, which ReadRegionFlags fills only in the refine case with
        /// template 0. renderToDevice is kept in gde for the final branch of the main method.
        /// </summary>
        public PageCacheLoader(DecoderContext context, bool renderToDevice) : base(context)
        {
            this.gdb = new PrimaryFlags();
            this.gdc = new SecondaryFlags();
            this.gdf = new short[2];
            this.gdg = new short[2];
            this.gdh = new SourceTables();
            this.gdi = new BitUnpacker();
            this.gdj = new GridAllocator();
            this.gde = renderToDevice;
        }

        /// <summary>
        /// Order matters here: base processing runs first, and ReadRegionFlags must fill gdb and
        /// gdc before any flag below is queried. The four flag words for gdd are read from the
        /// stream after the region flags.
        /// </summary>
        public override void __n5feceb66ffc86f38d952786c()
        {
            int stringKey = 6;
            base.__n5feceb66ffc86f38d952786c();
            this.ReadRegionFlags();
            short[] flagWords = new short[4];
            this.gcr.aegt(flagWords);
            this.gdd = this.gdi.ucs(flagWords);
            int blockCount = this.gcn.sob();
            int[] blockIds = this.gcn.soc();
            System.Collections.IList imageBlocks = new System.Collections.ArrayList();
            int symbolCount = 0;
            // Only blocks whose snz type is 0 are collected, and their counts add up to
            // symbolCount, which sizes both the tile array and the symbol table.
            for (int index = 0; index < blockCount; index++)
            {
                DecoderBase block = this.gcr.aegx(blockIds[index]);
                int blockType = block.gcn.snz();
                if (blockType == 0)
                {
                    imageBlocks.Add(block);
                    symbolCount += ((ImageBlockDecoder)block).GetCount();
                }
            }

            int codeLength = 0;
            int capacity = 1;
            // codeLength ends as the smallest n with 2^n >= symbolCount. For symbolCount 5,
            // capacity runs 1, 2, 4, 8 and codeLength ends at 3; a count of 0 or 1 gives 0.
            while (capacity < symbolCount)
            {
                codeLength++;
                capacity <<= 1;
            }

            int tileIndex = 0;
            CacheEntry[] tiles = new CacheEntry[symbolCount];
            System.Collections.IEnumerator enumerator = imageBlocks.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DecoderBase decoder = (DecoderBase)enumerator.Current;
                if (decoder.gcn.snz() != 0)
                {
                    continue;
                }
                CacheEntry[] blockTiles = ((ImageBlockDecoder)decoder).GetTiles();
                // Tiles are copied in block order, and the tileIndex bound stops copying once
                // symbolCount slots are filled, so extra tiles from a block cannot overrun the
                // array.
                for (int k = 0; k < blockTiles.Length && tileIndex < tiles.Length; k++)
                {
                    tiles[tileIndex] = blockTiles[k];
                    tileIndex++;
                }
            }

            int[][] tableFs = null;
            int[][] tableDs = null;
            int[][] tableDt = null;
            int[][] tableRdw = null;
            int[][] tableRdh = null;
            int[][] tableRdx = null;
            int[][] tableRdy = null;
            int[][] tableRsize = null;
            // Each selector below picks one of gdh's tables. A selector value with no matching
            // branch leaves that table null, and when this flag is off all eight tables stay null.
            // The rdw, rdh, rdx and rdy selectors share the vra/vrb pair, and rsize has only the
            // vqn choice.
            bool huffman = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey)) != 0;
            if (huffman)
            {
                int fsSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (fsSelector == 0)
                {
                    tableFs = this.gdh.vqs;
                }
                else if (fsSelector == 1)
                {
                    tableFs = this.gdh.vqt;
                }

                int dsSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (dsSelector == 0)
                {
                    tableDs = this.gdh.vqu;
                }
                else if (dsSelector == 1)
                {
                    tableDs = this.gdh.vqv;
                }
                else if (dsSelector == 2)
                {
                    tableDs = this.gdh.vqw;
                }

                int dtSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (dtSelector == 0)
                {
                    tableDt = this.gdh.vqx;
                }
                else if (dtSelector == 1)
                {
                    tableDt = this.gdh.vqy;
                }
                else if (dtSelector == 2)
                {
                    tableDt = this.gdh.vqz;
                }

                int rdwSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (rdwSelector == 0)
                {
                    tableRdw = this.gdh.vra;
                }
                else if (rdwSelector == 1)
                {
                    tableRdw = this.gdh.vrb;
                }

                int rdhSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (rdhSelector == 0)
                {
                    tableRdh = this.gdh.vra;
                }
                else if (rdhSelector == 1)
                {
                    tableRdh = this.gdh.vrb;
                }

                int rdxSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (rdxSelector == 0)
                {
                    tableRdx = this.gdh.vra;
                }
                else if (rdxSelector == 1)
                {
                    tableRdx = this.gdh.vrb;
                }

                int rdySelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (rdySelector == 0)
                {
                    tableRdy = this.gdh.vra;
                }
                else if (rdySelector == 1)
                {
                    tableRdy = this.gdh.vrb;
                }

                int rsizeSelector = this.gdc.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                if (rsizeSelector == 0)
                {
                    tableRsize = this.gdh.vqn;
                }
            }

            // symbolCodeTable gets one row beyond symbolCount, for the closing entry that is set
            // after the decode loop.
            int[][] runCodeTable = this.gdj.rfn(36, 4);
            int[][] symbolCodeTable = this.gdj.rfn(symbolCount + 1, 4);
            // Without the flag no symbol table is kept, and the code length is handed to gcp,
            // followed by nrv.
            if (!huffman)
            {
                symbolCodeTable = null;
                this.gcp.nru(codeLength);
                this.gcp.nrv();
            }
            else
            {
                this.gcr.aegv();
                // Rows are filled in a fixed order: literal values 0 to 31, then the special
                // values 259, 515 and 523, each with a 4-bit length read from gcr. Row 35 has only
                // three columns, with gdh.vqm in the third, and the result of gdh.vrc replaces
                // runCodeTable.
                for (int j = 0; j < 32; j++)
                {
                    runCodeTable[j] = new int[] { j, this.gcr.aegw(4), 0, 0 };
                }
                runCodeTable[32] = new int[] { 259, this.gcr.aegw(4), 2, 0 };
                runCodeTable[33] = new int[] { 515, this.gcr.aegw(4), 3, 0 };
                runCodeTable[34] = new int[] { 523, this.gcr.aegw(4), 7, 0 };
                runCodeTable[35] = new int[] { 0, 0, this.gdh.vqm };
                runCodeTable = this.gdh.vrc(runCodeTable, 35);

                for (int j = 0; j < symbolCount; j++)
                {
                    symbolCodeTable[j] = new int[] { j, 0, 0, 0 };
                }

                // Values above 512 give a run of zero lengths, values from 257 to 512 repeat the
                // previous symbol's length, and anything else is a literal length. For example,
                // 515 writes three zeros and 259 copies the previous length three times; every run
                // stops early at symbolCount.
                int position = 0;
                while (position < symbolCount)
                {
                    int code = this.gco.vrc(runCodeTable).nsd();
                    if (code > 512)
                    {
                        code -= 512;
                        while (code != 0 && position < symbolCount)
                        {
                            symbolCodeTable[position++][1] = 0;
                            code--;
                        }
                    }
                    else if (code > 256)
                    {
                        code -= 256;
                        while (code != 0 && position < symbolCount)
                        {
                            symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
                            position++;
                            code--;
                        }
                    }
                    else
                    {
                        symbolCodeTable[position++][1] = code;
                    }
                }

                // The extra row gets length 0 and gdh.vqm, like row 35 of the run table, before
                // gdh.vrc builds the table that is handed to zie.
                symbolCodeTable[symbolCount][1] = 0;
                symbolCodeTable[symbolCount][2] = this.gdh.vqm;
                symbolCodeTable = this.gdh.vrc(symbolCodeTable, symbolCount);
                this.gcr.aegv();
            }

            // These parameters come from gdb as ReadRegionFlags left it; refine and the template
            // value were also read there to decide whether gdf and gdg were loaded.
            bool refine = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey)) != 0;
            int stripParam = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            int cornerParam = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            int combineParam = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            bool transposed = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey)) != 0;
            int pixelParam = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            int offsetParam = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            int templateParam = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            if (refine)
            {
                this.gcp.nrh(templateParam, (PageWriter)null);
            }

            CacheEntry entry = new CacheEntry(this.gcv, this.gcw, this.gcp, this.gco, this.gcq);
            entry.zie(huffman, refine, this.gdd, stripParam, symbolCount, symbolCodeTable, codeLength, tiles, cornerParam, combineParam, transposed, pixelParam, offsetParam, tableFs, tableDs, tableDt, tableRdw, tableRdh, tableRdx, tableRdy, tableRsize, templateParam, this.gdf, this.gdg, this.gcr);
            // In device mode the entry is not stored itself. It is passed to the target entry of
            // the device found through gcn.sod(), together with gcx, gcy and a gcz flag widened to
            // long. Otherwise the entry takes zic from gcn.snx() and is stored through gcr.aegt.
            if (this.gde)
            {
                Device device = this.gcr.aegs(this.gcn.sod());
                CacheEntry target = device.vqf();
                int flagValue = this.gcz.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
                target.zie(entry, this.gcx, this.gcy, (long)flagValue);
            }
            else
            {
                entry.zic = this.gcn.snx();
                this.gcr.aegt(entry);
            }
            this.gcr.aegv();
        }

        /// <summary>
        /// Reads the primary flag word from two shorts into gdb, and a secondary word into gdc only
        /// when a flag in gdb is set. Otherwise gdc is not touched, so later selector reads see
        /// whatever it already held.
        /// </summary>
        private void ReadRegionFlags()
        {
            int stringKey = 15;
            short[] array = new short[2];
            this.gcr.aegt(array);
            int flags = this.gdi.uct(array);
            this.gdb.setFlags(flags);
            bool flag = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey)) != 0;
            if (flag)
            {
                short[] secondary = new short[2];
                this.gcr.aegt(secondary);
                flags = this.gdi.uct(secondary);
                this.gdc.setFlags(flags);
            }

            bool refine = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey)) != 0;
            int template = this.gdb.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", stringKey));
            // The four values are read only with refinement on and template 0, in the interleaved
            // order gdf[0], gdg[0], gdf[1], gdg[1], each narrowed to short. Reading them in
            // another order would swap the pairs.
            if (!refine || template != 0)
            {
                return;
            }
            this.gdf[0] = (short) base.gcu();
            this.gdg[0] = (short) base.gcu();
            this.gdf[1] = (short) base.gcu();
            this.gdg[1] = (short) base.gcu();
        }
    }
