/// <summary>
/// Fills the per-code arrays of a LookupTables, indexed by byte code 0 to 255: mwl gets a glyph
/// index and mwm that glyph's id from the font's vyv() list. If the current run's xqe is above 1,
/// the reader seeks there and parses a code list or ranges, optionally with supplements. If xqe is
/// 0 or 1, a built-in id table is copied in and each id is matched back to a glyph.
/// </summary>
internal class TableDecoder
{
    private SubStreamReader reader;

    private PdfFont2 font;

    public TableDecoder(PdfFont2 font, SubStreamReader reader)
    {
        this.reader = reader;
        this.font = font;
    }

    public void DecodeTable(LookupTables tables)
    {
        // Glyph indices at or above this count are never stored.
        int glyphCount = font.GetCharMap().xpg().aldz();
        // 0 and 1 select built-in tables; a larger value such as 2000 is the stream position the
        // reader seeks to.
        if (font.GetCurrentRun().ainv().xqe > 1)
        {
            reader.Seek(font.GetCurrentRun().ainv().xqe);
            byte format = reader.ReadByte();
            // The low seven bits choose the layout, and the high bit, tested after the switch,
            // flags trailing supplement entries.
            byte tableFormat = (byte)(format & 0x7F);
            switch (tableFormat)
            {
                case 0:
                    {
                        byte codeCount = reader.ReadByte();
                        // The n-th code maps to glyph n, starting at 1, so glyph 0 is never
                        // assigned. Codes beyond glyphCount are still read so the reader reaches
                        // the supplement data.
                        for (int glyph = 1; glyph <= codeCount; glyph++)
                        {
                            byte code = reader.ReadByte();
                            if (glyph < glyphCount)
                            {
                                tables.mwl[code] = (ushort)glyph;
                                tables.mwm[code] = font.GetCharMap().xpi().vyv()[glyph];
                            }
                        }
                        break;
                    }
                case 1:
                    {
                        byte rangeCount = reader.ReadByte();
                        ushort glyph = 1;
                        for (int range = 0; range < rangeCount; range++)
                        {
                            byte firstCode = reader.ReadByte();
                            byte codesLeft = reader.ReadByte();
                            // A range covers codesLeft + 1 codes, and glyph keeps counting across
                            // ranges: (32, 2) then (65, 0) map codes 32 to 34 to glyphs 1 to 3 and
                            // code 65 to glyph 4. The 255 check drops codes pushed past a byte.
                            for (int offset = 0; offset < codesLeft + 1; offset++)
                            {
                                int code = firstCode + offset;
                                if (code <= 255 && glyph < glyphCount)
                                {
                                    tables.mwl[code] = glyph;
                                    tables.mwm[code] = font.GetCharMap().xpi().vyv()[glyph];
                                }
                                glyph = (ushort)(glyph + 1);
                            }
                        }
                        break;
                    }
            }

            if ((format & 0x80) != 0)
            {
                byte supplementCount = reader.ReadByte();
                for (int supplement = 0; supplement < supplementCount; supplement++)
                {
                    byte code = reader.ReadByte();
                    // A supplement sets the id directly, and mwl takes the first matching glyph,
                    // searching from 0. With no match, mwl keeps its earlier value.
                    ushort sid = reader.ReadUInt16BigEndian();
                    tables.mwm[code] = sid;
                    for (ushort glyph = 0; glyph < glyphCount; glyph = (ushort)(glyph + 1))
                    {
                        if (font.GetCharMap().xpi().vyv()[glyph] == sid)
                        {
                            tables.mwl[code] = glyph;
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            int predefined = (int)font.GetCurrentRun().ainv().xqe;
            switch (predefined)
            {
                case 0:
                    for (int code = 0; code <= 255; code++)
                    {
                        tables.mwm[code] = ServiceLocator.GetInstance().GetMetadata().kiu((byte)code);
                    }
                    break;
                case 1:
                    for (int code = 0; code <= 255; code++)
                    {
                        tables.mwm[code] = ServiceLocator.GetInstance().GetPatterns().kiu((byte)code);
                    }
                    break;
            }

            // Each nonzero id maps to the first glyph from 1 up with that id. An id with no
            // matching glyph clears both entries, so 0 marks an unmapped code.
            for (int code = 0; code <= 255; code++)
            {
                if (tables.mwm[code] == 0)
                {
                    continue;
                }
                bool found = false;
                for (ushort glyph = 1; glyph < glyphCount; glyph = (ushort)(glyph + 1))
                {
                    if (font.GetCharMap().xpi().vyv()[glyph] == tables.mwm[code])
                    {
                        tables.mwl[code] = glyph;
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    tables.mwl[code] = 0;
                    tables.mwm[code] = 0;
                }
            }
        }
    }
}
