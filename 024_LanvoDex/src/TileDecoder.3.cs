internal partial class TileDecoder : DecoderBase {
    /// <summary>
    /// Backed by oyq, which ReadHeader sets from the header and which sizes oys; Decode adds this
    /// value from each referred type-0 decoder to its imported symbol count.
    /// </summary>
    internal int Count {
        get {
            return oyq;
        }
        set {
            oyq = value;
        }
    }

    /// <summary>
    /// oyz and oza get four slots and ozb and ozc get two, the most that ReadHeader ever fills.
    /// </summary>
    public TileDecoder(DecodingContext context)
        : base(context) {
        oyt = new FlagTable();
        oyw = new CodeTable();
        oyx = new BitCodeReader();
        oyy = new BlockGrid();
        oyz = new short[4];
        oza = new short[4];
        ozb = new short[2];
        ozc = new short[2];
    }

    public override void Decode() {
        // ReadHeader must run first, because it loads the flags into oyt and sets oyq and oyr,
        // which every later step reads.
        ReadHeader();
        System.Collections.IList extraSegments = new System.Collections.ArrayList();
        int importedCount = 0;
        // Referred segments of type 0 add their Count to importedCount, and those of type 53 are
        // gathered into extraSegments; other types are passed over.
        int referredCount = Limits.mlz();
        int[] referredIds = Limits.mma();
        for (int e = 0; e < referredCount; e++) {
            DecoderBase referred = Diagnostics.akxx(referredIds[e]);
            int referredType = referred.Limits.mlx();
            if (referredType == 0) {
                importedCount += ((TileDecoder)referred).Count;
            } else if (referredType == 53) {
                extraSegments.Add(referred);
            }
        }

        // codeLength is the smallest n with 2^n at least importedCount + oyr, so any symbol index
        // fits in n bits. For a total of 5, index runs 1, 2, 4 and stops at 8, giving 3; a total
        // of 0 or 1 gives 0.
        int codeLength = 0;
        int index;
        for (index = 1; index < importedCount + oyr; index <<= 1) {
            codeLength++;
        }

        // Imported symbols fill the table first, in the order the decoders are referred to, and
        // new symbols go at importedCount + index. lastDictionary ends as the last type-0 decoder,
        // whose saved oyu and oyv may be reused below.
        ContextState[] symbols = new ContextState[importedCount + oyr];
        int symbolIndex = 0;
        TileDecoder lastDictionary = null;
        for (index = 0; index < referredCount; index++) {
            DecoderBase referred = Diagnostics.akxx(referredIds[index]);
            if (referred.Limits.mlx() == 0) {
                lastDictionary = (TileDecoder)referred;
                for (int k = 0; k < lastDictionary.oyq; k++) {
                    symbols[symbolIndex++] = lastDictionary.oys[k];
                }
            }
        }

        int[][] heightTable = null;
        int[][] widthTable = null;
        int[][] sizeTable = null;
        int[][] aggregationTable = null;
        // The flags are read in a fixed sequence. A selection of 0 or 1 picks one of two oyw
        // tables, and any other value leaves that table null. Size and aggregation share oyw.aeki
        // when their selection is 0.
        bool huffman = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10)) != 0;
        int heightSelection = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int widthSelection = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int sizeSelection = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int aggregationSelection = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        if (huffman) {
            if (heightSelection == 0) {
                heightTable = oyw.aekl;
            } else if (heightSelection == 1) {
                heightTable = oyw.aekm;
            } else {
                heightTable = null;
            }
            if (widthSelection == 0) {
                widthTable = oyw.aekj;
            } else if (widthSelection == 1) {
                widthTable = oyw.aekk;
            } else {
                widthTable = null;
            }
            if (sizeSelection == 0) {
                sizeTable = oyw.aeki;
            } else {
                sizeTable = null;
            }
            if (aggregationSelection == 0) {
                aggregationTable = oyw.aeki;
            } else {
                aggregationTable = null;
            }
        }

        int contextUsed = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int template = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        // Without huffman, kcn takes the template and reuses lastDictionary.oyu only when
        // contextUsed is set and a type-0 decoder was referred to; otherwise it gets null. It is
        // then given codeLength before zbr().
        if (!huffman) {
            if (contextUsed != 0 && lastDictionary != null) {
                kcn.zbq(template, lastDictionary.oyu);
            } else {
                kcn.zbq(template, (OutputSink)null);
            }
            kcn.zbq(codeLength);
            kcn.zbr();
        }

        int refinement = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        int refinementTemplate = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        // The refinement setup follows the same rule, reusing lastDictionary.oyv or passing null.
        if (refinement != 0) {
            if (contextUsed != 0 && lastDictionary != null) {
                kcn.zbd(refinementTemplate, lastDictionary.oyv);
            } else {
                kcn.zbd(refinementTemplate, (OutputSink)null);
            }
        }

        // widths is filled only on the huffman path without refinement, where bitmaps are cut from
        // one shared bitmap after each height class.
        int[] widths = new int[oyr];
        int height = 0;
        index = 0;
        // Each outer pass handles one height class: the delta is added to the running height, the
        // width restarts at 0, and firstInClass marks where the class begins in index.
        while (index < oyr) {
            int heightDelta;
            if (huffman) {
                heightDelta = kcm.aekx(heightTable).zbz();
            } else {
                heightDelta = kcn.zbd(kcn.zbc()).zbz();
            }
            height += heightDelta;
            int width = 0;
            int totalWidth = 0;
            int firstInClass = index;
            while (true) {
                BlockReader reader;
                if (huffman) {
                    reader = kcm.aekx(widthTable);
                } else {
                    reader = kcn.zbd(kcn.zbd());
                }
                // A false zca() from the width reader ends the class; each read that passes yields
                // exactly one new symbol at index.
                if (!reader.zca()) {
                    break;
                }
                int widthDelta = reader.zbz();
                width += widthDelta;
                // There are three paths. Huffman without refinement only records the width.
                // Refinement 1 reads an instance count. Anything else decodes a generic bitmap
                // directly.
                if (huffman && refinement == 0) {
                    widths[index] = width;
                    totalWidth += width;
                } else if (refinement == 1) {
                    int instances;
                    if (huffman) {
                        instances = kcm.aekx(aggregationTable).zbz();
                    } else {
                        instances = kcn.zbd(kcn.zbf()).zbz();
                    }
                    // A single instance refines an existing symbol, imported or decoded earlier in
                    // this call, chosen by a codeLength-bit index and shifted by dx and dy.
                    if (instances == 1) {
                        int referenceIndex;
                        int dx;
                        int dy;
                        if (huffman) {
                            referenceIndex = Diagnostics.akxw(codeLength);
                            dx = kcm.aekx(oyw.aekw).zbz();
                            dy = kcm.aekx(oyw.aekw).zbz();
                            Diagnostics.akxv();
                            kcn.zbr();
                        } else {
                            referenceIndex = (int)kcn.zbq((long)codeLength, kcn.zbp());
                            dx = kcn.zbd(kcn.zbk()).zbz();
                            dy = kcn.zbd(kcn.zbl()).zbz();
                        }
                        ContextState reference = symbols[referenceIndex];
                        ContextState refined = new ContextState(width, height, kcn, kcm, kco);
                        refined.ajlw(refinementTemplate, false, reference, dx, dy, ozb, ozc);
                        symbols[importedCount + index] = refined;
                    } else {
                        ContextState aggregate = new ContextState(width, height, kcn, kcm, kco);
                        aggregate.ajlw(huffman, true, instances, 0, importedCount + index, (int[][])null, codeLength, symbols, 0, 0, false, 1, 0, oyw.aekn, oyw.aekp, oyw.aeks, oyw.aekw, oyw.aekw, oyw.aekw, oyw.aekw, oyw.aeki, refinementTemplate, ozb, ozc, Diagnostics);
                        symbols[importedCount + index] = aggregate;
                    }
                } else {
                    ContextState generic = new ContextState(width, height, kcn, kcm, kco);
                    generic.ajlw(false, template, false, false, (ContextState)null, oyz, oza, 0);
                    symbols[importedCount + index] = generic;
                }
                index++;
            }

            // The whole class is one bitmap totalWidth wide. A nonzero bitmapSize means it is
            // decoded with that size, and zero means uncompressed bytes follow.
            if (huffman && refinement == 0) {
                int bitmapSize = kcm.aekx(sizeTable).zbz();
                Diagnostics.akxv();
                ContextState collective = new ContextState(totalWidth, height, kcn, kcm, kco);
                if (bitmapSize != 0) {
                    collective.ajlw(true, 0, false, false, (ContextState)null, (short[])null, (short[])null, bitmapSize);
                } else {
                    // Rows are padded to whole bytes: for totalWidth 13, bytesPerRow is 2 and
                    // tailBits is 5. byteCount equals height * bytesPerRow, because (w + 7) >> 3
                    // is the ceiling of w / 8.
                    int tailBits = totalWidth % 8;
                    int bytesPerRow = (int)System.Math.Ceiling(totalWidth / 8d);
                    int byteCount = height * (totalWidth + 7 >> 3);
                    short[] rawBytes = new short[byteCount];
                    Diagnostics.akxt(rawBytes);
                    // The flat bytes are copied row by row into the grid from oyy.oyo.
                    short[][] rows = oyy.oyo(height, bytesPerRow);
                    int byteIndex = 0;
                    for (int row = 0; row < height; row++) {
                        for (int column = 0; column < bytesPerRow; column++) {
                            rows[row][column] = rawBytes[byteIndex];
                            byteIndex++;
                        }
                    }
                    int y = 0;
                    int x = 0;
                    // Bits are taken most significant first, so bit 7 of a row's first byte lands
                    // at x = 0. In the last byte only bits 7 down to tailBits are used, and then y
                    // advances and x resets. When totalWidth is a multiple of 8, tailBits is 0 and
                    // all eight bits are used.
                    for (int rowIndex = 0; rowIndex < height; rowIndex++) {
                        for (int columnIndex = 0; columnIndex < bytesPerRow; columnIndex++) {
                            if (columnIndex == bytesPerRow - 1) {
                                short lastByte = rows[rowIndex][columnIndex];
                                for (int bit = 7; bit >= tailBits; bit--) {
                                    short mask = (short)(1 << bit);
                                    int value = (lastByte & mask) >> bit;
                                    collective.ajlw(x, y, value);
                                    x++;
                                }
                                y++;
                                x = 0;
                            } else {
                                short currentByte = rows[rowIndex][columnIndex];
                                for (int bitIndex = 7; bitIndex >= 0; bitIndex--) {
                                    short bitMask = (short)(1 << bitIndex);
                                    int bitValue = (currentByte & bitMask) >> bitIndex;
                                    collective.ajlw(x, y, bitValue);
                                    x++;
                                }
                            }
                        }
                    }
                }
                // The shared bitmap is sliced left to right by each symbol's width. With widths 3
                // and 5, the first symbol covers x 0 to 2 and the second x 3 to 7, both full
                // height.
                int offset = 0;
                for (; firstInClass < index; firstInClass++) {
                    symbols[importedCount + firstInClass] = collective.ajlw(offset, 0, widths[firstInClass], height);
                    offset += widths[firstInClass];
                }
            }
        }

        // Export flags come as alternating run lengths, starting with a run that is skipped. Over
        // 5 symbols, runs of 2 and 3 skip indices 0 and 1 and copy 2 to 4 into oys. The copied
        // runs must total oyq, the size of oys.
        oys = new ContextState[oyq];
        int exportIndex = index = 0;
        bool exporting = false;
        while (index < importedCount + oyr) {
            int runLength;
            if (huffman) {
                runLength = kcm.aekx(oyw.aeki).zbz();
            } else {
                runLength = kcn.zbd(kcn.zbe()).zbz();
            }
            if (exporting) {
                for (int run = 0; run < runLength; run++) {
                    oys[exportIndex++] = symbols[index++];
                }
            } else {
                index += runLength;
            }
            exporting = !exporting;
        }

        int contextRetained = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 10));
        // When the context is kept, oyu (and oyv when refinement is 1) is replaced by its zbw()
        // result, so a later decoder that refers to this one can reuse it through the
        // lastDictionary path.
        if (!huffman && contextRetained == 1) {
            oyu = oyu.zbw();
            if (refinement == 1) {
                oyv = oyv.zbw();
            }
        }
        Diagnostics.akxv();
    }

    /// <summary>
    /// The order of reads must match the stream: two flag bytes, then the position pairs, then two
    /// 4-byte counts.
    /// </summary>
    private void ReadHeader() {
        short[] flagBytes = new short[2];
        Diagnostics.akxt(flagBytes);
        int flags = oyx.pai(flagBytes);
        oyt.setFlags(flags);
        int huffman = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        int template = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        // Without huffman, one kcs() pair is read into oyz and oza when the template is nonzero,
        // and four pairs when it is 0.
        if (huffman == 0) {
            if (template != 0) {
                oyz[0] = kcs();
                oza[0] = kcs();
            } else {
                oyz[0] = kcs();
                oza[0] = kcs();
                oyz[1] = kcs();
                oza[1] = kcs();
                oyz[2] = kcs();
                oza[2] = kcs();
                oyz[3] = kcs();
                oza[3] = kcs();
            }
        }
        int refinement = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        int refinementTemplate = oyt.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 4));
        // Two pairs are read into ozb and ozc only when refinement is on and its template is 0.
        if (refinement != 0 && refinementTemplate == 0) {
            ozb[0] = kcs();
            ozc[0] = kcs();
            ozb[1] = kcs();
            ozc[1] = kcs();
        }
        // The first count becomes oyq, the exported symbol count, and the second becomes oyr, the
        // number of new symbols Decode produces.
        short[] exportedBytes = new short[4];
        Diagnostics.akxt(exportedBytes);
        int exportedCount = oyx.pah(exportedBytes);
        oyq = exportedCount;
        short[] newBytes = new short[4];
        Diagnostics.akxt(newBytes);
        int newCount = oyx.pah(newBytes);
        oyr = newCount;
    }

    /// <summary>
    /// Returns the array that Decode built, not a copy, so changes made through it show in this
    /// decoder.
    /// </summary>
    public ContextState[] GetSegments() {
        return oys;
    }
}
