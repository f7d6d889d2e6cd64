/*
 * A DocumentFont variant that takes its name, family, full name and style from its Caption2
 * metrics rather than from Type1 font data. Reading the font data and the glyph lookup members
 * throws FontParseException4, and SetFontData discards its argument. Transform returns an
 * EncodingProvider instead of the base reader. The base MeasureWidth detects this type and
 * measures from metrics, so it avoids the throwing glyph path.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class ReadOnlyFont : DocumentFont, ITextRun
{
    private EncodingProvider encodingProvider;

    internal ReadOnlyFont(NamePair2 encoding)
        : base(encoding)
    {
        this.encodingProvider = new EncodingProvider(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Type1FontData FontData()
    {
        throw new FontParseException4(PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Ignores the argument, so the font data built by the base constructor stays in place.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetFontData(Type1FontData fontData)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CharMapBase Glyph()
    {
        return base.Glyph();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.String Family()
    {
        return ((Caption2)this.Metrics()).GetName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.String Name()
    {
        return ((Caption2)this.Metrics()).GetCaption();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.String Text()
    {
        return ((Caption2)this.Metrics()).GetDescription();
    }

    /// <summary>
    /// Declared virtual, not override, so it hides DocumentFont.Style: only calls made through a
    /// ReadOnlyFont reference reach it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontStyle Style()
    {
        return this.ComputeStyle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override FontEncoding2 Transform()
    {
        return this.encodingProvider;
    }

    public override GlyphPage GetGlyph(System.String name)
    {
        throw new FontParseException4(PdfNamedAction.b("", 6));
    }

    public override GlyphPage FindGlyph(ValueBase glyphId)
    {
        throw new FontParseException4(PdfNamedAction.b("", 18));
    }

    public override ValueBase[] GetChars()
    {
        throw new FontParseException4(PdfNamedAction.b("", 11));
    }

    /// <summary>
    /// Follows the base style rule but reads the description and width from the metrics. A nonzero
    /// width sets Italic, and a null description yields Regular whatever the width.
    /// </summary>
    private FontStyle ComputeStyle()
    {
        FontStyle result = default;
        System.String description = ((Caption2)this.Metrics()).GetDescription();
        System.Double width = ((Caption2)this.Metrics()).GetWidth();
        if (description != null)
        {
            System.String lowered = description.ToLower();
            if (lowered.IndexOf(PdfNamedAction.b("", 0)) != -1)
            {
                result |= FontStyle.Bold;
            }

            if (width != 0
                || lowered.IndexOf(PdfNamedAction.b("", 0)) != -1
                || lowered.IndexOf(PdfNamedAction.b("", 0)) != -1)
            {
                result |= FontStyle.Italic;
            }
        }

        if (result == default(FontStyle))
        {
            result = FontStyle.Regular;
        }

        return result;
    }
}
