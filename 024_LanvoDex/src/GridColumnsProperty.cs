/// <summary>
/// Passes the whole value token list to GridColumnsValue, which does the parsing, rather than
/// reading a single token. The value constructor is private, so a ready value enters only through
/// CreateInitial, which wraps GridColumnsValue's initial value.
/// </summary>
internal class GridColumnsProperty : TypedCssProperty<GridColumnsValue>
{
    internal GridColumnsProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumns, nameToken, valueTokens)
    {

    }

    private GridColumnsProperty(GridColumnsValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumns, value)
    {

    }

    private GridColumnsProperty()
    {
    }
    internal override GridColumnsValue CreateValue(System.Collections.Generic.IList<CssTokenReader> tokens)
    {
        // No empty-list check happens here; how zero tokens are handled depends on the
        // GridColumnsValue constructor.
        return new GridColumnsValue(tokens);
    }

    protected override TypedCssProperty<GridColumnsValue> CreateDefault()
    {
        return new GridColumnsProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static GridColumnsProperty CreateInitial()
    {
        return new GridColumnsProperty(GridColumnsValue.CreateInitial());
    }
}
