/*
 * Holds a bottom padding declaration. It is built from terms or from a ready-made value, and its
 * default is a unitless zero length paired with an empty term.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PaddingBottomProperty : PropertyBase<PropertyValue> {
    internal PaddingBottomProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.PaddingBottom, name, values) { }
    internal PaddingBottomProperty(PropertyValue value) : base(PropertyType.PaddingBottom, value) { }
    private PaddingBottomProperty() { }
    protected override PropertyBase<PropertyValue> CreateEmpty() { return new PaddingBottomProperty(); }
    /// <summary>
    /// The empty term marks the default as not coming from the source text.
    /// </summary>
    public static PaddingBottomProperty CreateDefault() { return new PaddingBottomProperty(new PropertyValue(CssTerm.Empty(), new CssLength(0f, CssUnitType.Number))); }
}
