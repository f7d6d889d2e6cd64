/*
 * Builds glyph drawings on demand from a font's glyph table. A cache key is turned into a glyph
 * index, either directly or through the mapped document's name table. That glyph's byte range is
 * then run through a text painter and content parser into a new DocumentSource. The base font
 * stores names, handles and style: both handles are built lazily from the display name, and the
 * style is derived each time the font name is set. The wrapper forwards names, style, primary
 * handle and document to an inner font, filters lookups through its container and mirrors key
 * changes into a pool. Two colour effects each replace one channel using the effect's parameter.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal partial class FontBase : FontObjectBase, IFontHost
{
    /// <summary>
    /// Each helper object (cache, owner and mapped document) receives this instance. The style
    /// starts as the raw zero value rather than Regular, so Style() reports zero until SetFontName
    /// runs ParseStyle.
    /// </summary>
    internal FontBase(ActionDescriptor host)
    {
        this.lockPrimary = new object();
        this.lockSecondary = new object();
        this.cache = new FontCacheAdapter(this);
        this.fontTables = new FontTables();
        this.fontOwner = new FontOwnerAdapter(this);
        this.fontDocument = new MappedFontDocument(this);
        this.host = host;
        this.fontStyle = (FontStyle)0;
        this.entries = new ArrayList();
    }

    internal FontTables Tables()
    {
        return this.fontTables;
    }

    internal GlyphData[] Glyphs()
    {
        return this.glyphs;
    }

    internal void SetGlyphs(GlyphData[] value)
    {
        this.glyphs = value;
    }

    public GlyphData DefaultGlyph()
    {
        return this.defaultGlyph;
    }

    public void SetDefaultGlyph(GlyphData value)
    {
        this.defaultGlyph = value;
    }

    internal ArrayList Entries()
    {
        return this.entries;
    }

    public FontMetrics4 Metrics()
    {
        return this.metricsSource.Metrics();
    }

    FontMetrics4 IFontHost.GetMetrics()
    {
        return this.Metrics();
    }

    public virtual string FamilyName()
    {
        return this.familyName;
    }

    string IFontHost.GetFamilyName()
    {
        return this.FamilyName();
    }

    public virtual void SetFamilyName(string value)
    {
        this.familyName = value;
    }

    public virtual string DisplayName()
    {
        return this.displayName;
    }

    string IFontHost.GetDisplayName()
    {
        return this.DisplayName();
    }

    public virtual void SetDisplayName(string value)
    {
        this.displayName = value;
    }

    /// <summary>
    /// Lazily creates the handle from the display name, or from an empty string when that name is
    /// null. The null check is repeated inside the lock, so two threads racing past the first check
    /// still create the handle only once.
    /// </summary>
    public virtual FontString PrimaryHandle()
    {
        if (FontString.AreEqual(this.primaryHandle, (string)null))
        {
            lock (this.lockPrimary)
            {
                if (FontString.AreEqual(this.primaryHandle, (string)null))
                {
                    this.primaryHandle = new FontString(DisplayName() != null ? DisplayName() : string.Empty);
                }
            }
        }
        return this.primaryHandle;
    }

    FontString IFontHost.GetPrimaryHandle()
    {
        return this.PrimaryHandle();
    }

    public virtual void SetPrimaryHandle(FontString value)
    {
        this.primaryHandle = value;
    }

    /// <summary>
    /// Works like PrimaryHandle but has its own field and lock. Because DisplayName is virtual, a
    /// FontWrapper builds this handle from its inner font's display name.
    /// </summary>
    public virtual FontString AltHandle()
    {
        if (FontString.AreEqual(this.secondaryHandle, (string)null))
        {
            lock (this.lockSecondary)
            {
                if (FontString.AreEqual(this.secondaryHandle, (string)null))
                {
                    this.secondaryHandle = new FontString(DisplayName() != null ? DisplayName() : string.Empty);
                }
            }
        }
        return this.secondaryHandle;
    }

    FontString IFontHost.GetAltHandle()
    {
        return this.AltHandle();
    }

    public virtual void SetAltHandle(FontString value)
    {
        this.secondaryHandle = value;
    }

    public virtual string FontName()
    {
        return this.fontName;
    }

    string IFontHost.GetFontName()
    {
        return this.FontName();
    }

    /// <summary>
    /// Setting the name also recomputes the style, so Style() always matches the most recent name
    /// passed here.
    /// </summary>
    public virtual void SetFontName(string value)
    {
        this.fontName = value;
        this.fontStyle = ParseStyle(this.fontName);
    }

    public virtual FontStyle Style()
    {
        return this.fontStyle;
    }

    FontStyle IFontHost.GetStyle()
    {
        return this.Style();
    }

    FontOwner IFontHost.GetOwner()
    {
        return this.fontOwner;
    }

    public virtual FontCache Cache()
    {
        return this.cache;
    }

    FontCache IFontHost.GetCache()
    {
        return this.Cache();
    }

    public virtual FontDocument2 Document()
    {
        return this.fontDocument;
    }

    FontDocument2 IFontHost.GetDocument()
    {
        return this.Document();
    }

    /// <summary>
    /// GlyphLocation is tested before KeyedItem. A location resolves by index and a keyed item
    /// resolves by name, while any other key type throws a FontException.
    /// </summary>
    public virtual DocumentSource GetSource(CacheKey key)
    {
        GlyphLocation location = key as GlyphLocation;
        if (GlyphLocation.NotEqual(location, null))
        {
            return this.GetSourceByIndex(location.Index());
        }
        KeyedItem item = key as KeyedItem;
        if (CacheKey.NotEqual(item, null))
        {
            return this.GetSourceByName(item.Name());
        }
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    DocumentSource IFontHost.GetSource(CacheKey key)
    {
        return this.GetSource(key);
    }

    /// <summary>
    /// Returns the key unchanged unless it is a GlyphLocation whose index lies inside the glyph map
    /// and maps to a non-zero value. For example, with indices [0,5,0], index 1 becomes
    /// GlyphLocation(5), while index 2 (maps to 0) and index 3 (out of range) keep the original
    /// key.
    /// </summary>
    private CacheKey MapGlyphKey(CacheKey key)
    {
        if (!GlyphLocation.NotEqual(key as GlyphLocation, null))
            return key;
        GlyphLocation location = key as GlyphLocation;
        if (Tables() == null)
            return key;
        if (Tables().GlyphMap() == null)
            return key;
        if (Tables().GlyphMap().Indices() == null)
            return key;
        if (Tables().GlyphMap().Indices().Length <= location.Index())
            return key;
        int mapped = Tables().GlyphMap().Indices()[location.Index()];
        if (mapped == 0)
        {
            return key;
        }
        return new GlyphLocation(mapped);
    }

    /// <summary>
    /// Returns null when the name cannot be resolved, instead of throwing as GetSource does for
    /// unknown key types.
    /// </summary>
    public DocumentSource GetSourceByName(string name)
    {
        int index;
        index = this.FindGlyphIndex(name);
        if (index != -1)
        {
            return this.GetSourceByIndex(index);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns -1 when the document is not a MappedFontDocument or the name is absent from its name
    /// map. Otherwise the stored value is narrowed to a char, looked up as a document key, and that
    /// key's index is returned.
    /// </summary>
    internal int FindGlyphIndex(string name)
    {
        MappedFontDocument document = this.Document() as MappedFontDocument;
        if (document == null)
            return -1;
        Hashtable names = document.NameMap();
        if (!names.ContainsKey((object)name))
            return -1;
        GlyphLocation location = (GlyphLocation)(object)this.Document().GetKey((char)(int)names[(object)name]);
        return location.Index();
    }

    /// <summary>
    /// The glyph chosen here supplies the advance width, but the painter always takes its resources
    /// from DefaultGlyph.
    /// </summary>
    public DocumentSource GetSourceByIndex(int index)
    {
        double width;
        GlyphData glyph = this.DefaultGlyph();
        // When no glyph array is set, the encoding is not consulted and the default glyph is used.
        // Otherwise an index missing from the encoding yields null, and a code past the array end
        // falls back to the default glyph.
        if (this.glyphs != null && this.glyphs.Length != 0)
        {
            if (!Tables().Encoding().Contains(index))
            {
                return null;
            }
            byte code = Tables().Encoding().Lookup(index);
            if (code < this.glyphs.Length)
            {
                glyph = this.glyphs[(int)code];
            }
        }
        width = glyph.Info().Width;
        int offset;
        int length;
        this.fontTables.GlyphTable().GetRange(index, out offset, out length);
        TextPainter painter = new TextPainter(this.DefaultGlyph().Source().Resources);
        DocumentSource source = new DocumentSource();
        PageContentParser parser = new PageContentParser(painter, this, glyph, source);
        painter.Attach((ActionBase)parser);
        // The width is set on the parser's canvas before painting, so the source is created with
        // that advance already in place.
        parser.GetCanvas().SetWidth(width);
        painter.Run(new ActionRequest(this.fontTables.GlyphTable().Data(), offset, length));
        return source;
    }

    /// <summary>
    /// Produces one GlyphLocation per glyph-table entry, covering indices 0 through Count-1 in
    /// order. An empty table gives an empty array.
    /// </summary>
    CacheKey[] IFontHost.GetKeys()
    {
        CacheKey[] keys = new CacheKey[this.fontTables.GlyphTable().Count()];
        int position = 0;
        for (int index = 0; index < this.fontTables.GlyphTable().Count(); index++)
        {
            keys[position] = new GlyphLocation(index);
            position++;
        }
        return keys;
    }

    public GlyphIDTypeEnum IdType()
    {
        return GlyphIDTypeEnum.Int32Index;
    }

    GlyphIDTypeEnum IFontHost.GetIdType()
    {
        return this.IdType();
    }

    ActionDescriptor IFontHost.GetHost()
    {
        return this.host;
    }

    /// <summary>
    /// For each character, the first candidate name that is present in the char map and yields a
    /// non-null source contributes its width; characters with no such name add nothing. The sum is
    /// in thousandths of the size. For example, widths 500 and 250 at size 12 give 750 * 12 / 1000
    /// = 9.
    /// </summary>
    public double MeasureWidth(string text, double size)
    {
        double total = 0.0;
        // This is a direct cast, so a document of any other type throws an InvalidCastException
        // here.
        Hashtable charMap = ((MappedFontDocument)(object)this.Document()).CharMap();
        for (int position = 0; position < text.Length; position++)
        {
            string[] names = EncodingTable.Instance().GetNames((int)text[position]);
            for (int index = 0; index < names.Length; index++)
            {
                string name = names[index];
                if (!charMap.ContainsKey((object)name))
                    continue;
                int code = (int)charMap[(object)name];
                DocumentSource source = this.GetSource((CacheKey)new GlyphLocation(code));
                if (source == null)
                    continue;
                total += source.Width();
                break;
            }
        }
        return total * size / 1000.0;
    }

    /// <summary>
    /// The lowercased name is searched for two marker strings that set the italic and bold bits
    /// independently, so both can apply. When neither is found, the style becomes Regular instead
    /// of zero.
    /// </summary>
    private FontStyle ParseStyle(string name)
    {
        FontStyle style = (FontStyle)0;
        if (name != null)
        {
            string lower = name.ToLower();
            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
            {
                style |= FontStyle.Italic;
            }
            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b(" EMBED ", 4)) != -1)
            {
                style |= FontStyle.Bold;
            }
        }
        if ((int)style == 0)
        {
            style = FontStyle.Regular;
        }
        return style;
    }
}

internal partial class FontWrapper : FontBase, IFontContainerOwner, IFontChangeHandler, FormatItem, IFontSource
{
    public override string FamilyName()
    {
        return this.innerFont.FamilyName();
    }

    public override string FontName()
    {
        return this.innerFont.FontName();
    }

    public override FontStyle Style()
    {
        return this.innerFont.Style();
    }

    public override string DisplayName()
    {
        return this.innerFont.DisplayName();
    }

    public override FontString PrimaryHandle()
    {
        return this.innerFont.PrimaryHandle();
    }

    public override FontDocument2 Document()
    {
        return this.innerFont.Document();
    }

    /// <summary>
    /// Returns the container that GetSource uses to decide which keys this wrapper answers.
    /// </summary>
    public FontContainer tables()
    {
        return this.container;
    }

    FontContainer IFontContainerOwner.GetContainer()
    {
        return this.tables();
    }

    internal FontPool loader()
    {
        return this.pool;
    }

    public virtual IFontHost Owner()
    {
        return this.ResolveInner();
    }

    IFontHost IFontContainerOwner.GetFontHost()
    {
        return this.Owner();
    }

    /// <summary>
    /// Keys outside the container return null without reaching the base lookup. Keys inside it
    /// resolve by index or name as in the base class.
    /// </summary>
    public override DocumentSource GetSource(CacheKey key)
    {
        if (this.tables().Contains(key))
        {
            return base.GetSource(key);
        }
        return null;
    }

    /// <summary>
    /// The ready flag is set together with the inner font, so both change in one call.
    /// </summary>
    protected void SetInner(FontBase font)
    {
        this.innerFont = font;
        this.innerReady = true;
    }

    /// <summary>
    /// EndUpdate sits in finally, so each BeginUpdate is paired with an EndUpdate even when the
    /// pool operation throws. The add and remove handlers follow the same pattern.
    /// </summary>
    public void OnCleared(object sender)
    {
        try
        {
            this.pool.BeginUpdate();
            this.pool.Clear();
        }
        finally
        {
            this.pool.EndUpdate();
        }
    }

    public void OnAdded(object sender, FontChangeArgs args)
    {
        try
        {
            this.pool.BeginUpdate();
            this.pool.AddName(this.GetKeyName(args.Key));
        }
        finally
        {
            this.pool.EndUpdate();
        }
    }

    public void OnRemoved(object sender, FontChangeArgs args)
    {
        try
        {
            this.pool.BeginUpdate();
            this.pool.RemoveName(this.GetKeyName(args.Key));
        }
        finally
        {
            this.pool.EndUpdate();
        }
    }

    void IFontChangeHandler.HandleChange(object sender, FontChangeArgs args)
    {
        this.OnRemoved(sender, args);
    }

    /// <summary>
    /// A GlyphLocation is turned into a name through the document key at that index, and yields
    /// null when that key is not a KeyedItem. A KeyedItem gives its own name, and any other key
    /// gives the name of KeyedItem.Empty.
    /// </summary>
    internal string GetKeyName(CacheKey key)
    {
        GlyphLocation location = key as GlyphLocation;
        if (GlyphLocation.NotEqual(location, null))
        {
            KeyedItem mapped = (object)this.Document().GetKey((char)location.Index()) as KeyedItem;
            if (CacheKey.NotEqual(mapped, null))
            {
                return mapped.Name();
            }
            return null;
        }
        KeyedItem item = key as KeyedItem;
        if (CacheKey.NotEqual(item, null))
        {
            return item.Name();
        }
        return KeyedItem.Empty.Name();
    }
}

/// <summary>
/// Leaves the first, third and fourth channels unchanged. The second channel becomes itself times
/// the parameter, passed through AngleMath.ToByte; for example, 200 with parameter 0.5 gives
/// ToByte(100).
/// </summary>
internal class HorizontalScaleOperator : Effect
{
    public override Color2 Apply(Color2 color)
    {
        return new Color2(color.First(), AngleMath.ToByte(color.Second() * Parameter().Value()), color.Third(), color.Fourth());
    }

    /// <summary>
    /// Returns a new, parameterless instance of this same operator type.
    /// </summary>
    protected override Effect CreateInstance()
    {
        return new HorizontalScaleOperator();
    }

    public HorizontalScaleOperator()
    {
    }
}

/// <summary>
/// The third channel is replaced by 255 times the parameter, whatever its input value, and the
/// other channels pass through. For example, parameter 0.5 gives ToByte(127.5).
/// </summary>
internal class ColorIntensityOperator : Effect
{
    public override Color2 Apply(Color2 color)
    {
        return new Color2(color.First(), color.Second(), AngleMath.ToByte(255.0 * Parameter().Value()), color.Fourth());
    }

    protected override Effect CreateInstance()
    {
        return new ColorIntensityOperator();
    }

    public ColorIntensityOperator()
    {
    }
}
