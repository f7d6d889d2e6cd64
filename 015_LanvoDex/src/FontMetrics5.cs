/*
 * Holds the metrics of a font source at one size and style. The constructor converts the source's
 * ascent, descent and line gap into points, and widths are asked of the source on demand at the
 * current size. Rounded values are derived from the stored floats on each read, and Scale rescales
 * the size and the stored metrics together.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class FontMetrics5
{
    #region Fields

    public const float DegreesPerRadianFactor = 0.34906587f;

    bool isScaled;

    readonly FontDocument fontSource;

    float size;

    readonly FontStyle style;

    float ascent;

    float descent;

    float leading;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Throws ArgumentNullException when fontSource is null, and fixes the metrics from the size
    /// passed in.
    /// </summary>
    public FontMetrics5(float size, FontStyle style, FontDocument fontSource)
    {
        if (fontSource == null)
        {
            string paramName = PdfNamedAction.DecodeString("ᨆ຾ଊ㏹㝎敀᩿ցഃ冾୿拇ß", 0x10);
            throw new ArgumentNullException(paramName);
        }
        this.fontSource = fontSource;
        this.size = size;
        this.style = style;
        this.ascent = this.fontSource.ToPoints(this.fontSource.Ascent, this.size);
        this.descent = this.fontSource.ToPoints(this.fontSource.Descent, this.size);
        this.leading = this.fontSource.ToPoints(this.fontSource.LineGap, this.size);
    }

    #endregion Constructors

    #region Properties

    public FontDocument FontSource
    {
        get
        {
            return this.fontSource;
        }
    }

    public bool IsScaled
    {
        get
        {
            return this.isScaled;
        }
    }
    
    public FontStyle Style
    {
        get
        {
            return this.style;
        }
    }
    
    public bool IsBold
    {
        get
        {
            return ((this.style & FontStyle.Bold) != 0);
        }
    }
    
    public bool IsItalic
    {
        get
        {
            return ((this.style & FontStyle.Italic) != 0);
        }
    }
    
    /// <summary>
    /// True only when the requested style has Bold and the source font itself is not bold.
    /// </summary>
    public bool HasUnderline
    {
        get
        {
            if (this.IsBold)
            {
                return !this.fontSource.IsBold;
            }
            return false;
        }
    }
    
    /// <summary>
    /// True only when the requested style has Italic and the source font itself is not italic.
    /// </summary>
    public bool HasStrikeout
    {
        get
        {
            if (this.IsItalic)
            {
                return !this.fontSource.IsItalic;
            }
            return false;
        }
    }

    public string FontName
    {
        get
        {
            return this.fontSource.Name;
        }
    }
    
    public float Size
    {
        get
        {
            return this.size;
        }
        // Setting Size alone affects only later widths, because ascent, descent and leading keep
        // their values until Scale is called.
        set
        {
            this.size = value;
        }
    }
    
    public float Ascent
    {
        get
        {
            return this.ascent;
        }
    }
    
    public float Descent
    {
        get
        {
            return this.descent;
        }
    }
    
    /// <summary>
    /// Leading is not included, only ascent plus descent.
    /// </summary>
    public float LineHeight
    {
        get
        {
            return (this.ascent + this.descent);
        }
    }
    
    public int AscentRounded
    {
        get
        {
            return (MathHelper.RoundToInt(this.ascent));
        }
    }
    
    public int DescentRounded
    {
        get
        {
            return (MathHelper.RoundToInt(this.descent));
        }
    }
    
    public int HeightRounded
    {
        get
        {
            return (this.AscentRounded + this.DescentRounded);
        }
    }
    
    /// <summary>
    /// With ascent, descent and leading rounding to 10, 2 and 14, HeightRounded is 12 and this
    /// returns 2; the result is negative when the rounded leading is below the height.
    /// </summary>
    public int ExternalLeading
    {
        get
        {
            return (this.LeadingRounded - this.HeightRounded);
        }
    }
    
    public int LeadingRounded
    {
        get
        {
            return (MathHelper.RoundToInt(this.leading));
        }
    }

    public float Leading
    {
        get
        {
            return this.leading;
        }
    }
    
    #endregion Properties

    #region Methods

    public float WidthOf(int charCode)
    {
        return this.fontSource.GetWidth(charCode, this.size);
    }

    public float WidthOf(string text)
    {
        return this.fontSource.GetWidth(text, this.size);
    }

    public SizeF MeasureText(string text)
    {
        return new SizeF(this.WidthOf(text), this.LineHeight);
    }

    public int WidthRounded(int charCode)
    {
        return (MathHelper.RoundToInt(this.WidthOf(charCode)));
    }

    public int WidthRounded(string text)
    {
        return (MathHelper.RoundToInt(this.WidthOf(text)));
    }

    /// <summary>
    /// Compares the name with one fixed string through StreamHelper.AreEqual.
    /// </summary>
    public static bool IsValidName(string name)
    {
        int key = 2;
        return StreamHelper.AreEqual(name, PdfNamedAction.DecodeString("㹚ꭾᠧ๱㙌摨᭡ਯ", key));
    }

    public float WidthOf(int firstCharCode, int secondCharCode)
    {
        return this.fontSource.GetWidth(firstCharCode, secondCharCode, this.size);
    }

    /// <summary>
    /// Multiplies the size and the three stored metrics by the same factor and marks the instance
    /// as scaled: size 10 with ascent 8 and factor 1.5 becomes 15 and 12.
    /// </summary>
    public void Scale(float factor)
    {
        this.size = this.size * factor;
        this.ascent = this.ascent * factor;
        this.descent = this.descent * factor;
        this.leading = this.leading * factor;
        this.isScaled = true;
    }

    #endregion Methods
}
