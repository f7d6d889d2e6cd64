/*
 * Loads a font face from a group of resource files. It sorts the files by extension into outline
 * and metrics roles, chooses the kind of font object to build, then reads each chosen file whole
 * into a shared payload and runs parsers over it; the parsers report back through the sink
 * callback, which routes their records into the font. The outline goes first through a header
 * parser, which leaves an encrypted section in the font; that section is then loaded into the
 * payload and run through a second parser into the same font. A metrics file, when one is present,
 * is parsed last and fills the font's metrics data. The fields hold the state of one load, so
 * Parse must run classification before data loading, as it does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// Acts both as the loader callers use and as the sink the parsers report to, so the parsers write
/// into the font this instance is building.
/// </summary>
internal class Type1FontLoader : IFontLoader, IObjectSink
{
    /// <summary>
    /// Outline file in plain form; it is chosen when the payload's compressed flag is off, or when
    /// the group holds a single file without an extension.
    /// </summary>
    private ResourceFile textOutlineFile;
    /// <summary>
    /// Outline file in binary form; it is read when the payload's compressed flag is on.
    /// </summary>
    private ResourceFile binaryOutlineFile;
    /// <summary>
    /// Metrics file, used only when no alternate metrics file was found.
    /// </summary>
    private ResourceFile metricsFile;
    /// <summary>
    /// Alternate metrics file, taking precedence over metricsFile both when choosing the font kind
    /// and when loading metrics.
    /// </summary>
    private ResourceFile alternateMetricsFile;
    /// <summary>
    /// Font under construction; it is set in Parse and filled by every callback.
    /// </summary>
    private PageFontBase font;
    /// <summary>
    /// One buffer reused for every parse step: SetData replaces its bytes before each parser is
    /// created, and it also carries the compressed flag set during classification and the LenIV
    /// value read from the outline.
    /// </summary>
    private BinaryPayload payload;
    /// <summary>
    /// Matches fields in one char-metrics line; each named group is read separately in ReadMetrics.
    /// </summary>
    private static Regex charMetricsPattern;
    /// <summary>
    /// Matches one kerning line, yielding the two glyph names and the kerning amount.
    /// </summary>
    private static Regex kernPairPattern;

    /// <summary>
    /// Both patterns are compiled once per process here and shared by every instance.
    /// </summary>
    static Type1FontLoader()
    {
        charMetricsPattern = new Regex(PdfNamedAction.DecryptString("", 2), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        kernPairPattern = new Regex(PdfNamedAction.DecryptString("", 2), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
    }

    /// <summary>
    /// Every instance gets its own payload, so separate loaders do not share parse buffers.
    /// </summary>
    public Type1FontLoader()
    {
        payload = new BinaryPayload();
    }

    /// <summary>
    /// Picks the font kind by priority: binary outline, then text outline (both build a
    /// PageFontBase), then alternate metrics, then metrics (both build a MetricsFont, for which
    /// LoadFontData skips outline parsing). It then loads the data into that font and returns it.
    /// </summary>
    public IFontFace Parse(FontFileGroup source)
    {
        try
        {
            ClassifyFiles(source);
            if (binaryOutlineFile != null)
            {
                font = new PageFontBase(source);
            }
            else if (textOutlineFile != null)
            {
                font = new PageFontBase(source);
            }
            else if (alternateMetricsFile != null)
            {
                font = new MetricsFont(source);
            }
            else if (metricsFile != null)
            {
                font = new MetricsFont(source);
            }
            LoadFontData();
            return font;
        }
        catch (ParseAbortException)
        {
            // Rethrown as is, so this exception reaches the caller unwrapped, while every other
            // exception, including NotSupportedException from an unsupported encoding name,
            // becomes a FontLoadException with the original as the inner exception.
            throw;
        }
        catch (Exception ex)
        {
            throw new FontLoadException(PdfNamedAction.DecryptString("", 6), ex);
        }
    }

    /// <summary>
    /// Explicit interface entry point; it behaves exactly like Parse.
    /// </summary>
    IFontFace IFontLoader.Load(FontFileGroup source)
    {
        return Parse(source);
    }

    public IFontFace LoadWithOptions(FontFileGroup source, BigEndianReader reader)
    {
        return null;
    }

    /// <summary>
    /// Fills the file fields from the group. A null group throws MissingTableException, and a
    /// single file without an extension is taken as a plain outline without checking the
    /// extensions. The loop runs from the last file to the first, so where two files share an
    /// extension, the one earlier in the group is assigned last and wins.
    /// </summary>
    private void ClassifyFiles(FontFileGroup source)
    {
        if (source == null)
        {
            throw new MissingTableException(PdfNamedAction.DecryptString("", 2));
        }
        if (source.Files().Length == 1 && source.Files()[0].Extension() == null)
        {
            textOutlineFile = source.Files()[0];
            payload.SetCompressed(false);
            return;
        }
        // The compressed flag is also overwritten on each outline match, so it follows whichever
        // outline file comes first in the group. For example, in a group ordered [font.text,
        // font.binary], the binary file sets the flag to true at index 1 and the text file sets it
        // back to false at index 0, so LoadFontData reads the plain outline even though Parse
        // built the font because of the binary one.
        for (int index = source.Files().Length - 1; index >= 0; index--)
        {
            // This test is a separate if rather than part of the else-if chain below; the chain
            // only keeps the three other extensions from being checked once one of them has
            // matched.
            if (source.Files()[index].Extension() == SharedRegistry.Options().TextOutlineExtension())
            {
                textOutlineFile = source.Files()[index];
                payload.SetCompressed(false);
            }
            if (source.Files()[index].Extension() == SharedRegistry.Options().BinaryOutlineExtension())
            {
                binaryOutlineFile = source.Files()[index];
                payload.SetCompressed(true);
            }
            else if (source.Files()[index].Extension() == SharedRegistry.Options().MetricsExtension())
            {
                metricsFile = source.Files()[index];
            }
            else if (source.Files()[index].Extension() == SharedRegistry.Options().AlternateMetricsExtension())
            {
                alternateMetricsFile = source.Files()[index];
            }
        }
    }

    /// <summary>
    /// Runs up to three parses in a fixed order: outline header, then encrypted section, then
    /// metrics. The encrypted section comes from the font only after the header parse has stored
    /// it, and the metrics records are applied on top of whatever the outline set.
    /// </summary>
    private void LoadFontData()
    {
        StreamSource source = null;
        Stream stream = null;
        byte[] data;
        // A metrics-only font has no outline to read, so it goes straight to the metrics step.
        if (font != null && !(font is MetricsFont))
        {
            if (payload.IsCompressed())
            {
                source = binaryOutlineFile.Source();
            }
            else
            {
                source = textOutlineFile.Source();
            }
            stream = source.OpenStream();
            try
            {
                // The stream is rewound before the whole file is read into one array, which is
                // sized from the stream length.
                stream.Position = 0L;
                data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);
                payload.SetData(data);
                FontHeaderParser headerParser = new FontHeaderParser(payload);
                // The sink is cleared in finally, so the parser drops its reference to this loader
                // even when parsing throws.
                headerParser.SetSink(this);
                try
                {
                    // The header records reach ReadHeader through Dispatch; ReadHeader ends by
                    // storing the encrypted section that the next step reads.
                    headerParser.Parse();
                }
                finally
                {
                    headerParser.SetSink(null);
                }
                // The payload is switched from the file bytes to the encrypted section, so the
                // section parser created next works on that section alone.
                payload.SetData(font.Glyphs().EncryptedSection());
                EncryptedSectionParser sectionParser = new EncryptedSectionParser(payload);
                sectionParser.SetSink(this);
                int matched;
                try
                {
                    // Parsing starts at offset 0 of the section; its records come back through
                    // Dispatch into ReadEncryptedSection.
                    sectionParser.FindMatch(0, out matched);
                }
                finally
                {
                    sectionParser.SetSink(null);
                }
            }
            finally
            {
                // The stream is closed only when the source owns it; otherwise closing it is left
                // to its owner.
                if (source != null && source.OwnsStream())
                {
                    stream.Close();
                }
            }
        }

        // Alternate metrics are preferred; when neither metrics file exists the metrics step is
        // skipped and the font keeps only outline data.
        if (alternateMetricsFile != null)
        {
            source = alternateMetricsFile.Source();
        }
        else if (metricsFile != null)
        {
            source = metricsFile.Source();
        }
        else
        {
            source = null;
        }

        if (source != null)
        {
            Stream metricsStream = source.OpenStream();
            try
            {
                metricsStream.Position = 0L;
                data = new byte[metricsStream.Length];
                metricsStream.Read(data, 0, (int)metricsStream.Length);
                // The same payload is reused, so the outline bytes are replaced here and are no
                // longer held by it.
                payload.SetData(data);
                MetricsParser metricsParser = new MetricsParser(payload);
                metricsParser.SetSink(this);
                try
                {
                    // ReadMetrics is reached only through Dispatch, when this parser reports to
                    // its sink.
                    metricsParser.Flush();
                }
                finally
                {
                    metricsParser.SetSink(null);
                }
            }
            finally
            {
                if (source.OwnsStream())
                {
                    metricsStream.Close();
                }
            }
        }

        // This runs after every parse, so for this one family name the glyph map source set here
        // replaces any encoding set from the outline or metrics.
        if (font.FamilyName() == PdfNamedAction.DecryptString("", 7))
        {
            ((GlyphMap)font.Ascent()).Source(DingbatsEncoding.AddGlyph());
        }
    }

    /// <summary>
    /// Routes a parser to its reader by the parser's runtime type; an object of any other type is
    /// ignored.
    /// </summary>
    public void Dispatch(object parser)
    {
        if (parser is MetricsParser)
        {
            ReadMetrics(parser);
            return;
        }
        if (parser is EncryptedSectionParser)
        {
            ReadEncryptedSection(parser);
            return;
        }
        if (parser is FontHeaderParser)
        {
            ReadHeader(parser);
        }
    }

    /// <summary>
    /// Sink entry point used by the parsers; it forwards to Dispatch.
    /// </summary>
    void IObjectSink.Process(object parser)
    {
        Dispatch(parser);
    }

    /// <summary>
    /// Maps each metrics record key to a numeric code and applies the record's value to the font's
    /// metrics. Records with a null key, a key missing from the table, or code 16 or 18, which have
    /// no case, are skipped.
    /// </summary>
    private void ReadMetrics(object parser)
    {
        MetricsParser metricsParser = (MetricsParser)parser;
        foreach (ObjectRecord record in metricsParser.Output().Data())
        {
            string key = record.Key();
            if (key == null)
            {
                continue;
            }
            // The key table is built on first use and kept in the static LookupTables, so every
            // later call and every other instance reuses it.
            if (LookupTables.StringCodeTable10 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(19);
                table.Add(PdfNamedAction.DecryptString("", 0), 0);
                table.Add(PdfNamedAction.DecryptString("", 0), 1);
                table.Add(PdfNamedAction.DecryptString("", 0), 2);
                table.Add(PdfNamedAction.DecryptString("", 0), 3);
                table.Add(PdfNamedAction.DecryptString("", 0), 4);
                table.Add(PdfNamedAction.DecryptString("", 0), 5);
                table.Add(PdfNamedAction.DecryptString("", 0), 6);
                table.Add(PdfNamedAction.DecryptString("", 0), 7);
                table.Add(PdfNamedAction.DecryptString("", 0), 8);
                table.Add(PdfNamedAction.DecryptString("", 0), 9);
                table.Add(PdfNamedAction.DecryptString("", 0), 10);
                table.Add(PdfNamedAction.DecryptString("", 0), 11);
                table.Add(PdfNamedAction.DecryptString("", 0), 12);
                table.Add(PdfNamedAction.DecryptString("", 0), 13);
                table.Add(PdfNamedAction.DecryptString("", 0), 14);
                table.Add(PdfNamedAction.DecryptString("", 0), 15);
                table.Add(PdfNamedAction.DecryptString("", 0), 16);
                table.Add(PdfNamedAction.DecryptString("", 0), 17);
                table.Add(PdfNamedAction.DecryptString("", 0), 18);
                LookupTables.StringCodeTable10 = table;
            }
            int code;
            if (!LookupTables.StringCodeTable10.TryGetValue(key, out code))
            {
                continue;
            }
            FontMetricsData metrics;
            string text;
            DataHolder holder;
            switch (code)
            {
                case 0:
                    // Outline fonts take their encoding from ProcessEntry, so this record changes
                    // the code map only for a metrics-only font. One value switches the map to the
                    // standard encoding; another clears it and refills it from the catalog entry
                    // for the family name.
                    if (font is MetricsFont)
                    {
                        text = (string)record.Value();
                        if (text == null)
                        {
                            break;
                        }
                        if (text == PdfNamedAction.DecryptString("", 0))
                        {
                            ((GlyphMap)font.Ascent()).CodeMap().UseStandard();
                        }
                        else if (text == PdfNamedAction.DecryptString("", 0))
                        {
                            ((GlyphMap)font.Ascent()).CodeMap().Clear();
                            // When the catalog has no entry for the family name, the code map
                            // stays empty after the Clear above.
                            CacheEntry entry = ParserOptions.Current().EncodingCatalog().Find(font.FamilyName());
                            if (entry != null)
                            {
                                foreach (int characterCode in entry.Keys)
                                {
                                    ((GlyphMap)font.Ascent()).CodeMap().SetName(characterCode, entry.GetName(characterCode));
                                }
                            }
                        }
                    }
                    break;
                case 1:
                    ((FontMetricsData)font.GetMetrics()).SetFontName((string)record.Value());
                    break;
                case 2:
                    ((FontMetricsData)font.GetMetrics()).SetFullName((string)record.Value());
                    break;
                case 3:
                    ((FontMetricsData)font.GetMetrics()).SetFamilyName((string)record.Value());
                    break;
                // Numeric fields accept either a parsed number or a numeric string; any other
                // record type stores double.MinValue.
                case 4:
                    ((FontMetricsData)font.GetMetrics()).SetItalicAngle(ReadDoubleTolerant(record));
                    break;
                case 5:
                    ((FontMetricsData)font.GetMetrics()).SetUnderlinePosition(ReadDoubleTolerant(record));
                    break;
                case 6:
                    ((FontMetricsData)font.GetMetrics()).SetUnderlineThickness(ReadDoubleTolerant(record));
                    break;
                case 7:
                    ((FontMetricsData)font.GetMetrics()).SetCapHeight(ReadDoubleTolerant(record));
                    break;
                case 8:
                    ((FontMetricsData)font.GetMetrics()).SetXHeight(ReadDoubleTolerant(record));
                    break;
                case 9:
                    ((FontMetricsData)font.GetMetrics()).Ascender = ReadDoubleTolerant(record);
                    break;
                case 10:
                    ((FontMetricsData)font.GetMetrics()).Descender = ReadDoubleTolerant(record);
                    break;
                case 11:
                    ((FontMetricsData)font.GetMetrics()).SetStemH(ReadDoubleTolerant(record));
                    break;
                case 12:
                    ((FontMetricsData)font.GetMetrics()).SetStemV(ReadDoubleTolerant(record));
                    break;
                case 13:
                    ((FontMetricsData)font.GetMetrics()).SetFixedPitch(ReadBool(record));
                    break;
                case 14:
                    // A bounding box needs exactly four parts. Splitting on single spaces and tabs
                    // keeps empty parts, so "0 -200  1000 800" with a double space gives five
                    // parts and is ignored. A part that fails to parse leaves the box unset.
                    text = (string)record.Value();
                    string[] boxParts = text.Split(new char[] { ' ', '\t' });
                    if (boxParts.Length == 4)
                    {
                        try
                        {
                            ((FontMetricsData)font.GetMetrics()).SetBoundingBox(new BoundingBox(NumberParser.ParseDouble(boxParts[0]), NumberParser.ParseDouble(boxParts[1]), NumberParser.ParseDouble(boxParts[2]), NumberParser.ParseDouble(boxParts[3])));
                        }
                        catch (FormatException)
                        {
                        }
                    }
                    break;
                case 15:
                    // Each string line in the block gives one glyph metric. When several matches
                    // in a line fill the same group, the last match wins.
                    holder = (DataHolder)record.Value();
                    foreach (ObjectRecord line in holder.Data())
                    {
                        if (line.ObjectType() != ObjectTypeEnum.String)
                        {
                            continue;
                        }
                        text = (string)line.Value();
                        MatchCollection matches = charMetricsPattern.Matches(text);
                        string width = string.Empty;
                        string name = string.Empty;
                        string box = string.Empty;
                        BoundingBox bounds = null;
                        foreach (Match match in matches)
                        {
                            if (match.Groups[PdfNamedAction.DecryptString("", 0)].Success)
                            {
                                width = match.Groups[PdfNamedAction.DecryptString("", 0)].Value;
                            }
                            if (match.Groups[PdfNamedAction.DecryptString("", 0)].Success)
                            {
                                name = match.Groups[PdfNamedAction.DecryptString("", 0)].Value;
                            }
                            if (match.Groups[PdfNamedAction.DecryptString("", 0)].Success)
                            {
                                box = match.Groups[PdfNamedAction.DecryptString("", 0)].Value.Trim();
                            }
                        }
                        // A malformed box leaves bounds null, but the glyph's width and name are
                        // still added.
                        if (box != string.Empty)
                        {
                            string[] parts = box.Split(new char[] { ' ', '\t' });
                            if (parts.Length == 4)
                            {
                                try
                                {
                                    bounds = new BoundingBox(NumberParser.ParseDouble(parts[0]), NumberParser.ParseDouble(parts[1]), NumberParser.ParseDouble(parts[2]), NumberParser.ParseDouble(parts[3]));
                                }
                                catch (FormatException)
                                {
                                }
                            }
                        }
                        // The width goes through int.Parse, so "250.5" or a missing width throws
                        // FormatException; the glyph is then logged and skipped rather than added.
                        try
                        {
                            ((FontMetricsData)font.GetMetrics()).AddCharMetric(new GlyphName(name), (double)int.Parse(width), bounds);
                        }
                        catch (FormatException)
                        {
                            ErrorLog.Write(string.Format(PdfNamedAction.DecryptString("", 0), name));
                        }
                    }
                    break;
                case 17:
                    // Each string line that matches the kerning pattern adds one pair. Lines that
                    // do not match are skipped silently, while a pair whose amount fails to parse
                    // is logged and skipped.
                    holder = (DataHolder)record.Value();
                    foreach (ObjectRecord line in holder.Data())
                    {
                        if (line.ObjectType() != ObjectTypeEnum.String)
                        {
                            continue;
                        }
                        text = (string)line.Value();
                        Match match = kernPairPattern.Match(text);
                        if (!match.Success)
                        {
                            continue;
                        }
                        string first = match.Groups[PdfNamedAction.DecryptString("", 0)].Value;
                        string second = match.Groups[PdfNamedAction.DecryptString("", 0)].Value;
                        string amount = match.Groups[PdfNamedAction.DecryptString("", 0)].Value;
                        try
                        {
                            ((FontMetricsData)font.GetMetrics()).AddKernPair(new GlyphName(first), new GlyphName(second), NumberParser.ParseDouble(amount));
                        }
                        catch (FormatException)
                        {
                            ErrorLog.Write(string.Format(PdfNamedAction.DecryptString("", 0), first, second));
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Every record from the encrypted section goes into the font through ProcessEntry.
    /// </summary>
    private void ReadEncryptedSection(object parser)
    {
        EncryptedSectionParser sectionParser = (EncryptedSectionParser)parser;
        foreach (ObjectRecord record in sectionParser.Objects())
        {
            ProcessEntry(font, record);
        }
    }

    /// <summary>
    /// Applies the header records, then hands the parser's encrypted section to the font, where
    /// LoadFontData picks it up for the second parse.
    /// </summary>
    private void ReadHeader(object parser)
    {
        FontHeaderParser headerParser = (FontHeaderParser)parser;
        foreach (ObjectRecord record in headerParser.Objects())
        {
            ProcessEntry(font, record);
        }
        font.Glyphs().SetEncryptedSection(headerParser.EncryptedSection());
    }

    /// <summary>
    /// Replaces the glyph table with one program per record and maps each name to its position. If
    /// a name appears twice, the later position is the one kept in the index. A record that is not
    /// program bytes still takes its slot, as a glyph without data.
    /// </summary>
    private void LoadCharStrings(PageFontBase target, DataHolder charStrings)
    {
        target.Glyphs().CharStrings().Glyphs = new GlyphProgram[charStrings.Data().Count];
        target.Glyphs().CharStrings().IndexByName = new Hashtable();
        for (int index = 0; index < charStrings.Data().Count; index++)
        {
            ObjectRecord record = charStrings.Data().GetItem(index);
            GlyphProgram glyph = new GlyphProgram();
            glyph.SetName(record.Key());
            if (record.ObjectType() == ObjectTypeEnum.PSProgramBytes)
            {
                glyph.SetData((byte[])record.Value());
            }
            target.Glyphs().CharStrings().Glyphs[index] = glyph;
            target.Glyphs().CharStrings().IndexByName[glyph.Name()] = index;
        }
    }

    /// <summary>
    /// Builds a new subroutine table with one entry per array item. Items that are not byte arrays
    /// still get an empty entry, so each entry's index stays equal to its position in the source
    /// array.
    /// </summary>
    private void LoadSubroutines(PageFontBase target, ItemHolder subroutines)
    {
        target.Glyphs().Private().SetSubroutines(new SubroutineTable());
        target.Glyphs().Private().Subroutines().Entries = new CharStringEntry[subroutines.Payload().Count];
        for (int index = 0; index < subroutines.Payload().Count; index++)
        {
            ArrayItem item = subroutines.Payload().GetItem(index);
            CharStringEntry entry = new CharStringEntry();
            if (item.Value() != null && item.Value() is byte[])
            {
                entry.SetBytes((byte[])item.Value());
            }
            target.Glyphs().Private().Subroutines().Entries[index] = entry;
        }
    }

    /// <summary>
    /// Applies one outline record to the target. A dictionary with one particular name becomes the
    /// char-string table; any other dictionary is walked through ProcessDictionary, so the values
    /// of nested dictionaries land in the same target as top-level ones. Other records are mapped
    /// from key to code and applied, and null or unknown keys are ignored.
    /// </summary>
    private void ProcessEntry(PageFontBase target, ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.Dictionary)
        {
            string dictionaryName = record.Key();
            if (dictionaryName != null && dictionaryName == PdfNamedAction.DecryptString("", 13))
            {
                LoadCharStrings(font, (DataHolder)record.Value());
                return;
            }
            ProcessDictionary(target, (DataHolder)record.Value());
            return;
        }

        string key = record.Key();
        if (key == null)
        {
            return;
        }
        // Built once and cached in LookupTables, like the metrics table.
        if (LookupTables.StringCodeTable11 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(40);
            table.Add(PdfNamedAction.DecryptString("", 13), 0);
            table.Add(PdfNamedAction.DecryptString("", 13), 1);
            table.Add(PdfNamedAction.DecryptString("", 13), 2);
            table.Add(PdfNamedAction.DecryptString("", 13), 3);
            table.Add(PdfNamedAction.DecryptString("", 13), 4);
            table.Add(PdfNamedAction.DecryptString("", 13), 5);
            table.Add(PdfNamedAction.DecryptString("", 13), 6);
            table.Add(PdfNamedAction.DecryptString("", 13), 7);
            table.Add(PdfNamedAction.DecryptString("", 13), 8);
            table.Add(PdfNamedAction.DecryptString("", 13), 9);
            table.Add(PdfNamedAction.DecryptString("", 13), 10);
            table.Add(PdfNamedAction.DecryptString("", 13), 11);
            table.Add(PdfNamedAction.DecryptString("", 13), 12);
            table.Add(PdfNamedAction.DecryptString("", 13), 13);
            table.Add(PdfNamedAction.DecryptString("", 13), 14);
            table.Add(PdfNamedAction.DecryptString("", 13), 15);
            table.Add(PdfNamedAction.DecryptString("", 13), 16);
            table.Add(PdfNamedAction.DecryptString("", 13), 17);
            table.Add(PdfNamedAction.DecryptString("", 13), 18);
            table.Add(PdfNamedAction.DecryptString("", 13), 19);
            table.Add(PdfNamedAction.DecryptString("", 13), 20);
            table.Add(PdfNamedAction.DecryptString("", 13), 21);
            table.Add(PdfNamedAction.DecryptString("", 13), 22);
            table.Add(PdfNamedAction.DecryptString("", 13), 23);
            table.Add(PdfNamedAction.DecryptString("", 13), 24);
            table.Add(PdfNamedAction.DecryptString("", 13), 25);
            table.Add(PdfNamedAction.DecryptString("", 13), 26);
            table.Add(PdfNamedAction.DecryptString("", 13), 27);
            table.Add(PdfNamedAction.DecryptString("", 13), 28);
            table.Add(PdfNamedAction.DecryptString("", 13), 29);
            table.Add(PdfNamedAction.DecryptString("", 13), 30);
            table.Add(PdfNamedAction.DecryptString("", 13), 31);
            table.Add(PdfNamedAction.DecryptString("", 13), 32);
            table.Add(PdfNamedAction.DecryptString("", 13), 33);
            table.Add(PdfNamedAction.DecryptString("", 13), 34);
            table.Add(PdfNamedAction.DecryptString("", 13), 35);
            table.Add(PdfNamedAction.DecryptString("", 13), 36);
            table.Add(PdfNamedAction.DecryptString("", 13), 37);
            table.Add(PdfNamedAction.DecryptString("", 13), 38);
            table.Add(PdfNamedAction.DecryptString("", 13), 39);
            LookupTables.StringCodeTable11 = table;
        }
        int code;
        if (!LookupTables.StringCodeTable11.TryGetValue(key, out code))
        {
            return;
        }
        switch (code)
        {
            // Cases 0 to 8 fill the font info; name-like values go through ReadName, so a record
            // that is not a string stores an empty string.
            case 0:
                target.Glyphs().FontInfo().SetVersion(ReadName(record));
                return;
            case 1:
                target.Glyphs().FontInfo().SetNotice(ReadName(record));
                return;
            case 2:
                target.Glyphs().FontInfo().SetFullName(ReadName(record));
                return;
            case 3:
                target.Glyphs().FontInfo().SetFamilyName(ReadName(record));
                return;
            case 4:
                target.Glyphs().FontInfo().SetWeight(ReadName(record));
                return;
            case 5:
                target.Glyphs().FontInfo().SetItalicAngle(ReadDouble(record));
                return;
            case 6:
                target.Glyphs().FontInfo().SetFixedPitch(ReadBool(record));
                return;
            case 7:
                target.Glyphs().FontInfo().SetUnderlinePosition(ReadDouble(record));
                return;
            case 8:
                target.Glyphs().FontInfo().SetUnderlineThickness(ReadDouble(record));
                return;
            case 9:
                target.Glyphs().SetFontName(ReadName(record));
                return;
            case 10:
                // A named encoding must be the one standard name; any other name throws
                // NotSupportedException, which Parse wraps in a FontLoadException. Record types
                // other than string and array are ignored.
                if (record.ObjectType() == ObjectTypeEnum.String)
                {
                    string encodingName = ReadName(record);
                    if (encodingName == PdfNamedAction.DecryptString("", 13))
                    {
                        ((GlyphMap)target.Ascent()).CodeMap().UseStandard();
                        return;
                    }
                    throw new NotSupportedException(string.Format(PdfNamedAction.DecryptString("", 13), encodingName));
                }
                if (record.ObjectType() != ObjectTypeEnum.Array)
                {
                    return;
                }
                ItemHolder encoding = (ItemHolder)record.Value();
                foreach (ArrayItem item in encoding.Payload())
                {
                    // An auto-fill instruction gives start, step and end, and assigns one fixed
                    // name to the codes start, start+step and so on, up to min(end, 255). Nothing
                    // is filled unless all three groups matched.
                    if (item.ItemType() == ArrayItemTypeEnum.AutoFillInstruction)
                    {
                        Regex fillPattern = new Regex(PdfNamedAction.DecryptString("", 13));
                        string instruction = Encoding.ASCII.GetString((byte[])item.Value());
                        Match match = fillPattern.Match(instruction);
                        if (match.Groups[PdfNamedAction.DecryptString("", 13)].Success
                            && match.Groups[PdfNamedAction.DecryptString("", 13)].Success
                            && match.Groups[PdfNamedAction.DecryptString("", 13)].Success)
                        {
                            int start = int.Parse(match.Groups[PdfNamedAction.DecryptString("", 13)].Value);
                            int step = int.Parse(match.Groups[PdfNamedAction.DecryptString("", 13)].Value);
                            int end = int.Parse(match.Groups[PdfNamedAction.DecryptString("", 13)].Value);
                            // A step of 0 or less fills nothing, which also keeps the loop below
                            // from running forever.
                            if (step > 0)
                            {
                                long first = start;
                                if (first < 0)
                                {
                                    // A negative start is moved up to the first non-negative code
                                    // on the same step grid. For example, start -5 and step 2 give
                                    // (5 + 2 - 1) / 2 * 2 = 6, so the first code is 1, followed by
                                    // 3, 5 and so on.
                                    first += (-first + step - 1) / step * step;
                                }
                                // The counter is a long, so adding the step to a value near 255
                                // cannot overflow when the step is large.
                                long last = Math.Min(end, 255);
                                for (long characterCode = first; characterCode <= last; characterCode += step)
                                {
                                    ((GlyphMap)target.Ascent()).CodeMap().SetName((int)characterCode, PdfNamedAction.DecryptString("", 13));
                                }
                            }
                        }
                    }
                    else if (item.ItemType() == ArrayItemTypeEnum.EncodingItem)
                    {
                        ((GlyphMap)target.Ascent()).CodeMap().SetName(item.Position(), Encoding.ASCII.GetString((byte[])item.Value()));
                    }
                }
                return;
            case 11:
                // Integer fields use ReadInt, which stores int.MinValue when the record is not
                // numeric.
                target.Glyphs().SetPaintType(ReadInt(record));
                return;
            case 12:
                target.Glyphs().SetFontType(ReadInt(record));
                return;
            case 13:
                target.Glyphs().FontMatrix().SetValues(ReadNumberArray(record));
                return;
            case 14:
                target.Glyphs().FontBox().SetValues(ReadNumberArray(record));
                return;
            case 15:
                target.Glyphs().SetUniqueId(ReadInt(record));
                return;
            case 16:
                target.Glyphs().Identifier().SetValue(ReadName(record));
                return;
            case 17:
                target.Glyphs().SetStrokeWidth(ReadInt(record));
                return;
            case 18:
                target.Glyphs().Private().SetReadDataProcedure(ReadName(record));
                return;
            case 19:
                target.Glyphs().Private().SetNoAccessDefProcedure(ReadName(record));
                return;
            case 20:
                target.Glyphs().Private().SetNoAccessPutProcedure(ReadName(record));
                return;
            case 21:
                // ReadArray gives null when the record is not an array.
                LoadSubroutines(font, ReadArray(record));
                return;
            case 22:
                target.Glyphs().Private().SetNoAccessPutProcedure(record.Value().ToString());
                return;
            case 23:
                target.Glyphs().Private().SetBlueValues(ReadNumberArray(record));
                return;
            case 24:
                target.Glyphs().Private().SetOtherBlues(ReadNumberArray(record));
                return;
            case 25:
                target.Glyphs().Private().SetFamilyBlues(ReadNumberArray(record));
                return;
            case 26:
                target.Glyphs().Private().SetFamilyOtherBlues(ReadNumberArray(record));
                return;
            case 27:
                target.Glyphs().Private().SetBlueScale(ReadDouble(record));
                return;
            case 28:
                target.Glyphs().Private().SetBlueShift(ReadInt(record));
                return;
            case 29:
                target.Glyphs().Private().SetBlueFuzz(ReadInt(record));
                return;
            case 30:
                target.Glyphs().Private().SetReadDataAlias(ReadName(record));
                return;
            case 31:
                target.Glyphs().Private().SetNoAccessDefAlias(ReadName(record));
                return;
            case 32:
                target.Glyphs().Private().SetNoAccessPutAlias(ReadName(record));
                return;
            case 33:
                target.Glyphs().Private().SetOtherSubroutines(ReadName(record));
                return;
            case 34:
                target.Glyphs().Private().SetForceBold(ReadBool(record));
                return;
            case 35:
                target.Glyphs().Private().SetLanguageGroup(ReadInt(record));
                return;
            case 36:
                target.Glyphs().Private().SetPassword(ReadInt(record));
                return;
            case 37:
                // LenIV is stored in the private data and also passed to the shared payload that
                // the parsers read from.
                target.Glyphs().Private().SetLenIV(ReadInt(record));
                payload.SetLenIV(target.Glyphs().Private().LenIV());
                return;
            case 38:
                target.Glyphs().Private().SetMinFeature(ReadName(record));
                return;
            case 39:
                target.Glyphs().Private().SetForceBold(ReadBool(record));
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Parses an inline array string of whitespace-separated numbers. The first pass counts the
    /// non-empty parts so the result array has the exact size. For example, " 1  2 3" trims to "1
    /// 2 3" and splits into ["1", "", "2", "3"], giving [1, 2, 3]. A part that fails to parse is
    /// logged and an empty array is returned, as it is for empty text and for any other record
    /// type.
    /// </summary>
    private double[] ReadNumberArray(ObjectRecord record)
    {
        try
        {
            if (record.ObjectType() == ObjectTypeEnum.InlineArray)
            {
                string text = (string)record.Value();
                if (text.Length > 0)
                {
                    string[] parts = text.Trim().Split(new char[] { ' ', '\t' });
                    int count = 0;
                    foreach (string part in parts)
                    {
                        if (part != string.Empty)
                        {
                            count++;
                        }
                    }
                    double[] values = new double[count];
                    int index = 0;
                    foreach (string part in parts)
                    {
                        if (part != string.Empty)
                        {
                            values[index++] = NumberParser.ParseDouble(part);
                        }
                    }
                    return values;
                }
            }
        }
        catch (FormatException)
        {
            ErrorLog.Write(string.Format(PdfNamedAction.DecryptString("", 7), (string)record.Value()));
        }
        return new double[0];
    }

    /// <summary>
    /// Returns the string value, or string.Empty for any other record type.
    /// </summary>
    private string ReadName(ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.String)
        {
            return (string)record.Value();
        }
        return string.Empty;
    }

    /// <summary>
    /// Accepts a value stored as either a double or an int. A double is truncated toward zero, so
    /// 3.9 gives 3 and -3.9 gives -3. Any other value gives int.MinValue.
    /// </summary>
    private int ReadInt(ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.Number || record.ObjectType() == ObjectTypeEnum.Integer)
        {
            if (record.Value() is double)
            {
                return (int)(double)record.Value();
            }
            if (record.Value() is int)
            {
                return (int)record.Value();
            }
        }
        return int.MinValue;
    }

    /// <summary>
    /// Accepts only a Number record holding a double; an int value, or an Integer record, gives
    /// double.MinValue.
    /// </summary>
    private double ReadDouble(ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.Number && record.Value() is double)
        {
            return (double)record.Value();
        }
        return double.MinValue;
    }

    /// <summary>
    /// Like ReadDouble, but it also parses a numeric string after normalizing its decimal
    /// separator, using the invariant culture. A string that fails to parse gives 0, because
    /// TryParse overwrites the initial value on failure, while a record of any other type gives
    /// double.MinValue.
    /// </summary>
    private double ReadDoubleTolerant(ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.Number && record.Value() is double)
        {
            return (double)record.Value();
        }
        if (record.ObjectType() == ObjectTypeEnum.String && record.Value() is string)
        {
            double result = double.MinValue;
            double.TryParse(NumberParser.NormalizeDecimalSeparator((string)record.Value()), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }
        return double.MinValue;
    }

    /// <summary>
    /// Only a string reading true or false is accepted; bool.Parse ignores case and surrounding
    /// whitespace, and anything else gives false.
    /// </summary>
    private bool ReadBool(ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.String && record.Value() is string)
        {
            try
            {
                return bool.Parse((string)record.Value());
            }
            catch (FormatException)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null for any record that is not an array.
    /// </summary>
    private ItemHolder ReadArray(ObjectRecord record)
    {
        if (record.ObjectType() == ObjectTypeEnum.Array)
        {
            return (ItemHolder)record.Value();
        }
        return null;
    }

    /// <summary>
    /// Applies each entry of the dictionary to the target; through ProcessEntry, nested
    /// dictionaries are walked depth-first.
    /// </summary>
    private void ProcessDictionary(PageFontBase target, DataHolder dictionary)
    {
        foreach (ObjectRecord record in dictionary.Data())
        {
            ProcessEntry(target, record);
        }
    }
}
