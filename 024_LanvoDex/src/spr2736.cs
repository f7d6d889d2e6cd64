internal partial class PageLayoutLoader : RenderBase {
    /// <summary>
    /// The second argument is kept in buildObjectList and decides, at the end of decoding, whether
    /// the finished page is attached to another object's record or stored on its own.
    /// </summary>
    public PageLayoutLoader(DecodeContext A_0, bool A_1) : base(A_0) {
        flags = new FlagBank();
        extraFlags = new SecondaryFlagBank();
        firstPair = new short[2];
        secondPair = new short[2];
        codeTables = new CodeTables();
        codeLookup = new CodeLookup();
        allocator = new ArrayAllocator();
        buildObjectList = A_1;
    }
    /// <summary>
    /// Decodes one layout segment in a fixed order: flags, header, referred decoders, the optional
    /// code-length table, the placement parameters, and then the page record. The stream reads
    /// depend on that order, so moving any read shifts every later one.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c() {
        int key = 13;
        base.__n5feceb66ffc86f38d952786c();
        ReadFlags();
        short[] header = new short[4];
        hdk.adff(header);
        headerCode = codeLookup.lnp(header);
        int count = hdg.jfh();
        int[] ids = hdg.jfi();
        System.Collections.ArrayList tableDecoders = new System.Collections.ArrayList();
        System.Collections.ArrayList tileDecoders = new System.Collections.ArrayList();
        int tileCount = 0;
        // Only kind 0 decoders add tiles; their TileCount values are summed, so tileCount is the
        // total across all referred tile sets. Kinds other than 0 and 53 are skipped.
        for (int index = 0; index < count; index++) {
            DecoderBase decoder = hdk.adfj(ids[index]);
            int kind = decoder.hdg.jff();
            if (kind == 0) {
                tileDecoders.Add(decoder);
                tileCount += ((TileSetDecoder)(object)decoder).TileCount();
            } else if (kind == 53) {
                tableDecoders.Add(decoder);
            }
        }
        // codeBits is the smallest n with 2^n >= tileCount. For tileCount 5, size runs 1, 2, 4, 8,
        // so codeBits is 3. A tileCount of 0 or 1 gives 0.
        int codeBits = 0;
        for (long size = 1; size < tileCount; size <<= 1) {
            codeBits++;
        }
        int position = 0;
        // The tiles are copied in referral order into one array sized by the summed counts. If
        // GetTiles returns more entries than TileCount reported, the copy runs past the end.
        PageRecord[] tiles = new PageRecord[tileCount];
        foreach (DecoderBase decoder in tileDecoders) {
            if (decoder.hdg.jff() != 0) {
                continue;
            }
            PageRecord[] tileSet = ((TileSetDecoder)(object)decoder).GetTiles();
            for (int i = 0; i < tileSet.Length; i++) {
                tiles[position] = tileSet[i];
                position++;
            }
        }
        int[][] firstSizeTable = null;
        int[][] secondSizeTable = null;
        int[][] thirdSizeTable = null;
        int[][] firstWidthTable = null;
        int[][] secondWidthTable = null;
        int[][] firstHeightTable = null;
        int[][] secondHeightTable = null;
        int[][] sizeTable = null;
        // Each GetFlagValue call reads one named field from the already loaded flag banks. A
        // selection value with no matching branch leaves that table null.
        bool useTables = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (useTables) {
            int selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                firstSizeTable = codeTables.xny;
            } else if (selection == 1) {
                firstSizeTable = codeTables.xnz;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                secondSizeTable = codeTables.xoa;
            } else if (selection == 1) {
                secondSizeTable = codeTables.xob;
            } else if (selection == 2) {
                secondSizeTable = codeTables.xoc;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                thirdSizeTable = codeTables.xod;
            } else if (selection == 1) {
                thirdSizeTable = codeTables.xoe;
            } else if (selection == 2) {
                thirdSizeTable = codeTables.xof;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                firstWidthTable = codeTables.xog;
            } else if (selection == 1) {
                firstWidthTable = codeTables.xoh;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                secondWidthTable = codeTables.xog;
            } else if (selection == 1) {
                secondWidthTable = codeTables.xoh;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                firstHeightTable = codeTables.xog;
            } else if (selection == 1) {
                firstHeightTable = codeTables.xoh;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                secondHeightTable = codeTables.xog;
            } else if (selection == 1) {
                secondHeightTable = codeTables.xoh;
            }
            selection = extraFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            if (selection == 0) {
                sizeTable = codeTables.xnt;
            }
        }
        // The length table has 36 rows of four ints. Rows 0 to 35 are filled below, and row 35 is
        // the terminator passed to xoi.
        int[][] lengthTable = allocator.llv(36, 4);
        int[][] codeTable = allocator.llv(tileCount + 1, 4);
        if (useTables) {
            hdk.adfh();
            int symbol;
            // Each of the 32 literal symbols gets its own 4-bit value from the stream, in symbol
            // order.
            for (symbol = 0; symbol < 32; symbol++) {
                lengthTable[symbol] = new int[] { symbol, hdk.adfi(4), 0, 0 };
            }
            // Rows 32 to 34 use the values 259, 515 and 523 with third fields 2, 3 and 7. These
            // are the run codes that the loop below treats as repeats or zero runs.
            lengthTable[32] = new int[] { 259, hdk.adfi(4), 2, 0 };
            lengthTable[33] = new int[] { 515, hdk.adfi(4), 3, 0 };
            lengthTable[34] = new int[] { 523, hdk.adfi(4), 7, 0 };
            lengthTable[35] = new int[] { 0, 0, codeTables.xns };
            lengthTable = codeTables.xoi(lengthTable, 35);
            for (symbol = 0; symbol < tileCount; symbol++) {
                codeTable[symbol] = new int[] { symbol, 0, 0, 0 };
            }
            symbol = 0;
            // Each decoded value sets one or more tile code lengths. A value of 256 or less is
            // stored directly. A value from 257 to 512 repeats the previous length (value minus
            // 256) times, so 259 copies it 3 times. A value above 512 writes (value minus 512)
            // zeros, so 520 writes 8 zeros.
            while (symbol < tileCount) {
                int run = hdh.xoi(lengthTable).sxf();
                if (run <= 512) {
                    if (run <= 256) {
                        codeTable[symbol++][1] = run;
                    } else {
                        // A repeat at the first symbol has no previous length to copy, so the data
                        // is rejected.
                        if (symbol == 0) {
                            throw new System.IO.InvalidDataException();
                        }
                        run -= 256;
                        // A run that would pass tileCount is cut off there, so the loop always
                        // ends with exactly tileCount entries.
                        while (run != 0 && symbol < tileCount) {
                            codeTable[symbol][1] = codeTable[symbol - 1][1];
                            symbol++;
                            run--;
                        }
                    }
                } else {
                    run -= 512;
                    while (run != 0 && symbol < tileCount) {
                        codeTable[symbol++][1] = 0;
                        run--;
                    }
                }
            }
            // The extra row at index tileCount has length 0 and carries codeTables.xns, mirroring
            // row 35 of the length table. It is passed to xoi as the end marker.
            codeTable[tileCount][1] = 0;
            codeTable[tileCount][2] = codeTables.xns;
            codeTable = codeTables.xoi(codeTable, tileCount);
            hdk.adfh();
        } else {
            // Without tables there is no code table. Tile indices are instead handled through hdi
            // with the fixed width codeBits.
            codeTable = null;
            hdi.sww(codeBits);
            hdi.swx();
        }
        // These flag reads come after the table section, so the table selections above are not
        // affected by them.
        bool refine = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int stripSize = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int corner = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int combination = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        bool transposed = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int defaultPixel = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int spacing = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // Only refinement passes the template to hdi. When refine is false, hdi is left untouched.
        if (refine) {
            hdi.swj(template, (ByteSink)null);
        }
        PageRecord page = new PageRecord(lne, lnf, hdi, hdh, hdj);
        // acaj takes its arguments by position. The order here must match its parameter list
        // exactly, because many neighbouring parameters share a type and a swap would still
        // compile.
        page.acaj(useTables, refine, headerCode, stripSize, tileCount, codeTable, codeBits, tiles, corner, combination, transposed, defaultPixel, spacing, firstSizeTable, secondSizeTable, thirdSizeTable, firstWidthTable, secondWidthTable, firstHeightTable, secondHeightTable, sizeTable, template, firstPair, secondPair, hdk);
        // In the object-list case, the page is merged into the record of the object that hdg.jfj
        // identifies, using a value from lni. Otherwise the page gets hdg.jfd and is handed to hdk
        // directly.
        if (buildObjectList) {
            ObjectHandle handle = hdk.adfe(hdg.jfj());
            PageRecord target = handle.nbh();
            int value = lni.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
            target.acaj(page, lng, lnh, (long)value);
        } else {
            page.acah = hdg.jfd();
            hdk.adff(page);
        }
        hdk.adfh();
    }
    /// <summary>
    /// Reads the two-short flag word and turns it into bits for flags. A second word for extraFlags
    /// is read only when the matching flag is set. Otherwise extraFlags keeps whatever bits it
    /// already held.
    /// </summary>
    private void ReadFlags() {
        int key = 17;
        short[] raw = new short[2];
        hdk.adff(raw);
        int bits = codeLookup.lnq(raw);
        flags.setFlags(bits);
        bool hasExtraFlags = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        if (hasExtraFlags) {
            short[] extraRaw = new short[2];
            hdk.adff(extraRaw);
            bits = codeLookup.lnq(extraRaw);
            extraFlags.setFlags(bits);
        }
        bool refine = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key)) != 0;
        int template = flags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", key));
        // With refinement on and template 0, four values follow in interleaved order: first,
        // second, first, second. Reading them grouped by pair would swap the middle two.
        if (refine && template == 0) {
            firstPair[0] = hdn();
            secondPair[0] = hdn();
            firstPair[1] = hdn();
            secondPair[1] = hdn();
        }
    }
}
internal class PackedHeader : RecordBase {
    private short code;
    private bool flag;
    private uint offset;
    private short tag;
    public short Code {
        get { return code; }
        set { code = value; }
    }
    public bool Flag {
        get { return flag; }
        set { flag = value; }
    }
    public uint Offset {
        get { return offset; }
        set { offset = value; }
    }
    public short Tag {
        get { return tag; }
        set { tag = value; }
    }
    /// <summary>
    /// The first ushort packs a 12-bit code (0 to 4095) with the flag in bit 12, and its top three
    /// bits are dropped. For 5000, the code is 904 and the flag is true. Tag is the upper 12 bits
    /// of the last ushort, so 304 gives 19.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader A_0) {
        ushort num = A_0.ReadUInt16();
        code = (short)(num & 4095);
        flag = (num >> 12 & 1) == 1;
        offset = A_0.ReadUInt32();
        num = A_0.ReadUInt16();
        tag = (short)(num >> 4);
    }
    /// <summary>
    /// The code is written unmasked, so it must already lie in 0 to 4095 or it will corrupt the
    /// flag bit. Tag must fit in 12 bits, because its low four written bits are always zero.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter A_0) {
        ushort value = (ushort)(code | (flag ? 4096 : 0));
        A_0.Write(value);
        A_0.Write(offset);
        A_0.Write((ushort)(tag << 4));
    }
}
internal class ItemList2 : RecordBase {
    private System.Collections.ArrayList items;
    public System.Collections.ArrayList Items {
        get { return items; }
        set { items = value; }
    }
    /// <summary>
    /// A length prefix bounds the operation list. The bound is checked only before each operation,
    /// so an operation that crosses it is still read in full. Items are appended to the existing
    /// list, not replacing it.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader A_0) {
        int num = BinaryHelper.fim(A_0);
        long end = A_0.BaseStream.Position + num;
        while (A_0.BaseStream.Position < end) {
            SprmOperation operation = new SprmOperation();
            operation.__n19581e27de7ced00ff1ce50b(A_0);
            Items.Add(operation);
        }
    }
    /// <summary>
    /// The prefix is the sum of each operation's GetTotalSize, written before the operations
    /// themselves. A size that disagrees with the bytes actually written would misplace the bounds
    /// on re-reading.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter A_0) {
        int num = 0;
        foreach (SprmOperation operation in Items) {
            num += operation.GetTotalSize();
        }
        BinaryHelper.fik(A_0, num);
        foreach (SprmOperation operation in Items) {
            operation.__n19581e27de7ced00ff1ce50b(A_0);
        }
    }
    /// <summary>
    /// Equality is order-sensitive and element-wise, using each operation's own Equals.
    /// </summary>
    public override bool Equals2(object A_0) {
        ItemList2 other = A_0 as ItemList2;
        if (other == null) {
            return false;
        }
        if (Items.Count != other.Items.Count) {
            return false;
        }
        for (int num = 0; num < Items.Count; num++) {
            if (!Items[num].Equals(other.Items[num])) {
                return false;
            }
        }
        return true;
    }
    public ItemList2() {
        items = new System.Collections.ArrayList();
    }
}
internal class KeyedValueMap : KeyedBase {
    public KeyedValueMap(long A_0) : base(A_0) {
        // Both constructors pass 26 to fgy, so every instance is set up the same way whichever
        // constructor is used.
        fgy(26L);
    }
    public KeyedValueMap() {
        fgy(26L);
    }
    internal System.Collections.ArrayList Keys {
        get { return fgt; }
    }
    internal System.Collections.ArrayList Values {
        get { return fgv; }
    }
    protected override object ReadValue(System.IO.BinaryReader A_0) {
        return BinaryHelper.fil(A_0);
    }
    /// <summary>
    /// After reading a nested record, the stream is moved to the start plus fgx(). This makes each
    /// element occupy that fixed span however many bytes the record itself used.
    /// </summary>
    protected override object ReadElement(System.IO.BinaryReader A_0) {
        long position = A_0.BaseStream.Position;
        NestedRecord record = new NestedRecord();
        record.__n19581e27de7ced00ff1ce50b(A_0);
        A_0.BaseStream.Position = position + fgx();
        return record;
    }
    protected override void WriteValue(System.IO.BinaryWriter A_0, object A_1) {
        BinaryHelper.fik(A_0, (long)A_1);
    }
    /// <summary>
    /// Short records are zero-padded up to 22 bytes. Longer records are written in full with no
    /// truncation.
    /// </summary>
    protected override void WriteElement(System.IO.BinaryWriter A_0, object A_1) {
        long position = A_0.BaseStream.Position;
        NestedRecord record = (NestedRecord)A_1;
        record.__n19581e27de7ced00ff1ce50b(A_0);
        long written = A_0.BaseStream.Position - position;
        if (written < 22L) {
            A_0.Write(new byte[22L - written]);
        }
    }
    /// <summary>
    /// Searches linearly and returns the first matching key. Each key is unboxed as long, so a key
    /// stored as any other boxed type throws InvalidCastException. The result is null when the key
    /// is absent or the value is not a NestedRecord.
    /// </summary>
    internal NestedRecord FindByKey(long A_0) {
        int index = -1;
        for (int num = 0; num < fgt.Count; num++) {
            if ((long)fgt[num] == A_0) {
                index = num;
                break;
            }
        }
        if (index == -1) {
            return null;
        }
        return Values[index] as NestedRecord;
    }
}
