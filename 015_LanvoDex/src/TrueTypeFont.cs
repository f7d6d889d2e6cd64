/*
 * Models a TrueType-style font on a GraphicsState2 table set. The parameterless constructor
 * assembles a fresh, nearly empty table set, and the other constructor accepts caller-supplied
 * tables and an outline descriptor. Glyph lookup and writing turn an identifier into an index: a
 * GlyphCode gives it directly, and a GlyphReference is looked up by name in the Cap() table. The
 * result then goes to a lazily loaded font program when one exists, otherwise to the Matrix()
 * table. AddGlyph appends glyph bytes and grows the Clip offsets, Dash metric count, Opacity
 * metrics and LineWidth glyph count together. The name setters mirror values into the Stroke()
 * name table.
 */
using System;
using System.Linq;
using LanvoDex.Actions;

internal class TrueTypeFont : DefaultsBase, IFontDefinition
{
    private MeasureSource flags;

    private FontEncoding2 resource;

    private FontMetrics3 glyphs;

    private GraphicsState2 tables;

    private ActionDescriptor outline;

    private IFontDefinition fontProgram;

    /// <summary>
    /// Set once EnsureFontProgram has run, even when no data was found, so a null fontProgram
    /// afterwards means there is no program rather than that loading hasn't happened.
    /// </summary>
    private bool fontProgramLoaded;

    private string postScriptName;

    private string baseName;

    private string familyName;

    private LanvoDex.General.Paper.Font.Common.FontStyle style;

    private LanguageMap widths;

    private LanguageMap kerning;

    /// <summary>
    /// Separate locks let the font program, widths map and kerning map each be initialised
    /// independently.
    /// </summary>
    private object fontProgramLock = new object();

    private object widthsLock = new object();

    private object kerningLock = new object();

    public TrueTypeFont(TrueTypeFont source)
    {
    }

    public TrueTypeFont()
    {
        // The whole table set is attached to one GraphicsState2 before the first glyph is added,
        // because AddGlyph reads Matrix, Clip, Dash, Opacity and LineWidth.
        resource = new FontEncoding2(this);
        tables = GraphicsState2.Create();
        tables.Fill(new CurveOperator(tables));
        tables.Fill().SetFormat(1);
        tables.Dash(new DashPattern2(tables));
        tables.Opacity(new HmtxTable(tables));
        tables.LineWidth(new FillOperator(tables));
        tables.Resource(new CmapTable(tables));
        tables.Stroke(new NameTable4(tables));
        tables.Cap(new NameTable3(tables));
        tables.Shading(new CMapTable(tables));
        tables.Clip(new ClipPath(tables));
        tables.Matrix(new MatrixValue(tables));
        // A starting glyph with advance width 600 is added through AddGlyph, so the fresh tables'
        // counts, offsets and metrics already describe one glyph.
        Document3 glyph = new Document3();
        glyph.SetAdvanceWidth(600);
        AddGlyph(glyph);
        // Runs after the starting glyph is in place.
        tables.Shading().ApplyRange(65535, 0);
    }

    internal TrueTypeFont(ActionDescriptor outline, GraphicsState2 tables)
    {
        // Only this constructor creates the MeasureSource that Flags() returns; the tables are
        // used as given.
        resource = new FontEncoding2(this);
        this.tables = tables;
        flags = new MeasureSource(this);
        this.outline = outline;
        style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
    }

    internal DocumentStream GetNameTable()
    {
        // Reached through the Matrix table's owner, so Matrix() must be set before the name-table
        // stream is read or written.
        return this.GetTables().Matrix().GetOwner().GetStream();
    }

    internal void SetNameTable(DocumentStream value)
    {
        this.GetTables().Matrix().GetOwner().SetStream(value);
    }

    public virtual GraphicsState2 GetTables()
    {
        return this.tables;
    }

    public virtual void SetTables(GraphicsState2 value)
    {
        this.tables = value;
    }

    public virtual IFontDefinition GetFontProgram()
    {
        // May return null when the Miter table is absent or has no data.
        this.EnsureFontProgram();
        return this.fontProgram;
    }

    public NamedEntity GetPolicy()
    {
        return DefaultPolicy.Default();
    }

    public virtual string BaseName()
    {
        return this.baseName;
    }

    public virtual void SetFamilyName(string value)
    {
        // The value is kept in baseName, which BaseName() returns, and is written as the
        // FontFamily record only when a Stroke table exists.
        this.baseName = value;
        if (this.GetTables().Stroke() != null)
        {
            this.GetTables().Stroke().SetName(NameTable4.NameID.FontFamily, this.baseName);
        }
    }

    public virtual string FamilyName()
    {
        return this.familyName;
    }

    public virtual void SetSubfamilyName(string value)
    {
        this.familyName = value;
        // The style flags are re-derived from every new subfamily value.
        this.style = this.ParseStyle(this.familyName);
        if (this.GetTables().Stroke() != null)
        {
            this.GetTables().Stroke().SetName(NameTable4.NameID.FontSubfamily, this.familyName);
        }
    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
    {
        return this.style;
    }

    public virtual string PostScriptName()
    {
        return this.postScriptName;
    }

    public virtual void SetFullName(string value)
    {
        this.postScriptName = value;
        // Name records are written only when both the Stroke table and the value are non-null,
        // though postScriptName is stored in either case.
        if (this.GetTables().Stroke() != null && this.postScriptName != null)
        {
            this.GetTables().Stroke().SetName(NameTable4.NameID.FullName, this.postScriptName);
            // The PostScriptName record gets the full name with every occurrence of a resolved
            // substring removed, while FullName keeps it unchanged.
            this.GetTables().Stroke().SetName(NameTable4.NameID.PostScriptName, this.postScriptName.Replace(LanvoDex.Actions.PdfNamedAction.ResolveString("𬵗ٕ", 6), ""));
        }
    }

    public virtual LanguageMap Widths()
    {
        // Double-checked creation: the outer test skips the lock once the map exists, and the
        // inner test stops two threads from both building it. The map takes the PostScriptName
        // current at creation, so a later SetFullName does not change an existing map.
        if (LanguageMap.IsEqualTo(this.widths, (string)null))
        {
            lock (this.widthsLock)
            {
                if (LanguageMap.IsEqualTo(this.widths, (string)null))
                {
                    this.widths = new LanguageMap(this.PostScriptName());
                }
            }
        }
        return this.widths;
    }

    public virtual void SetRegularFont(LanguageMap value)
    {
        this.widths = value;
    }

    public virtual LanguageMap Kerning()
    {
        // Same double-checked pattern as Widths, with its own lock and its own map.
        if (LanguageMap.IsEqualTo(this.kerning, (string)null))
        {
            lock (this.kerningLock)
            {
                if (LanguageMap.IsEqualTo(this.kerning, (string)null))
                {
                    this.kerning = new LanguageMap(this.PostScriptName());
                }
            }
        }
        return this.kerning;
    }

    public virtual void SetAlternateFont(LanguageMap value)
    {
        this.kerning = value;
    }

    public virtual FontFlags2 Flags()
    {
        return this.flags;
    }

    public virtual IShapeState Glyphs()
    {
        // Created on first call, without a lock, from the tables current at that moment; later
        // SetTables calls don't rebuild it.
        if (this.glyphs == null)
        {
            this.glyphs = new FontMetrics3(this.GetTables());
        }
        return this.glyphs;
    }

    public virtual ICharReader Resource()
    {
        return this.resource;
    }

    internal int GetGlyphIndex(ValueEquatable glyphId)
    {
        // A GlyphCode returns its index even when no Cap table exists; a GlyphReference needs Cap
        // for its name lookup. Every other case returns 0.
        GlyphCode code = glyphId as GlyphCode;
        if (GlyphCode.IsNotEqualTo(code, null))
        {
            return code.Index();
        }
        if (this.GetTables().Cap() == null)
        {
            return 0;
        }
        GlyphReference reference = glyphId as GlyphReference;
        if (ValueEquatable.IsNotEqualTo(reference, null))
        {
            return this.GetTables().Cap().LookupIndex(reference.Name());
        }
        return 0;
    }

    public ushort AddGlyph(Document3 glyph)
    {
        // Components of a composite are added first, recursively, so their data precedes the
        // composite's. A component already present just returns its index.
        if (glyph is SnapshotEnumerable)
        {
            SnapshotEnumerable composite = (SnapshotEnumerable)glyph;
            foreach (ComponentReference component in composite.Items())
            {
                this.AddGlyph(component.Glyph());
            }
        }
        if (this.GetTables().Matrix().Contains(glyph))
        {
            // A glyph already in Matrix is not appended again and keeps its existing index.
            return this.GetTables().Matrix().IndexOf(glyph);
        }
        if (this.GetTables().Matrix() == null)
        {
            return 0;
        }
        // The new glyph's index is the glyph count before appending; e.g. with 5 glyphs the new
        // one gets index 5.
        ushort result = this.GetTables().LineWidth().GetGlyphCount();
        byte[] array;
        this.GetTables().Matrix().Write(glyph, out array);
        // Offsets start with a 0 entry so each glyph appends its end offset; e.g. offsets [0, 40]
        // plus a 24-byte glyph appends 64.
        if (this.GetTables().Clip().Offsets().Count() == 0)
        {
            this.GetTables().Clip().Offsets().Append(0);
        }
        uint num = this.GetTables().Clip().Offsets()[(int)(this.GetTables().Clip().Offsets().Count() - 1u)];
        this.GetTables().Clip().Offsets().Add((uint)(num + array.Length));
        DashPattern2 dash = this.GetTables().Dash();
        // Metric count, horizontal metrics and glyph count each grow by one so every table agrees
        // on the new index.
        dash.SetMetricCount((ushort)(dash.GetMetricCount() + 1));
        this.GetTables().Opacity().Metrics().Add(new HmtxTable.HorizontalMetric((ushort)glyph.AdvanceWidth(), (short)glyph.LeftSideBearing()));
        FillOperator lineWidth = this.GetTables().LineWidth();
        lineWidth.SetGlyphCount((ushort)(lineWidth.GetGlyphCount() + 1));
        return result;
    }

    public virtual Document3 GetGlyph(ValueEquatable glyphId)
    {
        GlyphCode code;
        // Dispatches on the identifier type; any type other than GlyphCode or GlyphReference
        // yields null.
        if (GlyphCode.IsNotEqualTo(code = (glyphId as GlyphCode), null))
        {
            return this.GetGlyphRecordByIndex(code.Index());
        }
        GlyphReference reference;
        if (ValueEquatable.IsNotEqualTo(reference = (glyphId as GlyphReference), null))
        {
            return this.GetGlyphByName(reference.Name());
        }
        return null;
    }

    public Document3 GetGlyphByName(string name)
    {
        // A loaded font program takes precedence over the Cap lookup; without either, the result
        // is null.
        if (this.GetFontProgram() != null)
        {
            return ((DataSource)this.GetFontProgram()).GetGlyphByName(name);
        }
        if (this.GetTables().Cap() != null)
        {
            int num = this.GetTables().Cap().LookupIndex(name);
            return this.GetGlyphRecordByIndex(num);
        }
        return null;
    }

    public Document3 GetGlyphRecordByIndex(int index)
    {
        // Falls back to reading the glyph from Matrix by index.
        if (this.GetFontProgram() != null)
        {
            return ((DataSource)this.GetFontProgram()).GetGlyphByIndex(index);
        }
        return this.GetTables().Matrix().GetGlyph(index);
    }

    public ValueEquatable[] ListGlyphs()
    {
        // One GlyphCode per index from 0 to Width()-1; e.g. a width of 3 gives codes 0, 1 and 2.
        ValueEquatable[] array = new ValueEquatable[this.Flags().Width()];
        int num = 0;
        for (int i = 0; i < this.Flags().Width(); i++)
        {
            array[num] = new GlyphCode(i);
            num++;
        }
        return array;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
    {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    public ActionDescriptor Outline()
    {
        return this.outline;
    }

    public double GetTextWidth(string text, double fontSize)
    {
        double width = 0.0;
        // With no Shading table the loop is skipped and the result is 0.
        if (this.GetTables().Shading() != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                // Characters that Resource() can't map, or whose glyph isn't found, add nothing to
                // the width.
                ValueEquatable glyphId = this.Resource().FindGlyph(text[i]);
                if (ValueEquatable.IsNotEqualTo(glyphId, null))
                {
                    Document3 glyph = this.GetGlyph(glyphId);
                    if (glyph != null)
                    {
                        // Each advance is converted to thousandths of an em; e.g. advance 2048 at
                        // 2048 units per em adds 1000, which at fontSize 10 becomes 10.
                        width += glyph.AdvanceWidth() / glyph.UnitsPerEm() * 1000.0;
                    }
                }
            }
        }
        return width * fontSize / 1000.0;
    }

    public virtual void WriteGlyph(ValueEquatable glyphId, ObservableItemList output)
    {
        GlyphCode code = glyphId as GlyphCode;
        // Identifiers of any other type write nothing.
        if (GlyphCode.IsNotEqualTo(code, null))
        {
            this.WriteGlyphByIndex(code.Index(), output);
            return;
        }
        GlyphReference reference;
        if (ValueEquatable.IsNotEqualTo(reference = (glyphId as GlyphReference), null))
        {
            this.WriteGlyphByName(reference.Name(), output);
        }
    }

    public void WriteGlyphByName(string name, ObservableItemList output)
    {
        // Writing by name is unsupported while a font program is loaded; without a Cap table
        // nothing is written.
        if (this.GetFontProgram() != null)
        {
            throw new System.NotImplementedException(LanvoDex.Actions.PdfNamedAction.ResolveString("𩠣ꄪ멭퀮蠱⤳વ࠷꘹ꐺ਼睾썿곿傁䨃㌅䄇嘉뜋㈍઎⢐샒渔湖슗祙ꔛਝ䞟⣡⪣㮥⪧ꢩʫ寭㚯ꬱ祀跆㰄⢆ꌈ䴊⌌籎窐", 14));
        }
        if (this.GetTables().Cap() != null)
        {
            int num = this.GetTables().Cap().LookupIndex(name);
            this.WriteGlyphByIndex(num, output);
            return;
        }
    }

    public void WriteGlyphByIndex(int index, ObservableItemList output)
    {
        // Writing by index is unsupported while a font program is loaded; otherwise the glyph is
        // written from Matrix.
        if (this.GetFontProgram() != null)
        {
            throw new System.NotImplementedException(LanvoDex.Actions.PdfNamedAction.ResolveString("𩠣ꄪ멭퀮蠱⤳વ࠷꘹ꐺ਼睾썿곿傁䨃㌅䄇嘉뜋㈍઎⢐샒渔湖슗祙ꔛਝ䞟⣡⪣㮥⪧ꢩʫ寭㚯ꬱ祀跆㰄⢆ꌈ䴊⌌籎窐", 7));
        }
        this.GetTables().Matrix().Write(index, output);
    }

    private void EnsureFontProgram()
    {
        // Loads at most once: the flag is set even when Miter has no data, so later calls never
        // retry.
        if (!this.fontProgramLoaded)
        {
            lock (this.fontProgramLock)
            {
                if (!this.fontProgramLoaded)
                {
                    if (this.GetTables().Miter() != null && this.GetTables().Miter().GetData() != null)
                    {
                        this.fontProgram = FontCacheBuilder.Instance().GetCache().Load((NamedEntity)DefaultPolicy.Current(), this.GetTables().Miter().GetData());
                    }
                    this.fontProgramLoaded = true;
                }
            }
        }
    }

    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string subfamilyName)
    {
        // The lower-cased name is searched for two resolved substrings that add the Italic and
        // Bold flags; a null name or no match yields Regular.
        LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        if (subfamilyName != null)
        {
            string text = subfamilyName.ToLower();
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.ResolveString("涎䔰㙲晴炶舸氺䀼䌾Ђ㠄㘆㠈Ӌ", 17)) != -1)
            {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.ResolveString("剎荟梎㧷䗼㷵剎獨П牢ˠП胗剎献厭湞䘙剎", 17)) != -1)
            {
                fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return fontStyle;
    }
}
