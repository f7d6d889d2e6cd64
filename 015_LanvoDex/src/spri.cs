using System.Collections;
using FontStyle = LanvoDex.General.Paper.Font.Common.FontStyle;
using GlyphIDTypeEnum = LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum;

/// <summary>
/// Font program that supplies the glyphs, names and metrics of a font.
/// </summary>
internal partial class FontProgram : FontObject, IFontProgram
{
    #region 内部构造函数
    /// <summary>
    /// 内部构造函数
    /// </summary>
    /// <param name="document"></param>
    internal FontProgram(FontDocument document)
    {
        nameLock = new object(); boldNameLock = new object(); metrics = new FontMetrics(this); characterMap = new CharacterMap();
        descriptor = new CMapTable(this); glyphTable = new GlyphTable(this);
        this.document = document; style = default(FontStyle); subsets = new System.Collections.ArrayList();
    }
    #endregion

    #region 内部字体内码
    /// <summary>
    /// 只读访问器，返回字体内码使用的编码器
    /// </summary>
    internal CharacterMap Encoder()
    {
        return characterMap;
    }
    /// <summary>
    /// 返回字形对象的数组
    /// </summary>
    internal FontTable[] Tables()
    {
        return tables;
    }
    /// <summary>
    /// 设置字形对象的数组
    /// </summary>
    /// <param name="value"></param>
    internal void SetTables(FontTable[] value)
    {
        tables = value;
    }
    public FontTable BaseTable()
    {
        return baseTable;
    }
    public void SetBaseTable(FontTable value)
    {
        baseTable = value;
    }
    #region Subsets
    internal System.Collections.ArrayList Subsets()
    {
        return subsets;
    }
    #endregion
    #endregion

    #region IFontProgram 成员
    #region FontInfo
    /// <summary>
    /// Gets the info of the font.
    /// </summary>
    public FontInfo FontInfo()
    {
        return FontInfoProvider.Default();
    }
    FontInfo IFontProgram.FontInfo()
    {
        return this.FontInfo();
    }
    #endregion

    #region PostScriptName
    /// <summary>
    /// Gets the PostScript Name of the font.
    /// </summary>
    public virtual string PostScriptName()
    {
        return postScriptName;
    }
    string IFontProgram.PostScriptName()
    {
        return PostScriptName();
    }
    #region SetPostScriptName
    /// <summary>
    /// Sets the PostScript Name of the font.
    /// </summary>
    public virtual void SetPostScriptName(string value)
    {
        postScriptName = value;
    }
    #endregion
    #endregion

    #region FamilyName
    /// <summary>
    /// Gets the Family Name of the font.
    /// </summary>
    public virtual string FamilyName()
    {
        return familyName;
    }
    string IFontProgram.FamilyName()
    {
        return FamilyName();
    }
    #region SetFamilyName
    /// <summary>
    /// Sets the Family Name of the font.
    /// </summary>
    public virtual void SetFamilyName(string value)
    {
        familyName = value;
    }
    #endregion
    #endregion

    #region FullName
    /// <summary>
    /// Gets the full name of the font, created from the family name on first use.
    /// </summary>
    public virtual FontName FullName()
    {
        if (FontName.AreEqual(fullName, null))
        {
            lock (nameLock)
            {
                if (FontName.AreEqual(fullName, null))
                    fullName = new FontName((FamilyName() != null) ? FamilyName() : string.Empty);
            }
        }
        return fullName;
    }
    #region SetFullName
    /// <summary>
    /// Sets the full name of the font.
    /// </summary>
    public virtual void SetFullName(FontName value)
    {
        fullName = value;
    }
    #endregion
    #endregion

    #region BoldFontName
    /// <summary>
    /// Gets the bold name of the font, created from the family name on first use.
    /// </summary>
    public virtual FontName BoldFontName()
    {
        if (FontName.AreEqual(boldFontName, null))
        {
            lock (boldNameLock)
            {
                if (FontName.AreEqual(boldFontName, null))
                    boldFontName = new FontName((FamilyName() != null) ? FamilyName() : string.Empty);
            }
        }
        return boldFontName;
    }
    FontName IFontProgram.BoldFontName()
    {
        return this.BoldFontName();
    }
    #region SetBoldFontName
    /// <summary>
    /// Sets the bold name of the font.
    /// </summary>
    public virtual void SetBoldFontName(FontName value)
    {
        boldFontName = value;
    }
    #endregion
    #endregion

    #region Name
    /// <summary>
    /// Gets the Font Name of the font.
    /// </summary>
    public virtual string Name()
    {
        return name;
    }
    #region SetName
    /// <summary>
    /// Sets the Font Name of the font and derives the style from it.
    /// </summary>
    public virtual void SetName(string value)
    {
        name = value; style = StyleFromName(name);
    }
    #endregion
    #endregion

    #region Style
    /// <summary>
    /// Gets the Font Style of the font.
    /// </summary>
    /// <remarks>
    /// It retrives the font Style from the font Name.
    /// </remarks>
    public virtual FontStyle Style()
    {
        return style;
    }
    FontStyle IFontProgram.Style()
    {
        return Style();
    }
    #endregion

    #region Descriptor
    /// <summary>
    /// Gets the descriptor of the font.
    /// </summary>
    IFontDescriptor IFontProgram.Descriptor()
    {
        return descriptor;
    }
    #endregion
    #region Metrics
    /// <summary>
    /// Gets the metrics of the font.
    /// </summary>
    public virtual IFontMetrics Metrics()
    {
        return metrics;
    }
    IFontMetrics IFontProgram.Metrics()
    {
        return this.Metrics();
    }
    #endregion
    #region GlyphMap
    /// <summary>
    /// Returns the cmap of the font
    /// </summary>
    public virtual IGlyphMap GlyphMap()
    {
        return glyphTable;
    }
    IGlyphMap IFontProgram.GlyphMap()
    {
        return this.GlyphMap();
    }
    #endregion
    #region GetGlyph
    /// <summary>
    /// Returns the <see cref="Glyph"/> for the specified glyph key.
    /// </summary>
    /// <param name="key">Unique Font Character Code</param>
    /// <returns></returns>
    public virtual Glyph GetGlyph(GlyphKey key)
    {
        GlyphIndexKey indexKey;
        GlyphNameKey nameKey;
        if (GlyphIndexKey.NotEquals(indexKey = key as GlyphIndexKey, null))
        {
            return GetGlyphByIndex(indexKey.Index());
        }
        else
        {
            if (GlyphKey.NotEquals(nameKey = key as GlyphNameKey, null))
            {
                return GetGlyphByName(nameKey.Name());
            }
            else
            {
                throw new GlyphNotFoundException(LanvoDex.Actions.PdfNamedAction.b("\0\x1\x9\x8\u0002\u0002\u0006\x1d", 16));
            }
        }
    }
    Glyph IFontProgram.GetGlyph(GlyphKey key)
    {
        return GetGlyph(key);
    }

    private GlyphKey RemapKey(GlyphKey key)
    {
        if (GlyphIndexKey.NotEquals(key as GlyphIndexKey, null))
        {
            GlyphIndexKey indexKey = key as GlyphIndexKey;
            if (Encoder() == null || Encoder().Remapping() == null || Encoder().Remapping().Codes() == null)
                return key;
            if (Encoder().Remapping().Codes().Length <= indexKey.Index())
                return key;
            int code = Encoder().Remapping().Codes()[indexKey.Index()];
            if (code != 0)
                return new GlyphIndexKey(code);
            return key;
        }
        return key;
    }

    public Glyph GetGlyphByName(string name)
    {
        int index = GlyphIndexOf(name);
        if (index != -1)
        {
            return GetGlyphByIndex(index);
        }
        else
        {
            //Glyph not in the Font
            return null;
        }
    }
    internal int GlyphIndexOf(string name)
    {
        GlyphTable table = GlyphMap() as GlyphTable;
        if (table != null)
        {
            Hashtable codes = table.CodesByName();
            if (codes.ContainsKey(name))
                return ((GlyphIndexKey)GlyphMap().GetKey((char)((int)codes[name]))).Index();
        }
        return -1;  // no such glyph
    }

    public Glyph GetGlyphByIndex(int index)
    {
        FontTable table = BaseTable();
        if (tables != null && tables.Length > 0)
        {
            byte tableIndex = Encoder().TableIndex().Lookup(index);
            if (tableIndex < tables.Length)
                table = tables[tableIndex];
        }
        double width = table.Metrics().Width; int offset; int length;
        characterMap.Ranges().Locate(index, out offset, out length);
        GlyphProgram program = new GlyphProgram(BaseTable().Settings().Transform); Glyph glyph = new Glyph();
        var painter = new ContentPainter(program, this, table, glyph);
        program.SetPainter(painter); painter.OutputSink().SetWidth(width); program.Run(new ByteSegment(characterMap.Ranges().Source(), offset, length));
        return glyph;
    }
    #endregion

    #region GlyphKeys
    /// <summary>
    /// Gets the glyphs supported by the Font.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Always returns an <strong>Ordered</strong> Array.
    /// </para>
    /// </remarks>
    GlyphKey[] IFontProgram.GlyphKeys()
    {
        GlyphKey[] keys = new GlyphKey[characterMap.Ranges().Count()];
        int position = 0;
        for (int code = 0; code < characterMap.Ranges().Count(); code++)
        {
            keys[position] = new GlyphIndexKey(code);
            position++;
        }
        return keys;
    }
    #endregion

    #region GlyphIdType
    /// <summary>
    /// Gets the GlyphIDType of the Font.
    /// </summary>
    /// <remarks>
    /// Always returns Int32Index.
    /// </remarks>
    public GlyphIDTypeEnum GlyphIdType()
    {
        return GlyphIDTypeEnum.Int32Index;
    }
    GlyphIDTypeEnum IFontProgram.GlyphIdType()
    {
        return GlyphIdType();
    }
    #endregion

    #region Document
    /// <summary>
    /// Font that provides it's FontDescriptor.
    /// </summary>
    FontDocument IFontProgram.Document()
    {
        return document;
    }
    #endregion

    #endregion

    #region MeasureWidth
    /// <summary>
    /// Calculates the width of a string in points.
    /// </summary>
    /// <returns>The width of the string</returns>
    public double MeasureWidth(string text, double size)
    {
        double totalWidth = 0;
        Hashtable glyphsByName = ((GlyphTable)GlyphMap()).GlyphsByName();
        int position = 0;
        while (position < text.Length)
        {
            string[] names = CodePageTable.Instance().NamesFor((int)text[position]); int count = names.Length; int i = 0;
            while (i < count)
            {
                string glyphName = names[i];
                if (glyphsByName.ContainsKey(glyphName))
                {
                    int code = (int)glyphsByName[glyphName];
                    Glyph glyph = GetGlyph(new GlyphIndexKey(code));
                    if (glyph != null)
                        totalWidth += glyph.Width();
                }
                i++;
            }
            position++;
        }
        return (totalWidth * size) / 1000;
    }
    #endregion

    #region StyleFromName
    /// <summary>
    /// Figures out the font style from its font name.
    /// </summary>
    /// <param name="fontName">The fontname</param>
    /// <returns>The FontStyle</returns>
    private FontStyle StyleFromName(string fontName)
    {
        FontStyle result = default(FontStyle);
        if (fontName != null)
        {
            string lowerName = fontName.ToLower();
            if (lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("\0\x1\x9\x8", 13)) != -1)
                result |= FontStyle.Italic;
            if (lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("\0\x1\x9\x8", 13)) != -1)
                result |= FontStyle.Bold;
        }
        if (result == default(FontStyle))
            result = FontStyle.Regular;
        return result;
    }
    #endregion
}
/// <summary>
/// Font whose names and glyph map come from its own font and whose program follows glyph changes.
/// </summary>
internal partial class SynchronizedFont : FontProgram, ISynchronizedFont, IGlyphRemovalListener, IGlyphListener, IFontListener
{
    #region PostScriptName
    public override string PostScriptName()
    {
        return ownFont.PostScriptName();
    }
    #endregion
    #region Name
    public override string Name()
    {
        return ownFont.Name();
    }
    #endregion
    #region Style
    public override FontStyle Style()
    {
        return ownFont.Style();
    }
    #endregion
    #region FamilyName
    public override string FamilyName()
    {
        return ownFont.FamilyName();
    }
    #endregion
    #region FullName
    public override FontName FullName()
    {
        return ownFont.FullName();
    }
    #endregion
    #region GlyphMap
    /// <summary>
    /// Gets the cmap of the own font.
    /// </summary>
    public override IGlyphMap GlyphMap()
    {
        return ownFont.GlyphMap();
    }
    #endregion

    #region Info
    /// <summary>
    /// Gets the info dictionary of the Recognized Font.
    /// </summary>
    public FontInfoDictionary Info()
    {
        return info;
    }
    #endregion

    #region Program
    /// <summary>
    /// Gets the font program that is kept in step with the glyphs.
    /// </summary>
    internal TrueTypeProgram Program()
    {
        return program;
    }
    #endregion

    #region ExternalFont
    /// <summary>
    /// Gets the external font
    /// </summary>
    public virtual IFontProgram ExternalFont()
    {
        return OwnFont();
    }
    #endregion

    #region GetGlyph
    /// <summary>
    /// A <see cref="SynchronizedFont"/> only gives a glyph
    /// if the key is in its info dictionary.
    /// </summary>
    public override Glyph GetGlyph(GlyphKey key)
    {
        if (Info().Contains(key))
        {
            return base.GetGlyph(key);
        }
        else
        {
            return null; // Glyph is not supported
        }
    }
    #endregion

    #region SetOwnFont
    /// <summary>
    /// Sets the ootb font.
    /// </summary>
    /// <remarks>use in construction time only</remarks>
    /// <param name="font"></param>
    protected void SetOwnFont(FontProgram font)
    {
        ownFont = font; hasOwnFont = true;
    }
    #endregion

    #region OnFontChanged
    /// <summary>
    /// Updates the font.
    /// </summary>
    /// <param name="sender"></param>
    public void OnFontChanged(object sender)
    {
        try
        {
            program.BeginUpdate(); program.Refresh();
        }
        finally
        {
            program.EndUpdate();
        }
    }
    #endregion

    #region OnGlyphAdded
    /// <summary>
    /// Passes the glyph of the event to the program.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnGlyphAdded(object sender, GlyphEventArgs e)
    {
        try
        {
            program.BeginUpdate(); program.AddGlyph(GetGlyphName(e.Key));
        }
        finally
        {
            program.EndUpdate();
        }
    }
    #endregion

    #region OnGlyphRemoved
    /// <summary>
    /// Takes the glyph of the event out of the program.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnGlyphRemoved(object sender, GlyphEventArgs e)
    {
        try
        {
            program.BeginUpdate(); program.RemoveGlyph(GetGlyphName(e.Key));
        }
        finally
        {
            program.EndUpdate();
        }
    }
    void IGlyphRemovalListener.OnGlyphRemoved(object sender, GlyphEventArgs e)
    {
        OnGlyphRemoved(sender, e);
    }
    #endregion

    #region GetGlyphName
    internal string GetGlyphName(GlyphKey key)
    {
        GlyphIndexKey indexKey;
        GlyphNameKey nameKey; GlyphNameKey mappedKey;
        if (GlyphIndexKey.NotEquals(indexKey = key as GlyphIndexKey, null))
        {
            mappedKey = GlyphMap().GetKey((char)indexKey.Index()) as GlyphNameKey;
            if (GlyphKey.NotEquals(mappedKey, null))
            {
                return mappedKey.Name();
            }
            return null;
        }
        if (GlyphKey.NotEquals(nameKey = key as GlyphNameKey, null))
        {
            return nameKey.Name();
        }
        return GlyphNameKey.NotDef.Name();
    }
    #endregion
}
/// <summary>
/// Filter that scales the intensity of a color.
/// </summary>
internal class IntensityEffect : ColorFilter
{
    public IntensityEffect()
        : base()
    {
    }
    #region Apply
    public override FilterColor Apply(FilterColor color)
    {
        return new FilterColor(color.Hue(),
          ColorMath.ToByte(color.Intensity() * base.Amount().Value()),
          color.Alpha(), color.Saturation());
    }
    #region CreateInstance
    protected override ColorFilter CreateInstance()
    {
        return new IntensityEffect();
    }
    #endregion
    #endregion

  
}
internal class OpacityEffect : ColorFilter
{
    public OpacityEffect()
        : base()
    {
    }
    #region The Implementation
    public override FilterColor Apply(FilterColor color)
    {
        return new FilterColor(color.Hue(),
          color.Intensity(),
          ColorMath.ToByte(255.0 * base.Amount().Value()),
          color.Saturation());
    }
    #endregion

    #region CreateInstance
    protected override ColorFilter CreateInstance()
    {
        return new OpacityEffect();
    }
    #endregion
}
