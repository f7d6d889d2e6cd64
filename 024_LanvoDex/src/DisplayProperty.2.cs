/*
 * Holds a display declaration. Parse passes the whole term list to spr4929 without checking it
 * here, and the initial value comes from spr4929.sfg.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DisplayProperty : CssPropertyBase<spr4929> {
    internal DisplayProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.Display, A_0, A_1) { }
    internal DisplayProperty(spr4929 A_0) : base(PropertyType.Display, A_0) { }
    private DisplayProperty() { }
    internal override spr4929 Parse(IList<CssTerm> A_0) {
        return new spr4929(A_0);
    }
    protected override CssPropertyBase<spr4929> CreateEmpty() {
        return new DisplayProperty();
    }
    public static DisplayProperty InitialValue {
        get { return new DisplayProperty(spr4929.sfg()); }
    }
}
