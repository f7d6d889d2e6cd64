/// <summary>
/// Fills indexes 0 to 255 of a CharacterMap's nwr array with a per-code value and its nwq array
/// with the glyph whose entry in font.ajrh().yrt().xbo() equals that value. When
/// font.ajrk().ajqn().ysp is at most 1, it picks one of two tables from EncodingProvider; otherwise
/// it is an offset to seek in the shared SubStreamReader. At that offset a format byte, the code
/// data and an optional supplement list are read, in that order.
/// </summary>
internal class CompactFontEncodingReader
{
    private SubStreamReader reader;
    private FontProgram font;

    public CompactFontEncodingReader(FontProgram font, SubStreamReader reader)
    {
        this.reader = reader;
        this.font = font;
    }

    public void LoadSubset(CharacterMap map)
    {
        // Glyph indexes written below stay under this count, and entries that would reach it are
        // skipped.
        int glyphCount = font.ajrh().yrr().amgs();
        if (font.ajrk().ajqn().ysp <= 1L)
        {
            int encodingId = (int)font.ajrk().ajqn().ysp;
            switch (encodingId)
            {
                case 0:
                    for (int code = 0; code <= 255; code++)
                    {
                        map.nwr[code] = EncodingProvider.acoi().acon().llm((byte)code);
                    }
                    break;
                case 1:
                    for (int code = 0; code <= 255; code++)
                    {
                        map.nwr[code] = EncodingProvider.acoi().acom().llm((byte)code);
                    }
                    break;
            }
            // Each filled code is resolved by a linear search, and codes whose value is 0 are left
            // as they are. The search starts at glyph 1, so glyph 0 is never matched here.
            for (int code = 0; code <= 255; code++)
            {
                if (map.nwr[code] == 0)
                {
                    continue;
                }
                bool found = false;
                for (ushort glyph = 1; glyph < glyphCount; glyph++)
                {
                    if (font.ajrh().yrt().xbo()[glyph] == map.nwr[code])
                    {
                        map.nwq[code] = glyph;
                        found = true;
                        break;
                    }
                }
                // With no matching glyph, both entries are cleared, so the code maps to nothing.
                if (!found)
                {
                    map.nwq[code] = 0;
                    map.nwr[code] = 0;
                }
            }
            return;
        }

        reader.Seek(font.ajrk().ajqn().ysp);
        byte format = reader.ReadUInt8();
        // The low seven bits select the layout, and the high bit, tested only after the layout is
        // read, flags a supplement list.
        switch (format & 0x7F)
        {
            case 0:
            {
                byte codeCount = reader.ReadUInt8();
                // The i-th code byte maps to glyph i, counting from 1. Bytes past the glyph count
                // are still read so the stream stays aligned for the supplements.
                for (int index = 1; index <= codeCount; index++)
                {
                    byte code = reader.ReadUInt8();
                    if (index < glyphCount)
                    {
                        map.nwq[code] = (ushort)index;
                        map.nwr[code] = font.ajrh().yrt().xbo()[index];
                    }
                }
                break;
            }
            case 1:
            {
                byte rangeCount = reader.ReadUInt8();
                ushort glyph = 1;
                for (int range = 0; range < rangeCount; range++)
                {
                    byte first = reader.ReadUInt8();
                    // left counts the codes after first. For example, first 65 and left 2 cover
                    // codes 65, 66 and 67 with three consecutive glyphs.
                    byte left = reader.ReadUInt8();
                    for (int offset = 0; offset < left + 1; offset++)
                    {
                        int code = first + offset;
                        if (code <= 255 && glyph < glyphCount)
                        {
                            map.nwq[code] = glyph;
                            map.nwr[code] = font.ajrh().yrt().xbo()[glyph];
                        }
                        // The glyph advances even when a code is skipped, so later ranges keep
                        // their own glyphs.
                        glyph++;
                    }
                }
                break;
            }
        }

        if ((format & 128) == 0)
        {
            return;
        }
        byte supplementCount = reader.ReadUInt8();
        for (int index = 0; index < supplementCount; index++)
        {
            byte code = reader.ReadUInt8();
            // The value is stored even if no glyph matches, and nwq then keeps whatever it held
            // before.
            ushort sid = reader.ReadUInt16BigEndian();
            map.nwr[code] = sid;
            for (ushort glyph = 0; glyph < glyphCount; glyph++)
            {
                if (font.ajrh().yrt().xbo()[glyph] == sid)
                {
                    map.nwq[code] = glyph;
                    break;
                }
            }
        }
    }
}
