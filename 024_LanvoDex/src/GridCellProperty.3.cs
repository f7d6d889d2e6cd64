/// <summary>
/// Holds the grid cell property as a GridCellValue. Parse runs a CssValueParser over the tokens and
/// wraps the token it reports. CreateInitial uses the private value constructor to build the
/// initial value.
/// </summary>
internal class GridCellProperty : CssPropertyBase<GridCellValue>
{
    internal GridCellProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, token, tokens) { }
    private GridCellProperty(GridCellValue value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, value) { }
    private GridCellProperty() { }
    internal override GridCellValue Parse(System.Collections.Generic.IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(GetPropertyType(), tokens);
        parser.Parse();
        // An inherit result is replaced by the initial GridCellValue. SetInherit is never called
        // in this class, so the property records no inherit flag.
        if (parser.IsInherit())
        {
            return GridCellValue.CreateInitial();
        }
        return new GridCellValue(parser.GetToken());
    }
    protected override CssPropertyBase<GridCellValue> CreateDefault()
    {
        return new GridCellProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static GridCellProperty CreateInitial()
    {
        return new GridCellProperty(GridCellValue.CreateInitial());
    }
}
