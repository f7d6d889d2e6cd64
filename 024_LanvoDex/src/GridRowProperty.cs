/*
 * Holds a grid row as a ValueList, mirroring the grid column property. The token list passes
 * unchanged to ValueList, and ValueList.atix() is the default, built through the private value
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowProperty : TypedCssProperty<ValueList>
{
    internal GridRowProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.GridRow, token, tokens)
    {
    }

    private GridRowProperty(ValueList value) : base(PropertyType.GridRow, value)
    {
    }

    private GridRowProperty() : base()
    {
    }

    internal override ValueList Parse(IList<CssTokenReader> tokens)
    {
        // No token check or jrq call happens, so any token sequence is accepted here.
        return new ValueList(tokens);
    }

    protected override TypedCssProperty<ValueList> CreateEmpty6()
    {
        return new GridRowProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridRowProperty CreateDefaultGridRow()
    {
        return new GridRowProperty(ValueList.atix());
    }
}
