internal partial class PageListBuilder : PageWriterBase {
    /// <summary>
    /// composeOnPage is kept in vet, which decides at the end of decoding whether the region is
    /// drawn onto the page or stored. veu and vev hold two values each, which ReadSegmentFlags
    /// fills in.
    /// </summary>
    public PageListBuilder(DocumentContext context, bool composeOnPage) : base(context) {
        veq = new FlagRegister();
        ver = new SecondaryFlagRegister();
        veu = new short[2];
        vev = new short[2];
        vew = new ContextTable();
        vex = new BitReader();
        vey = new GridAllocator();
        vet = composeOnPage;
    }
    /// <summary>
    /// Calls the base method first and then ReadSegmentFlags, which has to run before any veq or
    /// ver lookup below because it loads their flags. The later steps depend on each other in
    /// order: they gather symbols, pick tables, build codes, read region parameters, decode, then
    /// compose or store.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c() {
        int key = 11;
        base.__n5feceb66ffc86f38d952786c();
        ReadSegmentFlags();
        short[] countBytes = new short[4];
        // Four short values are read and merged by vex.pyl, and the result is passed to DecodeTile
        // as ves.
        BlockFactory.apaj(countBytes);
        ves = vex.pyl(countBytes);
        int referenceCount = ImageInfo.ncy();
        int[] references = ImageInfo.ncz();
        System.Collections.IList tables = new System.Collections.ArrayList();
        System.Collections.IList dictionaries = new System.Collections.ArrayList();
        int symbolCount = 0;
        // Only referenced images whose ncw() is 0 supply symbols, and each adds its TileWidth to
        // symbolCount.
        for (int index = 0; index < referenceCount; index++) {
            ImageHandle image = BlockFactory.apan(references[index]);
            int imageType = image.ImageInfo.ncw();
            if (imageType == 0) {
                dictionaries.Add(image);
                symbolCount += ((TileSetDecoder)(object)image).TileWidth;
            } else if (imageType == 53) {
                tables.Add(image);
            }
        }
        int codeLength = 0;
        // codeLength is the smallest n with 2^n ≥ symbolCount. For 5 symbols, range goes 1, 2, 4,
        // 8, so codeLength is 3. A count of 0 or 1 gives 0.
        for (int range = 1; range < symbolCount; range <<= 1) {
            codeLength++;
        }
        int symbolIndex = 0;
        BitPlane[] symbols = new BitPlane[symbolCount];
        // Tiles are copied in dictionary order and copying stops at symbolCount. If the
        // dictionaries hold fewer tiles than their summed TileWidth, the remaining entries stay
        // null.
        foreach (ImageHandle dictionary in dictionaries) {
            if (dictionary.ImageInfo.ncw() != 0) {
                continue;
            }
            BitPlane[] tiles = ((TileSetDecoder)(object)dictionary).GetTiles();
            for (int tileIndex = 0; tileIndex < tiles.Length && symbolIndex < symbolCount; tileIndex++) {
                symbols[symbolIndex] = tiles[tileIndex];
                symbolIndex++;
            }
        }
        // Each table stays null when Huffman coding is off, or when its selection value matches
        // none of the branches below.
        int[][] firstSTable = null;
        int[][] deltaSTable = null;
        int[][] deltaTTable = null;
        int[][] refineWidthTable = null;
        int[][] refineHeightTable = null;
        int[][] refineXTable = null;
        int[][] refineYTable = null;
        int[][] refineSizeTable = null;
        // Every flag lookup uses a field name from PdfNamedAction.b with the same key, read
        // against the flags that ReadSegmentFlags set.
        bool useHuffman = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (useHuffman) {
            // Each selection read from ver picks one predefined table from vew. The four
            // refinement tables choose between ahpj and ahpk. The size table is set only for
            // selection 0.
            int selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                firstSTable = vew.ahpb;
            } else if (selection == 1) {
                firstSTable = vew.ahpc;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                deltaSTable = vew.ahpd;
            } else if (selection == 1) {
                deltaSTable = vew.ahpe;
            } else if (selection == 2) {
                deltaSTable = vew.ahpf;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                deltaTTable = vew.ahpg;
            } else if (selection == 1) {
                deltaTTable = vew.ahph;
            } else if (selection == 2) {
                deltaTTable = vew.ahpi;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                refineWidthTable = vew.ahpj;
            } else if (selection == 1) {
                refineWidthTable = vew.ahpk;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                refineHeightTable = vew.ahpj;
            } else if (selection == 1) {
                refineHeightTable = vew.ahpk;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                refineXTable = vew.ahpj;
            } else if (selection == 1) {
                refineXTable = vew.ahpk;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                refineYTable = vew.ahpj;
            } else if (selection == 1) {
                refineYTable = vew.ahpk;
            }
            selection = ver.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                refineSizeTable = vew.ahow;
            }
        }
        // The run table has 36 rows, and the symbol table has one row per symbol plus a final row
        // used as a terminator.
        int[][] runCodeTable = vey.pwq(36, 4);
        int[][] symbolCodeTable = vey.pwq(symbolCount + 1, 4);
        // Without Huffman coding, no symbol code table is passed on, and BitWriter is prepared
        // with codeLength instead.
        if (!useHuffman) {
            symbolCodeTable = null;
            BitWriter.abnt(codeLength);
            BitWriter.abnu();
        } else {
            BlockFactory.apal();
            // Rows 0–31 each carry their own index as a value, with a value read by
            // BlockFactory.apam(4). Rows 32–34 carry values 259, 515 and 523, with third elements
            // 2, 3 and 7. Row 35 holds vew.ahov as an end marker, and ahpl builds the table from
            // the first 35 rows.
            for (int index = 0; index < 32; index++) {
                runCodeTable[index] = new int[] { index, BlockFactory.apam(4), 0, 0 };
            }
            runCodeTable[32] = new int[] { 259, BlockFactory.apam(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, BlockFactory.apam(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, BlockFactory.apam(4), 7, 0 };
            runCodeTable[35] = new int[] { 0, 0, vew.ahov };
            runCodeTable = vew.ahpl(runCodeTable, 35);
            for (int index = 0; index < symbolCount; index++) {
                symbolCodeTable[index] = new int[] { index, 0, 0, 0 };
            }
            int position = 0;
            // A decoded value of 256 or less is stored directly as the next symbol's entry. A
            // value from 257 to 512 repeats the previous entry (value − 256) times, and a larger
            // value writes (value − 512) zeros. For example, 259 repeats the previous entry three
            // times and 515 writes three zeros. Both runs stop at symbolCount.
            while (position < symbolCount) {
                int runCode = StreamReader.ahpl(runCodeTable).aboc();
                if (runCode <= 512) {
                    if (runCode <= 256) {
                        symbolCodeTable[position++][1] = runCode;
                    } else {
                        // A repeat at the first position has no earlier entry to copy, so the
                        // input is rejected.
                        if (position == 0) {
                            throw new System.IO.InvalidDataException("Repeat code without a preceding code length.");
                        }
                        runCode -= 256;
                        while (runCode != 0 && position < symbolCount) {
                            symbolCodeTable[position][1] = symbolCodeTable[position - 1][1];
                            position++;
                            runCode--;
                        }
                    }
                } else {
                    runCode -= 512;
                    while (runCode != 0 && position < symbolCount) {
                        symbolCodeTable[position++][1] = 0;
                        runCode--;
                    }
                }
            }
            // The extra row gets a zero entry and the vew.ahov marker, just like row 35 of the run
            // table, before ahpl builds the table over symbolCount rows.
            symbolCodeTable[symbolCount][1] = 0;
            symbolCodeTable[symbolCount][2] = vew.ahov;
            symbolCodeTable = vew.ahpl(symbolCodeTable, symbolCount);
            BlockFactory.apal();
        }
        // These region parameters are read from veq in this order. BitWriter.abng receives the
        // refinement template only when refinement is on.
        bool refine = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int stripLog = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int cornerMode = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int transposeMode = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool defaultPixel = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int combineMode = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int offset = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int refinementTemplate = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (refine) {
            BitWriter.abng(refinementTemplate, (ByteSink)null);
        }
        // The region is sized by pya and pyb and shares BitWriter and StreamReader with the steps
        // above.
        BitPlane region = new BitPlane(pya, pyb, BitWriter, StreamReader, kok);
        region.DecodeTile(useHuffman, refine, ves, stripLog, symbolCount, symbolCodeTable, codeLength, symbols, cornerMode, transposeMode, defaultPixel, combineMode, offset, firstSTable, deltaSTable, deltaTTable, refineWidthTable, refineHeightTable, refineXTable, refineYTable, refineSizeTable, refinementTemplate, veu, vev, BlockFactory);
        // When vet is set, the decoded region is combined into the page block from
        // BlockFactory.apai(ImageInfo.nda()) at pyc, pyd, using the operation read from pye.
        // Otherwise it is tagged with ImageInfo.ncu() and handed to BlockFactory.apaj.
        if (vet) {
            BlockDecoder decoder = BlockFactory.apai(ImageInfo.nda());
            BitPlane page = decoder.tdi();
            int operation = pye.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            page.CopyPixels(region, pyc, pyd, operation);
        } else {
            region.Counter = ImageInfo.ncu();
            BlockFactory.apaj(region);
        }
        BlockFactory.apal();
    }
    /// <summary>
    /// Reads two shorts into veq's flags. ver is loaded from two more shorts only when the Huffman
    /// flag is set, so ver stays unset otherwise. The main method reads ver only in that same case.
    /// </summary>
    private void ReadSegmentFlags() {
        int key = 0;
        short[] flagBytes = new short[2];
        BlockFactory.apaj(flagBytes);
        int flags = vex.pym(flagBytes);
        veq.setFlags(flags);
        bool useHuffman = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (useHuffman) {
            short[] huffmanBytes = new short[2];
            BlockFactory.apaj(huffmanBytes);
            flags = vex.pym(huffmanBytes);
            ver.setFlags(flags);
        }
        bool refine = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int refinementTemplate = veq.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // Refinement with template 0 reads four values through koo, in the order veu[0], vev[0],
        // veu[1], vev[1]. In any other case veu and vev keep their zero entries.
        if (refine && refinementTemplate == 0) {
            veu[0] = koo();
            vev[0] = koo();
            veu[1] = koo();
            vev[1] = koo();
        }
    }
}
