internal partial class TableBuilder : BaseNode {
    /// <summary>
    /// Creates every helper the read method uses; sequenceA and sequenceB hold two entries each,
    /// which ReadFlags fills only in one flag combination and otherwise leaves at zero.
    /// </summary>
    public TableBuilder(ByteSource source, bool alternate) : base(source) {
        useAlternate = alternate;
        primaryFlags = new PrimaryFlagRegister();
        secondaryFlags = new SecondaryFlagRegister();
        sequenceA = new short[2];
        sequenceB = new short[2];
        tableSource = new TableSet();
        flagEncoder = new CodeReader();
        arrayFactory = new GridBuilder();
    }

    /// <summary>
    /// Reads flags and a four-short header, gathers entries from image decoders, optionally decodes
    /// a length table, then builds a Bitmap2 and either hands it to StepRunner or merges it into an
    /// existing target. ReadFlags must run first because later steps read both flag registers.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c() {
        // Key shared by every PdfNamedAction.b call in this method.
        int key = 12;
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] header = new short[4];
        StepRunner.alwe(header);
        tvz = flagEncoder.pgl(header);
        int count = LengthProvider.mqj();
        int[] offsets = LengthProvider.mqk();
        System.Collections.ArrayList symbols = new System.Collections.ArrayList();
        System.Collections.ArrayList images = new System.Collections.ArrayList();
        int total = 0;
        int index = 0;
        // Each offset resolves to a decoder. Kind 0 decoders are image sources whose item counts
        // add up to total, kind 53 decoders go to symbols, and any other kind is skipped.
        while (index < count) {
            BaseDecoder decoder = StepRunner.alwi(offsets[index]);
            int kind = decoder.LengthProvider.mqh();
            if (kind == 0) {
                images.Add(decoder);
                total += ((ImageDecoder) decoder).ItemCount();
            } else if (kind == 53) {
                symbols.Add(decoder);
            }
            ++index;
        }

        // Finds the smallest bit width whose range covers total. For total 5, range goes 1, 2, 4,
        // 8 and bits ends at 3. A total of 0 or 1 leaves bits at 0.
        int bits = 0;
        int range = 1;
        while (range < total) {
            bits++;
            range <<= 1;
        }

        // Concatenates the image decoders' entries in list order. This relies on each GetEntries
        // length matching the ItemCount summed earlier, so that entries is filled exactly to
        // total.
        int position = 0;
        Bitmap2[] entries = new Bitmap2[total];
        foreach (BaseDecoder item in images) {
            if (item.LengthProvider.mqh() == 0) {
                Bitmap2[] parts = ((ImageDecoder) item).GetEntries();
                int part = 0;
                while (part < parts.Length) {
                    entries[position] = parts[part];
                    position++;
                    part++;
                }
            }
        }

        // All eight tables stay null when useTables is false. Otherwise each one is picked by a
        // secondary flag value, and a value outside the listed choices also leaves it null.
        int[][] firstTable = null;
        int[][] secondTable = null;
        int[][] thirdTable = null;
        int[][] fourthTable = null;
        int[][] fifthTable = null;
        int[][] sixthTable = null;
        int[][] seventhTable = null;
        int[][] eighthTable = null;
        bool useTables = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\0O^yyD#TJZxBq!$&'>0\0tfJSme$%", key)) != 0;
        int pos = 0;
        if (useTables) {
            int firstChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (firstChoice == 0) {
                firstTable = tableSource.afdo;
            } else if (firstChoice == 1) {
                firstTable = tableSource.afdp;
            }
            int secondChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (secondChoice == 0) {
                secondTable = tableSource.afdq;
            } else if (secondChoice == 1) {
                secondTable = tableSource.afdr;
            } else if (secondChoice == 2) {
                secondTable = tableSource.afds;
            }
            int thirdChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (thirdChoice == 0) {
                thirdTable = tableSource.afdt;
            } else if (thirdChoice == 1) {
                thirdTable = tableSource.afdu;
            } else if (thirdChoice == 2) {
                thirdTable = tableSource.afdv;
            }
            // The fourth to seventh tables all choose between the same two sources, afdw and afdx.
            int fourthChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (fourthChoice == 0) {
                fourthTable = tableSource.afdw;
            } else if (fourthChoice == 1) {
                fourthTable = tableSource.afdx;
            }
            int fifthChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (fifthChoice == 0) {
                fifthTable = tableSource.afdw;
            } else if (fifthChoice == 1) {
                fifthTable = tableSource.afdx;
            }
            int sixthChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (sixthChoice == 0) {
                sixthTable = tableSource.afdw;
            } else if (sixthChoice == 1) {
                sixthTable = tableSource.afdx;
            }
            int seventhChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (seventhChoice == 0) {
                seventhTable = tableSource.afdw;
            } else if (seventhChoice == 1) {
                seventhTable = tableSource.afdx;
            }
            // The eighth table has a single option; any nonzero value leaves it null.
            int eighthChoice = secondaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\0LBhfqiLmgq23_res`j~n>ktm~bx]MLMBAA`pfd00894puq", key));
            if (eighthChoice == 0) {
                eighthTable = tableSource.afdj;
            }
        }

        // codeTable has 36 rows of four; lengthTable gets one row per entry plus a final row at
        // index total.
        int[][] codeTable = arrayFactory.pes(36, 4);
        int[][] lengthTable = arrayFactory.pes(total + 1, 4);
        if (useTables) {
            StepRunner.alwg();
            pos = 0;
            // Rows 0 to 31 map code pos to a length from StepRunner.alwh(4). Rows 32 to 34 add
            // codes 259, 515 and 523 with third fields 2, 3 and 7. Row 35 is a three-element row
            // holding afdi, and afdy receives the table with 35.
            while (pos < 32) {
                codeTable[pos] = new int[4] { pos, StepRunner.alwh(4), 0, 0 };
                ++pos;
            }
            codeTable[32] = new int[4] { 259, StepRunner.alwh(4), 2, 0 };
            codeTable[33] = new int[4] { 515, StepRunner.alwh(4), 3, 0 };
            codeTable[34] = new int[4] { 523, StepRunner.alwh(4), 7, 0 };
            codeTable[35] = new int[3] { 0, 0, tableSource.afdi };
            codeTable = tableSource.afdy(codeTable, 35);
            pos = 0;
            while (pos < total) {
                lengthTable[pos] = new int[4] { pos, 0, 0, 0 };
                ++pos;
            }
            pos = 0;
            while (pos < total) {
                // A decoded code up to 256 is stored as the current entry's length. Codes 257 to
                // 512 repeat the previous length code minus 256 times, so 259 copies it three
                // times. Codes above 512 write code minus 512 zeros, so 515 writes three. Both
                // runs stop at total.
                int code = kgw.afdy(codeTable).zrh();
                if (code <= 256) {
                    lengthTable[pos++][1] = code;
                } else if (code <= 512) {
                    code -= 256;
                    while (code != 0 && pos < total) {
                        lengthTable[pos][1] = lengthTable[pos - 1][1];
                        pos++;
                        code--;
                    }
                } else {
                    code -= 512;
                    while (code != 0 && pos < total) {
                        lengthTable[pos++][1] = 0;
                        code--;
                    }
                }
            }
            // Row total mirrors row 35 of codeTable: length 0 with afdi, and afdy receives total
            // as the count.
            lengthTable[total][1] = 0;
            lengthTable[total][2] = tableSource.afdi;
            lengthTable = tableSource.afdy(lengthTable, total);
            StepRunner.alwg();
        } else {
            // Without tables, no length table is passed on; the bit width computed from total goes
            // to kgx instead.
            lengthTable = null;
            kgx.zqy(bits);
            kgx.zqz();
        }

        // These primary flags are gathered only to be passed to akjz. When hasCache is set,
        // kgx.zql is called with cacheSlot and a null record before the bitmap is built.
        bool hasCache = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int optionA = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int optionB = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int optionC = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool optionD = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int optionE = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int optionF = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int cacheSlot = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        if (hasCache) {
            kgx.zql(cacheSlot, (CacheRecord)null);
        }

        Bitmap2 bitmap = new Bitmap2(pga, pgb, kgx, kgw, kgy);
        bitmap.akjz(useTables, hasCache, tvz, optionA, total, lengthTable, bits, entries, optionB, optionC, optionD, optionE, optionF, firstTable, secondTable, thirdTable, fourthTable, fifthTable, sixthTable, seventhTable, eighthTable, cacheSlot, sequenceA, sequenceB, StepRunner);
        // In default mode the bitmap takes akjx from LengthProvider.mqf and is handed to
        // StepRunner.alwe. In alternate mode a container located through LengthProvider.mql
        // supplies the target Bitmap2, which absorbs this bitmap along with pgc, pgd and a flag
        // from pge.
        if (!useAlternate) {
            bitmap.akjx = LengthProvider.mqf();
            StepRunner.alwe(bitmap);
        } else {
            EntryContainer container = StepRunner.alwd(LengthProvider.mql());
            Bitmap2 target = container.sga();
            int flagValue = pge.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\0", key));
            target.akjz(bitmap, pgc, pgd, flagValue);
        }
        StepRunner.alwg();
    }

    /// <summary>
    /// Fills primaryFlags from two shorts via flagEncoder.pgm, and fills secondaryFlags from two
    /// more only when a primary flag asks for them. Otherwise secondaryFlags keeps its constructor
    /// state, which the main method's table choices then read.
    /// </summary>
    private void ReadFlags() {
        int key = 13;
        short[] primary = new short[2];
        StepRunner.alwe(primary);
        int flags = flagEncoder.pgm(primary);
        primaryFlags.setFlags(flags);
        bool hasSecondary = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\0ao`", key)) != 0;
        if (hasSecondary) {
            short[] secondary = new short[2];
            StepRunner.alwe(secondary);
            flags = flagEncoder.pgm(secondary);
            secondaryFlags.setFlags(flags);
        }
        bool refine = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int template = primaryFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("\0ao`", key));
        if (refine && template == 0) {
            // The four values come from khc in interleaved order A[0], B[0], A[1], B[1];
            // reordering these calls would swap the pairs.
            sequenceA[0] = khc();
            sequenceB[0] = khc();
            sequenceA[1] = khc();
            sequenceB[1] = khc();
        }
    }
}
