/*
 * Defines the border-right-style CSS property as an enumeration-valued property over BorderStyle,
 * constructed from parsed inherit and initial terms or from a single BorderStyle; CreateEmpty
 * yields a blank instance and CreateInitial one set to None.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
internal class BorderRightStyleProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.BorderStyle>
{
    internal BorderRightStyleProperty(CssTerm _Inherit, IList<CssTerm> _Initial) : base(PropertyType.BorderRightStyle, _Inherit, _Initial) { }
    private BorderRightStyleProperty() { }
    internal BorderRightStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle _InitialValue) : base(PropertyType.BorderRightStyle, _InitialValue) { }
    protected override CssPropertyBase<CssEnumValue<LanvoDex.General.Paper.Css.Model.BorderStyle>> CreateEmpty() {
        return new BorderRightStyleProperty();
    }

    public static BorderRightStyleProperty CreateInitial()
    {
        return new BorderRightStyleProperty(BorderStyle.None);
    }

}
