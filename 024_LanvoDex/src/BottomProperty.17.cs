/*
 * Models the CSS bottom property as a length value, built either from parsed terms or from a given
 * length.
 */
using System.Collections.Generic;

class BottomProperty : CssPropertyBase<CssLength2>
{
    internal BottomProperty(CssTerm term, IList<CssTerm> terms) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, term, terms) { }
    internal BottomProperty(CssLength2 value) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value) { }

    private BottomProperty() { }
    /// <summary>
    /// Returns an instance made by the private parameterless constructor, which passes no property
    /// type or value.
    /// </summary>
    protected override CssPropertyBase<CssLength2> CreateEmpty()
    {
        return new BottomProperty();
    }
    public static BottomProperty Create()
    {
        return new BottomProperty(CssLength2.kzm());

    }
}
