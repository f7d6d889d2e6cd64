/*
 * Declares the grid-rows style property, whose typed value is a GridColumns object built from all
 * parsed terms without checking. The value-taking constructor is private, so outside this class a
 * preset value is only available through CreateInitial, which uses GridColumns.ᜁ().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowsProperty : TypedStyleProperty<GridColumns>
{
    internal GridRowsProperty(TokenReader token, IList<TokenReader> terms)
        : base(PropertyType.GridRows, token, terms)
    {
    }

    private GridRowsProperty(GridColumns value)
        : base(PropertyType.GridRows, value)
    {
    }

    private GridRowsProperty()
    {
    }

    internal override GridColumns TypedValue(IList<TokenReader> terms)
    {
        return new GridColumns(terms);
    }

    protected override TypedStyleProperty<GridColumns> CreateInstance()
    {
        return new GridRowsProperty();
    }

    internal static GridRowsProperty CreateInitial()
    {
        return new GridRowsProperty(GridColumns.ᜁ());
    }
}
