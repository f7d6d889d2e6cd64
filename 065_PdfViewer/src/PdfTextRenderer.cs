/*
 * Decodes the text operands of a PDF page's content stream for one font and draws the matching
 * glyph outlines on a canvas. The constructor reads the page resources and the font dictionary and
 * tries to create a PDFFontViewer; whether that worked is kept in isLoaded, which then chooses
 * between two decoding paths. On the loaded path, ParseTextOperand returns decoded text as it is
 * and caches it in lastText and lastRawText. Otherwise the text is remapped through the width map
 * or the encoding map, both built from the font dictionary on first use. For array operands,
 * ParseTextOperand flushes runs to SegmentHandler and moves the renderer's text position by the
 * kerning numbers between strings. DrawGlyphs asks FontViewer for glyphs; when that lookup fails,
 * it falls back to the cached text and switches the instance to the unloaded path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media;
using LanvoDex;
using Spire.PdfViewer;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
using Spire.PdfViewer.Font;
using Spire.PdfViewer.SL.Graphics;
using Spire.PdfViewer.SL.SLSystem.Text;

internal partial class PdfTextRenderer
{
    /// <summary>
    /// Called from ParseTextOperand for each text run that comes before a kerning number inside an
    /// array operand; every call shown passes true for toUnicode.
    /// </summary>
    internal delegate void TextSegmentHandler(string actualText, PdfTextRenderer renderer, string characterString, bool toUnicode, PDFViewMode mode);

    public const string FontFileKey = "FontFile";
    public const string FontFile2Key = "FontFile2";
    public const string FontFile3Key = "FontFile3";
    public const string FlagsKey = "Flags";
    private const string ReplacementCharacter = "�";
    /// <summary>
    /// Maps one character code to another, with both stored as doubles. It is built lazily by the
    /// WidthMap property from a stream entry of the font dictionary and is empty, not null, when
    /// that entry is missing.
    /// </summary>
    private Dictionary<double, double> widthMap;
    /// <summary>
    /// Maps a decimal code string such as "32" to a glyph name. It is built lazily by EncodingMap
    /// from a numbers-and-names array in the font's encoding dictionary.
    /// </summary>
    private Dictionary<string, string> encodingMap;
    private PdfDictionary fontDictionary;
    private string baseFontName;
    /// <summary>
    /// True only when PDFFontViewer.Create returned an object. DrawGlyphs clears it through
    /// SetLoaded after a glyph lookup fails. Most decoding methods branch on it.
    /// </summary>
    private bool isLoaded;
    internal TextSegmentHandler SegmentHandler;

    /// <summary>
    /// Shared by all instances; DetermineBaseFontName swaps a font name for its entry here and
    /// keeps the name when the lookup throws.
    /// </summary>
    internal static Dictionary<string, string> GlyphNameMap;

    /// <summary>
    /// One FontFace per point size, created on the first GetOrCreateFont call.
    /// </summary>
    private Dictionary<float, FontFace> fontCache;
    /// <summary>
    /// Regular also means "not yet detected", so the Style getter runs DetectStyle again while the
    /// value stays Regular.
    /// </summary>
    private WPFFontStyle style;

    private PdfPageBase page;
    internal PDFFontViewer FontViewer;
    private readonly FontFamilyCache fontFamilyCache = new FontFamilyCache();

    /// <summary>
    /// The last text decoded on the loaded path. DrawGlyphs passes it, with lastRawText, to
    /// ResolveFontName when glyph lookup throws.
    /// </summary>
    private string lastText = string.Empty;
    private string lastRawText = string.Empty;

    static PdfTextRenderer()
    {
    }

    public PdfTextRenderer()
    {

    }

    /// <summary>
    /// Needs a non-null page. A font object that is not a PdfDictionary leaves fontDictionary null,
    /// which IsSubsetFont checks for.
    /// </summary>
    public PdfTextRenderer(PdfPageBase page, PdfObject font)
    {
        fontFamilyCache = new FontFamilyCache();
        lastText = string.Empty;
        lastRawText = string.Empty;
        this.page = page;
        Resources = page.GetResources();
        fontDictionary = font as PdfDictionary;
        // Any exception from PDFFontViewer.Create is swallowed, so FontViewer stays null and
        // isLoaded ends up false; the instance then decodes text only through the width and
        // encoding maps.
        try
        {
            FontViewer = PDFFontViewer.Create(fontDictionary, Resources);
        }
        catch
        {
        }
        isLoaded = !(FontViewer == null);
    }

    /// <summary>
    /// Returns true only when the entry looked up through PDFFontViewer.GetObject is a PdfName
    /// whose value ends with the fixed suffix. A null dictionary, a missing entry, a value that is
    /// not a name, or a null name value each return false.
    /// </summary>
    internal bool IsSubsetFont()
    {
        PdfObject value = null;
        string name = null;
        if (fontDictionary == null)
        {
            return false;
        }
        else
        {
            value = PDFFontViewer.GetObject(fontDictionary, "flInhegUvapqhmgcfbegtnZYO1Fvt");
            if (value == null)
            {
                return false;
            }
        }

        if ((value is PdfName))
        {
            name = (value as PdfName).Value;
        }
        else
        {
            return false;
        }
        if (name == null)
        {
            return false;
        }
        else
        {
            return name.EndsWith("flF1hjUk");
        }
    }

    /// <summary>
    /// A repeated size returns the same FontFace instance. The font name and style come from
    /// BaseFontName and Style, which are computed and cached on first access.
    /// </summary>
    public FontFace GetOrCreateFont(float size)
    {
        if (this.fontCache == null)
        {
            this.fontCache = new Dictionary<float, FontFace>();
        }

        if (this.fontCache.ContainsKey(size))
        {
            return this.fontCache[size];
        }

        string str = this.BaseFontName;
        // The key was just checked as absent, so Add cannot throw for a duplicate here; the new
        // face is read back from the cache.
        this.fontCache.Add(size, new FontFace(str, (double)size, Style));
        return this.fontCache[size];
    }

    /// <summary>
    /// Unlike GetOrCreateFont, this builds a new FontFace on every call and caches nothing.
    /// </summary>
    public FontFace CreateFont(double size)
    {
        string str = this.BaseFontName;
        return new FontFace(str, size, Style);
    }

    /// <summary>
    /// Gets Font Style
    /// </summary>  
    public WPFFontStyle Style
    {
        get
        {
            if (style == WPFFontStyle.Regular)
            {
                style = DetectStyle();
            }
            return style;
        }
    }

    internal PdfDictionary FontDictionary
    {
        get { return fontDictionary; }
    }

    /// <summary>
    /// Reads FontName, takes the part after the first '-' or ',' separator, and maps Italic or
    /// Oblique to Italic and Bold or Black to Bold. The italic test comes first, so a suffix of
    /// "BoldItalic" returns Italic alone. A missing FontName entry, or a name without a marker,
    /// returns Regular.
    /// </summary>
    private WPFFontStyle DetectStyle()
    {
        PdfName fontName = null;
        string suffix;
        WPFFontStyle result = WPFFontStyle.Regular;

        if (!fontDictionary.ContainsKey("FontName"))
        {
            return result;
        }
        fontName = fontDictionary.Get("FontName") as PdfName;
        if (!fontName.Value.Contains(LookUpTableFPInterp.Decrypt("", 2)) && !fontName.Value.Contains(LookUpTableFPInterp.Decrypt("", 2)))
        {
            return result;
        }
        suffix = string.Empty;
        if (fontName.Value.Contains(LookUpTableFPInterp.Decrypt("", 2)))
        {
            // Index 1 assumes the separator is present in the name; a name containing the marker
            // but not '-' would throw IndexOutOfRangeException.
            suffix = fontName.Value.Split(new char[] { '-' })[1];
        }
        else if (fontName.Value.Contains(LookUpTableFPInterp.Decrypt("", 2)))
        {
            suffix = fontName.Value.Split(new char[] { ',' })[1];
        }
        if (suffix == null)
        {
            return result;
        }
        if (suffix.Contains("Italic") || suffix.Contains("Oblique"))
        {
            return result | WPFFontStyle.Italic;
        }
        if (suffix.Contains("Bold") || suffix.Contains("Black"))
        {
            return result | WPFFontStyle.Bold;
        }
        return result;
    }

    /// <summary>
    /// horizontalScale is |Height/100|, so a Height of 50 gives 0.5. The canvas is moved to origin
    /// and scaled by Baseline horizontally and by Baseline*horizontalScale vertically, so glyph
    /// outlines in font units come out at text size. Save and Restore keep these transforms from
    /// leaking into later drawing.
    /// </summary>
    public void DrawGlyphs(PageRenderer renderer, TextElement element, Canvas2 canvas, Point origin)
    {
        WPFGraphicsState savedState;
        float horizontalScale = Math.Abs(element.Height / 100f);

        IList<PDFGlyph> glyphs;
        try
        {
            glyphs = FontViewer.GetGlyphs(this.ReplaceDelimiters(element.Text));
        }
        catch (ArgumentOutOfRangeException)
        {
            // The glyph lookup failed, so nothing is drawn. The element text is rebuilt from the
            // last text cached on the loaded path, and the instance is switched to the unloaded
            // path for later operands. ResolveFontName runs before SetLoaded(false), so it still
            // takes the loaded branch.
            element.Text = this.ResolveFontName(lastText, lastRawText);
            this.SetLoaded(false);
            return;
        }
        savedState = canvas.Save();
        canvas.Translate(origin.X, origin.Y * 1d);
        canvas.Scale((double)element.Baseline, (double)(element.Baseline * horizontalScale));
        foreach (PDFGlyph glyph in glyphs)
        {
            float advance = (float)glyph.Advance.X;
            // A glyph without a Shape is not painted but still advances the cursor below.
            if (glyph.Shape != null)
            {
                canvas.DrawPath(new Pen(new SolidColorBrush(element.TextColor), 0.005), glyph.Shape);
            }
            // The advance in glyph units becomes text-space units, and character spacing is added.
            // Example: Advance.X 0.5, Baseline 12 and CharacterSpacing 0 give 6. A space glyph
            // also gets element.Indent, and the total is then scaled by horizontalScale.
            advance = advance * element.Baseline + renderer.CharacterSpacing;
            if (glyph.Char == ' ')
            {
                advance += element.Indent;
            }
            advance *= horizontalScale;
            // The canvas is already scaled by Baseline, so the translation divides it back out:
            // 6/12 = 0.5 in canvas units. CursorX keeps the unscaled total of 6.
            canvas.Translate(advance / element.Baseline, (double)(float)glyph.Advance.Y);
            element.CursorX = element.CursorX + advance;
        }
        canvas.Restore(savedState);
    }

    /// <summary>
    /// The first character selects the form: '(' a literal string, '&lt;' a hex string, '[' an
    /// array of strings and kerning numbers. An empty operand makes rest[0] throw. On the loaded
    /// path the text is returned as decoded; otherwise it goes through ResolveFontName and
    /// CleanText.
    /// </summary>
    public string ParseTextOperand(PageRenderer renderer, string actualText, string operand, PDFViewMode mode)
    {
        string text = string.Empty;
        string rest = operand;
        string rawText = string.Empty;
        char first = rest[0];
        if (first == '(')
        {
            // Drops the first and last character, assuming the operand ends with its closing
            // delimiter.
            rest = rest.Substring(1, rest.Length - 2);
            text = this.DecodeOctalEscapes(rest);
            // When the font's entry holds one particular name, each unescaped character is taken
            // as a byte. rawText is those bytes read as UTF-8. On the unloaded path, text becomes
            // the same bytes read as big-endian UTF-16, so 0x00 0x41 becomes "A".
            if (fontDictionary.ContainsKey(LookUpTableFPInterp.Decrypt("", 4))
                && fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 4)) is PdfName
                && (fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 4)) as PdfName).Value == LookUpTableFPInterp.Decrypt("", 4))
            {
                string unescaped = this.Unescape(text);
                List<byte> bytes = new List<byte>();
                for (int index = 0; index < unescaped.Length; index++)
                {
                    // The cast keeps only the low 8 bits of each character.
                    bytes.Add((byte)unescaped[index]);
                }
                rawText = Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count);
                if (!IsLoaded)
                {
                    text = Encoding.BigEndianUnicode.GetString(bytes.ToArray(), 0, bytes.Count);
                }
            }
        }
        else if (first == '<')
        {
            string hex = rest.Substring(1, rest.Length - 2);
            // Each pair of hex digits becomes one character, so "4142" gives "AB".
            text = DecodeHexBytes(hex);
        }
        else if (first == '[')
        {
            rest = rest.Substring(1, rest.Length - 2);
            // Each pass takes the next string element, literal or hex, whichever opens first. The
            // text before it is a kerning number, and the pass then consumes everything up to the
            // element's closing delimiter.
            while (rest.Length > 0)
            {
                bool isHex = false;
                int start = rest.IndexOf('(');
                int hexStart = rest.IndexOf('<');
                int end = rest.IndexOf(')');
                // The hex form is used when there is no '(' at all, or when a '<' comes before the
                // first '('.
                if (start < 0 || (hexStart >= 0 && hexStart < start))
                {
                    start = rest.IndexOf('<');
                    end = rest.IndexOf('>');
                    if (start < 0)
                    {
                        break;
                    }
                    isHex = true;
                }
                else if (end > 0)
                {
                    // A ')' preceded by a backslash is escaped, so the end moves to the next ')'.
                    // It stops early when the text between this ')' and the next marker parses as
                    // a number, or when no further ')' exists.
                    while (rest[end - 1] == '\\')
                    {
                        int next = rest.IndexOf(LookUpTableFPInterp.Decrypt("", 4), end);
                        if (next >= 0)
                        {
                            float number;
                            if (float.TryParse(rest.Substring(end + 1, next - end - 1), out number))
                            {
                                break;
                            }
                        }
                        if (rest.IndexOf(')', end + 1) < 0)
                        {
                            break;
                        }
                        end = rest.IndexOf(')', end + 1);
                    }
                }
                string segment = rest.Substring(start + 1, end - start - 1);
                // An unescaped '(' inside the segment means nested parentheses, so the end moves
                // to the next ')', or to the last character when there is none. Example: rest
                // "(a(b)c)" first gives segment "a(b", then "a(b)c".
                int nested = segment.IndexOf('(');
                if (nested == 0 || (nested > 0 && segment[nested - 1] != '\\'))
                {
                    end = rest.IndexOf(')', end + 1);
                    if (end < 0)
                    {
                        end = rest.Length - 1;
                    }
                    segment = rest.Substring(start + 1, end - start - 1);
                }
                if (isHex)
                {
                    // Hex elements inside arrays use two digits per character on the loaded path
                    // and four on the unloaded path.
                    if (IsLoaded)
                    {
                        text += DecodeHexBytes(segment);
                    }
                    else
                    {
                        text += DecodeHexWords(segment);
                    }
                }
                else
                {
                    // start > 0 means a kerning number comes before this literal. The text
                    // gathered so far is flushed to SegmentHandler first, so the position shift
                    // falls between runs. On the unloaded path the flushed text is remapped first.
                    if (start > 0)
                    {
                        if (SegmentHandler != null && text.Length > 0)
                        {
                            if (IsLoaded)
                            {
                                lastText = text;
                                lastRawText = rawText;
                                SegmentHandler(actualText, this, text, true, mode);
                            }
                            else
                            {
                                SegmentHandler(actualText, this, this.ResolveFontName(text, rawText), true, mode);
                            }
                            text = string.Empty;
                        }
                        float kerning;
                        // The number is read with the invariant culture and moves the text
                        // position left by kerning/1000 times the font size. Example: -250 at size
                        // 12 moves X right by 3. Only literal elements reach this branch.
                        if (float.TryParse(rest.Substring(0, start), NumberStyles.Float, CultureInfo.InvariantCulture, out kerning))
                        {
                            renderer.TextPosition = new Point(renderer.TextPosition.X - kerning / 1000f * renderer.FontSize, renderer.TextPosition.Y);
                        }
                    }
                    text += this.DecodeOctalEscapes(segment);
                }
                // Consumes the processed element and everything before it, so the loop ends once
                // no string delimiter remains.
                rest = rest.Substring(end + 1, rest.Length - end - 1);
            }
            // For arrays, rawText is the full concatenated text, so the fallback in
            // ResolveFontName sees the same characters.
            rawText = text;
        }
        // The loaded path keeps the result in lastText and lastRawText so DrawGlyphs can remap it
        // later if glyph lookup fails.
        if (IsLoaded)
        {
            lastText = text;
            lastRawText = rawText;
            return text;
        }
        return this.CleanText(this.ResolveFontName(text, rawText), true);
    }

    /// <summary>
    /// The width map takes priority. If remapping through it keeps nothing but rawText has
    /// characters, rawText is remapped again with unmapped characters dropped. Otherwise a
    /// non-empty encoding map is used: MapEncodedChars on the unloaded path, MapEncoded on the
    /// loaded one. With both maps empty the text is returned unchanged. Either map is built here on
    /// first use.
    /// </summary>
    internal string ResolveFontName(string text, string rawText)
    {
        if (this.WidthMap != null && this.WidthMap.Count > 0)
        {
            text = this.MapThroughWidthMap(text, true);
            if (text.Length == 0 && rawText.Length > 0)
            {
                text = this.MapThroughWidthMap(rawText, false);
            }
        }
        else if (this.EncodingMap != null && this.EncodingMap.Count > 0)
        {
            if (!IsLoaded)
            {
                text = this.MapEncodedChars(text, true);
            }
            else
            {
                text = this.MapEncoded(text);
            }
        }
        return text;
    }

    /// <summary>
    /// Removes the literal substrings "&lt;feff&gt;" and "&lt;fffe&gt;" before hex decoding, so
    /// those two pairs never become characters.
    /// </summary>
    private string StripByteOrderMarks(string value)
    {
        value = value.Replace("<feff>", "");
        value = value.Replace("<fffe>", "");
        return value;
    }

    /// <summary>
    /// Applies four fixed substitutions in a fixed order, each only when its search string is
    /// present; later steps see the output of earlier ones.
    /// </summary>
    internal string ReplaceDelimiters(string value)
    {
        if (value.Contains(LookUpTableFPInterp.Decrypt("", 17)))
        {
            value = value.Replace(LookUpTableFPInterp.Decrypt("", 17), LookUpTableFPInterp.Decrypt("", 17));
        }
        if (value.Contains(LookUpTableFPInterp.Decrypt("", 17)))
        {
            value = value.Replace(LookUpTableFPInterp.Decrypt("", 17), LookUpTableFPInterp.Decrypt("", 17));
        }
        if (value.Contains(LookUpTableFPInterp.Decrypt("", 17)))
        {
            value = value.Replace(LookUpTableFPInterp.Decrypt("", 17), LookUpTableFPInterp.Decrypt("", 17));
        }
        if (value.Contains(LookUpTableFPInterp.Decrypt("", 17)))
        {
            value = value.Replace(LookUpTableFPInterp.Decrypt("", 17), LookUpTableFPInterp.Decrypt("", 17));
        }
        return value;
    }

    /// <summary>
    /// With applyCleanup, three substitutions run in order, and two of them remove a string. The
    /// last check tests the incoming value rather than the partly cleaned result. Without
    /// applyCleanup it defers to ReplaceDelimiters; the one call shown passes true.
    /// </summary>
    private string CleanText(string value, bool applyCleanup)
    {
        string result = value;
        if (applyCleanup)
        {
            if (result.Contains(LookUpTableFPInterp.Decrypt("", 9)))
            {
                result = result.Replace(LookUpTableFPInterp.Decrypt("", 9), LookUpTableFPInterp.Decrypt("", 9));
            }
            if (result.Contains(LookUpTableFPInterp.Decrypt("", 9)))
            {
                result = result.Replace(LookUpTableFPInterp.Decrypt("", 9), LookUpTableFPInterp.Decrypt("", 9));
            }
            if (result.Contains(LookUpTableFPInterp.Decrypt("", 9)))
            {
                result = result.Replace(LookUpTableFPInterp.Decrypt("", 9), "");
            }
            if (value.Contains(LookUpTableFPInterp.Decrypt("", 9)))
            {
                result = result.Replace(LookUpTableFPInterp.Decrypt("", 9), "");
            }
        }
        else
        {
            result = this.ReplaceDelimiters(value);
        }
        return result;
    }

    /// <summary>
    /// Resolves the stream entry, directly or through a reference, decompresses it, and reads it as
    /// UTF-8. Sections between marker strings are parsed into the map until neither kind of section
    /// is found. Sections of one-to-one mappings are searched for first. Once those run out, the
    /// search restarts at the first marker and looks for range sections. The first mapping seen for
    /// a code wins.
    /// </summary>
    private Dictionary<double, double> BuildWidthMap()
    {
        Dictionary<double, double> map = new Dictionary<double, double>();
        if (!fontDictionary.ContainsKey(LookUpTableFPInterp.Decrypt("", 1)))
        {
            return map;
        }
        PdfObject entry = fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 1));
        PdfStream stream;
        if (entry is PdfReference)
        {
            stream = (entry as PdfReference).Resolve() as PdfStream;
        }
        else
        {
            stream = entry as PdfStream;
        }
        if (stream == null)
        {
            return map;
        }
        stream.Decompress();
        string content = Encoding.UTF8.GetString(stream.Data, 0, stream.Data.Length);
        bool inRange = false;
        bool inChar = false;
        int firstChar = content.IndexOf(LookUpTableFPInterp.Decrypt("", 1));
        int firstRange = content.IndexOf(LookUpTableFPInterp.Decrypt("", 1));
        int searchFrom = firstChar;
        int start = firstChar;
        int end = firstRange;
        while (true)
        {
            if (!inRange)
            {
                start = content.IndexOf(LookUpTableFPInterp.Decrypt("", 1), searchFrom);
                if (start >= 0)
                {
                    end = content.IndexOf(LookUpTableFPInterp.Decrypt("", 1), start);
                    searchFrom = end;
                    inChar = true;
                }
                else
                {
                    inChar = false;
                    start = firstChar;
                    searchFrom = firstChar;
                    end = firstRange;
                }
            }
            if (!inChar)
            {
                int rangeStart = content.IndexOf(LookUpTableFPInterp.Decrypt("", 1), searchFrom);
                if (rangeStart >= 0)
                {
                    int rangeEnd = content.IndexOf(LookUpTableFPInterp.Decrypt("", 1), searchFrom + 5);
                    start = rangeStart;
                    end = rangeEnd;
                    searchFrom = end;
                    inRange = true;
                }
                else
                {
                    inRange = false;
                }
            }
            if (!inChar && !inRange)
            {
                return map;
            }
            string section = content.Substring(start, end - start);
            List<string> tokens;
            if (inChar)
            {
                string[] lines = section.Split(new char[] { '\n' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    tokens = SplitAngleBracketTokens(lines[lineIndex]);
                    // A line such as "<0003> <0020>" maps code 3 to code 32. Lines with fewer than
                    // two bracket tokens are skipped.
                    if (tokens.Count > 1 && !map.ContainsKey(long.Parse(tokens[0], NumberStyles.HexNumber)))
                    {
                        map.Add(long.Parse(tokens[0], NumberStyles.HexNumber), long.Parse(tokens[1], NumberStyles.HexNumber));
                    }
                }
            }
            else
            {
                string[] lines = section.Split(new char[] { '\n' });
                for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
                {
                    tokens = SplitAngleBracketTokens(lines[lineIndex]);
                    // Three tokens are low, high and base. Each code from low to high gets base
                    // plus its offset, so "<0010> <0012> <0041>" covers codes 16, 17 and 18 with
                    // offsets 0, 1 and 2. The high end is capped at char.MaxValue, 65535.
                    if (tokens.Count == 3)
                    {
                        double code = long.Parse(tokens[0], NumberStyles.HexNumber);
                        double last = Math.Min((double)long.Parse(tokens[1], NumberStyles.HexNumber), (double)char.MaxValue);
                        double target = Convert.ToInt64(tokens[2], 16);
                        double offset = 0d;
                        if (code < 0d)
                        {
                            offset = -code;
                            code = 0d;
                        }
                        while (code <= last)
                        {
                            int value = (int)(target + offset);
                            double mapped = long.Parse(value.ToString(LookUpTableFPInterp.Decrypt("", 1)), NumberStyles.HexNumber);
                            if (!map.ContainsKey(code))
                            {
                                map.Add(code, mapped);
                            }
                            code++;
                            offset++;
                        }
                    }
                    else if (tokens.Count > 1)
                    {
                        // Any other token count above one is split in half, with sources first and
                        // targets second, paired by position. "<01><02><41><42>" maps 1 to 0x41
                        // and 2 to 0x42. An odd leftover token is ignored.
                        int half = tokens.Count / 2;
                        for (int index = 0; index < half; index++)
                        {
                            if (!map.ContainsKey(long.Parse(tokens[index], NumberStyles.HexNumber)))
                            {
                                map.Add(long.Parse(tokens[index], NumberStyles.HexNumber), long.Parse(tokens[half + index], NumberStyles.HexNumber));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The encoding entry may be a reference or an inline dictionary; anything else, or a missing
    /// array entry, yields an empty map. In the array, a number sets the current code and each name
    /// takes the current code, then the code increments. [32 /a /b 40 /c] gives "32"→a, "33"→b and
    /// "40"→c. Add throws if a code repeats.
    /// </summary>
    private Dictionary<string, string> BuildEncodingMap()
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
        PdfDictionary encoding = null;
        if (!fontDictionary.ContainsKey(LookUpTableFPInterp.Decrypt("", 4)))
        {
            return map;
        }
        if (fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 4)) is PdfReference)
        {
            encoding = (fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 4)) as PdfReference).Resolve() as PdfDictionary;
        }
        else if (fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 4)) is PdfDictionary)
        {
            encoding = fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 4)) as PdfDictionary;
        }
        if (encoding == null)
        {
            return map;
        }
        if (!encoding.ContainsKey(LookUpTableFPInterp.Decrypt("", 4)))
        {
            return map;
        }
        PdfArray differences = encoding.Get(LookUpTableFPInterp.Decrypt("", 4)) as PdfArray;
        int code = 0;
        for (int index = 0; index < differences.Count; index++)
        {
            if (differences.Get(index) is PdfNumber)
            {
                code = (differences.Get(index) as PdfNumber).IntValue;
            }
            else if (differences.Get(index) is PdfName)
            {
                string glyphName = (differences.Get(index) as PdfName).Value;
                map.Add(code.ToString(), glyphName);
                code++;
            }
        }
        return map;
    }

    /// <summary>
    /// Returns an empty string when the entry is missing. When a marker is present, the part after
    /// the first '+' is kept. Known names are swapped for fixed replacements, anything after the
    /// first '-' or ',' is cut off, and a fixed substring is removed. Finally the name is looked up
    /// in GlyphNameMap. A missing key, or a null map, throws, and the catch keeps the name as it
    /// was.
    /// </summary>
    private string DetermineBaseFontName()
    {
        string name = string.Empty;
        if (!fontDictionary.ContainsKey(LookUpTableFPInterp.Decrypt("", 7)))
        {
            return name;
        }
        PdfName baseFont = fontDictionary.Get(LookUpTableFPInterp.Decrypt("", 7)) as PdfName;
        if (baseFont.Value.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = baseFont.Value.Split(new char[] { '+' })[1];
        }
        else
        {
            name = baseFont.Value;
        }
        if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = LookUpTableFPInterp.Decrypt("", 7);
        }
        else if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = LookUpTableFPInterp.Decrypt("", 7);
        }
        else if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = LookUpTableFPInterp.Decrypt("", 7);
        }
        else if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = LookUpTableFPInterp.Decrypt("", 7);
        }
        else if (name == LookUpTableFPInterp.Decrypt("", 7))
        {
            name = LookUpTableFPInterp.Decrypt("", 7);
        }
        else if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = LookUpTableFPInterp.Decrypt("", 7);
        }
        if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = name.Split(new char[] { '-' })[0];
        }
        else if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = name.Split(new char[] { ',' })[0];
        }
        if (name.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            name = name.Replace(LookUpTableFPInterp.Decrypt("", 7), "");
        }
        try
        {
            name = GlyphNameMap[name] == null ? name : GlyphNameMap[name];
        }
        catch
        {
        }
        return name;
    }

    /// <summary>
    /// Reads four hex digits per character. Once the remaining length is not a multiple of 4, it
    /// switches to two digits for the rest of the string and never switches back. "00410042" gives
    /// "AB" and "414243" gives "ABC".
    /// </summary>
    private string DecodeHexWords(string hex)
    {
        string result = string.Empty;
        int width = 4;
        hex = StripByteOrderMarks(hex);
        string original = hex;
        string fallback = result;
        string decoded = string.Empty;
        while (hex.Length > 0)
        {
            if (hex.Length % 4 != 0)
            {
                width = 2;
            }
            string digits = hex.Substring(0, width);
            result = result + (char)long.Parse(digits, NumberStyles.HexNumber);
            hex = hex.Substring(width, hex.Length - width);
            decoded = result;
        }
        // If the result contains either marker, it is discarded. The whole original hex string is
        // parsed as one int, its bytes are read as UTF-8, and only the first character is kept.
        // More than eight hex digits make int.Parse throw.
        if (decoded.Contains(LookUpTableFPInterp.Decrypt("", 16)) || decoded.Contains(LookUpTableFPInterp.Decrypt("", 16)))
        {
            result = fallback;
            byte[] bytes = BitConverter.GetBytes(int.Parse(original, NumberStyles.HexNumber));
            hex = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            hex = hex.Remove(1);
            return result + hex;
        }
        return result;
    }

    /// <summary>
    /// Two hex digits per character. An odd number of digits makes the final Substring throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string DecodeHexBytes(string hex)
    {
        string result = string.Empty;
        int width = 2;
        hex = StripByteOrderMarks(hex);
        while (hex.Length > 0)
        {
            string digits = hex.Substring(0, width);
            result = result + (char)long.Parse(digits, NumberStyles.HexNumber);
            hex = hex.Substring(width, hex.Length - width);
        }
        return result;
    }

    /// <summary>
    /// Returns the text between each '&lt;' and the next '&gt;', so "&lt;0001&gt; &lt;0041&gt;"
    /// gives ["0001", "0041"]. Scanning stops as soon as either bracket is missing.
    /// </summary>
    internal static List<string> SplitAngleBracketTokens(string str)
    {
        List<string> list = new List<string>();
        string rest = str;
        int start = 0;
        int end = 0;
        while (start >= 0)
        {
            start = rest.IndexOf('<');
            end = rest.IndexOf('>');
            if (start < 0 || end < 0)
            {
                break;
            }
            string token = rest.Substring(start + 1, end - 1 - start);
            list.Add(token);
            rest = rest.Substring(end + 1, rest.Length - 1 - end);
        }
        return list;
    }

    /// <summary>
    /// Loops while a marker remains. Each pass looks for the next backslash after the previous
    /// position. If there is none, it looks for the next NUL character and uses two digits instead
    /// of three from then on. An escape is replaced only when the following characters are all
    /// digits and lie inside the string. "\101" is octal 65 and becomes "A". On the unloaded path,
    /// a byte of 128 or more decodes to the UTF-8 replacement character. Values above 255 make
    /// Convert.ToByte throw.
    /// </summary>
    private string DecodeOctalEscapes(string value)
    {
        string result = value;
        int index = -1;
        int length = 3;
        while (result.Contains(LookUpTableFPInterp.Decrypt("", 18)) || result.Contains(LookUpTableFPInterp.Decrypt("", 18)))
        {
            string digits = string.Empty;
            if (result.IndexOf('\\', index + 1) >= 0)
            {
                index = result.IndexOf('\\', index + 1);
            }
            else
            {
                index = result.IndexOf('\0', index + 1);
                if (index < 0)
                {
                    return result;
                }
                length = 2;
            }
            for (int position = index + 1; position <= index + length; position++)
            {
                if (position >= result.Length)
                {
                    digits = string.Empty;
                    continue;
                }
                int digit;
                if (!int.TryParse(result[position].ToString(), out digit))
                {
                    digits = string.Empty;
                    break;
                }
                if (digit > 8)
                {
                    continue;
                }
                digits = digits + result[position];
            }
            if (digits != string.Empty)
            {
                ulong code = Convert.ToUInt64(digits, 8);
                byte[] bytes = new byte[] { Convert.ToByte(code) };
                string replacement;
                if (IsLoaded)
                {
                    replacement = ((char)code).ToString();
                }
                else
                {
                    replacement = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                }
                result = result.Remove(index, length + 1).Insert(index, replacement);
            }
        }
        return result;
    }

    private string MapThroughWidthMap(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (ch == '\\')
            {
                escaped = true;
            }
            if (this.WidthMap.ContainsKey(ch) && !escaped)
            {
                char mapped = (char)(ushort)this.WidthMap[ch];
                if (mapped.ToString() != LookUpTableFPInterp.Decrypt("", 6))
                {
                    result = result + mapped;
                }
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    // Looks up codes 10 and 13 directly, so a width map without those keys throws
                    // KeyNotFoundException here.
                    result = result + (char)(ushort)this.WidthMap[10d];
                }
                else if (ch == 'r')
                {
                    result = result + (char)(ushort)this.WidthMap[13d];
                }
                else if (this.WidthMap.ContainsKey(ch))
                {
                    result = result + (char)(ushort)this.WidthMap[ch];
                }
                escaped = false;
            }
            else if (this.EncodingMap != null && this.EncodingMap.Count > 0)
            {
                result += this.MapEncoded(ch.ToString());
            }
            else if (keepUnmapped)
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Each character's decimal code is looked up, and the glyph name is appended in its place.
    /// With {"97"→"alpha"}, "a" becomes "alpha". After a backslash, 'n' and 'r' become the entries
    /// for 10 and 13, which throw if absent. Other escaped characters are dropped, and unmapped
    /// characters pass through.
    /// </summary>
    private string MapEncoded(string text)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            int code = ch;
            if (this.EncodingMap.ContainsKey(code.ToString()))
            {
                result = result + this.EncodingMap[code.ToString()];
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    result += this.EncodingMap[10.ToString()];
                }
                else if (ch == 'r')
                {
                    result += this.EncodingMap[13.ToString()];
                }
                escaped = false;
            }
            else if (ch == '\\')
            {
                escaped = true;
            }
            else
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Works like MapEncoded, except that a mapped name longer than one character is replaced by
    /// the original character. With {"97"→"alpha"}, "a" stays "a"; with {"97"→"b"}, it becomes "b".
    /// </summary>
    private string MapEncodedChars(string text, bool keepUnmapped)
    {
        string result = string.Empty;
        bool escaped = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            int code = ch;
            if (this.EncodingMap.ContainsKey(code.ToString()))
            {
                string mapped = this.EncodingMap[code.ToString()];
                if (mapped.Length > 1)
                {
                    mapped = "";
                    mapped = mapped + ch;
                }
                result += mapped;
                escaped = false;
            }
            else if (escaped)
            {
                if (ch == 'n')
                {
                    result += this.EncodingMap[10.ToString()];
                }
                else if (ch == 'r')
                {
                    result += this.EncodingMap[13.ToString()];
                }
                escaped = false;
            }
            else if (ch == '\\')
            {
                escaped = true;
            }
            else
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// Repeatedly finds the first backslash, checks the character after it, and applies the
    /// matching fixed replacement to the whole string. An unrecognised sequence has the marker
    /// removed. The loop runs until the marker no longer appears.
    /// </summary>
    private string Unescape(string text)
    {
        while (text.Contains(LookUpTableFPInterp.Decrypt("", 7)))
        {
            int index = text.IndexOf('\\');
            string next = string.Empty;
            if (index + 1 < text.Length)
            {
                next = text.Substring(index + 1, 1);
            }
            if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else if (next == LookUpTableFPInterp.Decrypt("", 7))
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), LookUpTableFPInterp.Decrypt("", 7));
            }
            else
            {
                text = text.Replace(LookUpTableFPInterp.Decrypt("", 7), "");
            }
        }
        return text;
    }

    /// <summary>
    /// Built once on first access. It is an empty dictionary when the font has no usable stream,
    /// which is why callers check Count.
    /// </summary>
    internal Dictionary<double, double> WidthMap
    {
        get
        {
            if (widthMap == null)
            {
                widthMap = this.BuildWidthMap();
            }
            return widthMap;
        }
    }

    internal Dictionary<string, string> EncodingMap
    {
        get
        {
            if (encodingMap == null)
            {
                encodingMap = this.BuildEncodingMap();
            }
            return encodingMap;
        }
    }

    /// <summary>
    /// Cached after the first call. The value is never null afterwards, even when
    /// DetermineBaseFontName returns an empty string.
    /// </summary>
    public string BaseFontName
    {
        get
        {
            if (baseFontName == null)
            {
                baseFontName = this.DetermineBaseFontName();
            }
            return baseFontName;
        }
    }

    internal bool IsLoaded
    {
        get { return isLoaded; }
    }

    /// <summary>
    /// DrawGlyphs calls this with false after a glyph lookup failure, which moves later parsing
    /// onto the map-based path.
    /// </summary>
    internal void SetLoaded(bool value)
    {
        isLoaded = value;
    }
}
