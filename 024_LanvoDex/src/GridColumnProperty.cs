/*
 * Holds a grid column as a ValueList, which receives the token list unparsed. ValueList.atix()
 * supplies the default, and the value constructor is private, so only that default uses it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridColumnProperty : TypedCssProperty<ValueList>
{
    internal GridColumnProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.GridColumn, token, tokens)
    {
    }

    private GridColumnProperty(ValueList value) : base(PropertyType.GridColumn, value)
    {
    }

    private GridColumnProperty() : base()
    {
    }

    internal override ValueList Parse(IList<CssTokenReader> tokens)
    {
        // All tokens go to ValueList as given, and no reader, jrq call or check runs here.
        return new ValueList(tokens);
    }

    protected override TypedCssProperty<ValueList> CreateEmpty25()
    {
        return new GridColumnProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridColumnProperty CreateDefaultGridColumn()
    {
        return new GridColumnProperty(ValueList.atix());
    }
}
