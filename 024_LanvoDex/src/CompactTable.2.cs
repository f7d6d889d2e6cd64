internal partial class CompactTable : TableBase
{
    /// <summary>
    /// Before the base constructor sees the table, BuildTable filters it so that only codes ahead
    /// of the first supplementary key remain. The flags value is kept so Write can emit it again.
    /// </summary>
    public CompactTable(int platformId, int encodingId, TableBuilder table, int flags)
        : base(platformId, encodingId, BuildTable(table))
    {
        this.flags = flags;
    }

    public int Flags
    {
        get { return flags; }
    }

    /// <summary>
    /// Entries are copied in index order, and copying stops at the first key that
    /// CharConverter.IsSupplementary accepts. Every entry after that point is dropped as well, and
    /// an empty input gives an empty table.
    /// </summary>
    private static TableBuilder BuildTable(TableBuilder sparse)
    {
        var table = new TableBuilder();

        for (int i=0; i < sparse.Count(); i++)
        {
            var idx = sparse.KeyAt(i);
            if (CharConverter.IsSupplementary(idx))
            {
                break;
            }

            table.Add(idx, sparse.ValueAt(i));
        }

        return table;
    }

    /// <summary>
    /// Parses a format 4 segment mapping at the header's offset: the header words, then four
    /// parallel per-segment arrays, then the trailing glyph id array. Each segment is then expanded
    /// into single code-to-glyph entries.
    /// </summary>
    public static CompactTable Read(ByteReader br, TableHeader bt)
    {
        var table = new TableBuilder();

        br.BaseStream().Position = bt.Offset();
        // The first skipped word is the format. The three words skipped after segCountX2 are
        // searchRange, entrySelector and rangeShift, which Write recomputes from the entry count.
        br.ReadUInt16();
        int length = br.ReadUInt16();
        int flags = br.ReadUInt16();
        int segCountX2 = br.ReadUInt16();
        br.ReadUInt16();
        br.ReadUInt16();
        br.ReadUInt16();

        var segCount = segCountX2/2;

        var endCodes = ReadUInt16Array(br, segCount);
        // Reserved pad word that sits between the end code and start code arrays.
        br.ReadUInt16();
        var startCodes = ReadUInt16Array(br, segCount);
        var deltas = ReadInt16Array(br, segCount);
        var rangeOffsets = ReadUInt16Array(br, segCount);

        var dataEndOffset = (int)bt.Offset() + length;
        // The bytes left before the declared end form the glyph id array. A short declared length
        // gives a negative count, which is clamped to zero.
        var remainder = dataEndOffset - (int)br.BaseStream().Position;
        var valueCount = remainder/2;
        if (valueCount < 0)
        {
            valueCount = 0;
        }

        if (dataEndOffset + 4 <= br.BaseStream().Length)
        {
            valueCount += 2;
        }

        var glyphIds = ReadUInt16Array(br, valueCount);

        for (int i = 0; i < segCount; i++)
        {
            for (int code = startCodes[i]; code <= endCodes[i]; code++)
            {
                int glyph;

                // Code 0xFFFF belongs to the terminator segment and is mapped to glyph 0.
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (rangeOffsets[i] == 0)
                {
                    glyph = (code + deltas[i]) & 0xffff;
                    if (glyph == 65535)
                    {
                        glyph = 0;
                    }
                }
                else if (rangeOffsets[i] == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    // The range offset counts bytes from this segment's own slot in rangeOffsets.
                    // Halving it and subtracting the segCount - i slots still ahead lands in
                    // glyphIds. For example, segCount 3, i 1, offset 6, code two past start gives
                    // 3 + 2 - 3 + 1 = 3. An index outside the array reads as glyph 0.
                    var index = rangeOffsets[i]/2 + (code - startCodes[i]) - segCount + i;
                    glyph = (index >= 0 && index < glyphIds.Length) ? glyphIds[index] : 0;
                    if (glyph != 0)
                    {
                        // A nonzero glyph taken from the array still gets the segment delta added,
                        // wrapped to 16 bits.
                        glyph = (glyph + deltas[i]) & 0xffff;
                    }
                }

                table.SetValue(code, glyph);
            }
        }

        return new CompactTable(bt.PlatformId(), bt.EncodingId(), table, flags);
    }

    private static int[] ReadUInt16Array(ByteReader br, int length)
    {
        var output = new int[length];
        for (int i = 0; i < length; i++)
        {
            output[i] = br.ReadUInt16();
        }

        return output;
    }

    private static int[] ReadInt16Array(ByteReader br, int length)
    {
        var output = new int[length];
        for (int i = 0; i < length; i++)
        {
            output[i] = br.ReadInt16();
        }

        return output;
    }

    public override void Write(ByteWriter img)
    {
        img.WriteUInt16(4);

        // A 0xFFFF terminator segment is appended only when the table has no entry for that code.
        var usesTerminator = !GetTable().ContainsKey(0xffff);

        var codeCount = GetTable().Count() + (usesTerminator ? 1 : 0);

        // Every entry becomes its own one-code segment, so the segment count equals codeCount.
        var segCountX2 = codeCount * 2;

        // searchRange is twice the largest power of two not above codeCount. For example,
        // codeCount 5 gives 2<<2 = 8, entrySelector log2(4) = 2 and rangeShift 10 - 8 = 2.
        var searchRange = 2 << (int) System.Math.Floor(System.Math.Log(codeCount)/System.Math.Log(2d));
        var entrySelector = (int)(System.Math.Log(searchRange/2d)/System.Math.Log(2d));
        var rangeShift = 2*codeCount - searchRange;

        var endCodes = new int[codeCount];
        var startCodes = new int[codeCount];
        var deltas = new int[codeCount];
        var rangeOffsets = new int[codeCount];
        var glyphIds = new int[0];

        for (int i = 0; i < GetTable().Count(); i++)
        {
            var code = GetTable().KeyAt(i);
            var value = (int) GetTable().ValueAt(i);

            endCodes[i] = code;
            startCodes[i] = code;
            // Range offsets stay 0, so a reader computes code + delta mod 65536, which gives value
            // back.
            deltas[i] = value - code;
        }

        if (usesTerminator)
        {
            endCodes[codeCount - 1] = 0xffff;
            startCodes[codeCount - 1] = 0xffff;
            // A delta of -0xFFFF makes the terminator resolve to 0xFFFF - 0xFFFF = glyph 0.
            deltas[codeCount - 1] = -0xffff;
        }

        // The 16 bytes are seven header words plus the pad word. They are followed by four arrays
        // of segCountX2 bytes each, and glyphIds is empty.
        var length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        img.WriteUInt16(length);
        img.WriteUInt16(flags);
        img.WriteUInt16(segCountX2);
        img.WriteUInt16(searchRange);
        img.WriteUInt16(entrySelector);
        img.WriteUInt16(rangeShift);

        WriteArray(endCodes, img);
        img.WriteUInt16(0);
        WriteArray(startCodes, img);
        WriteArray(deltas, img);
        WriteArray(rangeOffsets, img);
        WriteArray(glyphIds, img);
    }

    private static void WriteArray(int[] values, ByteWriter img)
    {
        int l = values.Length;
        for (int j = 0; j < l; j++)
        {
            var v = values[j];
            img.WriteUInt16(v);
        }
    }
}
