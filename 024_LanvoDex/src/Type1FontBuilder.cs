/*
 * Builds a font object from a set of Type 1 font files and metrics files, and fills it with
 * outline data and metrics. BuildFont sorts the source's files by extension and creates the font
 * object, then LoadFiles feeds each file through one shared reader to a parser. Each parser calls
 * back into this builder as its visitor, and VisitNode sends the parsed entries to the methods
 * that copy them onto the font. The font's header must be parsed before its charstrings, because
 * visiting the header stores the encrypted section that the charstring parser then reads, along
 * with any lenIV value.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

/// <summary>
/// Acts both as the converter called by outside code and as the visitor each parser calls back
/// during parsing, so the fields below carry state across those callbacks.
/// </summary>
internal class Type1FontBuilder : IConverter2, IFontVisitor
{
    /// <summary>
    /// The file slots are set by FindFiles and read by LoadFiles; any slot may stay null when the
    /// source has no file of that kind.
    /// </summary>
    private SourceFile asciiFontFile;
    private SourceFile binaryFontFile;
    private SourceFile secondaryMetricsFile;
    private SourceFile primaryMetricsFile;
    /// <summary>
    /// The result under construction; every visitor callback writes into this one object.
    /// </summary>
    private FontCore font;
    /// <summary>
    /// Shared by all parse phases: SetData swaps its buffer between files, and the binary flag and
    /// lenIV set on it shape how later data is read.
    /// </summary>
    private Type1Reader reader;
    private static System.Text.RegularExpressions.Regex charMetricsPattern;
    private static System.Text.RegularExpressions.Regex kernPairPattern;

    /// <summary>
    /// The reader exists before FindFiles runs, so the binary flag can be set while files are
    /// classified.
    /// </summary>
    public Type1FontBuilder()
    {
        this.reader = new Type1Reader();
    }

    /// <summary>
    /// Picks a font class from the files that are present: any outline file gives a FontCore, and
    /// metrics files alone give an UnsupportedFont. LoadFiles then fills whichever was chosen.
    /// </summary>
    public Brush2 BuildFont(FontSource source)
    {
        try
        {
            this.FindFiles(source);
            if (this.binaryFontFile != null || this.asciiFontFile != null)
            {
                this.font = new FontCore(source);
            }
            else if (this.primaryMetricsFile != null || this.secondaryMetricsFile != null)
            {
                this.font = new UnsupportedFont(source);
            }
            this.LoadFiles();
            return this.font;
        }
        catch (CmapException)
        {
            throw;
        }
        catch (System.Exception exception)
        {
            // Any other failure, including NotSupportedException from an unknown encoding name in
            // ApplyEntry, reaches callers as a FontLoadException with the original as inner
            // exception, while CmapException above passes through unwrapped.
            throw new FontLoadException(PdfNamedAction.b("", 14), exception);
        }
    }

    /// <summary>
    /// Explicit IConverter2 entry that gives the same result as BuildFont.
    /// </summary>
    Brush2 IConverter2.Convert(FontSource source)
    {
        return this.BuildFont(source);
    }

    public Brush2 ConvertWithOptions(FontSource source, FontDataReader options)
    {
        return null;
    }

    /// <summary>
    /// Files the source's entries into the four slots by comparing each extension with the known
    /// ones. It also sets the reader's binary flag to match the outline file that was found.
    /// </summary>
    private void FindFiles(FontSource source)
    {
        if (source == null)
        {
            throw new InvalidFontException(PdfNamedAction.b("", 8));
        }
        // A lone file without an extension is taken as an ASCII outline file, and the extension
        // scan is skipped.
        if (source.Files().Length == 1 && source.Files()[0].Extension == null)
        {
            this.asciiFontFile = source.Files()[0];
            this.reader.SetBinary(false);
            return;
        }
        // Walks from the last file to the first, so when two files share an extension the one at
        // the lower index is stored last and wins. With files [a.binary, b.ascii], b is seen first
        // and sets the flag to ASCII, then a sets it to binary and the binary path is used.
        int num = source.Files().Length - 1;
        while (num >= 0)
        {
            if (source.Files()[num].Extension == Context2.Extensions().AsciiFont())
            {
                this.asciiFontFile = source.Files()[num];
                this.reader.SetBinary(false);
            }
            if (source.Files()[num].Extension == Context2.Extensions().BinaryFont())
            {
                this.binaryFontFile = source.Files()[num];
                this.reader.SetBinary(true);
            }
            else if (source.Files()[num].Extension == Context2.Extensions().SecondaryMetrics())
            {
                this.secondaryMetricsFile = source.Files()[num];
            }
            else if (source.Files()[num].Extension == Context2.Extensions().PrimaryMetrics())
            {
                this.primaryMetricsFile = source.Files()[num];
            }
            num--;
        }
    }

    /// <summary>
    /// Runs up to three parse passes: the outline header, then the charstrings decoded from it,
    /// then the metrics file. Each pass installs this builder as the parser's visitor and removes
    /// it in a finally block, so no parser keeps a reference to the builder once parsing ends or
    /// throws.
    /// </summary>
    private void LoadFiles()
    {
        if (this.font != null && !(this.font is UnsupportedFont))
        {
            StreamSource fontSource;
            if (this.reader.IsBinary())
            {
                fontSource = this.binaryFontFile.Source;
            }
            else
            {
                fontSource = this.asciiFontFile.Source;
            }
            // The whole stream is read into memory from position 0. The length is cast to int, so
            // the buffer size is limited to the int range.
            Stream stream = fontSource.OpenStream();
            try
            {
                stream.Position = 0L;
                byte[] readBuff = new byte[stream.Length];
                stream.Read(readBuff, 0, (int)stream.Length);
                // SetData replaces the reader's buffer; the same reader is later given the
                // encrypted data and then the metrics bytes.
                this.reader.SetData(readBuff);
                SubrTable header = new SubrTable(this.reader);
                ((ParserBase)header).SetVisitor((IFontVisitor)this);
                try
                {
                    // Parsing calls back into VisitHeader, which applies the header entries and
                    // stores the encrypted section on the font data.
                    header.Parse();
                }
                finally
                {
                    ((ParserBase)header).SetVisitor((IFontVisitor)null);
                }
                // This read depends on the header pass above, because the encrypted data comes
                // from VisitHeader; any lenIV value set in ApplyEntry has already reached the
                // reader by now.
                this.reader.SetData(this.font.GetFontData().GetEncryptedData());
                CharStringTable charStrings = new CharStringTable(this.reader);
                ((ParserBase)charStrings).SetVisitor((IFontVisitor)this);
                try
                {
                    int consumed;
                    // The parse starts at offset 0 of the encrypted data; the consumed count is
                    // not used here.
                    charStrings.Parse(0, out consumed);
                }
                finally
                {
                    ((ParserBase)charStrings).SetVisitor((IFontVisitor)null);
                }
            }
            finally
            {
                // The stream is closed only when its source says so, which leaves sources that own
                // shared streams open.
                if (fontSource.ShouldClose())
                {
                    stream.Close();
                }
            }
        }

        // When both metrics files are present, the primary one is used and the secondary one is
        // ignored.
        StreamSource metricsSource;
        if (this.primaryMetricsFile != null)
        {
            metricsSource = this.primaryMetricsFile.Source;
        }
        else if (this.secondaryMetricsFile != null)
        {
            metricsSource = this.secondaryMetricsFile.Source;
        }
        else
        {
            metricsSource = null;
        }
        // Metrics are read for both font classes, so an UnsupportedFont built only from metrics
        // still gets names, dimensions and per-glyph widths.
        if (metricsSource != null)
        {
            Stream stream2 = metricsSource.OpenStream();
            try
            {
                stream2.Position = 0L;
                byte[] numArray2 = new byte[stream2.Length];
                stream2.Read(numArray2, 0, (int)stream2.Length);
                this.reader.SetData(numArray2);
                MetricsParser parser = new MetricsParser(this.reader);
                ((ParserBase)parser).SetVisitor((IFontVisitor)this);
                try
                {
                    parser.ReadEntries();
                }
                finally
                {
                    ((ParserBase)parser).SetVisitor((IFontVisitor)null);
                }
            }
            finally
            {
                if (metricsSource.ShouldClose())
                {
                    stream2.Close();
                }
            }
        }

        // For a font whose computed family name equals this one key, the descriptor gets the
        // default encoding provider. This runs after all parsing, so the family name it tests
        // reflects the parsed data.
        if (this.font.ComputeFamilyName() == PdfNamedAction.b("", 8))
        {
            ((FontDescriptor)this.font.LoadFontDescriptor()).SetEncodingProvider((IEncodingProvider)DefaultFactory.Instance());
        }
    }

    /// <summary>
    /// Sends each node to a handler by its runtime parser type; nodes of any other type are
    /// ignored.
    /// </summary>
    public void VisitNode(object node)
    {
        if (node is MetricsParser)
        {
            this.VisitMetrics(node);
        }
        else if (node is CharStringTable)
        {
            this.VisitCharStrings(node);
        }
        else if (node is SubrTable)
        {
            this.VisitHeader(node);
        }
    }

    /// <summary>
    /// Entry point the parsers call through IFontVisitor, forwarded to VisitNode.
    /// </summary>
    void IFontVisitor.Visit(object node)
    {
        this.VisitNode(node);
    }

    /// <summary>
    /// Copies each named entry of a parsed metrics document onto the font file or its descriptor,
    /// choosing the target by the entry's name. Entries without a name are skipped.
    /// </summary>
    private void VisitMetrics(object node)
    {
        MetricsParser parser = (MetricsParser)node;
        foreach (ParsedItem entry in parser.Document.Config)
        {
            string name = entry.Name;
            if (name == null)
            {
                continue;
            }
            if (name == PdfNamedAction.b("", 18))
            {
                // The encoding scheme is applied only to metrics-only fonts; a font with an
                // outline file takes its encoding from ApplyEntry instead.
                if (this.font is UnsupportedFont)
                {
                    string scheme = (string)entry.Value;
                    if (scheme != null)
                    {
                        if (scheme == PdfNamedAction.b("", 18))
                        {
                            ((FontDescriptor)this.font.LoadFontDescriptor()).GetEncoding().UseStandard();
                        }
                        else if (scheme == PdfNamedAction.b("", 18))
                        {
                            ((FontDescriptor)this.font.LoadFontDescriptor()).GetEncoding().Clear();
                            // Clears the encoding and then copies the code-to-glyph-name pairs
                            // from the table found by family name; when no table is found, the
                            // encoding is left empty.
                            ColorTables2 table = EncodingFactory.Instance().Tables().Find(this.font.ComputeFamilyName());
                            if (table != null)
                            {
                                foreach (int code in table.Keys)
                                {
                                    ((FontDescriptor)this.font.LoadFontDescriptor()).GetEncoding().SetGlyphName(code, table.NameAt(code));
                                }
                            }
                        }
                    }
                }
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetFullName((string)entry.Value);
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetFamilyName((string)entry.Value);
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetFontName((string)entry.Value);
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetCapHeight(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetXHeight(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetAscent(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetDescent(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetItalicAngle(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).UnderlinePosition = this.GetNumber(entry);
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).UnderlineThickness = this.GetNumber(entry);
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetStemH(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetStemV(this.GetNumber(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ((FontFile2)this.font.LoadFontFile()).SetFixedPitch(this.GetBool(entry));
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // Expects four numbers split on single spaces or tabs; split keeps empty parts, so
                // a double space gives five parts and the box is left unset. "0 -200 1000 800"
                // gives Rect2(0, -200, 1000, 800).
                string text1 = (string)entry.Value;
                string[] parts = text1.Split(new char[2] { ' ', '\t' });
                if (parts.Length == 4)
                {
                    try
                    {
                        ((FontFile2)this.font.LoadFontFile()).SetBoundingBox(new Rect2(NumberParser.ParseDouble(parts[0]), NumberParser.ParseDouble(parts[1]), NumberParser.ParseDouble(parts[2]), NumberParser.ParseDouble(parts[3])));
                    }
                    catch (System.FormatException)
                    {
                    }
                }
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                // The value holds one string entry per glyph line; entries of other kinds are
                // skipped.
                ConfigHolder charMetrics = (ConfigHolder)entry.Value;
                foreach (ParsedItem line in charMetrics.Config)
                {
                    if (line.Kind != ObjectTypeEnum.String)
                    {
                        continue;
                    }
                    string text = (string)line.Value;
                    // Every match on the line is scanned, and a later match that fills a group
                    // overwrites an earlier value for that group.
                    MatchCollection matches = charMetricsPattern.Matches(text);
                    string width = string.Empty;
                    string glyphName = string.Empty;
                    string box = string.Empty;
                    Rect2 bounds = null;
                    foreach (Match match in matches)
                    {
                        if (match.Groups[PdfNamedAction.b("", 18)].Success)
                        {
                            width = match.Groups[PdfNamedAction.b("", 18)].Value;
                        }
                        if (match.Groups[PdfNamedAction.b("", 18)].Success)
                        {
                            glyphName = match.Groups[PdfNamedAction.b("", 18)].Value;
                        }
                        if (match.Groups[PdfNamedAction.b("", 18)].Success)
                        {
                            box = match.Groups[PdfNamedAction.b("", 18)].Value.Trim();
                        }
                    }
                    // The bounds stay null when no box group matched or the box text does not
                    // split into exactly four parsable numbers; the metric is still added without
                    // them.
                    if (box != string.Empty)
                    {
                        string[] boxParts = box.Split(new char[2] { ' ', '\t' });
                        if (boxParts.Length == 4)
                        {
                            try
                            {
                                bounds = new Rect2(NumberParser.ParseDouble(boxParts[0]), NumberParser.ParseDouble(boxParts[1]), NumberParser.ParseDouble(boxParts[2]), NumberParser.ParseDouble(boxParts[3]));
                            }
                            catch (System.FormatException)
                            {
                            }
                        }
                    }
                    // The width must parse as an int; when no width group matched, the empty
                    // string throws FormatException, and that line is dropped.
                    try
                    {
                        ((FontFile2)this.font.LoadFontFile()).AddCharMetric((ChangeInfo)new GlyphCode(glyphName), (double)int.Parse(width), bounds);
                    }
                    catch (System.FormatException)
                    {
                        // A line that fails is skipped without stopping the rest of the table.
                        NoOpHelper.DoNothing(string.Format(PdfNamedAction.b("", 18), glyphName));
                    }
                }
            }
            else if (name == PdfNamedAction.b("", 18))
            {
                ConfigHolder kernPairs = (ConfigHolder)entry.Value;
                foreach (ParsedItem line in kernPairs.Config)
                {
                    if (line.Kind != ObjectTypeEnum.String)
                    {
                        continue;
                    }
                    string text = (string)line.Value;
                    // Each kern line must match the pattern once; lines that don't match are
                    // skipped.
                    Match match = kernPairPattern.Match(text);
                    if (!match.Success)
                    {
                        continue;
                    }
                    string first = match.Groups[PdfNamedAction.b("", 18)].Value;
                    string second = match.Groups[PdfNamedAction.b("", 18)].Value;
                    string amount = match.Groups[PdfNamedAction.b("", 18)].Value;
                    // The amount may be fractional because it goes through ParseDouble; a pair
                    // whose amount fails to parse is dropped and the loop moves on.
                    try
                    {
                        ((FontFile2)this.font.LoadFontFile()).AddKernPair((ChangeInfo)new GlyphCode(first), (ChangeInfo)new GlyphCode(second), NumberParser.ParseDouble(amount));
                    }
                    catch (System.FormatException)
                    {
                        NoOpHelper.DoNothing(string.Format(PdfNamedAction.b("", 18), first, second));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies each entry of the decrypted charstring section through the same ApplyEntry dispatch
    /// used for the header.
    /// </summary>
    private void VisitCharStrings(object node)
    {
        CharStringTable table = (CharStringTable)node;
        foreach (ParsedItem item in table.Entries())
        {
            this.ApplyEntry(this.font, item);
        }
    }

    /// <summary>
    /// Applies the header entries first, then stores the table's encrypted section on the font
    /// data; LoadFiles reads it back from there for the charstring pass.
    /// </summary>
    private void VisitHeader(object node)
    {
        SubrTable table = (SubrTable)node;
        foreach (ParsedItem item in table.Entries())
        {
            this.ApplyEntry(this.font, item);
        }
        // This store is what lets the second pass in LoadFiles find data to decode.
        this.font.GetFontData().SetEncryptedData(table.EncryptedData());
    }

    /// <summary>
    /// Rebuilds the glyph table in parse order and maps each glyph name to its slot index.
    /// </summary>
    private void LoadCharStrings(FontCore target, ConfigHolder glyphs)
    {
        // The array is sized from the dictionary count, so each index from 0 to count-1 is filled
        // by the loop.
        target.GetFontData().CharStrings().Glyphs = new FontGlyphInfo[glyphs.Config.Count];
        target.GetFontData().CharStrings().GlyphIndex = new Hashtable();
        for (int i = 0; i < glyphs.Config.Count; i++)
        {
            ParsedItem item = glyphs.Config.ItemAt(i);
            FontGlyphInfo glyph = new FontGlyphInfo();
            glyph.SetName(item.Name);
            // Only program-byte entries carry outline data; a glyph of any other kind keeps its
            // name but has no data.
            if (item.Kind == ObjectTypeEnum.PSProgramBytes)
            {
                glyph.SetData((byte[])item.Value);
            }
            target.GetFontData().CharStrings().Glyphs[i] = glyph;
            // When two glyphs share a name, the later index replaces the earlier one in the index
            // table, while both stay in the array.
            target.GetFontData().CharStrings().GlyphIndex[glyph.GetName()] = i;
        }
    }

    /// <summary>
    /// Replaces the subroutine list with one entry per array item, keeping each item's position, so
    /// a subroutine's number is its index here.
    /// </summary>
    private void LoadSubrs(FontCore target, ContentTree subrs)
    {
        target.GetFontData().PrivateDict().SetSubrs(new AttachmentList());
        target.GetFontData().PrivateDict().Subrs().Entries = new CharStringEntry[subrs.Items().Count];
        for (int i = 0; i < subrs.Items().Count; i++)
        {
            ArrayItem item = subrs.Items().ItemAt(i);
            CharStringEntry entry = new CharStringEntry();
            // Items whose data is null or not a byte array give an empty entry, which still takes
            // up its index.
            if (item.Data() != null)
            {
                if (item.Data() is byte[])
                {
                    entry.SetData((byte[])item.Data());
                }
            }
            target.GetFontData().PrivateDict().Subrs().Entries[i] = entry;
        }
    }

    /// <summary>
    /// Applies one parsed entry to the font, choosing the target field by the entry's name.
    /// Dictionaries are recursed into, except the charstrings dictionary, which builds the glyph
    /// table.
    /// </summary>
    private void ApplyEntry(FontCore target, ParsedItem entry)
    {
        if (entry.Kind == ObjectTypeEnum.Dictionary)
        {
            string dictionaryName = entry.Name;
            // The charstrings dictionary is handled by LoadCharStrings and is not recursed into.
            if (dictionaryName != null && dictionaryName == PdfNamedAction.b("", 17))
            {
                this.LoadCharStrings(this.font, (ConfigHolder)entry.Value);
                return;
            }
            // Any other dictionary has its entries applied at this level through ApplyDictionary,
            // so nested keys reach this same dispatch.
            this.ApplyDictionary(target, (ConfigHolder)entry.Value);
            return;
        }

        string name = entry.Name;
        // Unnamed scalar entries cannot be matched to a field and are ignored.
        if (name == null)
        {
            return;
        }
        if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetVersion(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetNotice(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetFullName(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetFamilyName(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetWeight(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetItalicAngle(this.GetDouble(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetFixedPitch(this.GetBool(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetUnderlinePosition(this.GetDouble(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontInfo().SetUnderlineThickness(this.GetDouble(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().SetFontName(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            // A string-valued encoding is accepted only for the one name that selects the standard
            // encoding; any other name throws.
            if (entry.Kind == ObjectTypeEnum.String)
            {
                string encodingName = this.GetString(entry);
                if (encodingName == PdfNamedAction.b("", 17))
                {
                    ((FontDescriptor)target.LoadFontDescriptor()).GetEncoding().UseStandard();
                    return;
                }
                // This exception is not caught here, so the load fails as a whole and BuildFont
                // wraps it.
                throw new System.NotSupportedException(string.Format(PdfNamedAction.b("", 17), encodingName));
            }
            if (entry.Kind == ObjectTypeEnum.Array)
            {
                ContentTree items = (ContentTree)entry.Value;
                foreach (ArrayItem item in items.Items())
                {
                    // An auto-fill item holds ASCII text that the pattern splits into start, step
                    // and end values. The codes it covers are all given one fixed glyph name.
                    if (item.ItemType() == ArrayItemTypeEnum.AutoFillInstruction)
                    {
                        Regex pattern = new Regex(PdfNamedAction.b("", 17));
                        string instruction = Encoding.ASCII.GetString((byte[])item.Data());
                        Match match = pattern.Match(instruction);
                        // All three groups must have matched, otherwise the instruction is
                        // ignored.
                        if (match.Groups[PdfNamedAction.b("", 17)].Success && match.Groups[PdfNamedAction.b("", 17)].Success && match.Groups[PdfNamedAction.b("", 17)].Success)
                        {
                            int start = int.Parse(match.Groups[PdfNamedAction.b("", 17)].Value);
                            int step = int.Parse(match.Groups[PdfNamedAction.b("", 17)].Value);
                            int end = int.Parse(match.Groups[PdfNamedAction.b("", 17)].Value);
                            // A step of zero or less would never reach the end, so such
                            // instructions are skipped.
                            if (step > 0)
                            {
                                // The counter is a long so that adding the step near int.MaxValue
                                // cannot wrap below the end. With start 0, step 1 and end 255,
                                // codes 0 through 255 are set, which is 256 entries.
                                for (long code = start; code <= end; code += step)
                                {
                                    ((FontDescriptor)target.LoadFontDescriptor()).GetEncoding().SetGlyphName((int)code, PdfNamedAction.b("", 17));
                                }
                            }
                        }
                    }
                    else if (item.ItemType() == ArrayItemTypeEnum.EncodingItem)
                    {
                        ((FontDescriptor)target.LoadFontDescriptor()).GetEncoding().SetGlyphName(item.Code(), Encoding.ASCII.GetString((byte[])item.Data()));
                    }
                }
            }
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().SetPaintType(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().SetFontType(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontMatrix().SetValues(this.GetDoubleArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().FontBBox().SetValues(this.GetDoubleArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().SetUniqueId(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().Metrics().SetValue(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().SetStrokeWidth((double)this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetStdHW(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetStdVW(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetStemSnap(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            this.LoadSubrs(this.font, this.GetArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetStemSnap(entry.Value.ToString());
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetBlueValues(this.GetDoubleArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetOtherBlues(this.GetDoubleArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetFamilyBlues(this.GetDoubleArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetFamilyOtherBlues(this.GetDoubleArray(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetBlueScale(this.GetDouble(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetBlueShift(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetBlueFuzz(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetMinFeature(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetPassword(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetRndStemUp(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetOtherSubrs(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetForceBold(this.GetBool(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetLanguageGroup(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetUniqueId(this.GetInt(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetLenIV(this.GetInt(entry));
            // The value is also pushed into the shared reader, so data the reader decodes after
            // this point uses the font's own lenIV.
            this.reader.SetLenIV(target.GetFontData().PrivateDict().GetLenIV());
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetExpansionFactor(this.GetString(entry));
        }
        else if (name == PdfNamedAction.b("", 17))
        {
            target.GetFontData().PrivateDict().SetForceBold(this.GetBool(entry));
        }
    }

    /// <summary>
    /// Parses a space- or tab-separated inline array into doubles. Empty text, an entry of another
    /// kind, or any bad number gives an empty array.
    /// </summary>
    private double[] GetDoubleArray(ParsedItem item)
    {
        try
        {
            if (item.Kind == ObjectTypeEnum.InlineArray)
            {
                string text1 = (string)item.Value;
                if (text1.Length > 0)
                {
                    char[] separator = new char[2] { ' ', '\t' };
                    string[] textArray = text1.Trim().Split(separator);
                    // Counts non-empty parts first, so repeated separators don't create slots. "0
                    // 0  1 1" splits into five parts but gives four values.
                    int count = 0;
                    foreach (string part in textArray)
                    {
                        if (part != string.Empty)
                        {
                            count++;
                        }
                    }
                    double[] numArray = new double[count];
                    int index = 0;
                    foreach (string part in textArray)
                    {
                        if (part != string.Empty)
                        {
                            numArray[index++] = NumberParser.ParseDouble(part);
                        }
                    }
                    return numArray;
                }
            }
        }
        catch (System.FormatException)
        {
            NoOpHelper.DoNothing(string.Format(PdfNamedAction.b("", 15), (string)item.Value));
        }
        // A failed parse drops the whole array, not only the bad element.
        return new double[0];
    }

    /// <summary>
    /// Non-string entries read as the empty string, so their setters receive "" rather than null.
    /// </summary>
    private string GetString(ParsedItem item)
    {
        if (item.Kind == ObjectTypeEnum.String)
        {
            return (string)item.Value;
        }
        return string.Empty;
    }

    /// <summary>
    /// Accepts both number kinds; a double value is truncated toward zero by the cast, so 2.9 gives
    /// 2.
    /// </summary>
    private int GetInt(ParsedItem item)
    {
        if (item.Kind == ObjectTypeEnum.Number || item.Kind == ObjectTypeEnum.Integer)
        {
            if (item.Value is double)
            {
                return (int)((double)item.Value);
            }
            if (item.Value is int)
            {
                return (int)item.Value;
            }
        }
        // int.MinValue marks a missing or non-numeric value, and it is passed on to the setter as
        // is.
        return int.MinValue;
    }

    /// <summary>
    /// Only Number entries holding a double are read; integer-kind entries also give the
    /// double.MinValue marker here.
    /// </summary>
    private double GetDouble(ParsedItem item)
    {
        if (item.Kind == ObjectTypeEnum.Number && item.Value is double)
        {
            return (double)item.Value;
        }
        return double.MinValue;
    }

    /// <summary>
    /// Like GetDouble, but also accepts numbers written as strings, which metrics entries may
    /// carry.
    /// </summary>
    private double GetNumber(ParsedItem item)
    {
        if (item.Kind == ObjectTypeEnum.Number && item.Value is double)
        {
            return (double)item.Value;
        }
        if (item.Kind == ObjectTypeEnum.String && item.Value is string)
        {
            double num1 = double.MinValue;
            // When the text does not parse, TryParse writes 0 to the out value, so the result is 0
            // rather than the double.MinValue set on the line above.
            double.TryParse(NumberParser.NormalizeDecimal((string)item.Value), NumberStyles.Float, CultureInfo.InvariantCulture, out num1);
            return num1;
        }
        return double.MinValue;
    }

    /// <summary>
    /// Reads a boolean from string text; any other kind, or text that bool.Parse rejects, gives
    /// false.
    /// </summary>
    private bool GetBool(ParsedItem item)
    {
        if (item.Kind == ObjectTypeEnum.String && item.Value is string)
        {
            try
            {
                // bool.Parse ignores case and surrounding whitespace, so "True" and " false " are
                // both accepted.
                return bool.Parse((string)item.Value);
            }
            catch (System.FormatException)
            {
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the entry is not an array.
    /// </summary>
    private ContentTree GetArray(ParsedItem item)
    {
        if (item.Kind == ObjectTypeEnum.Array)
        {
            return (ContentTree)item.Value;
        }
        return null;
    }

    /// <summary>
    /// Applies each entry of a nested dictionary in order through ApplyEntry, so deeper
    /// dictionaries are handled the same way.
    /// </summary>
    private void ApplyDictionary(FontCore target, ConfigHolder dictionary)
    {
        foreach (ParsedItem current in dictionary.Config)
        {
            this.ApplyEntry(target, current);
        }
    }

    /// <summary>
    /// Builds both line patterns once for all instances.
    /// </summary>
    static Type1FontBuilder()
    {
        // IgnorePatternWhitespace makes unescaped spaces in the pattern text insignificant, and
        // Compiled trades a slower first use for faster matching on every metrics line.
        Type1FontBuilder.charMetricsPattern = new Regex(PdfNamedAction.b("", 0), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        Type1FontBuilder.kernPairPattern = new Regex(PdfNamedAction.b("", 0), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
    }
}
