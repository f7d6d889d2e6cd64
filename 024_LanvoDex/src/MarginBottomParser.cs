/*
 * Holds the margin-bottom property as a single CssValue, built from tokens, from a ready value, or
 * through Create, which uses CssValue.nqt() as the default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class MarginBottomParser : CssProperty<CssValue>
{
    internal MarginBottomParser(ComponentValue2 originalToken, IList<ComponentValue2> tokens) : base(PropertyType.MarginBottom, originalToken, tokens)
    {
    }

    internal MarginBottomParser(CssValue value) : base(PropertyType.MarginBottom, value)
    {
    }

    private MarginBottomParser()
    {
    }

    /// <summary>
    /// Returns a blank instance made by the private constructor.
    /// </summary>
    protected override CssProperty<CssValue> __n5feceb66ffc86f38d952786c()
    {
        return new MarginBottomParser();
    }

    public static MarginBottomParser Create()
    {
        return new MarginBottomParser(CssValue.nqt());
    }
}
