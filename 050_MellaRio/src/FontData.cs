using System;

/// <summary>
/// Font settings for header and footer text, turned into a drawing font by ToFont.
/// </summary>
internal class FontData : ICloneable
{
    private string fontName;
    private System.Drawing.FontStyle fontStyle;
    private float fontSize;
    private byte? charSet;
    private MellaRio.FontUnderlineType underline;
    private bool isEnabled;
    private System.Drawing.Color foreColor;
    private bool isVisible;
    private bool isAutoSized;

    #region Property

    internal string GetFontName()
    {
        return fontName;
    }

    internal void SetFontName(string value)
    {
        fontName = value;
    }

    internal System.Drawing.FontStyle GetStyle()
    {
        return fontStyle;
    }

    internal void SetStyle(System.Drawing.FontStyle value)
    {
        fontStyle = value;
    }

    internal float GetSize()
    {
        return fontSize;
    }

    internal void SetSize(float value)
    {
        fontSize = value;
    }

    internal byte? GetCharSet()
    {
        return charSet;
    }

    internal void SetCharSet(byte? value)
    {
        charSet = value;
    }

    internal MellaRio.FontUnderlineType GetUnderlineType()
    {
        return underline;
    }

    internal void SetUnderlineType(MellaRio.FontUnderlineType value)
    {
        underline = value;
    }

    internal bool GetIsEnabled()
    {
        return isEnabled;
    }

    internal void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    internal System.Drawing.Color GetColor()
    {
        return foreColor;
    }

    internal void SetColor(System.Drawing.Color value)
    {
        foreColor = value;
    }

    internal bool GetIsVisible()
    {
        return isVisible;
    }

    internal void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    internal bool GetIsAutoSized()
    {
        return isAutoSized;
    }

    internal void SetIsAutoSized(bool value)
    {
        isAutoSized = value;
    }
    #endregion

    /// <summary>
    /// Shallow copy; every field is a value or an immutable string, so the duplicate is
    /// independent.
    /// </summary>
    object ICloneable.Clone()
    {
        return this.MemberwiseClone();
    }

    internal FontData Duplicate()
    {
        return (FontData)((ICloneable)this).Clone();
    }

    private static System.Drawing.FontStyle GetFontStyle(MellaRio.Core.IFont theFont)
    {
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        if (theFont.IsBold)
        {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (theFont.IsItalic)
        {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (theFont.IsStrikethrough)
        {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        return style;
    }

    /// <summary>
    /// Converting to float can lose precision for sizes with many decimal digits.
    /// </summary>
    private static float GetFontSize(double nSize)
    {
        return Convert.ToSingle(nSize);
    }

#if MELLARIO_FONTDATA_UNUSED // called by no file (ToFont reads the instance GetCharSet); MellaRio.ExcelFont is held nowhere
    /// <summary>
    /// Gives null when the internal font is not an XlsFont, so ToFont then uses the constructor
    /// without a character set.
    /// </summary>
    private static byte? GetCharSet(MellaRio.ExcelFont theFont)
    {
        MellaRio.Core.Spreadsheet.XlsFont internalFont = theFont.InternalFont as MellaRio.Core.Spreadsheet.XlsFont;
        if (internalFont != null)
        {
            return internalFont.CharSet;
        }
        return null;
    }
#endif

    internal System.Drawing.Font ToFont()
    {
        System.Drawing.FontStyle newStyle = this.GetStyle();
        // Underline lives in a separate setting, so it is merged into the style only here.
        if (this.GetUnderlineType() != MellaRio.FontUnderlineType.None)
        {
            newStyle |= System.Drawing.FontStyle.Underline;
        }

        try
        {
            using (System.Drawing.FontFamily family = new System.Drawing.FontFamily(this.GetFontName()))
            // Only a plain Regular request is remapped; a family with only a bold face, for
            // example, gets Bold so the Font constructor below does not fail on an unavailable
            // style.
            if ((newStyle == System.Drawing.FontStyle.Regular) &&
                !family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
            {
                if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
                {
                    newStyle = System.Drawing.FontStyle.Bold;
                }
                else if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
                {
                    newStyle = System.Drawing.FontStyle.Italic;
                }
                else if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
                {
                    newStyle = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                }
            }
        }
        catch (Exception)
        {
        }

        if (this.GetCharSet() == null)
        {
            return new System.Drawing.Font(this.GetFontName(), this.GetSize(), newStyle, System.Drawing.GraphicsUnit.Point);
        }
        return new System.Drawing.Font(this.GetFontName(), this.GetSize(), newStyle, System.Drawing.GraphicsUnit.Point, this.GetCharSet().Value);
    }
}
