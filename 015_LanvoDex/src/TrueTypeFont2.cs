/*
 * Represents a font built from a set of TrueType tables held in an ActionCollection2, either
 * assembled empty by the default constructor or supplied by the internal constructor. Glyph
 * lookups take a ValueBase that is either a ZeroValue carrying a glyph index or a NameValue
 * resolved through the post table to an index. Outlines come from the glyf table. Glyph pages come
 * from the glyf table unless the tables hold a CFF font, which is loaded once as an inner font and
 * then takes over glyph pages and outlines. AddGlyph grows glyf, loca, hhea, hmtx and maxp
 * together, so they stay in step.
 */
using System;
using LanvoDex.General.Paper.Font.Common;

// Class named OpenTypeFace as 062 FontResolver names it (062 sprᩨ / 024 sprᜳ are its copies); TrueTypeFont2 is 062's TrueType file reader.
internal partial class OpenTypeFace : FontProgramBase, ITextRun
{
    /// <summary>
    /// Set only by the internal constructor; Transform returns it and GetChars sizes its result
    /// from its table size.
    /// </summary>
    private FontTableReader tableReader;
    private CharMapper charMapper;
    private FontMetricsProvider metrics;
    private ActionCollection2 tables;
    private NamePair2 encoding;
    private ITextRun innerFont;
    /// <summary>
    /// Marks that inner-font resolution has run, so a font without CFF data is checked only once
    /// and innerFont stays null.
    /// </summary>
    private bool innerFontResolved;
    private string fontName;
    private string fontFamily;
    private string styleName;
    private FontStyle style;
    /// <summary>
    /// Built lazily from Name() on first access and kept afterwards, so a later SetFamilyName does
    /// not change it unless the setter replaces it.
    /// </summary>
    private CultureNameTable cachedName;
    private CultureNameTable cachedAlternateName;
    private object innerFontLock = new object();
    private object cachedNameLock = new object();
    private object cachedAlternateNameLock = new object();

    public OpenTypeFace(OpenTypeFace other)
    {
    }

    public OpenTypeFace()
    {
        // Builds a blank font: each table is created against the shared collection, loca is set to
        // format 1, and a first glyph with OffsetX 600 is added before the cmap entries are
        // applied.
        charMapper = new CharMapper(this);
        tables = ActionCollection2.Create();
        tables.Next = new FontHeaderTable2(tables);
        tables.Next.SetIndexToLocFormat(1);
        tables.Style = new HheaTableReader(tables);
        tables.Border = new HorizontalMetricsTable(tables);
        tables.Parent = new MaxpTable(tables);
        tables.Action = new Os2Table(tables);
        tables.Previous = new NameTable3(tables);
        tables.Color = new PostTable2(tables);
        tables.Layout = new CMapSerializer(tables);
        tables.Child = new LocaTable(tables);
        tables.Sibling = new GlyfTable(tables);
        GlyphPage glyph = new GlyphPage();
        glyph.OffsetX = 600.0;
        AddGlyph(glyph);
        tables.Layout.ApplyToEntries(65535, 0);
    }

    /// <summary>
    /// Used when the tables have already been read; style starts as the default value and is set
    /// only by SetStyleName.
    /// </summary>
    internal OpenTypeFace(NamePair2 encoding, ActionCollection2 tables)
    {
        charMapper = new CharMapper(this);
        this.tables = tables;
        tableReader = new FontTableReader(this);
        this.encoding = encoding;
        style = default(FontStyle);
    }

    internal LinkedNode ReadTable()
    {
        return Tables().Sibling.Font.Next;
    }

    internal void SetReadTable(LinkedNode value)
    {
        Tables().Sibling.Font.Next = value;
    }

    public virtual ActionCollection2 Tables()
    {
        return tables;
    }

    public virtual void SetTables(ActionCollection2 value)
    {
        tables = value;
    }

    public virtual ITextRun InnerFont()
    {
        ResolveInnerFont();
        return innerFont;
    }

    public NamedItem DefaultItem()
    {
        return SharedServices.FontActions;
    }

    public virtual string Family()
    {
        return fontFamily;
    }

    public virtual void SetBaseFontName(string value)
    {
        // Stores the value as the family but writes the current fontName into the name table's
        // family entry.
        fontFamily = value;
        if (Tables().Previous != null)
        {
            Tables().Previous.SetName(NameTable3.NameID.FontFamily, fontName);
        }
    }

    public virtual string Text()
    {
        return styleName;
    }

    public virtual void SetStyleName(string value)
    {
        styleName = value;
        // Re-derives the style flags each time the subfamily changes so Style() stays consistent
        // with Text().
        style = ParseStyle(styleName);
        if (Tables().Previous != null)
        {
            Tables().Previous.SetName(NameTable3.NameID.FontSubfamily, styleName);
        }
    }

    public virtual FontStyle Style()
    {
        return style;
    }

    public virtual string Name()
    {
        return fontName;
    }

    public virtual void SetFamilyName(string value)
    {
        fontName = value;
        NameTable3 names = Tables().Previous;
        if (names != null && fontName != null)
        {
            names.SetName(NameTable3.NameID.FullName, fontName);
            // The PostScript entry drops hyphens, so "My-Font" is stored as "MyFont"; a null name
            // leaves the name table untouched.
            names.SetName(NameTable3.NameID.PostScriptName, fontName.Replace("-", ""));
        }
    }

    public virtual CultureNameTable Pen()
    {
        // Double-checked locking: the unlocked test avoids the lock once built, and the second
        // test inside the lock stops two threads from both creating the table.
        if (cachedName == null)
        {
            lock (cachedNameLock)
            {
                if (cachedName == null)
                {
                    cachedName = new CultureNameTable(Name());
                }
            }
        }
        return cachedName;
    }

    public virtual void SetCachedName(CultureNameTable value)
    {
        cachedName = value;
    }

    public virtual CultureNameTable Outline()
    {
        if (cachedAlternateName == null)
        {
            lock (cachedAlternateNameLock)
            {
                if (cachedAlternateName == null)
                {
                    cachedAlternateName = new CultureNameTable(Name());
                }
            }
        }
        return cachedAlternateName;
    }

    public virtual void SetCachedAlternateName(CultureNameTable value)
    {
        cachedAlternateName = value;
    }

    public virtual FontEncoding2 Transform()
    {
        return tableReader;
    }

    public virtual CostModel Metrics()
    {
        // Created on first call without locking and reused afterwards.
        if (metrics == null)
        {
            metrics = new FontMetricsProvider(Tables());
        }
        return metrics;
    }

    public virtual CharMapBase Glyph()
    {
        return charMapper;
    }

    internal int GetGlyphIndex(ValueBase character)
    {
        // A ZeroValue already carries the glyph index, so it is returned without any table lookup.
        ZeroValue surrogatePair = character as ZeroValue;
        if (surrogatePair != null)
        {
            return surrogatePair.GetValue();
        }
        if (Tables().Color != null)
        {
            NameValue singleCharacter = character as NameValue;
            if (ValueBase.IsNotEqualTo(singleCharacter, null))
            {
                // Named characters map to an index through the post table; any other value, or a
                // font without that table, yields index 0.
                return Tables().Color.GetGlyphIndex(singleCharacter.Name());
            }
        }
        return 0;
    }

    public ushort AddGlyph(GlyphPage glyph)
    {
        SafeElementCollector collector = glyph as SafeElementCollector;
        if (collector != null)
        {
            // Component glyphs are added before the collector itself, so their indices exist
            // before the parent is serialized.
            foreach (CollectionItem item in collector.GetElements2())
            {
                AddGlyph(item.Glyph());
            }
        }
        // A glyph already in the glyf cache keeps its first index instead of being stored twice.
        if (Tables().Sibling.HasCachedGlyph(glyph))
        {
            return Tables().Sibling.GetCachedIndex(glyph);
        }
        if (Tables().Sibling == null)
        {
            return 0;
        }
        // The new glyph's index is the glyph count before it is incremented below, so indices run
        // 0, 1, 2 in insertion order.
        ushort index = Tables().Parent.NumGlyphs;
        byte[] data;
        Tables().Sibling.SerializeGlyph(glyph, out data);
        // Loca needs a leading zero offset; each glyph then appends the previous end plus its byte
        // length, e.g. [0] with 40 bytes gives [0, 40], then 24 more bytes gives [0, 40, 64].
        if (Tables().Child.Offsets.Count == 0)
        {
            Tables().Child.Offsets.Add(0u);
        }
        uint lastOffset = Tables().Child.Offsets[Tables().Child.Offsets.Count - 1];
        Tables().Child.Offsets.Add((uint)(lastOffset + data.Length));
        HheaTableReader hhea = Tables().Style;
        hhea.AdvanceWidthMax = (ushort)(hhea.AdvanceWidthMax + 1);
        // OffsetX is stored as the advance width and Left as the left side bearing, truncated to
        // the metric's integer types.
        Tables().Border.Metrics().Add(new HorizontalMetricsTable.HorizontalMetric((ushort)glyph.OffsetX, (short)glyph.Left));
        MaxpTable maxp = Tables().Parent;
        maxp.NumGlyphs = (ushort)(maxp.NumGlyphs + 1);
        return index;
    }

    public virtual GlyphPage GetGlyph(ValueBase character)
    {
        ZeroValue surrogatePair = character as ZeroValue;
        if (surrogatePair != null)
        {
            return GetGlyph(surrogatePair.GetValue());
        }
        NameValue singleCharacter = character as NameValue;
        if (ValueBase.IsNotEqualTo(singleCharacter, null))
        {
            return GetGlyphByName(singleCharacter.Name());
        }
        return null;
    }

    GlyphPage ITextRun.GetGlyphPage(ValueBase glyphId)
    {
        return GetGlyph(glyphId);
    }

    public GlyphPage GetGlyphByName(string name)
    {
        // When a CFF inner font exists, it supplies the glyph pages instead of the glyf table.
        if (InnerFont() != null)
        {
            return ((PdfFont2)InnerFont()).GetGlyphPageByName(name);
        }
        if (Tables().Color != null)
        {
            int index = Tables().Color.GetGlyphIndex(name);
            return GetGlyph(index);
        }
        return null;
    }

    public GlyphPage GetGlyph(int index)
    {
        if (InnerFont() != null)
        {
            return ((PdfFont2)InnerFont()).BuildGlyphRun(index);
        }
        return Tables().Sibling.GetGlyph(index);
    }

    public ValueBase[] GetChars()
    {
        // Returns one ZeroValue per table entry, numbered from 0, so each character is addressed
        // directly by index.
        ValueBase[] array = new ValueBase[Transform().GetTableSize()];
        int num = 0;
        for (int i = 0; i < Transform().GetTableSize(); i++)
        {
            array[num++] = new ZeroValue(i);
        }
        return array;
    }

    public GlyphIDTypeEnum GlyphIdType()
    {
        return GlyphIDTypeEnum.Int32Index;
    }

    public NamePair2 Encoding()
    {
        return encoding;
    }

    public double MeasureString(string text, double size)
    {
        double width = 0.0;
        if (Tables().Layout != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                // Each character is mapped through the char mapper; characters without a mapping,
                // or without a glyph, add nothing to the width.
                ValueBase character = Glyph().GetGlyph(text[i]);
                if (ValueBase.IsNotEqualTo(character, null))
                {
                    GlyphPage glyph = GetGlyph(character);
                    if (glyph != null)
                    {
                        // Each glyph adds OffsetX divided by PageNumber, times 1000; with OffsetX
                        // 600 and PageNumber 1000 that is 600 per glyph.
                        width += glyph.OffsetX / glyph.PageNumber * 1000.0;
                    }
                }
            }
        }
        // The sum is scaled by size/1000, so two such glyphs at size 12 give 1200 × 12 / 1000 =
        // 14.4.
        return width * size / 1000.0;
    }

    public virtual void ReadOutline(ValueBase character, ObservableItemList points)
    {
        // Dispatches on the character kind the same way as GetGlyph: index values go straight to
        // the glyf table, named ones go through the post table first.
        ZeroValue surrogatePair = character as ZeroValue;
        if (surrogatePair != null)
        {
            ReadOutline(surrogatePair.GetValue(), points);
            return;
        }
        NameValue singleCharacter = character as NameValue;
        if (ValueBase.IsNotEqualTo(singleCharacter, null))
        {
            ReadOutline(singleCharacter.Name(), points);
        }
    }

    public void ReadOutline(string name, ObservableItemList points)
    {
        if (InnerFont() != null)
        {
            throw new NotImplementedException();
        }
        if (Tables().Color != null)
        {
            int index = Tables().Color.GetGlyphIndex(name);
            ReadOutline(index, points);
        }
    }

    public void ReadOutline(int index, ObservableItemList points)
    {
        if (InnerFont() != null)
        {
            throw new NotImplementedException();
        }
        Tables().Sibling.ReadOutlinePoints(index, points);
    }

    private void ResolveInnerFont()
    {
        if (!innerFontResolved)
        {
            lock (innerFontLock)
            {
                if (!innerFontResolved)
                {
                    // Only a Size table holding CFF data produces an inner font; it is created
                    // through the registered factory with the shared configuration.
                    if (Tables().Size != null && Tables().Size.CffFont != null)
                    {
                        innerFont = ServiceRegistry.Instance().Factory().CreateFromFile(SharedRegistry.Config(), Tables().Size.CffFont);
                    }
                    // Set even when no inner font was created, so later calls skip the check and
                    // fall back to the glyf table.
                    innerFontResolved = true;
                }
            }
        }
    }

    private FontStyle ParseStyle(string name)
    {
        FontStyle fontStyle = default(FontStyle);
        if (name != null)
        {
            // Matching is case-insensitive and by substring, so "BoldItalic" gives Bold|Italic and
            // "SemiBold" counts as Bold.
            string text = name.ToLower();
            if (text.IndexOf("italic") != -1)
            {
                fontStyle |= FontStyle.Italic;
            }
            if (text.IndexOf("bold") != -1)
            {
                fontStyle |= FontStyle.Bold;
            }
        }
        if (fontStyle == default(FontStyle))
        {
            // Null names, or names with neither word such as "Medium", are treated as Regular.
            fontStyle = FontStyle.Regular;
        }
        return fontStyle;
    }
}
