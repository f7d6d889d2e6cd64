/*
 * Hands the whole token list of a grid-columns declaration to GridColumns, with no count or
 * importance check here. Any validation therefore lives in that value type. A private value
 * constructor backs CreateDefault.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Values;
using System.Collections.Generic;

internal class GridColumnsProperty : TypedStyleProperty<GridColumns>
{
    internal GridColumnsProperty(TokenReader component, IList<TokenReader> components)
        : base(PropertyType.GridColumns, component, components)
    {
    }

    private GridColumnsProperty(GridColumns value)
        : base(PropertyType.GridColumns, value)
    {
    }

    private GridColumnsProperty()
    {
    }

    internal override GridColumns TypedValue(IList<TokenReader> tokens)
    {
        // An empty list is passed on unchanged, unlike the background-position parser, which
        // throws on zero tokens.
        return new GridColumns(tokens);
    }

    protected override TypedStyleProperty<GridColumns> CreateInstance()
    {
        return new GridColumnsProperty();
    }

    internal static GridColumnsProperty CreateDefault()
    {
        return new GridColumnsProperty(GridColumns.CreateDefault());
    }
}
