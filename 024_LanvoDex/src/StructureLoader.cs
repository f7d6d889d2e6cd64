internal partial class StructureLoader : MatrixWriterBase {
    /// <summary>
    /// immediate selects how the decode method ends: false hands the built region to ScriptRunner,
    /// and true applies it to a page tile at once.
    /// </summary>
    public StructureLoader(DecodingContext context, bool immediate) : base(context) {
        primaryFlags = new PrimaryFlagStore();
        secondaryFlags = new SecondaryFlagStore();
        atOffsetsX = new short[2];
        atOffsetsY = new short[2];
        codeTables = new CodeTables();
        codeEncoder = new CodeEncoder();
        gridAllocator = new GridAllocator();
        isImmediate = immediate;
    }
    /// <summary>
    /// Decodes one region by reading the header flags, gathering symbol tiles from the referenced
    /// segments, and setting up either decoded length tables or a fixed code length for symbol
    /// indexes. It then reads the remaining flags and builds an ImageTile from all of them. The
    /// base method runs first.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c() {
        int key_shift = 6;
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] flag_bytes = new short[4];
        // Four shorts are combined by codeEncoder.luk into oql, which is later passed to the
        // region.
        ScriptRunner.aduj(flag_bytes);
        oql = codeEncoder.luk(flag_bytes);
        int len = LoopLimits.jlf();
        int[] data = LoopLimits.jlg();
        System.Collections.IList tables = new System.Collections.ArrayList();
        System.Collections.IList sources = new System.Collections.ArrayList();
        int num_symbols = 0;
        for (int count = 0; count < len; count++) {
            DecoderBase segment = ScriptRunner.adun(data[count]);
            int segment_type = segment.LoopLimits.jld();
            // Type 0 segments supply symbol tiles, and their counts sum to num_symbols. Type 53
            // segments go to tables, and any other type is skipped.
            if (segment_type == 0) {
                sources.Add(segment);
                num_symbols += ((ImageStreamDecoder)(object)segment).GetCount();
            } else if (segment_type == 53) {
                tables.Add(segment);
            }
        }

        int code_length = 0;
        // This finds the smallest n for which 2 to the n is at least num_symbols. For 5 symbols
        // the limit runs 1, 2, 4, 8 and code_length ends at 3, while 0 or 1 symbol gives 0.
        for (int limit = 1; limit < num_symbols; limit <<= 1) {
            code_length++;
        }

        ImageTile[] symbols = new ImageTile[num_symbols];
        int num_copied = 0;
        foreach (DecoderBase source in sources) {
            if (source.LoopLimits.jld() != 0) {
                continue;
            }
            ImageTile[] tiles = ((ImageStreamDecoder)(object)source).GetTiles();
            // Copying stops at num_symbols, and if a source yields fewer tiles than its GetCount,
            // the tail of symbols stays null.
            for (int tile = 0; tile < tiles.Length && num_copied < symbols.Length; tile++) {
                symbols[num_copied++] = tiles[tile];
            }
        }

        int[][] first_s_table = null;
        int[][] delta_s_table = null;
        int[][] delta_t_table = null;
        int[][] ref_dw_table = null;
        int[][] ref_dh_table = null;
        int[][] ref_dx_table = null;
        int[][] ref_dy_table = null;
        int[][] ref_size_table = null;
        bool huffman = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift)) != 0;
        int index = 0;
        // Each secondary flag value picks one codeTables field for one table, and a value with no
        // matching branch leaves that table null.
        if (huffman) {
            int selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                first_s_table = codeTables.ybq;
            } else if (selection == 1) {
                first_s_table = codeTables.ybr;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                delta_s_table = codeTables.ybs;
            } else if (selection == 1) {
                delta_s_table = codeTables.ybt;
            } else if (selection == 2) {
                delta_s_table = codeTables.ybu;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                delta_t_table = codeTables.ybv;
            } else if (selection == 1) {
                delta_t_table = codeTables.ybw;
            } else if (selection == 2) {
                delta_t_table = codeTables.ybx;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                ref_dw_table = codeTables.yby;
            } else if (selection == 1) {
                ref_dw_table = codeTables.ybz;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                ref_dh_table = codeTables.yby;
            } else if (selection == 1) {
                ref_dh_table = codeTables.ybz;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                ref_dx_table = codeTables.yby;
            } else if (selection == 1) {
                ref_dx_table = codeTables.ybz;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                ref_dy_table = codeTables.yby;
            } else if (selection == 1) {
                ref_dy_table = codeTables.ybz;
            }
            selection = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            if (selection == 0) {
                ref_size_table = codeTables.ybl;
            }
        }

        // run_codes holds 32 direct values, three run codes and a terminating row, while
        // symbol_lengths holds one row per symbol plus a terminating row.
        int[][] run_codes = gridAllocator.lsn(36, 4);
        int[][] symbol_lengths = gridAllocator.lsn(num_symbols + 1, 4);
        if (huffman) {
            ScriptRunner.adul();
            for (index = 0; index < 32; index++) {
                // Each value 0 to 31 gets the result of ScriptRunner.adum(4) as its second
                // element.
                run_codes[index] = new int[] { index, ScriptRunner.adum(4), 0, 0 };
            }
            // In the loop below, decoded values 257 to 512 repeat the previous length, and values
            // above 512 produce runs of zeros.
            run_codes[32] = new int[] { 259, ScriptRunner.adum(4), 2, 0 };
            run_codes[33] = new int[] { 515, ScriptRunner.adum(4), 3, 0 };
            run_codes[34] = new int[] { 523, ScriptRunner.adum(4), 7, 0 };
            // The last row carries codeTables.ybk, as does the terminating row of symbol_lengths,
            // and yca then builds over the first 35 rows.
            run_codes[35] = new int[] { 0, 0, codeTables.ybk };
            run_codes = codeTables.yca(run_codes, 35);
            for (index = 0; index < num_symbols; index++) {
                symbol_lengths[index] = new int[] { index, 0, 0, 0 };
            }
            index = 0;
            while (index < num_symbols) {
                int run = hjc.yca(run_codes).tht();
                if (run <= 256) {
                    symbol_lengths[index++][1] = run;
                } else if (run <= 512) {
                    run -= 256;
                    // Copies the previous length run minus 256 times, so 260 fills the next four
                    // symbols. At index 0 there is no previous length, so nothing is written and
                    // index stays put.
                    while (run != 0 && index > 0 && index < num_symbols) {
                        symbol_lengths[index][1] = symbol_lengths[index - 1][1];
                        index++;
                        run--;
                    }
                } else {
                    // Writes run minus 512 zero lengths, so 515 clears three symbols. Both run
                    // loops stop at num_symbols, so a run cannot overrun the table.
                    run -= 512;
                    while (run != 0 && index < num_symbols) {
                        symbol_lengths[index++][1] = 0;
                        run--;
                    }
                }
            }
            symbol_lengths[num_symbols][1] = 0;
            symbol_lengths[num_symbols][2] = codeTables.ybk;
            symbol_lengths = codeTables.yca(symbol_lengths, num_symbols);
            ScriptRunner.adul();
        } else {
            // Without the huffman flag no length table exists, and hjd is given code_length
            // instead.
            symbol_lengths = null;
            hjd.thk(code_length);
            hjd.thl();
        }

        bool refine = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift)) != 0;
        int strip_value = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
        int corner_value = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
        int transpose_value = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
        bool default_pixel = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift)) != 0;
        int combine_value = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
        int offset_value = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
        int template_value = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
        // With refine set, hjd gets template_value and a null sink before the region is built.
        if (refine) {
            hjd.tgx(template_value, (MatrixSink)null);
        }

        // The region takes the base decoder state and, through acol, every flag, table, symbol
        // array and offset gathered above.
        ImageTile region = new ImageTile(ltz, lua, hjd, hjc, hje);
        region.acol(huffman, refine, oql, strip_value, num_symbols, symbol_lengths, code_length, symbols, corner_value, transpose_value, default_pixel, combine_value, offset_value, first_s_table, delta_s_table, delta_t_table, ref_dw_table, ref_dh_table, ref_dx_table, ref_dy_table, ref_size_table, template_value, atOffsetsX, atOffsetsY, ScriptRunner);
        // Deferred mode stamps the region with LoopLimits.jlb() and hands it to ScriptRunner.aduj.
        // Immediate mode fetches the page named by jlh() and passes the region, lub, luc and an
        // operation read from lud to that page tile's acol.
        if (!isImmediate) {
            region.acoj = LoopLimits.jlb();
            ScriptRunner.aduj(region);
        } else {
            BitmapSource page = ScriptRunner.adui(LoopLimits.jlh());
            ImageTile target = page.nig();
            int operation = lud.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));
            target.acol(region, lub, luc, (long)operation);
        }
        ScriptRunner.adul();
    }

    /// <summary>
    /// Reads the primary flag word, then the secondary word only if ext is set, then two offset
    /// pairs only if refine is set and op_type is 0, so each flag is known before the optional
    /// bytes it governs.
    /// </summary>
    private void ReadFlags() {
        int key_shift = 0;
        short[] flag_bytes = new short[2];
        ScriptRunner.aduj(flag_bytes);
        int flags = codeEncoder.lul(flag_bytes);
        primaryFlags.setFlags(flags);
        bool ext = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift)) != 0;

        if (ext) {
            short[] ext_bytes = new short[2];
            ScriptRunner.aduj(ext_bytes);
            flags = codeEncoder.lul(ext_bytes);
            secondaryFlags.setFlags(flags);
        }

        bool refine = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift)) != 0;
        int op_type = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key_shift));

        if (refine && op_type == 0) {
            atOffsetsX[0] = hji();
            atOffsetsY[0] = hji();
            atOffsetsX[1] = hji();
            atOffsetsY[1] = hji();
        }
    }
    private readonly PrimaryFlagStore primaryFlags;
    private readonly SecondaryFlagStore secondaryFlags;
    /// <summary>
    /// These stay zero from the constructor unless ReadFlags fills them, and both arrays are passed
    /// to the region.
    /// </summary>
    private short[] atOffsetsX;
    private short[] atOffsetsY;
    private CodeTables codeTables;
    private CodeEncoder codeEncoder;
    private GridAllocator gridAllocator;
    private readonly bool isImmediate;
}
