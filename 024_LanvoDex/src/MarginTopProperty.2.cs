/*
 * Holds a top margin declaration with a MarginValue, built from terms or supplied directly. The
 * default is MarginValue.Default().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginTopProperty : PropertyBase<MarginValue> {
    internal MarginTopProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.MarginTop, name, values) { }
    internal MarginTopProperty(MarginValue value) : base(PropertyType.MarginTop, value) { }
    private MarginTopProperty() { }
    protected override PropertyBase<MarginValue> CreateEmpty() { return new MarginTopProperty(); }
    public static MarginTopProperty CreateDefault() { return new MarginTopProperty(MarginValue.Default()); }
}
