/// <summary>
/// Holds a grid line position as a GridLineValue. Parse passes the whole token list to
/// GridLineValue, which splits it into a start and an optional end. CreateAuto builds an instance
/// holding the auto value.
/// </summary>
internal class GridLineProperty : CssPropertyBase<GridLineValue>
{
    internal GridLineProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.GridRow, token, tokens) { }
    private GridLineProperty(GridLineValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, value) { }
    private GridLineProperty() { }
    internal override GridLineValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        // No CssValueParser runs here, so the property records no inherit flag and the token count
        // is checked by GridLineValue.
        return new GridLineValue(tokens);
    }
    protected override CssPropertyBase<GridLineValue> CreateDefault()
    {
        return new GridLineProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static GridLineProperty CreateAuto()
    {
        return new GridLineProperty(GridLineValue.CreateAuto());
    }
}
