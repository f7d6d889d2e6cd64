/// <summary>
/// Reads glyph outlines and naming data from a CFF-style font and measures text with it. FontBase
/// keeps a top dictionary, optional per-glyph font dictionaries and a charstring table, and builds
/// each glyph by running a charstring interpreter that feeds a GlyphRunBuilder. FontWrapper takes
/// naming, style and character mapping from a wrapped FontBase, returns glyphs only for operands
/// its options contain, and writes glyph names through a ResourceWriter under its lock.
/// ScaleOperator rescales a colour's HSL luminance, and StringOperand is an expression node that
/// evaluates to a fixed string.
/// </summary>
internal class FontBase : ResourceObject, IFont {
    /// <summary>
    /// Primary and secondary names have separate locks, so initialising one never waits on the
    /// other.
    /// </summary>
    private readonly object primaryFontNameLock;
    private readonly object secondaryFontNameLock;
    private readonly IFontMetrics metrics;
    private readonly CffData cffData;
    private readonly IFontEncoder encoder;
    private readonly FontSettings settings;
    private readonly FontSource source;
    private string familyName;
    private string postScriptName;
    private string fullName;
    /// <summary>
    /// The top dictionary is the fallback in GetGlyph when no per-glyph dictionary applies, and it
    /// always supplies the subroutines.
    /// </summary>
    private CffDict topDict;
    private CffDict[] fontDicts;
    private LanvoDex.General.Paper.Font.Common.FontStyle style;
    private FontName primaryFontName;
    private FontName secondaryFontName;
    private System.Collections.ArrayList entries;

    /// <summary>
    /// The metrics provider, encoder and settings each receive this instance. Style stays at its
    /// default until SetFamilyName2 parses a name.
    /// </summary>
    internal FontBase(FontSource source) {
        primaryFontNameLock = new object();
        secondaryFontNameLock = new object();
        metrics = new FontMetricsProvider(this);
        cffData = new CffData();
        encoder = new FontEncoder(this);
        settings = new DefaultFontSettings(this);
        this.source = source;
        style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        entries = new System.Collections.ArrayList();
    }

    internal CffData GetCffData() {
        return cffData;
    }

    internal CffDict[] GetFontDicts() {
        return fontDicts;
    }

    internal void SetFontDicts(CffDict[] value) {
        fontDicts = value;
    }

    public CffDict GetTopDict() {
        return topDict;
    }

    public void SetTopDict(CffDict value) {
        topDict = value;
    }

    internal System.Collections.ArrayList GetEntries() {
        return entries;
    }

    public FontType GetFontType() {
        return FontTypes.Default();
    }

    FontType IFont.GetFontType() {
        return this.GetFontType();
    }

    public virtual string PostScriptName() {
        return postScriptName;
    }

    string IFont.GetPostScriptName() {
        return this.PostScriptName();
    }

    public virtual void SetPostScriptName(string value) {
        postScriptName = value;
    }

    public virtual string FamilyName() {
        return familyName;
    }

    string IFont.GetFamilyName() {
        return this.FamilyName();
    }

    public virtual void SetFamilyName(string value) {
        familyName = value;
    }

    /// <summary>
    /// Double-checked lazy creation from FamilyName, or an empty string if that is null. The name
    /// is fixed at the first call, so a later SetFamilyName does not change it unless
    /// SetPrimaryFontName replaces it.
    /// </summary>
    public virtual FontName PrimaryFontName() {
        if (primaryFontName == null) {
            lock (primaryFontNameLock) {
                if (primaryFontName == null) {
                    primaryFontName = new FontName(FamilyName() != null ? FamilyName() : string.Empty);
                }
            }
        }
        return primaryFontName;
    }

    FontName IFont.GetPrimaryFontName() {
        return this.PrimaryFontName();
    }

    public virtual void SetPrimaryFontName(FontName value) {
        primaryFontName = value;
    }

    /// <summary>
    /// FamilyName is virtual, so in a FontWrapper this lazy name takes the wrapped font's family
    /// name even though the method itself is not overridden.
    /// </summary>
    public virtual FontName SecondaryFontName() {
        if (secondaryFontName == null) {
            lock (secondaryFontNameLock) {
                if (secondaryFontName == null) {
                    secondaryFontName = new FontName(FamilyName() != null ? FamilyName() : string.Empty);
                }
            }
        }
        return secondaryFontName;
    }

    FontName IFont.GetSecondaryFontName() {
        return this.SecondaryFontName();
    }

    public virtual void SetSecondaryFontName(FontName value) {
        secondaryFontName = value;
    }

    public virtual string FamilyName2() {
        return fullName;
    }

    string IFont.GetFamilyName2() {
        return this.FamilyName2();
    }

    /// <summary>
    /// Setting the full name also recomputes the style from it, so the two never diverge through
    /// this setter.
    /// </summary>
    public virtual void SetFamilyName2(string value) {
        fullName = value;
        style = ParseStyle(fullName);
    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style() {
        return style;
    }

    LanvoDex.General.Paper.Font.Common.FontStyle IFont.GetStyle() {
        return this.Style();
    }

    IFontEncoder IFont.GetEncoder() {
        return encoder;
    }

    public virtual IFontMetrics GetMetrics() {
        return metrics;
    }

    IFontMetrics IFont.GetMetrics() {
        return this.GetMetrics();
    }

    public virtual FontSettings CharIndex() {
        return settings;
    }

    FontSettings IFont.GetSettings() {
        return this.CharIndex();
    }

    /// <summary>
    /// Index operands go straight to the outline builder and name operands are resolved through the
    /// name table first. Any other operand type throws a FontException.
    /// </summary>
    public virtual GlyphRun GetGlyph(Operand operand) {
        int key = 8;
        GlyphIndexOperand indexOperand = operand as GlyphIndexOperand;
        if (indexOperand != null) {
            return GetGlyph(indexOperand.GetIndex());
        }
        GlyphNameOperand nameOperand = operand as GlyphNameOperand;
        if (nameOperand != null) {
            return GetGlyphByName(nameOperand.GetName());
        }
        throw new FontException(LanvoDex.Annotations.Pdf3DAnnotation.b("", key));
    }

    GlyphRun IFont.GetGlyph(Operand operand) {
        return this.GetGlyph(operand);
    }

    /// <summary>
    /// -1 from GetGlyphIndex means the name is unknown, and the result is then null rather than an
    /// exception.
    /// </summary>
    public GlyphRun GetGlyphByName(string name) {
        int index = GetGlyphIndex(name);
        if (index != -1) {
            return GetGlyph(index);
        }
        return null;
    }

    /// <summary>
    /// Maps a glyph name to a character code through the settings' name table, then maps that code
    /// through MapCharacter to a glyph index. Returns -1 when the settings are not
    /// DefaultFontSettings or the name is absent. The cast throws InvalidCastException if
    /// MapCharacter returns any operand other than a GlyphIndexOperand.
    /// </summary>
    internal int GetGlyphIndex(string name) {
        DefaultFontSettings table = CharIndex() as DefaultFontSettings;
        if (table == null) {
            return -1;
        }
        System.Collections.Hashtable names = table.GetNameTable();
        if (!names.ContainsKey(name)) {
            return -1;
        }
        GlyphIndexOperand glyph = (GlyphIndexOperand)CharIndex().MapCharacter((char)(int)names[name]);
        return glyph.GetIndex();
    }

    /// <summary>
    /// Chooses the font dictionary through FDSelect when per-glyph dictionaries exist. An index
    /// outside the array keeps the top dictionary: with 3 dictionaries and index 5, the top
    /// dictionary is used. The chosen dictionary's private dict gives the default width, but
    /// subroutines always come from the top dictionary.
    /// </summary>
    public GlyphRun GetGlyph(int glyphId) {
        CffDict fontDict = GetTopDict();
        if (fontDicts != null && fontDicts.Length != 0) {
            byte dictIndex = GetCffData().GetFdSelect().GetDictIndex(glyphId);
            if (dictIndex < fontDicts.Length) {
                fontDict = fontDicts[dictIndex];
            }
        }
        double defaultWidth = fontDict.GetPrivateDict().DefaultWidthX;
        int offset, length;
        cffData.GetCharStrings().GetRange(glyphId, out offset, out length);
        CharStringInterpreter interpreter = new CharStringInterpreter(GetTopDict().GetSubroutineData().Subroutines);
        GlyphRun glyph = new GlyphRun();
        GlyphRunBuilder builder = new GlyphRunBuilder(interpreter, this, fontDict, glyph);
        // The handler and default width must be in place before Execute, because the interpreter
        // drives the builder while it decodes the charstring bytes.
        interpreter.SetHandler(builder);
        builder.GetState().SetDefaultWidth(defaultWidth);
        interpreter.Execute(new CharStringData(cffData.GetCharStrings().GetBuffer(), offset, length));
        return glyph;
    }

    /// <summary>
    /// Produces one GlyphIndexOperand per charstring, numbered 0 through count minus 1, so position
    /// always equals index.
    /// </summary>
    Operand[] IFont.GetGlyphs() {
        Operand[] glyphs = new Operand[cffData.GetCharStrings().GetCount()];
        int position = 0;
        for (int index = 0; index < cffData.GetCharStrings().GetCount(); index++) {
            glyphs[position] = new GlyphIndexOperand(index);
            position++;
        }
        return glyphs;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GetGlyphIdType() {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GetGlyphIdType() {
        return this.GetGlyphIdType();
    }

    FontSource IFont.GetSource() {
        return source;
    }

    /// <summary>
    /// For each character, tries its candidate glyph names in order and adds the advance of the
    /// first one that is in the font's name table and yields a glyph. Characters with no match add
    /// nothing. Widths are in 1000-unit em space, so an advance of 500 at size 12 gives 6. The call
    /// goes through the virtual GetGlyph, so a FontWrapper's option filter applies here too.
    /// </summary>
    public double MeasureString(string text, double fontSize) {
        double width = 0d;
        System.Collections.Hashtable glyphNames = ((DefaultFontSettings)CharIndex()).GetGlyphNameTable();
        for (int i = 0; i < text.Length; i++) {
            string[] names = GlyphNameMap.Instance().GetGlyphNames((int)text[i]);
            foreach (string name in names) {
                if (!glyphNames.ContainsKey(name)) {
                    continue;
                }
                GlyphRun glyph = GetGlyph((Operand)new GlyphIndexOperand((int)glyphNames[name]));
                if (glyph == null) {
                    continue;
                }
                width += glyph.GetAdvanceWidth();
                break;
            }
        }
        return width * fontSize / 1000d;
    }

    /// <summary>
    /// Lowercases the name and ORs in Italic and Bold for each substring it finds. A null name, or
    /// no match, yields Regular.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name) {
        LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        int key = 5;
        if (name != null) {
            string lowerName = name.ToLower();
            if (lowerName.IndexOf(LanvoDex.Annotations.Pdf3DAnnotation.b("", key)) != -1) {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (lowerName.IndexOf(LanvoDex.Annotations.Pdf3DAnnotation.b("", key)) != -1) {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle)) {
            result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return result;
    }
}

internal partial class FontWrapper : FontBase, IFontWrapperSource, IFontWriter, IFontResource, IFontHolder {
    /// <summary>
    /// Must be set through Wrap before any overridden name, style or mapping member is called, or
    /// those calls throw NullReferenceException.
    /// </summary>
    private FontBase wrappedFont;
    private LayerOptions options;
    private ResourceWriter writer;
    private object wrapLock;
    private bool wrapped;

    /// <summary>
    /// Only the overridden members read from the wrapped font. Dictionaries, charstrings, metrics
    /// and the secondary name setter still use this instance's own fields.
    /// </summary>
    public override string PostScriptName() {
        return wrappedFont.PostScriptName();
    }

    public override string FamilyName2() {
        return wrappedFont.FamilyName2();
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle Style() {
        return wrappedFont.Style();
    }

    public override string FamilyName() {
        return wrappedFont.FamilyName();
    }

    public override FontName PrimaryFontName() {
        return wrappedFont.PrimaryFontName();
    }

    public override FontSettings CharIndex() {
        return wrappedFont.CharIndex();
    }

    public LayerOptions Options() {
        return options;
    }

    LayerOptions IFontWrapperSource.GetOptions() {
        return this.Options();
    }

    internal ResourceWriter Writer() {
        return writer;
    }

    public virtual IFont Descriptor() {
        return ResolveFont();
    }

    IFont IFontWrapperSource.GetDescriptor() {
        return this.Descriptor();
    }

    /// <summary>
    /// Operands not contained in the layer options yield null instead of a glyph, so MeasureString
    /// skips them.
    /// </summary>
    public override GlyphRun GetGlyph(Operand operand) {
        if (Options().Contains(operand)) {
            return base.GetGlyph(operand);
        }
        return null;
    }

    protected void Wrap(FontBase font) {
        wrappedFont = font;
        wrapped = true;
    }

    /// <summary>
    /// The writer's lock is released in finally even if Flush throws. The target argument is not
    /// used.
    /// </summary>
    public void Flush(object target) {
        try {
            writer.Lock();
            writer.Flush();
        } finally {
            writer.Unlock();
        }
    }

    /// <summary>
    /// Write and Append both turn the operand into a glyph name first. IFontWriter.WriteGlyph
    /// routes to Append, not Write.
    /// </summary>
    public void Write(object target, GlyphEntry entry) {
        try {
            writer.Lock();
            writer.Write(GetGlyphName(entry.Operand));
        } finally {
            writer.Unlock();
        }
    }

    public void Append(object target, GlyphEntry entry) {
        try {
            writer.Lock();
            writer.Append(GetGlyphName(entry.Operand));
        } finally {
            writer.Unlock();
        }
    }

    void IFontWriter.WriteGlyph(object target, GlyphEntry entry) {
        this.Append(target, entry);
    }

    /// <summary>
    /// An index operand is treated as a character code and mapped through the wrapped font's
    /// settings, giving null if the result is not a name. A name operand is returned as-is, and any
    /// other type gives the NotDef name. The char cast keeps only the low 16 bits, so index 65537
    /// maps as code 1.
    /// </summary>
    internal string GetGlyphName(Operand operand) {
        GlyphIndexOperand indexOperand = operand as GlyphIndexOperand;
        if (indexOperand != null) {
            GlyphNameOperand mapped = CharIndex().MapCharacter((char)indexOperand.GetIndex()) as GlyphNameOperand;
            if (mapped != null) {
                return mapped.GetName();
            }
            return null;
        }
        GlyphNameOperand nameOperand = operand as GlyphNameOperand;
        if (nameOperand != null) {
            return nameOperand.GetName();
        }
        return GlyphNameOperand.NotDef.GetName();
    }
}

/// <summary>
/// Converts to HSL, multiplies the luminance by the factor and converts back, keeping the original
/// alpha. Luminance 0.4 with factor 0.5 becomes 0.2.
/// </summary>
internal class ScaleOperator : ValueOperator {
    public override EvaluatedValue Apply(EvaluatedValue value) {
        HslPixel pixel = new HslPixel(value);
        pixel.SetLuminance(pixel.GetLuminance() * GetFactor().GetValue());
        return new EvaluatedValue(value.GetAlpha(), pixel.ToRgb());
    }

    protected override ValueOperator Clone() {
        return new ScaleOperator();
    }

    public ScaleOperator() {
    }
}

/// <summary>
/// Value replaces a null text with an empty string on first read, so Execute and Copy never pass
/// null on.
/// </summary>
internal class StringOperand : ExpressionNode {
    private string text;

    public StringOperand() {
    }

    public StringOperand(string value) {
        text = value;
    }

    public string Value() {
        if (text == null) {
            text = string.Empty;
        }
        return text;
    }

    public void Value(string value) {
        text = value;
    }

    protected override EvaluatedValue Execute(Context context) {
        return EvaluatedValues.FromString(Value());
    }

    /// <summary>
    /// Copies the text before calling CopyTo, which carries over the base node's state.
    /// </summary>
    public override CloneableBase Copy() {
        StringOperand copy = new StringOperand();
        copy.Value(Value());
        CopyTo(copy);
        return copy;
    }
}
