/*
 * Holds a grid row sizing declaration whose value is the single component read from its terms. The
 * default pairs an empty term with CssLength2's default length.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSizingProperty : PropertyBase<PropertyValue> {
    internal GridRowSizingProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.GridRowSizing, name, values) { }
    /// <summary>
    /// Private by default, and used by CreateDefault to wrap a ready-made value.
    /// </summary>
    GridRowSizingProperty(PropertyValue value) : base(PropertyType.GridRowSizing, value) { }
    private GridRowSizingProperty() { }
    internal override PropertyValue Parse(System.Collections.Generic.IList<CssTerm> values) {
        ComponentValueReader reader = new ComponentValueReader(GetNameTerm(), values);
        return new PropertyValue(reader.GetSingle());
    }
    protected override PropertyBase<PropertyValue> CreateEmpty() { return new GridRowSizingProperty(); }
    /// <summary>
    /// The empty term marks a value that was not written in the source.
    /// </summary>
    internal static GridRowSizingProperty CreateDefault() { return new GridRowSizingProperty(new PropertyValue(CssTerm.Empty(), CssLength2.Default())); }
}
