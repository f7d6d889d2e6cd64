/*
 * Holds a font-size-adjust declaration. It reads a single component from the value terms into a
 * PropertyValue, and its default comes from PropertyValue.Default().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeAdjustProperty : PropertyBase<PropertyValue> {
    internal FontSizeAdjustProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.FontSizeAdjust, name, values) { }
    internal FontSizeAdjustProperty(PropertyValue value) : base(PropertyType.FontSizeAdjust, value) { }
    private FontSizeAdjustProperty() { }
    /// <summary>
    /// The reader works with the property's name term, and the value is built from whatever term
    /// GetSingle returns.
    /// </summary>
    internal override PropertyValue Parse(System.Collections.Generic.IList<CssTerm> values) {
        ComponentValueReader reader = new ComponentValueReader(GetNameTerm(), values);
        return new PropertyValue(reader.GetSingle());
    }
    protected override PropertyBase<PropertyValue> CreateEmpty() { return new FontSizeAdjustProperty(); }
    public static FontSizeAdjustProperty CreateDefault() { return new FontSizeAdjustProperty(PropertyValue.Default()); }
}
