/*
 * Represents a font whose glyphs are built from charstring data held in Metrics. The name and cmap
 * tables turn glyph names and character codes into glyph indices, and BuildGlyph runs the
 * charstring for an index through a GlyphStream whose operators go to a ContentWriter, which fills
 * a DocumentContext. MeasureText sums glyph widths through that path. The explicit SyncHandle
 * members forward to the public properties. ActiveGlyph must be set before any glyph is built.
 */
using System;
using System.Collections;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Font.Common;

internal class ResourceTable : FontBase, SyncHandle
{
    /// <summary>
    /// Each lazily created name has its own lock, so building one name never waits on the other.
    /// </summary>
    private object regularNameLock;
    private object alternateNameLock;
    private NameRecordTable nameTable;
    private FontMetrics metrics;
    private OutlineTable outlineTable;
    private CmapTable cmapTable;
    private FontContext context;
    private FontStyle style;
    private ArrayList records;
    private PageInfo[] glyphs;
    private PageInfo activeGlyph;
    private string baseFontName;
    private string displayName;
    private Owner regularName;
    private Owner alternateName;
    private string styleName;

    /// <summary>
    /// The name, outline and cmap tables receive this instance so they can read back from the font,
    /// and Style keeps its default value until StyleName is assigned.
    /// </summary>
    internal ResourceTable(FontContext context)
    {
        regularNameLock = new object();
        alternateNameLock = new object();
        nameTable = new NameRecordTable(this);
        metrics = new FontMetrics();
        outlineTable = new OutlineTable(this);
        cmapTable = new CmapTable(this);
        this.context = context;
        style = default(FontStyle);
        records = new ArrayList();
    }

    internal FontMetrics Metrics
    {
        get { return metrics; }
    }

    internal PageInfo[] Glyphs
    {
        get { return glyphs; }
        set { glyphs = value; }
    }

    public PageInfo ActiveGlyph
    {
        get { return activeGlyph; }
        set { activeGlyph = value; }
    }

    internal ArrayList Records
    {
        get { return records; }
    }

    public FontDefaults Defaults
    {
        get { return FontDefaultsProvider.GetDefaults(); }
    }

    FontDefaults SyncHandle.Defaults()
    {
        return this.Defaults;
    }

    public virtual string BaseFontName
    {
        get { return baseFontName; }
        set { baseFontName = value; }
    }

    string SyncHandle.BaseFontName()
    {
        return this.BaseFontName;
    }

    public virtual string DisplayName
    {
        get { return displayName; }
        set { displayName = value; }
    }

    string SyncHandle.DisplayName()
    {
        return this.DisplayName;
    }

    public virtual Owner RegularName
    {
        get
        {
            // The outer test skips the lock once the name exists. The inner test stops a thread
            // that waited on the lock from replacing an Owner another thread has just created. A
            // null DisplayName gives an empty-string name, and a later change to DisplayName does
            // not rebuild an existing Owner.
            if (regularName == (string)null)
            {
                lock (regularNameLock)
                {
                    if (regularName == (string)null)
                    {
                        regularName = new Owner(DisplayName != null ? DisplayName : string.Empty);
                    }
                }
            }
            return regularName;
        }
        set { regularName = value; }
    }

    public virtual Owner AlternateName
    {
        get
        {
            // Built with the same double-checked pattern as RegularName, but with its own lock and
            // field.
            if (alternateName == (string)null)
            {
                lock (alternateNameLock)
                {
                    if (alternateName == (string)null)
                    {
                        alternateName = new Owner(DisplayName != null ? DisplayName : string.Empty);
                    }
                }
            }
            return alternateName;
        }
        set { alternateName = value; }
    }

    Owner SyncHandle.AlternateName()
    {
        return this.AlternateName;
    }

    public virtual string StyleName
    {
        get { return styleName; }
        // Each assignment recomputes Style, so Style always reflects the last name that was set.
        set
        {
            styleName = value;
            style = ParseStyle(styleName);
        }
    }

    public virtual FontStyle Style
    {
        get { return style; }
    }

    FontStyle SyncHandle.Style()
    {
        return this.Style;
    }

    OutlineSource SyncHandle.Outlines
    {
        get { return outlineTable; }
    }

    public virtual NameSource NameTable
    {
        get { return nameTable; }
    }

    NameSource SyncHandle.NameTable()
    {
        return this.NameTable;
    }

    public virtual CmapSource CmapProvider
    {
        get { return cmapTable; }
    }

    CmapSource SyncHandle.CmapProvider()
    {
        return this.CmapProvider;
    }

    /// <summary>
    /// A GlyphCode goes straight to BuildGlyph by index. A CharCode resolves by glyph name and can
    /// return null. Any other key type throws FontException.
    /// </summary>
    public virtual DocumentContext MapCode(ItemKey key)
    {
        GlyphCode glyphCode = key as GlyphCode;
        if (glyphCode != null)
        {
            return BuildGlyph(glyphCode.Index());
        }
        CharCode charCode = key as CharCode;
        if (charCode != null)
        {
            return MapName(charCode.Name());
        }
        throw new FontException(PdfActionAnnotation.b("", 19));
    }

    public DocumentContext MapName(string name)
    {
        int index = FindGlyphIndex(name);
        if (index == -1)
        {
            return null;
        }
        return BuildGlyph(index);
    }

    /// <summary>
    /// Two lookups are chained: name to character code through NameToCode, then code to glyph
    /// through Lookup. The method returns -1 when the name is absent or CmapProvider is not a
    /// CmapTable.
    /// </summary>
    internal int FindGlyphIndex(string name)
    {
        CmapTable table = CmapProvider as CmapTable;
        if (table != null)
        {
            Hashtable codes = table.NameToCode();
            if (codes.ContainsKey(name))
            {
                GlyphCode code = (GlyphCode)CmapProvider.Lookup((char)(int)codes[name]);
                return code.Index();
            }
        }
        return -1;
    }

    /// <summary>
    /// The PageInfo comes from the FontSelector when Glyphs is non-empty and the selected index is
    /// in range. Otherwise it is ActiveGlyph. For example, with two entries and a selector result
    /// of 3, ActiveGlyph is used. Its private data supplies the default width, while subroutines
    /// always come from ActiveGlyph's top data.
    /// </summary>
    public DocumentContext BuildGlyph(int index)
    {
        double defaultWidth = 0d;
        PageInfo info = ActiveGlyph;
        if (glyphs != null && glyphs.Length != 0)
        {
            byte fontIndex = Metrics.FontSelector().FontIndex(index);
            if (fontIndex < glyphs.Length)
            {
                info = glyphs[fontIndex];
            }
        }
        defaultWidth = info.PrivateData().DefaultWidth;
        int offset, length;
        metrics.CharStrings().GetRange(index, out offset, out length);
        GlyphStream stream = new GlyphStream(ActiveGlyph.TopData().Subroutines);
        DocumentContext result = new DocumentContext();
        ContentWriter writer = new ContentWriter(stream, this, info, result);
        // The handler and default width must be in place before Run, because running the
        // charstring sends its operators straight to the writer, which writes into result.
        stream.SetHandler((OperatorHandler)writer);
        writer.Context().SetDefaultWidth(defaultWidth);
        stream.Run(new CoordinateBuffer(metrics.CharStrings().Data(), offset, length));
        return result;
    }

    /// <summary>
    /// Produces one GlyphCode per charstring, for indices 0 through Count-1, so position always
    /// equals i.
    /// </summary>
    ItemKey[] SyncHandle.GlyphKeys()
    {
        ItemKey[] keys = new ItemKey[metrics.CharStrings().Count()];
        int position = 0;
        for (int i = 0; i < metrics.CharStrings().Count(); i++)
        {
            keys[position] = new GlyphCode(i);
            position++;
        }
        return keys;
    }

    public GlyphIDTypeEnum GlyphIdKind
    {
        // The font reports integer glyph indices, which matches the GlyphCode keys produced by
        // GlyphKeys.
        get { return GlyphIDTypeEnum.Int32Index; }
    }

    GlyphIDTypeEnum SyncHandle.GlyphIdKind()
    {
        return this.GlyphIdKind;
    }

    FontContext SyncHandle.Context
    {
        get { return context; }
    }

    /// <summary>
    /// For each character, the encoding names are tried in order. The first name found in
    /// NameToGlyph whose glyph builds to non-null adds its width and ends the search, and a
    /// character with no match adds nothing. Widths are in thousandths of the font size, so a total
    /// of 500 at size 12 gives 6.
    /// </summary>
    public double MeasureText(string text, double fontSize)
    {
        double width = 0d;
        Hashtable codes = ((CmapTable)CmapProvider).NameToGlyph();
        for (int i = 0; i < text.Length; i++)
        {
            string[] names = EncodingTable.Instance().GetNames((int)text[i]);
            for (int j = 0; j < names.Length; j++)
            {
                string name = names[j];
                if (!codes.ContainsKey(name))
                {
                    continue;
                }
                DocumentContext glyph = MapCode(new GlyphCode((int)codes[name]));
                if (glyph != null)
                {
                    width += glyph.Width();
                    break;
                }
            }
        }
        return width * fontSize / 1000d;
    }

    /// <summary>
    /// Matching is case-insensitive because the name is lowered before each substring test. Flags
    /// accumulate with OR, and a null name or one with no match yields Regular.
    /// </summary>
    private FontStyle ParseStyle(string name)
    {
        FontStyle result = default(FontStyle);
        if (name != null)
        {
            string lowered = name.ToLower();
            if (lowered.IndexOf(PdfActionAnnotation.b("", 11)) != -1)
            {
                result |= FontStyle.Italic;
            }
            if (lowered.IndexOf(PdfActionAnnotation.b("", 11)) != -1)
            {
                result |= FontStyle.Bold;
            }
        }
        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }
        return result;
    }
}
