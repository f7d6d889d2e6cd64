/*
 * Parses a range media-feature value as a CssLength for the generic CssRangeMinMax base; both
 * internal constructors that take a value register the instance under PropertyType.MaxWidth.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class CssRangeMinMaxWidth : CssRangeMinMax<CssLength>
{
    internal CssRangeMinMaxWidth(CssTokenReader A_0, IList<CssTokenReader> A_1)
        : base(PropertyType.MaxWidth, A_0, A_1)
    {
    }

    internal CssRangeMinMaxWidth(CssLength A_0)
        : base(PropertyType.MaxWidth, A_0)
    {
    }

    private CssRangeMinMaxWidth()
    {
    }

    /// <summary>
    /// A token whose type is KeywordNone yields a CssLength with no unit; any other token must
    /// convert to a CssUnit, or a ParseException naming that token is thrown.
    /// </summary>
    internal override CssLength ᜀ(IList<CssTokenReader> A_0)
    {
        CssLengthParser cssLengthParser = new CssLengthParser(ᜊ(), A_0);
        cssLengthParser.ᜀ();
        ((RangeMediaFeature)this).ᜀ(cssLengthParser.ᜁ());
        TokenType tokenType = cssLengthParser.ᜂ().ᜅ();
        if (tokenType == TokenType.KeywordNone)
        {
            return new CssLength(cssLengthParser.ᜂ());
        }
        CssUnit unit;
        if (new CssUnitConverter().ᜀ(cssLengthParser.ᜂ(), out unit))
        {
            return new CssLength(cssLengthParser.ᜂ(), unit);
        }
        throw new ParseException(cssLengthParser.ᜂ());
    }

    protected override CssRangeMinMax<CssLength> ᜀ()
    {
        return new CssRangeMinMaxWidth();
    }

    public static CssRangeMinMaxWidth ᜁ()
    {
        return new CssRangeMinMaxWidth(CssLength.ᜁ());
    }
}
