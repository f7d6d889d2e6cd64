/*
 * Wraps a table directory as a font that can look up glyphs, measure text, write glyph outlines
 * and take in new glyphs. Name setters also write into the directory's name table when one exists,
 * while the name getters return the stored fields. Glyph lookups first ask for a fallback font,
 * built on first use from the compact font table's data. When that fallback exists, lookups go to
 * it and outline writing throws. Otherwise glyphs come from the directory's glyph table, reached
 * through the character map, and AddGlyph keeps the location offsets, metric count, metrics list
 * and glyph count in step.
 */
using System;

internal class TrueTypeFont : FontBase2, ContentStream4
{
    /// <summary>
    /// Set only by the constructor that takes a document and a directory; CMap returns it as is, so
    /// with the other constructors it stays null.
    /// </summary>
    private TableCache cmapCache;
    private OwnerLink charMapper;
    private PostTableBuilder postTable;
    private TableDirectory2 directory;
    private DocumentTree document;
    private ContentStream4 fallback;
    /// <summary>
    /// Records that loading was attempted, so a fallback that could not be built is not tried again
    /// on every lookup.
    /// </summary>
    private bool fallbackLoaded;
    private string fullName;
    private string familyName;
    private string styleName;
    private LanvoDex.General.Paper.Font.Common.FontStyle style;
    private LanguageStrings fontName;
    private LanguageStrings cachedFontName;
    /// <summary>
    /// Each lazily filled field has its own lock object, so filling one does not block the others.
    /// </summary>
    private object fallbackLock = new object();
    private object fontNameLock = new object();
    private object cachedFontNameLock = new object();
    private bool initialized;

    public TrueTypeFont(TrueTypeFont fontProvider)
    {
    }

    /// <summary>
    /// Builds a font from nothing: a new directory gets its tables registered one by one, then one
    /// starter glyph and a character map update are applied.
    /// </summary>
    public TrueTypeFont()
    {
        charMapper = new OwnerLink(this);
        directory = TableDirectory2.Create();
        directory.AddTable(new ClosePathOperator(directory));
        // Format 1 selects 32-bit location offsets, which matches the UInt32 offsets that AddGlyph
        // appends.
        directory.Head().SetIndexToLocFormat((short)1);
        directory.AddTable(new MaxpTable(directory));
        directory.AddTable(new HorizontalMetricsTable(directory));
        directory.AddTable(new MaxProfileTable(directory));
        directory.AddTable(new MoveToOperator(directory));
        directory.AddTable(new NameTable2(directory));
        directory.AddTable(new CffTable(directory));
        directory.AddTable(new CmapTable(directory));
        directory.AddTable(new IndexedStream(directory));
        directory.AddTable(new GlyphTable(directory));

        // Added before any other glyph, so it takes the index the max profile reports at this
        // point.
        Diagram emboldenGlyph = new Diagram();
        emboldenGlyph.SetAdvanceWidth(600);
        AddGlyph(emboldenGlyph);
        directory.Cmap().ApplyToEntries((ushort)0xffff, (ushort)0);
    }

    /// <summary>
    /// Used for a font read from a document. Style is set to the enum default rather than parsed,
    /// so Emphasis returns that default until SetStyleName is called.
    /// </summary>
    internal TrueTypeFont(DocumentTree pdfDocument, TableDirectory2 font)
    {
        this.charMapper = new OwnerLink(this);
        this.directory = font;
        this.cmapCache = new TableCache(this);
        this.document = pdfDocument;
        this.style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
    }

    internal bool IsInitialized()
    {
        return this.initialized;
    }

    internal void SetInitialized(bool value)
    {
        this.initialized = value;
    }

    /// <summary>
    /// The configuration lives on the glyph table's context, so both accessors need Glyphs() to be
    /// non-null.
    /// </summary>
    internal ContentWriter2 GetConfiguration()
    {
        return this.Directory().Glyphs().Context().Configuration();
    }

    internal void SetConfiguration(ContentWriter2 value)
    {
        this.Directory().Glyphs().Context().Configuration(value);
    }

    public virtual TableDirectory2 Directory()
    {
        return directory;
    }

    public virtual void SetDirectory(TableDirectory2 value)
    {
        directory = value;
    }

    /// <summary>
    /// The first call triggers the lazy load. The result is null when the directory has no compact
    /// font or that font has no data.
    /// </summary>
    public virtual ContentStream4 Fallback()
    {
        this.LoadFallback();
        return this.fallback;
    }

    public KeyedObject DefaultKey()
    {
        return FontInfoProvider.Default();
    }

    public virtual string FamilyName()
    {
        return familyName;
    }

    /// <summary>
    /// The field is stored whether or not a name table exists.
    /// </summary>
    public virtual void SetFamilyName(string value)
    {
        if (Directory().Names() != null)
        {
            Directory().Names().SetName(NameTable2.NameID.FontFamily, this.fullName);
        }

        this.familyName = value;
    }

    public virtual string StyleName()
    {
        return this.styleName;
    }

    /// <summary>
    /// The style flags are parsed again from each new name, so Emphasis follows the last style name
    /// set.
    /// </summary>
    public virtual void SetStyleName(string value)
    {
        this.styleName = value;
        this.style = this.ParseStyle(styleName);
        if (Directory().Names() != null)
        {
            this.Directory().Names().SetName(NameTable2.NameID.FontSubfamily, this.styleName);
        }

    }

    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Emphasis()
    {
        return this.style;
    }

    public virtual string FullName()
    {
        return fullName;
    }

    /// <summary>
    /// The PostScript name is the full name with every occurrence of one fixed substring removed. A
    /// null value is stored but leaves the name table untouched.
    /// </summary>
    public virtual void SetFullName(string value)
    {
        this.fullName = value;

        if (this.Directory().Names() != null)
        {
            if (this.fullName != null)
            {
                this.Directory().Names().SetName(NameTable2.NameID.FullName, this.fullName);
                string smallfontname = this.fullName.Replace(LanvoDex.Actions.PdfNamedAction.b("愌汎昐敒⁭", 13), "");
                this.Directory().Names().SetName(NameTable2.NameID.PostScriptName, smallfontname);
            }
        }
    }

    /// <summary>
    /// Double-checked lazy creation from the full name as it is on the first call; later
    /// SetFullName calls do not refresh it unless SetFontName replaces it.
    /// </summary>
    public virtual LanguageStrings FontName()
    {
        if (fontName == (string)null)
        {
            lock (this.fontNameLock)
            {
                if (fontName == (string)null)
                {
                    fontName = new LanguageStrings(FullName());
                }
            }
        }
        return fontName;
    }

    public virtual void SetFontName(LanguageStrings value)
    {
        fontName = value;
    }

    /// <summary>
    /// Same lazy pattern as FontName, but with its own field and lock, so the two values can
    /// diverge after either setter is used.
    /// </summary>
    public virtual LanguageStrings CachedFontName()
    {
        if (cachedFontName == (string)null)
        {
            lock (this.cachedFontNameLock)
            {
                if (cachedFontName == (string)null)
                {
                    cachedFontName = new LanguageStrings(FullName());
                }
            }
        }

        return cachedFontName;
    }

    public virtual void SetCachedFontName(LanguageStrings value)
    {
        cachedFontName = value;
    }

    public virtual CMapTable CMap()
    {
        return this.cmapCache;
    }

    /// <summary>
    /// Created on first request without a lock, over whatever directory is current at that moment.
    /// </summary>
    public virtual IMetricsProvider PostTableAccess()
    {
        if (postTable == null)
        {
            postTable = new PostTableBuilder(Directory());
        }
        return postTable;
    }

    public virtual ICharMapper CharMap()
    {
        return this.charMapper;
    }

    /// <summary>
    /// A glyph id gives its index directly and a character code goes through the character map. Any
    /// other kind, or a character code with no map, gives 0.
    /// </summary>
    internal int GlyphIdOf(FontFace2 glyph)
    {
        if (glyph is GlyphId)
        {
            return ((GlyphId)glyph).Index();
        }
        else if (Directory().CharacterMap() != null && glyph is CharCode)
        {
            return Directory().CharacterMap().GetGlyphIndex(((CharCode)glyph).Value());
        }

        return 0;
    }

    /// <summary>
    /// Returns the index of the glyph in this font, adding it if needed. Each table that describes
    /// glyphs gets one entry per new glyph, so these steps must stay together.
    /// </summary>
    public UInt16 AddGlyph(Diagram glyph)
    {
        UInt16 glyphIndex;
        byte[] data = null;

        if (glyph is CompositeGlyph)
        {
            CompositeGlyph comGlyph = (CompositeGlyph)glyph;
            // Components are added first so that each glyph a composite refers to already has an
            // index when the composite is encoded.
            foreach (GlyphComponent gr in comGlyph.Components())
            {
                AddGlyph(gr.Glyph());
            }
        }

        // An existing glyph returns its index, so repeated adds, including shared components,
        // create no duplicates.
        if (this.Directory().Glyphs().ContainsGlyph(glyph))
        {
            return this.Directory().Glyphs().GetGlyphIndex(glyph);
        }

        if (this.Directory().Glyphs() == null)
        {
            return 0;
        }

        // Read before the count is raised: with 3 glyphs stored at indices 0 to 2, the new glyph
        // gets index 3.
        glyphIndex = this.Directory().MaxProfile().NumGlyphs();

        this.Directory().Glyphs().EncodeGlyph(glyph, out data);

        // The location list starts with offset 0, so an empty list is seeded before the first end
        // offset is appended.
        if (this.Directory().Locations().Offsets().Count() == 0)
        {
            this.Directory().Locations().Offsets().Add(0);
        }

        // Each new end offset is the previous one plus the encoded length. For offsets [0, 40] and
        // a 24-byte glyph, 64 is appended.
        UInt32 tempOffset = this.Directory().Locations().Offsets().Get((UInt32)(this.Directory().Locations().Offsets().Count() - 1));
        this.Directory().Locations().Offsets().Add((UInt32)(tempOffset + data.Length));

        // Every added glyph gets a full metric, so the horizontal metric count grows with the
        // glyph count.
        MaxpTable hhea = this.Directory().HorizontalHeader();
        hhea.SetNumberOfHMetrics((UInt16)(hhea.NumberOfHMetrics() + 1));

        this.Directory().HorizontalMetrics().Metrics().Add(new HorizontalMetricsTable.LongHorMetric((UInt16)glyph.AdvanceWidth(), (Int16)glyph.LeftSideBearing()));

        MaxProfileTable maximumProfile = this.Directory().MaxProfile();
        maximumProfile.NumGlyphs((UInt16)(maximumProfile.NumGlyphs() + 1));

        return glyphIndex;
    }

    public virtual Diagram GetGlyph(FontFace2 glyph)
    {
        Diagram glyphMetric = null;

        if (glyph is GlyphId)
        {
            glyphMetric = GetGlyphByIndex(((GlyphId)glyph).Index());
        }
        else if (glyph is CharCode)
        {
            glyphMetric = GetGlyphByName(((CharCode)glyph).Value());
        }

        return glyphMetric;
    }

    /// <summary>
    /// If a fallback exists, the whole lookup is handed to it. Otherwise the character is mapped to
    /// an index and fetched, and the result is null when there is no character map.
    /// </summary>
    public Diagram GetGlyphByName(string unicodeCharacter)
    {
        Diagram metric = null;
        if (this.Fallback() != null)
        {
            return ((TrueTypeFont2)this.Fallback()).GetGlyphByName(unicodeCharacter);
        }

        if (this.Directory().CharacterMap() != null)
        {
            int glyphIndex = this.Directory().CharacterMap().GetGlyphIndex(unicodeCharacter);
            metric = this.GetGlyphByIndex(glyphIndex);
        }
        return metric;
    }

    /// <summary>
    /// The argument is used as a glyph index. It is passed to the fallback's ShowGlyph when there
    /// is one, or to the glyph table.
    /// </summary>
    public Diagram GetGlyphByIndex(int characterCode)
    {
        Diagram metric = null;
        if (this.Fallback() != null)
        {
            metric = ((TrueTypeFont2)this.Fallback()).ShowGlyph(characterCode);
        }
        else
        {
            metric = this.Directory().Glyphs().GetGlyph(characterCode);
        }

        return metric;
    }

    /// <summary>
    /// Makes one GlyphId for each index from 0 to GlyphCount() - 1 of the cmap cache; index always
    /// equals i here.
    /// </summary>
    public FontFace2[] GetGlyphs()
    {
        FontFace2[] glyphs = new FontFace2[this.CMap().GlyphCount()];
        int index = 0;
        for (int i = 0; i < this.CMap().GlyphCount(); i++)
        {
            glyphs[index] = new GlyphId(i);
            index++;
        }

        return glyphs;
    }

    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IdType()
    {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    public DocumentTree Source()
    {
        return this.document;
    }

    /// <summary>
    /// Each character is mapped to a key and its glyph looked up. The advance is scaled to a
    /// 1000-unit em and added, then the sum is scaled by fontSize / 1000.
    /// </summary>
    public double MeasureText(string text, double fontSize)
    {
        double width = 0;
        FontFace2 glyph;
        Diagram metrics = null;

        if (this.Directory().Cmap() != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                glyph = CharMap().ToKeyCode(text[i]);
                if (glyph != null)
                {
                    metrics = this.GetGlyph(glyph);
                    if (metrics != null)
                    {
                        // Example: advance 1229 with 2048 units per em adds about 600.1, and one
                        // such character at size 12 measures about 7.2.
                        width = width + (double)((Convert.ToDouble(metrics.AdvanceWidth()) / Convert.ToDouble(metrics.UnitsPerEm()) * 1000));
                    }
                }
            }
            // Characters with no key or no glyph add nothing. Without a cmap table the method
            // returns 0.
            return (double)(width * fontSize / 1000);
        }

        return 0;
    }

    /// <summary>
    /// Glyph kinds other than GlyphId and CharCode are ignored and nothing is written to path.
    /// </summary>
    public virtual void WriteGlyph(FontFace2 glyph, GlyphEntryList path)
    {
        if (glyph is GlyphId)
        {
            this.WriteGlyphByIndex(((GlyphId)glyph).Index(), path);
        }
        else if (glyph is CharCode)
        {
            this.WriteGlyphByName(((CharCode)glyph).Value(), path);
        }
    }

    /// <summary>
    /// With a fallback present this throws. Without a character map it writes nothing.
    /// </summary>
    public void WriteGlyphByName(string unicodeCharacter, GlyphEntryList path)
    {
        if (this.Fallback() != null)
        {
            throw new NotImplementedException(LanvoDex.Actions.PdfNamedAction.b("挾夠！摠摡晭牥ぢ牯捊慨慲瑣牥歁楮摲椠潮潴灭敬獭义獩⹳捯⁭湩⁳潭汤⁥摮㩲汎楧湥敭⵴⬰", 6));
        }

        if (this.Directory().CharacterMap() != null)
        {
            int characterCode = this.Directory().CharacterMap().GetGlyphIndex(unicodeCharacter);
            this.WriteGlyphByIndex(characterCode, path);
        }
    }

    /// <summary>
    /// The glyph table appends the outline entries for that index to path.
    /// </summary>
    public void WriteGlyphByIndex(int characterCode, GlyphEntryList path)
    {
        if (this.Fallback() != null)
        {
            throw new NotImplementedException(LanvoDex.Actions.PdfNamedAction.b("挾夠！摠摡晭牥ぢ牯捊慨慲瑣牥歁楮摲椠潮潴灭敬獭义獩⹳捯⁭湩⁳潭汤⁥摮㩲汎楧湥敭⵴⬰", 2));
        }

        this.Directory().Glyphs().ReadGlyphEntries(characterCode, path);
    }

    /// <summary>
    /// Double-checked under fallbackLock. The flag is set even when no fallback is created, so the
    /// work runs at most once.
    /// </summary>
    private void LoadFallback()
    {
        if (!fallbackLoaded)
        {
            lock (this.fallbackLock)
            {
                if (!fallbackLoaded)
                {
                    if (Directory().CompactFont() != null)
                    {
                        if (Directory().CompactFont().Data() != null)
                        {
                            fallback = ServiceLocator.Instance().FontFactory().Create((KeyedObject)(FontInfoProvider.Fallback()), Directory().CompactFont().Data());
                        }
                    }
                    fallbackLoaded = true;
                }
            }
        }
    }

    /// <summary>
    /// The name is lowercased, and each fixed token found anywhere in it adds its flag, so a name
    /// holding both gives Bold | Italic. With no match, or a null name, the result is Regular.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string value)
    {
        LanvoDex.General.Paper.Font.Common.FontStyle rtStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        string temp;

        if (value != null)
        {
            temp = value.ToLower();

            if (temp.IndexOf(LanvoDex.Actions.PdfNamedAction.b("愀汬椠慴捬", 19)) != -1)
            {
                rtStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }

            if (temp.IndexOf(LanvoDex.Actions.PdfNamedAction.b("愀汬戠摯", 19)) != -1)
            {
                rtStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }

        if (rtStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            rtStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }

        return rtStyle;
    }
}
