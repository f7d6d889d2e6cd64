/*
 * Loads a font face from a font source by choosing one of its files, reading the table directory
 * at the start of the font data, and then reading each recognised table. Load opens its own reader
 * over the chosen file and disposes it. LoadWithOptions reads from a reader the caller supplies
 * and leaves it open. Both store the source, select the file and then parse, keeping the chosen
 * file and the resulting face in instance fields, so one parser serves one load at a time. Table
 * constructors come from a static, tag-keyed factory map built on first use.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class FontTableParser : IFontLoader {
    /// <summary>
    /// Maps a table tag to a constructor that takes the shared chain link, checksum, offset and
    /// length; it stays null until TableFactories fills it.
    /// </summary>
    private static Dictionary<string, Func<ChainLink, uint, uint, uint, FontTable3>> tableFactories;
    private ResourceFile file;
    private FontSource source;
    private TrueTypeFontFace face;

    public FontTableParser() {
    }

    /// <summary>
    /// Under Tolerant strictness a short read is swallowed and whatever face holds is returned,
    /// which is null on a fresh parser if reading stopped before the face was built.
    /// ParseAbortException passes through unwrapped, and every other failure is wrapped in
    /// FontFormatException.
    /// </summary>
    public IFontFace Load(FontSource fontSource) {
        try {
            source = fontSource;
            SelectFile();
            ParseFile();
        } catch (EndOfStreamException e) {
            if (ParserOptions.Current().Strictness() != ParserOptions.ParsingStrictness.Tolerant) {
                throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), e);
            }
        } catch (ParseAbortException) {
            throw;
        } catch (Exception e) {
            throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), e);
        }
        return face;
    }

    /// <summary>
    /// Error handling is the same as in Load, but tables are read from the caller's reader, which
    /// this method never disposes.
    /// </summary>
    public IFontFace LoadWithOptions(FontSource fontSource, BigEndianReader reader) {
        try {
            source = fontSource;
            SelectFile();
            ParseFrom(reader);
        } catch (EndOfStreamException e) {
            if (ParserOptions.Current().Strictness() != ParserOptions.ParsingStrictness.Tolerant) {
                throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), e);
            }
        } catch (ParseAbortException) {
            throw;
        } catch (Exception e) {
            throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14), e);
        }
        return face;
    }

    private void SelectFile() {
        if (source == null) {
            throw new MissingTableException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
        // A lone file without an extension is taken as the font data as it is.
        if (source.Files().Length == 1 && source.Files()[0].Extension() == null) {
            file = source.Files()[0];
        } else {
            // The loop runs from the last file to the first and overwrites file on each match, so
            // the lowest-indexed file with one of the three accepted extensions wins; for files
            // [a.txt, b.ttf, c.otf] it ends on b.ttf.
            for (int i = source.Files().Length - 1; i >= 0; i--) {
                if (source.Files()[i].Extension() == SharedRegistry.Context().OpenTypeExtension()
                    || source.Files()[i].Extension() == SharedRegistry.Context().TrueTypeExtension()
                    || source.Files()[i].Extension() == SharedRegistry.Context().CollectionExtension()) {
                    file = source.Files()[i];
                }
            }
        }
        // This is reached when no file matched, and on a fresh parser an empty file list ends here
        // too.
        if (file == null) {
            throw new UnsupportedFontException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
    }

    private void ParseFile() {
        // The using block disposes the reader even when a table read throws.
        using (BigEndianReader reader = new BigEndianReader(file.Source())) {
            ParseTables(reader);
        }
    }

    private void ParseFrom(BigEndianReader reader) {
        ParseTables(reader);
    }

    private static Dictionary<string, Func<ChainLink, uint, uint, uint, FontTable3>> TableFactories() {
        // The map is built once on the first call and reused afterwards; the capacity of 15
        // matches the number of entries added.
        if (tableFactories == null) {
            Dictionary<string, Func<ChainLink, uint, uint, uint, FontTable3>> factories = new Dictionary<string, Func<ChainLink, uint, uint, uint, FontTable3>>(15);
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new NameTable4(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new MaxpTable2(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new HeadTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new GlyphTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new LocaTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new CmapTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new HheaFontTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new HorizontalMetricsTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new FontSubset(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new KernTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new CffTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new ImageStreamWriter(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new FontProgramTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new PrepTable(d, c, o, l));
            factories.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), (d, c, o, l) => new OS2Table(d, c, o, l));
            tableFactories = factories;
        }
        return tableFactories;
    }

    private void ParseTables(BigEndianReader reader) {
        TrueTypeFont font = TrueTypeFont.Create();
        // Every table object shares this one ChainLink, which ties the chosen file to the font
        // being built.
        ChainLink data = new ChainLink(file, font);
        // The reader is positioned at file.Length() before the header is read.
        reader.Seek(file.Length());
        // The header is one 32-bit value followed by four 16-bit values, read in argument order,
        // which is the layout of a TrueType offset table; NumTables then bounds the directory
        // loop.
        font.SetHeader(new HeaderRecord(reader.ReadUInt32(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()));
        for (int i = 0; i < font.Header().NumTables(); i++) {
            // Each directory entry is 16 bytes: a 4-character tag, then the checksum, offset and
            // length.
            string tag = reader.ReadAscii(4);
            uint checksum = reader.ReadUInt32();
            uint offset = reader.ReadUInt32();
            uint length = reader.ReadUInt32();
            Func<ChainLink, uint, uint, uint, FontTable3> factory;
            // The tag is lower-cased and trimmed before lookup, and an entry whose tag is not in
            // the map gets no table object.
            if (TableFactories().TryGetValue(tag.ToLower().Trim(), out factory)) {
                font.AddTable(factory(data, checksum, offset, length));
            }
        }
        // Head and the maximum profile are loaded before the location table because LocaTable
        // parsing reads the glyph count and index format from them; calls without the flag treat
        // the table as required.
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Head(), reader);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Naming(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.MaxProfile(), reader);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Postscript(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.OS2(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.HorizontalHeader(), reader);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.HorizontalMetrics(), reader);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Kerning(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.CharacterMap(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Locations(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Glyphs(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.FontProgram(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.ControlValues(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.ControlProgram(), reader, false);
        LoadTable(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), font.Cff(), reader, false);
        // The face is built only after every table load has either succeeded or been tolerated.
        face = new TrueTypeFontFace(source, font);
        NameTable4 naming = face.Font().Naming();
        // Name fields stay unset when the font has no naming table.
        if (naming != null) {
            face.SetFullName(naming.GetName(NameTable4.NameID.FullName));
            face.SetLocalizedFullNames(naming.GetLocalizedNames(NameTable4.NameID.FullName));
            face.SetLocalizedPostScriptNames(naming.GetLocalizedNames(NameTable4.NameID.PostScriptName));
            face.SetFamilyName(naming.GetName(NameTable4.NameID.FamilyName));
            face.SetSubfamilyName(naming.GetName(NameTable4.NameID.SubfamilyName));
        }
    }

    private void LoadTable(string name, FontTable3 table, BigEndianReader reader) {
        LoadTable(name, table, reader, true);
    }

    /// <summary>
    /// A table is read only when it exists and its Length is below the reader's length; otherwise a
    /// required table raises FontTableException and an optional one is skipped without error.
    /// </summary>
    private void LoadTable(string name, FontTable3 table, BigEndianReader reader, bool required) {
        if (table != null && table.Length < reader.Length) {
            try {
                // The position is saved and restored so that each table read leaves the reader
                // where the directory parse left it, however far Read2 moved it.
                long position = reader.Position;
                table.Read2(reader);
                reader.Seek(position);
            } catch (EndOfStreamException e) {
                // In Tolerant mode a truncated table is kept as far as it was read, and loading
                // goes on with the next table.
                if (ParserOptions.Current().Strictness() != ParserOptions.ParsingStrictness.Tolerant) {
                    throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), e);
                }
            } catch (Exception e) {
                // Any other failure is wrapped with the table name formatted into the message.
                throw new FontTableException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), name), e);
            }
        } else if (required) {
            if (table != null) {
                throw new FontTableException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), name));
            }
            throw new FontTableException(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), name));
        }
    }
}
