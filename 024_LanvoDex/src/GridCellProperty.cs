/*
 * Holds a grid cell reference as a StringKeywordValue built from tokens, with the none value as
 * the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridCellProperty : TypedCssProperty<StringKeywordValue>
{
    internal GridCellProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.GridCell, token, tokens)
    {
    }

    private GridCellProperty(StringKeywordValue value) : base(PropertyType.GridCell, value)
    {
    }

    private GridCellProperty() : base()
    {
    }

    internal override StringKeywordValue Parse(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        // When adwk is true after adwl, the token is not used and the none value from
        // StringKeywordValue.CreateNone is returned instead. Otherwise the adwj token is wrapped,
        // with no jrq call.
        if (reader.adwk())
        {
            return StringKeywordValue.CreateNone();
        }
        return new StringKeywordValue(reader.adwj());
    }

    protected override TypedCssProperty<StringKeywordValue> CreateEmpty11()
    {
        return new GridCellProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridCellProperty CreateDefaultGridCell()
    {
        return new GridCellProperty(StringKeywordValue.CreateNone());
    }
}
