internal partial class SegmentTableRecord : Record {
    /// <summary>
    /// Reads a table laid out like a TrueType cmap: version 0, a subtable count, then per subtable
    /// two ids and an offset relative to tableStart. Only the first entry with afhg 3 and afhh 0 or
    /// 1 whose subtable has format 4 is loaded; any other is skipped by seeking back to
    /// returnPosition. If none qualifies an InvalidOperationException is thrown.
    /// </summary>
    internal SegmentTableRecord(EndianReader reader) {
        int tableStart = (int)reader.afjp().Position;
        int version = reader.afjt();
        if (version != 0) {
            throw new System.InvalidOperationException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
        }
        int subtableCount = reader.afjt();
        for (int subtable = 0; subtable < subtableCount; ++subtable) {
            // afhg and afhh keep the matched entry's values, which WriteContent writes back.
            afhg = reader.afjt();
            afhh = reader.afjt();
            int offset = reader.afjq();
            if (afhg != 3) {
                continue;
            }
            if (afhh != 1 && afhh != 0) {
                continue;
            }
            int returnPosition = (int)reader.afjp().Position;
            int subtablePosition = tableStart + offset;
            reader.afjp().Position = subtablePosition;
            int format = reader.afjt();
            if (format != 4) {
                reader.afjp().Position = returnPosition;
                continue;
            }
            // Seeking back to subtablePosition lets ReadSegmentTable re-read and re-check the
            // format value itself.
            reader.afjp().Position = subtablePosition;
            ReadSegmentTable(reader);
            return;
        }
        throw new System.InvalidOperationException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
    }
    private void ReadSegmentTable(EndianReader reader) {
        int start = (int)reader.afjp().Position;
        int format = reader.afjt();
        if (format != 4) {
            throw new System.InvalidOperationException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 9));
        }
        int length = reader.afjt();
        afhi = reader.afjt();
        afhj = reader.afjt();
        afhk = reader.afjt();
        afhl = reader.afjt();
        afhm = reader.afjt();
        // afhj is twice the segment count, so 8 gives 4 entries per array.
        int segmentCount = afhj / 2;
        afhn = ReadUnsignedArray(reader, segmentCount);
        // The value between the first two arrays is read and discarded; WriteSegmentTable writes 0
        // in its place.
        reader.afjt();
        afho = ReadUnsignedArray(reader, segmentCount);
        afhp = ReadSignedArray(reader, segmentCount);
        afhq = ReadUnsignedArray(reader, segmentCount);
        // The rest of the declared length is read as afhr entries; e.g. start 100, length 64 and
        // position 140 leave 24 bytes, 12 entries. Two extra entries are read when at least four
        // bytes follow the declared end.
        int end = start + length;
        int remaining = end - (int)reader.afjp().Position;
        int glyphCount = remaining > 0 ? remaining / 2 : 0;
        if (end + 4 <= reader.afjp().Length) {
            glyphCount += 2;
        }
        afhr = ReadUnsignedArray(reader, glyphCount);
    }
    internal LookupResult ResolveName(ColorPalette2 palette, string fontName) {
        LookupResult result = new LookupResult();
        int segmentCount = afhn.Length;
        for (int segment = 0; segment < segmentCount; segment++) {
            // Each segment covers codes afho through afhn inclusive, and every code yields one
            // FormatRun.
            for (int code = afho[segment]; code <= afhn[segment]; code++) {
                int glyph;
                if (code == 65535) {
                    glyph = 0;
                }
                else {
                    int rangeOffset = afhq[segment];
                    // With no range offset the glyph is code plus afhp wrapped to 16 bits, e.g.
                    // code 65 with delta -29 gives 36; a result of 65535 becomes 0.
                    if (rangeOffset == 0) {
                        glyph = code + afhp[segment] & 65535;
                        if (glyph == 65535) {
                            glyph = 0;
                        }
                    }
                    else if (rangeOffset == 65535) {
                        glyph = 0;
                    }
                    else {
                        int delta = code - afho[segment];
                        // The offset counts from this segment's afhq entry, so subtracting the
                        // entries still ahead of afhr (segmentCount - segment) lands in afhr; e.g.
                        // 4 segments, segment 1, offset 8, delta 2 give 4 + 2 - 4 + 1 = 3. Indexes
                        // outside afhr give glyph 0.
                        int index = afhq[segment] / 2 + delta - segmentCount + segment;
                        if (index >= 0 && index < afhr.Length) {
                            glyph = afhr[index];
                            if (glyph != 0) {
                                glyph = glyph + afhp[segment] & 65535;
                            }
                        }
                        else {
                            glyph = 0;
                        }
                    }
                }
                CellStyle style = palette.amsh(glyph);
                long charCode = code;
                // For palettes with fewer than 255 entries, codes above 61440 keep only their low
                // 12 bits, e.g. 61505 becomes 65.
                if (palette.amsf.Length < 255 && code > 61440 && code != 65535) {
                    charCode &= 4095L;
                }
                FormatRun run = new FormatRun((char)charCode, glyph, style.acpn, style.acpo);
                result.ayci(run);
                // Runs whose affk is 0 go to aycj as well as ayci.
                if (run.affk() == 0) {
                    result.aycj(run);
                }
            }
        }
        return result;
    }
    internal void InitializeTables(GlyphMap map) {
        // The map's last entry must pair code 65535 with glyph 0, otherwise an
        // InvalidOperationException is thrown.
        int last = map.wsv() - 1;
        if (map.wsy(last) != 65535) {
            throw new System.InvalidOperationException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
        }
        if ((int)map.wsv(last) != 0) {
            throw new System.InvalidOperationException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
        }
        int segmentCount = map.wsv();
        afhj = segmentCount * 2;
        // Search fields follow from the segment count: 5 segments give afhk = 2 << 2 = 8, afhl =
        // log2(4) = 2 and afhm = 10 - 8 = 2.
        afhk = 2 << (int)System.Math.Floor(System.Math.Log(segmentCount) / System.Math.Log(2));
        afhl = (int)(System.Math.Log(afhk / 2d) / System.Math.Log(2));
        afhm = 2 * segmentCount - afhk;
        afhn = new int[segmentCount];
        afho = new int[segmentCount];
        afhp = new int[segmentCount];
        afhq = new int[segmentCount];
        afhr = new int[0];
        // Each map entry becomes a one-code segment mapped by its delta alone, so afhq stays all
        // zero and afhr empty.
        for (int index = 0; index < map.wsv(); index++) {
            int code = map.wsy(index);
            int glyph = (int)map.wsv(index);
            afhn[index] = code;
            afho[index] = code;
            afhp[index] = glyph - code;
        }
    }
    internal override void WriteContent(RecordWriter7 writer) {
        // Writes version 0, one subtable, the stored ids and offset 12; since the reader adds this
        // offset to the table start, it must equal the bytes written before WriteSegmentTable.
        writer.afjm(0);
        writer.afjm(1);
        writer.afjm(afhg);
        writer.afjm(afhh);
        writer.afjm(12u);
        WriteSegmentTable(writer);
    }
    private void WriteSegmentTable(RecordWriter7 writer) {
        writer.afjm(4);
        // Length counts 16 bytes of header and padding, four arrays of afhj bytes each and two
        // bytes per afhr entry; 5 segments with empty afhr give 16 + 40 = 56.
        int length = 16 + afhj * 4 + afhr.Length * 2;
        writer.afjm(length);
        writer.afjm(afhi);
        writer.afjm(afhj);
        writer.afjm(afhk);
        writer.afjm(afhl);
        writer.afjm(afhm);
        // The write order mirrors ReadSegmentTable, so a written table reads back field for field.
        WriteArray(afhn, writer);
        writer.afjm(0);
        WriteArray(afho, writer);
        WriteArray(afhp, writer);
        WriteArray(afhq, writer);
        WriteArray(afhr, writer);
    }
    private static int[] ReadUnsignedArray(EndianReader reader, int count) {
        int[] values = new int[count];
        for (int index = 0; index < count; index++) {
            values[index] = reader.afjt();
        }
        return values;
    }
    /// <summary>
    /// Read through afjs, unlike the other arrays, so afhp values may be negative.
    /// </summary>
    private static int[] ReadSignedArray(EndianReader reader, int count) {
        int[] values = new int[count];
        for (int index = 0; index < count; index++) {
            values[index] = reader.afjs();
        }
        return values;
    }
    private static void WriteArray(int[] values, RecordWriter7 writer) {
        foreach (int value in values) {
            writer.afjm(value);
        }
    }
}
