using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Represents a Type 1 font program.
/// </summary>
internal class Type1Font : FontBase, IPdfFont
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="Type1Font"/> class.
    /// </summary>
    internal Type1Font(FontContext context)
    {
        fontObjectLock = new object();
        fallbackFontLock = new object();
        glyphTableLock = new object();
        glyphSetLock = new object();
        fontInfo = new FontMetrics();
        parser = new CharStringParser();
        glyphMapper = new Type1FontResources(this);
        this.context = context;
        annotations = new ArrayList();
        style = default(FontStyle);
    }
    #endregion

    #region Fields

    private object fontObjectLock;

    private object fallbackFontLock;

    private object glyphTableLock;

    private object glyphSetLock;

    private FontMetrics fontInfo;

    private CharStringParser parser;

    private FontResources glyphMapper;

    private FontContext context;

    private ArrayList annotations;

    private FontStyle style;

    private CMapTable fontObject;

    private CMapTable fallbackFont;

    private FontEncoding glyphTable;

    private GlyphSet glyphSet;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the metrics of the font program.
    /// </summary>
    internal virtual FontMetrics FontInfo
    {
        get { return fontInfo; }
        set { fontInfo = value; }
    }

    /// <summary>
    /// Gets the annotations of the font.
    /// </summary>
    internal ArrayList Annotations
    {
        get { return annotations; }
    }

    /// <summary>
    /// Gets the font family.
    /// </summary>
    public FontFamily Family
    {
        get { return FontFactory.DefaultFamily; }
    }

    /// <summary>
    /// Gets the full name of the font.
    /// </summary>
    public virtual string Name
    {
        get { return FontInfo.Info.FullName; }
    }

    /// <summary>
    /// Gets the family name of the font.
    /// </summary>
    public virtual string FamilyName
    {
        get { return FontInfo.FamilyName; }
    }

    /// <summary>
    /// Gets or sets the font object.
    /// </summary>
    public virtual CMapTable FontObject
    {
        get
        {
            if (fontObject == null)
            {
                lock (fontObjectLock)
                {
                    if (fontObject == null)
                        fontObject = new CMapTable(FamilyName);
                }
            }

            return fontObject;
        }
        set
        {
            fontObject = value;
        }
    }

    /// <summary>
    /// Gets or sets the fallback font.
    /// </summary>
    public virtual CMapTable FallbackFont
    {
        get
        {
            if (fallbackFont == null)
            {
                lock (fallbackFontLock)
                {
                    if (fallbackFont == null)
                        fallbackFont = new CMapTable(FamilyName);
                }
            }

            return fallbackFont;
        }
        set
        {
            fallbackFont = value;
        }
    }

    /// <summary>
    /// Gets the base font name.
    /// </summary>
    public virtual string BaseFontName
    {
        get { return FontInfo.Info.FontName; }
    }

    /// <summary>
    /// Gets the style of the font.
    /// </summary>
    public virtual FontStyle Style
    {
        get { return DetectStyle(); }
    }

    /// <summary>
    /// Gets the glyph mapper.
    /// </summary>
    public virtual FontResources GlyphMapper
    {
        get { return glyphMapper; }
    }

    /// <summary>
    /// Gets the glyph set.
    /// </summary>
    GlyphSet IPdfFont.GlyphSet
    {
        get
        {
            if (glyphSet == null)
            {
                lock (glyphSetLock)
                {
                    if (glyphSet == null)
                        glyphSet = new StandardGlyphSet(this);
                }
            }

            return glyphSet;
        }
    }

    /// <summary>
    /// Gets the glyph table.
    /// </summary>
    public virtual FontEncoding GlyphTable
    {
        get
        {
            if (glyphTable == null)
            {
                lock (glyphTableLock)
                {
                    if (glyphTable == null)
                        glyphTable = new Type1Encoding(this);
                }
            }

            return glyphTable;
        }
    }

    /// <summary>
    /// Gets the type of the glyph identifiers.
    /// </summary>
    public virtual GlyphIDTypeEnum GlyphIdType
    {
        get { return GlyphIDTypeEnum.ASCIIStringName; }
    }

    /// <summary>
    /// Gets the context of the font.
    /// </summary>
    public virtual FontContext Context
    {
        get { return context; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the run of the glyph with the specified name.
    /// </summary>
    /// <param name="name">The glyph name.</param>
    /// <returns>The run, or <see langword="null"/>.</returns>
    public virtual FontSettings GetRun(string name)
    {
        FontSettings run = null;
        if (FontInfo.CharStrings.NameIndex.ContainsKey(name))
            run = GetRun((int)FontInfo.CharStrings.NameIndex[name]);

        return run;
    }

    private FontSettings GetRun(int index)
    {
        GlyphProgram program = FontInfo.CharStrings.Programs[index];
        FontSettings run = new FontSettings();
        ContentWriter writer = new ContentWriter(FontInfo.TopDict.FontMatrix);
        ContentRenderer renderer = new ContentRenderer(writer, this, run);
        writer.RegisterOperator(renderer);
        try
        {
            parser.Load(program.Data);
            writer.Execute(parser);
        }
        finally
        {
            parser.Reset();
        }

        return run;
    }

    /// <summary>
    /// Gets the run of the glyph with the specified code.
    /// </summary>
    /// <param name="code">The character code.</param>
    /// <returns>The run.</returns>
    public virtual FontSettings GetRun(CharacterCode code)
    {
        GlyphName glyphName = code as GlyphName;
        if (glyphName != null)
            return GetRun(glyphName.Name);

        FontTable glyphIndex = code as FontTable;
        if (glyphIndex != null)
            return GetRun(glyphIndex.Code);

        throw new FontLoadException("");
    }

    /// <summary>
    /// Gets the keys of all the glyphs.
    /// </summary>
    /// <returns>The keys, or <see langword="null"/>.</returns>
    public virtual CharacterCode[] GlyphKeys()
    {
        CharacterCode[] keys = null;
        if (FontInfo.CharStrings != null && FontInfo.CharStrings.Programs != null)
        {
            keys = new CharacterCode[FontInfo.CharStrings.Programs.Length];
            int index = 0;
            foreach (GlyphProgram program in FontInfo.CharStrings.Programs)
            {
                keys[index] = new GlyphName(program.Name);
                index++;
            }
        }

        return keys;
    }

    /// <summary>
    /// Measures the width of the text.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="size">The font size.</param>
    /// <returns>The width.</returns>
    public double MeasureWidth(string text, double size)
    {
        double width = 0d;
        Hashtable codes = ((Type1Encoding)GlyphTable).NameToCode;
        for (int i = 0; i < text.Length; i++)
        {
            string[] names = GlyphNameMap.Instance.GetNames(text[i]);
            foreach (string name in names)
            {
                if (this is StandardType1Font)
                {
                    double glyphWidth = ((StandardGlyphSet)((IPdfFont)this).GlyphSet).GetWidth(new GlyphName(name));
                    if (glyphWidth != 0d)
                    {
                        width += glyphWidth;
                        break;
                    }
                }
                else if (codes.ContainsKey(name))
                {
                    FontSettings run = GetRun(new FontTable((int)codes[name]));
                    if (run != null)
                    {
                        width += run.Width;
                        break;
                    }
                }
            }
        }

        return width * size / 1000d;
    }

    private FontStyle DetectStyle()
    {
        FontStyle result = default(FontStyle);
        string fontName = FontInfo.Info.FontName;
        double italicAngle = FontInfo.Info.ItalicAngle;
        if (fontName != null)
        {
            string lowerName = fontName.ToLower();
            if (lowerName.IndexOf("") != -1)
                result |= FontStyle.Bold;

            if (italicAngle != 0d
                || lowerName.IndexOf("") != -1
                || lowerName.IndexOf("") != -1)
                result |= FontStyle.Italic;
        }

        if (result == default(FontStyle))
            result = FontStyle.Regular;

        return result;
    }

    #endregion
}
