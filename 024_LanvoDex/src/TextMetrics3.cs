/*
 * Holds font metrics stored in thousandths of the font size and converts them to sizes for a given
 * string format; Clone copies every field and duplicates Widths.
 */
using System;

internal class TextMetrics3 : ICloneable
{
    #region Constructors
    
    public TextMetrics3()
    {
    }
    
    #endregion 
    
    #region Methods

    public float GetAscent(LanvoDex.Graphics.PdfStringFormat format)
    {
        return (this.AscentUnits * 0.001f) * this.GetScaleFactor(format);
    }

    public float GetDescent(LanvoDex.Graphics.PdfStringFormat format)
    {
        return (this.DescentUnits * 0.001f) * this.GetScaleFactor(format);
    }

    public float GetLeading(LanvoDex.Graphics.PdfStringFormat format)
    {
        return (this.LeadingUnits * 0.001f) * this.GetScaleFactor(format);
    }

    /// <summary>
    /// Descent counts as an absolute value: AscentUnits 900, DescentUnits -200, LeadingUnits 0 and
    /// scale 10 give 9 + 2 + 0 = 11.
    /// </summary>
    public float GetLineHeight(LanvoDex.Graphics.PdfStringFormat format)
    {
        float v = 0.0f;
        v += this.GetAscent(format);
        v += Math.Abs(this.GetDescent(format));
        return v + this.GetLeading(format);
    }

    /// <summary>
    /// Divides FontSize by the subscript or superscript scale for those formats; a null format or
    /// any other value keeps FontSize, so FontSize 12 with SubscriptScale 1.5 gives 8.
    /// </summary>
    public float GetScaleFactor(LanvoDex.Graphics.PdfStringFormat format)
    {
        float v = this.FontSize;
        if (format != null)
        {
            LanvoDex.Graphics.PdfSubSuperScript subSuperScript = format.SubSuperScript;
            switch (subSuperScript)
            {
                case LanvoDex.Graphics.PdfSubSuperScript.SubScript:
                    v /= this.SubscriptScale;
                    break;

                case LanvoDex.Graphics.PdfSubSuperScript.SuperScript:
                    v /= this.SuperscriptScale;
                    break;
            }
        }
        return v;
    }

    #endregion 

    #region Properties

    public ArraySequence Widths
    {
        get
        {
            return this.widths;
        }
        
        set
        {
            this.widths = value;
        }
    }
    #endregion 

    #region Methods (instance)

    /// <summary>
    /// Widths must be set, since Duplicate is called on it; the copy gets the sequence Duplicate
    /// returns instead of sharing the original.
    /// </summary>
    public object Clone()
    {
        TextMetrics3 copy = (TextMetrics3)this.MemberwiseClone();
        copy.Widths = this.Widths.Duplicate();
        return copy;
    }
    #endregion 
    
    #region Fields

    private ArraySequence widths;

    /// <summary>
    /// AscentUnits and DescentUnits are thousandths; the getters multiply them by 0.001 and the
    /// scale factor.
    /// </summary>
    public float AscentUnits, DescentUnits, FontSize, LineGap, SubscriptScale, SuperscriptScale;

    public bool IsBold;

    public int GlyphCount, Flags, LeadingUnits;
    public short StyleFlags, WeightClass;

    public string FontName, PostScriptName;
    internal string FullName;
    
    #endregion
}
