/*
 * Builds a font descriptor from a set of font entries by copying each entry's stream into a shared
 * EncodingContext and running parsers that report back through OnParsed. BuildFont first sorts the
 * entries by kind, then picks the document type from them. LoadFontData then runs the char-strings
 * parser, then the encoding parser, and finally the object writer over a compact entry when one
 * exists. OnParsed routes object-writer results to the metrics setters and routes encoding and
 * char-string results through ApplyEntry into the document's font data. The entry fields, document
 * and encodingContext are instance state filled during one BuildFont call and read by every later
 * step.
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
/// Loads a Type 1 or compact font program and fills a font description from it.
/// </summary>
internal class Type1FontLoader : FontParserBase, IFontParseSink
{
    #region Fields
    /// <summary>
    /// Set by ReadEntries when an entry's kind equals the plain kind, or when the only entry has no
    /// kind. LoadFontData reads it when encodingContext is not binary.
    /// </summary>
    private NamedEntry plainFontEntry;
    /// <summary>
    /// Set for the binary kind; LoadFontData reads this entry instead of the plain one when
    /// encodingContext reports binary.
    /// </summary>
    private NamedEntry binaryFontEntry;
    /// <summary>
    /// When both compact fields are set, LoadFontData reads compactProgramEntry and ignores this
    /// one.
    /// </summary>
    private NamedEntry compactFontEntry;
    private NamedEntry compactProgramEntry;
    /// <summary>
    /// Assigned in BuildFont. Its runtime type (FontDocument or CompactFontWriter) decides whether
    /// LoadFontData parses a plain or binary program and whether ReadFontInfo handles case 0.
    /// </summary>
    private FontDocument document;
    /// <summary>
    /// Created once per loader and handed to every parser, carrying the binary flag, the raw bytes
    /// and the decryption setting between them.
    /// </summary>
    private EncodingContext encodingContext;

    /// <summary>
    /// Matches a single character metrics line.
    /// </summary>
    private static Regex charMetricsRegex;

    /// <summary>
    /// Matches a single kerning pair line.
    /// </summary>
    private static Regex kernPairRegex;

    /// <summary>
    /// Keys of the font information entries, in handling order.
    /// </summary>
    private static readonly string[] FontInfoKeys;

    /// <summary>
    /// Keys of the font program entries, in handling order.
    /// </summary>
    private static readonly string[] FontKeys;
    #endregion

    #region Constructors
    static Type1FontLoader()
    {
        // The patterns are built with IgnorePatternWhitespace, so whitespace inside them is not
        // literal; the metrics pattern runs on every char-metrics line and the kern pattern on
        // every kern line.
        charMetricsRegex = new Regex(PdfNamedAction.b("", 5), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        kernPairRegex = new Regex(PdfNamedAction.b("", 5), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // A key's position in this 19-entry array is its case number in ReadFontInfo's switch, so
        // reordering entries changes which setter each key reaches.
        FontInfoKeys = new string[]
        {
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2)
        };

        // A key's position in this 40-entry array (indices 0 to 39) is its case number in
        // ApplyEntry's switch; keep both in step.
        FontKeys = new string[]
        {
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2),
            PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2)
        };
    }

    public Type1FontLoader()
    {
        encodingContext = new EncodingContext();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Casts the document's metrics on each access, so it works only after BuildFont has assigned
    /// document.
    /// </summary>
    private IFontOperatorSink Metrics
    {
        get { return (IFontOperatorSink)document.GetMetrics(); }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Builds the font description from the given font entries.
    /// </summary>
    public FontDescriptor BuildFont(ActionInfo info)
    {
        // FontException passes through unchanged, and any other exception is wrapped in a
        // ProcessingException that keeps it as the inner exception.
        try
        {
            ReadEntries(info);

            // Plain and binary entries take precedence. If both kinds are present, a FontDocument
            // is built and the compact program is still read later in LoadFontData. If neither
            // kind is present, document keeps its earlier value.
            if (binaryFontEntry != null || plainFontEntry != null)
                document = new FontDocument(info);
            else if (compactProgramEntry != null || compactFontEntry != null)
                document = new CompactFontWriter(info);

            LoadFontData();
            return document;
        }
        catch (FontException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ProcessingException(PdfNamedAction.b("", 0), ex);
        }
    }

    public FontDescriptor BuildFont(ActionInfo info, DataReader reader)
    {
        // Returns null without reading either argument.
        return null;
    }

    /// <summary>
    /// Receives the results of the parsers this loader is registered with.
    /// </summary>
    public void OnParsed(object source)
    {
        // Dispatches on the runtime type of the parser that finished; a source of any other type
        // is ignored.
        if (source is PdfObjectWriter)
            ReadFontInfo(source);
        else if (source is EncodingTable)
            ReadEncodingItems(source);
        else if (source is CharStringsDict)
            ReadCharStrings(source);
    }
    #endregion

    #region Loading
    private void ReadEntries(ActionInfo info)
    {
        if (info == null)
            throw new FontFormatException(PdfNamedAction.b("", 11));

        var entries = info.GetEntries();
        // A lone entry without a kind is taken as the plain program and sets the context to
        // non-binary, skipping the loop below.
        if (entries.Length == 1 && entries[0].GetKind() == null)
        {
            plainFontEntry = entries[0];
            encodingContext.SetBinary(false);
            return;
        }

        // The loop walks backwards, so when several entries share a kind, the one with the lowest
        // index is assigned last and wins. The binary flag also ends up set by the lowest-indexed
        // plain or binary entry. For example, with [plain, binary], the binary entry sets true
        // first and then the plain entry sets false.
        for (int i = entries.Length - 1; i >= 0; i--)
        {
            var kind = entries[i].GetKind();

            // This test is separate from the else-if chain below, so an entry matching the plain
            // kind is still compared against the other kinds.
            if (kind == TransformProvider.GetInstance().GetPlainKind())
            {
                plainFontEntry = entries[i];
                encodingContext.SetBinary(false);
            }

            if (kind == TransformProvider.GetInstance().GetBinaryKind())
            {
                binaryFontEntry = entries[i];
                encodingContext.SetBinary(true);
            }
            else if (kind == TransformProvider.GetInstance().GetCompactKind())
            {
                compactFontEntry = entries[i];
            }
            else if (kind == TransformProvider.GetInstance().GetCompactProgramKind())
            {
                compactProgramEntry = entries[i];
            }
        }
    }

    private void LoadFontData()
    {
        // Plain and binary programs are parsed only for a FontDocument; a CompactFontWriter skips
        // straight to the compact program.
        if (document != null && !(document is CompactFontWriter))
        {
            // The binary flag set in ReadEntries selects which entry's stream is read.
            EntryContext context = encodingContext.IsBinary()
                ? binaryFontEntry.GetContext()
                : plainFontEntry.GetContext();
            Stream stream = context.GetStream();
            try
            {
                // The stream is rewound because it may already have been read; the whole content
                // is copied into a buffer sized by its Length.
                stream.Position = 0L;
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);
                encodingContext.SetData(data);

                // Char strings are parsed first. Their results pass through OnParsed to
                // ReadCharStrings and ApplyEntry, which can set lenIV and the font data's encoding
                // before the encoding parse below.
                CharStringsDict charStrings = new CharStringsDict(encodingContext);
                charStrings.SetSink(this);
                try
                {
                    charStrings.Parse();
                }
                finally
                {
                    // The sink is cleared in finally, so the parser drops its reference to this
                    // loader even when Parse throws.
                    charStrings.SetSink(null);
                }

                // The decryption value is taken from the font data that the char-strings pass just
                // filled, so the encoding parser sees it.
                encodingContext.SetDecryption(document.GetFontData().GetDecryption());
                EncodingTable encoding = new EncodingTable(encodingContext);
                encoding.SetSink(this);
                try
                {
                    int position;
                    // Parsing starts at offset 0; the end position it reports is not used.
                    encoding.Parse(0, out position);
                }
                finally
                {
                    encoding.SetSink(null);
                }
            }
            finally
            {
                // The stream is closed only when the context reports owning it; otherwise the
                // caller keeps it open.
                if (context != null && context.OwnsStream())
                    stream.Close();
            }
        }

        // This section runs for either document type. A compact program entry is preferred over a
        // compact font entry, and when neither exists the step is skipped.
        EntryContext programContext;
        if (compactProgramEntry != null)
            programContext = compactProgramEntry.GetContext();
        else if (compactFontEntry != null)
            programContext = compactFontEntry.GetContext();
        else
            programContext = null;

        if (programContext != null)
        {
            Stream programStream = programContext.GetStream();
            try
            {
                programStream.Position = 0L;
                byte[] data = new byte[programStream.Length];
                programStream.Read(data, 0, (int)programStream.Length);
                // The same context is reused, so its data is replaced by the compact program's
                // bytes here.
                encodingContext.SetData(data);

                PdfObjectWriter writer = new PdfObjectWriter(encodingContext);
                writer.SetSink(this);
                try
                {
                    // Results arrive through OnParsed as PdfObjectWriter and are handled by
                    // ReadFontInfo.
                    writer.WriteObjects();
                }
                finally
                {
                    writer.SetSink(null);
                }
            }
            finally
            {
                if (programContext.OwnsStream())
                    programStream.Close();
            }
        }

        // After all parsing, a font whose name equals this fixed name has its encoding replaced
        // with the symbol encoding, overriding any encoding set while parsing.
        if (document.GetFontName() == PdfNamedAction.b("", 9))
            ((FontState)document.GetState()).SetEncoding(StandardEncodings.GetSymbolEncoding());
    }
    #endregion

    #region Font information
    private void ReadFontInfo(object source)
    {
        PdfObjectWriter writer = (PdfObjectWriter)source;
        // Each catalog item is matched by key. Items without a key, keys not in FontInfoKeys
        // (index -1) and positions that have no case are ignored.
        foreach (FontObject item in writer.Catalog().GetItems())
        {
            string key = item.GetKey();
            if (key == null)
                continue;

            switch (Array.IndexOf(FontInfoKeys, key))
            {
                case 0:
                {
                    // Encoding names are applied only to compact documents; for other documents
                    // this key is skipped.
                    if (!(document is CompactFontWriter))
                        break;
                    string encodingName = (string)item.GetValue();
                    if (encodingName == null)
                        break;
                    // One encoding name switches the glyph names to the standard set. The other
                    // name clears them and refills them from the platform's encoding table found
                    // for the font name.
                    if (encodingName == PdfNamedAction.b("", 2))
                    {
                        ((FontState)document.GetState()).GetGlyphNames().UseStandard();
                    }
                    else if (encodingName == PdfNamedAction.b("", 2))
                    {
                        ((FontState)document.GetState()).GetGlyphNames().Clear();
                        var names = PlatformProvider.GetInstance().GetEncodings().FindByFontName(document.GetFontName());
                        // When no table is found for the font name, the glyph names stay cleared.
                        if (names != null)
                        {
                            foreach (int code in names.Keys)
                                ((FontState)document.GetState()).GetGlyphNames().SetName(code, names.GetName(code));
                        }
                    }
                    break;
                }
                case 1:
                    // The value is cast to string, so a non-string value throws
                    // InvalidCastException.
                    Metrics.SetFullName((string)item.GetValue());
                    break;
                case 2:
                    Metrics.SetFamilyName((string)item.GetValue());
                    break;
                case 3:
                    Metrics.SetWeight((string)item.GetValue());
                    break;
                case 4:
                    // ParseNumber accepts a number or a numeric string; an entry of another type
                    // yields double.MinValue.
                    Metrics.SetItalicAngle(ParseNumber(item));
                    break;
                case 5:
                    Metrics.SetUnderlinePosition(ParseNumber(item));
                    break;
                case 6:
                    Metrics.SetUnderlineThickness(ParseNumber(item));
                    break;
                case 7:
                    Metrics.SetCapHeight(ParseNumber(item));
                    break;
                case 8:
                    Metrics.SetXHeight(ParseNumber(item));
                    break;
                case 9:
                    Metrics.Ascender = ParseNumber(item);
                    break;
                case 10:
                    Metrics.Descender = ParseNumber(item);
                    break;
                case 11:
                    Metrics.SetStemH(ParseNumber(item));
                    break;
                case 12:
                    Metrics.SetStemV(ParseNumber(item));
                    break;
                case 13:
                    Metrics.SetFixedPitch(ParseBoolean(item));
                    break;
                case 14:
                {
                    // The split uses single spaces and tabs, so any run of whitespace leaves empty
                    // parts and fails the four-part check. For example, "0 -200 1000 900" yields
                    // four parts, but a double space yields five and the box is skipped.
                    string[] parts = ((string)item.GetValue()).Split(new char[] { ' ', '\t' });
                    if (parts.Length != 4)
                        break;
                    // If any part fails to parse, the FormatException is swallowed and the
                    // bounding box is left unset.
                    try
                    {
                        Metrics.SetBoundingBox(new BoundingBox(
                            NumberParser.ParseDouble(parts[0]),
                            NumberParser.ParseDouble(parts[1]),
                            NumberParser.ParseDouble(parts[2]),
                            NumberParser.ParseDouble(parts[3])));
                    }
                    catch (FormatException)
                    {
                    }
                    break;
                }
                case 15:
                    // Cases 15 and 17 expect the value to be a nested catalog of text lines.
                    ReadCharMetrics((DocumentCatalog)item.GetValue());
                    break;
                case 17:
                    ReadKernPairs((DocumentCatalog)item.GetValue());
                    break;
            }
        }
    }

    private void ReadCharMetrics(DocumentCatalog metrics)
    {
        foreach (FontObject entry in metrics.GetItems())
        {
            // Only string entries are parsed as metric lines; all others are skipped.
            if (entry.GetObjectType() != ObjectTypeEnum.String)
                continue;

            string line = (string)entry.GetValue();
            MatchCollection matches = charMetricsRegex.Matches(line);
            string code = string.Empty;
            string name = string.Empty;
            string box = string.Empty;
            BoundingBox bounds = null;

            // Every match on the line is scanned, so a later match's successful group overwrites a
            // value from an earlier one.
            foreach (Match match in matches)
            {
                if (match.Groups[PdfNamedAction.b("", 2)].Success)
                    code = match.Groups[PdfNamedAction.b("", 2)].Value;
                if (match.Groups[PdfNamedAction.b("", 2)].Success)
                    name = match.Groups[PdfNamedAction.b("", 2)].Value;
                if (match.Groups[PdfNamedAction.b("", 2)].Success)
                    box = match.Groups[PdfNamedAction.b("", 2)].Value.Trim();
            }

            // The box follows the same four-part rule as the font bounding box. When it fails,
            // bounds stays null and the metric is still added.
            if (box != string.Empty)
            {
                string[] parts = box.Split(new char[] { ' ', '\t' });
                if (parts.Length == 4)
                {
                    try
                    {
                        bounds = new BoundingBox(
                            NumberParser.ParseDouble(parts[0]),
                            NumberParser.ParseDouble(parts[1]),
                            NumberParser.ParseDouble(parts[2]),
                            NumberParser.ParseDouble(parts[3]));
                    }
                    catch (FormatException)
                    {
                    }
                }
            }

            try
            {
                // The code is parsed with int.Parse in the current culture and stored as a double.
                // If no code group matched, code is empty, int.Parse throws FormatException, and
                // the metric is skipped with a warning naming the glyph.
                Metrics.AddCharMetric(new FontTokens(name), (double)int.Parse(code), bounds);
            }
            catch (FormatException)
            {
                ErrorReporter.Warn(string.Format(PdfNamedAction.b("", 2), name));
            }
        }
    }

    private void ReadKernPairs(DocumentCatalog pairs)
    {
        foreach (FontObject entry in pairs.GetItems())
        {
            if (entry.GetObjectType() != ObjectTypeEnum.String)
                continue;

            // Only the first match on each line is used, and lines that do not match are skipped
            // without a warning.
            Match match = kernPairRegex.Match((string)entry.GetValue());
            if (!match.Success)
                continue;

            string first = match.Groups[PdfNamedAction.b("", 2)].Value;
            string second = match.Groups[PdfNamedAction.b("", 2)].Value;
            string amount = match.Groups[PdfNamedAction.b("", 2)].Value;
            try
            {
                // An amount that fails to parse skips the pair and warns with both glyph names.
                Metrics.AddKernPair(new FontTokens(first), new FontTokens(second), NumberParser.ParseDouble(amount));
            }
            catch (FormatException)
            {
                ErrorReporter.Warn(string.Format(PdfNamedAction.b("", 2), first, second));
            }
        }
    }
    #endregion

    #region Font program
    private void ReadEncodingItems(object source)
    {
        EncodingTable table = (EncodingTable)source;
        // Each item is routed through ApplyEntry against the current document.
        foreach (FontObject item in table.GetItems())
            ApplyEntry(document, item);
    }

    private void ReadCharStrings(object source)
    {
        CharStringsDict charStrings = (CharStringsDict)source;
        foreach (FontObject item in charStrings.GetItems())
            ApplyEntry(document, item);

        // The encoding the char-strings parser detected is stored after its items, so LoadFontData
        // can read the font data when it configures the encoding parser.
        document.GetFontData().SetEncoding(charStrings.GetEncoding());
    }

    private void ReadCharStringTable(FontDocument target, DocumentCatalog dictionary)
    {
        // The table's entries and its name index are replaced rather than merged, so only the last
        // dictionary handled remains.
        var charStrings = target.GetFontData().GetCharStrings();
        charStrings.Entries = new CharStringEntry[dictionary.GetItems().Count];
        charStrings.Index = new Hashtable();

        for (int i = 0; i < dictionary.GetItems().Count; i++)
        {
            FontObject item = dictionary.GetItems().GetItem(i);
            CharStringEntry entry = new CharStringEntry();
            entry.SetName(item.GetKey());
            // An item that is not program bytes still gets an entry with its name, but with no
            // data, so positions stay aligned with the dictionary.
            if (item.GetObjectType() == ObjectTypeEnum.PSProgramBytes)
                entry.SetData((byte[])item.GetValue());

            charStrings.Entries[i] = entry;
            // The index maps each name to its array position; with duplicate names the later
            // position wins, while both entries stay in the array.
            charStrings.Index[entry.GetName()] = i;
        }
    }

    private void ReadSubroutines(FontDocument target, FontArray subroutines)
    {
        var privateDictionary = target.GetFontData().GetPrivateDictionary();
        privateDictionary.SetSubroutines(new SubroutineSet());
        // The array is sized to the item count, and index i is filled from item i.
        privateDictionary.GetSubroutines().Items = new BinaryPayload[subroutines.GetItems().Count];

        for (int i = 0; i < subroutines.GetItems().Count; i++)
        {
            FontArrayItem item = subroutines.GetItems().GetItem(i);
            BinaryPayload payload = new BinaryPayload();
            // A non-byte value leaves an empty payload in its slot instead of shifting later items
            // down.
            if (item.GetValue() is byte[])
                payload.SetData((byte[])item.GetValue());

            privateDictionary.GetSubroutines().Items[i] = payload;
        }
    }

    private void ReadEncodingArray(FontDocument target, FontArray encoding)
    {
        foreach (FontArrayItem item in encoding.GetItems())
        {
            if (item.GetItemType() == ArrayItemTypeEnum.AutoFillInstruction)
            {
                Regex rangeRegex = new Regex(PdfNamedAction.b("", 2));
                // The auto-fill item's bytes are read as ASCII text and matched against the range
                // pattern, and all three groups must succeed before anything is filled.
                string text = Encoding.ASCII.GetString((byte[])item.GetValue());
                Match match = rangeRegex.Match(text);
                if (match.Groups[PdfNamedAction.b("", 2)].Success
                    && match.Groups[PdfNamedAction.b("", 2)].Success
                    && match.Groups[PdfNamedAction.b("", 2)].Success)
                {
                    int start = int.Parse(match.Groups[PdfNamedAction.b("", 2)].Value);
                    int step = int.Parse(match.Groups[PdfNamedAction.b("", 2)].Value);
                    int end = int.Parse(match.Groups[PdfNamedAction.b("", 2)].Value);
                    // A step of zero or less is skipped, which keeps the loop below from running
                    // forever.
                    if (step > 0)
                    {
                        // The long counter keeps code += step from wrapping when end is near
                        // int.MaxValue. For example, start 0, step 2 and end 6 set codes 0, 2, 4
                        // and 6 to the same fixed name.
                        for (long code = start; code <= end; code += step)
                            ((FontState)target.GetState()).GetGlyphNames().SetName((int)code, PdfNamedAction.b("", 2));
                    }
                }
            }
            else if (item.GetItemType() == ArrayItemTypeEnum.EncodingItem)
            {
                ((FontState)target.GetState()).GetGlyphNames().SetName(item.GetCode(), Encoding.ASCII.GetString((byte[])item.GetValue()));
            }
        }
    }

    private void ApplyDictionary(FontDocument target, DocumentCatalog dictionary)
    {
        // Recursing through ApplyEntry flattens nested dictionaries, so a key is handled the same
        // at any depth.
        foreach (FontObject item in dictionary.GetItems())
            ApplyEntry(target, item);
    }

    private void ApplyEntry(FontDocument target, FontObject entry)
    {
        if (entry.GetObjectType() == ObjectTypeEnum.Dictionary)
        {
            string dictionaryName = entry.GetKey();
            // A dictionary with this name becomes the char-string table; any other dictionary is
            // descended into, and either way nothing further is done with this entry.
            if (dictionaryName != null && dictionaryName == PdfNamedAction.b("", 2))
                ReadCharStringTable(document, (DocumentCatalog)entry.GetValue());
            else
                ApplyDictionary(target, (DocumentCatalog)entry.GetValue());
            return;
        }

        string key = entry.GetKey();
        if (key == null)
            return;

        // The key's index in FontKeys selects the case; unknown keys give -1 and are ignored.
        switch (Array.IndexOf(FontKeys, key))
        {
            case 0:
                target.GetFontData().GetFontInfo().SetVersion(GetString(entry));
                break;
            case 1:
                target.GetFontData().GetFontInfo().SetNotice(GetString(entry));
                break;
            case 2:
                target.GetFontData().GetFontInfo().SetFullName(GetString(entry));
                break;
            case 3:
                target.GetFontData().GetFontInfo().SetFamilyName(GetString(entry));
                break;
            case 4:
                target.GetFontData().GetFontInfo().SetWeight(GetString(entry));
                break;
            case 5:
                target.GetFontData().GetFontInfo().SetItalicAngle(GetNumber(entry));
                break;
            case 6:
                target.GetFontData().GetFontInfo().SetFixedPitch(ParseBoolean(entry));
                break;
            case 7:
                target.GetFontData().GetFontInfo().SetUnderlinePosition(GetNumber(entry));
                break;
            case 8:
                target.GetFontData().GetFontInfo().SetUnderlineThickness(GetNumber(entry));
                break;
            case 9:
                target.GetFontData().SetFontName(GetString(entry));
                break;
            case 10:
                // A string encoding must equal one accepted name, or NotSupportedException is
                // thrown, which BuildFont wraps. An array is read item by item, and other object
                // types are ignored.
                if (entry.GetObjectType() == ObjectTypeEnum.String)
                {
                    string encodingName = GetString(entry);
                    if (encodingName != PdfNamedAction.b("", 2))
                        throw new NotSupportedException(string.Format(PdfNamedAction.b("", 2), encodingName));
                    ((FontState)target.GetState()).GetGlyphNames().UseStandard();
                }
                else if (entry.GetObjectType() == ObjectTypeEnum.Array)
                {
                    ReadEncodingArray(target, (FontArray)entry.GetValue());
                }
                break;
            case 11:
                // GetInteger returns int.MinValue for non-numeric entries, and that value is
                // stored as is.
                target.GetFontData().SetPaintType(GetInteger(entry));
                break;
            case 12:
                target.GetFontData().SetFontType(GetInteger(entry));
                break;
            case 13:
                target.GetFontData().GetFontMatrix().SetValues(GetNumberArray(entry));
                break;
            case 14:
                target.GetFontData().GetFontBounds().SetValues(GetNumberArray(entry));
                break;
            case 15:
                target.GetFontData().SetUniqueId(GetInteger(entry));
                break;
            case 16:
                target.GetFontData().GetMetricsInfo().SetName(GetString(entry));
                break;
            case 17:
                // The integer is widened to double; a non-numeric entry becomes int.MinValue as a
                // double.
                target.GetFontData().SetStrokeWidth((double)GetInteger(entry));
                break;
            case 18:
                target.GetFontData().GetPrivateDictionary().SetDefineProcedure(GetString(entry));
                break;
            case 19:
                target.GetFontData().GetPrivateDictionary().SetPutProcedure(GetString(entry));
                break;
            case 20:
                target.GetFontData().GetPrivateDictionary().SetReadProcedure(GetString(entry));
                break;
            case 21:
                ReadSubroutines(document, GetArray(entry));
                break;
            case 22:
                // Takes the value's ToString() whatever its object type, unlike the GetString
                // cases.
                target.GetFontData().GetPrivateDictionary().SetReadProcedure(entry.GetValue().ToString());
                break;
            case 23:
                target.GetFontData().GetPrivateDictionary().SetBlueValues(GetNumberArray(entry));
                break;
            case 24:
                target.GetFontData().GetPrivateDictionary().SetOtherBlues(GetNumberArray(entry));
                break;
            case 25:
                target.GetFontData().GetPrivateDictionary().SetFamilyBlues(GetNumberArray(entry));
                break;
            case 26:
                target.GetFontData().GetPrivateDictionary().SetFamilyOtherBlues(GetNumberArray(entry));
                break;
            case 27:
                target.GetFontData().GetPrivateDictionary().SetBlueScale(GetNumber(entry));
                break;
            case 28:
                target.GetFontData().GetPrivateDictionary().SetBlueShift(GetInteger(entry));
                break;
            case 29:
                target.GetFontData().GetPrivateDictionary().SetBlueFuzz(GetInteger(entry));
                break;
            case 30:
                target.GetFontData().GetPrivateDictionary().SetStdHW(GetString(entry));
                break;
            case 31:
                target.GetFontData().GetPrivateDictionary().SetStdVW(GetString(entry));
                break;
            case 32:
                target.GetFontData().GetPrivateDictionary().SetStemSnapH(GetString(entry));
                break;
            case 33:
                target.GetFontData().GetPrivateDictionary().SetStemSnapV(GetString(entry));
                break;
            case 34:
                target.GetFontData().GetPrivateDictionary().SetForceBold(ParseBoolean(entry));
                break;
            case 35:
                target.GetFontData().GetPrivateDictionary().SetLanguageGroup(GetInteger(entry));
                break;
            case 36:
                target.GetFontData().GetPrivateDictionary().SetPassword(GetInteger(entry));
                break;
            case 37:
                target.GetFontData().GetPrivateDictionary().SetLenIV(GetInteger(entry));
                // The new lenIV is also pushed to encodingContext, so parsing that follows uses
                // the same value.
                encodingContext.SetDecryption(target.GetFontData().GetPrivateDictionary().GetLenIV());
                break;
            case 38:
                target.GetFontData().GetPrivateDictionary().SetMinFeature(GetString(entry));
                break;
            case 39:
                target.GetFontData().GetPrivateDictionary().SetForceBold(ParseBoolean(entry));
                break;
        }
    }
    #endregion

    #region Value conversion
    private double[] GetNumberArray(FontObject entry)
    {
        try
        {
            // Only inline arrays held as text are parsed; any other type, or empty text, returns
            // an empty array.
            if (entry.GetObjectType() == ObjectTypeEnum.InlineArray)
            {
                string text = (string)entry.GetValue();
                if (text.Length > 0)
                {
                    // Repeated separators leave empty parts, so the first pass counts only
                    // non-empty parts to size the result exactly. For example, " 1  2 3 " trims to
                    // "1  2 3", splits into ["1","","2","3"], counts 3 and returns [1,2,3].
                    string[] parts = text.Trim().Split(new char[] { ' ', '\t' });
                    int count = 0;
                    foreach (string part in parts)
                    {
                        if (part != string.Empty)
                            count++;
                    }

                    double[] values = new double[count];
                    int index = 0;
                    foreach (string part in parts)
                    {
                        if (part != string.Empty)
                            values[index++] = NumberParser.ParseDouble(part);
                    }
                    return values;
                }
            }
        }
        catch (FormatException)
        {
            // A part that fails to parse abandons the whole array after a warning showing the raw
            // text, and an empty array is returned.
            ErrorReporter.Warn(string.Format(PdfNamedAction.b("", 11), (string)entry.GetValue()));
        }

        return new double[0];
    }

    private string GetString(FontObject entry)
    {
        // Non-string entries give an empty string, not null.
        if (entry.GetObjectType() == ObjectTypeEnum.String)
            return (string)entry.GetValue();
        return string.Empty;
    }

    private int GetInteger(FontObject entry)
    {
        if (entry.GetObjectType() == ObjectTypeEnum.Number || entry.GetObjectType() == ObjectTypeEnum.Integer)
        {
            // A double is truncated toward zero, so 2.9 gives 2 and -2.9 gives -2. Any other case
            // returns int.MinValue as a marker.
            if (entry.GetValue() is double)
                return (int)(double)entry.GetValue();
            if (entry.GetValue() is int)
                return (int)entry.GetValue();
        }
        return int.MinValue;
    }

    private double GetNumber(FontObject entry)
    {
        // Only Number entries holding a double count; an entry of type Integer returns
        // double.MinValue here, unlike GetInteger.
        if (entry.GetObjectType() == ObjectTypeEnum.Number && entry.GetValue() is double)
            return (double)entry.GetValue();
        return double.MinValue;
    }

    private double ParseNumber(FontObject entry)
    {
        if (entry.GetObjectType() == ObjectTypeEnum.Number && entry.GetValue() is double)
            return (double)entry.GetValue();

        // The text is normalized and then parsed with the invariant culture. On failure TryParse
        // writes 0 to value, so an unparseable string yields 0, while entries of other types yield
        // double.MinValue.
        if (entry.GetObjectType() == ObjectTypeEnum.String && entry.GetValue() is string)
        {
            double value = double.MinValue;
            double.TryParse(NumberParser.NormalizeDecimal((string)entry.GetValue()), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        return double.MinValue;
    }

    private bool ParseBoolean(FontObject entry)
    {
        if (entry.GetObjectType() == ObjectTypeEnum.String && entry.GetValue() is string)
        {
            bool value;
            // bool.TryParse accepts "true" or "false" in any letter case with surrounding
            // whitespace; anything else, or a non-string entry, yields false.
            if (bool.TryParse((string)entry.GetValue(), out value))
                return value;
        }
        return false;
    }

    private FontArray GetArray(FontObject entry)
    {
        // Non-array entries return null.
        if (entry.GetObjectType() == ObjectTypeEnum.Array)
            return (FontArray)entry.GetValue();
        return null;
    }
    #endregion
}
