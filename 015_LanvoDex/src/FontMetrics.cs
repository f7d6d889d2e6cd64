using System.Drawing;
using System;

internal class FontMetrics
{
    public const float ItalicAngle = 0.34906587f;

    private bool wasUnitChanged;
    private readonly FontDescriptor fontStructElements;
    private float size;
    private readonly FontStyle style;

    private float m_ascent;

    private float m_descent;

    private float m_leading;

    #region internal propertyes

    /// <summary>
    /// Initializes a new instance of the <see cref="FontMetrics"/> class.
    /// </summary>
    /// <param name="size">The size.</param>
    /// <param name="style">The style.</param>
    /// <param name="elements">The elements.</param>
    public FontMetrics(float size, FontStyle style, FontDescriptor elements)
    {
        if (elements == null)
        {
            throw new ArgumentNullException("elements");
        }

        fontStructElements = elements;
        this.size = size;
        this.style = style;
        m_ascent = fontStructElements.ScaleWidth(fontStructElements.Ascent, this.size);
        m_descent = fontStructElements.ScaleWidth(fontStructElements.Descent, this.size);
        m_leading = fontStructElements.ScaleWidth(fontStructElements.Leading, this.size);
    }

    /// <summary>
    /// Changes the current unit of measurement to the Graphics Unit of measurement.
    /// </summary>
    /// <param name="unitToPdfRatio">Unit's to Pdf ratio.</param>
    public void Scale(float unitToPdfRatio)
    {
        this.size *= unitToPdfRatio;
        this.m_ascent *= unitToPdfRatio;
        this.m_descent *= unitToPdfRatio;
        this.m_leading *= unitToPdfRatio;
        wasUnitChanged = true;
    }

    /// <summary>
    /// Gets the base font.
    /// </summary>
    /// <returns>Instance of <see cref="FontDescriptor"/> class.</returns>
    public FontDescriptor Typeface
    {
        get
        {
            return this.fontStructElements;
        }
    }

    /// <summary>
    /// Determines if unit of measurement has changed.
    /// </summary>
    /// <returns>Flag, specifyiing whether unit of measurement has changed.</returns>
    public bool IsScaled
    {
        get
        {
            return wasUnitChanged;
        }
    }

    /// <summary>
    /// Gets the font style.
    /// </summary>
    public FontStyle Style
    {
        get
        {
            return style;
        }
    }

    /// <summary>
    /// Determines if font is bold.
    /// </summary>
    /// <returns>Flag, specifyiing whether font is bold.</returns>
    public bool IsBold
    {
        get
        {
            return (style & FontStyle.Bold) != 0;
        }
    }

    /// <summary>
    /// Determines if font is italic.
    /// </summary>
    /// <returns>Flag, specifyiing whether font is italic.</returns>
    public bool IsItalic
    {
        get
        {
            return (style & FontStyle.Italic) != 0;
        }
    }

    /// <summary>
    /// Determines if bold has to be simulated because the font itself is not bold.
    /// </summary>
    public bool NeedsSyntheticBold
    {
        get
        {
            if (IsBold)
            {
                return !this.fontStructElements.IsBold;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Determines if italic has to be simulated because the font itself is not italic.
    /// </summary>
    public bool NeedsSyntheticItalic
    {
        get
        {
            if (IsItalic)
            {
                return !this.fontStructElements.IsItalic;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Gets the font's family name.
    /// </summary>
    public string FontName
    {
        get
        {
            return this.fontStructElements.FamilyName;
        }
    }

    /// <summary>
    /// Gets font's size.
    /// </summary>
    /// <returns>Font's size.</returns>
    public float Size
    {
        get
        {
            return size;
        }
        set
        {
            this.size = value;
        }
    }


    /// <summary>
    /// Gets font's ascent.
    /// </summary>
    /// <returns>Font's ascent.</returns>
    public float Ascent
    {
        get
        {
            return this.m_ascent;
        }
    }

    /// <summary>
    /// Gets font's descent.
    /// </summary>
    /// <returns>Font's descent.</returns>
    public float Descent
    {
        get
        {
            return this.m_descent;
        }
    }

    /// <summary>
    /// Gets font's height.
    /// </summary>
    /// <returns>Font's height.</returns>
    public float Height
    {
        get
        {
            return this.m_ascent + this.m_descent;
        }
    }

    /// <summary>
    /// Gets font's rounded ascent.
    /// </summary>
    public int RoundedAscent
    {
        get
        {
            return UnitConverter.ThousandthsRounded(this.m_ascent);
        }
    }

    /// <summary>
    /// Gets font's rounded descent.
    /// </summary>
    public int RoundedDescent
    {
        get
        {
            return UnitConverter.ThousandthsRounded(this.m_descent);
        }
    }

    /// <summary>
    /// Gets the rounded line height.
    /// </summary>
    public int LineHeight
    {
        get
        {
            return RoundedAscent + RoundedDescent;
        }
    }

    /// <summary>
    /// Gets line gap.
    /// </summary>
    /// <returns>Line gap.</returns>
    public int LeadingDifference
    {
        get
        {
            return RoundedCapHeight - LineHeight;
        }
    }

    /// <summary>
    /// Gets the rounded cap height.
    /// </summary>
    public int RoundedCapHeight
    {
        get
        {
            return UnitConverter.ThousandthsRounded(this.m_leading);
        }
    }

    /// <summary>
    /// Gets the cap height.
    /// </summary>
    public float CapHeight
    {
        get
        {
            return this.m_leading;
        }
    }
    #endregion

    #region  internal methods

    /// <summary>
    /// Gets width of letter.
    /// </summary>
    /// <param name="code">Code of the letter.</param>
    /// <returns>Width of letter.</returns>
    public float GlyphAdvance(int code)
    {
        return this.fontStructElements.ScaleWidth(code, this.size);
    }

    /// <summary>
    /// Gets width of string.
    /// </summary>
    /// <param name="text">String, specifying text.</param>
    /// <returns>Width of string.</returns>
    public float MeasureWidth(string text)
    {
        return this.fontStructElements.MeasureString(text, this.size);
    }

    public SizeF MeasureSize(string text)
    {
        return new SizeF(MeasureWidth(text), this.Height);
    }

    /// <summary>
    /// Gets width of letter taking account of it's font.
    /// </summary>
    /// <param name="value">Code of the letter.</param>
    /// <returns>Scaled width of letter.</returns>
    public int RoundedGlyphAdvance(int value)
    {
        return UnitConverter.ThousandthsRounded(GlyphAdvance(value));
    }

    /// <summary>
    /// Gets width of string taking account of it's font.
    /// </summary>
    /// <param name="value">String, specifying value.</param>
    /// <returns>Scaled width of string.</returns>
    public int MeasureRoundedWidth(string value)
    {
        return UnitConverter.ThousandthsRounded(MeasureWidth(value));
    }

    /// <summary>
    /// Determines if the font name is the symbol font name.
    /// </summary>
    /// <param name="text">String, specifying the font name.</param>
    /// <returns>Flag if the name is the symbol font name.</returns>
    public static bool IsSymbolFontName(string text)
    {
        return DataUtilities.AreEqual(text, "SymbolFontName");
    }

    /// <summary>
    /// Gets the kerning between two letters.
    /// </summary>
    /// <param name="first">Code of the first letter.</param>
    /// <param name="second">Code of the second letter.</param>
    /// <returns>Scaled kerning value.</returns>
    public float KerningAdjustment(int first, int second)
    {
        return this.fontStructElements.GetKerningScaled(first, second, this.size);
    }
    #endregion
}
