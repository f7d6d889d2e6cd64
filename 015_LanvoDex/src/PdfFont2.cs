/// <summary>
/// Holds a font program's names, style, encoding and per-glyph byte data, and builds GlyphPage
/// objects for individual glyphs on demand. A glyph id arrives either as a name or as an integer
/// code. A name goes through the encoding table's name-to-code hashtable and the glyph map to an
/// index, and BuildGlyphRun picks a run for that index, slices the glyph's bytes from the char map
/// buffer and feeds them to a content stream processor that fills the page. MeasureText adds up
/// these pages' OffsetX values. SetCurrentRun must be called before any page is built, because
/// BuildGlyphRun reads the current run unconditionally.
/// </summary>
internal class PdfFont2 : FontProgramBase, ITextRun
{
    private string name;
    private string family;
    private string styleName;
    /// <summary>
    /// The fallback run, and the source of the reader's sink. runs is an optional table, indexed by
    /// a byte that the char map stores per glyph.
    /// </summary>
    private TableBuildContext currentRun;
    private TableBuildContext[] runs;
    /// <summary>
    /// The style stays at the enum's default value, not Regular, until SetStyleName runs
    /// ParseStyle.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle style;
    private CostCalculator metrics;
    private SessionState charMap;
    private ContentStreamInfo transform;
    private FontEncoding3 glyph;
    private NamePair2 encoding;
    private CultureNameTable cachedName;
    private CultureNameTable cachedAlternateName;
    private System.Collections.ArrayList callbacks;
    /// <summary>
    /// Separate locks let the two lazily built name tables initialize independently of each other.
    /// </summary>
    private object cachedNameLock = new object();
    private object cachedAlternateNameLock = new object();

    internal PdfFont2(NamePair2 encoding)
    {
        // The helpers receive this object so they can call back into it, which is why they are
        // created in the constructor rather than supplied by callers.
        metrics = new CostCalculator(this);
        charMap = new SessionState();
        transform = new ContentStreamInfo(this);
        glyph = new FontEncoding3(this);
        this.encoding = encoding;
        style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        callbacks = new System.Collections.ArrayList();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SessionState GetCharMap()
    {
        return charMap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TableBuildContext[] GetRuns()
    {
        return runs;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRuns(TableBuildContext[] value)
    {
        runs = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TableBuildContext GetCurrentRun()
    {
        return currentRun;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCurrentRun(TableBuildContext value)
    {
        currentRun = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList GetCallbacks()
    {
        return callbacks;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NamedItem GetNamedItem()
    {
        return SharedServices.muj();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Family()
    {
        return family;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetBaseFontName(string value)
    {
        family = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFamilyName(string value)
    {
        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CultureNameTable Pen()
    {
        // Double-checked locking builds the table once. A null Name produces a table over the
        // empty string. Later calls to SetFamilyName do not rebuild an existing table; only
        // SetCachedName replaces it.
        if (cachedName == null)
        {
            lock (cachedNameLock)
            {
                if (cachedName == null)
                {
                    cachedName = new CultureNameTable(Name() != null ? Name() : string.Empty);
                }
            }
        }
        return cachedName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetCachedName(CultureNameTable value)
    {
        cachedName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CultureNameTable Outline()
    {
        if (cachedAlternateName == null)
        {
            lock (cachedAlternateNameLock)
            {
                if (cachedAlternateName == null)
                {
                    cachedAlternateName = new CultureNameTable(Name() != null ? Name() : string.Empty);
                }
            }
        }
        return cachedAlternateName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetCachedAlternateName(CultureNameTable value)
    {
        cachedAlternateName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Text()
    {
        return styleName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetStyleName(string value)
    {
        styleName = value;
        // Recomputing the style on every set keeps Style consistent with Text.
        style = ParseStyle(styleName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
    {
        return style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontEncoding2 Transform()
    {
        return transform;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CostModel Metrics()
    {
        return metrics;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual CharMapBase Glyph()
    {
        return glyph;
    }

    /// <summary>
    /// A name is resolved through the name table, while a ZeroValue is used directly as the glyph
    /// index. Any other ValueBase throws ParseException.
    /// </summary>
    public virtual GlyphPage GetGlyphPage(ValueBase glyphId)
    {
        if (glyphId is NameValue)
        {
            return GetGlyphPageByName(((NameValue)glyphId).Name());
        }
        else if (glyphId is ZeroValue)
        {
            return BuildGlyphRun(((ZeroValue)glyphId).GetValue());
        }
        throw new ParseException(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }

    public GlyphPage GetGlyphPageByName(string glyphName)
    {
        int glyphIndex = FindGlyphIndex(glyphName);
        if (glyphIndex != -1)
        {
            return BuildGlyphRun(glyphIndex);
        }
        return null;
    }

    /// <summary>
    /// Works only when Glyph() is a FontEncoding3. For example, a name mapped to code 65 is looked
    /// up as GetGlyph('A'), and the ZeroValue returned gives the index. An entry of any other type
    /// fails the cast. Unknown names give -1, which GetGlyphPageByName turns into null.
    /// </summary>
    internal int FindGlyphIndex(string glyphName)
    {
        if (Glyph() is FontEncoding3 encodingTable)
        {
            System.Collections.Hashtable codes = encodingTable.GetNameTable();
            if (codes.ContainsKey(glyphName))
            {
                ZeroValue value = ((ZeroValue)Glyph(
                    ).GetGlyph(
                        (char)(int)codes[glyphName]));
                return value.GetValue();
            }
        }
        return -1;
    }

    public GlyphPage BuildGlyphRun(int glyphId)
    {
        TableBuildContext run = GetCurrentRun();
        // With a non-empty runs table, a glyph that fails the aeuu check gives null. Otherwise
        // aeuv selects the run, and an out-of-range byte keeps the current run: for example, with
        // two runs an index of 3 uses the current run.
        if (runs != null && runs.Length != 0)
        {
            if (!GetCharMap().Table.aeuu(glyphId))
            {
                return null;
            }
            byte runIndex = GetCharMap().Table.aeuv(glyphId);
            if (runIndex < runs.Length)
            {
                run = runs[runIndex];
            }
        }
        // This value, read from the chosen run's table, becomes the page's OffsetX, which
        // MeasureText sums as the glyph's width.
        double offset = run.Table().anuz;
        int start;
        int length;
        // The out overload locates the glyph's slice. The same slice is then wrapped over the
        // buffer returned by the parameterless aldy.
        charMap.FifthBuffer.aldy(glyphId, out start, out length);
        PostScriptArrayReader reader = new PostScriptArrayReader(GetCurrentRun().Sink().xpw);
        GlyphPage page = new GlyphPage();
        ContentStreamProcessor processor = new ContentStreamProcessor(reader, this, run, page);
        // The processor must be set as the reader's target before LoadObject, because loading is
        // what drives the processor to fill the page.
        reader.SetCurrentTarget(processor);
        processor.GetPageInfo().OffsetX = offset;
        reader.LoadObject(new SegmentedByteBuffer(charMap.FifthBuffer.aldy(), start, length));
        return page;
    }

    public ValueBase[] GetChars()
    {
        // Produces one ZeroValue per entry counted by aldz, with codes 0 to n-1 in order.
        ValueBase[] chars = new ValueBase[charMap.FifthBuffer.aldz()];
        for (int code = 0, index = 0; index < charMap.FifthBuffer.aldz();
             code++, index++)
        {
            chars[index] = new ZeroValue(code);
        }
        return chars;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
    {
        // Always Int32Index, matching the integer indices BuildGlyphRun takes.
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NamePair2 Encoding()
    {
        return encoding;
    }

    public double MeasureText(string text, double fontSize)
    {
        double width = 0d;
        System.Collections.Hashtable glyphCodes = ((FontEncoding3)Glyph()).GetNameTable();
        for (int charIndex = 0; charIndex < text.Length; charIndex++)
        {
            // The candidate names for a character are tried in order. The first name present in
            // the table whose page is non-null adds its OffsetX, and the break stops the search,
            // so characters with no match add nothing.
            string[] glyphNames = SharedInstanceHolder.GetInstance().GetNames(text[charIndex]);
            foreach (string glyphName in glyphNames)
            {
                if (glyphCodes.ContainsKey(glyphName))
                {
                    int glyphCode = (int)glyphCodes[glyphName];
                    GlyphPage page = GetGlyphPage(new ZeroValue(glyphCode));
                    if (page != null)
                    {
                        width += page.OffsetX;
                        break;
                    }
                }
            }
        }
        // Widths are in thousandths of the font size: a total of 500 at size 12 gives 6.
        return width * fontSize / 1000;
    }

    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string value)
    {
        LanvoDex.General.Paper.Font.Common.FontStyle result =
            default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (value != null)
        {
            // Lowercasing makes the substring checks case-insensitive.
            string lowered = value.ToLower();
            if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 14)) != -1)
            {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 14)) != -1)
            {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        // Both a null name and a name matching no flag fall back to Regular.
        if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return result;
    }
}
