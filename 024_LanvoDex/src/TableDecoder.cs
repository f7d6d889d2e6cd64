internal partial class TableDecoder
{
    /// <summary>
    /// Stream the encoding data is read from when the offset points into it; Decode moves its
    /// position with Seek.
    /// </summary>
    private BinaryStreamReader reader;

    public TableDecoder(FontInstance font, BinaryStreamReader reader)
    {
        this.reader = reader;
        ᜁ = font;
    }

    /// <summary>
    /// For byte codes 0 to 255, fills encoding.ᜀ with a glyph index and encoding.ᜁ with the value
    /// that ᜁ.Cmap().ᜃ().ᜀ() holds for that glyph. Only entries written by the chosen path change;
    /// the rest keep what the caller put there.
    /// </summary>
    public void Decode(sprὬ encoding)
    {
        int glyphCount = ᜁ.Cmap().ᜇ().ᜅ();
        long offset = ᜁ.PrimaryGlyph().ᜂ().ogr;

        // An offset of 0 or 1 selects one of two built-in 256-entry tables instead of reading the
        // stream; negative offsets match neither case and leave encoding.ᜁ as passed into the
        // lookup loop below.
        if (offset <= 1L)
        {
            switch ((int)offset)
            {
                case 0:
                    for (int code = 0; code <= 255; code++)
                    {
                        encoding.ᜁ[code] = sprឺ.ᜀ().ᜅ().ᜀ((byte)code);
                    }
                    break;
                case 1:
                    for (int code = 0; code <= 255; code++)
                    {
                        encoding.ᜁ[code] = sprឺ.ᜀ().ᜃ().ᜀ((byte)code);
                    }
                    break;
            }

            // Turns each nonzero value back into a glyph by linear search from glyph 1, so a value
            // shared by several glyphs maps to the lowest one; a value with no glyph clears both
            // entries to 0. Cost is up to 256 times glyphCount comparisons.
            for (int code = 0; code <= 255; code++)
            {
                if (encoding.ᜁ[code] == 0)
                {
                    continue;
                }

                bool found = false;
                for (ushort glyph = 1; glyph < glyphCount; glyph++)
                {
                    if (ᜁ.Cmap().ᜃ().ᜀ()[(int)glyph] == encoding.ᜁ[code])
                    {
                        encoding.ᜀ[code] = glyph;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    encoding.ᜀ[code] = 0;
                    encoding.ᜁ[code] = 0;
                }
            }
            return;
        }

        reader.Seek(offset);
        byte format = reader.ReadByte();

        // The low seven bits pick the layout; the top bit, tested after the switch, flags a
        // supplement list. An unknown layout writes nothing and leaves the stream just after the
        // format byte.
        switch ((byte)(format & 127))
        {
            case 0:
                {
                    byte codeCount = reader.ReadByte();
                    // Glyphs are numbered from 1 in read order, so the third code byte maps to
                    // glyph 3; the byte is still read when its glyph is out of range, keeping the
                    // stream in step.
                    for (int index = 1; index <= codeCount; index++)
                    {
                        byte glyph = (byte)index;
                        byte code = reader.ReadByte();
                        if (glyph < glyphCount)
                        {
                            encoding.ᜀ[(int)code] = glyph;
                            encoding.ᜁ[(int)code] = ᜁ.Cmap().ᜃ().ᜀ()[(int)glyph];
                        }
                    }
                    break;
                }
            case 1:
                {
                    byte rangeCount = reader.ReadByte();
                    ushort glyph = 1;
                    // Each range gives a first code and an extra count, covering left + 1 codes,
                    // and the glyph counter runs on across ranges: ranges (32, 2) then (65, 0)
                    // give codes 32 to 34 glyphs 1 to 3 and code 65 glyph 4. Codes past 255 are
                    // skipped but still use up a glyph.
                    for (int range = 0; range < rangeCount; range++)
                    {
                        byte first = reader.ReadByte();
                        byte left = reader.ReadByte();
                        for (int n = 0; n < left + 1; n++)
                        {
                            int code = first + n;
                            if (code <= 255 && glyph < glyphCount)
                            {
                                encoding.ᜀ[code] = glyph;
                                encoding.ᜁ[code] = ᜁ.Cmap().ᜃ().ᜀ()[(int)glyph];
                            }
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

        byte supplementCount = reader.ReadByte();
        for (int supplement = 0; supplement < supplementCount; supplement++)
        {
            byte code = reader.ReadByte();
            // Each supplement sets a code's value directly; its glyph is the first match searching
            // from glyph 0, and with no match ᜀ keeps its earlier entry.
            ushort sid = reader.ReadUInt16Primary();
            encoding.ᜁ[(int)code] = sid;
            for (ushort glyph = 0; glyph < glyphCount; glyph++)
            {
                if (ᜁ.Cmap().ᜃ().ᜀ()[(int)glyph] == sid)
                {
                    encoding.ᜀ[(int)code] = glyph;
                    break;
                }
            }
        }
    }
}
