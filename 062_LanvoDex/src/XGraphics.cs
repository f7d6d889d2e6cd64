// FontBase2 and SubsetFont are 015 PdfFont2 (CFF face: name/family/style, per-font-dict runs, charstring index, glyph by name/id,
// GlyphIdType, Measure) and ObservedPdfFont (its listening subset) slot for slot; the 015 copies are built, these are left out.
#if LANVODEX_062_PDFFONT_COPY
internal partial class FontBase2 : FontBase, IFontFace {
    internal FontBase2(FontDocument document) {
        entryLock = new object();
        refLock = new object();
        fontProvider = new FontMetricsSource(this);
        glyphMapper = new DocumentStructure2();
        metrics = new SettingsAdapter(this);
        charMap = new CharMap(this);
        this.document = document;
        style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        pending = new System.Collections.ArrayList();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal DocumentStructure2 Target() {
        return glyphMapper;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ParseState2[] GlyphNames() {
        return tables;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTables(ParseState2[] value) {
        tables = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ParseState2 GetHeadTable() {
        return headTable;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeadTable(ParseState2 value) {
        headTable = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList GlyphIdType() {
        return pending;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FontFamilyInfo Charset() {
        return SharedRegistry.Config();
    }
    FontFamilyInfo IFontFace.Name() {
        return this.Charset();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Style() {
        return familyName;
    }
    string IFontFace.PostScriptName() {
        return this.Style();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFamilyName(string value) {
        familyName = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Name() {
        return fullName;
    }
    string IFontFace.FullName() {
        return this.Name();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFullName(string value) {
        fullName = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual CultureNameTable Ascent() {
        if (family == null) {
            lock (entryLock) {
                if (family == null) {
                    family = new CultureNameTable(Name() != null ? Name() : string.Empty);
                }
            }
        }
        return family;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFamily(CultureNameTable value) {
        family = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual CultureNameTable GetAltFamily() {
        if (altFamily == null) {
            lock (refLock) {
                if (altFamily == null) {
                    altFamily = new CultureNameTable(Name() != null ? Name() : string.Empty);
                }
            }
        }
        return altFamily;
    }
    CultureNameTable IFontFace.Descent() {
        return this.GetAltFamily();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetAltFamily(CultureNameTable value) {
        altFamily = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual string FamilyName() {
        return fontName;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetFontName(string value) {
        fontName = value;
        style = ParseStyle(fontName);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle PostScriptName() {
        return style;
    }
    LanvoDex.General.Paper.Font.Common.FontStyle IFontFace.Style() {
        return this.PostScriptName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    IEncoding IFontFace.Metrics() {
        return metrics;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual IMetricsSource Source() {
        return fontProvider;
    }
    IMetricsSource IFontFace.Encoding() {
        return this.Source();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual ICharMap FullName() {
        return charMap;
    }
    ICharMap IFontFace.Glyphs() {
        return this.FullName();
    }
    public virtual Glyph GetGlyph2(EquatableKey key) {
        IntBox id = key as IntBox;
        if (IntBox.NotEqualTo(id, null)) {
            return LoadGlyph(id.Value2());
        }
        NamedGlyphId named = key as NamedGlyphId;
        if (named != null) {
            return GetGlyphByName(named.Value());
        }
        throw new FontException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
    }
    Glyph IFontFace.GetGlyph(EquatableKey key) {
        return this.GetGlyph2(key);
    }
    private EquatableKey MapGlyphId(EquatableKey key) {
        if (!IntBox.NotEqualTo(key as IntBox, null)) {
            return key;
        }
        IntBox id = key as IntBox;
        if (Target() == null) {
            return key;
        }
        if (Target().Metadata() == null) {
            return key;
        }
        if (Target().Metadata().GetIndexMap() == null) {
            return key;
        }
        if (Target().Metadata().GetIndexMap().Length <= id.Value2()) {
            return key;
        }
        int mapped = Target().Metadata().GetIndexMap()[id.Value2()];
        if (mapped != 0) {
            return new IntBox(mapped);
        }
        return key;
    }
    public Glyph GetGlyphByName(string name) {
        int index = GetGlyphIndex(name);
        if (index != -1) {
            return LoadGlyph(index);
        }
        return null;
    }
    internal int GetGlyphIndex(string name) {
        CharMap map = FullName() as CharMap;
        if (map == null) {
            return -1;
        }
        System.Collections.Hashtable codes = map.GetCharCodesByName();
        if (!codes.ContainsKey(name)) {
            return -1;
        }
        IntBox id = (IntBox)FullName().Lookup((char)(int)codes[name]);
        return id.Value2();
    }
    public Glyph LoadGlyph(int index) {
        ParseState2 table = GetHeadTable();
        if (tables != null && tables.Length != 0) {
            byte tableIndex = Target().ResourceTable().GetTableIndex(index);
            if (tableIndex < tables.Length) {
                table = tables[tableIndex];
            }
        }
        double units = table.Body2().Units;
        int offset, length;
        glyphMapper.FormsIndex().GetRange(index, out offset, out length);
        GlyphProgram program = new GlyphProgram(GetHeadTable().Header2().Format);
        Glyph glyph = new Glyph();
        RenderPipeline pipeline = new RenderPipeline(program, this, table, glyph);
        program.SetHandler(pipeline);
        pipeline.Graphics().SetUnits(units);
        program.Run(new SegmentedByteArray(glyphMapper.FormsIndex().GetData(), offset, length));
        return glyph;
    }
    EquatableKey[] IFontFace.GlyphNames() {
        EquatableKey[] ids = new EquatableKey[glyphMapper.FormsIndex().Count()];
        for (int i = 0; i < glyphMapper.FormsIndex().Count(); i++) {
            ids[i] = new IntBox(i);
        }
        return ids;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GetGlyphIdType() {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }
    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFontFace.GlyphIdType() {
        return this.GetGlyphIdType();
    }
    [System.Runtime.CompilerServices.SpecialName]
    FontDocument IFontFace.Charset() {
        return document;
    }
    public double Measure(string text, double size) {
        double width = 0d;
        System.Collections.Hashtable indices = ((CharMap)FullName()).GetGlyphIndicesByName();
        for (int c = 0; c < text.Length; c++) {
            string[] names = SingletonHost.GetInstance().GetNames(text[c]);
            for (int i = 0; i < names.Length; i++) {
                string name = names[i];
                if (!indices.ContainsKey(name)) {
                    continue;
                }
                int index = (int)indices[name];
                Glyph glyph = GetGlyph2(new IntBox(index));
                if (glyph != null) {
                    width += glyph.Advance();
                    break;
                }
            }
        }
        return width * size / 1000d;
    }
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name) {
        LanvoDex.General.Paper.Font.Common.FontStyle result = 0;
        if (name != null) {
            string lower = name.ToLower();
            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)) != -1) {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19)) != -1) {
                result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        if (result == 0) {
            result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return result;
    }
}
internal partial class SubsetFont : FontBase2, IGlyphSubset, IItemAddedListener, ISubsetFont, IItemRemovedListener {
    [System.Runtime.CompilerServices.SpecialName]
    public override string Style() {
        return innerFont.Style();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string FamilyName() {
        return innerFont.FamilyName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Font.Common.FontStyle PostScriptName() {
        return innerFont.PostScriptName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Name() {
        return innerFont.Name();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override CultureNameTable Ascent() {
        return innerFont.Ascent();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override ICharMap FullName() {
        return innerFont.FullName();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ObservableItemList Target() {
        return painter;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal NameSet Encoding() {
        return sink;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual IFontFace Source() {
        return GetInnerFont();
    }
    public override Glyph GetGlyph2(EquatableKey key) {
        if (Target().Contains(key)) {
            return base.GetGlyph2(key);
        }
        return null;
    }
    protected void SetInnerFont(FontBase2 font) {
        innerFont = font;
        wrapped = true;
    }
    public void Commit(object sender) {
        try {
            sink.Unlock();
            sink.Clear();
        } finally {
            sink.Lock();
        }
    }
    public void Report(object sender, ItemEventArgs e) {
        try {
            sink.Unlock();
            sink.Remove(GetGlyph(e.Element));
        } finally {
            sink.Lock();
        }
    }
    public void EmitRaw(object sender, ItemEventArgs e) {
        try {
            sink.Unlock();
            sink.Add(GetGlyph(e.Element));
        } finally {
            sink.Lock();
        }
    }
    void IItemAddedListener.Report(object sender, ItemEventArgs e) {
        this.EmitRaw(sender, e);
    }
    internal string GetGlyph(EquatableKey key) {
        IntBox id = key as IntBox;
        if (IntBox.NotEqualTo(id, null)) {
            NamedGlyphId mapped = FullName().Lookup((char)id.Value2()) as NamedGlyphId;
            if (mapped != null) {
                return mapped.Value();
            }
            return null;
        }
        NamedGlyphId named = key as NamedGlyphId;
        if (named != null) {
            return named.Value();
        }
        return NamedGlyphId.Default.Value();
    }
}
#endif
internal class FontSizeScale : ColorTransform {
    public override ArgbColor Apply(ArgbColor color) {
        return new ArgbColor(color.Alpha(), MathUtil.RoundToInt(color.Red() * Factor().Value()), color.Green(), color.Blue());
    }
    protected override ColorTransform Clone() {
        return new FontSizeScale();
    }
}
internal class ColorScale : ColorTransform {
    public override ArgbColor Apply(ArgbColor color) {
        return new ArgbColor(color.Alpha(), color.Red(), MathUtil.RoundToInt(255d * Factor().Value()), color.Blue());
    }
    protected override ColorTransform Clone() {
        return new ColorScale();
    }
}
