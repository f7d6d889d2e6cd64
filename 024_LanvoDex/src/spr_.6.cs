using System;

/// <summary>
/// Font built from OpenType tables, used for glyph lookup and width measurement.
/// </summary>
internal class sprᜳ : abg, abh
{
    #region Fields
    /// <summary>
    /// Font mapping.
    /// </summary>
    private cdb fontMapping;
    /// <summary>
    /// Character to glyph mapper.
    /// </summary>
    private sprᢡ charMapper;
    private bot widthTable;
    /// <summary>
    /// Font source.
    /// </summary>
    private civ fontSource;
    private aht fontTable;
    /// <summary>
    /// Named lookup font.
    /// </summary>
    private abh namedLookup = null;
    /// <summary>
    /// Initialized named lookup.
    /// </summary>
    private bool namedLookupInitialized = false;
    /// <summary>
    /// Font Family.
    /// </summary>
    private string familyName;
    /// <summary>
    /// Font Postscript name.
    /// </summary>
    private string postScriptName;
    /// <summary>
    /// Font subfamily
    /// </summary>
    private string subfamilyName;
    /// <summary>
    /// Font Style.
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle fontStyle;
    /// <summary>
    /// Metrics encoding.
    /// </summary>
    private sprᠼ metricsEncoding;
    /// <summary>
    /// Font encoding.
    /// </summary>
    private sprᠼ fontEncoding;
    private bool embedded;
    /// <summary>
    /// Lock object.
    /// </summary>
    private object lookupLock = new object();
    /// <summary>
    /// Lock object.
    /// </summary>
    private object metricsEncodingLock = new object();
    /// <summary>
    /// Lock object.
    /// </summary>
    private object fontEncodingLock = new object();
    #endregion

    #region Ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="sprᜳ"/> class.
    /// </summary>
    public sprᜳ(sprᜳ otfFont)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="sprᜳ"/> class.
    /// </summary>
    public sprᜳ()
    {
        charMapper = new sprᢡ(this) ;
        fontSource = civ.ᜀ() ;
        fontSource.ᜀ( new btq( fontSource ) ) ;
        fontSource.ᜁ().ᜀ( (short)1 ) ;
        fontSource.ᜀ( new sprᳳ( fontSource ) ) ;
        fontSource.ᜀ( new bou( fontSource ) ) ;
        fontSource.ᜀ( new sprᳶ( fontSource ) ) ;
        fontSource.ᜀ( new sprᦣ( fontSource ) ) ;
        fontSource.ᜀ( new kr( fontSource ) ) ;
        fontSource.ᜀ( new byv( fontSource ) ) ;
        fontSource.ᜀ( new ahl( fontSource ) ) ;
        fontSource.ᜀ( new awy( fontSource ) ) ;
        fontSource.ᜀ( new sprᷡ( fontSource ) ) ;
        var avr = new sprᢙ();
        avr.ᜀ( 600d ) ;
        ᜀ( avr ) ;
        fontSource.ᜐ().ᜂ(65535, 0);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="sprᜳ"/> class.
    /// </summary>
    /// <param name="fontTable">The font table.</param>
    /// <param name="fContent">The font source.</param>
    internal sprᜳ(aht fontTable, civ fContent)
    {
        charMapper = new sprᢡ(this) ;
        fontSource = fContent ;
        fontMapping = new cdb(this) ;
        this.fontTable = fontTable ;
        fontStyle = 0;
    }
    #endregion

    #region Managers

    /// <summary>
    /// Gets a value indicating whether this instance is embedded.
    /// </summary>
    internal bool ᜐ()
    {
        return embedded ;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is embedded.
    /// </summary>
    internal void ᜀ(bool value)
    {
        embedded = value ;
    }

    /// <summary>
    /// Gets the font bounding box.
    /// </summary>
    /// <value>The font bounding box.</value>
    internal abl lld()
    {
        return this.ᜎ().ᜊ().ᜤ().ᜂ() ;
    }

    /// <summary>
    /// Sets the font bounding box.
    /// </summary>
    internal void ᜀ(abl value)
    {
        this.ᜎ().ᜊ().ᜤ().ᜀ( value ) ;
    }

    /// <summary>
    /// Gets the font source.
    /// </summary>
    public virtual civ ᜎ()
    {
        return fontSource ;
    }

    /// <summary>
    /// Sets the font source.
    /// </summary>
    public virtual void ᜀ(civ value)
    {
        fontSource = value;
    }

    /// <summary>
    /// Gets the named lookup font.
    /// </summary>
    public virtual abh ᜊ()
    {
        InitializeNamedLookup();
        return namedLookup ;
    }

    /// <summary>
    /// Gets the windows line metric.
    /// </summary>
    /// <value>The windows line metric.</value>
    public amy ᜌ()
    {
        return qk.ᜁ();
    }

    amy abh.ᜂ()
    {
        return this.ᜌ();
    }

    /// <summary>
    /// Gets the PostScript name of the font.
    /// </summary>
    /// <value>The PostScript name.</value>
    public virtual string ᜃ()
    {
        return postScriptName;
    }

    string abh.ᜅ()
    {
        return this.ᜃ();
    }

    /// <summary>
    /// Sets the PostScript name of the font.
    /// </summary>
    public virtual void ᜃ(string value)
    {
        postScriptName = value;
        if (ᜎ().ᜂ() != null)
        {
            ᜎ().ᜂ().ᜀ(kr.NameID.FontFamilyName, familyName);
        }
    }

    /// <summary>
    /// Gets the font subfamily name of the font.
    /// </summary>
    /// <value>The name of the SubFamily.</value>
    public virtual string ᜂ()
    {
        return subfamilyName;
    }

    string abh.ᜃ()
    {
        return this.ᜂ();
    }

    /// <summary>
    /// Sets the font subfamily name of the font.
    /// </summary>
    public virtual void ᜁ(string value)
    {
        subfamilyName = value;
        fontStyle = JudgeFontStyle(subfamilyName);
        if (ᜎ().ᜂ() != null)
        {
            ᜎ().ᜂ().ᜀ(kr.NameID.FontSubfamily, subfamilyName);
        }
    }

    /// <summary>
    /// Gets the font style.
    /// </summary>
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle ᜄ()
    {
        return fontStyle;
    }

    /// <summary>
    /// Gets the name of the font family.
    /// </summary>
    /// <value>The name of the family.</value>
    public virtual string ᜁ()
    {
        return familyName;
    }

    string abh.ᜆ()
    {
        return this.ᜁ();
    }

    /// <summary>
    /// Sets the name of the font family.
    /// </summary>
    public virtual void ᜄ(string value)
    {
        familyName = value;
        if (ᜎ().ᜂ() != null && familyName != null)
        {
            ᜎ().ᜂ().ᜀ(kr.NameID.FullFontName, familyName);
            ᜎ().ᜂ().ᜀ(kr.NameID.PostscriptName, familyName.Replace(" ", ""));
        }
    }

    /// <summary>
    /// Gets the metrics encoding.
    /// </summary>
    public virtual sprᠼ ᜅ()
    {
        if (metricsEncoding == null)
        {
            lock (metricsEncodingLock)
            {
                if (metricsEncoding == null)
                {
                    metricsEncoding = new sprᠼ(ᜁ());
                }
            }
        }
        return metricsEncoding;
    }

    sprᠼ abh.ᜇ()
    {
        return this.ᜅ();
    }

    /// <summary>
    /// Sets the metrics encoding.
    /// </summary>
    public virtual void ᜀ(sprᠼ value)
    {
        metricsEncoding = value;
    }

    /// <summary>
    /// Gets the font encoding.
    /// </summary>
    public virtual sprᠼ ᜋ()
    {
        if (fontEncoding == null)
        {
            lock (fontEncodingLock)
            {
                if (fontEncoding == null)
                {
                    fontEncoding = new sprᠼ(ᜁ());
                }
            }
        }
        return fontEncoding;
    }

    sprᠼ abh.ᜈ()
    {
        return this.ᜋ();
    }

    /// <summary>
    /// Sets the font encoding.
    /// </summary>
    public virtual void ᜁ(sprᠼ value)
    {
        fontEncoding = value;
    }

    /// <summary>
    /// Gets the font mapping.
    /// </summary>
    /// <value>The font mapping.</value>
    public virtual ahu ᜑ()
    {
        return fontMapping;
    }

    ahu abh.ᜉ()
    {
        return this.ᜑ();
    }

    /// <summary>
    /// Gets the width table, creating it on first use.
    /// </summary>
    public virtual qp ᜍ()
    {
        if (widthTable == null)
        {
            widthTable = new bot(ᜎ());
        }
        return widthTable;
    }

    qp abh.ᜊ()
    {
        return this.ᜍ();
    }

    /// <summary>
    /// Gets the character to glyph mapper.
    /// </summary>
    public virtual pw ᜆ()
    {
        return charMapper;
    }

    pw abh.ᜋ()
    {
        return this.ᜆ();
    }

    /// <summary>
    /// Gets the glyph code of the specified glyph.
    /// </summary>
    /// <param name="glyph">The glyph.</param>
    /// <returns>The glyph code, or 0 when it cannot be resolved.</returns>
    internal int ᜁ(sprᨼ glyph)
    {
        bbb indexGlyph = glyph as bbb;
        if (indexGlyph != null)
        {
            return indexGlyph.ᜂ();
        }
        if (ᜎ().ᜎ() == null)
        {
            return 0;
        }
        abs namedGlyph = glyph as abs;
        if (namedGlyph == null)
        {
            return 0;
        }
        return ᜎ().ᜎ().ᜀ(namedGlyph.ᜂ());
    }

    /// <summary>
    /// Adds the glyph to the font.
    /// </summary>
    /// <param name="id">The glyph.</param>
    /// <returns>The glyph index.</returns>
    public ushort ᜀ(sprᢙ id)
    {
        if (id is spr᠙)
        {
            foreach (spr᳧ component in ((spr᠙)id).ᜁ())
            {
                ᜀ(component.ᜁ());
            }
        }
        if (ᜎ().ᜊ().ᜂ(id))
        {
            return ᜎ().ᜊ().ᜁ(id);
        }
        if (ᜎ().ᜊ() == null)
        {
            return 0;
        }
        ushort index = ᜎ().ᜇ().ᜁ();
        byte[] buffer;
        ᜎ().ᜊ().ᜀ(id, out buffer);
        if (ᜎ().ᜏ().ᜀ().ᜀ() == 0)
        {
            ᜎ().ᜏ().ᜀ().ᜁ(0);
        }
        uint offset = ᜎ().ᜏ().ᜀ().ᜀ(ᜎ().ᜏ().ᜀ().ᜀ() - 1);
        ᜎ().ᜏ().ᜀ().ᜀ((uint)(offset + buffer.Length));
        sprᳳ loc = ᜎ().ᜅ();
        loc.ᜀ((ushort)(loc.ᜃ() + 1));
        ᜎ().ᜈ().ᜁ().ᜀ(new bou.bov((ushort)id.ᜃ(), (short)id.ᜈ()));
        sprᳶ maxp = ᜎ().ᜇ() ;
        maxp.ᜀ((ushort)(maxp.ᜁ() + 1));

        return index;
    }

    /// <summary>
    /// Lookups the glyph.
    /// </summary>
    /// <param name="glyph">The glyph.</param>
    /// <returns>The glyph metrics, or null.</returns>
    public virtual sprᢙ ᜀ(sprᨼ glyph)
    {
        sprᢙ result = null;
        bbb indexGlyph = glyph as bbb;
        if (indexGlyph != null)
        {
            result = ᜀ(indexGlyph.ᜂ());
        }
        else
        {
            abs namedGlyph = glyph as abs;
            if (namedGlyph != null)
            {
                result = ᜂ(namedGlyph.ᜂ());
            }
        }
        return result;
    }

    /// <summary>
    /// Gets the glyph by name.
    /// </summary>
    /// <param name="name">The glyph name.</param>
    /// <returns>The glyph, or null.</returns>
    public sprᢙ ᜂ(string name)
    {
        sprᢙ result = null;
        if (ᜊ() != null)
        {
            result = ((bug)ᜊ()).ᜂ(name);
        }
        else if (ᜎ().ᜎ() != null)
        {
            int code = ᜎ().ᜎ().ᜀ(name);
            result = ᜀ(code);
        }
        return result;
    }

    /// <summary>
    /// Gets the glyph by code.
    /// </summary>
    /// <param name="count">The glyph code.</param>
    /// <returns>The glyph.</returns>
    public sprᢙ ᜀ(int count)
    {
        sprᢙ hMetric = null;
        if (ᜊ() == null)
        {
            hMetric = ᜎ().ᜊ().ᜁ(count) ;
        }
        else
        {
            hMetric = ((bug)ᜊ()).ᜀ(count) ;
        }
        return hMetric;
    }

    /// <summary>
    /// Gets all glyphs of the font mapping.
    /// </summary>
    sprᨼ[] abh.ᜌ()
    {
        sprᨼ[] glyphs = new sprᨼ[ᜑ().ᜁ()];
        int count = 0;
        for (int segCount = 0; segCount < ᜑ().ᜁ(); segCount++)
        {
            glyphs[count] = new bbb(segCount);
            count++;
        }
        return glyphs;
    }

    /// <summary>
    /// Gets the supported glyph id type.
    /// </summary>
    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum ᜏ()
    {
        return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
    }

    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum abh.ᜍ()
    {
        return this.ᜏ();
    }

    /// <summary>
    /// Gets the font table.
    /// </summary>
    aht abh.ᜎ()
    {
        return fontTable;
    }

    /// <summary>
    /// Gets the advance width of specified text.
    /// </summary>
    /// <param name="text">The string to measure.</param>
    /// <param name="size">The font size.</param>
    /// <returns>
    /// The advance width.
    /// </returns>
    public double ᜀ(string text, double size)
    {
        double width = 0d;
        if (ᜎ().ᜐ() != null)
        {
            for (int count = 0; count < text.Length; count++)
            {
                sprᨼ loc = ᜆ().ᜁ(text[count]);
                if (loc == null)
                {
                    continue;
                }
                sprᢙ hMetric = ᜀ(loc);
                if (hMetric != null)
                {
                    width += hMetric.ᜃ() / hMetric.ᜄ() * 1000d;
                }
            }
        }
        return width * size / 1000d;
    }

    /// <summary>
    /// Measures the glyph.
    /// </summary>
    /// <param name="glyph">The glyph in the current font.</param>
    /// <param name="result">The measuring result.</param>
    public virtual void ᜀ(sprᨼ glyph, sprⅼ result)
    {
        bbb indexGlyph = glyph as bbb;
        if (indexGlyph != null)
        {
            ᜀ(indexGlyph.ᜂ(), result);
            return;
        }
        abs namedGlyph = glyph as abs;
        if (namedGlyph != null)
        {
            ᜀ(namedGlyph.ᜂ(), result);
        }
    }

    /// <summary>
    /// Measures the glyph with correponding glyph name.
    /// </summary>
    /// <param name="A_0">The glyph name in the current font.</param>
    /// <param name="A_1">The measuring result.</param>
    public void ᜀ(string A_0, sprⅼ A_1)
    {
        if (ᜊ() != null)
        {
            throw new NotImplementedException("Database not supported.");
        }
        if (ᜎ().ᜎ() == null)
        {
            return;
        }
        int c = ᜎ().ᜎ().ᜀ(A_0);
        ᜀ(c, A_1);
    }

    /// <summary>
    /// Measures the glyph with correponding glyph code.
    /// </summary>
    /// <param name="A_0">The glyph code in the current font.</param>
    /// <param name="A_1">The measuring result.</param>
    public void ᜀ(int A_0, sprⅼ A_1)
    {
        int loc = 8;
        if (ᜊ() != null)
        {
            throw new NotImplementedException(LanvoDex.Actions.PdfNamedAction.b("\u0008\u0003\u0017,>v\u0013F$5:A_H7pY~ag\\\u001d\u001ck_bM6Px6\u0015ˋQ\u001a5\u000csAq\u001c.֬J#\"i$>t\\`~h\u001c\u0013ρk>Xc&5v,\u0002qƥ\u000e.R%yl::Ө\u0010&2f*\u001c7<0>\u000es_w\\l~Y\u0011\u0019&[y_'s\u001a\u08ff3\u0007\u001c ,\u0002qƥ\u000e.R%yl::Ө\u0003G \u0013S%[y_'sɅ\u0015#sD~מ\u0013&Ǜm\\c{D\u001c\u0014ˢ;U\"\u0018\u001fmA\u001e \u000fРie\\&\u007fj\u000f +2c?ӛ", loc));
        }
        ᜎ().ᜊ().ᜀ(A_0, A_1);
    }
    #endregion

    #region Named Lookup Initialization
    /// <summary>
    /// Initializes the named lookup font once.
    /// </summary>
    private void InitializeNamedLookup()
    {
        if (namedLookupInitialized)
        {
            return;
        }
        lock (lookupLock)
        {
            if (namedLookupInitialized)
            {
                return;
            }
            if (ᜎ().ᜃ() != null && ᜎ().ᜃ().ᜀ() != null)
            {
                namedLookup = bue.ᜀ().ᜃ().ᜀ((amy)qk.ᜀ(), ᜎ().ᜃ().ᜀ()) ;
            }
            namedLookupInitialized = true;
        }
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Judges the font style.
    /// </summary>
    /// <param name="subfamily">The subfamily.</param>
    /// <returns>The font style.</returns>
    private LanvoDex.General.Paper.Font.Common.FontStyle JudgeFontStyle(string subfamily)
    {
        LanvoDex.General.Paper.Font.Common.FontStyle fStyle = 0;
        int f_0 = 11;
        if (subfamily != null)
        {
            string gl = subfamily.ToLower();
            if (gl.IndexOf(LanvoDex.Actions.PdfNamedAction.b("\u0008\u0003\u0017-?w\u0019N2#\u001c~Q7pY~ag\\\u001d\u001ck[n_%Y;1b:Ó\u0019\u0007s-|`#=i3?@:գ9N~", f_0)) != -1)
            {
                fStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
            if (gl.IndexOf(LanvoDex.Actions.PdfNamedAction.b("\u0008\u0003\u0017-?w\u0019N2#\u001c~Q7pY~ag\\\u001d\u001ck[n_%Y;1b:Ó\u0019\u0007s-|`#=i3?@:գ9N´", f_0)) != -1)
            {
                fStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }
        }
        if (fStyle == 0)
        {
            fStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }
        return fStyle;
    }
    #endregion
}
