/// <summary>
/// Fills a sink with GlyphCodes, which maps each glyph index to a code, and with CodeToGlyph, its
/// reverse. The glyph count comes from the font's max profile. The top dictionary's charset offset
/// picks the source of the codes: one of three predefined lookups, or charset data that the reader
/// seeks to.
/// </summary>
internal class GlyphTableBuilder
{
    private OffsetStreamReader reader;
    private TrueTypeFont font;

    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphTableBuilder"/> class.
    /// </summary>
    /// <param name="font">The file.</param>
    /// <param name="reader">The info.</param>
    public GlyphTableBuilder(TrueTypeFont font, OffsetStreamReader reader)
    {
        this.reader = reader;
        this.font = font;
    }

    /// <summary>
    /// Builds the glyph and code tables.
    /// </summary>
    /// <param name="sink">The tables to fill.</param>
    public void BuildTables(TableSink sink)
    {
        int glyphCount = this.font.CharMap.GetMaxProfile().GetGlyphCount();
        sink.GlyphCodes = new ushort[glyphCount];

        // Offsets 0 to 2 select a predefined lookup instead of a stream position, and glyph i
        // takes the lookup result for i.
        if (this.font.SourceFont.GetTopDict().CharsetOffset <= 2)
        {
            int predefined = (int)this.font.SourceFont.GetTopDict().CharsetOffset;
            switch (predefined)
            {
                case 0:
                    {
                        for (int i = 0; i < glyphCount; i++)
                            sink.GlyphCodes[i] = ServiceLocator.Instance.Colors.Lookup((byte)i);
                        break;
                    }
                case 1:
                    {
                        for (int i = 0; i < glyphCount; i++)
                            sink.GlyphCodes[i] = ServiceLocator.Instance.Styles.Lookup((byte)i);
                        break;
                    }
                case 2:
                    {
                        for (int i = 0; i < glyphCount; i++)
                            sink.GlyphCodes[i] = ServiceLocator.Instance.Fonts.Lookup((byte)i);
                        break;
                    }
                // An unrecognized offset leaves every glyph code at zero.
                default:
                    {
                        break;
                    }
            }
        }
        else
        {
            this.reader.Seek(this.font.SourceFont.GetTopDict().CharsetOffset);

            byte format = this.reader.ReadByte();
            switch (format)
            {
                case 0:
                    {
                        // Format 0 lists one code per glyph starting at glyph 1, so glyph 0 keeps
                        // code 0.
                        for (int i = 1; i < glyphCount; i++)
                            sink.GlyphCodes[i] = this.reader.ReadUInt16();
                        break;
                    }
                case 1:
                case 2:
                    {
                        // Formats 1 and 2 store ranges: a first code, then a count of further
                        // codes that is one byte in format 1 and two bytes in format 2.
                        int index = 1;
                        while (index < glyphCount)
                        {
                            ushort first = this.reader.ReadUInt16Buffered();
                            int left;
                            if (format != 1)
                                left = this.reader.ReadUInt16Buffered();
                            else
                                left = this.reader.ReadByte();

                            // A range covers left + 1 glyphs and stops early at glyphCount; for
                            // example first 5 and left 2 at glyph 1 give glyphs 1, 2 and 3 the
                            // codes 5, 6 and 7.
                            for (int j = 0; index < glyphCount && j <= left; j++)
                            {
                                sink.GlyphCodes[index] = first;
                                index++;
                                first++;
                            }
                        }
                        break;
                    }
                // An unrecognized format leaves every glyph code at zero.
                default:
                    {
                        break;
                    }
            }
        }

        ushort maxCode = 0;
        for (int i = 0; i < glyphCount; i++)
        {
            if (sink.GlyphCodes[i] > maxCode)
                maxCode = sink.GlyphCodes[i];
        }

        // The table is one longer than the largest code so that this code is a valid index; codes
        // 0, 5, 6, 7 give length 8.
        maxCode++;
        sink.CodeToGlyph = new ushort[maxCode];

        // Codes that no glyph uses map to glyph 0.
        for (int i = 0; i < maxCode; i++)
            sink.CodeToGlyph[i] = 0;

        // If two glyphs share a code, the later glyph index wins.
        for (int i = 0; i < glyphCount; i++)
            sink.CodeToGlyph[sink.GlyphCodes[i]] = (ushort)i;
    }
}
