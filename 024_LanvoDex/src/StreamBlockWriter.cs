/*
 * Decodes a region from symbols held by referred segments, then either combines it into a page
 * buffer at once or hands it on, as chosen by the constructor flag. The decode method reads the
 * flag words through ReadFlags and four header values, collects symbols from referred segments of
 * type 0, then either builds Huffman code tables from the stream or sets a fixed code width on
 * kux. Every step reads from kuz in sequence, so the order of these reads must not change before
 * all parameters go to PixelBuffer.anpq.
 */
using System.Collections;
using System.Collections.Generic;

internal partial class StreamBlockWriter : RasterizerBase {
    /// <summary>
    /// vle and vlf hold two values each and stay zero unless ReadFlags fills them.
    /// </summary>
    public StreamBlockWriter(ExecutionContext context, bool immediate) : base(context) {
        vla = new FlagSet();
        vlb = new Counter();
        vle = new short[2];
        vlf = new short[2];
        vlg = new Cache();
        vlh = new Hasher();
        vli = new Grid2();
        vld = immediate;
    }

    /// <summary>
    /// The base call runs first, then the flag words, then the four header values, in stream order.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c() {
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] headerBytes = new short[4];
        kuz.apiv(headerBytes);
        vlc = vlh.qeu(headerBytes);
        // Only referred segments of type 0 count, and their primary counts are summed with
        // overflow checked, so a total above int.MaxValue throws OverflowException.
        int referredCount = kuv.njl();
        int[] referredNumbers = kuv.njm();
        IList symbolSegments = new ArrayList();
        int symbolCount = 0;
        for (int index = 0; index < referredCount; index++) {
            InstructionBase segment = kuz.apiz(referredNumbers[index]);
            int segmentType = segment.kuv.njj();
            if (segmentType == 0) {
                symbolSegments.Add(segment);
                symbolCount = checked(symbolCount + ((CodeBlockDecoder)segment).get_PrimaryCount());
            }
        }

        // Finds the smallest bit width that covers every symbol index, capped at 31: for 5 symbols
        // limit goes 1, 2, 4, 8 and codeLength ends at 3, while 0 or 1 symbols give 0.
        int codeLength = 0;
        int limit = 1;
        while (codeLength < 31 && limit < symbolCount) {
            codeLength++;
            limit <<= 1;
        }

        int symbolIndex = 0;
        PixelBuffer[] symbols = new PixelBuffer[symbolCount];
        // Blocks are taken from the same segments in referral order, stopping at symbolCount even
        // if segments hold more.
        foreach (InstructionBase segment in symbolSegments) {
            if (segment.kuv.njj() == 0) {
                PixelBuffer[] blocks = ((CodeBlockDecoder)segment).GetBlocks();
                for (int i = 0; i < blocks.Length && symbolIndex < symbolCount; i++) {
                    symbols[symbolIndex] = blocks[i];
                    symbolIndex++;
                }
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
        // Each selection read from vlb picks one table from vlg; a value with no matching branch
        // leaves that table null, and tableRsize is set only for selection 0.
        bool huffman = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) != 0;
        if (huffman) {
            int selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableFs = vlg.ahxk;
            } else if (selection == 1) {
                tableFs = vlg.ahxl;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableDs = vlg.ahxm;
            } else if (selection == 1) {
                tableDs = vlg.ahxn;
            } else if (selection == 2) {
                tableDs = vlg.ahxo;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableDt = vlg.ahxp;
            } else if (selection == 1) {
                tableDt = vlg.ahxq;
            } else if (selection == 2) {
                tableDt = vlg.ahxr;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableRdw = vlg.ahxs;
            } else if (selection == 1) {
                tableRdw = vlg.ahxt;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableRdh = vlg.ahxs;
            } else if (selection == 1) {
                tableRdh = vlg.ahxt;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableRdx = vlg.ahxs;
            } else if (selection == 1) {
                tableRdx = vlg.ahxt;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableRdy = vlg.ahxs;
            } else if (selection == 1) {
                tableRdy = vlg.ahxt;
            }

            selection = vlb.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            if (selection == 0) {
                tableRsize = vlg.ahxf;
            }
        }

        // Rows hold four ints: 36 for the run-code table, and one row past the last symbol in
        // symbolCodes.
        int[][] runCodeTable = vli.qdc(36, 4);
        int[][] symbolCodes = vli.qdc(symbolCount + 1, 4);
        if (huffman) {
            kuz.apix();
            // Rows 0 to 31 are literal values, each with a 4-bit length read from the stream;
            // value 259 falls in the 257 to 512 band that repeats the previous length, and 515 and
            // 523 in the band above 512 that writes zeros.
            for (int k = 0; k < 32; k++) {
                runCodeTable[k] = new int[] { k, kuz.apiy(4), 0, 0 };
            }
            runCodeTable[32] = new int[] { 259, kuz.apiy(4), 2, 0 };
            runCodeTable[33] = new int[] { 515, kuz.apiy(4), 3, 0 };
            runCodeTable[34] = new int[] { 523, kuz.apiy(4), 7, 0 };
            // The closing row carries vlg.ahxe in its third field, like the extra row of
            // symbolCodes, and ahxu receives that row's index.
            runCodeTable[35] = new int[] { 0, 0, vlg.ahxe };
            runCodeTable = vlg.ahxu(runCodeTable, 35);

            for (int k = 0; k < symbolCount; k++) {
                symbolCodes[k] = new int[] { k, 0, 0, 0 };
            }

            // A value up to 256 sets one symbol's length; 257 to 512 repeats the previous length
            // (value minus 256) times, so 260 copies it four times; above 512 writes (value minus
            // 512) zeros; each run stops at symbolCount.
            int position = 0;
            while (position < symbolCount) {
                int code = kuw.ahxu(runCodeTable).abwo();
                if (code <= 256) {
                    symbolCodes[position++][1] = code;
                } else if (code <= 512) {
                    code -= 256;
                    while (code != 0 && position < symbolCount) {
                        symbolCodes[position][1] = symbolCodes[position - 1][1];
                        position++;
                        code--;
                    }
                } else {
                    code -= 512;
                    while (code != 0 && position < symbolCount) {
                        symbolCodes[position++][1] = 0;
                        code--;
                    }
                }
            }
            symbolCodes[symbolCount][1] = 0;
            symbolCodes[symbolCount][2] = vlg.ahxe;
            symbolCodes = vlg.ahxu(symbolCodes, symbolCount);
            kuz.apix();
        } else {
            // Without Huffman coding, symbol indices are read at the fixed width codeLength.
            symbolCodes = null;
            kux.abwf(codeLength);
            kux.abwg();
        }

        // These flag fields are read only after the code tables, and the refinement template
        // reaches kux only when refine is set.
        bool refine = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) != 0;
        int stripSize = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
        int corner = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
        int mode = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
        bool transposed = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5)) != 0;
        int combination = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
        int defaultPixel = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
        int refineTemplate = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
        if (refine) {
            kux.abvs(refineTemplate, (Handle)null);
        }

        PixelBuffer region = new PixelBuffer(qej, qek, kux, kuw, kuy);
        region.anpq(huffman, refine, vlc, stripSize, symbolCount, symbolCodes, codeLength, symbols, corner, mode, transposed, combination, defaultPixel, tableFs, tableDs, tableDt, tableRdw, tableRdh, tableRdx, tableRdy, tableRsize, refineTemplate, vle, vlf, kuz);
        // When immediate, the region is combined into the page buffer from kuv.njn at qel, qem
        // with the operation from qen; otherwise it is tagged with kuv.njh and passed to kuz.apiv.
        if (vld) {
            BufferWrapper page = kuz.apiu(kuv.njn());
            PixelBuffer pageBuffer = page.tjs();
            int operation = qen.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 5));
            pageBuffer.anpq(region, qel, qem, (long)operation);
        } else {
            region.anpo = kuv.njh();
            kuz.apiv(region);
        }
        kuz.apix();
    }

    /// <summary>
    /// Reads the first flag word into vla and, only when its huffman flag is set, a second word
    /// into vlb; the four kvc values are read only when aflag is set and bflag is zero.
    /// </summary>
    private void ReadFlags() {
        short[] flagBytes = new short[2];
        kuz.apiv(flagBytes);
        int flags = vlh.qev(flagBytes);
        vla.setFlags(flags);
        bool huffman = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        if (huffman) {
            short[] huffmanBytes = new short[2];
            kuz.apiv(huffmanBytes);
            flags = vlh.qev(huffmanBytes);
            vlb.setFlags(flags);
        }
        bool aflag = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        int bflag = vla.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        if (aflag && bflag == 0) {
            vle[0] = kvc();
            vlf[0] = kvc();
            vle[1] = kvc();
            vlf[1] = kvc();
        }
    }
}
