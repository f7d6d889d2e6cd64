/*
 * Wraps a font file as a DocumentFont. The constructor builds the helper maps, which receive this
 * instance, and the IFont members forward to the public properties. A glyph is found by integer
 * index or by name. A name goes through the char map's name table to an index. An index becomes a
 * glyph by picking a font table and running a path builder over that glyph's metrics range.
 * MeasureText adds up the widths of glyphs found this way.
 */
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Font backed by a font file, its tables and glyph metrics.
/// </summary>
internal partial class DocumentFont : sprᤱ, IFont
{
    /// <summary>
    /// Creates both lock objects used by the lazy name entries and the helper maps that take this
    /// instance. TableArray and Table stay unset until they are assigned.
    /// </summary>
    internal DocumentFont(sprᜈ file)
    {
        this.primaryLock = new object();
        this.secondaryLock = new object();
        this.encodingMap = new er(this);
        this.metricsInfo = new spr᩷();
        this.glyphSet = new sprᡗ(this);
        this.charMap = new sprᡫ(this);
        this.fontFile = file;
        this.style = default(FontStyle);
        this.entries = new ArrayList();
    }

    internal spr᩷ Metrics
    {
        get { return this.metricsInfo; }
    }

    internal sprᩰ[] TableArray
    {
        get { return this.tableArray; }
        set { this.tableArray = value; }
    }

    public sprᩰ Table
    {
        get { return this.table; }
        set { this.table = value; }
    }

    internal ArrayList Entries
    {
        get { return this.entries; }
    }

    /// <summary>
    /// Gets the encoding object that represents the current font.
    /// </summary>
    public sprᨒ Encoding
    {
        get { return sprᩴ.ᜀ(); }
    }

    sprᨒ IFont.ᜀ()
    {
        return this.Encoding;
    }

    /// <summary>
    /// Gets the base name of the font (the real font name without dash-separated 
    /// stylistic variation and embedding-subset tags).
    /// </summary>
    public virtual string FamilyName
    {
        get { return this.familyName; }
        set { this.familyName = value; }
    }

    string IFont.ᜃ()
    {
        return this.FamilyName;
    }

    /// <summary>
    /// Gets the name of font. 
    /// </summary>
    public virtual string FontName
    {
        get { return this.fontName; }
        set { this.fontName = value; }
    }

    string IFont.ᜄ()
    {
        return this.FontName;
    }

    /// <summary>
    /// Gets or sets the entry derived from the font name.
    /// </summary>
    public virtual sprἯ PrimaryNameEntry
    {
        // Double-checked lazy creation: the first read builds the entry from FontName, or from an
        // empty string when FontName is null, under primaryLock so that concurrent readers create
        // it once. The setter writes without the lock.
        get
        {
            if (sprἯ.ᜁ(this.primaryNameEntry, (string)null))
            {
                lock (this.primaryLock)
                {
                    if (sprἯ.ᜁ(this.primaryNameEntry, (string)null))
                    {
                        this.primaryNameEntry = new sprἯ((this.FontName != null) ? this.FontName : string.Empty);
                    }
                }
            }
            return this.primaryNameEntry;
        }
        set { this.primaryNameEntry = value; }
    }

    /// <summary>
    /// Gets or sets the style name; setting it also updates the font style.
    /// </summary>
    public virtual string StyleName
    {
        get { return this.styleName; }
        set
        {
            // The style is parsed again from each new name, so Style follows the last StyleName
            // assigned.
            this.styleName = value;
            this.style = ParseStyle(this.styleName);
        }
    }

    public virtual FontStyle Style
    {
        get { return this.style; }
    }

    FontStyle IFont.ᜂ()
    {
        return this.Style();
    }

    ig IFont.ᜇ
    {
        get { return this.glyphSet; }
    }

    public virtual eq Glyphs
    {
        get { return this.encodingMap; }
    }

    eq IFont.ᜈ()
    {
        return this.Glyphs;
    }

    public virtual sprᤩ CharMap
    {
        get { return this.charMap; }
    }

    sprᤩ IFont.ᜉ()
    {
        return this.CharMap;
    }

    /// <summary>
    /// An index id goes straight to the integer overload. A name id is resolved through FindFont
    /// and may give null. Any other id type throws.
    /// </summary>
    public virtual sprឿ GetGlyph(sprᤘ glyphId)
    {
        spr᳛ glyphIndex = glyphId as spr᳛;
        if (spr᳛.ᜀ(glyphIndex, (object)null))
        {
            return GetGlyph(glyphIndex.ᜂ());
        }

        sprᲯ glyphName = glyphId as sprᲯ;
        if (sprᤘ.ᜀ(glyphName, (object)null))
        {
            return FindFont(glyphName.ᜂ());
        }

        throw new sprព(PdfNamedAction.b("", 8));
    }

    public sprឿ FindFont(string name)
    {
        int index = LookupStyleIndex(name);
        if (index != -1)
        {
            return GetGlyph(index);
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when CharMap is not an sprᡫ map or the name is missing from its table. Otherwise
    /// the stored int is used as a character code and looked up in CharMap, and the index of the
    /// result is returned.
    /// </summary>
    internal int LookupStyleIndex(string name)
    {
        sprᡫ map = this.CharMap as sprᡫ;
        if (map == null)
        {
            return -1;
        }

        Hashtable indices = map.ᜁ();
        if (!indices.ContainsKey(name))
        {
            return -1;
        }

        spr᳛ glyphIndex = (spr᳛)this.CharMap.ᜁ((char)(int)indices[name]);
        return glyphIndex.ᜂ();
    }

    public sprឿ GetGlyph(int glyphIndex)
    {
        // Uses Table unless TableArray is non-empty. In that case the metrics give a byte table
        // number for this glyph, and an out-of-range number falls back to Table. For example, with
        // three tables, number 2 picks the third table and number 5 keeps Table.
        sprᩰ fontTable = this.Table;
        if (this.tableArray != null && this.tableArray.Length != 0)
        {
            byte tableIndex = this.Metrics().ᜀ().ᜀ(glyphIndex);
            if (tableIndex < this.tableArray.Length)
            {
                fontTable = this.tableArray[tableIndex];
            }
        }

        // The chosen table supplies the size given to the builder. The metrics give the glyph's
        // first and second bounds, which go to the path with the metrics data and fill the glyph
        // that is returned.
        double fontSize = fontTable.ᜁ().ᜀ;
        int first;
        int second;
        this.metricsInfo.ᜇ().ᜀ(glyphIndex, out first, out second);
        sprḏ path = new sprḏ(this.Table.ᜂ().ᜌ);
        sprឿ glyph = new sprឿ();
        sprᢀ builder = new sprᢀ(path, this, fontTable, glyph);
        path.ᜀ((sprᮗ)builder);
        builder.fqu().ᜀ(fontSize);
        path.ᜁ(new sprᵭ(this.metricsInfo.ᜇ().ᜀ(), first, second));
        return glyph;
    }

    sprᤘ[] IFont.ᜊ()
    {
        // Builds one index id per glyph, from 0 to the metrics count minus one.
        sprᤘ[] glyphIds = new sprᤘ[this.metricsInfo.ᜇ().ᜅ()];
        for (int index = 0; index < this.metricsInfo.ᜇ().ᜅ(); index++)
        {
            glyphIds[index] = new spr᳛(index);
        }
        return glyphIds;
    }

    public GlyphIDTypeEnum GlyphIdType
    {
        get { return GlyphIDTypeEnum.Int32Index; }
    }

    GlyphIDTypeEnum IFont.ᜋ()
    {
        return this.GlyphIdType();
    }

    sprᜈ IFont.ᜌ
    {
        get { return this.fontFile; }
    }

    /// <summary>
    /// Measures width of text using the specified font size.
    /// </summary>
    /// <returns>Width of the specified text.</returns>
    public double MeasureText(string text, double size)
    {
        double width = 0d;
        Hashtable glyphIndices = ((sprᡫ)this.CharMap).ᜂ();
        // For each character, the candidate glyph names are tried in order. The first name found
        // in the table that yields a glyph adds its width, and a character with no match adds
        // nothing.
        for (int charIndex = 0; charIndex < text.Length; charIndex++)
        {
            string[] glyphNames = sprᬕ.ᜀ().ᜀ((int)text[charIndex]);
            for (int nameIndex = 0; nameIndex < glyphNames.Length; nameIndex++)
            {
                string glyphName = glyphNames[nameIndex];
                if (glyphIndices.ContainsKey(glyphName))
                {
                    sprឿ glyph = GetGlyph((sprᤘ)new spr᳛((int)glyphIndices[glyphName]));
                    if (glyph != null)
                    {
                        width += glyph.ᜃ();
                        break;
                    }
                }
            }
        }
        // Widths are in thousandths of the size: glyph widths 500 and 250 at size 12 give 750 * 12
        // / 1000 = 9.
        return width * size / 1000d;
    }
}
