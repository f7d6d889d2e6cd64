/*
 * Turns the value tokens of a border-image-width declaration into a BorderImageWidths value, which
 * reads the four edge widths itself. The private constructor and CreateParser let the base class
 * make fresh instances, and CreateDefault wraps the default value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageWidthParser : PropertyBase2<BorderImageWidths>
{
    internal BorderImageWidthParser(CssToken declarationName, IList<CssToken> values)
        : base(PropertyType.BorderImageWidth, declarationName, values)
    {
    }

    internal BorderImageWidthParser(BorderImageWidths initialValue)
        : base(PropertyType.BorderImageWidth, initialValue)
    {
    }

    private BorderImageWidthParser()
    {
    }

    internal override BorderImageWidths CreateValue(IList<CssToken> valueTokens)
    {
        // Checked here because the BorderImageWidths constructor reads valueTokens[0] first, so an
        // empty list would fail there without pointing at the declaration name.
        if (valueTokens.Count == 0)
        {
            throw new CssParseException(GetNameToken());
        }

        return new BorderImageWidths(valueTokens);
    }

    protected override PropertyBase2<BorderImageWidths> CreateParser()
    {
        return new BorderImageWidthParser();
    }

    public static BorderImageWidthParser CreateDefault()
    {
        return new BorderImageWidthParser(BorderImageWidths.CreateDefault());
    }
}
