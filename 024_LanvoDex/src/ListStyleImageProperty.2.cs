/*
 * Holds a list style image declaration with an ImageValue. The value can come from the name and
 * value terms or be supplied ready-made, and the default is ImageValue.Default().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ListStyleImageProperty : PropertyBase<ImageValue> {
    internal ListStyleImageProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.ListStyleImage, name, values) { }
    internal ListStyleImageProperty(ImageValue value) : base(PropertyType.ListStyleImage, value) { }
    private ListStyleImageProperty() { }
    protected override PropertyBase<ImageValue> CreateEmpty() { return new ListStyleImageProperty(); }
    public static ListStyleImageProperty CreateDefault() { return new ListStyleImageProperty(ImageValue.Default()); }
}
