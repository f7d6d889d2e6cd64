/*
 * Builds glyph outlines for an embedded font on demand by running a content stream interpreter
 * over each glyph's byte range in the font data. Tokens and glyph names become character codes
 * through the NameTable encoding created in the constructor. BuildCharacter then picks the glyph
 * entry, its width and its data range, and returns the filled outline. MeasureWidth adds up such
 * outline widths for a string. The names are created lazily from PostScriptName, and Style is
 * derived from Alias.
 */
using System.Collections;

internal class EmbeddedFont : FontBase, IFontDescriptor
{
    private readonly object primaryNameLock = new object();
    private readonly object secondaryNameLock = new object();
    private readonly FontLoaderBase loader;
    private readonly GlyphMapper mapper;
    private readonly FontMetricsInfo metrics;
    private readonly FontEncoding encoding;
    private readonly FontProgram program;
    private LanvoDex.General.Paper.Font.Common.FontStyle style;
    private readonly System.Collections.ArrayList pending;
    private GlyphEntry[] glyphs;
    private GlyphEntry defaultGlyph;
    private NameObject primaryName;
    private NameObject secondaryName;
    private string postScriptName;
    private string familyName;
    private string alias;

    /// <summary>
    /// Loader, metrics and encoding all receive this instance; the encoding field holds a
    /// NameTable, which name lookup and MeasureWidth depend on unless a subclass overrides
    /// Encoding.
    /// </summary>
    internal EmbeddedFont(FontProgram program)
    {
        loader = new FontLoader(this);
        mapper = new GlyphMapper();
        metrics = new FontMetrics(this);
        encoding = new NameTable(this);
        this.program = program;
        style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        pending = new System.Collections.ArrayList();
    }

    internal GlyphMapper Mapper
    {
        get { return mapper; }
    }

    internal GlyphEntry[] Glyphs
    {
        get { return glyphs; }
        set { glyphs = value; }
    }

    public GlyphEntry DefaultGlyph
    {
        get { return defaultGlyph; }
        set { defaultGlyph = value; }
    }

    internal System.Collections.ArrayList Pending
    {
        get { return pending; }
    }

    public FontRegistry Registry
    {
        get { return FontRegistryProvider.GetRegistry(); }
    }

    FontRegistry IFontDescriptor.GetRegistry()
    {
        return this.Registry;
    }

    public virtual string FamilyName
    {
        get { return familyName; }
        set { familyName = value; }
    }

    string IFontDescriptor.GetFamilyName()
    {
        return this.FamilyName;
    }

    public virtual string PostScriptName
    {
        get { return postScriptName; }
        set { postScriptName = value; }
    }

    string IFontDescriptor.GetPostScriptName()
    {
        return this.PostScriptName;
    }

    public virtual NameObject PrimaryName
    {
        get
        {
            // Double-checked lock: the name is built once from PostScriptName, or from an empty
            // string when that is null, and the second check inside the lock stops two threads
            // from both creating it.
            if (primaryName == (string)null)
            {
                lock (primaryNameLock)
                {
                    if (primaryName == (string)null)
                    {
                        primaryName = new NameObject((PostScriptName != null) ? PostScriptName : string.Empty);
                    }
                }
            }

            return primaryName;
        }
        set { primaryName = value; }
    }

    public virtual NameObject SecondaryName
    {
        get
        {
            // Same lazy pattern as PrimaryName with its own lock, so both names start from the
            // same PostScriptName value.
            if (secondaryName == (string)null)
            {
                lock (secondaryNameLock)
                {
                    if (secondaryName == (string)null)
                    {
                        secondaryName = new NameObject((PostScriptName != null) ? PostScriptName : string.Empty);
                    }
                }
            }

            return secondaryName;
        }
        set { secondaryName = value; }
    }

    NameObject IFontDescriptor.GetSecondaryName()
    {
        return this.SecondaryName;
    }

    public virtual string Alias
    {
        get { return alias; }
        set
        {
            // Setting the alias also recomputes Style, which has no setter of its own.
            alias = value;
            style = GetStyleFromName(alias);
        }
    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style
    {
        get { return style; }
    }

    LanvoDex.General.Paper.Font.Common.FontStyle IFontDescriptor.GetStyle()
    {
        return this.Style;
    }

    FontMetricsInfo IFontDescriptor.Metrics
    {
        get { return metrics; }
    }

    public virtual FontLoaderBase LockHolder
    {
        get { return loader; }
    }

    FontLoaderBase IFontDescriptor.GetLockHolder()
    {
        return this.LockHolder;
    }

    public virtual FontEncoding Encoding
    {
        get { return encoding; }
    }

    FontEncoding IFontDescriptor.GetEncoding()
    {
        return this.Encoding;
    }

    public virtual GlyphOutline ResolveToken(GlyphToken token)
    {
        // Integer tokens are used directly as character codes, glyph keys go through their name,
        // and any other token kind raises FontFormatException.
        IntegerToken integer = token as IntegerToken;
        if (integer != null)
        {
            return BuildCharacter(integer.GetValue());
        }

        GlyphKey key = token as GlyphKey;
        if (key != null)
        {
            return GetCharacterByName(key.GetName());
        }

        throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.b("", 1));
    }

    GlyphOutline IFontDescriptor.ResolveToken(GlyphToken token)
    {
        return this.ResolveToken(token);
    }

    public GlyphOutline GetCharacterByName(string name)
    {
        int index = IndexOfGlyphName(name);
        if (index != -1)
        {
            return BuildCharacter(index);
        }

        return null;
    }

    /// <summary>
    /// Maps a glyph name to a code via the NameTable, then reads the encoding token at that code,
    /// casts it to IntegerToken and returns its value; returns -1 when the encoding is not a
    /// NameTable or the name is absent.
    /// </summary>
    internal int IndexOfGlyphName(string name)
    {
        NameTable table = Encoding as NameTable;
        if (table != null)
        {
            Hashtable codes = table.GetCodesByName();
            if (codes.ContainsKey(name))
            {
                IntegerToken token = (IntegerToken)Encoding.GetToken((char)(int)codes[name]);
                return token.GetValue();
            }
        }

        return -1;
    }

    public GlyphOutline BuildCharacter(int code)
    {
        // With no glyph table, DefaultGlyph supplies the width and interpreter state for every
        // code.
        double width = 0.0;
        GlyphEntry glyph = DefaultGlyph;
        if (glyphs != null && glyphs.Length != 0)
        {
            // Codes missing from the character map yield null only when a glyph table exists; an
            // index past the table's end keeps DefaultGlyph.
            if (!Mapper.GetCharacterMap().Contains(code))
            {
                return null;
            }

            byte index = Mapper.GetCharacterMap().GetGlyphIndex(code);
            if (index < glyphs.Length)
            {
                glyph = glyphs[index];
            }
        }

        width = glyph.GetMetrics().Width;
        int start;
        int length;
        // Start and length select this code's bytes within the shared font data, and only that
        // slice is passed to Run.
        mapper.GetFontData().GetGlyphRange(code, out start, out length);
        GlyphStream stream = new GlyphStream(DefaultGlyph.GetStream().Data);
        GlyphOutline outline = new GlyphOutline();
        ContentStreamInterpreter interpreter = new ContentStreamInterpreter(stream, this, glyph, outline);
        // The callback and width are set before Run because Run processes the slice and the
        // interpreter, built with outline, fills it.
        stream.SetCallback(interpreter);
        interpreter.GetTextState().SetGlyphWidth(width);
        stream.Run(new FontSubsetInfo(mapper.GetFontData().GetData(), start, length));
        return outline;
    }

    GlyphToken[] IFontDescriptor.GetGlyphTokens()
    {
        // Produces one IntegerToken per glyph, from 0 up to count minus 1 in order; a count of 3
        // gives tokens 0, 1, 2.
        GlyphToken[] tokens = new GlyphToken[mapper.GetFontData().GetGlyphCount()];
        int index = 0;
        int glyph = 0;
        while (glyph < mapper.GetFontData().GetGlyphCount())
        {
            tokens[index] = new IntegerToken(glyph);
            index++;
            glyph++;
        }

        return tokens;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType
    {
        get { return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index; }
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFontDescriptor.GetGlyphIdType()
    {
        return this.GlyphIdType;
    }

    FontProgram IFontDescriptor.Program
    {
        get { return program; }
    }

    public double MeasureWidth(string text, double fontSize)
    {
        double total = 0.0;
        // For each character, candidate glyph names are tried in order, and the first one present
        // in the table whose outline resolves adds its width; characters with no such name add
        // nothing.
        Hashtable glyphsByName = ((NameTable)Encoding).GetGlyphsByName();
        for (int i = 0; i < text.Length; i++)
        {
            string[] names = EncodingRegistry.GetInstance().GetGlyphNames(text[i]);
            for (int j = 0; j < names.Length; j++)
            {
                string name = names[j];
                if (!glyphsByName.ContainsKey(name))
                {
                    continue;
                }

                int glyphIndex = (int)glyphsByName[name];
                // ResolveToken is virtual, so a subclass can return null here, and then the next
                // candidate name is tried.
                GlyphOutline outline = ResolveToken(new IntegerToken(glyphIndex));
                if (outline != null)
                {
                    total += outline.GetWidth();
                    break;
                }
            }
        }

        // Widths are in thousandths of the font size: glyphs of 500 and 250 at size 12 give 750 *
        // 12 / 1000 = 9.
        return total * fontSize / 1000.0;
    }

    private LanvoDex.General.Paper.Font.Common.FontStyle GetStyleFromName(string name)
    {
        LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (name != null)
        {
            // The checks search the lower-cased name, and each match ORs a flag into the result.
            string text = name.ToLower();
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
            {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }

            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
            {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }

        // A null name or no match gives Regular rather than the empty default value.
        if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }

        return fontStyle;
    }
}
