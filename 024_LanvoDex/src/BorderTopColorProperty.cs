/*
 * Holds the CSS border-top-color value as a ColorValue, built either from parsed tokens or
 * straight from a Color or ColorLiteral tagged with the initial token. CreateDefault wraps a
 * ColorLiteral made with its parameterless constructor, and CreateProperty gives the base class an
 * empty instance.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopColorProperty : PropertyBase2<ColorValue>
{
    internal BorderTopColorProperty(CssToken token, IList<CssToken> combinedTokens) : base(PropertyType.BorderTopColor, token, combinedTokens)
    {

    }

    internal BorderTopColorProperty(Color color) : base(PropertyType.BorderTopColor, new ColorValue(CssToken.InitialToken(), color))
    {

    }

    internal BorderTopColorProperty(ColorLiteral value) : base(PropertyType.BorderTopColor, new ColorValue(CssToken.InitialToken(), value))
    {

    }

    private BorderTopColorProperty()
    {

    }

    internal static BorderTopColorProperty CreateDefault()
    {
        return new BorderTopColorProperty(new ColorLiteral());
    }

    protected override PropertyBase2<ColorValue> CreateProperty()
    {
        return new BorderTopColorProperty();
    }
}
