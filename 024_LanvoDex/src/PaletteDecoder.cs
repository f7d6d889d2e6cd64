/// <summary>
/// Fills the two 256-entry tables of a caller's ConversionTables from a font: ForwardTable maps a
/// character code to a glyph index, and ReverseTable maps it to the value the font's yqc() array
/// holds for that glyph. When the descriptor's aara value exceeds 1, it is passed to reader.yps and
/// a custom encoding is then parsed from the reader. Otherwise, 0 or 1 selects one of two built-in
/// EncodingTables sets, and each code is matched back to a glyph by searching yqc(). The tables are
/// written into without being cleared first.
/// </summary>
internal class PaletteDecoder
{
    private DataReader reader;
    private TrueTypeFont2 font;

    public PaletteDecoder(TrueTypeFont2 font, DataReader reader)
    {
        this.reader = reader;
        this.font = font;
    }

    public void ReadPalette(ConversionTables tables)
    {
        // glyphCount bounds every glyph index stored below, so an index at or past it is never
        // written.
        int glyphCount = font.Program().aaqc().aqdv();

        if (font.Descriptor().amze().aara > 1L)
        {
            reader.yps(font.Descriptor().amze().aara);
            byte format = reader.ypw();
            // The low seven bits pick the layout: 0 is an explicit code list and 1 is a set of
            // ranges. The high bit, tested after the switch, marks supplementary entries. Any
            // other layout writes nothing here but still reaches the supplement check.
            byte nMarkData = (byte)(format & 0x7f);
            switch (nMarkData)
            {
                case 0:
                {
                    byte codeCount = reader.ypw();
                    // Glyph numbering starts at 1, so the n-th code byte maps to glyph n. A code
                    // whose glyph would be at or past glyphCount is still read but not stored.
                    for (int code = 1; code <= codeCount; code++)
                    {
                        byte charCode = reader.ypw();
                        if (code < glyphCount)
                        {
                            tables.ForwardTable[charCode] = (ushort)code;
                            tables.ReverseTable[charCode] = font.Program().aaqe().yqc()[code];
                        }
                    }
                    break;
                }
                case 1:
                {
                    byte rangeCount = reader.ypw();
                    ushort glyph = 1;
                    for (int range = 0; range < rangeCount; range++)
                    {
                        byte nStart = reader.ypw();
                        byte nCount = reader.ypw();
                        // Each range covers nCount + 1 codes starting at nStart. For example,
                        // nStart 65 with nCount 2 assigns codes 65, 66 and 67 to the next three
                        // glyphs. The glyph counter carries over between ranges and still advances
                        // for skipped codes, including codes above 255.
                        for (int nCurrent = 0; nCurrent < nCount + 1; nCurrent++)
                        {
                            int charCode = nStart + nCurrent;
                            if (charCode <= 255 && glyph < glyphCount)
                            {
                                tables.ForwardTable[charCode] = glyph;
                                tables.ReverseTable[charCode] = font.Program().aaqe().yqc()[glyph];
                            }
                            glyph++;
                        }
                    }
                    break;
                }
            }

            if ((format & 0x80) != 0)
            {
                byte supplementCount = reader.ypw();
                for (int supplement = 0; supplement < supplementCount; supplement++)
                {
                    byte charCode = reader.ypw();
                    // Each supplement stores its 16-bit value in ReverseTable and then searches
                    // from glyph 0 for the first glyph with a matching yqc() entry. If none
                    // matches, ForwardTable keeps whatever value it already held.
                    ushort name = reader.ypx();
                    tables.ReverseTable[charCode] = name;

                    for (ushort glyph = 0; glyph < glyphCount; glyph++)
                    {
                        if (font.Program().aaqe().yqc()[glyph] == name)
                        {
                            tables.ForwardTable[charCode] = glyph;
                            break;
                        }
                    }
                }
            }

            return;
        }

        // For values other than 0 and 1, nothing is filled here, so the matching loop below only
        // sees what ReverseTable already held.
        switch ((int)font.Descriptor().amze().aara)
        {
            case 0:
                for (int code = 0; code <= 255; code++)
                {
                    tables.ReverseTable[code] = EncodingTables.aevy().aewd().lsn((byte)code);
                }
                break;
            case 1:
                for (int code = 0; code <= 255; code++)
                {
                    tables.ReverseTable[code] = EncodingTables.aevy().aewc().lsn((byte)code);
                }
                break;
        }

        for (int code = 0; code <= 255; code++)
        {
            // A zero ReverseTable entry counts as unmapped and is skipped.
            if (tables.ReverseTable[code] == 0)
            {
                continue;
            }

            bool found = false;
            // The search starts at glyph 1, so glyph 0 is never matched here. A code with no
            // matching glyph is reset to 0 in both tables.
            for (ushort glyph = 1; glyph < glyphCount; glyph++)
            {
                if (font.Program().aaqe().yqc()[glyph] == tables.ReverseTable[code])
                {
                    tables.ForwardTable[code] = glyph;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                tables.ForwardTable[code] = 0;
                tables.ReverseTable[code] = 0;
            }
        }
    }
}
