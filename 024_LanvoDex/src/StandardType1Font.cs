/*
 * A Type1Font variant that takes its names and style from the glyph set rather than from parsed
 * font metrics. The base class lazily creates the glyph set behind IPdfFont.GlyphSet, and it is
 * always a StandardGlyphSet, so the casts here hold. Outline access through FontInfo, GetRun and
 * GlyphKeys throws FontNotSupportedException. MeasureWidth in the base detects this type and reads
 * widths from the glyph set instead.
 */
using System;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Represents a Type 1 font whose glyphs come from a standard glyph set.
/// </summary>
internal class StandardType1Font : Type1Font, IPdfFont
{
    private FontResources standardMapper;

    /// <summary>
    /// Initializes a new instance of the <see cref="StandardType1Font"/> class.
    /// </summary>
    internal StandardType1Font(FontContext context) : base(context)
    {
        standardMapper = new StandardFontResources(this);
    }

    internal override FontMetrics FontInfo
    {
        // The base constructor writes its fontInfo field directly, so construction does not hit
        // this throw, but any code reading FontInfo through this property does.
        get { throw new FontNotSupportedException(""); }
        set { }
    }

    public override FontEncoding GlyphTable
    {
        get { return base.GlyphTable; }
    }

    public override string Name
    {
        get { return ((StandardGlyphSet)((IPdfFont)this).GlyphSet).FullName; }
    }

    public override string FamilyName
    {
        get { return ((StandardGlyphSet)((IPdfFont)this).GlyphSet).FamilyName; }
    }

    public override string BaseFontName
    {
        get { return ((StandardGlyphSet)((IPdfFont)this).GlyphSet).FontName; }
    }

    /// <summary>
    /// This hides the base Style rather than overriding it, so only calls through a
    /// StandardType1Font reference reach this DetectStyle.
    /// </summary>
    public new virtual FontStyle Style
    {
        get { return DetectStyle(); }
    }

    public override FontResources GlyphMapper
    {
        get { return standardMapper; }
    }

    public override FontSettings GetRun(string name)
    {
        throw new FontNotSupportedException("");
    }

    public override FontSettings GetRun(CharacterCode code)
    {
        throw new FontNotSupportedException("");
    }

    public override CharacterCode[] GlyphKeys()
    {
        throw new FontNotSupportedException("");
    }

    /// <summary>
    /// A nonzero ItalicAngle, such as -12, sets Italic whatever the name holds.
    /// </summary>
    private FontStyle DetectStyle()
    {
        FontStyle result = default(FontStyle);
        string fontName = ((StandardGlyphSet)((IPdfFont)this).GlyphSet).FontName;
        double italicAngle = ((StandardGlyphSet)((IPdfFont)this).GlyphSet).ItalicAngle;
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

        // A null FontName or no matching flag leaves the zero value, which becomes Regular.
        if (result == default(FontStyle))
            result = FontStyle.Regular;

        return result;
    }
}
