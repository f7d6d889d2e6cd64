using System;
using System.Text;
using System.Windows.Forms;

using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// This class represents all types of opentype fonts in PDF
/// </summary>
internal class OpenTypeFont : PageFontBase, IFontFace
{
    private ListCountSource cidDescriptor;

    internal OpenTypeFont(EmbeddedFontFile file):base(file)
    {
        cidDescriptor = new ListCountSource(this);
    }

    #region Font program

    internal override FontProgram Glyphs
    {
        get
        {
            throw new UnsupportedFontException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
        }
        set
        {
            //not support this
        }
    }

    #endregion



    #region IFontFace implementations

    /// <summary>
    /// This property represents the ﬀont name that is selected
    /// according to PDF Reference(ﬀont dictionary's entry BaseFont provides the ﬀont name)
    /// </summary>
    override public string PostScriptName
    {
        get
        {
            return ((FontMetricsReader)GetMetrics).PostScriptName;
        }
    }


    /// <summary>
    /// This property represents the complete ﬀont name
    /// </summary>
    override public string FamilyName
    {
        get
        {
            return ((FontMetricsReader)GetMetrics).FullName;
        }
    }

    override public string Style
    {
        get
        {
            return ((FontMetricsReader)GetMetrics).FamilyName;
        }
    }

    /// <summary>
    /// This property represents the font Style 
    /// </summary>
    public new virtual FontStyle FullName
    {
        get { return DetectFontStyle(); }
    }

    FontStyle IFontFace.Style
    {
        get { return FullName; }
    }

    #endregion

    #region Unsupported glyph access
    public override GlyphOutline GetGlyph(string glyphName)
    {
        throw new UnsupportedFontException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
    }

    public override GlyphOutline GetGlyph(EquatableKey key)
    {
        throw new UnsupportedFontException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
    }

    public override EquatableKey[] Encoding()
    {
        throw new UnsupportedFontException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
    }

    #endregion



    #region  only used by Opentype

    public override IEncoding Descent
    {
        get { return cidDescriptor; }
    }
    
    override public GlyphEncodingBase Ascent
    {
        get
        {
            return base.Ascent;
        }
    }

    #endregion

    #region private method

    /// <summary>
    /// This function is used to get the font style according to the ﬀont name and the italic angle.
    /// If neither of them indicates a style, the ﬀont style will be "regular".
    /// </summary>
    private LanvoDex.General.Paper.Font.Common.FontStyle DetectFontStyle()
    {
        FontStyle outFontStyle = 0;
        string tempFontName = ((FontMetricsReader)GetMetrics).FamilyName;
        double tempAngle = ((FontMetricsReader)GetMetrics).ItalicAngle;
        if (tempFontName != null)
        {
            string lowerFontName = tempFontName.ToLower();
            if (lowerFontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 15)) != -1)
            {
                outFontStyle |= FontStyle.Bold;
            }

            if (tempAngle != 0 ||
                lowerFontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 15)) != -1 ||
                lowerFontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 15)) != -1)
            {
                outFontStyle |= FontStyle.Italic;
            }
        }

        if (outFontStyle == 0)
        {
            outFontStyle = FontStyle.Regular;
        }

        return outFontStyle;
    }
    #endregion
}
