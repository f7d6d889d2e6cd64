/*
 * Defines the grid-rows style property over CssGridRows. Parse hands the whole token list to the
 * CssGridRows constructor with no keyword check, and CreateDefault wraps
 * CssGridRows.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowsProperty : ValueProperty<CssGridRows>
{
    internal GridRowsProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.GridRows, token, tokens)
    {
    }

    /// <summary>
    /// Private, so CreateDefault is the only member shown that builds this property from a ready
    /// value.
    /// </summary>
    private GridRowsProperty(CssGridRows value)
        : base(PropertyType.GridRows, value)
    {
    }

    private GridRowsProperty()
    {
    }

    internal override CssGridRows Parse(System.Collections.Generic.IList<TokenReader> tokens)
    {
        return new CssGridRows(tokens);
    }

    protected override ValueProperty<CssGridRows> CreateInstance()
    {
        // Returns a blank instance through the private parameterless constructor.
        return new GridRowsProperty();
    }

    internal static GridRowsProperty CreateDefault()
    {
        return new GridRowsProperty(CssGridRows.CreateDefault());
    }
}
