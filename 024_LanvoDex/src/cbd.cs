/*
 * Draws font glyphs by running an interpreter over a byte range of the data held by a CmapTable,
 * feeding a processor that fills a fresh Glyph. SimpleFont builds its cmap, glyph, metrics and
 * encoding helpers in its constructor, lazily builds its content and summary data from the path,
 * and works out a style each time the font name is set. Glyph lookups by name pass through the
 * encoding to a glyph id, and string widths add up per-character glyph widths. FontWrapper hands
 * name, style, path, content and encoding to an inner SimpleFont and filters glyph requests
 * through its source. It also brackets each writer call in try/finally, and the file ends with a
 * fill-overlay effect and a colour filter.
 */
using System;
using System.Collections;


internal partial class SimpleFont : sprύ, FontProgram {
    /// <summary>
    /// Content and Summary get separate lock objects so building one never waits on the other; the
    /// style stays at its default until the FontName setter runs.
    /// </summary>
    internal SimpleFont(IFontFile fontFile) {
        this.thn = new object();
        this.tho = new object();
        this.ᜆ = new sprἥ(this);
        this.ᜇ = new CmapTable();
        this.ᜈ = new FontGlyphs(this);
        this.ᜉ = new FontEncoding(this);
        this.thj = fontFile;
        this.thi = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        this.thm = new ArrayList();
    }

    internal CmapTable Cmap() {
        return this.ᜇ;
    }

    internal sprᬃ[] Pages() {
        return this.thh;
    }

    internal void Pages(sprᬃ[] value) {
        this.thh = value;
    }

    public sprᬃ CurrentPage() {
        return this.thg;
    }

    public void CurrentPage(sprᬃ value) {
        this.thg = value;
    }

    internal ArrayList Items() {
        return this.thm;
    }

    public FontInfo CreateCharCodes() {
        return qi.ᜀ();
    }

    FontInfo FontProgram.ᜂ() {
        return this.CreateCharCodes();
    }

    public virtual string Name() {
        return this.the;
    }

    string FontProgram.ᜅ() {
        return this.Name();
    }

    public virtual void Name(string value) {
        this.the = value;
    }

    public virtual string Path() {
        return this.thd;
    }

    string FontProgram.ᜆ() {
        return this.Path();
    }

    public virtual void Path(string value) {
        this.thd = value;
    }

    public virtual FontData Content() {
        // Built on first use from Path, or from an empty string when Path is null; the test is
        // repeated under the lock so a thread that waited does not replace data another thread
        // already built.
        if (FontData.ᜁ(this.thk, (string)null)) {
            lock (this.thn) {
                if (FontData.ᜁ(this.thk, (string)null)) {
                    this.thk = new FontData(this.Path() != null ? this.Path() : string.Empty);
                }
            }
        }
        return this.thk;
    }

    FontData FontProgram.ᜇ() {
        return this.Content();
    }

    public virtual void Content(FontData value) {
        this.thk = value;
    }

    public virtual FontData Summary() {
        // Same lazy build as Content, but under its own lock object and into its own field, so the
        // two FontData objects are separate.
        if (FontData.ᜁ(this.thl, (string)null)) {
            lock (this.tho) {
                if (FontData.ᜁ(this.thl, (string)null)) {
                    this.thl = new FontData(this.Path() != null ? this.Path() : string.Empty);
                }
            }
        }
        return this.thl;
    }

    FontData FontProgram.ᜈ() {
        return this.Summary();
    }

    public virtual void Summary(FontData value) {
        this.thl = value;
    }

    public virtual string FontName() {
        return this.thf;
    }

    string FontProgram.ᜃ() {
        return this.FontName();
    }

    public virtual void FontName(string value) {
        this.thf = value;
        // The style is only worked out here, so setting the name is the one way to change what
        // Style returns.
        this.thi = this.DetectStyle(this.thf);
    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style() {
        return this.thi;
    }

    LanvoDex.General.Paper.Font.Common.FontStyle FontProgram.ᜄ() {
        return this.Style();
    }

    IGlyphSource FontProgram.ᜉ() {
        return this.ᜈ;
    }

    public virtual IMetricsSource Metrics() {
        return this.ᜆ;
    }

    IMetricsSource FontProgram.ᜊ() {
        return this.Metrics();
    }

    public virtual IEncodingSource Encoding() {
        return this.ᜉ;
    }

    IEncodingSource FontProgram.ᜋ() {
        return this.Encoding();
    }

    /// <summary>
    /// A GlyphCode is drawn straight from its id and a GlyphName goes through the name lookup; any
    /// other kind of CharCode reaches the throw.
    /// </summary>
    public virtual Glyph GetGlyphByCode(CharCode code) {
        GlyphCode glyphCode = code as GlyphCode;
        if (GlyphCode.ᜀ(glyphCode, (object)null)) {
            return this.CreateGlyph(glyphCode.ᜂ());
        }
        GlyphName glyphName = code as GlyphName;
        if (CharCode.ᜀ(glyphName, (object)null)) {
            return this.GetGlyphByName(glyphName.ᜂ());
        }
        throw new sprᵚ(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    Glyph FontProgram.ᜀ(CharCode code) {
        return this.GetGlyphByCode(code);
    }

    /// <summary>
    /// 根据 GlyphName 得到 GlyphElement 的实例引用。
    /// </summary>
    public Glyph GetGlyphByName(string name)
    {
        // -1 from IndexOfName means the name is unknown, which gives null instead of a glyph.
        int num = this.IndexOfName(name);
        if (num != -1)
        {
            return this.CreateGlyph(num);
        }
        return null;
    }

    internal int IndexOfName(string name)
    {
        // Uses the virtual Encoding, so a subclass that overrides it also changes how names are
        // looked up here.
        FontEncoding encoding = this.Encoding() as FontEncoding;
        if (encoding == null)
        {
            return -1;
        }
        Hashtable hashtable = encoding.ᜁ();
        if (!hashtable.ContainsKey(name))
        {
            return -1;
        }
        // The table maps the name to a character code, and the encoding maps that character to a
        // GlyphCode whose number is the glyph id; the cast throws if the encoding returns any
        // other kind of CharCode.
        GlyphCode glyphCode = (GlyphCode)this.Encoding().ᜁ((char)(int)hashtable[name]);
        return glyphCode.ᜂ();
    }

    /// <summary>
    /// 从字型中根据GID找到GlyphElement
    /// </summary>
    public Glyph CreateGlyph(int glyphId) {
        // Falls back to the current page unless a page array is set and the cmap picks a page in
        // range, e.g. index 5 with three pages keeps the current page.
        sprᬃ page = this.CurrentPage();
        if (this.thh != null && this.thh.Length != 0) {
            // With pages set, a glyph id the cmap rejects gives null before any drawing starts.
            if (!this.Cmap().ᜀ().ᜁ(glyphId)) {
                return null;
            }
            byte pageIndex = this.Cmap().ᜀ().ᜀ(glyphId);
            if (pageIndex < this.thh.Length) {
                page = this.thh[pageIndex];
            }
        }
        // The scale comes from the chosen page, but the interpreter below is always built from the
        // current page.
        double scale = page.ᜁ().ᜀ;
        int start;
        int length;
        // Start and length mark this glyph's slice of the cmap data that the interpreter reads.
        this.ᜇ.ᜇ().ᜀ(glyphId, out start, out length);
        byv interpreter = new byv(this.CurrentPage().ᜂ().ᜌ);
        Glyph glyph = new Glyph();
        // The processor holds the glyph, so the glyph is filled in while the interpreter runs over
        // the slice and is returned afterwards.
        PdfPageContentProcessor processor = new PdfPageContentProcessor(interpreter, this, page, glyph);
        interpreter.ᜀ(processor);
        processor.Canvas().ᜀ(scale);
        interpreter.ᜁ(new spr᪽(this.ᜇ.ᜇ().ᜀ(), start, length));
        return glyph;
    }

    CharCode[] FontProgram.ᜌ() {
        // Lists one GlyphCode per glyph id in order, e.g. a count of 3 gives codes 0, 1 and 2;
        // index and glyphId always move together.
        CharCode[] codes = new CharCode[this.ᜇ.ᜇ().ᜅ()];
        int index = 0;
        int glyphId = 0;
        while (glyphId < this.ᜇ.ᜇ().ᜅ()) {
            codes[index] = new GlyphCode(glyphId);
            index++;
            glyphId++;
        }
        return codes;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IdType() {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum FontProgram.ᜍ() {
        return this.IdType();
    }

    IFontFile FontProgram.ᜎ() {
        return this.thj;
    }

    /// <summary>
    /// 返回在字型中渲染该字符串所要的高度（宽度）
    /// </summary>
    public double MeasureString(string text, double size) {
        // Widths add up in font units and are scaled at the end.
        double num = 0.0;
        Hashtable hashtable = ((FontEncoding)this.Encoding()).ᜂ();
        for (int i = 0; i < text.Length; i++) {
            // Each character may have several candidate names; the first one found in the encoding
            // table whose glyph draws adds its width, and a character with no match adds nothing.
            string[] names = spr᪑.ᜀ().ᜀ((int)text[i]);
            for (int j = 0; j < names.Length; j++) {
                string name = names[j];
                if (!hashtable.ContainsKey(name)) {
                    continue;
                }
                Glyph glyph = this.GetGlyphByCode(new GlyphCode((int)hashtable[name]));
                if (glyph != null) {
                    num += glyph.ᜃ();
                    break;
                }
            }
        }
        // Widths are per 1000 units of size, e.g. a total of 1500 at size 12 gives 18; empty text
        // gives 0.
        return num * size / 1000.0;
    }

    /// <summary>
    /// 探测字体样式
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle DetectStyle(string fontName) {
        LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (fontName != null) {
            // The name is lowercased so the substring tests ignore case.
            string text = fontName.ToLower();
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)) != -1) {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)) != -1) {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        // A null name or one with no match ends as Regular, never as the empty default.
        if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle)) {
            fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return fontStyle;
    }
}


internal partial class FontWrapper : SimpleFont, abm, sprᱠ, qf, abn {
    public override string Name() {
        return this.thp.Name();
    }

    public override string FontName() {
        return this.thp.FontName();
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle Style() {
        return this.thp.Style();
    }

    public override string Path() {
        return this.thp.Path();
    }

    public override FontData Content() {
        return this.thp.Content();
    }

    public override IEncodingSource Encoding() {
        return this.thp.Encoding();
    }

    public sprⅹ Source() {
        return this.thq;
    }

    sprⅹ abm.ᜀ() {
        return this.Source();
    }

    internal qg Writer() {
        return this.thr;
    }

    public virtual FontProgram Resolved() {
        return this.GetInner();
    }

    FontProgram abm.ᜁ() {
        return this.Resolved();
    }

    public override Glyph GetGlyphByCode(CharCode code) {
        // Only codes the source accepts reach the base lookup, which then uses this wrapper's
        // overridden Encoding, so names resolve through the inner font.
        return (!this.Source().ᜂ(code)) ? null : base.GetGlyphByCode(code);
    }

    private FontProgram GetInner() {
        if (!this.tht) {
            lock (this.ths) {
                if (!this.tht) {
                    throw new NotImplementedException();
                }
            }
        }
        return this.thp;
    }

    /// <summary>
    /// The flag is set along with the inner font; GetInner and Resolved depend on SetInner having
    /// run first.
    /// </summary>
    protected void SetInner(SimpleFont inner) {
        this.thp = inner;
        this.tht = true;
    }

    public void Commit(object sender) {
        try { 
            // In Commit, Emit and EmitLine, writer.ᜁ is called first, and writer.ᜂ in the finally
            // block runs even when the middle call throws.
            this.thr.ᜁ();
            this.thr.ᜃ(); }
        finally { this.thr.ᜂ(); }
    }

    public void Emit(object sender, bgp args) {
        try {
            this.thr.ᜁ();
            this.thr.ᜁ(GetGlyphName(args.ᜀ)); } 
        finally {
            this.thr.ᜂ(); }
    }

    public void EmitLine(object sender, bgp args) {
        try {
            this.thr.ᜁ();
            this.thr.ᜂ(GetGlyphName(args.ᜀ)); }
        finally { this.thr.ᜂ(); }
    }

    void sprᱠ.ᜀ(object sender, bgp args) {
        this.EmitLine(sender, args);
    }

    internal string GetGlyphName(CharCode code) {
        GlyphCode glyphCode = code as GlyphCode;
        if (GlyphCode.ᜀ(glyphCode, (object)null)) {
            // A numeric code is read as a character and mapped through the encoding; if that does
            // not give a GlyphName, the result is null instead of the fallback name.
            GlyphName mapped = this.Encoding().ᜁ((char)glyphCode.ᜂ()) as GlyphName;
            if (CharCode.ᜀ(mapped, (object)null)) {
                return mapped.ᜂ();
            }
            return null;
        }
        GlyphName glyphName = code as GlyphName;
        if (CharCode.ᜀ(glyphName, (object)null)) {
            return glyphName.ᜂ();
        }
        // Codes that are neither GlyphCode nor GlyphName get the name of GlyphName.lno.
        return GlyphName.lno.ᜂ();
    }
}


internal partial class FillOverlayEffect : sprᷟ {
    /// <summary>
    /// Without units given, the effect uses Emu.
    /// </summary>
    internal FillOverlayEffect(sprᴃ source) : this(source, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu) {
    }

    internal FillOverlayEffect(sprᴃ source, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(source, units) {
        // BlendMode and Effect both read and write through this object, which is built from the
        // source.
        this.tjh = new atj(source.ᜂ());
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType Kind() {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.FillOverlay;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode BlendMode() {
        return this.tjh.ᜀ();
    }

    internal void BlendMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectBlendMode value) {
        this.tjh.ᜀ(value);
    }

    internal ey Effect() {
        return this.tjh.ᜁ();
    }

    internal void Effect(ey value) {
        this.tjh.ᜀ(value);
    }
}


internal class ScaledFontTransform : Filter {
    public override ArgbColor Transform(ArgbColor color) {
        // The first, second and fourth components come from the input colour, and the third
        // argument is 255 times the base filter's factor passed through AngleHelper, e.g. a factor
        // of 0.5 gives 127.5 before the helper.
        return new ArgbColor(color.ᜁ(), color.ᜃ(), AngleHelper.ᜂ(255d * base.ᜂ().ᜀ()), color.ᜄ());
    }

    protected override Filter Clone() {
        // The clone is a fresh instance, and no state of this one is copied to it.
        return new ScaledFontTransform();
    }
}
