/*
 * Reads a block-layout segment: header flags and optional anchor points, a hashed value, the
 * blocks of each tile codec, up to eight context tables chosen by flag modes, and either a decoded
 * per-block code table or a fixed bit width. All of this is packed into one BlockDescriptor, which
 * goes either back through lgx or into the glyph descriptor of a font table loader.
 * ReadHeaderFlags must run first, because every later flag lookup depends on the stores it fills.
 * The input is consumed strictly in the order of the steps below.
 */
using System.Collections;

internal partial class BlockLayoutWriter : PageWriterBase
{
    /// <summary>
    /// The anchor arrays hold two points and start at zero, which is what they keep when the header
    /// carries no anchors; enabled decides at the end where the finished descriptor is handed.
    /// </summary>
    public BlockLayoutWriter(ByteBuffer2 buffer, bool enabled) : base(buffer) {
        PrimaryFlags = new FlagStore2();
        SecondaryFlags = new SecondaryFlagStore();
        AnchorXs = new short[2];
        AnchorYs = new short[2];
        TableBuilder = new ContextTables();
        Hasher = new BitSource();
        ByteEncoder = new ByteEncoder();
        Enabled = enabled;
    }

    public override void __n5feceb66ffc86f38d952786c() {
        base.__n5feceb66ffc86f38d952786c();
        // Must come before any flag lookup below, since it fills PrimaryFlags and SecondaryFlags
        // from the input.
        ReadHeaderFlags();

        short[] hashSource = new short[4];
        // Four shorts are read and folded by Hasher.qrk into vxt, which is passed to the
        // descriptor later.
        lgx.apto(hashSource);
        vxt = Hasher.qrk(hashSource);

        int codecCount = lgt.nvm();
        int[] codecIds = lgt.nvq();
        ArrayList tileCodecs = new ArrayList();
        int blockCount = 0;
        // Only codecs whose nvk() is 0 count as tile codecs; their block counts are summed first
        // so the merged block array and the block table can be sized before any block is copied.
        for (int codecIndex = 0; codecIndex < codecCount; codecIndex++) {
            BaseCodec codec = lgx.aptr(codecIds[codecIndex]);
            if (codec.lgt.nvk() == 0) {
                tileCodecs.Add(codec);
                blockCount += ((TileCodec)codec).GetBlockCount();
            }
        }

        // bits is the smallest width with 2^bits >= blockCount: for 5 blocks the limit goes 1, 2,
        // 4, 8, giving 3; for 0 or 1 block it stays 0. It is used only when no code table is
        // decoded.
        int bits = 0;
        for (int limit = 1; limit < blockCount; limit <<= 1) {
            bits++;
        }

        BlockDescriptor[] blocks = new BlockDescriptor[blockCount];
        int position = 0;
        // Blocks are copied codec by codec in list order, so a block's position in the merged
        // array is its running index across all tile codecs.
        foreach (BaseCodec codec in tileCodecs) {
            if (codec.lgt.nvk() != 0) {
                continue;
            }

            BlockDescriptor[] codecBlocks = ((TileCodec)codec).GetBlocks();
            for (int blockIndex = 0; blockIndex < codecBlocks.Length; blockIndex++) {
                blocks[position] = codecBlocks[blockIndex];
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

        // When this flag is zero the eight context tables stay null and no per-block code table is
        // read.
        bool usesTables = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1)) != 0;
        if (usesTables) {
            // Each slot reads its own mode and takes the matching prebuilt table; a mode outside
            // the listed values leaves that slot null. Slots four to seven choose from the same
            // pair of tables.
            int mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table1 = TableBuilder.aiic;
            } else if (mode == 1) {
                table1 = TableBuilder.aiid;
            }

            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table2 = TableBuilder.aiie;
            } else if (mode == 1) {
                table2 = TableBuilder.aiif;
            } else if (mode == 2) {
                table2 = TableBuilder.aiig;
            }

            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table3 = TableBuilder.aiih;
            } else if (mode == 1) {
                table3 = TableBuilder.aiii;
            } else if (mode == 2) {
                table3 = TableBuilder.aiij;
            }

            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table4 = TableBuilder.aiik;
            } else if (mode == 1) {
                table4 = TableBuilder.aiil;
            }

            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table5 = TableBuilder.aiik;
            } else if (mode == 1) {
                table5 = TableBuilder.aiil;
            }

            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table6 = TableBuilder.aiik;
            } else if (mode == 1) {
                table6 = TableBuilder.aiil;
            }

            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table7 = TableBuilder.aiik;
            } else if (mode == 1) {
                table7 = TableBuilder.aiil;
            }

            // The last slot has a table only for mode 0.
            mode = SecondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            if (mode == 0) {
                table8 = TableBuilder.aihx;
            }
        }

        // Both tables have rows of four ints; blockTable gets one extra row that becomes its
        // terminating entry.
        int[][] codeTable = ByteEncoder.qpt(36, 4);
        int[][] blockTable = ByteEncoder.qpt(blockCount + 1, 4);

        if (usesTables) {
            lgx.aptq();
            // The first 32 symbols map to themselves, each with a 4-bit length read from the
            // input.
            for (int i = 0; i < 32; i++) {
                codeTable[i] = new int[4] { i, lgx.aptt(4), 0, 0 };
            }

            // Symbols 259, 515 and 523 carry extra-bit counts of 2, 3 and 7 in the third field and
            // act as run codes in the loop below. Row 35 is a terminator marked with aihw, and
            // aiim builds the lookup from the 35 real rows.
            codeTable[32] = new int[4] { 259, lgx.aptt(4), 2, 0 };
            codeTable[33] = new int[4] { 515, lgx.aptt(4), 3, 0 };
            codeTable[34] = new int[4] { 523, lgx.aptt(4), 7, 0 };
            codeTable[35] = new int[3];
            codeTable[35][2] = TableBuilder.aihw;
            codeTable = TableBuilder.aiim(codeTable, 35);

            for (int i = 0; i < blockCount; i++) {
                blockTable[i] = new int[4];
                blockTable[i][0] = i;
            }

            // Decodes one value per block: a code up to 256 is stored directly, 257 to 512 repeats
            // the previous block's value code-256 times, and above 512 writes code-512 zeros. For
            // example 259 copies the previous value into the next 3 blocks and 515 sets 3 blocks
            // to 0. Runs stop at blockCount, so a run longer than the remaining blocks is cut
            // short.
            int index = 0;
            while (index < blockCount) {
                int code = lgu.aiim(codeTable).achl();
                if (code <= 512) {
                    if (code <= 256) {
                        blockTable[index++][1] = code;
                    } else {
                        code -= 256;
                        while (code != 0 && index < blockCount) {
                            blockTable[index][1] = blockTable[index - 1][1];
                            index++;
                            code--;
                        }
                    }
                } else {
                    code -= 512;
                    while (code != 0 && index < blockCount) {
                        blockTable[index++][1] = 0;
                        code--;
                    }
                }
            }

            // The extra row is closed with value 0 and aihw, the same terminator form used for
            // codeTable, before aiim builds the block lookup.
            blockTable[blockCount][1] = 0;
            blockTable[blockCount][2] = TableBuilder.aihw;
            blockTable = TableBuilder.aiim(blockTable, blockCount);
            lgx.aptq();
        } else {
            // Without tables no per-block code table exists; lgv instead receives the fixed width
            // computed above.
            blockTable = null;
            lgv.achc(bits);
            lgv.achd();
        }

        // hasMarker decides whether markerValue is also passed to lgv.achc; every option still
        // goes into the descriptor either way.
        bool hasMarker = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1)) != 0;
        int option1 = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
        int option2 = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
        int option3 = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
        bool option4 = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1)) != 0;
        int option5 = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
        int option6 = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
        int markerValue = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        if (hasMarker) {
            lgv.achc(markerValue, (Marker2)null);
        }

        BlockDescriptor descriptor = new BlockDescriptor(qqz, qra, lgv, lgu, lgw);
        // aoak receives everything gathered above, including blockTable, which is null when tables
        // are not used, and the anchor arrays filled by ReadHeaderFlags.
        descriptor.aoak(usesTables, hasMarker, vxt, option1, blockCount, blockTable, bits, blocks, option2, option3, option4, option5, option6, table1, table2, table3, table4, table5, table6, table7, table8, markerValue, AnchorXs, AnchorYs, lgx);

        // When disabled the descriptor is tagged with lgt.nvi() and passed to lgx.apto; when
        // enabled it is merged into the glyph descriptor of the loader that lgx.aptp returns for
        // lgt.nvo(), together with a flag from qrd widened to long.
        if (!Enabled) {
            descriptor.aoai = lgt.nvi();
            lgx.apto(descriptor);
        } else {
            FontTableLoader loader = lgx.aptp(lgt.nvo());
            BlockDescriptor glyphs = loader.Glyphs;
            int glyphFlag = qrd.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));
            glyphs.aoak(descriptor, qrb, qrc, (long)glyphFlag);
        }

        // Closes the read with one more aptq call after the descriptor has been handed off.
        lgx.aptq();
    }

    /// <summary>
    /// Reads two shorts, folds them with Hasher.qrl into the primary flag word, and reads a second
    /// pair for the secondary store only when a primary flag says so; otherwise SecondaryFlags
    /// keeps its initial state.
    /// </summary>
    private void ReadHeaderFlags() {
        short[] primarySource = new short[2];
        lgx.apto(primarySource);
        int flags = Hasher.qrl(primarySource);
        PrimaryFlags.setFlags(flags);

        bool hasSecondary = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) != 0;
        if (hasSecondary) {
            short[] secondarySource = new short[2];
            lgx.apto(secondarySource);
            flags = Hasher.qrl(secondarySource);
            SecondaryFlags.setFlags(flags);
        }

        // Anchors are read only when the flag is set and the mode is 0, in X, Y, X, Y order; in
        // every other case both points stay at zero.
        bool hasAnchors = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15)) != 0;
        int anchorMode = PrimaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 15));
        if (hasAnchors && anchorMode == 0) {
            AnchorXs[0] = lha();
            AnchorYs[0] = lha();
            AnchorXs[1] = lha();
            AnchorYs[1] = lha();
        }
    }
}
