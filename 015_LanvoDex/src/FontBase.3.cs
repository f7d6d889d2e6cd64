/*
 * Models a font whose glyph outlines are parsed from stored char-string bytes, and wraps such a
 * font with change tracking. FontBase maps glyph names to indices through its name table, picks a
 * per-glyph dictionary, and runs a parser into a renderer to build each outline; MeasureText sums
 * the resulting advance widths. SynchronizedFont reads names, style and name index from an
 * attached inner font, resolves only keys its cache contains, and records glyph names in a guard
 * as change events arrive. Two small adjusters derive new color entries by scaling a level or
 * setting alpha.
 */
using System;
using System.Collections;
using FontStyle = LanvoDex.General.Paper.Font.Common.FontStyle;
using GlyphIDTypeEnum = LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum;

internal class FontBase : FontResource, IFont
{
    /// <summary>
    /// Each lazily created handle has its own lock, so building one does not block callers waiting
    /// on the other.
    /// </summary>
    private readonly object primaryLock;
    private readonly object secondaryLock;
    private readonly FontEvents metrics;
    private readonly FontFileData fontFile;
    private readonly MetricsInfo encodingMap;
    private readonly NameIndexTable nameIndex;
    private readonly FontContext parentContext;
    private readonly ArrayList pendingRecords;
    private string postScriptName;
    private string familyName;
    private string fontName;
    private FontDictionary glyphTable;
    private FontDictionary[] glyphIds;
    private FontStyle styleFlags;
    private FontHandle primaryFont;
    private FontHandle secondaryFont;

    internal FontBase(FontContext context)
    {
        primaryLock = new object();
        secondaryLock = new object();
        // These helpers receive this instance so they can read back from the font that owns them.
        metrics = new MetricsReader(this);
        fontFile = new FontFileData();
        encodingMap = new EncodingTable(this);
        nameIndex = new NameIndexTable(this);
        parentContext = context;
        // Style stays at the enum default until FontName is first assigned.
        styleFlags = default(FontStyle);
        pendingRecords = new ArrayList();
    }

    internal FontFileData FontFile
    {
        get { return fontFile; }
    }

    internal FontDictionary[] GlyphIds
    {
        get { return glyphIds; }
        set { glyphIds = value; }
    }

    public FontDictionary GlyphTable
    {
        get { return glyphTable; }
        set { glyphTable = value; }
    }

    internal ArrayList PendingRecords
    {
        get { return pendingRecords; }
    }

    public FontSettings DefaultSettings
    {
        get { return FontSettingsFactory.GetDefault(); }
    }

    public virtual string FamilyName
    {
        get { return familyName; }
        set { familyName = value; }
    }

    public virtual string PostScriptName
    {
        get { return postScriptName; }
        set { postScriptName = value; }
    }

    public virtual FontHandle PrimaryFont
    {
        get
        {
            // Double-checked lazy creation: the handle is built once from PostScriptName (empty
            // string when null), so a later PostScriptName change does not rebuild it. The setter
            // bypasses the lock and replaces it directly.
            if (primaryFont == null)
            {
                lock (primaryLock)
                {
                    if (primaryFont == null)
                    {
                        primaryFont = new FontHandle(PostScriptName ?? string.Empty);
                    }
                }
            }
            return primaryFont;
        }
        set { primaryFont = value; }
    }

    public virtual FontHandle SecondaryFont
    {
        get
        {
            if (secondaryFont == null)
            {
                lock (secondaryLock)
                {
                    if (secondaryFont == null)
                    {
                        secondaryFont = new FontHandle(PostScriptName ?? string.Empty);
                    }
                }
            }
            return secondaryFont;
        }
        set { secondaryFont = value; }
    }

    public virtual string FontName
    {
        get { return fontName; }
        set
        {
            fontName = value;
            // Style is recomputed only here, so it tracks FontName and is unaffected by FamilyName
            // or PostScriptName.
            styleFlags = ParseStyle(fontName);
        }
    }

    public virtual FontStyle Style
    {
        get { return styleFlags; }
    }

    MetricsInfo IFont.Encoding
    {
        get { return encodingMap; }
    }

    public virtual FontEvents Metrics
    {
        get { return metrics; }
    }

    public virtual ICharKeyMap NameIndex
    {
        get { return nameIndex; }
    }

    public GlyphIDTypeEnum GlyphIdType
    {
        get { return GlyphIDTypeEnum.Int32Index; }
    }

    FontContext IFont.Context
    {
        get { return parentContext; }
    }

    /// <summary>
    /// A GlyphIndex resolves by position and a CharGlyph by name; any other key type throws
    /// FontException.
    /// </summary>
    public virtual GlyphOutline ResolveGlyph(IGlyphKey key)
    {
        GlyphIndex index = key as GlyphIndex;
        if (index != null)
        {
            return GetGlyph(index.Index);
        }
        CharGlyph glyph = key as CharGlyph;
        if (glyph != null)
        {
            return FindGlyph(glyph.Name);
        }
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }

    public GlyphOutline FindGlyph(string name)
    {
        // The -1 sentinel from GlyphIndexOf becomes null rather than an exception.
        int index = GlyphIndexOf(name);
        if (index == -1)
        {
            return null;
        }
        return GetGlyph(index);
    }

    internal int GlyphIndexOf(string name)
    {
        // Two lookups: name to character code via NameToCode, then code to key via NameIndex. If
        // NameIndex is not a NameIndexTable, every name yields -1.
        NameIndexTable table = NameIndex as NameIndexTable;
        if (table != null)
        {
            Hashtable codes = table.NameToCode;
            if (codes.ContainsKey(name))
            {
                GlyphIndex key = (GlyphIndex)NameIndex.GetKey((char)(int)codes[name]);
                return key.Index;
            }
        }
        return -1;
    }

    public GlyphOutline GetGlyph(int glyphIndex)
    {
        FontDictionary dictionary = GlyphTable;
        // GlyphTable is the fallback dictionary; a selector byte at or past the array end also
        // keeps it, e.g. two dictionaries and selector 3 use GlyphTable.
        if (glyphIds != null && glyphIds.Length != 0)
        {
            byte selected = FontFile.DictionarySelector.Select(glyphIndex);
            if (selected < glyphIds.Length)
            {
                dictionary = glyphIds[selected];
            }
        }
        // The chosen dictionary's default width is passed to the renderer before parsing, and the
        // sink is attached before Parse, because the renderer writes into outline while the parser
        // runs.
        double defaultWidth = dictionary.PrivateValues.DefaultWidth;
        int offset;
        int length;
        fontFile.CharStrings.GetRange(glyphIndex, out offset, out length);
        CharStringParser parser = new CharStringParser(GlyphTable.Header.CharStringType);
        GlyphOutline outline = new GlyphOutline();
        GlyphRenderer renderer = new GlyphRenderer(parser, this, dictionary, outline);
        parser.SetSink(renderer);
        renderer.WidthState.SetDefaultWidth(defaultWidth);
        parser.Parse(new ByteRange(fontFile.CharStrings.Data, offset, length));
        return outline;
    }

    IGlyphKey[] IFont.GetGlyphKeys()
    {
        // Keys cover every char string, indices 0 through Count minus one.
        IGlyphKey[] keys = new IGlyphKey[fontFile.CharStrings.Count];
        for (int i = 0; i < fontFile.CharStrings.Count; i++)
        {
            keys[i] = new GlyphIndex(i);
        }
        return keys;
    }

    public double MeasureText(string text, double size)
    {
        double width = 0d;
        // This cast throws InvalidCastException if NameIndex returns some other map type.
        Hashtable glyphs = ((NameIndexTable)NameIndex).NameToGlyph;
        for (int c = 0; c < text.Length; c++)
        {
            // Each character tries its candidate glyph names in order; the first that is in the
            // table and resolves to a non-null outline adds its advance, and a character with no
            // match adds nothing. Empty text returns 0.
            string[] names = CharMapper.Instance.GetGlyphNames((int)text[c]);
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                if (!glyphs.ContainsKey(name))
                {
                    continue;
                }
                int index = (int)glyphs[name];
                GlyphOutline glyph = ResolveGlyph(new GlyphIndex(index));
                if (glyph != null)
                {
                    width += glyph.AdvanceWidth;
                    break;
                }
            }
        }
        // Widths are in units per 1000 of the size: a total of 1500 at size 12 gives 18.
        return width * size / 1000d;
    }

    private FontStyle ParseStyle(string name)
    {
        FontStyle style = default(FontStyle);
        if (name != null)
        {
            string lower = name.ToLower();
            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 5)) != -1)
            {
                style |= FontStyle.Italic;
            }
            if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 5)) != -1)
            {
                style |= FontStyle.Bold;
            }
        }
        // Zero means no flag matched, including a null name, so the result is Regular.
        if (style == 0)
        {
            style = FontStyle.Regular;
        }
        return style;
    }
}

internal partial class SynchronizedFont : FontBase, IFontLoader, IFontChangeSink, IFontChangeSource, IFontReleaser
{
    /// <summary>
    /// Set only by Attach; until then, the delegating getters below throw NullReferenceException.
    /// </summary>
    private FontBase innerFont;
    private GlyphCache cacheHandle;
    private SyncGuard syncGuard;
    private readonly object syncRoot = new object();
    private bool isAttached;

    /// <summary>
    /// Only the getter is overridden, so assigning these names still uses the base setter and
    /// stores a value that the getter ignores in favor of the inner font.
    /// </summary>
    public override string FamilyName
    {
        get { return innerFont.FamilyName; }
    }

    public override string FontName
    {
        get { return innerFont.FontName; }
    }

    public override FontStyle Style
    {
        get { return innerFont.Style; }
    }

    public override string PostScriptName
    {
        get { return innerFont.PostScriptName; }
    }

    public override FontHandle PrimaryFont
    {
        get { return innerFont.PrimaryFont; }
    }

    public override ICharKeyMap NameIndex
    {
        get { return innerFont.NameIndex; }
    }

    /// <summary>
    /// Hides the base property; base methods such as GetGlyph still read this object's own
    /// FontFileData, not the cache.
    /// </summary>
    public new GlyphCache FontFile
    {
        get { return cacheHandle; }
    }

    internal SyncGuard Guard
    {
        get { return syncGuard; }
    }

    /// <summary>
    /// Hides Metrics with another type: through this type it returns the inner font once attached
    /// and otherwise throws; through a FontBase reference the base metrics reader is returned.
    /// </summary>
    public new virtual IFont Metrics
    {
        get { return GetAttachedFont(); }
    }

    public override GlyphOutline ResolveGlyph(IGlyphKey key)
    {
        // Keys the cache does not hold give null. Resolution then uses this object's own glyph
        // data, with name lookups going through the inner font's name index.
        if (FontFile.Contains(key))
        {
            return base.ResolveGlyph(key);
        }
        return null;
    }

    private IFont GetAttachedFont()
    {
        // The flag is rechecked under the lock before throwing; once Attach has run, the inner
        // font is returned without locking.
        if (!isAttached)
        {
            lock (syncRoot)
            {
                if (!isAttached)
                {
                    throw new InvalidOperationException();
                }
            }
        }
        return innerFont;
    }

    protected void Attach(FontBase font)
    {
        innerFont = font;
        isAttached = true;
    }

    public void Release(object sender)
    {
        try
        {
            // Exit sits in finally so the guard is left even if Clear throws; Release empties all
            // tracked names.
            syncGuard.Enter();
            syncGuard.Clear();
        }
        finally
        {
            syncGuard.Exit();
        }
    }

    public void Emit(object sender, FontChangeArgs args)
    {
        try
        {
            syncGuard.Enter();
            syncGuard.Add(ResolveName(args.Key));
        }
        finally
        {
            syncGuard.Exit();
        }
    }

    public void Commit(object sender, FontChangeArgs args)
    {
        try
        {
            syncGuard.Enter();
            syncGuard.Remove(ResolveName(args.Key));
        }
        finally
        {
            syncGuard.Exit();
        }
    }

    internal string ResolveName(IGlyphKey key)
    {
        // A GlyphIndex is cast to char and looked up in the name index, e.g. index 65 becomes 'A';
        // a non-CharGlyph result gives null. Key types other than the two known ones give the name
        // of CharGlyph.Empty.
        GlyphIndex index = key as GlyphIndex;
        if (index != null)
        {
            CharGlyph mapped = NameIndex.GetKey((char)index.Index) as CharGlyph;
            if (mapped != null)
            {
                return mapped.Name;
            }
            return null;
        }
        CharGlyph glyph = key as CharGlyph;
        if (glyph != null)
        {
            return glyph.Name;
        }
        return CharGlyph.Empty.Name;
    }
}

internal class ScaleOperation : AdjusterBase
{
    public override ColorEntry ApplyScale(ColorEntry entry)
    {
        // Only Level changes: level 200 with factor 0.5 passes 100.0 to ToByte, while name, alpha
        // and tint are copied.
        return new ColorEntry(entry.Name, ColorMath.ToByte(entry.Level * Parameter.Factor), entry.Alpha, entry.Tint);
    }

    protected override AdjusterBase Duplicate()
    {
        // Returns a fresh instance; this override copies no state itself.
        return new ScaleOperation();
    }
}

internal class OpacityOperation : AdjusterBase
{
    public override ColorEntry ApplyOpacity(ColorEntry entry)
    {
        // The existing alpha is discarded and replaced by 255 times the factor, e.g. factor 0.5
        // passes 127.5 to ToByte.
        return new ColorEntry(entry.Name, entry.Level, ColorMath.ToByte(255d * Parameter.Factor), entry.Tint);
    }

    protected override AdjusterBase Duplicate()
    {
        return new OpacityOperation();
    }
}
