/*
 * Holds outline-style as a BorderStyle enum value through CssEnumProperty, which supplies the
 * parsing. The initial value is None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineStyleProperty : CssEnumProperty<BorderStyle> {
    internal OutlineStyleProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.OutlineStyle, A_0, A_1) { }
    internal OutlineStyleProperty(BorderStyle A_0) : base(PropertyType.OutlineStyle, A_0) { }
    private OutlineStyleProperty() { }
    protected override CssPropertyBase<CssEnumValue<BorderStyle>> CreateEmpty() {
        return new OutlineStyleProperty();
    }
    public static OutlineStyleProperty InitialValue {
        get { return new OutlineStyleProperty(BorderStyle.None); }
    }
}
