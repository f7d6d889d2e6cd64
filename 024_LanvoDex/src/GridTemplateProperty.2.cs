/*
 * Holds a grid template declaration. Its value is built by GridTemplateValue from the whole list
 * of value terms at once, and the default comes from GridTemplateValue.Default().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridTemplateProperty : PropertyBase<GridTemplateValue> {
    internal GridTemplateProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.GridTemplate, name, values) { }
    GridTemplateProperty(GridTemplateValue value) : base(PropertyType.GridTemplate, value) { }
    private GridTemplateProperty() { }
    /// <summary>
    /// The complete term list is passed on unchanged.
    /// </summary>
    internal override GridTemplateValue Parse(System.Collections.Generic.IList<CssTerm> values) { return new GridTemplateValue(values); }
    protected override PropertyBase<GridTemplateValue> CreateEmpty() { return new GridTemplateProperty(); }
    internal static GridTemplateProperty CreateDefault() { return new GridTemplateProperty(GridTemplateValue.Default()); }
}
